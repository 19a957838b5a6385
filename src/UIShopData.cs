using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;

/// <summary>
/// Plane rows and the battle plane's upgrade multipliers; also holds the SimpleSQLManager that every
/// data class shares.
/// </summary>
public class UIShopData
{
    private static SimpleSQLManager mManager;

    /// <summary>
    /// The scene's one SimpleSQLManager, looked up on the object of that name and kept; looked up
    /// again once the kept one is gone.
    /// </summary>
    public static SimpleSQLManager Manager
    {
        get
        {
            if (mManager == null)
            {
                mManager = GameObject.Find("SimpleSQLManager").GetComponent<SimpleSQLManager>();
            }
            return mManager;
        }
    }

    public static DB_Plane GetPlaneById(int _id)
    {
        List<DB_Plane> rows = Manager.Query<DB_Plane>("SELECT * FROM DB_Plane WHERE PlaneId = ?", _id);
        return rows.Count > 0 ? rows[0] : null;
    }

    /// <summary>
    /// The battle plane's multiplier for _item (1 Armor, 2 Speed, 3 Damage, 4 Reload) at its saved
    /// ship upgrade level; 1 when there is no row.
    /// </summary>
    public static float GetShipItemValueF(int _item)
    {
        int shipId = PlayerPrefs.GetInt("BattleShip");
        List<DB_ShipItemLevel> rows = Manager.Query<DB_ShipItemLevel>(
            "SELECT * FROM DB_ShipItemLevel WHERE ShipId = ? AND ItemLevel = ?",
            shipId, GetItemLevel("ShipItemLevel", shipId, _item));
        if (rows.Count == 0)
        {
            return 1f;
        }
        DB_ShipItemLevel row = rows[0];
        return PickItem(_item, row.Armor, row.Speed, row.Damage, row.Reload);
    }

    /// <summary>
    /// The battle plane's multiplier for _item (1 Armor, 2 Speed, 3 Damage, 4 Reload) at its saved
    /// plane upgrade level; 1 when there is no row.
    /// </summary>
    public static float GetPlaneItemValueF(int _item)
    {
        int planeId = PlayerPrefs.GetInt("BattleShip");
        List<DB_PlaneItemLevel> rows = Manager.Query<DB_PlaneItemLevel>(
            "SELECT * FROM DB_PlaneItemLevel WHERE PlaneId = ? AND ItemLevel = ?",
            planeId, GetItemLevel("PlaneItemLevel", planeId, _item));
        if (rows.Count == 0)
        {
            return 1f;
        }
        DB_PlaneItemLevel row = rows[0];
        return PickItem(_item, row.Armor, row.Speed, row.Damage, row.Reload);
    }

    /// <summary>
    /// The saved upgrade level, under the key kind_planeId_item (e.g. "ShipItemLevel_1_3"); level 1 when never saved.
    /// </summary>
    private static int GetItemLevel(string _kind, int _planeId, int _item)
    {
        return PlayerPrefs.GetInt(_kind + "_" + _planeId + "_" + _item, 1);
    }

    private static float PickItem(int _item, float _armor, float _speed, float _damage, float _reload)
    {
        switch (_item)
        {
            case 1:
                return _armor;
            case 2:
                return _speed;
            case 3:
                return _damage;
            case 4:
                return _reload;
            default:
                return 1f;
        }
    }
}
