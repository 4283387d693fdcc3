// Stand-in for NGUI's widgets UIWidget, UILabel, UISprite and UITexture (not the real NGUI): they keep the values the code sets.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }
    public Color color;

    // The colour's alpha, as in NGUI.
    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
    public int fontSize { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
    public float fillAmount { get; set; }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}
