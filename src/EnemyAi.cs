/*
 * Flies one enemy aircraft with a state machine that runs once per physics step. The plane cruises
 * toward random sky waypoints, chases and fires at the player, holds its heading after each burst
 * and climbs away from scenery. FixedUpdate calls Move, which acts on mCurrentPlaneState and then
 * moves the plane forward. After that come weapon cooling, head-on avoidance, the forward obstacle
 * ray and the resync of the helper trigger objects. A separate repeating call, UpdateTexturePos,
 * measures the distance to the player that most decisions read, and it places the screen markers
 * and health bar. InitMyPlane has to run before Start, because Start reads the plane name and id
 * it sets.
 */
using System;
using System.Collections.Generic;
using KGFUtils.Settings;
using KGF;
using SimpleSQL;
using GUIExtension;
using UnityEngine;

public class EnemyAi : MonoBehaviour
{
    /// <summary>
    /// UpdateTexturePos sets this true only when the plane is in front of the camera and within
    /// mShootDistance of the player. Every other case it handles sets it false.
    /// </summary>
    public bool bAbleAttackByMissile;
    private GameObject m_target;
    private GameObject m_oldtarget;
    private GameObject m_player;
    private GameObject mTextureObj;
    private GameObject mTextureObj_boss;
    private GameObject mOtherThings;
    private GUITexture mTexture;
    private GUITexture mTexture_boss;
    private GUIText mText;
    private GameObject mSmoke1;
    private GameObject mSmoke2;

    /// <summary>
    /// Current hit points, lowered by BeAttack and clamped at zero. mTotalHealth keeps the starting
    /// value, so their ratio drives the bar colour and the smoke in CheckDeath.
    /// </summary>
    private float m_health;
    private float mTotalHealth;
    /// <summary>
    /// Distance moved along the plane's forward axis on each physics step. InitMyPlane sets it to
    /// the table speed divided by 100, and DeathMove keeps adding m_speedadd to it while the plane
    /// falls.
    /// </summary>
    public float m_speed;
    private float m_damage;
    public float m_reload;
    private float m_maxspeed;
    private float m_initspeed;
    private int m_maxheight;
    private float m_maxspeedtime;
    private int m_maxbullet;

    private FlightOnHit mPlayerOnHit;

    /// <summary>
    /// Obstacle-dodge axis for EludeFly: 0 means not chosen yet, 1 means sideways and 2 means
    /// vertical. GetDirection fills it and the end of EludeFly clears it.
    /// </summary>
    private int LockDirectionBarrier;
    /// <summary>
    /// Time.time at which the current Elude phase began. Each fresh obstacle sighting moves it
    /// forward, which stretches the manoeuvre.
    /// </summary>
    private float EludeTime;
    /// <summary>
    /// Straight-line distance to the player, written only by UpdateTexturePos. FixedUpdate logic
    /// therefore reads a value up to one repeat interval old, and reads zero before the first call.
    /// </summary>
    private float mDistancePlayer;
    private float mAttackTime;
    private float mLockDirectionTime;
    private float mLastAttackTime;
    /// <summary>
    /// Children of the "SkyTarget" object, used as cruise waypoints and filled once by InitTarget.
    /// </summary>
    private List<GameObject> m_targetList = new List<GameObject>();
    private Texture mFar;
    private Texture mNear;
    private GameObject mArrowObj;
    private GameObject ArrowParent;
    private Move mPlayerMove;

    private float mTracePlayerTime;
    /// <summary>
    /// Selects what Move does each step. Fire, PreAttack, CheckNoAttack, CheckBarrier and
    /// SeteEludeFly change it, and so do the state methods themselves.
    /// </summary>
    public PlaneState mCurrentPlaneState;

    /// <summary>
    /// Set by DeathEx or Death. Once it is true, FixedUpdate runs only DeathMove, and the guards in
    /// both teardown methods make sure NewEnemy.DestroyEnemy is called once.
    /// </summary>
    private bool IsDeath;
    private float mEscapeCurrentDirectionTime;
    /// <summary>
    /// True while AvoidCollision is steering away from a pass with the player that is near head-on
    /// or on a near-matching heading.
    /// </summary>
    private bool bEscapeDirectionStart;
    private bool bStartCollision;
    private CapsuleCollider mCapsuleCollider;

    /// <summary>
    /// ma and mb are the horizontal and vertical semi-axes of the ellipse on which ShowDirection
    /// places the off-screen arrow, set to 0.9 of the UI camera's pixel size. mk is the slope of
    /// the last arrow direction.
    /// </summary>
    private float ma;
    private float mb;
    private float mk;

    private UITexture UItexture;

    /// <summary>
    /// Shot counter for FireOne, cycling from 0 to mShootTotal-1.
    /// </summary>
    private int mCurrentShoot;

    private GameObject mFlag;
    /// <summary>
    /// Ready flag from CheckWeaponsCooling; StartFire refuses to fire while it is false.
    /// </summary>
    private bool bEnbleAttack;
    private float mWeaponsStartCoolingTime;

    /// <summary>
    /// True for the mAttactDuration seconds after Fire. While set, it stops StartFire and
    /// RealTimeAttack from starting a second burst.
    /// </summary>
    private bool bStartAttack;
    private float mStartAttackTime;

    private float mStartTrackTime;
    private float mCurrentFireTime;

    private GameObject CheckForwardObj;
    /// <summary>
    /// Set by NeedAvoid and cleared by CheckAvoidTime after mNeedAvoidTotalTime. While it is set,
    /// the cruise, trace, attack and freeze states all steer with AvoidFly instead.
    /// </summary>
    private bool bNeedAvoid;
    private float mNeedAvoidCurrentTime;

    private bool bFreezeDirection;
    private float mFreezeDirectionCurrentTime;
    private float mTrackStartLockDirectionTime;
    private float mTrackStartTime;
    /// <summary>
    /// True during the short window, toggled by TrackCheck, in which TracePlayer stops chasing and
    /// cruises toward the waypoint.
    /// </summary>
    private bool bTrackLockDirection;
    private GameObject mCheckAttackObj;
    private bool bDeathEffect1;
    private bool bDeathEffect2;

    public enum PlaneState
    {
        IdleFly, //正常飞行状态
        Escape, //闪避
        TracePlayer, //追踪玩家
        Elude, //规避障碍
        Correct, //矫正
        Attacking, //攻击对象
        FreezeDirection, //锁定方向
    }

    private int id;

    public int testFireId;

    private GameObject mBossBlood;
    private GUITexture mBossBloodTexture;
    private Texture mRedBlood;
    private Texture mYellowBlood;
    private Texture mGreenBlood;
    private float mBossBloodTotalWidth;

    private int currentOuter = 0;
    string planeName;
    /// <summary>
    /// Scale for marker sizes so they keep their share of the screen. A 768-pixel-high screen gives
    /// 2, which turns the 32-pixel marker inset into 64 pixels.
    /// </summary>
    private float UIRate;
    private Vector3 mTexturePos = Vector3.zero;

    private int m_maxspeed_allgame = 500;
    /// <summary>
    /// Per-step turn rate in degrees. It is used for roll and pitch steps and as the numerator of
    /// the heading Lerp factor. InitMyPlane replaces this default with the table value divided by
    /// 600, so 1800 gives 3.
    /// </summary>
    private float m_rotationspeed = 3f;

    /// <summary>
    /// Set in LoadTexture for ids above 26. It raises the far marker to make room for the boss
    /// badge.
    /// </summary>
    private bool IsBoss;
    private FlightOnHit mPlayerHealth;
    /// <summary>
    /// Set to true by FireOne once the player's FlightOnHit reports death, and it stays true. After
    /// that the shot counter stops advancing.
    /// </summary>
    private bool bplayerdeath;
    private bool bIsFriend;
    public WeaponsManager mWeaponManger;

    /// <summary>
    /// Missiles that have already damaged this plane, so a missile that enters its triggers more
    /// than once hurts it only once. Nothing in this class removes entries.
    /// </summary>
    private List<GameObject> mBeAttackedObj = new List<GameObject>();
    public bool bEnbleBallistics;
    public bool bEnbleLaser;
    public bool bEnbleMissile;
    private SphereCollider mSphereCollider;
    /// <summary>
    /// Set when a ballistic burst starts, so Move can stop the weapons once the state leaves
    /// Attacking.
    /// </summary>
    private bool bBallisticsFiring;

