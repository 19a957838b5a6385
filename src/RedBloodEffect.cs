using UnityEngine;

/// <summary>
/// Marks the red screen effect object; it has no behaviour of its own.
/// </summary>
public class RedBloodEffect : MonoBehaviour
{
}
