/*
 * Drives whole battles through BattleScene, Battle and Engine, then checks the play window's HUD:
 * the pause gate, the scene choice, gun heat and lock, the missile gauge, laser charge, the
 * shield, damage effects, the enemy count, the speed slider, keys and closing. Each test builds or
 * starts a battle and advances simulated time with Engine.Run or Engine.Step. It then reads widget
 * values and scene objects found by hierarchy path. The helpers share this pattern: they reach the
 * live player and window through BattleScene statics and fixed paths, so they are only valid after
 * a battle exists.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
    /// <summary>
    /// Damage is tagged BulletBelong.Enemy, the side whose attacks hurt the player in these tests,
    /// and the single step lets the window update its bar before the caller asserts.
    /// </summary>
    private static void Hit(float _damage)
    {
        GameObject.Find("MoveParent/WW2").GetComponent<HealthManager>().BeAttacked(_damage, BulletBelong.Enemy);
        Engine.Step();
    }

    private static GameObject Hud(string _name)
    {
        return GameObject.Find("UI Root/Camera/UI/UIPlayWindow/" + _name);
    }

    /// <summary>
    /// The gun slider stores shots as a fraction of 40, so a value of 0.975 reads back as 39;
    /// rounding absorbs float error in the product.
    /// </summary>
    private static int Bullets(UIPlayWindow _window)
    {
        return (int)System.Math.Round(_window.mBallisticSilder.value * 40);
    }

    /// <summary>
    /// The value is compared to three decimal places, and the sprite name (hp_g, hp_y, hp_r below)
    /// shows which band the bar is drawn in.
    /// </summary>
    private static void PlayerHealth(string _sprite, float _value)
    {
        UIPlayWindow window = BattleScene.mWindow;
        Assert.Equal(_value, window.m_Health.value, 3);
        Assert.Equal(_sprite, ((UISprite)window.m_Health.foregroundWidget).spriteName);
    }

    private static WeaponsManager Weapons()
    {
        return GameObject.Find("MoveParent/WW2/Plane01").GetComponent<WeaponsManager>();
    }

    [Fact]
    public void BattleStartBuildsTheChosenPlaneSceneMusicAndWaitsBehindThePause()
    {
        // After six simulated seconds Time.time is still 0, with no enemies and no music, because
        // the pause panel holds the battle until OnContinue.
        BattleScene.Build(1, 1, 1, 1);
        Engine.Run(6f);
        UIPlayWindow window = BattleScene.mWindow;
        Assert.True(BattleScene.mPause.gameObject.activeSelf);
        Assert.Equal(0f, Time.time);
        Assert.Equal(Vector3.zero, BattleScene.mMove.m_player.transform.position);
        Assert.Empty(NewEnemy.m_EnemyList);
        Assert.Null(AudioManager.Instance.GetComponent<AudioSource>());
        GameObject ship = GameObject.Find("MoveParent/WW2/Plane01");
        Assert.Equal(BulletBelong.Player, ship.GetComponent<WeaponsManager>().mBulletBelong);
        foreach (string mount in new[] { "Weapon1", "Weapon8", "Weapon12" })
        {
            Assert.True(ship.transform.FindChild(mount).gameObject.activeSelf);
        }
        // Plane 1 starts with 1000 health and speed 200, both the shield and missile buttons
        // shown, and a count of 2 on m_fishlable.
        Assert.Equal(1000f, window.m_hit.mTotalHealth);
        Assert.Equal(200f, BattleScene.mMove.m_speed);
        Assert.True(window.m_fishBt.activeSelf && window.m_followBt.activeSelf);
        Assert.Equal("2", window.m_fishlable.text);
        BattleScene.mPause.OnContinue();
        Assert.False(BattleScene.mPause.gameObject.activeSelf);
        // 5.1 seconds after continuing, the scene music, the first enemies and forward travel past
        // z 500 are all expected.
        Engine.Run(5.1f);
        Assert.StartsWith("scene", AudioManager.Instance.GetComponent<AudioSource>().clip.name);
        Assert.NotEmpty(NewEnemy.m_EnemyList);
        Assert.True(BattleScene.mMove.m_player.transform.position.z > 500);
        // The pref is set after Build but before the first step and the fire, and the next gun
        // shot carries 24 damage, so the stored item level feeds bullet damage.
        BattleScene.Build(1, 1, 1, 1);
        PlayerPrefs.SetInt("PlaneItemLevel_1_3", 3);
        Engine.Step();
        BattleScene.mWindow.FireOn();
        Engine.Step();
        Assert.Equal(24f, GameObject.Find("PlayerBullet").GetComponent<F3DProjectile>().mDamage);
    }

    [Fact]
    public void EachBattlePicksAScenePastTheFirstAndNotTheLastOnesAgain()
    {
        // last starts at -1, so the first pass only has to avoid index 0.
        int last = -1;
        for (int i = 0; i < 8; i++)
        {
            BattleScene.Build(1, 1, 1, 1);
            Engine.Step();
            // The chosen scene is found from which clone exists; over eight builds index 0 must
            // never appear and no index may repeat twice in a row.
            int scene = System.Array.FindIndex(new[] { "Scene0", "Scene1", "Scene2" }, n => GameObject.Find(n + "(Clone)") != null);
            Assert.True(scene > 0 && scene != last);
            last = scene;
        }
    }

    [Fact]
    public void FireOnHeatsTheGunAndLocksIt()
    {
        // With fire held, the heat bar is yellow at 12 seconds and red at 17. The reload marker
        // appears only after 20.5 seconds, and 5.1 seconds later the gun has cooled to zero with
        // no shot left.
        UIPlayWindow window = Battle.Start();
        window.FireOn();
        Engine.Step();
        Assert.Equal(F3DFXType.Gun01, GameObject.Find("PlayerBullet").GetComponent<F3DProjectile>().fxType);
        Engine.Run(12f);
        Assert.Equal(Color.yellow, window.mBallisticSilder.foregroundWidget.color);
        Engine.Run(5f);
        Assert.Equal(Color.red, window.mBallisticSilder.foregroundWidget.color);
        Assert.False(window.mBallisticReloadObj.activeSelf);
        Engine.Run(3.5f);
        Assert.True(window.mBallisticReloadObj.activeSelf);
        Engine.Run(5.1f);
        Assert.Null(GameObject.Find("PlayerBullet"));
        Assert.Equal(0, Bullets(window));
        Assert.False(window.mBallisticReloadObj.activeSelf);
    }

    [Fact]
    public void MissilesFillTheGaugeLockAndComeBack()
    {
        UIPlayWindow window = Battle.Start();
        // One missile fills a quarter of the gauge. At 15.1 seconds it is full and locked, and 0.8
        // seconds later mCurrentMissile is back to 3 with the marker hidden.
        window.MissileFire();
        Engine.Step();
        Assert.NotNull(GameObject.Find("PlayerBullet/bullet_rocket"));
        Assert.Equal(0.25f, window.mLaserSilder.value, 3);
        Engine.Run(15.1f);
        Assert.Equal(1f, window.mLaserSilder.value, 2);
        Assert.True(window.mMissileReloadObj.activeSelf);
        Engine.Run(0.8f);
        Assert.Equal(3, Weapons().mCurrentMissile);
        Assert.False(window.mMissileReloadObj.activeSelf);
    }

    [Fact]
    public void LaserChargesOpensFiresDrainsAndGivesTheGunBack()
    {
        UIPlayWindow window = Battle.Start();
        // The charge reads 0.5 after 5 seconds, and the button shows only once the bar is full,
        // after 10.1.
        Engine.Run(5f);
        Assert.Equal(0.5f, window.mPowSlider.value, 2);
        Assert.False(window.mPowerButtom.activeSelf);
        Engine.Run(5.1f);
        Assert.True(window.mPowerButtom.activeSelf);
        // OpenPow followed by FireOn routes fire to the Weapon8 beam. Two seconds drain the charge
        // to 0 and remove the beam, and the next FireOn shoots the gun again.
        window.OpenPow();
        window.FireOn();
        Engine.Step();
        Assert.NotNull(GameObject.Find("MoveParent/WW2/Plane01/Weapon8/PlayerBullet"));
        Assert.True(window.mLaserObj.activeSelf && window.mPowSlider.value < 1);
        Engine.Run(2f);
        Assert.Equal(0f, window.mPowSlider.value);
        Assert.False(window.mLaserObj.activeSelf);
        Assert.Null(GameObject.Find("MoveParent/WW2/Plane01/Weapon8/PlayerBullet"));
        window.FireOn();
        Engine.Step();
        Assert.Equal(F3DFXType.Gun01, GameObject.Find("PlayerBullet").GetComponent<F3DProjectile>().fxType);
    }

    [Fact]
    public void ShieldSoundsBlocksDamageForTenSecondsAndHidesAfterTheLast()
    {
        UIPlayWindow window = Battle.Start();
        // The WuDi child's AudioSource is read before the shield opens, to show that it starts
        // silent.
        AudioSource sound = GameObject.Find("MoveParent/WW2/Plane01").transform.FindChild("WuDi").GetComponent<AudioSource>();
        Assert.False(sound.isPlaying);
        window.OpenWuDi();
        // A 100 hit under the shield leaves health at 1000, and opening the shield used one
        // charge, moving the label from 2 to 1.
        Hit(100);
        Assert.Equal("1", window.m_fishlable.text);
        Assert.True(window.mWudi.activeSelf && GameObject.Find("MoveParent/WW2/Plane01/WuDi") != null);
        Assert.True(sound.isPlaying);
        Assert.Equal("shield", sound.clip.name);
        Assert.Equal(1000f, window.m_hit.m_Health);
        // The shield lasts between 9.8 and 10.1 seconds.
        Engine.Run(9.8f);
        Assert.True(window.bWudi);
        Engine.Run(0.3f);
        Assert.False(window.bWudi || window.mWudi.activeSelf);
        Assert.True(window.m_fishBt.activeSelf);
        // Spending the last charge hides the button, and once that shield wears off a hit costs
        // full damage again.
        window.OpenWuDi();
        Engine.Run(10.1f);
        Assert.Equal("0", window.m_fishlable.text);
        Assert.False(window.m_fishBt.activeSelf);
        Hit(100);
        Assert.Equal(900f, window.m_hit.m_Health);
    }

    [Fact]
    public void HitsLowerTheBarAndShowHolesFlashesShakeAndGlassUntilDeathStopsFire()
    {
        UIPlayWindow window = Battle.Start();
        Assert.Null(window.GetComponent<AudioSource>());
        // Out of 1000 health, a 300 hit leaves 0.7 with sprite hp_g; 10 more leaves 0.69 and
        // switches to hp_y. Later, 0.4 is still hp_y and 0.39 is hp_r.
        Hit(300);
        PlayerHealth("hp_g", 0.7f);
        Hit(10);
        PlayerHealth("hp_y", 0.69f);
        Assert.NotNull(Hud("hole(Clone)"));
        Assert.NotNull(Hud("redscreen(Clone)"));
        Engine.Run(0.1f);
        Assert.NotEqual(Vector3.zero, BattleScene.mMove.m_camera.transform.localEulerAngles);
        AudioSource alarm = window.GetComponent<AudioSource>();
        Assert.Equal("jb", alarm.clip.name);
        // Clearing the alarm clip shows that ramming through CollisionPlane (100 damage, 0.69 to
        // 0.59, plus broken glass) does not set it again.
        alarm.clip = null;
        window.m_hit.CollisionPlane();
        Engine.Step();
        PlayerHealth("hp_y", 0.59f);
        Assert.NotNull(Hud("m_broken(Clone)"));
        Assert.Null(alarm.clip);
        Hit(190);
        PlayerHealth("hp_y", 0.4f);
        Hit(10);
        PlayerHealth("hp_r", 0.39f);
        Hit(390);
        PlayerHealth("hp_r", 0f);
        // At zero health m_dead is set, neither the gun nor missiles fire, and mCurrentMissile
        // reads 0.
        Assert.True(window.m_hit.m_dead);
        window.FireOn();
        window.MissileFire();
        Engine.Step();
        Assert.Null(GameObject.Find("PlayerBullet"));
        Assert.Equal(0, Weapons().mCurrentMissile);
    }

    [Fact]
    public void EnemyLabelFollowsTheDaysEnemies()
    {
        UIPlayWindow window = Battle.Start();
        // The label is remaining over total; a Player-side attack of 10000 kills one enemy and
        // lowers it from 4/4 to 3/4.
        Assert.Equal("4/4", window.m_lbenemy.text);
        Engine.Run(5.1f);
        GameObject enemy = NewEnemy.m_EnemyList[0];
        enemy.GetComponentInChildren<HealthManager>().BeAttacked(10000, BulletBelong.Player);
        Assert.Equal("3/4", window.m_lbenemy.text);
    }

    [Fact]
    public void SpeedSliderSetsSpeedBetweenHalfAndFull()
    {
        // Battle.Host runs a script of window commands and returns what was printed, and After
        // takes the output that follows a command. Slider 0 gives speed 100 and 0.6 gives 160; the
        // speed indicator shows, then hides within a further 1.1 seconds.
        string printed = Battle.Host("OnContinue\nslide 0\nwait 1.1\nslide 0.6\n");
        Assert.Contains("speed 100 ", Battle.After(printed, "slide 0"));
        Assert.Contains("speed 160 ", Battle.After(printed, "slide 0.6"));
        Assert.True(BattleScene.mWindow.m_speedobj.activeSelf);
        Engine.Run(1.1f);
        Assert.False(BattleScene.mWindow.m_speedobj.activeSelf);
    }

    [Fact]
    public void KeysFireGunLaserAndMissilesWhileHeld()
    {
        // Holding A prints one shot at once and two after 2.6 seconds. It prints zero 5.2 seconds
        // after release.
        string printed = Battle.Host("OnContinue\nkey A\nwait 2.6\nkey A up\nwait 5.2\n");
        Assert.Contains("shots 1 ", Battle.After(printed, "key A"));
        Assert.Contains("shots 2 ", Battle.After(printed, "wait 2.6"));
        Assert.Contains("shots 0 ", Battle.After(printed, "wait 5.2"));
        string laser = "MoveParent/WW2/Plane01/Weapon8/PlayerBullet";
        // B keeps the Weapon8 beam alive only while it is held, and M fires a rocket, leaving
        // mCurrentMissile at 1.
        Input.SetKey(KeyCode.B, true);
        Engine.Step();
        Assert.NotNull(GameObject.Find(laser));
        Input.SetKey(KeyCode.B, false);
        Engine.Step();
        Assert.Null(GameObject.Find(laser));
        Input.SetKey(KeyCode.M, true);
        Engine.Step();
        Assert.NotNull(GameObject.Find("PlayerBullet/bullet_rocket"));
        Assert.Equal(1, Weapons().mCurrentMissile);
    }

    [Fact]
    public void ClosedDestroysTheWindowAndEndsTheBattle()
    {
        // Closing must print the end line last, remove the window object and log no errors.
        string printed = Battle.Host("OnContinue\nClosed\nwait 1\n");
        Assert.EndsWith("the battle window is closed: the battle ends" + System.Environment.NewLine, printed);
        Assert.Null(GameObject.Find("UI Root/Camera/UI/UIPlayWindow"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlaneTwoHidesTheShieldAndMissileButtons()
    {
        // Plane 2 hides both the shield and missile buttons and loads as Plane02 with no logged
        // errors.
        UIPlayWindow window = Battle.Start(2);
        Engine.Run(1f);
        Assert.False(window.m_fishBt.activeSelf);
        Assert.False(window.m_followBt.activeSelf);
        Assert.NotNull(GameObject.Find("MoveParent/WW2/Plane02"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GunLocksAtMaxBulletMinusOneAndUnlocksOnlyBelowAnEighth()
    {
        UIPlayWindow window = Battle.Start();
        // 38 calls in one frame put the gauge at 38 of 40. The lock arms at 39, one below the
        // maximum, and holds until the count falls under 5, an eighth of 40.
        for (int i = 0; i < 38; i++)
        {
            window.FireOn();
        }
        Engine.Step();
        Assert.Equal(38, Bullets(window));
        Assert.False(window.mBallisticReloadObj.activeSelf);
        // Time.time < 2 bounds the wait so a lock that never comes cannot hang the test.
        while (!window.mBallisticReloadObj.activeSelf && Time.time < 2)
        {
            Engine.Step();
        }
        Assert.Equal(39, Bullets(window));
        window.FireOn();
        Engine.Step();
        Assert.True(Bullets(window) <= 39);
        while (Bullets(window) > 5)
        {
            Engine.Step();
        }
        Assert.True(window.mBallisticReloadObj.activeSelf);
        Engine.Run(0.04f);
        Assert.Equal(4, Bullets(window));
        Assert.False(window.mBallisticReloadObj.activeSelf);
    }

    [Fact]
    public void ShieldBlocksBulletsAndRammingSilentlyWithSoundOffAndASecondPressUsesNoCharge()
    {
        // With the Sound pref at 0 the shield has no AudioSource. A second OpenWuDi while active
        // costs no charge (the label stays 1), and neither the hit nor the ram changes health or
        // adds a hole or glass.
        UIPlayWindow window = Battle.Start(_sound: 0);
        window.OpenWuDi();
        Assert.Null(GameObject.Find("MoveParent/WW2/Plane01/WuDi").GetComponent<AudioSource>());
        window.OpenWuDi();
        Hit(300);
        window.m_hit.CollisionPlane();
        Engine.Step();
        Assert.Equal("1", window.m_fishlable.text);
        Assert.Equal(1000f, window.m_hit.m_Health);
        Assert.Null(Hud("hole(Clone)"));
        Assert.Null(Hud("m_broken(Clone)"));
    }

}