    /// <summary>
    /// Escape and avoid axis, relative to the player: 1 is the player's right, 2 its left, 3 below
    /// and 4 above. Random.Range(1, 5) on ints excludes 5, so the value is always 1 to 4.
    /// </summary>
    private int LockDirectionEscape = 1;
    private GameObject m_fadongji;
    private GameObject m_zhuihui;
    private float mTracePlayerTotalTime = 30;

    /// <summary>
    /// Target heading for AvoidFly, Escape and AvoidCollision, taken from one of the player's axes.
    /// </summary>
    private Vector3 mOldDirection = Vector3.zero;
    private float mLockDirectionTimeInterval = 8f;
    private float mMaxHeight = 800;
    private float mMinHeight = 100f;
    /// <summary>
    /// Reach of the forward fire trigger and the point where the marker switches between near and
    /// far. A third and two thirds of this distance are the close-range thresholds in Escape and
    /// AvoidCollision.
    /// </summary>
    private float mShootDistance = 800;
    /// <summary>
    /// TracePlayer starts below this distance and stops above 1.2 times it, which is 1500 and 1800
    /// by default. The gap keeps a plane near the edge from flickering between states.
    /// </summary>
    private float mTraceDistance = 1500f;
    
    private float mEscapeDirectionInterval = 3f;

    private float ma_multiple = 0.9f;
    private float mb_multiple = 0.9f;

    private int mShootTotal = 1;//每次攻击发射的子弹
    private float mShootRate = 0.1f;//伤害系数

    private float WeaponsCoolingTotalTime = 5;
    private float mAttactDuration = 2;//开火持续时间
    private float mCheckForwardDistanceCoefficient = 60f;//肯定避障三围
    private float mNeedAvoidTotalTime = 5f; //需要规避障碍物的时间
    
    private float mFreezeDirectionTotalTime = 8f;
    private float mSimpleUpFlyTotalTime = 1f;
    private float mCheckForwardDistance = 800;
    private float mTrackLockDirectionInterval = 10;
    private float mTrackLockDirectionTotalTime = 0.5f;
    private float mPlayerSpeed = 1;
    private float m_speedadd = 0.05f;
    /// <summary>
    /// Every enemy registers here in Start and leaves in Death; DeathEx on its own does not remove
    /// it.
    /// </summary>
    public static List<EnemyAi> mEnemyScritp = new List<EnemyAi>();

    /// <summary>
    /// Start looks up scene objects by fixed names: "MoveParent/WW2", "Other", "SkyTarget", the map
    /// icon child and the plane's Body child. Only a missing player is tolerated. mOtherThings must
    /// be found before LoadTexture and the helper builders run, because they parent their objects
    /// to it.
    /// </summary>
    void Start()
    {
        mEnemyScritp.Add(this);
        bAbleAttackByMissile = false;
        bIsFriend = false;
        UIRate = Screen.height / 384f;
        bDeathEffect1 = false;
        bDeathEffect2 = false;
        InitTarget();
        mFlag = transform.FindChild("KGFMapIcon_enemy").gameObject;
        InitUIArrow();
        m_player = GameObject.Find("MoveParent/WW2");
        if (m_player)
        {
            mPlayerHealth = m_player.GetComponent<FlightOnHit>();
        }
        if (m_player != null)
        {
            mPlayerMove = m_player.transform.parent.GetComponent<Move>();
            // Player speed in hundreds, for example 2 for a Move.m_speed of 200. It scales the
            // lead distance in TracePlayer, Attacking and RealTimeAttack.
            mPlayerSpeed = mPlayerMove.m_speed / 100f;
        }
        if (m_player != null)
        {
            mPlayerOnHit = m_player.GetComponent<FlightOnHit>();
        }
        mOtherThings = GameObject.Find("Other");
        RandomTarget();
        LoadTexture();
        // The first call comes after 0.01 s and then repeats every 0.02 s, separate from the
        // physics step. DeathEx cancels it.
        InvokeRepeating("UpdateTexturePos", 0.01f, 0.02f);
        mCurrentPlaneState = PlaneState.IdleFly;
        LockDirectionEscape = 1;
        // Overrides the line above and picks the first escape axis, 1 to 4.
        LockDirectionEscape = UnityEngine.Random.Range(1, 5);
        InitCheckForwardObj();
        InitCheckAttackObj();
        // Adds a 10-unit trigger sphere on the body; UpdateTexturePos later resizes it with the
        // distance to the player.
        mSphereCollider = transform.FindChild(planeName + "/Body").gameObject.AddComponent<SphereCollider>();
        mSphereCollider.isTrigger = true;
        mSphereCollider.radius = 10;
    }

    /// <summary>
    /// Builds the health bar for every enemy, not only bosses, and UpdateTexturePos shows it only
    /// in shooting range. The zero x/y scale makes the GUITexture size come from pixelInset alone.
    /// The inset is centred on the transform position, which is set in viewport coordinates.
    /// </summary>
    private void InitBossBlood()
    {
        mBossBlood = new GameObject();
        mBossBlood.name = "BossBlood";
        mBossBlood.transform.parent = mOtherThings.transform;
        mBossBloodTexture = mBossBlood.AddComponent<GUITexture>();
        mBossBlood.transform.localScale = new Vector3(0, 0, 1f);
        mRedBlood = AssetManager.InstantiateObject("pics/hp_r") as Texture;
        mGreenBlood = AssetManager.InstantiateObject("pics/hp_g") as Texture;
        mYellowBlood = AssetManager.InstantiateObject("pics/hp_y") as Texture;
        mBossBloodTexture.texture = mGreenBlood;
        mBossBloodTexture.pixelInset = new Rect(-16 * UIRate, -3 * UIRate, 32 * UIRate, 6 * UIRate);
        mBossBloodTotalWidth = mBossBloodTexture.pixelInset.width;
        mBossBlood.SetActive(false);
    }

    /// <summary>
    /// Picks the colour from the health ratio: 0.6 and above keeps the current texture (green at
    /// start), 0.3 up to 0.6 is yellow and below 0.3 is red. The bar shrinks from the right because
    /// its left edge stays at -16 * UIRate. At 45% health and UIRate 2, the width is 64 * 0.45 =
    /// 28.8 pixels.
    /// </summary>
    private void UpdateBossBlood()
    {
        // If mTotalHealth is zero this divides by zero, giving NaN or infinity and a bar of
        // matching width.
        float m = m_health/mTotalHealth;
        if (m < 0.6f && m >= 0.3f)
        {
            mBossBloodTexture.texture = mYellowBlood;
        }
        else if (m < 0.3f)
        {
            mBossBloodTexture.texture = mRedBlood;
        }
        mBossBloodTexture.pixelInset = new Rect(-16 * UIRate, -3 * UIRate, 32 * UIRate * m, 6 * UIRate);
    }

    /// <summary>
    /// Builds a trigger capsule along local z (direction 2) that runs from the plane out to
    /// mShootDistance. Its centre is at half the length, its height equals the length and its
    /// radius is 17. The CheckForwardAttack component receives this EnemyAi. The Rigidbody is
    /// needed because Unity reports trigger contacts only when one side has one, and its gravity is
    /// off.
    /// </summary>
    private void InitCheckAttackObj()
    {
        mCheckAttackObj = new GameObject();
        mCheckAttackObj.name = "CheckAttack";
        mCheckAttackObj.transform.parent = mOtherThings.transform;
        mCheckAttackObj.transform.localScale = Vector3.one;
        mCheckAttackObj.transform.localEulerAngles = Vector3.zero;
        mCheckAttackObj.transform.localPosition = Vector3.zero;
        Rigidbody rigidBody = mCheckAttackObj.AddComponent<Rigidbody>();
        rigidBody.useGravity = false;
        CheckForwardAttack checkForwardAttack = mCheckAttackObj.AddComponent<CheckForwardAttack>();
        checkForwardAttack.mEnemyAi = this;
        CapsuleCollider capsuleCollider = mCheckAttackObj.AddComponent<CapsuleCollider>();
        capsuleCollider.isTrigger = true;
        capsuleCollider.center = new Vector3(0, 0, mShootDistance / 2f);
        capsuleCollider.radius = 17f;
        capsuleCollider.height = mShootDistance;
        capsuleCollider.direction = 2;
    }

