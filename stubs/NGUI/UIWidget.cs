// Stand-in for the NGUI kit's UIWidget: colour, alpha and size as plain state, no drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    /// <summary>
    /// The widget's alpha, kept in color.a as the kit does.
    /// </summary>
    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }

    public void SetDimensions(int _width, int _height)
    {
        width = _width;
        height = _height;
    }
}
