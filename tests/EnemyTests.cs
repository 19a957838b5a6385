/*
 * Drives enemy waves through the engine and checks the enemy AI end to end: spawning per level,
 * the switches between IdleFly, TracePlayer, Attacking, FreezeDirection and Elude, damage and
 * death, and the on-screen markers. Each test calls Battle.Start and runs 5.1 s, so the first wave
 * exists before anything is placed. Place moves an enemy relative to the player without stepping,
 * so each placement takes effect only at the following Engine.Step or Engine.Run. Health is read
 * from a private field by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Read on each use, so it gives the player's position after the latest step.
    /// </summary>
    private static Transform Player
    {
        get { return BattleScene.mMove.m_player.transform; }
    }

    private static EnemyAi Enemy(int _index)
    {
        return NewEnemy.m_EnemyList[_index].GetComponent<EnemyAi>();
    }

    /// <summary>
    /// The cast unboxes, so this fails if the field is renamed or is not exactly a float.
    /// </summary>
    private static float Health(EnemyAi _enemy)
    {
        return (float)typeof(EnemyAi).GetField("m_health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_enemy);
    }

    /// <summary>
    /// Damage goes through the first HealthManager found on the enemy or under it and is credited
    /// to the player, rather than being written into health directly.
    /// </summary>
    private static void Hit(EnemyAi _enemy, float _damage)
    {
        _enemy.GetComponentInChildren<HealthManager>().BeAttacked(_damage, BulletBelong.Player);
    }

    /// <summary>
    /// The player climbs 1000 units, so an enemy near it can dodge downward without meeting
    /// the ground rule (height 0).
    /// </summary>
    private static void Climb()
    {
        BattleScene.mMove.transform.position += new Vector3(0, 1000, 0);
    }

    /// <summary>
    /// Sets only position and heading; the AI reacts at the next Engine.Step or Engine.Run.
    /// </summary>
    private static void Place(EnemyAi _enemy, Vector3 _offset, Vector3 _forward)
    {
        _enemy.transform.position = Player.position + _offset;
        _enemy.transform.rotation = Quaternion.LookRotation(_forward);
    }

    /// <summary>
    /// Puts the enemy 500 behind the player, aiming at it, for one step; its state after.
    /// </summary>
    private static EnemyAi.PlaneState InLine(EnemyAi _enemy)
    {
        Place(_enemy, new Vector3(0, 0, -500), Vector3.forward);
        Engine.Step();
        return _enemy.mCurrentPlaneState;
    }

    /// <summary>
    /// Degrees between the enemy's nose and the line to the player: 0 when aimed straight at it,
    /// 180 when facing away.
    /// </summary>
    private static float AngleToPlayer(EnemyAi _enemy)
    {
        return Vector3.Angle(_enemy.transform.forward, Player.position - _enemy.transform.position);
    }

    /// <summary>
    /// The objects the enemies keep under "Other" (markers, bars, trigger capsules), in the order made.
    /// </summary>
    private static List<Transform> Other()
    {
        return GameObject.Find("Other").transform.Cast<Transform>().ToList();
    }

    [Fact]
    public void WavesSpawnTheDaysPlanesScaledByTheDay()
    {
        Battle.Start(_level: 2);
        Engine.Run(5.1f);
        Assert.Equal(2, NewEnemy.m_EnemyList.Count);
        Assert.NotNull(Enemy(0).transform.FindChild("Enemy21/Body"));
        Assert.NotNull(Enemy(1).transform.FindChild("Boss27/Body"));
        // The expected values are 100 * 1.2 * 2 = 240 for the first plane and 800 * 1.2 * 2 = 1920
        // for the boss, each compared to three decimals.
        Assert.Equal(100 * 1.2f * 2, Health(Enemy(0)), 3);
        Assert.Equal(800 * 1.2f * 2, Health(Enemy(1)), 3);
        Assert.True(Vector3.Distance(Enemy(0).transform.position, new Vector3(0, 300, 2500)) < 450);
        // By 15.1 s a second wave has added two more planes, the fourth again a Boss27.
        Engine.Run(10f);
        Assert.Equal(4, NewEnemy.m_EnemyList.Count);
        Assert.NotNull(Enemy(3).transform.FindChild("Boss27"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EnemiesFlyToWaypointsTraceThePlayerClimbOffTheGroundAndDodge()
    {
        Battle.Start();
        Engine.Run(5.1f);
        Climb();
        // The wave's leading plane: no plane in its forward trigger has made it dodge.
        EnemyAi enemy = NewEnemy.m_EnemyList.Select(e => e.GetComponent<EnemyAi>()).OrderBy(e => e.transform.position.z).First();
        // About 3569 from the player (3500 ahead, 700 below): it keeps wandering, and after 1.5 s
        // its nose points within 1 degree of one of SkyTarget's children.
        Place(enemy, new Vector3(0, -700, 3500), -Vector3.forward);
        Engine.Run(1.5f);
        Assert.Equal(EnemyAi.PlaneState.IdleFly, enemy.mCurrentPlaneState);
        Assert.Contains(GameObject.Find("SkyTarget").transform.Cast<Transform>().Select(c => c.position - enemy.transform.position), d => Vector3.Angle(enemy.transform.forward, d) < 1);
        // 1000 to the side and 300 up, about 1044 away: within 0.5 s it switches to TracePlayer
        // and turns at least 10 degrees toward the player.
        Place(enemy, new Vector3(1000, 300, 0), -Vector3.forward);
        float before = AngleToPlayer(enemy);
        Engine.Run(0.5f);
        Assert.Equal(EnemyAi.PlaneState.TracePlayer, enemy.mCurrentPlaneState);
        Assert.True(AngleToPlayer(enemy) < before - 10);
        // Head-on at 450: after 1.2 s the absolute dot of the two headings must be under 0.3, so
        // the enemy has turned more than about 72.5 degrees off the player's line.
        Place(enemy, new Vector3(0, 30, 450), -Vector3.forward);
        Engine.Run(1.2f);
        Assert.True(Mathf.Abs(Vector3.Dot(enemy.transform.forward, Player.forward)) < 0.3f);
        // 1010 below a player that climbed 1000 puts the enemy about 10 under where the player
        // stood before Climb. It must Elude and climb, with forward.y above 0.5 meaning more than
        // 30 degrees nose up.
        Place(enemy, new Vector3(1000, -1010, 0), -Vector3.forward);
        Engine.Run(0.3f);
        Assert.Equal(EnemyAi.PlaneState.Elude, enemy.mCurrentPlaneState);
        Assert.True(enemy.transform.forward.y > 0.5f);
        GameObject cliff = new GameObject("Cliff");
        cliff.tag = "Scene";
        cliff.AddComponent<BoxCollider>().size = new Vector3(400, 400, 10);
        // Far to the side, the Scene-tagged box is not in its way, so after 2 s it is back to
        // IdleFly.
        Place(enemy, new Vector3(-3000, 0, 0), -Vector3.forward);
        Engine.Run(2f);
        Assert.Equal(EnemyAi.PlaneState.IdleFly, enemy.mCurrentPlaneState);
        // The box set 300 straight ahead on its heading must switch it to Elude within one step.
        cliff.transform.position = enemy.transform.position + enemy.transform.forward * 300;
        Engine.Step();
        Assert.Equal(EnemyAi.PlaneState.Elude, enemy.mCurrentPlaneState);
        // The wingman trails 200 behind the enemy on the same heading, so the enemy is in front of
        // it. After 3 s its nose must lie within 1 degree of the player's right, left, up or down
        // axis.
        EnemyAi wingman = Enemy(0) == enemy ? Enemy(1) : Enemy(0);
        Place(enemy, new Vector3(0, 500, 2300), -Vector3.forward);
        Place(wingman, new Vector3(0, 500, 2500), -Vector3.forward);
        Engine.Run(3f);
        Assert.Contains(new[] { Player.right, -Player.right, Player.up, -Player.up }, a => Vector3.Angle(wingman.transform.forward, a) < 1);
    }

    [Fact]
    public void AnEnemyWithThePlayerInItsFiringLineFiresABurstHoldsItsHeadingThenFiresAgain()
    {
        Battle.Start();
        Engine.Run(5.1f);
        Climb();
        EnemyAi enemy = Enemy(0);
        Assert.Equal(EnemyAi.PlaneState.Attacking, InLine(enemy));
        var states = new List<EnemyAi.PlaneState>();
        var health = new List<float>();
        var headings = new List<Vector3>();
        for (int i = 0; i < 650; i++)
        {
            // Only position is reset each step, keeping the player 500 ahead while the enemy's own
            // rotation is left alone and recorded.
            enemy.transform.position = Player.position + new Vector3(0, 0, -500);
            Engine.Step();
            states.Add(enemy.mCurrentPlaneState);
            health.Add(BattleScene.mMove.m_FlightOnHit.m_Health);
            headings.Add(enemy.transform.forward);
        }
        int freeze = states.IndexOf(EnemyAi.PlaneState.FreezeDirection);
        // IndexOf gives -1 if no later Attacking step occurs in the 650, which then fails the
        // check that it comes after the freeze.
        int next = states.IndexOf(EnemyAi.PlaneState.Attacking, freeze);
        // The first burst lasts 95 to 105 steps and must already have cost the player health.
        Assert.InRange(freeze, 95, 105);
        Assert.True(health[freeze] < 1000);
        // The freeze holds for at least 399 steps, with the heading fixed to within 0.01 degrees.
        Assert.All(states.GetRange(freeze, 399), s => Assert.Equal(EnemyAi.PlaneState.FreezeDirection, s));
        Assert.True(Vector3.Angle(headings[freeze], headings[freeze + 398]) < 0.01f);
        Assert.True(next > freeze + 399);
        // From 25 steps into the freeze until the step before firing resumes, player health stays
        // the same; within 30 steps of resuming it drops again.
        Assert.Equal(health[freeze + 25], health[next - 1]);
        Assert.True(health[next + 30] < health[next - 1]);
    }

    [Fact]
    public void HitsMissilesAndRammingHurtAndDeathRemovesTheEnemy()
    {
        Battle.Start();
        Engine.Run(5.1f);
        EnemyAi first = Enemy(0);
        EnemyAi second = Enemy(1);
        Hit(first, 60);
        // 60 damage from 100 leaves 40, and the second 60 kills the enemy.
        Assert.Equal(40f, Health(first));
        Hit(first, 60);
        Engine.Step();
        // A destroyed UnityEngine.Object compares equal to null, so this checks that the enemy was
        // destroyed within one step.
        Assert.True(first == null);
        Assert.Equal(new[] { second.gameObject }, NewEnemy.m_EnemyList);
        Transform launcher = new GameObject("Launcher").transform;
        launcher.position = second.transform.position + second.transform.forward * 100;
        launcher.LookAt(second.transform.position);
        // A launcher 100 in front of the second enemy, turned to face it, fires weapon type 12 for
        // the player; half a second later the enemy's health reads 90.
        F3DPool.instance.SpawnProjectile(GoodsData.GetWeaponsTypeByIndex(12), launcher, BulletBelong.Player, 30, 0, 400);
        Engine.Run(0.5f);
        Assert.Equal(90f, Health(second));
        // Placed 5 ahead of the player on the same heading, the enemy rams it within one step, and
        // the player's health reads 900.
        Place(second, new Vector3(0, 0, 5), Vector3.forward);
        Engine.Step();
        Assert.Equal(900f, BattleScene.mMove.m_FlightOnHit.m_Health);
        float height = second.transform.position.y;
        // After DeathEx the enemy leaves the list within 1 s but stays in the scene, sinking more
        // than 20 units with a FallingSmoke clone attached. It is destroyed by 10.1 s.
        second.DeathEx();
        Engine.Run(1f);
        Assert.Empty(NewEnemy.m_EnemyList);
        Assert.True(second.transform.position.y < height - 20);
        Assert.NotNull(second.transform.FindChild("FallingSmoke(Clone)"));
        Engine.Run(9.1f);
        Assert.True(second == null);
    }

    [Fact]
    public void MarkersShowFarAndNearAndTheBossBarColoursWithHealth()
    {
        Battle.Start(_level: 2);
        Engine.Run(5.1f);
        EnemyAi boss = Enemy(1);
        // Other keeps its children in the order they were made, so the last GUIText belongs to the
        // later-spawned boss; its GUITexture is the distance marker.
        GUIText label = Other().Select(t => t.GetComponent<GUIText>()).Where(t => t != null).Last();
        GUITexture marker = label.GetComponent<GUITexture>();
        GameObject tag = Other().First(t => t.GetComponent<GUITexture>() && t.GetComponent<GUITexture>().texture.name == "boss").gameObject;
        GUITexture bar = Other().Last(t => t.name == "BossBlood").GetComponent<GUITexture>();
        Assert.True(marker.gameObject.activeSelf && tag.activeSelf);
        Assert.Equal("sign_red1", marker.texture.name);
        // The label shows the distance truncated to an integer: 2345.8 reads 2345.
        Assert.Equal(((int)Vector3.Distance(boss.transform.position, Player.position)).ToString(), label.text);
        Assert.False(bar.gameObject.activeSelf || boss.bAbleAttackByMissile);
        // At 500 ahead the boss switches marker texture, shows its health bar and becomes lockable
        // by missiles.
        Place(boss, new Vector3(0, 50, 500), -Vector3.forward);
        Engine.Step();
        Assert.Equal("sign_red", marker.texture.name);
        Assert.True(bar.gameObject.activeSelf && boss.bAbleAttackByMissile);
        Assert.Equal("hp_g", bar.texture.name);
        // The boss starts at 1920 here. Taking 1000 leaves 920, about 48 percent, which shows
        // yellow; 400 more leaves 520, about 27 percent, which shows red.
        Hit(boss, 1000);
        Engine.Step();
        Assert.Equal("hp_y", bar.texture.name);
        Hit(boss, 400);
        Engine.Step();
        Assert.Equal("hp_r", bar.texture.name);
        // At 1500 ahead the marker stays while the bar hides; 500 behind, everything hides and
        // missile lock ends.
        Place(boss, new Vector3(0, 50, 1500), -Vector3.forward);
        Engine.Step();
        Assert.True(marker.gameObject.activeSelf);
        Assert.False(bar.gameObject.activeSelf);
        Place(boss, new Vector3(0, 50, -500), -Vector3.forward);
        Engine.Step();
        Assert.False(marker.gameObject.activeSelf || tag.activeSelf || bar.gameObject.activeSelf || boss.bAbleAttackByMissile);
    }

    [Fact]
    public void TracingStopsOnlyBeyondSixFifthsOfTheTraceDistance()
    {
        Battle.Start();
        Engine.Run(5.1f);
        EnemyAi enemy = Enemy(0);
        // Counting the 300 of height, the distances are about 1432, 1726 and 1923. Tracing that
        // starts near must persist at 1726 and stop at 1923.
        Place(enemy, new Vector3(1400, 300, 0), -Vector3.forward);
        Engine.Run(0.1f);
        Place(enemy, new Vector3(1700, 300, 0), -Vector3.forward);
        Engine.Run(0.1f);
        Assert.Equal(EnemyAi.PlaneState.TracePlayer, enemy.mCurrentPlaneState);
        Place(enemy, new Vector3(1900, 300, 0), -Vector3.forward);
        Engine.Run(0.1f);
        Assert.Equal(EnemyAi.PlaneState.IdleFly, enemy.mCurrentPlaneState);
        // Returning to 1726 does not by itself restart tracing.
        Place(enemy, new Vector3(1700, 300, 0), -Vector3.forward);
        Engine.Run(0.1f);
        Assert.Equal(EnemyAi.PlaneState.IdleFly, enemy.mCurrentPlaneState);
    }
}
