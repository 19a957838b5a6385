/*
 * Runs the battle from the console. It reads options, builds the battle and takes one step so that
 * every Start runs. It then reads commands one line at a time. Each command sets input, waits, or
 * presses a button method found by reflection, and every command except wait is followed by
 * exactly one engine step. The HUD is printed after each command. The loop ends on end of input,
 * on "quit", or when the battle window field is null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: builds the battle, steps the engine stand-in and takes typed commands, printing the
/// HUD after each. Options: --ship N (BattleShip), --sound 0|1, --touch 0|1, --level N.
/// </summary>
public static class Program
{
    public static void Main(string[] _args)
    {
        // Every option defaults to 1.
        var options = new Dictionary<string, int> { { "--ship", 1 }, { "--sound", 1 }, { "--touch", 1 }, { "--level", 1 } };
        // Arguments are read in pairs. A trailing argument with no value is ignored, and an
        // unknown name is stored but never read. A number that does not parse throws before the
        // battle starts.
        for (int i = 0; i + 1 < _args.Length; i += 2)
        {
            options[_args[i]] = int.Parse(_args[i + 1]);
        }
        UnityEngine.Random.seed = 1;
        BattleScene.Build(options["--ship"], options["--sound"], options["--touch"], options["--level"]);
        // This first step runs Start on every new behaviour before the HUD reads any labels.
        Engine.Step();
        Console.WriteLine("Commands: a button (FireOn, FireOff, MissileFire, OpenWuDi, OpenPow, OnBtAddSpeed, ChangeToLookTarget, StartToPlan, Pause, OnContinue ...), wait S, touch X Y, release, tilt X Y Z, key A|B|M [up], slide V, quit");
        PrintHud();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            try
            {
                // Splitting with RemoveEmptyEntries means repeated spaces never produce empty
                // words.
                Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + e.Message);
            }
            if (BattleScene.mWindow == null)
            {
                Console.WriteLine("the battle window is closed: the battle ends");
                return;
            }
            PrintHud();
        }
    }

    private static float F(string _s)
    {
        // The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
        return float.Parse(_s, System.Globalization.CultureInfo.InvariantCulture);
    }

    private static void Command(string[] _words)
    {
        switch (_words[0])
        {
            case "wait":
                // wait returns without the extra step. For example, "wait 1" runs Math.Round(1 /
                // 0.02) = 50 steps.
                Engine.Run(F(_words[1]));
                return;
            case "touch":
                Input.SetTouches(new Vector2(F(_words[1]), F(_words[2])));
                break;
            case "release":
                Input.SetTouches();
                break;
            case "tilt":
                Input.acceleration = new Vector3(F(_words[1]), F(_words[2]), F(_words[3]));
                break;
            case "key":
                // A key press is "down" unless the third word is "up". The name is upper-cased, so
                // "key a" works.
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), _words[1].ToUpper()), _words.Length < 3 || _words[2] != "up");
                break;
            case "slide":
                // The slider value is set directly, and then the window's handler is called, as a
                // drag on the slider would do.
                BattleScene.mWindow.m_speedslider.value = F(_words[1]);
                BattleScene.mWindow.ChangeSpeedValue();
                break;
            default:
                Press(_words[0]);
                break;
        }
        // A single step follows, so a key press set above is seen by GetKeyDown for exactly that
        // step.
        Engine.Step();
    }

    /// <summary>
    /// A screen button: the public method of that name on the battle window, the flight logic or
    /// the pause panel. The bombing button also toggles its panel, as the button does on screen.
    /// </summary>
    private static void Press(string _method)
    {
        // The window is searched first, then the flight logic, then the pause panel. The first one
        // with a public parameterless method of that name handles the press.
        foreach (MonoBehaviour target in new MonoBehaviour[] { BattleScene.mWindow, BattleScene.mMove, BattleScene.mPause })
        {
            MethodInfo m = target.GetType().GetMethod(_method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (m != null)
            {
                m.Invoke(target, null);
                if (_method == "StartToPlan")
                {
                    // Each press of StartToPlan flips the panel, so pressing it twice leaves the
                    // panel as it was.
                    BattleScene.mPlanFinish.SetActive(!BattleScene.mPlanFinish.activeSelf);
                }
                return;
            }
        }
        Console.WriteLine("no such button: " + _method);
    }

    private static void PrintHud()
    {
        UIPlayWindow w = BattleScene.mWindow;
        Move move = BattleScene.mMove;
        FlightOnHit hit = move.m_FlightOnHit;
        Console.WriteLine("t=" + Time.time.ToString("F2") + " speed " + move.m_lbspeed.text + " (slider " + move.m_sliderspeed.value.ToString("F2") + ", boost " + move.m_sliderhot.value.ToString("F2") + ")"
            + " height " + move.m_lbheight.text + (move.m_HeightLabel.activeSelf ? " LOW" : "")
            + " | health " + hit.m_Health.ToString("F0") + "/" + hit.mTotalHealth.ToString("F0") + " " + w.m_Health.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName + (hit.m_dead ? " DEAD" : ""));
        // Only projectiles marked as the player's are counted.
        int shots = Array.FindAll(UnityEngine.Object.FindObjectsOfType<F3DProjectile>(), p => p.mBulletBelong == BulletBelong.Player).Length;
        Console.WriteLine("gun " + Gauge(w.mBallisticSilder) + (w.mBallisticReloadObj.activeSelf ? " RELOAD" : "") + " shots " + shots
            + " | missile " + Gauge(w.mLaserSilder) + (w.m_followBt.activeSelf ? "" : " (none)") + (w.mMissileReloadObj.activeSelf ? " RELOAD" : "")
            + " | laser " + w.mPowSlider.value.ToString("F2") + (w.mPowerButtom.activeSelf ? " READY" : "") + (w.mLaserObj.activeSelf ? " OPEN" : "")
            + " | shield " + (w.m_fishBt.activeSelf ? w.m_fishlable.text : "-") + (w.bWudi ? " ON" : "")
            + " | enemies " + w.m_lbenemy.text + (BattleScene.mPause.gameObject.activeSelf ? " | PAUSED (OnContinue)" : ""));
        Console.WriteLine("player at " + move.m_player.transform.position + " heading " + move.transform.eulerAngles.y.ToString("F1"));
        foreach (GameObject enemy in NewEnemy.m_EnemyList)
        {
            EnemyAi ai = enemy.GetComponent<EnemyAi>();
            // The enemy's private m_health is read by reflection.
            float health = (float)typeof(EnemyAi).GetField("m_health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ai);
            Console.WriteLine("  " + ai.mWeaponManger.name + " " + ai.mCurrentPlaneState + " at " + Vector3.Distance(enemy.transform.position, move.m_player.transform.position).ToString("F0") + " health " + health.ToString("F0"));
        }
    }

    private static string Gauge(UISlider _slider)
    {
        // The colour is taken from the fill's green channel: above 0.99 is white, above 0.5 is
        // yellow, and anything else is red. For example, g = 0.7 gives yellow.
        string colour = _slider.foregroundWidget.color.g > 0.99f ? "white" : _slider.foregroundWidget.color.g > 0.5f ? "yellow" : "red";
        return _slider.value.ToString("F2") + " " + colour;
    }
}
