// Stand-in for NGUI's widgets UIWidget, UILabel, UISprite and UITexture (not the real NGUI): they keep the values the code sets.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    Color mColor = Color.white;

    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    // The colour's alpha, as in NGUI.
    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
    public int fontSize { get; set; } = 16;
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
    public float fillAmount { get; set; } = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}