    /// <summary>
    /// Uses the same pattern as the attack probe but shorter and wider: a 400-unit forward capsule
    /// with radius 32, handed to CheckForward. Its position is set after parenting so it starts
    /// exactly on the plane.
    /// </summary>
    private void InitCheckForwardObj()
    {
        CheckForwardObj = new GameObject();
        CheckForwardObj.name = "checkforward";
        Rigidbody rigidBody = CheckForwardObj.AddComponent<Rigidbody>();
        rigidBody.useGravity = false;
        CheckForward checkForward = CheckForwardObj.AddComponent<CheckForward>();
        checkForward._enemy_ai = this;
        CapsuleCollider capsuleCollider = CheckForwardObj.AddComponent<CapsuleCollider>();
        capsuleCollider.isTrigger = true;
        capsuleCollider.center = new Vector3(0, 0, 200f);
        capsuleCollider.radius = 32f;
        capsuleCollider.height = 400f;
        capsuleCollider.direction = 2;
        CheckForwardObj.transform.parent = mOtherThings.transform;
        CheckForwardObj.transform.position = transform.position;
    }

    /// <summary>
    /// Only the ballistic path records firing, in bBallisticsFiring, which Move uses to stop the
    /// weapons when the burst state ends.
    /// </summary>
    private void BallisticsFire()
    {
        if (bEnbleBallistics)
        {
            bBallisticsFiring = true;
            mWeaponManger.BallisticFire();
        }
    }

    /// <summary>
    /// Laser and missile fire are each gated by their own enable flag; Fire itself calls only
    /// BallisticsFire.
    /// </summary>
    private void LaserFire()
    {
        if (bEnbleLaser)
        {
            mWeaponManger.LaserFire();
        }
    }

    private void MissileFire()
    {
        if (bEnbleMissile)
        {
            mWeaponManger.MissileFire();
        }
    }

    /// <summary>
    /// Copies the plane's pose onto the probe every step. This is needed because the probe is
    /// parented to "Other", not to the plane.
    /// </summary>
    private void UpdateCheckForwardAttackObj()
    {
        if (mCheckAttackObj != null)
        {
            mCheckAttackObj.transform.position = transform.position;
            mCheckAttackObj.transform.rotation = transform.rotation;
        }
    }

    /// <summary>
    /// Does the same pose copy for the obstacle probe, which is also parented to "Other".
    /// </summary>
    private void UpdateCheckForwardObj()
    {
        if (CheckForwardObj != null)
        {
            CheckForwardObj.transform.position = transform.position;
            CheckForwardObj.transform.rotation = transform.rotation;
        }
    }

