// Stand-in for the NGUI kit's UITexture: the shown texture as plain state, no drawing.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
