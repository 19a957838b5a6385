/// <summary>
/// Effect kinds; each value equals the weapon id of DB_WeaponsType, so F3DPool casts the id
/// straight to this type.
/// </summary>
public enum F3DFXType
{
    Gun01 = 1,
    Gun02 = 2,
    Sniper03 = 3,
    Shotgun04 = 4,
    Projectile05 = 5,
    Beam06 = 6,
    Rocket07 = 7,
    Laser08 = 8,
    Laser09 = 9,
    Lightning10 = 10,
    Flame11 = 11,
    Missile12 = 12,
}
