/*
 * Starts a battle and checks that each listed row type comes back non-empty from a SELECT * on the
 * table with the same name, queried through UIShopData.Manager. It then spot-checks lookups for a
 * plane, a ship item value before and after a saved level, a level's scene path and weapon types.
 */
using System.Collections;
using SimpleSQL;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void EveryRowClassLoadsFromTheDatabaseAndDrivesShopSceneAndWeapons()
    {
        Battle.Start();
        foreach (System.Type row in new[] { typeof(DB_Audio), typeof(DB_DayRefresh), typeof(DB_Level), typeof(DB_Plane), typeof(DB_PlaneItemLevel), typeof(DB_ShipItemLevel), typeof(DB_WeaponsType) })
        {
            // Query is generic, so reflection binds it to each row type in turn.
            object rows = typeof(SimpleSQLManager).GetMethod("Query").MakeGenericMethod(row).Invoke(UIShopData.Manager, new object[] { "SELECT * FROM " + row.Name, new object[0] });
            Assert.NotEmpty((IList)rows);
        }
        Assert.Equal("Plane01", UIShopData.GetPlaneById(1).PlaneName);
        Assert.Equal(1f, UIShopData.GetShipItemValueF(4));
        PlayerPrefs.SetInt("ShipItemLevel_1_4", 2);
        Assert.Equal(1.1f, UIShopData.GetShipItemValueF(4), 3);
        EnemyData.Level = 2;
        Assert.Equal("Scene/Level02", UIPlayData.GetLevelScenePath());
        Assert.Equal("Prefab/Weapons/Missile12", GoodsData.GetWeaponsTypeByIndex(12).ProjectilePath);
        Assert.Null(GoodsData.GetWeaponsTypeByIndex(0));
    }
}
