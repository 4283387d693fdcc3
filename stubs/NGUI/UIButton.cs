// Stand-in for NGUI's UIButton, UIInput, UILocalize and UIRoot (not the real NGUI).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mIsEnabled = true;
    string mNormalSprite;

    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }

    // Also shown on the button's own sprite.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(value))
            {
                sprite.spriteName = value;
            }
        }
    }

    // The click message (Engine.Click sends it).
    void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public class UIInput : MonoBehaviour
{
    public string value { get; set; }
}

public class UILocalize : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight, minimumHeight, maximumHeight;
}
