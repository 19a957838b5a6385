/// <summary>
/// The flame thrower: a beam that hits along its ray once per mCoolingTime.
/// </summary>
public class F3DFlameThrower : F3DBeam
{
}
