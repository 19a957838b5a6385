/// <summary>
/// Mutable record of per-level values, holding ten separately named float properties, Plane1
/// through Plane10, instead of an array.
/// </summary>
public class DB_Level
{
    public DB_Level()
    {
    }
    public int Id { get; set; }
    public int LevelId { get; set; }
    public int LevelIndex { get; set; }
    public int Finish { get; set; }
    public int BossFlag { get; set; }
    public int RewardMoney { get; set; }
    public int ReplayMoney { get; set; }
    public string ScenePath { get; set; }
    /// <summary>
    /// There is no indexer, so each of the ten values can be reached only by its property name.
    /// </summary>
    public float Plane1 { get; set; }
    public float Plane2 { get; set; }
    public float Plane3 { get; set; }
    public float Plane4 { get; set; }
    public float Plane5 { get; set; }
    public float Plane6 { get; set; }
    public float Plane7 { get; set; }
    public float Plane8 { get; set; }
    public float Plane9 { get; set; }
    public float Plane10 { get; set; }
}
