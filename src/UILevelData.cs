using System.Collections.Generic;

/// <summary>
/// Per-level values.
/// </summary>
public class UILevelData
{
    /// <summary>
    /// The enemy bonus of _level, its LevelIndex (health and damage multiply by it); 1 when it has no row.
    /// </summary>
    public static float GetLevelAddition(int _level)
    {
        List<DB_Level> rows = UIShopData.Manager.Query<DB_Level>("SELECT * FROM DB_Level WHERE LevelId = ?", _level);
        return rows.Count > 0 ? rows[0].LevelIndex : 1f;
    }
}
