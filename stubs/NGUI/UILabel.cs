// Stand-in for the NGUI kit's UILabel: the text as plain state, no drawing.
public class UILabel : UIWidget
{
    public string text = "";
}