    /// <summary>
    /// Takes every child of "SkyTarget" as a waypoint. With no children the list stays empty, and
    /// RandomTarget cannot index it.
    /// </summary>
    private void InitTarget()
    {
        GameObject targetParent = GameObject.Find("SkyTarget");
        int count = targetParent.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform temp = targetParent.transform.GetChild(i);
            m_targetList.Add(temp.gameObject);
        }
    }
    /// <summary>
    /// The arrow ellipse axes are read once from the UI camera.
    /// </summary>
    private void InitUIArrow()
    {
        ma = UICamera.mainCamera.pixelWidth * ma_multiple;
        mb = UICamera.mainCamera.pixelHeight * mb_multiple;
        ArrowParent = GameObject.Find("UI Root/Camera/UI/UIPlayWindow/Arrow");
    }
    /// <summary>
    /// Copies table stats into the runtime fields, scaled by the caller's multipliers and the level
    /// factor. Armour 100 with HealthAddition 1.5 and a level addition of 1.2 gives 180 hit points,
    /// which also becomes mTotalHealth. Speed is stored twice: divided by 100 for per-step
    /// movement, and raw in m_initspeed. The planeAI timings replace the class defaults.
    /// </summary>
    public void InitMyPlane(DB_Plane _plane, float HealthAddition, float AttackAddition, int _BulletNum, float _BulletRate, PlaneAIParameter planeAI)
    {
        float levelAddition = UILevelData.GetLevelAddition(EnemyData.Level);
        planeName = _plane.PlaneName;
        id = _plane.PlaneId;
        m_health = _plane.Armor * HealthAddition * levelAddition;
        mTotalHealth = m_health;
        m_speed = _plane.Speed / 100f;
        m_initspeed = _plane.Speed;
        m_damage = _plane.Damage * AttackAddition * levelAddition;
        m_reload = _plane.Reload;
        m_maxspeed = _plane.MaxSpeed;
        m_maxheight = _plane.MaxHeight;
        m_maxspeedtime = _plane.MaxSpeedTime;
        m_maxbullet = _plane.MaxBullet;

        m_rotationspeed = _plane.RotationSpeed / 600f;

        mShootTotal = _BulletNum;
        mShootRate = _BulletRate;

        WeaponsCoolingTotalTime = planeAI.WeaponsCoolingTotalTime;
        mAttactDuration = planeAI.mAttactDuration;
        mFreezeDirectionTotalTime = planeAI.mFreezeDirectionTotalTime;
        mTrackLockDirectionInterval = planeAI.mTrackLockDirectionInterval;
        mTrackLockDirectionTotalTime = planeAI.mTrackLockDirectionTotalTime;
    }

    /// <summary>
    /// Move turns and translates the plane first. AvoidCollision can then rotate it again, so a
    /// near head-on pass overrides the state's steering. CheckBarrier can switch any state,
    /// including Attacking, to Elude for the next step.
    /// </summary>
    void FixedUpdate()
    {
        if (IsDeath)
        {
            DeathMove();
        }
        else
        {
            Move();
            CheckWeaponsCooling();
            AvoidCollision();
            CheckBarrier();
            UpdateCheckForwardObj();
            CheckAvoidTime();
            UpdateCheckForwardAttackObj();
        }
    }

    /// <summary>
    /// Keeps the heading that Attacking left behind; only an active NeedAvoid turns the plane here.
    /// After mFreezeDirectionTotalTime of fixed time, 8 s by default, it goes back to cruising.
    /// </summary>
    private void FreezeDirectionFly()
    {
        if (bNeedAvoid)
        {
            AvoidFly();
        }
        mFreezeDirectionCurrentTime += Time.fixedDeltaTime;
        if (mFreezeDirectionCurrentTime >= mFreezeDirectionTotalTime)
        {
            mFreezeDirectionCurrentTime = 0f;
            mCurrentPlaneState = PlaneState.IdleFly;
        }
    }

    /// <summary>
    /// Starts a timed avoidance manoeuvre in a random direction relative to the player's axes;
    /// CheckAvoidTime clears it after mNeedAvoidTotalTime.
    /// </summary>
    public void NeedAvoid()
    {
        if (m_player == null)
        {
            return;
        }
        bNeedAvoid = true;
        mNeedAvoidCurrentTime = 0f;
        LockDirectionEscape = UnityEngine.Random.Range(1, 5);
        switch (LockDirectionEscape)
        {
            case 1:
                mOldDirection = m_player.transform.right;
                break;
            case 2:
                mOldDirection = -m_player.transform.right;
                break;
            case 3:
                mOldDirection = -m_player.transform.up;
                break;
            case 4:
                mOldDirection = m_player.transform.up;
                break;
        }
    }

    /// <summary>
    /// Advances the NeedAvoid timer every step whatever the state. With the default 5 s, the dodge
    /// lasts 250 steps at a 0.02 s fixed step.
    /// </summary>
    private void CheckAvoidTime()
    {
        if (bNeedAvoid)
        {
            mNeedAvoidCurrentTime += Time.fixedDeltaTime;
            if (mNeedAvoidCurrentTime >= mNeedAvoidTotalTime)
            {
                mNeedAvoidCurrentTime = 0f;
                bNeedAvoid = false;
            }
        }
    }

    /// <summary>
    /// Within shooting range it adds a trigger capsule to the plane on first use and enables it.
    /// The radius is mShootDistance / 16, which is 50 with the default 800. Farther away it only
    /// disables the capsule and keeps the component.
    /// </summary>
    private void CheckCapsuleCollider()
    {
        if (mDistancePlayer < mShootDistance)
        {
            if (mCapsuleCollider == null)
            {
                mCapsuleCollider = gameObject.AddComponent<CapsuleCollider>();
                mCapsuleCollider.isTrigger = true;
            }
            mCapsuleCollider.enabled = true;
            mCapsuleCollider.radius = mShootDistance / 8f * 0.5f;
        }
        else
        {
            if (mCapsuleCollider != null)
            {
                mCapsuleCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Acts when the plane is within shooting range and projects into the middle fifth of the
    /// viewport on both axes (0.4 to 0.6). It then resets the Escape timer and draws a new escape
    /// axis, but does not change state itself.
    /// </summary>
    private void CheckEscape()
    {
        if (m_player == null)
        {
            return;
        }
        if (mDistancePlayer < mShootDistance)
        {
            Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
            if (pos.x > 0.4f && pos.x < 0.6f && pos.y > 0.4 && pos.y < 0.6f)
            {
                mLockDirectionTime = 0f;
                LockDirectionEscape = UnityEngine.Random.Range(1, 5);
            }
        }
    }

    /// <summary>
    /// Cooling is measured from mLastAttackTime. After a burst ending at t = 10 with 5 s cooling,
    /// bEnbleAttack turns true from t = 15. While a burst runs, only its duration is checked and
    /// bEnbleAttack keeps its last value.
    /// </summary>
    private void CheckWeaponsCooling()
    {
        if (bStartAttack)
        {
            if (Time.time - mStartAttackTime >= mAttactDuration)
            {
                bStartAttack = false;
            }
        }
        else
        {
            if (Time.time - mLastAttackTime >= WeaponsCoolingTotalTime)
            {
                bEnbleAttack = true;
            }
            else
            {
                bEnbleAttack = false;
            }
        }
    }

    /// <summary>
    /// Turns toward mOldDirection with a Lerp factor of m_rotationspeed / angle, which moves
    /// roughly m_rotationspeed degrees per step whatever the gap. At 30° and speed 3 the factor is
    /// 0.1. Quaternion.Lerp clamps the factor to 1, and below 1° the rotation snaps. Axes 1 and 2
    /// also bank the plane; axes 3 and 4 do not.
    /// </summary>
    private void AvoidFly()
    {
        float angle = Vector3.Angle(transform.forward, mOldDirection);
        Quaternion tempq = Quaternion.LookRotation(mOldDirection);
        if (angle < 1f)
        {
            transform.rotation = tempq;
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, tempq,                                                                   m_rotationspeed / angle);
        }

        if (LockDirectionEscape == 1)
        {
            RightFly();
        }
        else if (LockDirectionEscape == 2)
        {
            LeftFly();
        }
    }

    /// <summary>
    /// Acts only while the plane is in front of the camera and hands back to IdleFly once it is
    /// behind. Every mLockDirectionTimeInterval seconds it may pick a new axis. Closer than a third
    /// of mShootDistance (about 267 with 800), a sideways axis 1 or 2 becomes a vertical 3 or 4.
    /// Farther out, it redraws until the axis changes.
    /// </summary>
    private void Escape()
    {
        if (m_player == null)
        {
            return;
        }
        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so this timer runs at the same
        // rate as the others.
        mLockDirectionTime += Time.deltaTime;
        Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
        if (pos.z > 0)
        {
            if (mLockDirectionTime >= mLockDirectionTimeInterval)
            {
                mLockDirectionTime = 0f;
                int temp = LockDirectionEscape;
                while (true)
                {
                    if (mDistancePlayer < mShootDistance / 3f)
                    {
                        if (temp == 1)
                        {
                            LockDirectionEscape = UnityEngine.Random.Range(3, 5);
                            break;
                        }
                        else if (temp == 2)
                        {
                            LockDirectionEscape = UnityEngine.Random.Range(3, 5);
                            break;
                        }
                    }
                    else
                    {
                        LockDirectionEscape = UnityEngine.Random.Range(1, 5);
                        if (temp != LockDirectionEscape)
                        {
                            break;
                        }
                    }
                }
            }
            // The heading is refreshed from the player's current axes on every call, so it follows
            // the player's turns.
            switch (LockDirectionEscape)
            {
                case 1:
                    mOldDirection = m_player.transform.right;
                    break;
                case 2:
                    mOldDirection = -m_player.transform.right;
                    break;
                case 3:
                    mOldDirection = -m_player.transform.up;
                    break;
                case 4:
                    mOldDirection = m_player.transform.up;
                    break;
            }

            float angle = Vector3.Angle(transform.forward, mOldDirection);
            Quaternion tempq = Quaternion.LookRotation(mOldDirection);
            if (angle < 1f)
            {
                transform.rotation = tempq;
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, tempq,                                                                       m_rotationspeed / angle);
            }

            if (LockDirectionEscape == 1)
            {
                RightFly();
            }
            else if (LockDirectionEscape == 2)
            {
                LeftFly();
            }
        }
        else
        {
            mCurrentPlaneState = PlaneState.IdleFly;
        }
    }

    /// <summary>
    /// Refreshes the escape heading from the player's current axes every mEscapeDirectionInterval
    /// seconds instead of every step.
    /// </summary>
    private void UpdateEscapeDirection()
    {
        mEscapeCurrentDirectionTime += Time.fixedDeltaTime;
        if (mEscapeCurrentDirectionTime >= mEscapeDirectionInterval)
        {
            mEscapeCurrentDirectionTime = 0;
            switch (LockDirectionEscape)
            {
                case 1:
                    mOldDirection = m_player.transform.right;
                    break;
                case 2:
                    mOldDirection = -m_player.transform.right;
                    break;
                case 3:
                    mOldDirection = -m_player.transform.up;
                    break;
                case 4:
                    mOldDirection = m_player.transform.up;
                    break;
            }
        }
    }

    /// <summary>
    /// Does the same refresh as the parameterless overload, with the interval given by the caller.
    /// Both overloads share mEscapeCurrentDirectionTime, so mixing them runs on one clock.
    /// </summary>
    private void UpdateEscapeDirection(float _time)
    {
        mEscapeCurrentDirectionTime += Time.fixedDeltaTime;
        if (mEscapeCurrentDirectionTime >= _time)
        {
            mEscapeCurrentDirectionTime = 0;
            switch (LockDirectionEscape)
            {
                case 1:
                    mOldDirection = m_player.transform.right;
                    break;
                case 2:
                    mOldDirection = -m_player.transform.right;
                    break;
                case 3:
                    mOldDirection = -m_player.transform.up;
                    break;
                case 4:
                    mOldDirection = m_player.transform.up;
                    break;
            }
        }
    }

    /// <summary>
    /// Starts an evasive turn when three conditions hold. The player is within two thirds of
    /// mShootDistance (about 533 with 800), and the plane is in front of the camera. The two flight
    /// directions are also within 20° of parallel, either nose to nose (angle) or on the same
    /// heading (angle2). While the turn is active, the heading is refreshed and turned toward every
    /// step whatever the state.
    /// </summary>
    private void AvoidCollision()
    {
        if (m_player == null)
        {
            return;
        }
        Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
        if (mDistancePlayer < mShootDistance / 3f * 2f)
        {
            if (pos.z > 0)
            {
                float angle = Vector3.Angle(-transform.forward, m_player.transform.forward);

                float angle2 = Vector3.Angle(transform.forward, m_player.transform.forward);
                if (angle < 20f || angle2 < 20f)
                {
                    if (!bEscapeDirectionStart)
                    {
                        switch (LockDirectionEscape)
                        {
                            case 1:
                                mOldDirection = m_player.transform.right;
                                break;
                            case 2:
                                mOldDirection = -m_player.transform.right;
                                break;
                            case 3:
                                mOldDirection = -m_player.transform.up;
                                break;
                            case 4:
                                mOldDirection = m_player.transform.up;
                                break;
                        }
                    }
                    // Once set, this stays true after the headings diverge, until the plane leaves
                    // the range or goes behind the camera.
                    bEscapeDirectionStart = true;
                }
            }
            else
            {
                bEscapeDirectionStart = false;
            }
        }
        else
        {
            bEscapeDirectionStart = false;
        }

        if (bEscapeDirectionStart)
        {
            switch (LockDirectionEscape)
            {
                case 1:
                    mOldDirection = m_player.transform.right;
                    break;
                case 2:
                    mOldDirection = -m_player.transform.right;
                    break;
                case 3:
                    mOldDirection = -m_player.transform.up;
                    break;
                case 4:
                    mOldDirection = m_player.transform.up;
                    break;
            }
            float angle = Vector3.Angle(transform.forward, mOldDirection);
            Quaternion tempq = Quaternion.LookRotation(mOldDirection);
            if (angle < 1f)
            {
                transform.rotation = tempq;
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, tempq,                                                                     m_rotationspeed / angle);
            }
        }
    }

    /// <summary>
    /// Steers toward a lead point: the player's position plus its forward axis times
    /// mDistancePlayer / 50 * mPlayerSpeed. That is 40 units ahead at distance 1000 and player
    /// speed 2. Avoidance takes priority, and during TrackCheck's lock window the plane cruises
    /// toward the waypoint instead. Below 2° the rotation snaps.
    /// </summary>
    private void TracePlayer()
    {
        if (m_player == null)
        {
            mCurrentPlaneState = PlaneState.IdleFly;
            return;
        }
        if (bNeedAvoid)
        {
            AvoidFly();
            return;
        }
        if (bTrackLockDirection)
        {
            IdleFly();
            return;
        }
        Vector3 vectortarget = (m_player.transform.position + m_player.transform.forward*mDistancePlayer/50f *mPlayerSpeed - transform.position).normalized;
        float fangle = Vector3.Angle(transform.forward, vectortarget);
        Quaternion q = Quaternion.LookRotation(vectortarget);
        if (fangle < 2f)
        {
            transform.rotation = q;
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, q,                                                                 m_rotationspeed / fangle);
        }
    }

    private void AvoidAttack()
    {

    }

    /// <summary>
    /// Fires when the lead point lies inside a cone and within range; cooling is not checked, and
    /// only the burst flag stops it. Behind the camera the cone is 5° and the plane snaps onto the
    /// lead point. In front, under 2° it also snaps, and up to 10° it fires without snapping.
    /// testFireId records which branch fired.
    /// </summary>
    private void RealTimeAttack()
    {
        if (m_player == null)
        {
            return;
        }
        if (bStartAttack)
        {
            return;
        }
        Vector3 vectortarget = (m_player.transform.position + m_player.transform.forward * mDistancePlayer / 50f * mPlayerSpeed -transform.position).normalized;
        float fangle = Vector3.Angle(transform.forward, vectortarget);
        Vector3 viewportpoint2 = Camera.main.WorldToViewportPoint(transform.position);
        if (viewportpoint2.z < 0)
        {
            if (fangle < 5f && mDistancePlayer < mShootDistance)
            {
                transform.LookAt(m_player.transform.position + m_player.transform.forward * mDistancePlayer / 50f * mPlayerSpeed);
                Fire();
                testFireId = 2;
            }
        }
        else
        {
            if (fangle < 2f && mDistancePlayer < mShootDistance)
            {
                transform.LookAt(m_player.transform.position + m_player.transform.forward * mDistancePlayer / 50f * mPlayerSpeed);
                Fire();
                testFireId = 3;
            }
            else if (fangle < 10f && mDistancePlayer < mShootDistance)
            {
                Fire();
                testFireId = 4;
            }
        }       
    }

    /// <summary>
    /// Called only from the IdleFly and Escape cases, so the track start time is stamped when
    /// tracing begins, not on every step while it lasts.
    /// </summary>
    private void PreAttack()
    {
        if (mDistancePlayer < mTraceDistance && mCurrentPlaneState != PlaneState.Attacking)
        {
            mCurrentPlaneState = PlaneState.TracePlayer;
            mStartTrackTime = Time.time;
        }
    }

    private void CheckNoAttack()
    {
        if (mDistancePlayer > mTraceDistance * 1.2f)
        {
            mCurrentPlaneState = PlaneState.IdleFly;
        }
    }

    /// <summary>
    /// Alternates chasing and locking. After mTrackLockDirectionInterval seconds of tracing (10 by
    /// default), the lock lasts mTrackLockDirectionTotalTime (0.5 s), and then the chase clock
    /// restarts.
    /// </summary>
    private void TrackCheck()
    {
        if (!bTrackLockDirection)
        {
            if (Time.time - mStartTrackTime >= mTrackLockDirectionInterval)
            {
                bTrackLockDirection = true;
                mTrackStartLockDirectionTime = Time.time;
            }
        }
        else
        {
            if (Time.time - mTrackStartLockDirectionTime >= mTrackLockDirectionTotalTime)
            {
                bTrackLockDirection = false;
                mStartTrackTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Builds the screen marker: a GUITexture whose icon switches between the far and near
    /// pictures, plus a GUIText that shows the distance 12 pixels to the right. Ids above 26 also
    /// get a boss badge and the IsBoss flag. It needs id from InitMyPlane and mOtherThings from
    /// Start.
    /// </summary>
    private void LoadTexture()
    {
        mTextureObj = new GameObject();
        mTextureObj.transform.parent = mOtherThings.transform;
        mTextureObj.transform.localScale = new Vector3(0, 0, 1f);
        mTexture = mTextureObj.AddComponent<GUITexture>();
        mTexture.pixelInset = new Rect(-16 * UIRate, -16 * UIRate, 32 * UIRate, 32 * UIRate);
        mText = mTextureObj.AddComponent<GUIText>();
        mText.pixelOffset = new Vector2(12f, 0f);
        mFar = AssetManager.InstantiateObject("pics/sign_red1") as Texture;
        mNear = AssetManager.InstantiateObject("Textures/sign_red") as Texture;
        mTexture.texture = mNear;
        mTextureObj.SetActive(false);
        if (id > 26)
        {
            IsBoss = true;
            mTextureObj_boss = new GameObject();
            mTextureObj_boss.transform.parent = mOtherThings.transform;
            mTextureObj_boss.transform.localScale = new Vector3(0, 0, 1f);
            mTexture_boss = mTextureObj_boss.AddComponent<GUITexture>();
            mTexture_boss.pixelInset = new Rect(-27.75f * UIRate, -9.75f * UIRate, 49.5f * UIRate, 19.5f * UIRate);
            mTexture_boss.texture = AssetManager.InstantiateObject("Textures/boss") as Texture;
            mTextureObj_boss.SetActive(false);
        }
        InitBossBlood();
    }

    /// <summary>
    /// Works in viewport space, where z &gt; 0 means in front of the camera. Beyond mShootDistance
    /// it shows the far icon and distance, hides the bar and clears missile lock. Within range it
    /// shows the near icon, distance and bar, and allows missile lock. Behind the camera it hides
    /// everything. The boss badge sits 0.13 above the plane when far and 0.08 when near.
    /// </summary>
    private void UpdateTexturePos()
    {
        mTexturePos = Camera.main.WorldToViewportPoint(transform.position);
        if (m_player != null)
        {
            mDistancePlayer = Vector3.Distance(transform.position, m_player.transform.position);
            if (mDistancePlayer < 1000)
            {
                // Inside 1000 units the body trigger grows with distance: 375 gives 40, 750 gives
                // 80 and 999 gives about 106.6. Beyond 1000 it keeps its last size.
                mSphereCollider.radius = mDistancePlayer/750*80;
            }
            if (mDistancePlayer > mShootDistance)
            {
                if (mTexturePos.z > 0)
                {
                    mTextureObj.SetActive(true);
                    if (IsBoss)
                    {
                        mTextureObj.transform.position = mTexturePos + new Vector3(0, 0.08f, 0);
                        if (mTextureObj_boss)
                        {
                            mTextureObj_boss.SetActive(true);
                            mTextureObj_boss.transform.position = mTexturePos + new Vector3(0.005f, 0.13f, 0);
                        }
                    }
                    else
                    {
                        mTextureObj.transform.position = mTexturePos;
                    }
                    if (mBossBlood)
                    {
                        mBossBlood.SetActive(false);
                    }
                    bAbleAttackByMissile = false;
                    mText.text = ((int)mDistancePlayer).ToString();
                    if (mTextureObj.guiTexture.texture != mFar)
                    {
                        mTextureObj.guiTexture.texture = mFar;
                    }
                }
                else
                {
                    bAbleAttackByMissile = false;
                    mTextureObj.SetActive(false);
                    if (mTextureObj_boss)
                    {
                        mTextureObj_boss.SetActive(false);
                    }
                    if (mBossBlood)
                    {
                        mBossBlood.SetActive(false);
                    }
                }
            }
            else
            {
                if (mTexturePos.z > 0)
                {
                    bAbleAttackByMissile = true;
                    mTextureObj.SetActive(true);
                    mTextureObj.transform.position = mTexturePos;
                    if (mTextureObj_boss)
                    {
                        mTextureObj_boss.SetActive(true);
                        mTextureObj_boss.transform.position = mTexturePos + new Vector3(0.005f, 0.08f, 0);
                    }
                    if (mBossBlood)
                    {
                        mBossBlood.SetActive(true);
                        mBossBlood.transform.position = mTexturePos + new Vector3(0, 0.05f, 0);
                        UpdateBossBlood();
                    }

                    mText.text = ((int)mDistancePlayer).ToString();
                    if (mTextureObj.guiTexture.texture != mNear)
                    {
                        mTextureObj.guiTexture.texture = mNear;
                    }
                }
                else
                {
                    bAbleAttackByMissile = false;
                    mTextureObj.SetActive(false);
                    if (mTextureObj_boss)
                    {
                        mTextureObj_boss.SetActive(false);
                    }
                    if (mBossBlood)
                    {
                        mBossBlood.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Public entry that starts a burst only when cooling has finished and no burst is already
    /// running.
    /// </summary>
    public void StartFire()
    {
        if (!bEnbleAttack)
        {
            return;
        }
        if (bStartAttack)
        {
            return;
        }
        Fire();
    }

    /// <summary>
    /// Puts the plane into Attacking and stamps both the burst start time and the last attack time.
    /// The burst then lasts mAttactDuration, after which Attacking switches to FreezeDirection.
    /// </summary>
    private void Fire()
    {
        bStartAttack = true;
        BallisticsFire();
        mStartAttackTime = Time.time;
        mLastAttackTime = Time.time;
        mCurrentShoot = 0;
        mCurrentPlaneState = PlaneState.Attacking;
        FireOne();
        mAttackTime = 0;
    }


    /// <summary>
    /// Ends a burst: the plane holds its heading for mFreezeDirectionTotalTime, cooling counts from
    /// now, and all weapons stop.
    /// </summary>
    private void ChangeStateFreezeDirection()
    {
        mCurrentPlaneState = PlaneState.FreezeDirection;
        mFreezeDirectionCurrentTime = 0f;
        mAttackTime = 0f;
        mLastAttackTime = Time.time;
        mWeaponManger.Stop();
    }

    //攻击
    private void Attacking()
    {
        // StartFire returns at once while the burst flag is set. Resetting mLastAttackTime on each
        // step keeps the cooling clock from starting until the burst ends.
        StartFire();
        mLastAttackTime = Time.time;

        if (IsDeath)
        {
            return;
        }
        if (m_player == null)
        {
            return;
        }
        if (mCurrentPlaneState != PlaneState.Attacking)
        {
            Debug.LogError("State Error");
            mCurrentShoot = 1;
            return;
        }
        if (bNeedAvoid)
        {
            AvoidFly();
        }
        else
        {
            // Uses the same lead-point pursuit as TracePlayer, so the plane keeps tracking while
            // it fires.
            Vector3 vectortarget = (m_player.transform.position + m_player.transform.forward*mDistancePlayer/50f*mPlayerSpeed - transform.position).normalized;
            float fangle = Vector3.Angle(transform.forward, vectortarget);
            Quaternion q = Quaternion.LookRotation(vectortarget);

            if (fangle < 2f)
            {
                transform.rotation = q;
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, q,                                                                     m_rotationspeed / fangle);
            }
        }
        // The burst always ends by time; ChangeStateFreezeDirection then stops the weapons.
        mCurrentFireTime += Time.fixedDeltaTime;
        if (Time.time - mStartAttackTime >= mAttactDuration)
        {
            ChangeStateFreezeDirection();
        }
    }

    /// <summary>
    /// Advances the shot counter from 0 to mShootTotal-1 and wraps; with mShootTotal 3 it goes 1,
    /// 2, 0. Once the player has been seen dead, the counter stops.
    /// </summary>
    private void FireOne()
    {
        if (IsDeath)
        {
            return;
        }
        if (m_player == null)
        {
            return;
        }
        if (mPlayerHealth.m_dead)
        {
            bplayerdeath = true;
        }
        mLastAttackTime = Time.time;
        if (mCurrentPlaneState != PlaneState.Attacking)
        {
            Debug.LogError("State Error!");
        }
        if (!bplayerdeath)
        {
            mCurrentShoot++;
            if (mCurrentShoot >= mShootTotal)
            {
                mCurrentShoot = 0;
            }
        }
    }



    //随机搜索游动的目标
    private void RandomTarget()
    {
        // Random.Range on ints excludes the upper bound, so any index can be drawn. The draw
        // repeats until the pick differs from the previous target, so it needs at least two
        // waypoints to finish.
        m_target = m_targetList[UnityEngine.Random.Range(0, m_targetList.Count)];
        if (m_oldtarget != m_target)
        {
            m_oldtarget = m_target;
        }
        else
        {
            RandomTarget();
        }
    }

    /// <summary>
    /// Runs the state logic first. It then stops ballistic fire if the burst state has been left
    /// for any reason, including a switch to Elude. Finally it moves the plane forward by m_speed
    /// in every state: speed 3 covers 150 units per second at a 0.02 s fixed step.
    /// </summary>
    private void Move()
    {
        switch (mCurrentPlaneState)
        {
            case PlaneState.IdleFly:
                IdleFly();
                PreAttack();
                CheckEscape();
                break;
            case PlaneState.Escape:
                Escape();
                PreAttack();
                break;
            case PlaneState.TracePlayer:
                TrackCheck();
                TracePlayer();
                CheckNoAttack();
                break;
            case PlaneState.Elude:
                EludeFlySimple();
                break;
            case PlaneState.Attacking:
                Attacking();
                break;
            case PlaneState.FreezeDirection:
                FreezeDirectionFly();
                break;
        }
        if (mCurrentPlaneState != PlaneState.Attacking && bBallisticsFiring)
        {
            bBallisticsFiring = false;
            mWeaponManger.Stop();
        }
        transform.Translate(Vector3.forward * m_speed);
    }

    public void SetIsFriend(bool _isFriend)
    {
        bIsFriend = _isFriend;
    }
    /// <summary>
    /// Any hit that takes health to zero or below ends in Death, with health clamped at zero so the
    /// bar ratio stays non-negative.
    /// </summary>
    public void BeAttack(float _damage,BulletBelong _bullet_belong)
    {
        m_health -= _damage;
        if (m_health <= 0)
        {
            m_health = 0;
            Death();
        }
    }

    /// <summary>
    /// Final teardown, reached directly from BeAttack or a few seconds after DeathEx. It leaves
    /// mEnemyScritp, stops the weapons and spawns the explosion once. It detaches the falling smoke
    /// and hands it to SmokeControl so the smoke outlives the plane. It then destroys the markers,
    /// helpers, sound carriers and the plane itself.
    /// </summary>
    private void Death()
    {
        mEnemyScritp.Remove(this);
        mWeaponManger.Stop();
        if (!bDeathEffect2)
        {
            bDeathEffect2 = true;
            GameObject deatheffect = AssetManager.Instantiate("AirStrike/Prefabs/Effects/WW2jp_Dead", transform.position);
            AudioManager.Instance.PlayEffects(deatheffect, "bighole");
        }
        if (mSmoke1)
        {
            mSmoke1.transform.parent = null;
            mSmoke1.AddComponent<SmokeControl>().SetDestoy();
        }
        if (!IsDeath)
        {
            IsDeath = true;
            NewEnemy.DestroyEnemy(gameObject);
        }

        if (mText != null) Destroy(mText);
        if (mTextureObj != null) Destroy(mTextureObj);
        if (mArrowObj != null) Destroy(mArrowObj);
        if (mFlag != null) Destroy(mFlag);

        if (CheckForwardObj != null) Destroy(CheckForwardObj);
        if (mCheckAttackObj != null) Destroy(mCheckAttackObj);
        if (mTextureObj_boss)
        {
            Destroy(mTextureObj_boss);
        }
        if (mBossBlood != null)
        {
            Destroy(mBossBlood);
        }
        Destroy(m_fadongji);
        Destroy(m_zhuihui);
        Destroy(gameObject);
    }

    /// <summary>
    /// Creates an empty object to carry the "fadongji" effect; Death destroys it through
    /// m_fadongji.
    /// </summary>
    private void PlayFadongji()
    {
        m_fadongji = new GameObject();
        AudioManager.Instance.PlaylongEffects(m_fadongji, "fadongji", 0.3f);
    }

    private void PlayZhuihui()
    {
        m_zhuihui = new GameObject();
        AudioManager.Instance.PlayEffects(m_zhuihui, "zhuihui", 1f);
    }

    /// <summary>
    /// Starts the crash: the nose pitches down 20 to 40°, the sound is scheduled after 1 s and
    /// Death after a random 1 to 10 s. It also attaches falling smoke and marks the plane dead, so
    /// FixedUpdate switches to DeathMove. Markers and helpers are destroyed at once, and
    /// UpdateTexturePos is cancelled so it no longer touches them.
    /// </summary>
    public void DeathEx()
    {
        transform.eulerAngles = new Vector3(UnityEngine.Random.Range(20f, 40f), transform.eulerAngles.y,transform.eulerAngles.z);
        Invoke("PlayFadongji", 1f);
        Invoke("Death", UnityEngine.Random.Range(1f, 10f));
        if (mSmoke1 == null)
        {
            mSmoke1 = AssetManager.Instantiate("Prefab/Player/FallingSmoke", transform.position);
            mSmoke1.transform.parent = transform;
            mSmoke1.transform.localPosition = Vector3.zero;
            mSmoke1.SetActive(true);
        }
        if (!IsDeath)
        {
            IsDeath = true;
            NewEnemy.DestroyEnemy(gameObject);
        }

        if (mText != null) Destroy(mText);
        if (mTextureObj != null) Destroy(mTextureObj);
        if (mArrowObj != null) Destroy(mArrowObj);
        if (mFlag != null) Destroy(mFlag);

        if (CheckForwardObj != null) Destroy(CheckForwardObj);
        if (mCheckAttackObj != null) Destroy(mCheckAttackObj);
        if (mBossBlood != null)
        {
            Destroy(mBossBlood);
        }
        if (mTextureObj_boss)
        {
            Destroy(mTextureObj_boss);
        }

        CancelInvoke("UpdateTexturePos");
    }

    /// <summary>
    /// Each step adds m_speedadd to the speed and rolls the plane 5°. From m_speed 3, one second at
    /// a 0.02 s step reaches 5.5.
    /// </summary>
    private void DeathMove()
    {
        m_speed += m_speedadd;
        transform.Translate(Vector3.forward * m_speed);
        transform.Rotate(Vector3.forward, 5f);
    }

    /// <summary>
    /// Steers straight at the current waypoint with no lead, or dodges while NeedAvoid is active.
    /// Without a player it does nothing.
    /// </summary>
    private void IdleFly()
    {
        if (m_player == null)
        {
            return;
        }
        if (bNeedAvoid)
        {
            AvoidFly();
        }
        else
        {
            Vector3 vectortarget = m_target.transform.position - transform.position;
            float fangle = Vector3.Angle(transform.forward, vectortarget);
            Quaternion q = Quaternion.LookRotation(vectortarget);

            if (fangle < 1f)
            {
                transform.rotation = q;
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, q,                                                                     m_rotationspeed / fangle);
            }
        }
    }

    private void CancelStartCollision()
    {
        bStartCollision = false;
    }

    /// <summary>
    /// Handles contacts by the other object's name. Each "bullet_rocket" missile damages the plane
    /// once and has Boom called. Contact with the player plane causes a collision at most once per
    /// second, through bStartCollision and CancelStartCollision. A "Cube" makes the plane pick a
    /// new waypoint.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "bullet_rocket")
        {
            if (mBeAttackedObj.Contains(other.gameObject))
            {
                return;
            }
            mBeAttackedObj.Add(other.gameObject);
            MoverMissile tempmissile = other.GetComponent<MoverMissile>();
            if(tempmissile)
            {
                BeAttack(tempmissile.mDamage, BulletBelong.Player);
            }
            tempmissile.Boom();
        }
        if (other.gameObject.name == "WW2")
        {
            if (bStartCollision)
            {
                return;
            }
            bStartCollision = true;
            Invoke("CancelStartCollision", 1f);
            mPlayerOnHit.CollisionPlane();
            CheckDeath();
        }
        if (other.gameObject.name == "Cube")
        {
            RandomTarget();
        }
    }

    private void CheckDeath()
    {
        // Above 0.3 and up to 0.6 of full health, a light smoke is attached behind the plane. At
        // 0.3 or below nothing changes here. Zero health starts the crash once.
        float m = m_health/mTotalHealth;
        if (m <= 0.3f)
        {
        }
        else if (m <= 0.6f)
        {
            if (mSmoke1 == null)
            {
                mSmoke1 = AssetManager.Instantiate("Prefab/Player/LingtSmoke");
                mSmoke1.transform.parent = transform;
                mSmoke1.transform.localPosition = new Vector3(0, -0.218f, -6);
            }
            mSmoke1.SetActive(true);
        }
        if (m_health <= 0 && !IsDeath)
        {
            DeathEx();
        }
    }

    /// <summary>
    /// Rolls 0.5° per call, up to 45°. CheckAngles maps Unity's 0 to 360 range onto -180 to 180, so
    /// 350 reads as -10.
    /// </summary>
    private void LeftFly()
    {
        if (CheckAngles(transform.localEulerAngles.z) < 45f)
        {
            transform.eulerAngles += new Vector3(0f, 0f, 0.5f);
        }
    }

    /// <summary>
    /// Levels the wings. Within 0.1° it snaps to zero, and between 0.1° and 0.2° it also snaps.
    /// Beyond 0.2° either way it steps 0.5° back toward level.
    /// </summary>
    private void CheckLRFly()
    {
        if (transform.eulerAngles.z == 0f)
        {
            return;
        }
        float temp = CheckAngles(transform.localEulerAngles.z);
        if (Mathf.Abs(temp) <= 0.1f)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
            return;
        }
        else if (temp > 0.2f)
        {
            transform.eulerAngles -= new Vector3(0f, 0f, 0.5f);
        }
        else if (temp < -0.2f)
        {
            transform.eulerAngles += new Vector3(0f, 0f, 0.5f);
        }
        else
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
        }
    }

    /// <summary>
    /// Rolls the other way by m_rotationspeed per call, down to -45°.
    /// </summary>
    private void RightFly()
    {
        if (CheckAngles(transform.localEulerAngles.z) > -45f)
        {
            transform.eulerAngles -= new Vector3(0f, 0f, m_rotationspeed);
        }
    }

    /// <summary>
    /// Pitches the nose up with a step that shrinks as the plane climbs: m_rotationspeed times the
    /// square root of 90 plus the signed pitch. In level flight at speed 3 that is about 28.5° per
    /// call, and at -80° about 9.5°. It stops once the pitch reaches -85°.
    /// </summary>
    private void UpFly()
    {
        float tempangle = CheckAngles(transform.localEulerAngles.x);
        float tempUp = 90 + tempangle;
        float tempUp2 = 1f;
        if (tempUp >= 1f)
        {
            tempUp2 = Mathf.Sqrt(tempUp);
        }
        else
        {
            tempUp2 = 1f;
        }
        if (tempangle > -85f)
        {
            transform.eulerAngles -= new Vector3(m_rotationspeed*tempUp2, 0f, 0f);
        }
    }

    /// <summary>
    /// Pitches the nose down by m_rotationspeed per call, up to 45°.
    /// </summary>
    private void DownFly()
    {
        if (CheckAngles(transform.localEulerAngles.x) < 45f)
        {
            transform.eulerAngles += new Vector3(m_rotationspeed, 0f, 0f);
        }
    }

    /// <summary>
    /// Levels the pitch. Within twice m_rotationspeed it snaps to zero; otherwise it steps
    /// m_rotationspeed toward zero from either side.
    /// </summary>
    private void CheckUDFly()
    {
        if (transform.eulerAngles.x == 0f)
        {
            return;
        }
        float temp = CheckAngles(transform.localEulerAngles.x);
        if (Mathf.Abs(temp) <= m_rotationspeed*2f)
        {
            transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, transform.eulerAngles.z);
            return;
        }
        else if (temp > -m_rotationspeed*2f)
        {
            transform.eulerAngles -= new Vector3(m_rotationspeed, 0f, 0f);
        }
        else if (temp < m_rotationspeed*2f)
        {
            transform.eulerAngles += new Vector3(m_rotationspeed, 0f, 0f);
        }
        else
        {
            transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, transform.eulerAngles.z);
        }
    }

    private float CheckAngles(float _angle)
    {
        return _angle > 180f ? _angle - 360f : _angle;
    }

    /// <summary>
    /// Climbs for mSimpleUpFlyTotalTime after EludeTime (1 s by default), then cruises again.
    /// CheckBarrier restamps EludeTime on every step the obstacle stays ahead, so the climb lasts
    /// until the ray is clear.
    /// </summary>
    private void EludeFlySimple()
    {
        if (Time.time - EludeTime < mSimpleUpFlyTotalTime)
        {
            UpFly();
        }
        else
        {
            mCurrentPlaneState = PlaneState.IdleFly;
        }
    }

    /// <summary>
    /// Runs in three phases timed from EludeTime. In the first second it picks an axis and dodges:
    /// sideways, away from a wall found by 300-unit side rays, or upward. From 1 to 3 s it levels
    /// out on that axis, and after 3 s it clears the axis and cruises. A side hit, a height under
    /// 200 or ground below restamps EludeTime and holds the first phase.
    /// </summary>
    private void EludeFly()
    {
        if (Time.time - EludeTime < 1f)
        {
            GetDirection();
            RaycastHit hit;
            if (LockDirectionBarrier == 1)
            {
                if (Physics.Raycast(transform.position, transform.right, out hit, 300f))
                {
                    Debug.DrawRay(transform.position, transform.right*300f, Color.green);
                    EludeTime = Time.time;
                    LeftFly();
                }
                else if (Physics.Raycast(transform.position, -transform.right, out hit, 300f))
                {
                    Debug.DrawRay(transform.position, -transform.right*300f, Color.green);
                    EludeTime = Time.time;
                    RightFly();
                }
                else
                {
                    LeftFly();
                }
            }
            else
            {
                if (transform.position.y < 200f)
                {
                    EludeTime = Time.time;
                    UpFly();
                }
                if (Physics.Raycast(transform.position, -transform.up, out hit, mShootDistance/2f))
                {
                    Debug.DrawRay(transform.position, -transform.up*mShootDistance/2f, Color.blue);
                    EludeTime = Time.time;
                    UpFly();
                }
                else
                {
                    Debug.DrawRay(transform.position, -transform.up*mShootDistance/2f, Color.blue);
                    UpFly();
                }
            }
        }
        else if (Time.time - EludeTime >= 1f && Time.time - EludeTime <= 3f)
        {
            if (LockDirectionBarrier == 1)
            {
                CheckLRFly();
            }
            else
            {
                CheckUDFly();
            }
        }
        else if (Time.time - EludeTime >= 3f)
        {
            LockDirectionBarrier = 0;
            mCurrentPlaneState = PlaneState.IdleFly;
        }
    }

    /// <summary>
    /// Checks on every step whether a forward ray of mCheckForwardDistance (800) hits something
    /// tagged "Scene", or the plane is at or below height zero. Either case switches to Elude from
    /// any state, including mid-burst.
    /// </summary>
    private void CheckBarrier()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, mCheckForwardDistance))
        {
            if (hit.transform.tag == "Scene")
            {
                EludeTime = Time.time;
                mCurrentPlaneState = PlaneState.Elude;
            }
        }
        if (transform.position.y <= 0)
        {
            EludeTime = Time.time;
            mCurrentPlaneState = PlaneState.Elude;
        }
    }

    /// <summary>
    /// Lets other components start the same climb that CheckBarrier starts.
    /// </summary>
    public void SeteEludeFly()
    {
        EludeTime = Time.time;
        mCurrentPlaneState = PlaneState.Elude;
    }

    /// <summary>
    /// Picks sideways or vertical once per EludeFly manoeuvre; Random.Range(1, 3) gives 1 or 2.
    /// </summary>
    private void GetDirection()
    {
        if (LockDirectionBarrier != 0)
        {
            return;
        }
        LockDirectionBarrier = UnityEngine.Random.Range(1, 3);
    }

    /// <summary>
    /// For a plane within mTraceDistance that is behind the camera, shows an edge arrow on layer 5,
    /// creating it on first use. The arrow sits where the line from the screen centre meets the
    /// ellipse with semi-axes ma and mb, at x = ±1 / sqrt(1/ma² + k²/mb²) and y = k·x. It goes on
    /// the side opposite the projected point, because projections behind the camera are mirrored.
    /// With ma 900 and slope 0, the arrow lands at x = ±900.
    /// </summary>
    private void ShowDirection()
    {
        if (mDistancePlayer < mTraceDistance)
        {
            if (mArrowObj == null)
            {
                mArrowObj = new GameObject();
                mArrowObj.SetActive(false);
                mArrowObj.layer = 5;
                UItexture = mArrowObj.AddComponent<UITexture>();
                UItexture.mainTexture = AssetManager.InstantiateObject("Textures/sign_arrow") as Texture;
                UItexture.SetDimensions(50, 50);
                mArrowObj.transform.parent = ArrowParent.transform;
                mArrowObj.transform.localScale = Vector3.one;
                mArrowObj.name = "Arrow";
            }
            Vector3 pos1 = Camera.main.WorldToScreenPoint(transform.position);
                        
            if (pos1.z > 0)
            {
                mArrowObj.SetActive(false);
            }
            else
            {
                mArrowObj.SetActive(true);
                Vector3 temppos = pos1 - new Vector3(Screen.width/2f, Screen.height/2f, 0);
                Vector3 worldpos = Vector3.zero;
                float tempangle = 0f;
                // A near-zero x would make the slope blow up, so in that case the arrow goes
                // straight above or below, at 0° or 180°.
                if (temppos.x > -1f && temppos.x < 1f)
                {
                    worldpos.x = 0f;
                    if (temppos.y >= 0f)
                    {
                        worldpos.y = mb;
                        tempangle = 0f;
                    }
                    else
                    {
                        worldpos.y = -mb;
                        tempangle = 180f;
                    }
                }
                else
                {
                    mk = temppos.y/temppos.x;
                    tempangle = Mathf.Atan(mk);
                    if (temppos.x > 0)
                    {
                        worldpos.x = -Mathf.Sqrt(1f/(1f/ma/ma + mk*mk/mb/mb));
                        worldpos.y = mk*worldpos.x;
                        // Converts the slope angle to degrees and adds a quarter turn so the arrow
                        // points outward. The other side subtracts the quarter turn instead.
                        tempangle = tempangle/Mathf.PI*180f + 90f;
                    }
                    else
                    {
                        worldpos.x = Mathf.Sqrt(1f/(1f/ma/ma + mk*mk/mb/mb));
                        worldpos.y = mk*worldpos.x;
                        tempangle = tempangle/Mathf.PI*180f - 90f;
                    }
                }
                mArrowObj.transform.localPosition = worldpos;
                mArrowObj.transform.localEulerAngles = new Vector3(0,0, tempangle);
                // The arrow is opaque within shooting range and half transparent beyond it.
                if (mDistancePlayer < mShootDistance)
                {
                    UItexture.alpha = 1f;
                }
                else
                {
                    UItexture.alpha = 0.5f;
                }
            }
        }
        else
        {
            if (mArrowObj != null)
            {
                mArrowObj.SetActive(false);
            }
        }
    }
}
