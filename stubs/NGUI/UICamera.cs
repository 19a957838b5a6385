// Stand-in for the NGUI kit's UICamera: only the static camera that draws the user interface.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Camera mainCamera;
}
