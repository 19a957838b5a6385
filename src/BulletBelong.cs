/// <summary>
/// The side a bullet or a target belongs to. Friend and Player fight Enemy.
/// </summary>
public enum BulletBelong
{
    Friend,
    Enemy,
    Player,
}
