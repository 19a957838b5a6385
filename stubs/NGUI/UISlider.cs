// Stand-in for the NGUI kit's UISlider: the value and foreground widget as plain state, no drawing.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public UIWidget foregroundWidget;

    private float mValue = 1f;

    /// <summary>
    /// The slider's value, clamped to 0..1 as the kit does; setting it updates the foreground.
    /// </summary>
    public float value
    {
        get { return mValue; }
        set
        {
            mValue = Mathf.Clamp01(value);
            ForceUpdate();
        }
    }

    /// <summary>
    /// Shows the value on the foreground: a sprite foreground is filled to the value.
    /// </summary>
    public void ForceUpdate()
    {
        UISprite sprite = foregroundWidget as UISprite;
        if (sprite != null)
        {
            sprite.fillAmount = mValue;
        }
    }
}
