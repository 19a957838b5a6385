public class DB_Plane
{
    public DB_Plane()
    {
    }
    /// <summary>
    /// One plane row: its model, flight and gun stats, and the weapon ids it carries (0 for none).
    /// </summary>
    public int PlaneId { get; set; }
    public string PlaneName { get; set; }
    public string GameAssetPath { get; set; }
    public float Armor { get; set; }
    public float Speed { get; set; }
    public float MaxSpeed { get; set; }
    public float Damage { get; set; }
    public float Reload { get; set; }
    public int MaxHeight { get; set; }
    public float MaxSpeedTime { get; set; }
    public int MaxBullet { get; set; }
    public float RotationSpeed { get; set; }
    public float ShootSpeed { get; set; }
    public int ProtectionCcoverNum { get; set; }
    public int MissileMaxNum { get; set; }
    public int BallisticsId { get; set; }
    public int LaserId { get; set; }
    public int MissileId { get; set; }
}
