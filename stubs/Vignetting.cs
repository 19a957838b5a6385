// Stand-in for the image-effects package's Vignetting: a camera effect; only its enabled flag is used.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
}
