using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's battle scene, stepped by the engine stand-in, with a fixed random seed.
/// </summary>
public static class Battle
{
    public static UIPlayWindow Start(int _ship = 1, int _sound = 1, int _level = 1)
    {
        Random.seed = 7;
        BattleScene.Build(_ship, _sound, 1, _level);
        Engine.Step();
        return BattleScene.mWindow;
    }
}
