/*
 * Reads pixels from a raw RGBA byte buffer of Width by Height, four bytes per pixel, stored row by
 * row.
 */
using UnityEngine;

namespace ForgeSteamworksNETExample {
    public struct SteamworksImage {
        public uint Width;
        public uint Height;
        public byte[] imageData;

        public Color GetPixel(int x, int y) {
            if ((x < 0) || (x >= Width)) {
                throw new System.ArgumentOutOfRangeException("x", x, "Out of range");
            }

            if ((y < 0) || (y >= Height)) {
                throw new System.ArgumentOutOfRangeException("y", y, "Out of range");
            }

            Color color = new Color();
            // Row-major offset: for x=2, y=1, Width=4, index is (1*4+2)*4 = 24.
            long index = ((y * Width) + x) * 4;
            // Each byte from 0 to 255 scales to a channel from 0 to 1.
            color.r = imageData[index] / 255.0f;
            color.g = imageData[index + 1] / 255.0f;
            color.b = imageData[index + 2] / 255.0f;
            color.a = imageData[index + 3] / 255.0f;
            return color;
        }
    }
}
