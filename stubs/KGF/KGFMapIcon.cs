// Stand-in for the KGF map kit's KGFMapIcon: only the icon's visual, made on first call.
using UnityEngine;

public class KGFMapIcon : MonoBehaviour
{
    private GameObject mRepresentation;

    /// <summary>
    /// The icon's visual on the map: a child object with a Renderer and its own Material.
    /// </summary>
    public GameObject GetRepresentation()
    {
        if (mRepresentation == null)
        {
            mRepresentation = new GameObject(name + "_representation");
            mRepresentation.transform.parent = transform;
            Renderer renderer = mRepresentation.AddComponent<Renderer>();
            renderer.material = new Material();
        }
        return mRepresentation;
    }
}
