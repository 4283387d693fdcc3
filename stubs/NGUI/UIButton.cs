// Stand-in for NGUI's UIButton, UIInput, UILocalize and UIRoot (not the real NGUI).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mIsEnabled = true;
    string mNormalSprite;

    // Follows the object's collider when it has one, as NGUI does.
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c != null ? c.enabled : mIsEnabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
            {
                c.enabled = value;
            }
            mIsEnabled = value;
        }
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
    public string value { get; set; } = "";
}

public class UILocalize : MonoBehaviour
{
    public string key;

    void Start()
    {
        UILabel label = GetComponent<UILabel>();
        if (!string.IsNullOrEmpty(key) && label != null)
        {
            label.text = Localization.Get(key);
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
}
