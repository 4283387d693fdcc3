// Stand-in for the Unity engine's Texture and Texture2D (not the real engine): the width from the image bytes, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
        }

        // A PNG header gives the width.
        public void LoadImage(byte[] data)
        {
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            }
        }
    }
}
