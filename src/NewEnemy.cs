using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the day's enemies in waves and keeps the list and counts of the living ones. Waves come
/// every RefreshTime seconds, RefreshNum planes each, RefreshCount times, their plane ids taken in
/// turn from RefreshRule ("21,22").
/// </summary>
public class NewEnemy : MonoBehaviour
{
    // Live enemy roots.
    public static List<GameObject> m_EnemyList = new List<GameObject>();
    // Enemies left to kill.
    public static int m_Count;
    // Enemies of the day.
    public static int m_daycount;

    public UIPlayWindow mPlayWindow;
    // The enemy root: EnemyAi, CheckVisible, Rigidbody, child "KGFMapIcon_enemy".
    public GameObject mEnemyPrefab;
    // Enemies appear within this distance of this object, across x and z.
    public float mSpread = 300f;

    private static NewEnemy mInstance;
    private static DB_DayRefresh mDay;

    private List<int> mPlaneIds = new List<int>();
    private int mNextPlane;
    private int mWaveCount;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        mDay = EnemyData.GetDayRefresh(EnemyData.Level);
        // A level without a wave row spawns nothing.
        if (mDay == null)
        {
            return;
        }
        foreach (string part in (mDay.RefreshRule ?? "").Split(','))
        {
            if (part.Trim().Length > 0)
            {
                mPlaneIds.Add(int.Parse(part.Trim()));
            }
        }
        if (mDay.RefreshCount > 0 && mDay.RefreshTime > 0 && mPlaneIds.Count > 0)
        {
            InvokeRepeating("RefreshWave", mDay.RefreshTime, mDay.RefreshTime);
        }
    }

    /// <summary>
    /// Reads the day's row for EnemyData.Level and resets the counts and the list.
    /// </summary>
    public static void CheckEnemyShip()
    {
        mDay = EnemyData.GetDayRefresh(EnemyData.Level);
        m_daycount = mDay != null ? mDay.PlaneNum : 0;
        m_Count = m_daycount;
        m_EnemyList.Clear();
        ShowLabel();
    }

    /// <summary>
    /// An enemy died: drops it from the list and counts it.
    /// </summary>
    public static void DestroyEnemy(GameObject obj)
    {
        m_EnemyList.Remove(obj);
        if (m_Count > 0)
        {
            m_Count--;
        }
        ShowLabel();
    }

    private static void ShowLabel()
    {
        if (mInstance != null && mInstance.mPlayWindow != null)
        {
            mInstance.mPlayWindow.ShowEnemyLabel();
        }
    }

    private void RefreshWave()
    {
        for (int i = 0; i < mDay.RefreshNum; i++)
        {
            CreateEnemy(mPlaneIds[mNextPlane % mPlaneIds.Count]);
            mNextPlane++;
        }
        mWaveCount++;
        if (mWaveCount >= mDay.RefreshCount)
        {
            CancelInvoke("RefreshWave");
        }
    }

    private void CreateEnemy(int _id)
    {
        DB_Plane plane = UIShopData.GetPlaneById(_id);
        Vector3 offset = new Vector3(Random.Range(-mSpread, mSpread), 0, Random.Range(-mSpread, mSpread));
        GameObject enemy = (GameObject)Instantiate(mEnemyPrefab, transform.position + offset, transform.rotation);

        GameObject model = AssetManager.Instantiate(plane.GameAssetPath);
        model.name = plane.PlaneName;
        model.transform.parent = enemy.transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.SetActive(true);

        // Before EnemyAi.Start, which looks up the model by its name.
        EnemyAi ai = enemy.GetComponent<EnemyAi>();
        ai.InitMyPlane(plane, mDay.HealthAddition, mDay.AttackAddition, mDay.BulletNum, mDay.BulletRate, mDay);

        // Weapons as UIPlayWindow.InitPlayerShip sets the player's, with the enemy's damage.
        WeaponsManager weapons = model.GetComponent<WeaponsManager>();
        weapons.mBulletBelong = BulletBelong.Enemy;
        WeaponPos weaponPos = model.GetComponent<WeaponPos>();
        float damage = plane.Damage * mDay.AttackAddition * UILevelData.GetLevelAddition(EnemyData.Level);
        float bulletRate = 30.0f / plane.ShootSpeed;
        DB_WeaponsType ballData = GoodsData.GetWeaponsTypeByIndex(plane.BallisticsId);
        DB_WeaponsType laserData = GoodsData.GetWeaponsTypeByIndex(plane.LaserId);
        DB_WeaponsType missileData = GoodsData.GetWeaponsTypeByIndex(plane.MissileId);
        if (ballData != null)
        {
            weaponPos.ChangeType(ballData);
            weapons.SetBallistic(weaponPos.GetTranByType(ballData), ballData, bulletRate * 5, damage, ballData.MoveSpeed, false);
        }
        if (laserData != null)
        {
            weaponPos.ChangeType(laserData);
            weapons.SetLaser(weaponPos.GetTranByType(laserData), laserData, bulletRate * 5, damage);
        }
        if (missileData != null)
        {
            weaponPos.ChangeType(missileData);
            weapons.SetMissile(weaponPos.GetTranByType(missileData), missileData, bulletRate * 10, 2 * damage, missileData.MoveSpeed, false);
        }
        ai.mWeaponManger = weapons;
        ai.bEnbleBallistics = plane.BallisticsId != 0;
        ai.bEnbleLaser = plane.LaserId != 0;
        ai.bEnbleMissile = plane.MissileId != 0;

        foreach (HealthManager health in model.GetComponentsInChildren<HealthManager>())
        {
            health.mBulletBelong = BulletBelong.Enemy;
        }

        enemy.SetActive(true);
        m_EnemyList.Add(enemy);
    }
}
