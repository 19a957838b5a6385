/// <summary>
/// Mutable record pairing four float stats (Armor, Speed, Damage, Reload) with an int price for
/// each, plus ItemLevel and OpenLevel ints, with no checks.
/// </summary>
public class DB_PlaneItemLevel
{
    public DB_PlaneItemLevel()
    {
    }
    public int PlaneId { get; set; }
    public int ItemLevel { get; set; }
    public float Armor { get; set; }
    public int ArmorPrice { get; set; }
    public float Speed { get; set; }
    public int SpeedPrice { get; set; }
    public float Damage { get; set; }
    public int DamagePrice { get; set; }
    public float Reload { get; set; }
    public int ReloadPrice { get; set; }
    public int OpenLevel { get; set; }
}
