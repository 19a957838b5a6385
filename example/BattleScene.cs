using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleSQL;
using UnityEngine;

/// <summary>
/// Plays the engine's part of loading the battle: builds the battle scene and the prefabs that
/// data/game.sql names, with only the objects the scripts look up or are wired to. Art is left to
/// the engine stand-in's blank placeholders.
/// </summary>
public static class BattleScene
{
    /// <summary>
    /// These hold the objects made by the last Build. Program reads them after every command to
    /// press buttons and print the HUD. A new Build overwrites them.
    /// </summary>
    public static UIPlayWindow mWindow;
    public static Move mMove;
    public static UIPause mPause;
    public static GameObject mPlanFinish;

    /// <summary>
    /// A new battle: what the menus would have saved (battle plane, sound, touch) and the level.
    /// </summary>
    public static void Build(int _battleShip, int _sound, int _touch, int _level)
    {
        // Engine.Reset swaps in a new scene list and clears the resource registry. Anything
        // created before this line would never get Start or Update, and any registered prefab
        // would be lost.
        Engine.Reset();
        AssetManager.ReleaseAllAsset();
        // After DeleteAll only these three keys exist, so any other key the scripts read gives its
        // GetInt default.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("BattleShip", _battleShip);
        PlayerPrefs.SetInt("Sound", _sound);
        PlayerPrefs.SetInt("Touch", _touch);
        EnemyData.Level = _level;

        // The database object must exist before BuildPrefabs, which runs its queries on it.
        SimpleSQLManager db = new GameObject("SimpleSQLManager").AddComponent<SimpleSQLManager>();
        F3DPool pool = new GameObject("F3DPool").AddComponent<F3DPool>();
        GameObject audioSource = new GameObject("AudioSource");
        audioSource.AddComponent<AudioSource>();
        // The audio source template is inactive and made an asset, so it is never stepped itself
        // and serves only as the pool's prefab.
        audioSource.SetActive(false);
        Engine.MakeAsset(audioSource);
        pool.audioSourcePrefab = audioSource.transform;
        new GameObject("F3DTime").AddComponent<F3DTime>();
        new GameObject("F3DAudioController").AddComponent<F3DAudioController>().shotGunHit = Resources.Load<AudioClip>("Audio/shotgun_hit");
        new GameObject("AudioManager").AddComponent<AudioManager>();
        // This is a bare named object with no component on it.
        new GameObject("Other");
        BuildPrefabs(db);

        GameObject sky = new GameObject("SkyTarget");
        // Each waypoint gets a trigger sphere of radius 100 named "Cube" under SkyTarget, for
        // example one centred at (-1500, 300, 1500).
        Vector3[] waypoints = { new Vector3(-1500, 300, 1500), new Vector3(1500, 400, 1500), new Vector3(0, 500, 3000) };
        foreach (Vector3 p in waypoints)
        {
            SphereCollider cube = Child(sky, "Cube", p).AddComponent<SphereCollider>();
            cube.isTrigger = true;
            cube.radius = 100;
        }
        GameObject ground = new GameObject("Ground");
        ground.tag = "Scene";
        // The box is 10 high around y = -2005, so its top face is at y = -2000, and it spans x and
        // z from -50000 to 50000.
        ground.transform.position = new Vector3(0, -2005, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(100000, 10, 100000);

        // The UI sits far from the battle, on the UI layer, so no ray or trigger meets it.
        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.transform.position = new Vector3(0, 100000, 0);
        GameObject uiCamera = Child(uiRoot, "Camera", Vector3.zero);
        UICamera.mainCamera = uiCamera.AddComponent<Camera>();
        // This gives the path UI Root/Camera/UI/UIPlayWindow. Child copies each parent's layer
        // down, and Wire later sets its own objects to layer 5.
        GameObject windowObj = Child(Child(uiCamera, "UI", Vector3.zero), "UIPlayWindow", Vector3.zero);
        Child(windowObj, "Arrow", Vector3.zero);
        mPause = Child(uiRoot, "UIPause", Vector3.zero).AddComponent<UIPause>();
        // The window component is added only after its Arrow child exists.
        mWindow = windowObj.AddComponent<UIPlayWindow>();

        GameObject moveParent = new GameObject("MoveParent");
        GameObject ww2 = Child(moveParent, "WW2", Vector3.zero);
        // This is the same layer 11 that BuildPrefabs gives each plane's Body.
        ww2.layer = 11;
        ww2.AddComponent<SphereCollider>().radius = 10;
        ww2.AddComponent<HealthManager>().mBulletBelong = BulletBelong.Player;
        FlightOnHit hit = ww2.AddComponent<FlightOnHit>();
        // The camera sits 5 up and 30 behind, the same local offset later given to p2 under p1 and
        // to p3.
        GameObject camera = Child(moveParent, "Camera", new Vector3(0, 5, -30));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().fieldOfView = 80;
        mMove = moveParent.AddComponent<Move>();
        // These Move fields are set by hand before Wire runs. Wire skips any field that already
        // holds an object, so these keep their real targets.
        mMove.m_player = ww2;
        mMove.m_camera = camera;
        mMove.m_CameraEffect = camera.AddComponent<Vignetting>();
        mMove.m_playwindow = mWindow;
        mMove.m_FlightOnHit = hit;
        mMove.m_p1 = Child(moveParent, "p1", Vector3.zero);
        // p2 is parented to p1, so its offset (0, 5, -30) is relative to p1 and not to MoveParent.
        mMove.m_p2 = Child(mMove.m_p1, "p2", new Vector3(0, 5, -30));
        mMove.m_p3 = Child(moveParent, "p3", new Vector3(0, 5, -30));
        mMove.m_p4 = Child(moveParent, "p4", Vector3.zero);
        mMove.m_p5 = Child(moveParent, "p5", Vector3.zero);
        mMove.m_p6 = Child(mMove.m_p5, "p6", new Vector3(0, 20, -20));
        mMove.m_ppause = Child(moveParent, "ppause", new Vector3(0, 5, 40));
        // ppause is 40 ahead and turned 180 degrees about y, so it faces back toward MoveParent's
        // origin.
        mMove.m_ppause.transform.localEulerAngles = new Vector3(0, 180, 0);
        mMove.m_quaninitp = Child(moveParent, "quaninitp", Vector3.zero);
        // quan is created at the root and not under MoveParent.
        mMove.m_quan = new GameObject("quan");
        mMove.m_quan.AddComponent<Renderer>();
        mMove.m_SpeedTrail = Child(moveParent, "SpeedTrail", new Vector3(0, 0, -10));
        mMove.m_SpeedTrail.AddComponent<TrailRenderer>();
        mMove.m_SpeedTrail.AddComponent<TrailManager>();
        mPlanFinish = Child(windowObj, "PlanFinish", Vector3.zero);
        mPlanFinish.SetActive(false);
        mMove.m_PlanFinish = mPlanFinish;
        // Wire creates every remaining public object field of Move as a child of the window.
        // m_jiasu and m_zhuan only exist after this call, so the two lines after it must stay
        // below it.
        Wire(mMove, windowObj);
        mMove.m_jiasu.AddComponent<UISprite>();
        mMove.m_zhuan.AddComponent<UISprite>();

        // The window's links to the flight logic and the player are set before its own Wire call,
        // so Wire leaves them alone.
        mWindow._logic = mMove;
        mWindow.m_PlayerParent = ww2;
        mWindow.m_hit = hit;
        mWindow.m_PlanFinish = mPlanFinish;
        for (int i = 0; i < 3; i++)
        {
            // Three empty scene templates are made, each detached and turned into an asset.
            mWindow.m_SceneList.Add(Asset(new GameObject("Scene" + i)));
        }
        mWindow.m_holeprefab = new GameObject("hole");
        mWindow.m_holeprefab.AddComponent<UITexture>();
        mWindow.m_redscreen = new GameObject("redscreen");
        mWindow.m_redscreen.AddComponent<UISprite>();
        // This Wire call fills m_bigredscreen and m_broken, which the loop below needs. Asset then
        // pulls each of the four objects out of the window and makes it a template.
        Wire(mWindow, windowObj);
        foreach (GameObject prefab in new[] { mWindow.m_holeprefab, mWindow.m_redscreen, mWindow.m_bigredscreen, mWindow.m_broken })
        {
            Asset(prefab);
        }
        // m_spaddspeed is a component that Wire created, and here its object gets a collider.
        mWindow.m_spaddspeed.gameObject.AddComponent<BoxCollider>();
        // The power button, the speed object and the height warning start hidden.
        mWindow.mPowerButtom.SetActive(false);
        mWindow.m_speedobj.SetActive(false);
        mMove.m_HeightLabel.SetActive(false);

        NewEnemy spawner = new GameObject("NewEnemy").AddComponent<NewEnemy>();
        // The spawner stands at (0, 300, 2500), turned 180 degrees so that it faces back toward
        // the origin and the player.
        spawner.transform.position = new Vector3(0, 300, 2500);
        spawner.transform.eulerAngles = new Vector3(0, 180, 0);
        spawner.mPlayWindow = mWindow;
        GameObject enemy = new GameObject("Enemy");
        enemy.AddComponent<EnemyAi>();
        enemy.AddComponent<CheckVisible>();
        enemy.AddComponent<Rigidbody>().useGravity = false;
        enemy.AddComponent<HealthManager>().mBulletBelong = BulletBelong.Enemy;
        Child(enemy, "KGFMapIcon_enemy", Vector3.zero).AddComponent<KGFMapIcon>();
        // The enemy is turned into an asset only after its map icon child is attached. MakeAsset
        // recurses, so the child becomes part of the template too.
        spawner.mEnemyPrefab = Asset(enemy);
    }

    /// <summary>
    /// The plane models and weapons under the paths the database names.
    /// </summary>
    private static void BuildPrefabs(SimpleSQLManager _db)
    {
        // Each DB_Plane row becomes one model, registered under its GameAssetPath.
        foreach (DB_Plane plane in _db.Query<DB_Plane>("SELECT * FROM DB_Plane"))
        {
            GameObject model = new GameObject(plane.PlaneName);
            model.AddComponent<WeaponsManager>().mTotalMissile = plane.MissileMaxNum;
            model.AddComponent<WeaponPos>();
            // These children carry only names.
            foreach (string name in new[] { "WuDi", "laser ready", "flames_flame_blue_1", "flames_flame_blue_2" })
            {
                Child(model, name, Vector3.zero);
            }
            // The Body collider has radius 8, slightly smaller than the player object's radius of
            // 10.
            GameObject body = Child(model, "Body", Vector3.zero);
            body.layer = 11;
            body.AddComponent<HealthManager>();
            body.AddComponent<SphereCollider>().radius = 8;
            // One inactive "Weapon<id>" child is placed 12 units ahead for each of the plane's
            // three weapon ids. If two ids are equal, two children share the same name.
            foreach (int id in new[] { plane.BallisticsId, plane.LaserId, plane.MissileId })
            {
                Child(model, "Weapon" + id, new Vector3(0, 0, 12)).SetActive(false);
            }
            // Register also makes the model an asset, so the model never runs on its own.
            Resources.Register(plane.GameAssetPath, model);
        }
        foreach (DB_WeaponsType type in _db.Query<DB_WeaponsType>("SELECT * FROM DB_WeaponsType"))
        {
            // A row with an empty MuzzlePath registers no muzzle.
            if (type.MuzzlePath != "")
            {
                GameObject muzzle = new GameObject("Muzzle");
                muzzle.AddComponent<OnEnbleToDisable>();
                Resources.Register(type.MuzzlePath, muzzle);
            }
            GameObject shot = new GameObject("Weapon" + type.Id);
            // The id picks the shot's behaviour: 4 is a shotgun with particles, 10 lightning, 11 a
            // flamethrower, 3, 6, 8 and 9 a beam, and any other id a projectile. Id 12 falls to
            // the projectile branch and then also gets the rocket child below.
            if (type.Id == 4)
            {
                shot.AddComponent<F3DShotgun>();
                shot.AddComponent<ParticleSystem>();
            }
            else if (type.Id == 10)
            {
                shot.AddComponent<F3DLightning>();
            }
            else if (type.Id == 11)
            {
                shot.AddComponent<F3DFlameThrower>();
            }
            else if (type.Id == 3 || type.Id == 6 || type.Id == 8 || type.Id == 9)
            {
                shot.AddComponent<F3DBeam>();
            }
            else
            {
                shot.AddComponent<F3DProjectile>();
            }
            if (type.Id == 12)
            {
                GameObject rocket = Child(shot, "bullet_rocket", Vector3.zero);
                rocket.AddComponent<MoverMissile>();
                SphereCollider trigger = rocket.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                trigger.radius = 5;
            }
            // Registration overwrites by path, so if two rows share a ProjectilePath, the later
            // row's shot is the one kept.
            Resources.Register(type.ProjectilePath, shot);
        }
    }

    /// <summary>
    /// This makes a named child that takes its parent's layer. The position is set after parenting,
    /// so it is local to the parent.
    /// </summary>
    private static GameObject Child(GameObject _parent, string _name, Vector3 _localPosition)
    {
        GameObject go = new GameObject(_name);
        go.layer = _parent.layer;
        go.transform.parent = _parent.transform;
        go.transform.localPosition = _localPosition;
        return go;
    }

    private static GameObject Asset(GameObject _go)
    {
        // The object is detached first so that the template becomes a root and is no longer a
        // child of a live object.
        _go.transform.parent = null;
        Engine.MakeAsset(_go);
        return _go;
    }

    /// <summary>
    /// Gives every public field still empty an object of its own under _under, on the UI layer: a
    /// plain object, or one carrying the field's component (a slider with a "Foreground" sprite).
    /// </summary>
    private static void Wire(MonoBehaviour _target, GameObject _under)
    {
        foreach (FieldInfo field in _target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only fields of type GameObject or of any Component type are filled, and fields of
            // other types are left alone.
            bool isObject = field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType);
            // A field that already holds an object is skipped, which is what keeps the fields
            // assigned earlier by hand.
            if (!isObject || field.GetValue(_target) as UnityEngine.Object != null)
            {
                continue;
            }
            GameObject go = Child(_under, field.Name, Vector3.zero);
            // Layer 5 replaces the layer that Child copied from the parent.
            go.layer = 5;
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(_target, go);
                continue;
            }
            // A field with an abstract type gets a BoxCollider instead of an instance of its own
            // type.
            Component component = go.AddComponent(field.FieldType.IsAbstract ? typeof(BoxCollider) : field.FieldType);
            if (component is UISlider)
            {
                // Program's HUD reads a slider's "Foreground" sprite to get the health sprite name
                // and the gauge colours, so that part depends on this child.
                GameObject foreground = Child(go, "Foreground", Vector3.zero);
                ((UISlider)component).foregroundWidget = foreground.AddComponent<UISprite>();
            }
            field.SetValue(_target, component);
        }
    }
}
