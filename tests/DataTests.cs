using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void D1_RowsLoadFromTheDatabaseAndDriveShopLevelAndScene()
    {
        Battle.Start();
        Assert.Equal("Plane01", UIShopData.GetPlaneById(1).PlaneName);
        Assert.Equal(1f, UIShopData.GetShipItemValueF(4));
        PlayerPrefs.SetInt("ShipItemLevel_1_4", 2);
        PlayerPrefs.SetInt("PlaneItemLevel_1_3", 3);
        Assert.Equal(1.1f, UIShopData.GetShipItemValueF(4), 3);
        Assert.Equal(1.2f, UIShopData.GetPlaneItemValueF(3), 3);
        Assert.Equal(2f, UILevelData.GetLevelAddition(2));
        EnemyData.Level = 2;
        Assert.Equal("Scene/Level02", UIPlayData.GetLevelScenePath());
        Assert.Equal("21,27", EnemyData.GetDayRefresh(2).RefreshRule);
        Assert.Equal("Prefab/Weapons/Missile12", GoodsData.GetWeaponsTypeByIndex(12).ProjectilePath);
        Assert.Null(GoodsData.GetWeaponsTypeByIndex(0));
        GameObject speaker = new GameObject();
        AudioManager.Instance.PlayEffects(speaker, "jb");
        Assert.Equal("jb", speaker.GetComponent<AudioSource>().clip.name);
    }
}
