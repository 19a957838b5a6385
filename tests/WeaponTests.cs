/*
 * Exercises the weapon side of the battle: F3DPool spawning of projectiles, beams, shotguns,
 * missiles and audio, plus a few small self-animating helpers. Fire looks up a DB_WeaponsType by
 * id and passes it, together with a firing point built by Gun, to SpawnProjectile. Assertions read
 * the spawned components' fields and player or enemy health. Enemy health is private, so it is
 * read by reflection. Every test starts a battle first and advances with Engine.Run or
 * Engine.Step.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Notes that the pool's Despawn reached the object.
    /// </summary>
    private class Despawned : MonoBehaviour
    {
        public bool mSeen;

        /// <summary>
        /// Private and never called here, so it can only run when invoked by name as a message; the
        /// test checks that it did after Despawn.
        /// </summary>
        void OnDespawned()
        {
            mSeen = true;
        }
    }

    private static Transform Player
    {
        get { return BattleScene.mMove.m_player.transform; }
    }

    private static float PlayerHealth
    {
        get { return BattleScene.mMove.m_FlightOnHit.m_Health; }
    }

    private static float Health(EnemyAi _enemy)
    {
        // The field is private, so reflection reads it; the cast expects a boxed float.
        return (float)typeof(EnemyAi).GetField("m_health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_enemy);
    }

    private static Transform Prefab(string _name)
    {
        // Loads from the Resources folder under Prefab/Weapons and returns the prefab's transform,
        // not an instance.
        return Resources.Load<GameObject>("Prefab/Weapons/" + _name).transform;
    }

    /// <summary>
    /// A firing point at _position, facing _forward.
    /// </summary>
    private static Transform Gun(Vector3 _position, Vector3 _forward)
    {
        Transform gun = new GameObject("Gun").transform;
        gun.position = _position;
        // LookRotation points the transform's forward along _forward, the direction in which shots
        // leave.
        gun.rotation = Quaternion.LookRotation(_forward);
        return gun;
    }

    private static Transform Fire(int _id, Transform _gun, BulletBelong _side, float _damage, float _rate = 0)
    {
        // _rate defaults to 0, and the shot's speed always comes from the type's MoveSpeed.
        DB_WeaponsType type = GoodsData.GetWeaponsTypeByIndex(_id);
        return F3DPool.instance.SpawnProjectile(type, _gun, _side, _damage, _rate, type.MoveSpeed);
    }

    [Fact]
    public void EachWeaponIdSpawnsItsShotFilledAndNamedBySide()
    {
        Battle.Start();
        // The gun sits 200 ahead of the player, facing back. The enemy-side id 1 shot moves at
        // 1500, covers 300 in 0.2 seconds, hits for 30 (1000 to 970) and is destroyed.
        Transform gun = Gun(Player.position + new Vector3(0, 0, 200), -Vector3.forward);
        Transform bullet = Fire(1, gun, BulletBelong.Enemy, 30);
        F3DProjectile projectile = bullet.GetComponent<F3DProjectile>();
        Assert.Equal("EnemyBullet", bullet.name);
        Assert.Equal(1500f, projectile.velocity);
        Assert.Equal(30f, projectile.mDamage);
        Assert.Equal(BulletBelong.Enemy, projectile.mBulletBelong);
        Assert.Equal(F3DFXType.Gun01, projectile.fxType);
        Assert.NotNull(gun.FindChild("Muzzle(Clone)"));
        // Id 8 spawns a beam parented to the gun, carrying the 0.3 cooling time, and the gun still
        // has exactly one Muzzle(Clone) child after both shots.
        Transform laser = Fire(8, gun, BulletBelong.Player, 5, 0.3f);
        Assert.Equal("PlayerBullet", laser.name);
        Assert.Equal(gun, laser.parent);
        Assert.Equal(0.3f, laser.GetComponent<F3DBeam>().mCoolingTime);
        Assert.Single(gun.Cast<Transform>(), t => t.name == "Muzzle(Clone)");
        Transform missile = Fire(12, gun, BulletBelong.Player, 40);
        // Id 12's missile starts 30 units along the gun's forward, and the damage sits on its
        // MoverMissile child.
        Assert.True(Vector3.Distance(gun.position + gun.forward * 30, missile.position) < 0.001f);
        Assert.Equal(40f, missile.GetComponentInChildren<MoverMissile>().mDamage);
        Engine.Run(0.2f);
        Assert.Equal(970f, PlayerHealth);
        Assert.True(bullet == null);
    }

    [Fact]
    public void PoolSpawnsFillTheirComponentAndDespawnDestroys()
    {
        Battle.Start();
        F3DPool pool = F3DPool.instance;
        Transform parent = new GameObject("Parent").transform;
        Vector3 at = new Vector3(1, 2, 3);
        Quaternion turn = Quaternion.Euler(0, 90, 0);
        // Each Spawn variant places the object at the given position under the parent and copies
        // side, damage, the tracked transform or the cooling time into the matching component.
        Transform plain = pool.Spawn(Prefab("Bullet01"), at, turn, parent);
        Assert.Equal(parent, plain.parent);
        Assert.True(Vector3.Distance(at, plain.position) < 0.001f && plain.gameObject.activeSelf);
        F3DBeam sniper = pool.SpawnSniper(Prefab("Laser08"), at, turn, parent, BulletBelong.Friend, 7).GetComponent<F3DBeam>();
        Assert.Equal(BulletBelong.Friend, sniper.mBulletBelong);
        Assert.Equal(7f, sniper.mDamage);
        F3DShotgun shotgun = pool.SpawnShotgun(Prefab("Shotgun04"), at, turn, parent, BulletBelong.Enemy, 3, plain).GetComponent<F3DShotgun>();
        Assert.Equal(plain, shotgun.mTran);
        Assert.Equal(3f, shotgun.mDamage);
        F3DBeam beam = pool.Spawn(Prefab("Laser08"), at, turn, parent, BulletBelong.Player, 4, 0.7f).GetComponent<F3DBeam>();
        Assert.Equal(0.7f, beam.mCoolingTime);
        Assert.Equal(BulletBelong.Player, beam.mBulletBelong);
        // With a null parent, speed 900 and the Enemy side, the shot is named EnemyBullet and its
        // projectile gets the speed and damage.
        Transform shot = pool.SpawnProjectile(Prefab("Bullet01"), at, turn, null, 900, BulletBelong.Enemy, 6);
        Assert.Equal("EnemyBullet", shot.name);
        Assert.Equal(900f, shot.GetComponent<F3DProjectile>().velocity);
        Assert.Equal(6f, shot.GetComponent<F3DProjectile>().mDamage);
        Despawned despawned = shot.gameObject.AddComponent<Despawned>();
        // Despawn sends OnDespawned, and the object is gone after one step.
        pool.Despawn(shot);
        Engine.Step();
        Assert.True(despawned.mSeen);
        Assert.True(shot == null);
    }

    [Fact]
    public void SpawnAudioPlaysTheClipWhereAskedAndNothingWithSoundOff()
    {
        Battle.Start();
        AudioClip clip = F3DAudioController.instance.shotGunHit;
        Transform parent = new GameObject("Speaker").transform;
        AudioSource source = F3DPool.instance.SpawnAudio(clip, new Vector3(5, 6, 7), parent);
        Assert.Equal(parent, source.transform.parent);
        Assert.True(Vector3.Distance(new Vector3(5, 6, 7), source.transform.position) < 0.001f);
        Assert.Same(clip, source.clip);
        Assert.True(source.isPlaying);
        // With the Sound pref at 0, SpawnAudio returns null instead of a source.
        PlayerPrefs.SetInt("Sound", 0);
        Assert.Null(F3DPool.instance.SpawnAudio(clip, Vector3.zero, null));
    }

    [Fact]
    public void PlaneTwosHeldShotgunReachesAnEnemyAheadHurtsItAndStopsOnRelease()
    {
        Battle.Start(2);
        Engine.Run(5.1f);
        // Weapon4 on Plane02 is the shotgun mount. The enemy is held 100 ahead until the first hit
        // (100 to 85), which must land 2.3 to 2.9 seconds after FireOn, with a 4-second bound on
        // the wait.
        EnemyAi enemy = NewEnemy.m_EnemyList[0].GetComponent<EnemyAi>();
        Transform mount = GameObject.Find("MoveParent/WW2/Plane02/Weapon4").transform;
        BattleScene.mWindow.FireOn();
        float start = Time.time;
        while (Health(enemy) == 100 && Time.time < start + 4)
        {
            enemy.transform.position = mount.position + mount.forward * 100;
            Engine.Step();
        }
        Assert.Equal(85f, Health(enemy));
        Assert.InRange(Time.time - start, 2.3f, 2.9f);
        F3DShotgun shotgun = Object.FindObjectsOfType<F3DShotgun>().Single();
        // mLength is the spray's private current reach. Held 60 ahead for 25 steps, the enemy
        // takes two more hits (85 to 55) and the reach shortens to 45 to 55.
        FieldInfo length = typeof(F3DShotgun).GetField("mLength", BindingFlags.NonPublic | BindingFlags.Instance);
        float shortest = float.MaxValue;
        for (int i = 0; i < 25; i++)
        {
            enemy.transform.position = mount.position + mount.forward * 60;
            Engine.Step();
            shortest = System.Math.Min(shortest, (float)length.GetValue(shotgun));
        }
        Assert.Equal(55f, Health(enemy));
        Assert.InRange(shortest, 45, 55);
        // Keeping the enemy 500 above until 11 seconds lets the cooldown pass. One step at 60
        // ahead then costs 15 more (55 to 40), and once the enemy is clear the reach reads 349 to
        // 350.
        while (Time.time < start + 11)
        {
            enemy.transform.position = mount.position + mount.up * 500;
            Engine.Step();
        }
        enemy.transform.position = mount.position + mount.forward * 60;
        Engine.Step();
        enemy.transform.position = mount.position + mount.up * 500;
        Engine.Step();
        Assert.Equal(40f, Health(enemy));
        Assert.InRange((float)length.GetValue(shotgun), 349, 350);
        GameObject body = enemy.transform.FindChild("Enemy21/Body").gameObject;
        // A hand-made collision event at (1,2,3) on the enemy body, sent as OnParticleCollision,
        // plays a hit sound placed at that point.
        shotgun.GetComponent<ParticleSystem>().collisions.Add(new ParticleSystem.CollisionEvent { intersection = new Vector3(1, 2, 3), colliderComponent = body.GetComponent<Collider>() });
        shotgun.gameObject.SendMessage("OnParticleCollision", body);
        AudioSource sound = GameObject.Find("AudioSource(Clone)").GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.True(Vector3.Distance(new Vector3(1, 2, 3), sound.transform.position) < 0.001f);
        // FireOff removes the shotgun, and 50 steps in front afterwards leave health unchanged.
        BattleScene.mWindow.FireOff();
        Engine.Step();
        Assert.Empty(Object.FindObjectsOfType<F3DShotgun>());
        float health = Health(enemy);
        for (int i = 0; i < 50; i++)
        {
            enemy.transform.position = mount.position + mount.forward * 100;
            Engine.Step();
        }
        Assert.Equal(health, Health(enemy));
    }

    [Fact]
    public void WarpTunnelTurnsAboutItsXAxisOneWayThenTheOther()
    {
        Battle.Start();
        F3DWarpTunnel tunnel = new GameObject("Tunnel").AddComponent<F3DWarpTunnel>();
        tunnel.MaxRotationSpeed = 90;
        tunnel.AdaptationFactor = 5;
        int down = 0;
        int up = 0;
        for (int i = 0; i < 500; i++)
        {
            Vector3 before = tunnel.transform.forward;
            Engine.Step();
            // The forward may turn at most MaxRotationSpeed times deltaTime degrees per step. The
            // sign of the cross product along world right gives the direction, both directions
            // must occur within 500 steps, and right staying at world right shows it turns only
            // about X.
            Assert.True(Vector3.Angle(before, tunnel.transform.forward) <= 90 * Time.deltaTime + 0.001f);
            float turn = Vector3.Dot(Vector3.Cross(before, tunnel.transform.forward), Vector3.right);
            down += turn > 1e-4f ? 1 : 0;
            up += turn < -1e-4f ? 1 : 0;
        }
        Assert.True(down > 0 && up > 0);
        Assert.True(Vector3.Distance(Vector3.right, tunnel.transform.right) < 0.001f);
    }

    [Fact]
    public void AutoHideHidesItsObjectAfterEachShow()
    {
        Battle.Start();
        GameObject flash = new GameObject("Flash");
        // The test never hides them itself. The muzzle hides between 0.06 and 0.16 seconds and the
        // flash between 0.16 and 0.56, and both hide again after each SetActive(true).
        flash.AddComponent<GameObjetOnEnable>();
        GameObject muzzle = new GameObject("Muzzle");
        muzzle.AddComponent<OnEnbleToDisable>();
        Engine.Run(0.06f);
        Assert.True(muzzle.activeSelf);
        Engine.Run(0.1f);
        Assert.False(muzzle.activeSelf);
        Assert.True(flash.activeSelf);
        Engine.Run(0.4f);
        Assert.False(flash.activeSelf);
        muzzle.SetActive(true);
        flash.SetActive(true);
        Engine.Run(0.2f);
        Assert.False(muzzle.activeSelf);
        Assert.True(flash.activeSelf);
        Engine.Run(0.4f);
        Assert.False(flash.activeSelf);
    }

    [Fact]
    public void SpinnersTurnOneDegreeAStepAboutYAndZ()
    {
        Battle.Start();
        Transform spinner = new GameObject("Spinner").AddComponent<Rotate>().transform;
        Transform roller = new GameObject("Roller").AddComponent<Rotatelxj>().transform;
        // Both reach 10 degrees after 0.2 seconds, about Y for Rotate and about Z for Rotatelxj.
        Engine.Run(0.2f);
        Assert.True(Vector3.Distance(new Vector3(0, 10, 0), spinner.eulerAngles) < 0.001f);
        Assert.True(Vector3.Distance(new Vector3(0, 0, 10), roller.eulerAngles) < 0.001f);
    }

    [Fact]
    public void ShotgunHurtsOnlyTheOtherSideWithOneCooldownAcrossTargets()
    {
        Battle.Start();
        Transform muzzle = Gun(Player.position + new Vector3(0, 0, 30), -Vector3.forward);
        muzzle.parent = Player;
        // The player-side shotgun 30 ahead leaves the player untouched for 1.5 seconds. The
        // enemy-side one first hits between 0.5 and 0.7 seconds and again 0.2 seconds later,
        // taking health from 1000 to 993 to 986.
        Fire(4, muzzle, BulletBelong.Player, 7);
        Engine.Run(1.5f);
        Assert.Equal(1000f, PlayerHealth);
        Fire(4, muzzle, BulletBelong.Enemy, 7);
        Engine.Run(0.5f);
        Assert.Equal(1000f, PlayerHealth);
        Engine.Run(0.2f);
        Assert.Equal(993f, PlayerHealth);
        Engine.Run(0.2f);
        Assert.Equal(986f, PlayerHealth);
        Engine.Run(3.6f);
        EnemyAi first = NewEnemy.m_EnemyList[0].GetComponent<EnemyAi>();
        EnemyAi second = NewEnemy.m_EnemyList[1].GetComponent<EnemyAi>();
        // Far away at height 1500, both stopped enemies are placed with the first 15 ahead and the
        // second 14.5 to the side. The first hit takes 100 to 95; only the first is in the
        // forward-facing spray, and the second stays at 120 until the muzzle turns toward it.
        muzzle = Gun(new Vector3(0, 1500, 0), Vector3.forward);
        first.m_speed = second.m_speed = 0;
        first.transform.position = muzzle.position + new Vector3(0, 0, 15);
        second.transform.position = muzzle.position + new Vector3(14.5f, 0, 0);
        Fire(4, muzzle, BulletBelong.Player, 5);
        for (int i = 0; i < 50 && Health(first) == 100; i++)
        {
            Engine.Step();
        }
        Assert.Equal(95f, Health(first));
        // Turned toward the second enemy, the spray does not hurt it within 0.1 seconds, but after
        // 0.22 it drops 120 to 115 while the first stays at 95, so one cooldown covers both
        // targets.
        muzzle.rotation = Quaternion.LookRotation(Vector3.right);
        Engine.Run(0.1f);
        Assert.Equal(120f, Health(second));
        Engine.Run(0.12f);
        Assert.Equal(115f, Health(second));
        Assert.Equal(95f, Health(first));
    }
}
