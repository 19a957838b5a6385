/*
 * Flies a player craft and drives its chase camera and flight HUD. Each physics step, FixedUpdate
 * reads touch or accelerometer input into pitch and yaw rates, rotates the root transform by them,
 * moves it forward by the current speed, updates the boost heat and speed, and refreshes the
 * labels and ground markers. The child m_player is only banked for show. Camera modes (boost
 * shake, aiming zoom, look-at-enemy turn, torpedo view, plan view, pause) run as timed
 * Invoke/InvokeRepeating chains that start and cancel one another by method name. They share flags
 * such as m_unrotate, m_plantofish, m_movelookat and m_dontControl, which decide which chain may
 * run. InitMyPlane must supply the stats before speed caps, heat limits and turn rates mean
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class Move : MonoBehaviour
{
    /// <summary>
    /// Baseline accelerometer readings taken in InitInput. Accelerometer steering measures tilt as
    /// the difference from these, so the pose at start counts as neutral.
    /// </summary>
    private float m_Accelerationx = 0;
    private float m_Accelerationz = 0;
    /// <summary>
    /// Reading from the previous step, refreshed at the end of each RotationIt by InitAcceleration,
    /// so subtracting the live reading gives the change during one step.
    /// </summary>
    private float m_AccelerationNowx = 0;
    private float m_AccelerationNowz = 0;
    public GameObject m_player;
    public GameObject m_camera;
    /// <summary>
    /// AxisControl and TurnControl write these rates each step. ChangeRotation applies only pitch
    /// and yaw to the root transform; roll is only smoothed.
    /// </summary>
    public float roll;
    public float roll2;
    public float pitch;
    public float yaw;
    public GUIText m_test;
    private Vector3 m_playerforward;
    /// <summary>
    /// Offset added to m_camerainit when MoveToFire zooms in to aim.
    /// </summary>
    private Vector3 m_playerfire;
    private Vector3 m_playerfireTorpedo;
    /// <summary>
    /// Resting poses captured in Start. MoveToFire returns the camera to m_camerainit, and
    /// ChangeToInit restores the camera rotation to m_camerainitr.
    /// </summary>
    private Vector3 m_playerinit;
    private Vector3 m_camerainit;
    private Quaternion m_camerainitr;
    private bool m_moveforward = false;
    /// <summary>
    /// True while the fire button is held. It blocks OnBtAddSpeed and freezes ChangeProcessSpeed.
    /// </summary>
    private bool m_movefire = false;
    /// <summary>
    /// True while fire is held. In TouchControlPhone it turns a single touch into a recentre
    /// instead of steering.
    /// </summary>
    private bool m_movefiretouch=false;
    /// <summary>
    /// True between ChangeToLookTarget and OnBtStopLookTarget. While it is set, OnBtLookTarget
    /// advances its timer and StartToPlan is refused.
    /// </summary>
    private bool m_movelookat=false;

    /// <summary>
    /// While true, OnBtLookTarget and LookTargetInit return early, RockBack leaves the camera
    /// alone, and MovePlaneTorpedo advances its timer.
    /// </summary>
    private bool m_moveTorpedo = false;
    private float m_tempadd = 0;
    public UIPlayWindow m_playwindow;
    /// <summary>
    /// Armed by any steering input and cleared by StartInitPlane and StartInit. This way the
    /// two-second levelling chains are scheduled once per release rather than on every idle step.
    /// </summary>
    private bool m_initplane = false;
    private bool m_initcamera = false;
    private bool m_Dead = false;
    /// <summary>
    /// Static, so all instances share it. InitMyPlane sets it from the plane's armor.
    /// </summary>
    public static float m_health = 0;

    /// <summary>
    /// Assigned from NewEnemy.m_EnemyList in Start. List&lt;T&gt; is a reference type, so this is
    /// the same list object and sees its changes.
    /// </summary>
    public List<GameObject> m_EnemyList;
    private Transform m_enemytarget;
    private bool m_playerlook=false;
    public GameObject m_playertarget;

    /// <summary>
    /// Aim, torpedo and look-at timers. Each call adds 0.01 and compares against m_firetimeinit
    /// (0.1), so a mode switches after roughly ten calls.
    /// </summary>
    private float m_firetime = 0;
    private float m_firetimeTorpedo = 0;
    private float m_firetimelookat = 0;
    private int m_add = 0;
    private Quaternion m_rotation;
    private Quaternion m_rotation2;

    public TweenRotation m_playerTween;
    public GameObject m_p1;
    public GameObject m_p2;
    public GameObject m_p3;
    public GameObject m_p4;
    public GameObject m_p5;
    public GameObject m_p6;
    private GameObject m_enemynow;

    public UILabel m_lbspeed;
    public UILabel m_lbheight;
    public GameObject m_TorpedoTarget;
    public UISlider m_sliderspeed;
    public UISlider m_sliderheight;
    public UISlider m_sliderbullet;
    public UISlider m_sliderhot;
    /// <summary>
    /// Camera local rotation with 50 degrees of pitch, set in Start. CameraToPlanTorpedo eases the
    /// camera toward it in plan view.
    /// </summary>
    private Quaternion m_plan;
    private bool m_planb = false;
     /// <summary>
     /// True means touch steering and false means accelerometer steering. It is loaded from
     /// PlayerPrefs "Touch", with a default of 1, so touch is used when nothing is saved.
     /// </summary>
     public bool m_Touch;
     private bool m_addspeed = false;
    public GameObject m_quan;
    public GameObject m_quaninitp;
    /// <summary>
    /// Boost heat. It gains 0.02 per step while boosting and ends the boost once it passes
    /// m_maxspeedtime. It cools by 0.02 per step only while speed is still above m_initspeed.
    /// </summary>
    private float m_maxtimenow = 0;
    private int m_bulletnow = 0;
    public GameObject m_miao1;
    public GameObject m_miao2;
    public UISprite m_pao1color;
    public UISprite m_speedcolor;
    public UISprite m_heightcolor;
    public GameObject m_ppause;

    public GameObject m_PlanFinish;
    public float m_speed = 0;
    private float m_damage = 0;
    public float m_reload = 0;
    private float m_maxspeed = 0;
    public float m_initspeed = 0;
    private int m_maxheight = 0;
    private float m_maxspeedtime = 0;
    private int m_maxbullet = 0;
    private float m_rotatespeed = 0;
    public static float mTotalHeath = 0;
    
   
    public int m_fishnum = 10;
    /// <summary>
    /// Set by TouchControlPhone when two touches are down and not firing or boosting.
    /// CheckDoubleTouch consumes it to re-anchor steering once only one touch remains.
    /// </summary>
    private bool m_doubletouch = false;
    /// <summary>
    /// Gate for OnBtLookTarget and MovePlaneTorpedo; both do nothing while it is false.
    /// InvokeOpenrotate keeps it true, and it lapses two seconds after the last refresh.
    /// </summary>
    private bool m_unrotate = false;
    /// <summary>
    /// Flips the sign of pitch in ChangeRotation. It comes from PlayerPrefs "ChangeRotate", and a
    /// missing key reads as 0, which means false.
    /// </summary>
    private bool m_DisChange = false;
    
    public GameObject m_SpeedTrail;
    private Quaternion m_PauseQuaternion;
    public Vignetting m_CameraEffect;
    /// <summary>
    /// While true, RotationIt ignores input. InitC3 and StartToinit set it for the length of a
    /// camera transition.
    /// </summary>
    private bool m_dontControl = false;
    /// <summary>
    /// Set once the look-at camera has engaged. InitPlan3 does nothing until it is set.
    /// </summary>
    private bool m_LookAtInit = false;
    private bool m_maxopen = false;
    /// <summary>
    /// True while the plan view is active. It keeps the ground marker visible and makes RockBack,
    /// OnBtLookTarget and LookTargetInit stand aside.
    /// </summary>
    private bool m_plantofish = false;

    public GameObject m_AutoLabel;
    public GameObject m_HeightLabel;
    public GameObject m_yaogan;
    public GameObject m_yaoganjiasu;
    public GameObject m_zizhuan;
    public GameObject m_jiasu;
    public GameObject m_zhuan;

    public FlightOnHit m_FlightOnHit;

    /// <summary>
    /// True when the device was held with |z| &gt;= 0.8 at calibration. Pitch is then read from the
    /// y axis instead of z.
    /// </summary>
    private bool m_BeY = false;

    /// <summary>
    /// Touch index used for steering while boosting. CheckAddIndex sets it.
    /// </summary>
    private int m_speedindex = 0;

    private Transform _player;

    private float m_firetimeinit = 0.1f;

    private float m_checktime = 0;

    private int m_maxspeed_allgame = 500;

    private bool IsFire = false;

    /// <summary>
    /// Once set, GetNearEnemy always returns this enemy instead of searching for the nearest one.
    /// </summary>
    private GameObject m_LastFireEnemy;

    private bool m_AutoFly = false;

    private bool m_BeLook = false;

    /// <summary>
    /// Heading toward the target saved when look-at ends. InitPlan3 eases the craft toward it.
    /// </summary>
    private Quaternion m_lastq;

    /// <summary>
    /// Anchor of the current steering touch. The pair (0,0) means no anchor, so the next touch sets
    /// it instead of producing a delta.
    /// </summary>
    private float m_touchpx = 0;

    private float m_touchpy = 0;

    /// <summary>
    /// Set when a fire hold is seen with one touch. CheckFirstTouch then re-anchors on the steering
    /// touch when a second finger arrives.
    /// </summary>
    private bool m_firedouble = false;

    private bool m_firsttouch = false;

    private bool m_btfire = false;

    void Start()
    {
        // Reads the pitch-inversion setting first, so ChangeRotation has it before the first step.
        InitPlayerRotate();
        m_plantofish = false;
        AudioManager.Instance.PlaylongEffects(gameObject, "fly", 0.6f);
        m_Touch = PlayerPrefs.GetInt("Touch", 1) == 1 ? true : false;
        m_plan.eulerAngles = new Vector3(50, 0, 0);
        GetCameraEffect();
        // InitInput and InitAcceleration both sample the current pose. The first RotationIt
        // therefore sees zero tilt and zero per-step change, and the craft does not lurch.
        InitInput();
        InitAcceleration();
        m_EnemyList = NewEnemy.m_EnemyList;
        m_SpeedTrail.SetActive(false);
        // Snapshots of the resting local poses. Later transitions return to these.
        m_playerinit = m_player.transform.localPosition;
        m_camerainit = m_camera.transform.localPosition;
        m_camerainitr = m_camera.transform.localRotation;

        m_playerforward = new Vector3(0, -10, 100);
        m_playerfire = new Vector3(0, -2, 0);
        m_playerfireTorpedo = new Vector3(0, 20, -20);
    }

    private void CC()
    {
    }
    /// <summary>
    /// A stored value of 0, or no key at all, gives normal pitch. Any other value inverts it.
    /// </summary>
    public void InitPlayerRotate()
    {
        if (PlayerPrefs.GetInt("ChangeRotate") == 0)
        {
            m_DisChange = false;
        }
        else
        {
            m_DisChange = true;
        }
    }
    private void GetCameraEffect()
    {
        // Looks up the component by string name only when none is assigned.
        if (!m_CameraEffect)
        {
            m_CameraEffect = (Vignetting)m_camera.GetComponent("Vignetting");
        }
    }
    public void InitPause()
    {
        m_CameraEffect.enabled = true;
        // Stores the camera rotation at the moment of pausing.
        m_PauseQuaternion = m_camera.transform.localRotation;
    }
    public float GetResultStar()
    {
        // Fraction of health left. For example, 30 of 120 gives 0.25.
        return m_FlightOnHit.m_Health / m_FlightOnHit.mTotalHealth;
    }
   /// <summary>
   /// Sets the neutral pose for accelerometer steering. For example, acceleration (0.1, 0.3, -0.9)
   /// has |z| &gt;= 0.8, so the pitch baseline becomes y = 0.3 and m_BeY is set. m_AccelerationNowz
   /// always takes z.
   /// </summary>
   public void InitInput()
   {
        m_Accelerationx = Input.acceleration.x;
        if (Mathf.Abs(Input.acceleration.z) >= 0.8f)
        {
            m_Accelerationz = Input.acceleration.y;
            m_BeY = true;
        }
        else
        {
            m_Accelerationz = Input.acceleration.z;
            m_BeY = false;
        }
        m_AccelerationNowx = Input.acceleration.x;
        m_AccelerationNowz = Input.acceleration.z;
    }
    /// <summary>
    /// Copies plane stats into runtime fields. The speed cap is 1.5 times base speed, so 200 gives
    /// 300, and the bullet capacity is three times the plane's value.
    /// </summary>
    public void InitMyPlane(DB_Plane _plane)
    {
        m_health = _plane.Armor;
        mTotalHeath = _plane.Armor;
        m_speed = _plane.Speed;
        m_initspeed = _plane.Speed;
        m_damage = _plane.Damage;
        m_reload = _plane.Reload;
        m_maxspeed = _plane.Speed*1.5f;
        m_maxheight = _plane.MaxHeight;
        m_maxspeedtime = _plane.MaxSpeedTime;
        m_maxbullet = _plane.MaxBullet*3;
        m_rotatespeed = _plane.RotationSpeed;
    }
    /// <summary>
    /// Multiplies current stats by shop factors 1 to 4. Calling it more than once compounds the
    /// multipliers.
    /// </summary>
    private void GetPlaneLevelUp()
    {
        m_health *= UIShopData.GetShipItemValueF(1);
        m_speed *= UIShopData.GetShipItemValueF(2);
        m_damage *= UIShopData.GetShipItemValueF(3);
        m_reload *= UIShopData.GetShipItemValueF(4);
    }
    
    private void RockBack()
    {
        // Torpedo and plan views own the camera rotation, so the shake reset must not snap it back
        // to zero.
        if (m_moveTorpedo || m_plantofish)
        {
            return;
        }
        m_camera.transform.localEulerAngles = new Vector3(0, 0, 0);
    }
    private void CameraRock()
    {
        // Adds jitter of up to 0.5 degrees per call. The offsets accumulate until RockBack zeroes
        // the local rotation.
        m_camera.transform.localEulerAngles += new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0);
    }
    public void StartRock()
    {
        // Cancelling first keeps a repeated hit from stacking two shake loops or ending a newer
        // shake early.
        CancelInvoke("CameraRock");
        CancelInvoke("StopRock");
        // Shakes every 0.02 s, then stops and resets after 1 s.
        InvokeRepeating("CameraRock", 0.01f, 0.02f);
        Invoke("StopRock", 1.0f);
    }
    private void StopRock()
    {
        CancelInvoke("CameraRock");
        RockBack();
    }
    private void CameraBigRock()
    {
        m_camera.transform.localEulerAngles += new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0);
    }
    public void StartBigRock()
    {
        // Calling this again while a shake runs adds another repeat. The first StopBigRock cancels
        // every CameraBigRock invoke by name.
        InvokeRepeating("CameraBigRock", 0.01f, 0.02f);
        Invoke("StopBigRock", 1.0f);
    }
    private void StopBigRock()
    {
        CancelInvoke("CameraBigRock");
        RockBack();
    }
    private void CheckAddIndex()
    {
        // With exactly one touch when boost is pressed, TouchControlPhone steers with touch index
        // 1 while boosting. Otherwise it steers with index 0.
        if (Input.touchCount == 1)
        {
            m_speedindex = 1;
        }
        else
        {
            m_speedindex = 0;
        }
    }
    public void OnBtAddSpeed()
    {
        // Boost is refused while aiming.
        if (m_movefire)
        {
            return;
        }
        CheckAddIndex();
        // Each boost starts with zero heat.
        m_maxtimenow = 0;
        AudioManager.Instance.PlaylongEffects(gameObject, "speedup", 0.2f);
        m_addspeed = true;
        m_playwindow.SetReLoad();
        m_playwindow.OpenAddSpeedEffect(true);
        m_SpeedTrail.transform.GetComponent<TrailManager>().ReSetTime(0.25f);
        m_SpeedTrail.SetActive(true);
    }
    private void OnBtReleaseSpeed()
    {
        // Restores the cruise sound that OnBtAddSpeed replaced.
        AudioManager.Instance.PlaylongEffects(gameObject, "fly", 0.6f);
        m_addspeed = false;
        m_firsttouch = false;
        m_SpeedTrail.transform.GetComponent<TrailManager>().ReSetTime(1.0f);
        m_SpeedTrail.SetActive(false);
        m_playwindow.OpenAddSpeedEffect(false);
    }
    private void UpdateQuan()
    {
        // Height is measured from y = -2000. The fall time uses h = g t²/2 with g = 500. At y = 0,
        // h = 2000 and t = sqrt(8) ≈ 2.83, so at speed 200 the ray's forward part is about 283.
        float height = m_player.transform.position.y+2000;
        float time = Mathf.Sqrt(2 * height/500);
        float speed = time * m_speed/2;
        RaycastHit hit;
        // Casts along (0, -height, speed) in the marker origin's local space, to the point where a
        // drop from here would land. The value 13 is passed as the layer mask.
        bool beCast = Physics.Raycast(m_quaninitp.transform.position, m_quaninitp.transform.TransformDirection(new Vector3(0, -height, speed)), out hit, 9999, 13);
        if (beCast)
        {
            // The marker shows only when it lands on objects tagged "Scene".
            if (hit.collider.gameObject.tag != "Scene")
            {
                m_quan.renderer.enabled = false;
            }
            else
            {
                m_quan.renderer.enabled = true;
            }
           m_quan.transform.position =hit.point;
           // The marker grows with height. For example, h = 2000 gives a width of 400.
           m_quan.transform.localScale = new Vector3(height/5, 0.01f, height/5);
        }
       // Outside plan view this overrides the earlier result, so the marker is hidden whatever the
       // ray hit.
       if(!m_plantofish)
       {
           m_quan.renderer.enabled = false;
       }
    }
    private void Checkheight()
    {
        RaycastHit hit;

        bool beCast = Physics.Raycast(m_quaninitp.transform.position, m_quaninitp.transform.TransformDirection(new Vector3(0, -1, 0)), out hit, 9999, 13);
        if (beCast)
        {
            // Shows the low-altitude label when "Scene" ground is less than 500 units straight
            // below.
            if (hit.collider.gameObject.tag == "Scene"&&hit.distance<500)
            {
                m_HeightLabel.SetActive(true);
            }
            else
            {
                m_HeightLabel.SetActive(false);
            }
        }
        else
        {
            m_HeightLabel.SetActive(false);
        }
    }
    private void CheckMaxHeight()
    {
        // Adds 0.01 per call and checks only once the total reaches 1, so the check runs on every
        // hundredth call.
        m_checktime += 0.01f;
        if (m_checktime < 1)
        {
            return;
        }
        if (m_player.transform.position.y > m_maxheight)
        {
            // Above the plane's ceiling the craft switches to auto-flight, which turns it toward
            // an enemy.
            ChangeToAutoFly();
        }
        m_checktime = 0;
    }
    public void UnRotatePlane()
    {
        m_unrotate = true;
    }
    public void IsRotatePlane()
    {
        m_unrotate = false;
    }
    private void InvokeOpenrotate()
    {
        // Each call pushes the two-second timeout back. m_unrotate therefore stays true while the
        // caller keeps running, and clears 2 s after it stops.
        m_unrotate = true;
        CancelInvoke("IsRotatePlane");
        Invoke("IsRotatePlane", 2f);
    }
    private void ChangeBulletProcess()
    {
        // Ammo fill from 0 to 1. Green and blue are 1 minus the fill, so a full bar tints red
        // (1,0,0) and an empty one white.
        m_sliderbullet.value = (float)m_bulletnow / m_maxbullet;
        float colorGB = Mathf.Abs(m_sliderbullet.value - 1);
        m_pao1color.color = new Color(1, colorGB, colorGB);
    }
    public void ShowSpeed()
    {
        // The speed bar is scaled against a fixed 800, not against the plane's cap.
        m_sliderspeed.value = m_speed / 800;
        m_sliderhot.value = 0;
    }
    private void ChangeProcessSpeed()
    {
        // Speed and heat are frozen while aiming.
        if (m_movefire)
        {
            return;
        }
        if (m_addspeed)
        {
            
                // Boost phase. Each step adds 0.02 heat and 0.4 speed until the cap, widens the
                // field of view toward 100, and jitters the camera. With m_maxspeedtime 3, boost
                // lasts 150 steps and can add up to 60 speed.
                if (m_maxtimenow <= m_maxspeedtime)
                {
                    m_maxtimenow += 0.02f;
                    if (m_speed < m_maxspeed)
                    {
                        // The check comes before the addition, so speed can end up to 0.4 above
                        // m_maxspeed.
                        m_speed += 0.4f;
                    }
                   m_camera.camera.fieldOfView = Mathf.Lerp(m_camera.camera.fieldOfView, 100, 0.1f);

                    CameraRock();
                }
                else
                {
                    // Heat has passed the limit. The boost is forced off, the HUD starts its boost
                    // reload, and the camera and sound are reset.
                    m_camera.camera.fieldOfView = Mathf.Lerp(m_camera.camera.fieldOfView, 80, 0.1f);
                    m_addspeed = false;
                    m_playwindow.StartReLoadAddSpeed();
                    m_playwindow.SetReAdd();
                    RockBack();
                    OnBtReleaseSpeed();
                }
        }
        else
        {
            m_camera.camera.fieldOfView = Mathf.Lerp(m_camera.camera.fieldOfView, 80, 0.1f);
            // Cruise phase. Speed decays 0.2 per step back to base, and heat cools only while that
            // decay is still running.
            if (m_speed > m_initspeed)
            {
                m_speed -= 0.2f;
                if (m_maxtimenow > 0)
                {
                    m_maxtimenow -= 0.02f;
                }
            }
        }
        m_sliderspeed.value = m_speed / 800;
        // Heat fraction. Its colour goes from white when cool to red at the limit, in the same way
        // as the ammo bar.
        m_sliderhot.value = m_maxtimenow / m_maxspeedtime;
        float colorGB = Mathf.Abs(m_sliderhot.value - 1);
        m_speedcolor.color = new Color(1, colorGB, colorGB);
    }
    private void ShowLabel()
    {
        m_lbspeed.text = ((int)m_speed).ToString();
        // Altitude is shown offset by 2000, so y = -2000 reads 0.
        m_lbheight.text = ((int)m_player.transform.position.y+2000).ToString();
        // Fraction of the ceiling above y = -2000. For example, maxheight 1000 and y = -500 give
        // 1500 / 3000 = 0.5. The colour uses this value directly, so low altitude tints red.
        m_sliderheight.value = (m_player.transform.position.y+2000) / (m_maxheight+2000);
        float colorGB = Mathf.Abs(m_sliderheight.value);
        m_heightcolor.color = new Color(1, colorGB, colorGB);
    }
    private void PlaneLoopZ()
    {
        if (m_playerlook)
        {
            return;
        }
        // Adds a random wobble of up to 0.2 degrees per step to the visual bank. It is skipped
        // during look-at so the target bank holds.
        m_player.transform.localEulerAngles += new Vector3(0, 0, Random.Range(-0.2f, 0.2f));
    }
    private void MoveForward()
    {
        // Translate defaults to self space, so the craft moves along its own nose. Speed 200 moves
        // it 2 units per fixed step.
        transform.Translate(Vector3.forward * (m_speed / 100));
    }
    private void InitAcceleration()
    {
        m_AccelerationNowx = Input.acceleration.x;
        m_AccelerationNowz = Input.acceleration.z;
    }
    
    private void KeyControl()
    {
    }

    public void SetLastEnemy(GameObject obj)
    {
        // Repainting happens only when the last-fired enemy changes.
        if (m_LastFireEnemy == obj)
        {
            return;
        }
        m_LastFireEnemy = obj;
        SetLastFireColor();
    }
    private void SetLastFireColor()
    {
        // Resets every enemy map icon to red, then marks the last-fired one orange.
        foreach (GameObject _obj in m_EnemyList)
        {
            Transform _trans = _obj.transform.FindChild("KGFMapIcon_enemy");
            if (_trans)
            {

                GameObject _p = _trans.GetComponent<KGFMapIcon>().GetRepresentation();
                Material _material = _p.renderer.material;
                _material.color = new Color(1, 0, 0, 1);
            }
        }
        GameObject _m_p = m_LastFireEnemy.transform.FindChild("KGFMapIcon_enemy").GetComponent<KGFMapIcon>().GetRepresentation();
        Material _m_material = _m_p.renderer.material;
        _m_material.color = new Color(1, 0.68f, 0, 1);
    }
    /// <summary>
    /// Returns the sticky last-fired enemy if there is one. Otherwise it does a linear nearest
    /// search, keeping the first on ties and caching the result in m_enemytarget. It returns null
    /// for an empty list.
    /// </summary>
    public Transform GetNearEnemy()
    {
        if (m_LastFireEnemy)
        {
            return m_LastFireEnemy.transform;
        }
        if (m_EnemyList.Count == 0)
        {
            return null;
        }
        // An enemy 999999 or more units away is never chosen. m_enemytarget then keeps its
        // previous value.
        float num = 999999;
        foreach (GameObject _obj in m_EnemyList)
        {
            float _dis = Vector3.Distance(m_player.transform.position, _obj.transform.position);
            if (_dis < num)
            {
                num = _dis;
                m_enemytarget = _obj.transform;
            }
        }
        return m_enemytarget;
    }
    public void CloseFishBt()
    {
        // Leaves plan view only when m_PlanFinish is showing. It stops every plan-view chain by
        // name, then eases the camera home through InitC3.
        if (m_PlanFinish.activeSelf)
        {
            CancelInvoke("CameraToPlanTorpedo");
            CancelInvoke("InitPlane");
            CancelInvoke("Init");
            CancelInvoke("Init0");
            CancelInvoke("InitCamerap3");
            CancelInvoke("CancelInit0");
            CancelInvoke("CancelInitPlane");
            CancelInvoke("StopPlan");
            m_plantofish = false;
            InitC3();
        }
    }
    public void ChangeToLookTarget()
    {
        AudioManager.Instance.PlaylongEffects(gameObject, "turn", 1.0f);

        // Look-at and plan view exclude each other, so plan view is closed first.
        CloseFishBt();
        m_enemytarget = GetNearEnemy();
        if (m_enemytarget)
        {
            m_BeLook = m_enemytarget.GetComponent<CheckVisible>().m_OnVisible;
        }
        // Starts the look-at stages in OnBtLookTarget. Setting m_unrotate opens its gate.
        m_movelookat = true;
        m_playerlook = true;
        m_unrotate = true;
        CancelInvoke("OnBtLookTarget");
        CancelInvoke("StopLookat");
        InvokeRepeating("CC", 0.01f, 0.5f);
    }
    /// <summary>
    /// Auto-flight sequence. Any plan or torpedo view is left first. After 0.5 s look-at starts; 3
    /// s later OnBtStopLookTarget ends auto-flight, and StopLookat follows 2 s after that.
    /// </summary>
    public void ChangeToAutoFly()
    {
        m_AutoFly = true;
        m_AutoLabel.SetActive(true);
        if (m_plantofish)
        {
            m_PlanFinish.SetActive(false);
            m_plantofish = false;
            InitC3();
        }
        else if (m_moveTorpedo)
        {
            
            m_moveTorpedo = false;
            InitC3();
        }
        Invoke("ChangeToLookTarget", 0.5f);
        Invoke("InvokeStopLookAt",0.5f);
    }
    public void InvokeStopLookAt()
    {
        Invoke("OnBtStopLookTarget", 3.0f);
        
    }
    /// <summary>
    /// Ends look-at. Resetting the timer to 0 sends OnBtLookTarget to its ease-home branch until
    /// m_unrotate lapses.
    /// </summary>
    public void OnBtStopLookTarget()
    {
        m_AutoLabel.SetActive(false);
        m_AutoFly = false;
        m_zizhuan.SetActive(false);

        AudioManager.Instance.PlaylongEffects(gameObject, "fly", 0.6f);
        m_movelookat = false;
        m_firetimelookat = 0;
        m_playerlook = false;
        if (m_enemytarget)
        {
            // Heading toward the target, saved for InitPlan3 to ease toward.
            m_lastq =Quaternion.LookRotation(m_enemytarget.transform.position - transform.position);
        }
        Invoke("StopLookat", 2.0f);
    }
    private void StopLookat()
    {
        m_BeLook = false;
        CancelInvoke("OnBtLookTarget");
    }
    /// <summary>
    /// Runs every physics step but acts only while m_unrotate is true and neither plan nor torpedo
    /// view is on. Timer stages: up to 0.1 the camera eases back to m_p3; above 0.1 the camera
    /// alone frames the target (LookTarget); above 0.3 the craft also turns (LookTargetInit).
    /// </summary>
    public void OnBtLookTarget()
    {
        if (m_plantofish || m_moveTorpedo || !m_unrotate)
        {
            return;
        }
        if (m_movelookat)
        {
            m_zizhuan.SetActive(true); 
            m_yaogan.SetActive(false);
            m_jiasu.GetComponentInChildren<UISprite>().enabled = false;
            m_zhuan.GetComponentInChildren<UISprite>().enabled = false;
            m_firetimelookat += 0.01f;
            // Refreshing the gate each call keeps it open for as long as look-at lasts.
            InvokeOpenrotate();
        }
        if (m_firetimelookat > m_firetimeinit + 0.2f)
        {
            m_LookAtInit = true;
            LookTargetInit();
        }
        else if (m_firetimelookat > m_firetimeinit)
        {
            m_LookAtInit = true;
            LookTarget();
        }
        else
        {
            m_zizhuan.SetActive(false);
            m_jiasu.GetComponentInChildren<UISprite>().enabled = true;
            m_zhuan.GetComponentInChildren<UISprite>().enabled = true;
            InitCamerap3();
        }
        // Moves the m_zizhuan marker to the steering touch. With two touches it uses the one with
        // the smaller x.
        if (Input.touchCount == 1)
        {
            m_zizhuan.transform.position =Camera.main.ScreenToViewportPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0));
        }
        else if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).position.x > Input.GetTouch(1).position.x)
            {
                m_zizhuan.transform.position =Camera.main.ScreenToViewportPoint(new Vector3(Input.GetTouch(1).position.x, Input.GetTouch(1).position.y, 0));
                
            }
            else
            {
                m_zizhuan.transform.position =Camera.main.ScreenToViewportPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0));
                
            }
        }
    }
    private void LookTarget()
    {
        if (!m_enemytarget)
        {
            return;
        }
        // Aims m_p1 at the target, then moves the camera 5% per call toward m_p2's transform.
        m_p1.transform.LookAt(m_enemytarget.transform.position);
        m_camera.transform.position = Vector3.Lerp(m_camera.transform.position, m_p2.transform.position, 0.05f);
        m_camera.transform.rotation = Quaternion.Lerp(m_camera.transform.rotation, m_p2.transform.rotation, 0.05f);
    }
    private void LookTargetInit()
    {
        if (m_moveTorpedo || m_plantofish)
        {
            return;
        }
        // Saves the yaw before turning, so the sign of the change picks the bank direction.
        float angle = transform.localEulerAngles.y;
        if (!m_enemytarget)
        {
            return;
        }
        m_rotation = Quaternion.LookRotation(m_enemytarget.transform.position - transform.position);
        
        m_p1.transform.LookAt(m_enemytarget.transform.position);
        
        // Turns the craft 1% of the remaining way per call toward the target.
        transform.rotation = Quaternion.Lerp(transform.rotation, m_rotation, 0.01f);
        m_camera.transform.position = Vector3.Lerp(m_camera.transform.position, m_p2.transform.position, 0.05f);
        m_camera.transform.rotation = Quaternion.Lerp(m_camera.transform.rotation, m_p2.transform.rotation, 0.05f);
        // localEulerAngles lies in 0 to 360. When the yaw crosses that wrap, this difference
        // changes sign for one step.
        float angle2 = transform.localEulerAngles.y - angle;
        if (m_playerlook)
        {
            
            // Yaw decreasing banks m_player toward +50 degrees roll, and increasing banks it
            // toward -50. No change leaves the bank alone.
            if (angle2 < 0)
            {
                Quaternion _q;
                _q = new Quaternion();
                _q.eulerAngles = new Vector3(0, 0, 50);
                m_player.transform.localRotation = Quaternion.Lerp(m_player.transform.localRotation, _q, 0.01f);
            }
            else if (angle2 > 0)
            {
                Quaternion _q;
                _q = new Quaternion();
                _q.eulerAngles = new Vector3(0, 0, -50);
                m_player.transform.localRotation = Quaternion.Lerp(m_player.transform.localRotation, _q, 0.01f);
            }
            else
            {
                
            }
        }
    }
   
    /// <summary>
    /// Eases the craft toward the saved heading and the camera back to m_p3, but only after look-at
    /// has engaged at least once.
    /// </summary>
    private void InitPlan3()
    {
        if (!m_LookAtInit)
        {
            return;
        }
        transform.rotation = Quaternion.Lerp(transform.rotation, m_lastq, 0.01f);
        
        m_camera.transform.position = Vector3.Lerp(m_camera.transform.position, m_p3.transform.position, 0.02f);
        m_camera.transform.rotation = Quaternion.Lerp(m_camera.transform.rotation, m_p3.transform.rotation, 0.02f);
        m_player.transform.position = Vector3.Lerp(m_player.transform.position, m_p1.transform.position, 0.02f);
    }
    /// <summary>
    /// Moves the camera to m_p3 and m_player to m_p1 and its level rotation, 5% per call. It is
    /// used every step by the idle branches and repeated by InitC3.
    /// </summary>
    private void InitCamerap3()
    {
        m_camera.transform.position = Vector3.Lerp(m_camera.transform.position, m_p3.transform.position, 0.05f);
        m_camera.transform.rotation = Quaternion.Lerp(m_camera.transform.rotation, m_p3.transform.rotation, 0.05f);
        Quaternion _q;
        _q = new Quaternion();
        _q.eulerAngles = Vector3.zero;
        m_player.transform.localRotation = Quaternion.Lerp(m_player.transform.localRotation, _q, 0.05f);
        m_player.transform.position = Vector3.Lerp(m_player.transform.position, m_p1.transform.position, 0.05f);
    }
    private void InitCameraView()
    {
        m_camera.camera.fieldOfView = Mathf.Lerp(m_camera.camera.fieldOfView, 80, 0.05f);
    }
    private void StopInitCamerap3()
    {
        // Gives steering back once the camera transition is over.
        m_dontControl = false;
        CancelInvoke("InitCamerap3");
    }
    private void StopInitCameraView()
    {
        CancelInvoke("InitCameraView");
        
    }
    private void ChangePlayerToTarget(bool left)
    {
        // Banks m_player with the tween, then stops it after 10 s.
        if (left)
        {
            ChangeLeft();
            Invoke("StopChangeLeft", 10f);
        }
        else
        {
            ChangeRight();
            Invoke("StopChangeRight", 10f);
        }
    }
    private void ChangeLeft()
    {
        // Stops the running tween before changing its target, then plays it forward toward +50
        // degrees roll.
        m_playerTween.Play(false);
        m_playerTween.to = new Vector3(0, 0, 50);
        m_playerTween.Play(true);
    }
    private void ChangeRight()
    {
        m_playerTween.Play(false);
        m_playerTween.to = new Vector3(0, 0, -50);
        m_playerTween.Play(true);
    }
    private void StopChangeLeft()
    {
        m_playerTween.Play(false);
    }
    private void StopChangeRight()
    {
        m_playerTween.Play(false);
    }


    public void ChangeTouch()
    {
        m_Touch = !m_Touch;
    }
    

    /// <summary>
    /// Ignores input during look-at, camera transitions and auto-flight.
    /// </summary>
    private void RotationIt()
    {
        if (m_playerlook||m_dontControl || m_AutoFly)
        {
            return;
        }
        
        //touch control
        if (m_Touch)
        {
            TouchControlPhone();
        }
        else
        {
            // Tilt from the calibrated baseline. Pitch comes from y with an inverted sign when
            // m_BeY is set, and from z otherwise.
            float rotatex = m_Accelerationx - Input.acceleration.x;
            float rotatey = 0;
            if (m_BeY)
            {
                rotatey = -(m_Accelerationz - Input.acceleration.y);
            }
            else
            {
                rotatey = m_Accelerationz - Input.acceleration.z;
            }
            // Change since the last step. Movement under 0.01 is treated as none.
            float rotatex2 = m_AccelerationNowx - Input.acceleration.x;
            float rotatey2 = m_AccelerationNowz - Input.acceleration.z;
            if (Mathf.Abs(rotatex2) < 0.01f)
            {
                rotatex2 = 0;
            }
            // Within 0.1 of neutral on both axes, steering stops and the levelling chains start.
            // StartInit and StartInitPlane run them only if input armed them.
            if (Mathf.Abs(rotatex) < 0.1f&&Mathf.Abs(rotatey)<0.1f)
            {
                RotateInit();

                StartInit();
                StartInitPlane();
            }
            else
            {
                ChangePlaneLR(-rotatex, -rotatey);
                m_initplane = true;
                m_initcamera = true;
               
            }
            // Pitch follows the held tilt (-3 times). Yaw follows the held x tilt (-10 times), so
            // a 0.2 tilt gives a yaw input of 2, which is then clamped to m_rotatespeed/360.
            AxisControl(new Vector2(-100 * rotatex2, -3 * rotatey));
            TurnControl(-10 * rotatex);
           
        }
       
        ChangeRotation();
        // Stores this reading so the next step's rotatex2 is again a one-step change.
        InitAcceleration();
    }
    private void TouchControl()
    {
        if (Input.GetMouseButton(0))
        {
            // Mouse presses in the right quarter of the screen are left to the buttons.
            if (Input.mousePosition.x > Screen.width * 3 / 4)
            {
                return;
            }
            m_initplane = true;
            m_initcamera = true;
            if (m_touchpx == 0 && m_touchpy == 0)
            {
                m_touchpx = Input.mousePosition.x;
                m_touchpy = Input.mousePosition.y;
            }
            else
            {
                float _temp = Input.mousePosition.x - m_touchpx;
                float _temp2 = Input.mousePosition.y - m_touchpy;
                AxisControl(new Vector2(_temp * 0.01f, _temp2 * 0.005f));
                TurnControl(_temp * 0.01f);
                ChangePlaneLR(_temp, _temp2);
            }
            m_jiasu.GetComponentInChildren<UISprite>().enabled = false;
            m_zhuan.GetComponentInChildren<UISprite>().enabled = false;
            if (m_addspeed)
            {
                m_yaogan.SetActive(true);
                m_yaoganjiasu.SetActive(true);
                m_yaogan.transform.localPosition = Camera.main.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            }
            else
            {
                m_yaoganjiasu.SetActive(false);
                m_yaogan.SetActive(true);
                m_yaogan.transform.localPosition = Camera.main.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            }
        }
        else
        {
            if (m_jiasu.GetComponentInChildren<UISprite>())
            {
                m_jiasu.GetComponentInChildren<UISprite>().enabled = true;
            }
            if (m_zhuan.GetComponentInChildren<UISprite>())
            {
                m_zhuan.GetComponentInChildren<UISprite>().enabled = true;
            }
            m_yaogan.SetActive(false);
            m_yaoganjiasu.SetActive(false);
            // Releasing clears the anchor and runs one levelling step each for the craft roll and
            // the visual bank.
            RotateInit();
            Init();
            InitPlane();
        }
        
    }
    /// <summary>
    /// Clears the anchor so the next touch re-anchors. Zeroing the rates stops turning at once.
    /// </summary>
    private void RotateInit()
    {
        m_touchpx = 0;
        m_touchpy = 0;
        roll = 0;
        pitch = 0;
        yaw = 0;
    }

    private void CheckDoubleTouch()
    {
        if (m_doubletouch)
        {
            // Re-anchors on touch 0. The next delta is then measured from that touch's current
            // position, not from the anchor of the other finger.
            m_doubletouch = false;

                m_touchpx = Input.GetTouch(0).position.x;
                m_touchpy = Input.GetTouch(0).position.y;
        }
    }
    private void CheckFirstTouch(int index)
    {
        if (m_firedouble)
        {
            m_firedouble = false;

            m_touchpx = Input.GetTouch(index).position.x;
            m_touchpy = Input.GetTouch(index).position.y;
        }
    }

    private void TouchControlPhone()
    {
        // Two or more touches. While boosting, steering uses m_speedindex. Otherwise it uses the
        // touch further left, and _save holds the x of the other touch.
        if (Input.touchCount > 1)
        {
            float _save = 0;
            if (m_addspeed)
            {
                CheckFirstTouch(m_speedindex);
                Touch(m_speedindex);
            }
            else
            {
                if (Input.GetTouch(0).position.x > Input.GetTouch(1).position.x)
                {
                    CheckFirstTouch(1);
                    Touch(1);
                    _save = Input.GetTouch(0).position.x;
                }
                else
                {
                    _save = Input.GetTouch(1).position.x;
                    Touch(0);
                }
            }
            // m_doubletouch is set only when neither fire nor boost is active and the other touch
            // is also on the left half.
            if (m_movefiretouch || m_addspeed || _save > Screen.width / 2)
            {
                m_doubletouch = false;
            }
            else
            {
                m_doubletouch = true;
            }
        }
        else if (Input.touchCount == 1)
        {
            // A single touch while fire is held is read as the fire finger. Steering is recentred,
            // and m_firedouble is armed so a second finger anchors freshly.
            if (m_movefiretouch)
            {
                RotateInit();
                StartInit();
                StartInitPlane();
                m_firedouble = true;
                m_yaogan.SetActive(false);
                m_zizhuan.SetActive(false);
                m_jiasu.GetComponentInChildren<UISprite>().enabled = true;
                m_zhuan.GetComponentInChildren<UISprite>().enabled = true;
            }
            else
            {
                m_yaogan.SetActive(false);
                m_zizhuan.SetActive(false);
                CheckDoubleTouch();

                 Touch(0);
            }
        }
        else
        {
  
            // With no touches, the anchor, rates and joystick markers are cleared, and one
            // levelling step is taken.
            m_firsttouch = false;
            RotateInit();
            Init();
            InitPlane();
            m_yaogan.SetActive(false);
            m_zizhuan.SetActive(false);
            m_jiasu.GetComponentInChildren<UISprite>().enabled = true;
            m_zhuan.GetComponentInChildren<UISprite>().enabled = true;

        }
    }
    private void Touch(int index)
    {
        // A lone touch on the right half is left to the buttons. With two touches the steering
        // touch may be anywhere.
        if (Input.GetTouch(index).position.x > Screen.width * 1 / 2 && Input.touchCount == 1)
        {
            return;
        }
        m_initplane = true;
        m_initcamera = true;
        // The first step of a touch only records the anchor, so steering is relative to where the
        // finger came down.
        if (m_touchpx == 0 && m_touchpy == 0)
        {
            m_touchpx = Input.GetTouch(index).position.x;
            m_touchpy = Input.GetTouch(index).position.y;
        }
        else
        {
            float _temp = Input.GetTouch(index).position.x - m_touchpx;
            float _temp2 = Input.GetTouch(index).position.y - m_touchpy;
            ChangePlaneLR(_temp, _temp2);
            // Converts the drag into rates. For example, 30 px right gives yaw 0.3 and 100 px up
            // gives pitch 0.5, each then clamped by m_rotatespeed. TurnControl's 0.05 dead zone
            // ignores horizontal drags under 5 px.
            AxisControl(new Vector2(_temp * 0.01f, _temp2 * 0.005f));
            TurnControl(_temp * 0.01f);
        }
        m_jiasu.GetComponentInChildren<UISprite>().enabled = false;
        m_zhuan.GetComponentInChildren<UISprite>().enabled = false;
        if (m_addspeed)
        {
            m_yaogan.SetActive(true);
            m_zizhuan.SetActive(false);
            m_yaoganjiasu.SetActive(true);
            // Places the joystick marker at the touch, in viewport units from 0 to 1.
            m_yaogan.transform.localPosition = Camera.main.ScreenToViewportPoint(new Vector3(Input.GetTouch(index).position.x, Input.GetTouch(index).position.y, 0));
        }
        else
        {
            m_yaoganjiasu.SetActive(false);
            m_yaogan.SetActive(true);
            m_yaogan.transform.localPosition = Camera.main.ScreenToViewportPoint(new Vector3(Input.GetTouch(index).position.x, Input.GetTouch(index).position.y, 0));
        }
    }

    public void ChangeDis()
    {
        m_DisChange = !m_DisChange;
    }
    /// <summary>
    /// Visual feedback only. The larger drag axis decides the pose: bank ±50 degrees for
    /// horizontal, pitch ±10 for vertical. Equal magnitudes go to the vertical branch, and zero
    /// input levels the craft. It moves 5% per call.
    /// </summary>
    private void ChangePlaneLR(float left,float up)
    {
        Quaternion _q;
        _q = new Quaternion();
        float angleL = 0;
        float angleU = 0;
        if (Mathf.Abs(left) > Mathf.Abs(up))
        {
            if (left > 0)
            {
                angleL = -50;
            }
            else if (left < 0)
            {
                angleL = 50;
            }
        }
        else
        {
            if (up > 0)
            {
                angleU = -10;
            }
            else if (up < 0)
            {
                angleU = 10;
            }
        }
        _q.eulerAngles = new Vector3(angleU, 0, angleL);
        m_player.transform.localRotation = Quaternion.Lerp(m_player.transform.localRotation, _q, 0.05f);
    }
    private void ChangeRotation()
    {
        if (m_DisChange)
        {
            transform.Rotate(new Vector3(pitch, yaw, 0));
        }
        else
        {
            // By default the pitch sign is inverted, so dragging up or tilting back pitches the
            // nose the other way from the raw value.
            transform.Rotate(new Vector3(-pitch, yaw, 0));
        }
    }

    public void AxisControl(Vector2 axis)
    {
        // Pitch rate is clamped to ±m_rotatespeed/90 degrees per step, so 90 gives ±1.
        float ppitch = m_rotatespeed / 90.0f;
        roll = Mathf.Lerp(roll, axis.x, 0.2f);
        pitch = Mathf.Clamp(axis.y, -ppitch, ppitch);
    }
    public void TurnControl(float turn)
    {
        // Yaw is clamped to ±m_rotatespeed/360 degrees per step, so 90 gives ±0.25. Inputs under
        // 0.05 give no yaw.
        float pTurn = m_rotatespeed / 360.0f;
        if (Mathf.Abs(turn) < 0.05f)
        {
            turn = 0;
        }
        yaw = Mathf.Clamp(turn * 1.0f, -pTurn, pTurn);
    }
    /// <summary>
    /// Repeated every 0.02 s. About ten calls into a hold, the camera moves by m_playerfire and
    /// zooms to a field of view of 20. Once the timer is reset on release, it eases back to rest
    /// until StopInvokeFire cancels it a second later.
    /// </summary>
    public void MoveToFire()
    {
        if (m_movefire)
        {
            m_firetime += 0.01f;
        }
        
        if (m_firetime > m_firetimeinit)
        {
            m_miao1.SetActive(false);
            m_miao2.SetActive(true);
            m_camera.transform.localPosition = Vector3.Lerp(m_camera.transform.localPosition, m_camerainit + m_playerfire, 0.1f);
            m_camera.camera.fieldOfView = Mathf.Lerp(m_camera.camera.fieldOfView, 20, 0.1f);
        }
        else
        {
            m_miao1.SetActive(true);
            m_miao2.SetActive(false);
            m_camera.transform.localPosition = Vector3.Lerp(m_camera.transform.localPosition, m_camerainit, 0.1f);
            m_camera.camera.fieldOfView = Mathf.Lerp(m_camera.camera.fieldOfView, 80, 0.1f);
        }
    }
    private void CheckFirshTouch()
    {
        // Once set, it stays set until OnBtReleaseSpeed or a zero-touch step clears it.
        if (m_firsttouch)
        {
            return;
        }
        if (Input.touchCount == 1)
        {
            
            m_firsttouch = true;
        }
        else
        {
            m_firsttouch = false;
        }
    }
    public void StartMoveToFire()
    {
        // Plan view is closed even when the boost check below then refuses to aim.
        CloseFishBt();
        if (m_addspeed)
        {
            return;
        }
        CheckFirshTouch();
        m_PlanFinish.SetActive(false);
        m_btfire = true;
        m_movefiretouch = true;
        m_movefire = true;
        // Cancels a pending stop from an earlier release, so a quick re-press does not end this
        // hold.
        CancelInvoke("StopInvokeFire");
        CancelInvoke("MoveToFire");
        InvokeRepeating("MoveToFire", 0.01f, 0.02f);
    }

    public void OnBtStopMoveToFire()
    {
        m_btfire = false;
        m_movefiretouch = false;
        m_movefire = false;
        m_firetime = 0;
        // Keeps MoveToFire running for 1 s so the camera can ease back.
        Invoke("StopInvokeFire", 1f);
    }
    private void StopInvokeFire()
    {
        CancelInvoke("MoveToFire");
    }
    public void StartToPause()
    {
        m_unrotate = false;
        // CancelInvoke with no name stops every pending invoke on this behaviour, including
        // shakes, aiming and camera chains, before the 1-s move to the pause pose.
        CancelInvoke();
        InitPause();
        InvokeRepeating("ChangeToPause", 0.01f, 0.02f);
        Invoke("StopToPause", 1f);
    }
    public void StartToinit()
    {
        m_dontControl = true;
        // Clears every pending invoke, then returns the camera over 1 s with steering locked.
        CancelInvoke();
        m_CameraEffect.enabled = false;
        InvokeRepeating("ChangeToInit", 0.01f, 0.02f);
        Invoke("StopToInit", 1f);
    }
    private void StopToPause()
    {
        CancelInvoke("ChangeToPause");
    }
    private void StopToInit()
    {
        m_dontControl = false;
        CancelInvoke("ChangeToInit");
    }
    
    private void ChangeToPause()
    {
        m_camera.transform.localPosition = Vector3.Lerp(m_camera.transform.localPosition, m_ppause.transform.localPosition, 0.1f);
        m_camera.transform.localRotation = Quaternion.Lerp(m_camera.transform.localRotation, m_ppause.transform.localRotation, 0.1f);
    }
    private void ChangeToInit()
    {
        // Moves the camera by world position toward m_p3 but restores its local rotation, and
        // levels m_player back at m_p1.
        m_camera.transform.position = Vector3.Lerp(m_camera.transform.position, m_p3.transform.position, 0.1f);
        m_camera.transform.localRotation = Quaternion.Lerp(m_camera.transform.localRotation, m_camerainitr, 0.1f);
        Quaternion _q;
        _q = new Quaternion();
        _q.eulerAngles = Vector3.zero;
        m_player.transform.localRotation = Quaternion.Lerp(m_player.transform.localRotation, _q, 0.1f);
        m_player.transform.position = Vector3.Lerp(m_player.transform.position, m_p1.transform.position, 0.1f);
    }
    public void InitC3()
    {
        // Locks steering and restarts the 1-s ease to m_p3. Both invokes are cancelled first so a
        // repeated call restarts the timer rather than stacking.
        m_dontControl = true;
        CancelInvoke("InitCamerap3");
        CancelInvoke("StopInitCamerap3");
        InvokeRepeating("InitCamerap3", 0.01f, 0.02f);
        Invoke("StopInitCamerap3", 1f);
    }
    
    /// <summary>
    /// Toggle, refused during look-at. If m_PlanFinish is showing, plan view is left; otherwise the
    /// camera is pitched 50 degrees down and the craft and m_player are levelled for 2 s.
    /// </summary>
    public void StartToPlan()
    {
        if (m_movelookat)
        {
            return;
        }
        m_plantofish = true;
        // Closes the gate so look-at and torpedo camera code stay idle in plan view.
        m_unrotate = false;
        CancelInvoke("CameraToPlanTorpedo");
        CancelInvoke("InitPlane");
        CancelInvoke("Init");
        CancelInvoke("Init0");
        CancelInvoke("InitCamerap3");
        CancelInvoke("CancelInit0");
        CancelInvoke("CancelInitPlane");
        CancelInvoke("StopPlan");
        if (m_PlanFinish.activeSelf)
        {
            m_plantofish = false;
            InitC3();
        }
        else
        {
            InvokeRepeating("CameraToPlanTorpedo", 0.01f, 0.02f);
            // Init0 keeps only yaw, so the craft flies level while viewed from above.
            InvokeRepeating("Init0", 0.02f, 0.02f);
            InvokeRepeating("InitPlane", 0.02f, 0.02f);
            Invoke("CancelInit0", 2f);
            Invoke("CancelInitPlane", 2f);
            Invoke("StopPlan", 2f);
        }
    }
    public void StopPlan()
    {
        CancelInvoke("CameraToPlanTorpedo");
    }
    public void CameraToPlanTorpedo()
    {
        m_camera.transform.localRotation = Quaternion.Lerp(m_camera.transform.localRotation, m_plan, 0.1f);
    }
    /// <summary>
    /// Shares the look-at gate. Once its timer passes 0.1 it frames m_TorpedoTarget from m_p6;
    /// before that it eases the camera home.
    /// </summary>
    public void MovePlaneTorpedo()
    {
        if (m_movelookat || !m_unrotate)
        {
            return;
        }
        if (m_moveTorpedo)
        {
            m_firetimeTorpedo += 0.01f;
            InvokeOpenrotate();
        }
        if (m_firetimeTorpedo > m_firetimeinit)
        {
            if (!m_TorpedoTarget)
            {
                return;
            }
            m_p5.transform.LookAt(m_TorpedoTarget.transform.position);
            m_camera.transform.position = Vector3.Lerp(m_camera.transform.position, m_p6.transform.position, 0.05f);
            m_camera.transform.rotation = Quaternion.Lerp(m_camera.transform.rotation, m_p6.transform.rotation, 0.05f);
        }
        else
        {
            InitCamerap3();
        }
    }
    private void StopFireTorpedo()
    {
        CancelInvoke("MovePlaneTorpedo");
    }
    public void StartMoveForward()
    {
        m_moveforward = true;
    }
    public void OnBtStopMoveForward()
    {
        m_moveforward = false;
    }
    
    /// <summary>
    /// Order matters. RotationIt turns before MoveForward moves, so each step travels along the new
    /// heading. OnBtLookTarget runs last, so when active, its camera placement is what the step
    /// ends with.
    /// </summary>
    void FixedUpdate()
    {
        if (m_Dead)
        {
            return;
        }
        ShowLabel();
        PlaneLoopZ();
        RotationIt();
        KeyControl();
        MoveForward();
        ChangeProcessSpeed();
        UpdateQuan();
        Checkheight();
        OnBtLookTarget();
    }
    /// <summary>
    /// Runs only when steering armed it, and disarms it, so one release schedules a single 2-s
    /// roll-levelling chain.
    /// </summary>
    private void StartInit()
    {
        if (!m_initcamera)
        {
            return;
        }
        InvokeRepeating("Init", 0.02f, 0.02f);
            Invoke("CancelInit", 2.0f);
        m_initcamera = false;
    }
    private void CancelInit()
    {
        CancelInvoke("Init");
    }
    private void CancelInit0()
    {
        CancelInvoke("Init0");
    }
    private void StartInitPlane()
    {
        if (!m_initplane)
        {
            return;
        }
        InvokeRepeating("InitPlane", 0.02f, 0.02f);
        Invoke("CancelInitPlane", 2.0f);
        
        m_initplane = false;

    }
    private void CancelInitPlane()
    {
        CancelInvoke("InitPlane");
    }
    /// <summary>
    /// Removes roll but keeps pitch and yaw, closing 2.5% of the gap per call.
    /// </summary>
    private void Init()
    {
        Quaternion q = Quaternion.identity;
        q.eulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
        transform.rotation = Quaternion.Lerp(transform.rotation, q, 0.025f);
    }
    /// <summary>
    /// Removes both pitch and roll, keeping only heading, at 5% per call.
    /// </summary>
    private void Init0()
    {
        Quaternion q = Quaternion.identity;
        q.eulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        transform.rotation = Quaternion.Lerp(transform.rotation, q, 0.05f);
    }
    
    /// <summary>
    /// Levels the visual bank of m_player, 2.5% per call.
    /// </summary>
    private void InitPlane()
    {
        Quaternion q = Quaternion.identity;
        q.eulerAngles = Vector3.zero;
        m_player.transform.localRotation = Quaternion.Lerp(m_player.transform.localRotation, q, 0.025f);
    }
}
