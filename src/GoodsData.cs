using System.Collections.Generic;

/// <summary>
/// Weapon rows.
/// </summary>
public class GoodsData
{
    /// <summary>
    /// The weapon with that id, or null when there is none (a plane's weapon id 0).
    /// </summary>
    public static DB_WeaponsType GetWeaponsTypeByIndex(int _id)
    {
        List<DB_WeaponsType> rows = UIShopData.Manager.Query<DB_WeaponsType>("SELECT * FROM DB_WeaponsType WHERE Id = ?", _id);
        return rows.Count > 0 ? rows[0] : null;
    }
}
