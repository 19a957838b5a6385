/// <summary>
/// Plain mutable record holding an audio entry's id, type, name and path.
/// </summary>
public class DB_Audio
{
    public DB_Audio()
    {
    }
    public int ID { get; set; }
    public int Type { get; set; }
    public string AudioName { get; set; }
    public string Path { get; set; }

}
