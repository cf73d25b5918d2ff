using System;
using UnityEngine;

public static class ImageHelper
{
    public static Texture2D CreateTextureFromBuffer(byte[] buffer)
    {
        Texture2D tex = new Texture2D(0, 0);
        return tex.LoadImage(buffer) ? tex : null;
    }

    //fully transparent pixels take the colour of an opaque neighbour, so filtering shows no dark fringe
    public static void EraseBlackEdge(Texture2D tex)
    {
        int w = tex.width, h = tex.height;
        Color32[] src = tex.GetPixels32();
        Color32[] dst = (Color32[])src.Clone();
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                int i = y * w + x;
                if (src[i].a != 0)
                    continue;
                int n = x > 0 && src[i - 1].a != 0 ? i - 1
                    : x < w - 1 && src[i + 1].a != 0 ? i + 1
                    : y > 0 && src[i - w].a != 0 ? i - w
                    : y < h - 1 && src[i + w].a != 0 ? i + w : -1;
                if (n < 0)
                    continue;
                dst[i] = src[n];
                dst[i].a = 0;
            }
        }
        tex.SetPixels32(dst);
        tex.Apply();
    }
}
