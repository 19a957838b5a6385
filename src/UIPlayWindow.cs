/*
 * Runs the in-battle HUD for the player's ship. Start builds the ship chosen in PlayerPrefs, wires
 * its weapons into a WeaponsManager, and picks a random scene and music. Update then ticks the
 * ballistic heat gauge, the missile gauge, the health bar and the power charge each frame. Touch
 * handlers such as FireOn, FireOff, MissileFire and OpenWuDi set the firing flags that those
 * per-frame checks read, so a gauge fills only while its flag is set. All timings come from the
 * ship's DB_Plane stats and shop multipliers loaded in Start, which Unity runs before the first
 * Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIPlayWindow : MonoBehaviour {

    //是否开火
    bool m_fire = false;

    //主控制逻辑脚本
    public Move _logic;

    /// <summary>
    /// Index 0 of this list is never picked by RandomScene, so at least two entries are needed.
    /// </summary>
    public List<GameObject> m_SceneList = new List<GameObject>();

    public GameObject[] mWeaponEffect;
   
    //玩家飞机父对象
    public GameObject m_PlayerParent;
	//停止射击标志（禁止连射）
	bool m_stopshot = false;
    //瞄准敌机锁定时间
	private float mtimeFollow;

    //过关界面
    public GameObject m_PlanFinish;

    //第一个漏洞
    public GameObject m_holeprefab;

    //漏洞
    public GameObject m_redscreen;

    public GameObject m_bigredscreen;

    //大漏洞
    public GameObject m_broken;

    //鱼雷发射进度条
    public UISprite m_spfireTorpedo;

	//加速进度条
	public UISprite m_spaddspeed;

    //场景背景序号
    private static int mIndexScene = 0;

    /// <summary>
    /// Per-tick drain for the add-speed bar, set once in GetReload from _logic.m_reload.
    /// </summary>
    private float mReload = 1;

	/// <summary>
	/// Starts locked, so MissileFire does nothing until CheckMissileFire first sees fewer missiles
	/// in use than the total.
	/// </summary>
	private bool bMissileStop = true;

    private int m_TorpedonumNow;

    //鱼雷数量显示
    public UILabel m_fishlable;
    //锁定进度条
    public UISlider m_followSlider;
    public UISprite m_followSlider2;

    public UISprite m_followsprite;
    //锁定按钮
    public GameObject m_followBt;
    //开火按钮
    public GameObject m_fishBt;
    //生命
    public UISlider m_Health;
    public FlightOnHit m_hit;
    private GameObject mRedObj;
    private RedBloodEffect mRedEffect;


    //加速进度条
    public UISlider m_speedslider;
    public BoxCollider m_speedbox;
    public GameObject m_speedobj;

	//敌机剩余个数
	public UILabel m_lbenemy;

	bool m_firstjb = false;

    WeaponsManager mWeaponsManager;
    private float mBallisticTime;
    private float mLastBallisticTime;
    private float mBallisticCoolTime;
    private bool bBallisticStop;
    private int mCurrentBallisticNum;
    private bool mBallistFiring;

    private bool mMissileFiring;
    private float mMissileTime;
    private float mMissileLastTime;
    private float mMissileCoolTime;
    private int mCurrentMissileNum;

    /// <summary>
    /// Seconds between heat steps while ballistic fire is held; set in Start as 30 divided by
    /// ShootSpeed.
    /// </summary>
    private float mRate;
    /// <summary>
    /// Seconds per one-step ballistic cool-down; missiles use twenty times this.
    /// </summary>
    private float mCoolRate;

    private DB_Plane mShipData;

    public UILabel mSpeedLabel;

    public UISlider mBallisticSilder;
    public UISlider mLaserSilder;

    private bool bPlayerDeath;

    public UISlider mPowSlider;
    private bool bPowOpen;
    private float mCurrentPowTime;
    private float mLastPowTime;
    /// <summary>
    /// Charge needed for the power weapon; Start sets it to four times the scaled reload stat.
    /// </summary>
    private float mPowTotalTime = 1;
    private bool bPowComplete;
    public GameObject mPowerButtom;

    public GameObject mWudi;
    private GameObject mWudiObj;
    private int mWudiNum;
    public bool bWudi;
    public UISprite mFireSprite;
    private bool bOnPress;

    private GameObject mLaserEffect;

    public GameObject mFlyEffect;
    public GameObject mFlyEffect2;

    private List<GameObject> mAddSpeedEffect = new List<GameObject>();

    public TweenAlpha mPowAlpha;

    public GameObject mBallisticReloadObj;
    public GameObject mMissileReloadObj;
    public GameObject mLaserObj;

    private bool m_btbool;

    void Start()
    {
        bOnPress = false;
        // Must run before the GameObject.Find calls below, because it spawns the ship and names it
        // PlaneName, which those paths include.
        InitPlayerShip();

        _logic.ShowSpeed();

        bPlayerDeath = false;
        bWudi = false;

        ShowPause();

        AssetManager.ReleaseAllAsset();

        RandomScene();

        Invoke("RandomPlayAudio", 3f);

        mWudi.SetActive(false);

        GetReload();
        NewEnemy.CheckEnemyShip();


        int curshipid = PlayerPrefs.GetInt("BattleShip");
        mShipData = UIShopData.GetPlaneById(curshipid);

        // Example: ShootSpeed 60 gives one heat step every 0.5 s of held fire.
        mRate = 30.0f / mShipData.ShootSpeed;

        float reload = mShipData.Reload;

        reload *= UIShopData.GetShipItemValueF(4);

        mPowTotalTime = reload*4;


        // Example: reload 2 and MaxBullet 40 give 2 / 40 * 1.5 = 0.075 s per cool-down step, and
        // mPowTotalTime 8.
        mCoolRate = reload / mShipData.MaxBullet * 1.5f;

        mBallistFiring = false;
        mCurrentBallisticNum = 0;

        mMissileFiring = false;
        mCurrentMissileNum = 0;

        mBallisticSilder.value = 0;
        mBallisticSilder.ForceUpdate();

        mLaserSilder.value = 0;
        mLaserSilder.ForceUpdate();

        mWudiNum = mShipData.ProtectionCcoverNum;

        mWudi.SetActive(false);

        mPowSlider.value = 0;
        mPowSlider.ForceUpdate();

        if (mShipData.MissileMaxNum == 0)
        {
            m_followBt.SetActive(false);
        }
        // This runs after InitPlayerShip, so it decides the button's final state even when
        // InitPlayerShip hid it for a ship without a laser.
        if (mWudiNum == 0)
        {
            m_fishBt.SetActive(false);
        }
        else
        {
            m_fishBt.SetActive(true);
            m_fishlable.text = mWudiNum.ToString();
        }

        string path = "MoveParent/WW2/" + mShipData.PlaneName + "/WuDi";
        // If the path does not resolve, Find returns null and the next line throws.
        mWudiObj = GameObject.Find(path);
        mWudiObj.SetActive(false);

        mLaserEffect = GameObject.Find("MoveParent/WW2/" + mShipData.PlaneName + "/laser ready");
        mLaserEffect.SetActive(false);

        mFlyEffect.SetActive(false);
        mFlyEffect2.SetActive(false);

        AudioManager.Instance.PlayEffectsByPathLoop(mFlyEffect, "Audio/speedup1", false);

        AudioManager.Instance.PlayEffectsByPathLoop(mPowerButtom, "Audio/laser_ready",false);
        AudioManager.Instance.PlayEffectsByPathLoop(mWudiObj, "Audio/shield", false);

        mPowAlpha.enabled = true;

        mMissileReloadObj.SetActive(false);
        mBallisticReloadObj.SetActive(false);
        mLaserObj.SetActive(false);

      

    }

    void CheckBallisticFire()
    {
        if (mBallistFiring)
        {
            // Adds one heat step per mRate seconds of held fire. Reaching MaxBullet - 1 overheats
            // the gun: it stops firing, locks, and shows the reload marker.
            if (Time.time - mLastBallisticTime > mRate)
            {
                mCurrentBallisticNum++;
                mLastBallisticTime = Time.time;
                if (mCurrentBallisticNum >= mShipData.MaxBullet-1)
                {
                    bBallisticStop = true;
                    mWeaponsManager.Stop();
                    mBallistFiring = false;

                    mBallisticReloadObj.SetActive(true);
                }
            }
        }
        else
        {
            // Cools by one step per mCoolRate seconds when not firing, never below zero.
            if (Time.time - mBallisticCoolTime > mCoolRate)
            {
                mBallisticCoolTime = Time.time;
                mCurrentBallisticNum--;
                if (mCurrentBallisticNum < 0)
                {
                    mCurrentBallisticNum = 0;
                }
            }
        }

        // Integer division: with MaxBullet 40, the lock set at 39 clears only once heat drops
        // below 5.
        if (mCurrentBallisticNum < mShipData.MaxBullet / 8)
        {
            bBallisticStop = false;
            mBallisticReloadObj.SetActive(false);
        }

        // Gauge colour follows the heat ratio: red while locked or at 0.8 and up, yellow from 0.5,
        // white below.
        mBallisticSilder.value = (float)mCurrentBallisticNum / mShipData.MaxBullet;
        if (bBallisticStop)
        {
            mBallisticSilder.foregroundWidget.color = Color.red;
        }
        else
        {
            if (mBallisticSilder.value >= 0.8f)
            {
                mBallisticSilder.foregroundWidget.color = Color.red;
            }
            else if (mBallisticSilder.value >= 0.5f)
            {
                mBallisticSilder.foregroundWidget.color = Color.yellow;
            }
            else
            {
                mBallisticSilder.foregroundWidget.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Counts how many of WeaponsManager's used missiles the slider already shows, so it rises at
    /// most one step per frame.
    /// </summary>
    int moldmissileNum = 0;
    float mMissileRateAdd = 0;

    void CheckMissileFire()
    {
        // Ships with no missiles skip the gauge. This also keeps mMissileRateAdd, which is
        // infinite when the total is zero, from being used.
        if (mWeaponsManager.mTotalMissile == 0)
        {
            return;
        }

        if (moldmissileNum < mWeaponsManager.mCurrentMissile)
        {
            mLaserSilder.value += mMissileRateAdd;
            moldmissileNum++;
        }

        if (mMissileFiring)
        {
            // Using the last missile locks the launcher and pins the bar full.
            if (mWeaponsManager.mCurrentMissile >= mWeaponsManager.mTotalMissile)
            {
                bMissileStop = true;
                mWeaponsManager.Stop();
                mLaserEffect.SetActive(false);
                mMissileFiring = false;
                mLaserSilder.value = 1;
            }

            // Refreshed every firing frame, so cooling is timed from the moment firing stops.
            mMissileCoolTime = Time.time;
        }
        else
        {
            // Drains the bar smoothly between whole-missile steps, faster the longer it has been
            // since the last step.
            mLaserSilder.value -= (Time.time - mMissileCoolTime) / (mCoolRate*20) * mMissileRateAdd * Time.fixedDeltaTime;

            // Every mCoolRate * 20 seconds one missile is restored. Example: mCoolRate 0.075 gives
            // 1.5 s per missile, floored at zero.
            if (Time.time - mMissileCoolTime > mCoolRate*20)
            {
                mMissileCoolTime = Time.time;
                mWeaponsManager.mCurrentMissile--;
                moldmissileNum--;
                if (mWeaponsManager.mCurrentMissile <= 0)
                {
                    mWeaponsManager.mCurrentMissile = 0;
                    moldmissileNum = 0;
                    mLaserSilder.value = 0;
                }
            }
        }

        // The lock clears as soon as at least one missile is free again.
        if (mWeaponsManager.mCurrentMissile < mWeaponsManager.mTotalMissile)
        {
            bMissileStop = false;
            mMissileReloadObj.SetActive(false);
        }

        if (bMissileStop)
        {
            mLaserSilder.foregroundWidget.color = Color.red;
            mMissileReloadObj.SetActive(true);
        }
        else
        {
            if (mLaserSilder.value >= 0.8f)
            {
                mLaserSilder.foregroundWidget.color = Color.red;
            }
            else if (mLaserSilder.value >= 0.5f)
            {
                mLaserSilder.foregroundWidget.color = Color.yellow;
            }
            else
            {
                mLaserSilder.foregroundWidget.color = Color.white;
            }
        }


    }

	//播放警报音效
	public void PlayJingBao()
	{
		// Plays the alarm only once in the life of this window.
		if (!m_firstjb) {
						AudioManager.Instance.PlayEffects (gameObject, "jb");
						m_firstjb = true;
				}
	}
    public void Stop()
    {
        mWeaponsManager.Stop();
    }

    public void UpdateHealth()
    {
        // The ratio picks the bar sprite: "hp_r" below 0.4, "hp_y" below 0.7, otherwise "hp_g".
        float hp = m_hit.m_Health / m_hit.mTotalHealth;
        m_Health.value = hp;

        if (hp < 0.4f)
        {
            m_Health.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "hp_r";
        }
        else if (hp < 0.7f)
        {
            m_Health.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "hp_y";
        }
        else
        {
            m_Health.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "hp_g";
        }
    }

	public void ShowEnemyLabel()
	{
		m_lbenemy.text = NewEnemy.m_Count.ToString () + "/" + NewEnemy.m_daycount.ToString ();
	}

    private void RandomPlayAudio()
    {
		// The integer Range excludes its upper bound, so tracks 1 to 5 are chosen.
		int id = UnityEngine.Random.Range(1,6);
        AudioManager.Instance.PlayMusic("scene" + id.ToString());
    }

    public void RandomHole()
    {
        RandomRedScreen();

        // Each hit adds a red flash plus a hole at a random size (80 to 199), rotation and
        // position; both are destroyed after 10 s.
        GameObject holeObj = AssetManager.Instantiate(m_holeprefab);
        holeObj.SetActive(true);
		UITexture hole = holeObj.GetComponent <UITexture>();
        
        int size = UnityEngine.Random.Range(80,200);
        int xpos = UnityEngine.Random.Range(-230, 230);
        int ypos = UnityEngine.Random.Range(-200, 120);
        
        hole.SetDimensions(size,size);
        hole.transform.parent = transform;
        hole.transform.localEulerAngles = new Vector3(0,0,UnityEngine.Random.Range(0f,360f));
        hole.transform.localPosition = new Vector3(xpos,ypos,0);
        // Reparenting keeps the world transform, so the local scale is reset to 1 after the new
        // parent is set.
        hole.transform.localScale = new Vector3(1,1,1);
        RandomHoleAudio(holeObj);

		UnityEngine.Object.Destroy(holeObj,10);
    }

	public void RandomRedScreen()
	{
		GameObject redScreenObj = AssetManager.Instantiate(m_redscreen);
		redScreenObj.SetActive(true);
		UISprite redScreen = redScreenObj.GetComponent<UISprite> ();
		
		redScreen.transform.parent = transform;
		redScreen.transform.localPosition = new Vector3(0,0,0);
		redScreen.transform.localScale = new Vector3(1,1,1);
		
		UnityEngine.Object.Destroy(redScreenObj,10);
	}

    public void ChangeSpeedValue()
    {
        // Cancelling first restarts the one-second hide timer on every slider change.
        CancelInvoke("ChangeSpeedAlpha");
        m_speedobj.gameObject.SetActive(true);
        // Slider 1 keeps full initial speed and slider 0 halves it. Example: 0.6 gives add 0.2, so
        // speed becomes 0.8 times m_initspeed.
        float _add = (1 - m_speedslider.value)/2;
        _logic.m_speed = _logic.m_initspeed * (1-_add);
        Invoke("ChangeSpeedAlpha",1f);
    }

    private void ChangeSpeedAlpha()
    {
        m_speedobj.gameObject.SetActive(false);
    }

    public void RandomBroken()
    {
        // Nine red flashes in waves of 1, 2, 3 and 3, about 0.1 s apart, along with one breakage
        // overlay.
        Invoke("RandomRedScreen",0.01f);
        Invoke("RandomRedScreen",0.11f);
        Invoke("RandomRedScreen",0.11f);
        Invoke("RandomRedScreen",0.21f);
        Invoke("RandomRedScreen",0.21f);
        Invoke("RandomRedScreen",0.21f);
        Invoke("RandomRedScreen",0.31f);
        Invoke("RandomRedScreen",0.31f);
        Invoke("RandomRedScreen",0.31f);

        GameObject brokenObj = AssetManager.Instantiate(m_broken);
        AudioManager.Instance.PlayEffects(brokenObj, "bighole");

        brokenObj.SetActive(true);
        brokenObj.transform.parent = transform;
        brokenObj.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
        brokenObj.transform.localPosition = new Vector3(0, 0, 0);
        brokenObj.transform.localScale = new Vector3(1, 1, 1);

        UnityEngine.Object.Destroy(brokenObj, 10);
    }

    private void RandomHoleAudio(GameObject obj)
    {
        // Picks hole sounds 1 to 4, since the upper bound is excluded.
        int id = UnityEngine.Random.Range (1, 5);
        AudioManager.Instance.PlayEffects(obj,"hole" + id.ToString());
    }

    private void ShowPause()
    {
        m_PlanFinish.SetActive(false);
        // Hides the level-finish panel first so only the pause UI shows.
        UIPause.Instance.Show(gameObject);
    }

    public void Pause()
    {
        // The pause UI appears one second after the logic script begins pausing.
        _logic.StartToPause();
        Invoke("ShowPause", 1);
    }

    private void LoadScene()
    {
        string spath = UIPlayData.GetLevelScenePath();
        AssetManager.Instantiate(spath);
    }

    void RandomScene()
    {
        // mIndexScene is static, so it survives into the next battle and the loop forces a scene
        // different from the previous one.
        int rid = UnityEngine.Random.Range(1, m_SceneList.Count);

        while (mIndexScene == rid)
        {
            rid = UnityEngine.Random.Range(1, m_SceneList.Count);
        }
        mIndexScene = rid;
        GameObject obj = m_SceneList[mIndexScene];
        AssetManager.Instantiate(obj);
    }

    void RandomMusic()
    {
        // Chooses one of three tracks with equal odds.
        int rid = UnityEngine.Random.Range(0, 3);
        if (rid == 0)
        {
            AudioManager.Instance.PlayMusic("play");
        }
        else if (rid == 1)
        {
            AudioManager.Instance.PlayMusic("bg1");
        }
        else if (rid == 2)
        {
            AudioManager.Instance.PlayMusic("bg2");
        }
    }

    void OpenAddEffect()
    {
        for (int i = 0; i < mAddSpeedEffect.Count; i++)
        {
            mAddSpeedEffect[i].SetActive(true);
        }
    }

    void CloseAddEffect()
    {
        for (int i = 0; i < mAddSpeedEffect.Count; i++)
        {
            mAddSpeedEffect[i].SetActive(false);
        }
    }

    void InitPlayerShip()
    {
        int curshipid = PlayerPrefs.GetInt("BattleShip");
        DB_Plane data = UIShopData.GetPlaneById(curshipid); 
        GameObject obj = AssetManager.Instantiate(data.GameAssetPath);
        obj.name = data.PlaneName;

        // The scale and position are saved before reparenting, because setting parent keeps the
        // world pose and would change these local values.
        Vector3 scale = obj.transform.localScale;
        Vector3 pos = obj.transform.localPosition;

        obj.transform.parent = m_PlayerParent.transform;
        obj.transform.localScale = scale;
        obj.transform.localPosition = pos;

        mWeaponsManager = obj.GetComponent<WeaponsManager>();
        mWeaponsManager.mBulletBelong = BulletBelong.Player;

        // Collects the flame children numbered from 1 up, stopping at the first missing number, so
        // a gap hides every later flame.
        int num = 1;
        while (true)
        {
            Transform tempTran = obj.transform.FindChild("flames_flame_blue_" + num.ToString());
            if (!tempTran)
            {
                break;
            }

            mAddSpeedEffect.Add(tempTran.gameObject);
            num++;
        }

        CloseAddEffect();

        DB_WeaponsType ballData = GoodsData.GetWeaponsTypeByIndex(data.BallisticsId);
        DB_WeaponsType laserData = GoodsData.GetWeaponsTypeByIndex(data.LaserId);
        DB_WeaponsType missileData = GoodsData.GetWeaponsTypeByIndex(data.MissileId);

        WeaponPos weaponsPos = obj.GetComponent<WeaponPos>();

        // The damage stat is scaled by shop item 3 and truncated. Example: 10 times 1.5 gives 15.
        int damage = (int)(data.Damage * UIShopData.GetPlaneItemValueF(3));

        // The ballistic and laser get bulletRate times 5; the missile gets times 10 and double
        // damage. Example: ShootSpeed 60 gives 2.5 and 5.
        float bulletRate = 30.0f / data.ShootSpeed;

        if (ballData != null)
        {
            // ChangeType is called before GetTranByType so the lookup matches this weapon type.
            weaponsPos.ChangeType(ballData);
            mWeaponsManager.SetBallistic(weaponsPos.GetTranByType(ballData), ballData, bulletRate * 5, damage, ballData.MoveSpeed, false);
        }

        if (laserData != null)
        {
            weaponsPos.ChangeType(laserData);
            mWeaponsManager.SetLaser(weaponsPos.GetTranByType(laserData), laserData, bulletRate * 5, damage);
        }
        else
        {
            m_fishBt.SetActive(false);
        }

        if (missileData != null)
        {
            weaponsPos.ChangeType(missileData);
            mWeaponsManager.SetMissile(weaponsPos.GetTranByType(missileData), missileData, bulletRate * 10, 2 * damage, missileData.MoveSpeed, false);
        }
        else
        {
            m_followBt.SetActive(false);
        }

        // The slider step per missile. Example: 4 missiles gives 0.25.
        mMissileRateAdd = 1f / mWeaponsManager.mTotalMissile;

        _logic.InitMyPlane(data);
    }

    public void FireFollowClose()
    {
        bOnPress = false;
        mWeaponsManager.Stop();
    }
	
	// Update is called once per frame
	void Update () {
        // The heat and missile checks run before CheckPow, so CheckPow reads this frame's firing
        // flags.
        CheckBallisticFire();
        CheckMissileFire();
        UpdateHealth();
        CheckPow();

        // Keyboard shortcuts for firing.
        Test();
		    
	}

    public void OpenPow()
    {
        bPowOpen = true;
        bPowComplete = false;

        mPowerButtom.SetActive(false);
        mLaserObj.SetActive(true);

        // Stops any current fire so the next FireOn starts the laser instead of the ballistic gun.
        FireOff();
        mLaserEffect.SetActive(true);
        GameObject obj = new GameObject();
        // A temporary object carries the sound and is destroyed after 3 s.
        AudioManager.Instance.PlayEffectsByPath(obj, "Audio/laserFx",false);
        UnityEngine.Object.Destroy(obj, 3);
    }

    private void CheckPow()
    {
        if (!bPowOpen)
        {
            // Charges at deltaTime / 2.5 per frame, so a full charge takes 2.5 × mPowTotalTime
            // seconds. Example: 8 gives 20 s.
            mCurrentPowTime += Time.deltaTime/2.5f;
            if (mCurrentPowTime >= mPowTotalTime)
            {
                mCurrentPowTime = mPowTotalTime;
                // The button and the stopped alpha tween are set only once per charge; OpenPow
                // clears bPowComplete for the next charge.
                if (!bPowComplete)
                {
                    mPowAlpha.value = 1;
                    mPowAlpha.enabled = false;
                    bPowComplete = true;
                    mPowerButtom.SetActive(true);
                }
                
            }
            mPowSlider.value = mCurrentPowTime / mPowTotalTime;
        }
        else
        {
            // While open, the charge drains only during held fire, at 2 per second. Example: 8
            // lasts 4 s of firing, then the laser shuts off.
            if(mBallistFiring)
            {
                if (mCurrentPowTime > 0)
                {
                    mCurrentPowTime -= Time.deltaTime * 2f;

                    if (mCurrentPowTime <= 0)
                    {
                        bPowOpen = false;
                        mCurrentPowTime = 0;
                        FireOff();
                        mLaserObj.SetActive(false);
                        mLaserEffect.SetActive(false);
                    }                
                    mPowSlider.value = mCurrentPowTime / mPowTotalTime;
                }               
            }      
        }
    }

    void Test()
    {
        // These keys call WeaponsManager directly, skipping the heat counter and lock flags used
        // by the touch handlers.
        if (Input.GetKeyDown(KeyCode.A))
        {
            bOnPress = true;
            mWeaponsManager.BallisticFire();
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            bOnPress = true;
            mWeaponsManager.LaserFire();
        }

        if (Input.GetKeyUp(KeyCode.B))
        {
            bOnPress = false;
            mWeaponsManager.Stop();
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            bOnPress = false;
            mWeaponsManager.Stop();
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            bOnPress = true;
            mWeaponsManager.MissileFire();
        }

        if (Input.GetKeyUp(KeyCode.M))
        {
            bOnPress = false;
            mWeaponsManager.Stop();
        }
    }

    public void ChangeTouch()
    {
        _logic.ChangeTouch();
    }

    public void FireOn()
    {
        // bOnPress is set even when the early return below blocks firing.
        bOnPress = true;
        if (bBallisticStop || bPlayerDeath)
        {
        	return;
        }
        // Counts one heat step at once, so even short taps heat the gun.
        mCurrentBallisticNum++;
        m_fire = true;
        mBallistFiring = true;
        // With power open the same button fires the laser and restarts the button's alpha tween.
        if (bPowOpen)
        {
            mPowAlpha.enabled = true;
            mWeaponsManager.LaserFire();
        }
        else
        {
            mWeaponsManager.BallisticFire();
        }
    }

    public void FireOff()
    {
        bOnPress = false;
        m_fire = false;
        mBallistFiring = false;
        mWeaponsManager.Stop();
        // Freezes the power button tween fully visible while the laser is idle.
        if (bPowOpen)
        {
            mPowAlpha.value = 1;
            mPowAlpha.enabled = false;
        }
    }

    public void MissileFire()
    {
        // Blocked while the launcher is locked (also the initial state) or after PlayerDeath.
        if (bMissileStop || bPlayerDeath)
        {
        	return;
        }
        bOnPress = true;
        mMissileFiring = true;
        mWeaponsManager.MissileFire();
    }

    public void MissileFireOff()
    {
        bOnPress = false;
        mMissileFiring = false;
        mWeaponsManager.Stop();
    }

    public void OpenWuDi()
    {
        // Ignored while a shield is already active, so one press spends one charge.
        if (!bWudi)
        {
            mWudiNum--;
            bWudi = true;
            m_fishlable.text = mWudiNum.ToString();
            mWudi.SetActive(true);
            // The fill drops by fixedDeltaTime / 10 every fixedDeltaTime seconds, so the shield
            // lasts about 10 s. Example: 0.02 gives 500 ticks.
            InvokeRepeating("WuDiTime", Time.fixedDeltaTime, Time.fixedDeltaTime);
            m_spfireTorpedo.fillAmount = 1;
            mWudiObj.SetActive(true);
        }
    }

    void WuDiTime()
    {
        m_spfireTorpedo.fillAmount -= Time.fixedDeltaTime / 10;
        if (m_spfireTorpedo.fillAmount <= 0)
        {
            // The button is hidden only after the last shield charge has run out.
            if (mWudiNum <= 0)
            {
                m_fishBt.SetActive(false);
            }
            CancelWudi();
            CancelInvoke("WuDiTime");
        }
    }

    void CancelWudi()
    {
        bWudi = false;
        mWudi.SetActive(false);
        mWudiObj.SetActive(false);
    }

    public void PlayerDeath()
    {
        // Blocks FireOn and MissileFire from then on.
        bPlayerDeath = true;
    }

	private void GetReload()
	{
		// Read once at Start. ReLoadAddSpeed ticks every 0.02 s and subtracts half of this, so a
		// full bar empties in 2 × m_reload seconds. Example: 3 gives 6 s.
		mReload = 0.02f / _logic.m_reload;
	}

    public void SetReLoad()
    {
        m_speedbox.GetComponent<Collider>().enabled = false;
    }

    public void SetReAdd()
    {
        m_speedbox.GetComponent<Collider>().enabled = true;
    }

	public void StartReLoadAddSpeed()
	{
        m_spaddspeed.fillAmount = 1;
        m_spaddspeed.GetComponent<Collider>().enabled = true;
		CancelInvoke ("ReLoadAddSpeed");
		// Cancelling first keeps only one drain repeat running when this is called again.
		InvokeRepeating("ReLoadAddSpeed",0.01f,0.02f);
	}

    public void OpenAddSpeedEffect(bool _open)
    {
        if (_open)
        {
            mFlyEffect.SetActive(true);
            mFlyEffect2.SetActive(true);
        }
        else
        {
            mFlyEffect.SetActive(false);
            mFlyEffect2.SetActive(false);
        }
    }

	private void ReLoadAddSpeed()
	{
		// When the bar reaches empty, its collider is disabled so it can no longer be touched.
		if (m_spaddspeed.fillAmount > 0)
		{
			m_spaddspeed.fillAmount -= mReload/2.0f;
		}
		else
		{
            m_spaddspeed.GetComponent<Collider>().enabled = false;
		}
	}

    public void Closed()
    {
        // Destroying the GameObject also stops this component's pending Invoke and InvokeRepeating
        // calls.
        Destroy(gameObject);
    }
}
