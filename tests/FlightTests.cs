/*
 * Exercises the player's flight through simulated touches, tilt and Move's entry points: steering
 * and banking, boost and its gauge, locking on, the bombing and fire views, pause, camera shakes,
 * pitch inversion and enemy choice. Every test starts a battle and runs Continue first, so inputs
 * begin after the camera's return. Several then run 4 s more, reaching 5.1 s in all, when the
 * first enemy wave exists. Touches set by Drag stay held until Input.SetTouches is called with
 * none. Most tests end by requiring that the engine logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
    /// <summary>
    /// The camera's 1 s return after the pause panel's continue.
    /// </summary>
    private static Move Continue()
    {
        Engine.Run(1.1f);
        return BattleScene.mMove;
    }

    /// <summary>
    /// Releases all touches and steps so the next touch starts fresh. It then presses at (_fromX,
    /// 300) and steps once so the press registers, moves by (_x, _y) and holds for _seconds. The
    /// finger is still down on return.
    /// </summary>
    private static void Drag(float _x, float _y, float _seconds, float _fromX = 300)
    {
        Input.SetTouches();
        Engine.Step();
        Input.SetTouches(new Vector2(_fromX, 300));
        Engine.Step();
        Input.SetTouches(new Vector2(_fromX + _x, 300 + _y));
        Engine.Run(_seconds);
    }

    /// <summary>
    /// Each call toggles mPlanFinish, so two calls leave it as it was; the closing checks expect it
    /// inactive after an even number of presses.
    /// </summary>
    private static void PressPlan()
    {
        BattleScene.mMove.StartToPlan();
        BattleScene.mPlanFinish.SetActive(!BattleScene.mPlanFinish.activeSelf);
    }

    /// <summary>
    /// The colour of the map icon drawn for the enemy, read from the representation of its
    /// KGFMapIcon_enemy child.
    /// </summary>
    private static Color IconColor(GameObject _enemy)
    {
        return _enemy.transform.FindChild("KGFMapIcon_enemy").GetComponent<KGFMapIcon>().GetRepresentation().renderer.material.color;
    }

    [Fact]
    public void DragOnTheLeftOrTiltSteersBanksAndFliesWithLabelsFollowing()
    {
        Battle.Start();
        Move move = Continue();
        Transform player = move.m_player.transform;
        // A drag starting at x = 700 leaves the heading at 0, while the same drag from the default
        // 300 turns the plane.
        Drag(200, 40, 0.5f, 700);
        Assert.Equal(0f, move.transform.eulerAngles.y);
        float z = player.position.z;
        Drag(200, 40, 1);
        // One second turns 20 to 30 degrees, and a roll of 305 to 320 is a bank of 40 to 55
        // degrees the negative way, because Euler angles wrap at 360.
        Assert.InRange(move.transform.eulerAngles.y, 20, 30);
        Assert.InRange(player.localEulerAngles.z, 305, 320);
        Assert.InRange(player.position.z - z, 90, 110);
        Assert.InRange(player.position.y, 3, 15);
        Assert.Equal("200", move.m_lbspeed.text);
        Assert.Equal(0.25f, move.m_sliderspeed.value);
        // Height is shown offset by 2000 and the slider spans 5000: y = 10 reads 2010 and sits at
        // 2010 / 5000 = 0.402.
        Assert.Equal(((int)player.position.y + 2000).ToString(), move.m_lbheight.text);
        Assert.Equal((player.position.y + 2000) / 5000, move.m_sliderheight.value, 3);
        Input.SetTouches();
        BattleScene.mWindow.ChangeTouch();
        float heading = move.transform.eulerAngles.y;
        // After ChangeTouch, tilt steers: an acceleration x of -0.3 for half a second turns the
        // plane left by 11 to 14 degrees.
        Input.acceleration = new Vector3(-0.3f, 0, 0);
        Engine.Run(0.5f);
        // The heading is 20 to 30 here, so heading - 14 stays above 0; a heading under 14 would
        // wrap to near 360 and break this range.
        Assert.InRange(move.transform.eulerAngles.y, heading - 14, heading - 11);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BoostSpeedsUpThenEndsByItselfAndDrainsTheGauge()
    {
        Battle.Start();
        Move move = Continue();
        UIPlayWindow window = BattleScene.mWindow;
        float heading = move.transform.eulerAngles.y;
        // A first finger at (900, 100) stays down throughout. Steering uses a second finger, moved
        // from x = 300 to 500, and must still turn 10 to 40 degrees in a second.
        Input.SetTouches(new Vector2(900, 100));
        move.OnBtAddSpeed();
        Engine.Step();
        Input.SetTouches(new Vector2(900, 100), new Vector2(300, 300));
        Engine.Step();
        Input.SetTouches(new Vector2(900, 100), new Vector2(500, 300));
        Engine.Run(1);
        // Adding 360 before the modulo keeps the turn positive across the wrap: from 350 to 10
        // gives 20.
        Assert.InRange((move.transform.eulerAngles.y - heading + 360) % 360, 10, 40);
        Input.SetTouches();
        Assert.InRange(int.Parse(move.m_lbspeed.text), 215, 221);
        // Precision 1 rounds both sides to one decimal, so any gauge value that rounds to 0.3
        // passes.
        Assert.Equal(1 / 3f, move.m_sliderhot.value, 1);
        Assert.True(move.m_SpeedTrail.activeSelf && window.mFlyEffect.activeSelf);
        Assert.False(window.m_speedbox.enabled);
        // About 3.5 s after the press the boost has ended by itself: effects are off, the speed
        // box is back on, and the button fill is between 0.6 and 0.9. Two seconds later the
        // button's collider is disabled.
        Engine.Run(2.5f);
        Assert.False(move.m_SpeedTrail.activeSelf || window.mFlyEffect.activeSelf);
        Assert.True(window.m_speedbox.enabled);
        Assert.InRange(window.m_spaddspeed.fillAmount, 0.6f, 0.9f);
        Engine.Run(2);
        Assert.False(window.m_spaddspeed.GetComponent<Collider>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LockTurnsCameraThenPlaneTowardTheEnemyAndLetsGo()
    {
        Battle.Start();
        Move move = Continue();
        Engine.Run(4);
        move.ChangeToLookTarget();
        Transform target = move.GetNearEnemy();
        // The plane's angle off the target at the lock; after 3 s the camera is within 5 degrees
        // of the target, and the plane is at under half this angle.
        float before = Vector3.Angle(move.transform.forward, target.position - move.transform.position);
        Engine.Run(3);
        Assert.InRange(Vector3.Angle(move.m_camera.transform.forward, target.position - move.m_camera.transform.position), 0, 5);
        Assert.InRange(Vector3.Angle(move.transform.forward, target.position - move.transform.position), 0, before / 2);
        move.OnBtStopLookTarget();
        Engine.Run(1);
        // Releasing the lock brings the camera within 1 unit of m_p3 in a second, and dragging
        // then steers 11 to 14 degrees in 0.5 s, the same as tilt.
        Assert.InRange(Vector3.Distance(move.m_camera.transform.position, move.m_p3.transform.position), 0, 1);
        float heading = move.transform.eulerAngles.y;
        Drag(200, 0, 0.5f);
        Assert.InRange((move.transform.eulerAngles.y - heading + 360) % 360, 11, 14);
        move.ChangeToAutoFly();
        Engine.Run(2);
        // Auto flight shows its label and m_zizhuan within 2 s, and the label is gone 2 s later.
        Assert.True(move.m_AutoLabel.activeSelf && move.m_zizhuan.activeSelf);
        Engine.Run(2);
        Assert.False(move.m_AutoLabel.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BombingViewLevelsTiltsDownAndMarksTheImpactAhead()
    {
        Battle.Start();
        Move move = Continue();
        // The plane is pitched up first, so levelling it in the bombing view shows up in
        // forward.y.
        Drag(0, 100, 0.5f);
        Input.SetTouches();
        PressPlan();
        Engine.Run(2);
        Assert.InRange(move.transform.forward.y, -0.01f, 0.01f);
        // Flight is level to within 0.01 of forward.y, and the camera is pitched about 50 degrees
        // down.
        Assert.InRange(move.m_camera.transform.localEulerAngles.x, 49, 51);
        Transform quan = move.m_quan.transform;
        Assert.True(move.m_quan.renderer.enabled);
        // The impact marker lies at y = -2000, which the height label shows as 0, and 270 to 300
        // ahead of the plane.
        Assert.Equal(-2000, quan.position.y, 1);
        Assert.InRange(quan.position.z - move.transform.position.z, 270, 300);
        Assert.False(move.m_HeightLabel.activeSelf);
        // At y = -1600, which is 400 on the height label, the height label appears within one
        // step.
        move.transform.position = new Vector3(0, -1600, move.transform.position.z);
        Engine.Step();
        Assert.True(move.m_HeightLabel.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FireViewZoomsWhileHeldAndUnzoomsOnRelease()
    {
        Battle.Start();
        Move move = Continue();
        Vector3 camera = move.m_camera.transform.localPosition;
        move.StartMoveToFire();
        Engine.Run(0.04f);
        Assert.True(move.m_miao1.activeSelf && !move.m_miao2.activeSelf);
        Engine.Run(0.6f);
        // The second sight replaces the first by 0.64 s, with the field of view down to 20 to 30
        // and the camera 1.5 to 2.1 lower.
        Assert.True(move.m_miao2.activeSelf && !move.m_miao1.activeSelf);
        Assert.InRange(move.m_camera.camera.fieldOfView, 20, 30);
        Assert.InRange(move.m_camera.transform.localPosition.y, camera.y - 2.1f, camera.y - 1.5f);
        move.OnBtStopMoveToFire();
        Engine.Run(1);
        Assert.True(move.m_miao1.activeSelf && !move.m_miao2.activeSelf);
        // A second after release, the field of view is back to 79.5 to 80 and the camera is at its
        // starting height.
        Assert.InRange(move.m_camera.camera.fieldOfView, 79.5f, 80);
        Assert.InRange(move.m_camera.transform.localPosition.y, camera.y - 0.1f, camera.y + 0.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseMovesTheCameraToThePauseViewStopsTheBattleAndContinueBringsItBack()
    {
        Battle.Start();
        Move move = Continue();
        Engine.Run(4);
        Transform camera = move.m_camera.transform;
        BattleScene.mWindow.Pause();
        Engine.Run(1.1f);
        Assert.True(BattleScene.mPause.gameObject.activeSelf && move.m_CameraEffect.enabled);
        // After 1.1 s the camera sits 39 to 40 in front of the plane with a local yaw near 180,
        // facing back toward it.
        Assert.InRange(camera.localPosition.z, 39, 40);
        Assert.InRange(camera.localEulerAngles.y, 175, 185);
        float time = Time.time;
        Vector3 player = move.m_player.transform.position;
        Transform enemy = NewEnemy.m_EnemyList[0].transform;
        Vector3 enemyAt = enemy.position;
        // While paused, five seconds of engine steps advance neither Time.time nor the player nor
        // the first enemy.
        Engine.Run(5);
        Assert.Equal(time, Time.time);
        Assert.Equal(player, move.m_player.transform.position);
        Assert.Equal(enemyAt, enemy.position);
        BattleScene.mPause.OnContinue();
        Engine.Run(1.1f);
        Assert.False(BattleScene.mPause.gameObject.activeSelf || move.m_CameraEffect.enabled);
        Assert.InRange(camera.localPosition.z, -30, -29);
        Assert.InRange(Vector3.Angle(camera.forward, move.transform.forward), 0, 2);
        // Time.time moves on by the whole 1.1 s after OnContinue, so the clock restarts at once,
        // while the camera is still returning.
        Assert.InRange(Time.time - time, 1.09f, 1.11f);
        Assert.NotEqual(player, move.m_player.transform.position);
        Assert.NotEqual(enemyAt, enemy.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShakesRockTheCameraForASecondThenSettleIt()
    {
        Battle.Start();
        Move move = Continue();
        Transform camera = move.m_camera.transform;
        move.StartRock();
        Engine.Run(0.5f);
        // Each shake tilts the camera more than 0.1 degree off the plane's heading at 0.5 s and
        // settles under 0.05 by 1.1 s.
        Assert.True(Vector3.Angle(camera.forward, move.transform.forward) > 0.1f);
        Engine.Run(0.6f);
        Assert.InRange(Vector3.Angle(camera.forward, move.transform.forward), 0, 0.05f);
        move.StartBigRock();
        Engine.Run(0.5f);
        Assert.True(Vector3.Angle(camera.forward, move.transform.forward) > 0.1f);
        Engine.Run(0.6f);
        Assert.InRange(Vector3.Angle(camera.forward, move.transform.forward), 0, 0.05f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LastHitEnemyIconIsOrangeOthersRedAndStarIsHealthShare()
    {
        Battle.Start();
        Move move = Continue();
        Engine.Run(4);
        List<GameObject> enemies = NewEnemy.m_EnemyList;
        move.SetLastEnemy(enemies[0]);
        move.SetLastEnemy(enemies[1]);
        // Only the latest SetLastEnemy is orange; the one set before it goes back to red.
        Assert.Equal(new Color(1, 0, 0, 1), IconColor(enemies[0]));
        Assert.Equal(new Color(1, 0.68f, 0, 1), IconColor(enemies[1]));
        Assert.Equal(1f, move.GetResultStar());
        move.m_FlightOnHit.OnHit(250);
        // A star of 0.75 after 250 damage fits a full health of 1000: (1000 - 250) / 1000.
        Assert.Equal(0.75f, move.GetResultStar(), 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BoostIsRefusedInTheFireViewAndTheFireViewDuringBoost()
    {
        Battle.Start();
        Move move = Continue();
        move.StartMoveToFire();
        move.OnBtAddSpeed();
        Engine.Run(0.5f);
        // Boost pressed while the fire view is on has no effect: after 0.5 s the speed is still
        // 200 and there is no trail.
        Assert.Equal("200", move.m_lbspeed.text);
        Assert.False(move.m_SpeedTrail.activeSelf);
        move.OnBtStopMoveToFire();
        move.OnBtAddSpeed();
        move.StartMoveToFire();
        Engine.Run(0.5f);
        // With boost pressed first, the speed climbs to 205 to 211 despite the later fire-view
        // call.
        Assert.InRange(int.Parse(move.m_lbspeed.text), 205, 211);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChangeDisAndTheChangeRotatePrefInvertPitch()
    {
        Battle.Start();
        Move move = Continue();
        Drag(0, 100, 0.5f);
        Assert.True(move.transform.forward.y > 0.1f);
        // ChangeDis reverses the pitch response to an upward drag. The ChangeRotate pref, read by
        // InitPlayerRotate, then sets it: 0 pitches up and 1 pitches down.
        move.ChangeDis();
        Drag(0, 100, 1);
        Assert.True(move.transform.forward.y < -0.1f);
        PlayerPrefs.SetInt("ChangeRotate", 0);
        move.InitPlayerRotate();
        Drag(0, 100, 1);
        Assert.True(move.transform.forward.y > 0.1f);
        PlayerPrefs.SetInt("ChangeRotate", 1);
        move.InitPlayerRotate();
        Drag(0, 100, 2);
        Assert.True(move.transform.forward.y < -0.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BombingViewClosesOnSecondPressOrFireViewAndIsRefusedDuringLock()
    {
        Battle.Start();
        Move move = Continue();
        Transform camera = move.m_camera.transform;
        PressPlan();
        Engine.Run(2);
        // A second press closes the view: within 1.1 s the marker is hidden, mPlanFinish is
        // inactive and the camera pitch is back to 0 to 5 degrees.
        PressPlan();
        Engine.Run(1.1f);
        Assert.False(move.m_quan.renderer.enabled || BattleScene.mPlanFinish.activeSelf);
        Assert.InRange(camera.localEulerAngles.x, 0, 5);
        PressPlan();
        Engine.Run(2);
        // Opening and closing the fire view also closes the bombing view.
        move.StartMoveToFire();
        move.OnBtStopMoveToFire();
        Engine.Run(1.1f);
        Assert.False(move.m_quan.renderer.enabled || BattleScene.mPlanFinish.activeSelf);
        Assert.InRange(camera.localEulerAngles.x, 0, 5);
        // While locked on, StartToPlan does not show the impact marker.
        move.ChangeToLookTarget();
        move.StartToPlan();
        Engine.Run(1);
        Assert.False(move.m_quan.renderer.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GetNearEnemyPrefersTheLastHitEnemyOverTheNearest()
    {
        Battle.Start();
        Move move = Continue();
        // At 1.1 s no wave has spawned, so there is no enemy to return.
        Assert.Null(move.GetNearEnemy());
        Engine.Run(4);
        List<GameObject> byDistance = NewEnemy.m_EnemyList.OrderBy(e => Vector3.Distance(e.transform.position, move.m_player.transform.position)).ToList();
        // With no last-hit enemy the nearest is returned; after SetLastEnemy, the second nearest
        // is returned instead.
        Assert.Same(byDistance[0].transform, move.GetNearEnemy());
        move.SetLastEnemy(byDistance[1]);
        Assert.Same(byDistance[1].transform, move.GetNearEnemy());
        Assert.Empty(Engine.Errors);
    }
}
