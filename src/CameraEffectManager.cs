// The camera effects. The stand-in has no renderer: the blur shows as the colour mask, and the
// shader effects do nothing.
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
        m_colorMask.gameObject.SetActive(blur && useColorMask);
    }

    public void AddShpereEffect(int x, int y)
    {
    }

    public void AddShockWavesEffect(int x, int y)
    {
    }
}
