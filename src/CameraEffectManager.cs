using UnityEngine;

// The camera effects. The stand-in has no renderer: the blur shows as the colour mask, and the
// shader effects are only logged.
public class CameraEffectManager
{
    public static CameraEffectManager Singleton;

    private UISprite m_colorMask;

    public CameraEffectManager()
    {
        Singleton = this;
    }

    // The mask shows only while the game area is blurred.
    public void SetColorMask(UISprite mask)
    {
        m_colorMask = mask;
        m_colorMask.gameObject.SetActive(false);
    }

    public void BlurGameArea(bool blur, bool immediately, bool useColorMask)
    {
        if (m_colorMask != null)
        {
            m_colorMask.gameObject.SetActive(blur && useColorMask);
        }
    }

    // An effect at an off-screen point (10000, 10000) only warms the shader up.
    public void AddShpereEffect(int x, int y)
    {
        Debug.Log("Sphere effect at " + x + "," + y);
    }

    public void AddShockWavesEffect(int x, int y)
    {
        Debug.Log("Shock waves effect at " + x + "," + y);
    }
}
