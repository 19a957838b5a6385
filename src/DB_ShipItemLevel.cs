/// <summary>
/// Same stat-and-price layout as DB_PlaneItemLevel, but keyed by ShipId and without OpenLevel; it
/// only holds data.
/// </summary>
public class DB_ShipItemLevel
{
    public DB_ShipItemLevel()
    {
    }
    public int ShipId { get; set; }
    public int ItemLevel { get; set; }
    public float Armor { get; set; }
    public int ArmorPrice { get; set; }
    public float Speed { get; set; }
    public int SpeedPrice { get; set; }
    public float Damage { get; set; }
    public int DamagePrice { get; set; }
    public float Reload { get; set; }
    public int ReloadPrice { get; set; }

}
