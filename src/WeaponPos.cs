using UnityEngine;

/// <summary>
/// The weapon mounts of a plane model: children named "Weapon" + weapon id (e.g. "Weapon1",
/// "Weapon12"). A weapon without a mount fires from the plane itself.
/// </summary>
public class WeaponPos : MonoBehaviour
{
    /// <summary>
    /// Shows the mount of this weapon.
    /// </summary>
    public void ChangeType(DB_WeaponsType _type)
    {
        Transform mount = FindMount(_type);
        if (mount != null)
        {
            mount.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The transform this weapon fires from.
    /// </summary>
    public Transform GetTranByType(DB_WeaponsType _type)
    {
        Transform mount = FindMount(_type);
        if (mount != null)
        {
            return mount;
        }
        return transform;
    }

    private Transform FindMount(DB_WeaponsType _type)
    {
        return transform.FindChild("Weapon" + _type.Id.ToString());
    }
}
