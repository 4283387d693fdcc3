// Stand-in for the Unity engine's Texture and Texture2D (not the real engine): sizes and the image bytes, no pixels.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Keeps the bytes; a PNG header gives the size.
        public bool LoadImage(byte[] data)
        {
            this.data = data;
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return data != null && data.Length > 0;
        }

        public byte[] EncodeToPNG()
        {
            return data;
        }
    }
}
