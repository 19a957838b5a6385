using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's battle scene, stepped by the engine stand-in, and leaves the first pause
/// panel with its continue button; the random seed is fixed after the scene pick, whose draws
/// depend on the last battle's scene.
/// </summary>
public static class Battle
{
    public static UIPlayWindow Start(int _ship = 1, int _sound = 1, int _level = 1)
    {
        BattleScene.Build(_ship, _sound, 1, _level);
        Engine.Step();
        UnityEngine.Random.seed = 1;
        BattleScene.mPause.OnContinue();
        return BattleScene.mWindow;
    }

    /// <summary>
    /// Runs the host (example/) on the typed commands; what it printed.
    /// </summary>
    public static string Host(string _commands)
    {
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        var printed = new StringWriter();
        Console.SetIn(new StringReader(_commands));
        Console.SetOut(printed);
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        return printed.ToString();
    }

    /// <summary>
    /// What the host printed after the first _command typed, up to the next command.
    /// </summary>
    public static string After(string _printed, string _command)
    {
        string after = _printed.Substring(_printed.IndexOf("> " + _command + Environment.NewLine) + _command.Length + 2);
        int next = after.IndexOf("> ");
        return next < 0 ? after : after.Substring(0, next);
    }
}
