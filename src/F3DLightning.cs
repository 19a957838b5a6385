/// <summary>
/// The lightning gun: a beam that hits along its ray once per mCoolingTime.
/// </summary>
public class F3DLightning : F3DBeam
{
}
