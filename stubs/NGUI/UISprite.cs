// Stand-in for the NGUI kit's UISprite: the sprite name and fill amount as plain state, no drawing.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName;

    private float mFillAmount = 1f;

    /// <summary>
    /// How much of a filled sprite shows, clamped to 0..1 as the kit does.
    /// </summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
