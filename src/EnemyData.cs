using System.Collections.Generic;

/// <summary>
/// The level being played and its enemy waves.
/// </summary>
public class EnemyData
{
    /// <summary>
    /// The level being played, set before the battle starts.
    /// </summary>
    public static int Level = 1;

    /// <summary>
    /// The wave settings of _level (its DB_DayRefresh row with Day = _level), or null when none.
    /// </summary>
    public static DB_DayRefresh GetDayRefresh(int _level)
    {
        List<DB_DayRefresh> rows = UIShopData.Manager.Query<DB_DayRefresh>("SELECT * FROM DB_DayRefresh WHERE Day = ?", _level);
        return rows.Count > 0 ? rows[0] : null;
    }
}
