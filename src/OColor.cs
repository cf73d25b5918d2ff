/*
 * Holds an RGBA colour as four integer channels, normally 0–255. Instances are built from
 * components or from a comma-separated string, and can be turned into a packed ARGB int, a hex
 * string or a Unity Color.
 */
using UnityEngine;

/*
 be careful of OColor rgb order. Try to find <Color.FromArgb>
 */
public class OColor
{
    public int R;
    public int G;
    public int B;
    public int A;

    public OColor(int r, int g, int b, int a)
    {
        R = r; G = g; B = b; A = a;
    }

    public OColor(int r, int g, int b)
    {
        R = r; G = g; B = b; A = 255;
    }

    public OColor(string s)
    {
        // Three parts give an opaque colour, four take alpha from the last part, and any other
        // count gives opaque black; "255,128,0" becomes (255,128,0,255). A non-numeric part makes
        // int.Parse throw FormatException.
        string[] strs = s.Split(new char[] { ',' });

        if (strs.Length == 3)
        {
            R = int.Parse(strs[0]);
            G = int.Parse(strs[1]);
            B = int.Parse(strs[2]);
            A = 255;
        }
        else if (strs.Length == 4)
        {
            R = int.Parse(strs[0]);
            G = int.Parse(strs[1]);
            B = int.Parse(strs[2]);
            A = int.Parse(strs[3]);
        }
        else
        {
            R = 0;
            G = 0;
            B = 0;
            A = 255;
        }
    }

    public int GetColor()
    {
        // Packs as 0xAARRGGBB; System.Drawing.Color.FromArgb throws ArgumentException for any
        // channel outside 0–255.
        return System.Drawing.Color.FromArgb(A, R, G, B).ToArgb();
    }

    public string GetHtmlColor()
    {
        // Each channel is formatted as eight hex digits and the last two kept, so 10 becomes "0a";
        // the output is in R, G, B, A order, so (255,128,0,255) gives "ff8000ff".
        return this.R.ToString("x8").Substring(6)
            + this.G.ToString("x8").Substring(6)
            + this.B.ToString("x8").Substring(6)
            + this.A.ToString("x8").Substring(6);
    }

    //获取Unity的颜色类型
    public UnityEngine.Color GetUnityColor()
    {
        return new UnityEngine.Color((R / 255.0f), (G / 255.0f), (B / 255.0f), (A / 255.0f));
    }
}
