public class DB_WeaponsType
{
    public DB_WeaponsType()
    {
    }
    /// <summary>
    /// One weapon row: Id is also the effect type; the paths are the muzzle and projectile prefabs.
    /// </summary>
    public int Id { get; set; }
    public string MuzzlePath { get; set; }
    public string ProjectilePath { get; set; }
    public float MoveSpeed { get; set; }
}
