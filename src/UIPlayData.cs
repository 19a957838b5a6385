using System.Collections.Generic;

/// <summary>
/// Battle scene data of the level being played.
/// </summary>
public class UIPlayData
{
    /// <summary>
    /// The scene prefab path of the level EnemyData.Level, or null when it has no row.
    /// </summary>
    public static string GetLevelScenePath()
    {
        List<DB_Level> rows = UIShopData.Manager.Query<DB_Level>("SELECT * FROM DB_Level WHERE LevelId = ?", EnemyData.Level);
        return rows.Count > 0 ? rows[0].ScenePath : null;
    }
}
