/*
 * Renders text as one UI object per character on a Unity canvas, and builds the bitmap glyph table
 * those objects draw from. Loading runs in stages: font.list names the font, the .xfi data
 * supplies a grid header and per-glyph records, and ProcessNextFonts turns the records into
 * sprites in batches, cutting them from whitened page PNGs into BFH. Each Set*Font entry point
 * first syncs LocalLang.curLang with preLang. It then draws either bitmap Image glyphs looked up
 * in BFH, or, for LangType.TW, Text objects whose string passes through
 * LocalLang.instance.GetFanValue. Glyph objects are children of the message, name, button and
 * replay containers; they are reused by child index and hidden or destroyed by the matching Clear
 * methods. All state is static and shared, and every drawing call overwrites the scratch fields
 * font, font_rt and font_Img.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// There is no instance; every method reads and writes the static fields below.
/// </summary>
public static class UFont
{

    /// <summary>
    /// One glyph of the bitmap font: its record from the .xfi data plus the sprite cut for it.
    /// </summary>
    public class BitmapFontS
    {
        /// <summary>
        /// Sequence number from the record; ProcessNextFonts checks Index+1 against rows*cols to
        /// decide when to move to the next page image.
        /// </summary>
        public int Index;
        /// <summary>
        /// Horizontal advance added to the write position after drawing; a stored width of 0
        /// becomes maxW/2.
        /// </summary>
        public float Width;
        /// <summary>
        /// Pixel height of the glyph; bitmap replay layout also uses it as the line drop on an
        /// automatic wrap.
        /// </summary>
        public float Height;
        /// <summary>
        /// A single UTF-16 character decoded from two bytes; it is also the BFH key.
        /// </summary>
        public string Key;
        public int Page;
        /// <summary>
        /// X and Y are the cell's top-left corner on its page, with Y counted downward from the
        /// image's top edge.
        /// </summary>
        public float X;
        public float Y;
        /// <summary>
        /// Either points into the shared page texture or owns a copied texture, depending on the
        /// glyph height.
        /// </summary>
        public Sprite fontSprite;
    }

    /// <summary>
    /// Keyed by a one-character string. It is replaced by an empty dictionary on each load and by
    /// dispose, so lookups made before ProcessNextFonts fills it simply miss.
    /// </summary>
    public static Dictionary<string, BitmapFontS> BFH = new Dictionary<string, BitmapFontS>();

    //已使用的UI预制件数量
    private const int preMessageBoxNum = 300;
    /// <summary>
    /// Children below these limits are kept hidden rather than destroyed by a non-total clear: 10
    /// for the name box, 300 for the message box, 2000 for replay.
    /// </summary>
    private const int preNameBoxNum = 10;
    private const int preReplayNum = 2000;
    /// <summary>
    /// Working references that each drawing or clearing method overwrites; their values carry no
    /// meaning between calls.
    /// </summary>
    private static GameObject fontNode;
    private static GameObject fontNodeTW;
    private static GameObject font;
    private static Image font_Img;
    private static RectTransform font_rt;
    /// <summary>
    /// Count of pooled message glyphs, capped at preMessageBoxNum. A child is reused only when its
    /// index is below this count, and ClearAllFont resets it to 0 so the next draws create fresh
    /// children.
    /// </summary>
    private static int messageBoxNum = 0;
    /// <summary>
    /// Same scheme for the name box, capped at preNameBoxNum.
    /// </summary>
    private static int nameBoxNum = 0;
    /// <summary>
    /// Starts at preReplayNum and is raised only while below it, so it stays at 2000. Replay
    /// indices below that reuse existing children, and higher indices get new instances.
    /// </summary>
    private static int replayNum = preReplayNum;

    /// <summary>
    /// Glyph box size in pixels, set on load to the smaller of OVal.data.system.FontSize and the
    /// font's cell size. fontHeight is also the line height for char-200 breaks.
    /// </summary>
    public static int fontWidth;
    public static int fontHeight;
    /// <summary>
    /// GetDynamicFontSize measures only while this is 1 and otherwise returns it unchanged.
    /// </summary>
    private static int fontSize = 1;

    public static bool BitmapFontReady = false;//位图字体是否已經加载
    public static string BitmapFontName = string.Empty;//FNT文件字体名称
    public static int BitmapFontSize = 0;//FNT文件字体大小
    /// <summary>
    /// Base name "fontName$size"; page images are loaded as this plus "$", the page number and
    /// ".png".
    /// </summary>
    private static string BitmapPicName = string.Empty;

    //位图字体读取配置参数
    private static byte[] fontdata;
    /// <summary>
    /// Read cursor into fontdata, used by ReadInt, ReadString and Read; it must be 0 before new
    /// data is parsed.
    /// </summary>
    private static int pos;
    /// <summary>
    /// Current page image, already whitened; glyph sprites either point into it or copy from it.
    /// </summary>
    private static Texture2D fontImage;
    /// <summary>
    /// Header from the .xfi data: grid rows and columns per page, cell width and height, and the
    /// total number of glyph records.
    /// </summary>
    private static int rows;
    private static int cols;
    private static int maxW;
    private static int maxH;
    private static int count;
    /// <summary>
    /// Number of glyph records consumed so far, failed ones included; compared with count to detect
    /// completion and to report progress.
    /// </summary>
    public static int nowProcessFontIndex;

    /// <summary>
    /// Page number and pixel cursor of the next glyph cell; reset at each load and at each page
    /// change.
    /// </summary>
    private static int nowPage = 1;
    private static float nowX = 0;
    private static float nowY = 0;

    /// <summary>
    /// Native function resolved from the statically linked player (__Internal); called when
    /// ProcessNextFonts has consumed every record.
    /// </summary>
    [DllImport("__Internal")]    
    private static extern void PelriRoFontLoadingComplete();

    /// <summary>
    /// Per-character entry for dialogue text: index is the character's slot among the current
    /// message box's children, and writePoint advances by the drawn width. The language-change
    /// cleanup runs only at index 0, so a switch seen partway through a message takes effect from
    /// the next call with index 0.
    /// </summary>
    public static void SetMessageBoxFont(string s, OColor c, int index, ref Vector2 writePoint)
    {
        //语言环境发生改变。清理字体缓存
        if (LocalLang.curLang != LocalLang.preLang && index == 0)
        {
            // Existing children may be of the other prefab type, so all of them are destroyed
            // before curLang takes the new value.
            ClearAllFont();
            LocalLang.curLang = LocalLang.preLang;
        }

        // TW draws dynamic Text; NONE, CN and any other value draw bitmap glyphs.
        switch (LocalLang.curLang)
        {
            case LangType.NONE:
                SetBitMapMessageBoxFont(s, c, index, ref writePoint);
                break;
            case LangType.CN:
                SetBitMapMessageBoxFont(s, c, index, ref writePoint);
                break;
            case LangType.TW:
                SetDynamicMessageBoxFont(s, c, index, ref writePoint);
                break;
            default:
                SetBitMapMessageBoxFont(s, c, index, ref writePoint);
                break;
        }
    }

    /// <summary>
    /// Places one bitmap glyph for s at writePoint and advances writePoint.x by the glyph's Width.
    /// A string with no BFH entry draws nothing and leaves writePoint unchanged.
    /// </summary>
    public static void SetBitMapMessageBoxFont(string s, OColor c, int index, ref Vector2 writePoint)
    {
        if (!BFH.ContainsKey(s))
        {
            return;
        }
        BitmapFontS bmpf = BFH[s];

        // Only the message box selected by currentMessage is drawn into.
        fontNode = OVal.canvas.message.doubleMessageBoxes[OVal.canvas.message.currentMessage].messageText;
        // Reuse needs both checks: the counter says the slot was pooled, and childCount shows it
        // still exists after clears. Otherwise a new Font prefab is appended at the end, so with
        // index 5 and only 3 children the glyph becomes child 3.
        if (index < messageBoxNum && index < fontNode.transform.childCount)
        {
            font = fontNode.transform.GetChild(index).gameObject;
        }
        else
        {
            font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Font")) as GameObject;
            font.transform.SetParent(fontNode.transform);
            // The counter stops at preMessageBoxNum, so indices at or above it always instantiate
            // a new object, which ClearMessageBoxFont later destroys.
            if (messageBoxNum < preMessageBoxNum)
            {
                messageBoxNum++;
            }
       
        }

        // Here the effect components are optional; if either is missing, the style switch is
        // skipped.
        TShodow ts = font.GetComponent<TShodow>();
        TOutline to = font.GetComponent<TOutline>();
        if(ts!=null && to!=null)
        {
            // Disabling both first leaves FontStyle values outside 0 to 6 plain. Values 1 to 3
            // enable TShodow and 4 to 6 enable TOutline, each colored with FontEffectColor.
            ts.enabled = false;
            to.enabled = false;

            switch(OVal.data.system.FontStyle)
            {
                case 0:
                    ts.enabled = false;
                    to.enabled = false;
                    break;
                case 1:
                    ts.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = true;
                    to.enabled = false;
                    break;
                      
                case 2:
                    ts.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = true;
                    to.enabled = false;
                    break;
                case 3:
                    ts.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = true;
                    to.enabled = false;
                    break;
                case 4:
                    to.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = false;
                    to.enabled = true;
                    break;
                case 5:
                    to.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = false;
                    to.enabled = true;
                    break;
                case 6:
                    to.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = false;
                    to.enabled = true;
                    break;
            }

        }

        font_Img = font.GetComponent<Image>();
        font_rt = font.GetComponent<RectTransform>();
        font_rt.localScale = new Vector3(1, 1, 1);
        // A reused child without an Image, such as a DynamicText object, triggers a full clear and
        // a retry. Because ClearAllFont sets messageBoxNum to 0, the retry instantiates a Font
        // prefab.
        if (font_Img == null)
        {
            ClearAllFont();
            SetBitMapMessageBoxFont(s, c, index, ref writePoint);
            return;
        }
        font_Img.sprite = bmpf.fontSprite;
        // OColor channels are scaled from 0–255 to 0–1; this works as a tint because page images
        // were turned white by ChangeColorToWhite.
        font_Img.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);

        // A space still takes a slot and advances by its Width, but is made fully transparent.
        if(s.Equals(" "))
        {
            font_Img.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f,0);
        }

        font_rt.localPosition = new Vector3(writePoint.x, writePoint.y, 0);
        // Every glyph box is fontWidth by fontHeight; only the advance differs per glyph.
        font_rt.sizeDelta = new Vector2(fontWidth, fontHeight);
        font.SetActive(true);

        writePoint.x += bmpf.Width;
    }

    /// <summary>
    /// TW counterpart: draws s through a Text object and advances by its preferredWidth instead of
    /// a BFH width, so it needs no loaded bitmap font.
    /// </summary>
    public static void SetDynamicMessageBoxFont(string s, OColor c, int index, ref Vector2 writePoint)
    {
        fontNode = OVal.canvas.message.doubleMessageBoxes[OVal.canvas.message.currentMessage].messageText;
        if (index < messageBoxNum && index < fontNode.transform.childCount)
        {
            font = fontNode.transform.GetChild(index).gameObject;
        }
        else
        {
            font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/DynamicText")) as GameObject;
            font.transform.SetParent(fontNode.transform);
            if (messageBoxNum < preMessageBoxNum)
            {
                messageBoxNum++;
            }
        }

        font_rt = font.GetComponent<RectTransform>();
        font_rt.localScale = new Vector3(1, 1, 1);

        Text text = font.GetComponent<Text>();
        // Same recovery as the bitmap path, for a reused child that has no Text component.
        if (text == null)
        {
            ClearAllFont();
            SetDynamicMessageBoxFont(s, c, index, ref writePoint);
            return;
        }
        // The displayed string goes through GetFanValue, but the space check below tests the
        // original s.
        text.text = LocalLang.instance.GetFanValue(s);
        // Three pixels below the box width; for example, fontWidth 24 gives size 21.
        text.fontSize = fontWidth-3;
        text.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);

        if (s.Equals(" "))
        {
            text.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f, 0);
        }
        font_rt.localPosition = new Vector3(writePoint.x, writePoint.y, 0);
        // Height follows the Text's preferred height rather than fontHeight.
        font_rt.sizeDelta = new Vector2(fontWidth, text.preferredHeight);

        font.SetActive(true);

        writePoint.x += text.preferredWidth;
    }

    /// <summary>
    /// Hides or removes glyph objects under the current message box's text node. Children are
    /// walked from last to first, so DestroyImmediate removals do not shift the indices still to be
    /// visited.
    /// </summary>
    public static void ClearMessageBoxFont(bool isClearAll= false)
    {
        fontNode = OVal.canvas.message.doubleMessageBoxes[OVal.canvas.message.currentMessage].messageText;
        int childCount = fontNode.transform.childCount;

        for (int i = childCount - 1; i >= 0; i--)
        {
            if(isClearAll)
            {
                // DestroyImmediate removes children at once, so childCount is already 0 when
                // ClearAllFont resets the counters and the next draw instantiates.
                UnityEngine.Object.DestroyImmediate(fontNode.transform.GetChild(i).gameObject);
            }
            else
            {
                // Otherwise the first preMessageBoxNum children stay as hidden objects for reuse,
                // and only the surplus is destroyed, at the end of the frame.
                if (i >= preMessageBoxNum)
                {
                    UnityEngine.Object.Destroy(fontNode.transform.GetChild(i).gameObject);
                }
                else
                {
                    fontNode.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            
        }
    }

    /// <summary>
    /// Same clearing as ClearMessageBoxFont, applied to every entry of doubleMessageBoxes rather
    /// than only the current one.
    /// </summary>
    public static void ClearAllMessageBoxFont(bool isClearAll = false)
    {
        for (int j = 0; j < OVal.canvas.message.doubleMessageBoxes.Length; j++)
        {
            fontNode = OVal.canvas.message.doubleMessageBoxes[j].messageText;
            int childCount = fontNode.transform.childCount;

            for (int i = childCount - 1; i >= 0; i--)
            {
                if (isClearAll)
                {
                    UnityEngine.Object.DestroyImmediate(fontNode.transform.GetChild(i).gameObject);
                }
                else
                {
                    if (i >= preMessageBoxNum)
                    {
                        UnityEngine.Object.Destroy(fontNode.transform.GetChild(i).gameObject);
                    }
                    else
                    {
                        fontNode.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws a whole name into the name box, resetting nameWriteX and leaving it at the total
    /// width. A null or empty name draws nothing and leaves both nameWriteX and the existing glyphs
    /// untouched.
    /// </summary>
    public static void SetNameBoxFont(string s, OColor c, ref float nameWriteX)
    {
        //语言环境发生改变。清理字体缓存
        if (LocalLang.curLang != LocalLang.preLang)
        {
            ClearAllFont();
            LocalLang.curLang = LocalLang.preLang;
        }

        if (!string.IsNullOrEmpty(s))
        {
            switch(LocalLang.curLang)
            {
                case LangType.NONE:
                    SetBitMapNameBoxFont(s, c, ref nameWriteX);
                    break;
                case LangType.CN:
                    SetBitMapNameBoxFont(s, c, ref nameWriteX);
                    break;
                case LangType.TW:
                    SetDynamicNameBoxFont(s, c, ref nameWriteX);
                    break;
                default:
                    SetBitMapNameBoxFont(s, c, ref nameWriteX);
                    break;
            }
        }

    }

    /// <summary>
    /// Slots are chosen by character position i, so a space or a missing glyph leaves its slot
    /// unused while the write position still moves for spaces.
    /// </summary>
    public static void SetBitMapNameBoxFont(string s, OColor c, ref float nameWriteX)
    {
        nameWriteX = 0;
        BitmapFontS bmpf = null;
        for (int i = 0; i < s.Length; i++)
        {
            char ch = s[i];
            //空格和全角符号单独处理
            if (ch == ' ')
            {
                // A half-width space advances fontWidth/2 (12 for fontWidth 24), and the
                // ideographic space advances a full fontWidth; neither creates an object.
                nameWriteX += fontWidth / 2f;
                continue;
            }
            else if (ch == '　')
            {
                nameWriteX += fontWidth;
                continue;
            }

            // Characters with no BFH entry are skipped with no advance.
            if (!BFH.ContainsKey(ch.ToString()))
            {
                continue;
            }  
            bmpf = BFH[ch.ToString()];         

            fontNode = OVal.canvas.message.doubleMessageBoxes[OVal.canvas.message.currentMessage].nameTxt;

            // Name slots follow the same pooling rule as the message box, with the cap
            // preNameBoxNum.
            if (i < nameBoxNum && i < fontNode.transform.childCount)
            {
                font = fontNode.transform.GetChild(i).gameObject;
            }
            else
            {
                font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Font")) as GameObject;
                font.transform.SetParent(fontNode.transform);
                if (nameBoxNum < preNameBoxNum)
                {
                    nameBoxNum++;
                }

            }

            // Unlike the message box path, these components are used without a null check, so the
            // Font prefab must carry both.
            TShodow ts = font.GetComponent<TShodow>();
            TOutline to = font.GetComponent<TOutline>();

            ts.enabled = false;
            to.enabled = false;

            switch (OVal.data.system.FontStyle)
            {
                case 0:
                    ts.enabled = false;
                    to.enabled = false;
                    break;
                case 1:
                    ts.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = true;
                    to.enabled = false;
                    break;
                      
                case 2:
                    ts.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = true;
                    to.enabled = false;
                    break;
                case 3:
                    ts.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = true;
                    to.enabled = false;
                    break;
                case 4:
                    to.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = false;
                    to.enabled = true;
                    break;
                case 5:
                    to.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = false;
                    to.enabled = true;
                    break;
                case 6:
                    to.bottomColor = OVal.data.system.FontEffectColor;
                    ts.enabled = false;
                    to.enabled = true;
                    break;
            }     

            font_Img = font.GetComponent<Image>();
            font_rt = font.GetComponent<RectTransform>();
            font_rt.localScale = new Vector3(1, 1, 1);

            font_Img.sprite = bmpf.fontSprite;
            font_Img.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);
            // Name glyphs sit at y = 0 in the name node; only x moves.
            font_rt.localPosition = new Vector3(nameWriteX, 0, 0);
            font_rt.sizeDelta = new Vector2(fontWidth, fontHeight);
            font.SetActive(true);

            nameWriteX += bmpf.Width;
        }
    }

    /// <summary>
    /// Same layout rules as the bitmap name path, but every non-space character is drawn, since
    /// Text needs no BFH entry.
    /// </summary>
    public static void SetDynamicNameBoxFont(string s, OColor c, ref float nameWriteX)
    {
        nameWriteX = 0;
        for (int i = 0; i < s.Length; i++)
        {
            char ch = s[i];
            //空格和全角符号单独处理
            if (ch == ' ')
            {
                nameWriteX += fontWidth / 2f;
                continue;
            }
            else if (ch == '　')
            {
                nameWriteX += fontWidth;
                continue;
            }

            fontNode = OVal.canvas.message.doubleMessageBoxes[OVal.canvas.message.currentMessage].nameTxt;

            if (i < nameBoxNum && i < fontNode.transform.childCount)
            {
                font = fontNode.transform.GetChild(i).gameObject;
            }
            else
            {
                font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/DynamicText")) as GameObject;
                font.transform.SetParent(fontNode.transform);
                if(nameBoxNum < preNameBoxNum)
                {
                    nameBoxNum++;
                }
                
            }

            Text text = font.GetComponent<Text>();
            // Full fontWidth here, unlike fontWidth-3 in the message box.
            text.fontSize = fontWidth;
            text.text = LocalLang.instance.GetFanValue(ch.ToString());
            font_rt = font.GetComponent<RectTransform>();
            font_rt.localScale = new Vector3(1, 1, 1);

            text.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);
            font_rt.localPosition = new Vector3(nameWriteX, 0, 0);
            font_rt.sizeDelta = new Vector2(fontWidth, text.preferredHeight);
            font.SetActive(true);

            nameWriteX += text.preferredWidth;
        }
    }

    /// <summary>
    /// 清除名字区域的文字残留
    /// </summary>
    public static void ClearNameBoxFont(bool isClearAll = false)
    {
        // Identical to ClearMessageBoxFont except that it works on nameTxt and keeps up to
        // preNameBoxNum children.
        fontNode = OVal.canvas.message.doubleMessageBoxes[OVal.canvas.message.currentMessage].nameTxt;
        int childCount = fontNode.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            if (isClearAll)
            {
                UnityEngine.Object.DestroyImmediate(fontNode.transform.GetChild(i).gameObject);
            }
            else
            {
                if (i >= preNameBoxNum)
                {
                    UnityEngine.Object.Destroy(fontNode.transform.GetChild(i).gameObject);
                }
                else
                {
                    fontNode.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Name-box clearing for every doubleMessageBoxes entry; ClearAllFont calls it with true.
    /// </summary>
    public static void ClearAllNameBoxFont(bool isClearAll = false)
    {
        for (int j = 0; j < OVal.canvas.message.doubleMessageBoxes.Length; j++)
        {
            fontNode = OVal.canvas.message.doubleMessageBoxes[j].nameTxt;
            int childCount = fontNode.transform.childCount;
            for (int i = childCount - 1; i >= 0; i--)
            {
                if (isClearAll)
                {
                    UnityEngine.Object.DestroyImmediate(fontNode.transform.GetChild(i).gameObject);
                }
                else
                {
                    if (i >= preNameBoxNum)
                    {
                        UnityEngine.Object.Destroy(fontNode.transform.GetChild(i).gameObject);
                    }
                    else
                    {
                        fontNode.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 按钮上设置文本内容
    /// </summary>
    public static void SetButtonFont(GameObject btnTextNode, string s, OColor c, int preNum, ref float btnWriteX, ref float btnWriteY)
    {
        //语言环境发生改变。清理字体缓存
        if (LocalLang.curLang != LocalLang.preLang)
        {
            // A language change here clears message and name glyphs, but ClearAllFont does not
            // touch button children.
            ClearAllFont();
            LocalLang.curLang = LocalLang.preLang;
        }

        switch (LocalLang.curLang)
        {
            case LangType.NONE:
                SetBitMapButtonFont(btnTextNode, s, c, preNum, ref btnWriteX, ref btnWriteY);
                break;
            case LangType.CN:
                SetBitMapButtonFont(btnTextNode, s, c, preNum, ref btnWriteX, ref btnWriteY);
                break;
            case LangType.TW:
                SetDynamicButtonFont(btnTextNode, s, c, preNum, ref btnWriteX, ref btnWriteY);
                break;
            default:
                SetBitMapButtonFont(btnTextNode, s, c, preNum, ref btnWriteX, ref btnWriteY);
                break;
        }
    }

    /// <summary>
    /// Draws s into btnTextNode starting at (0, 0), using the first preNum children as pre-made
    /// slots; btnWriteX and btnWriteY end after the last glyph. btnTextNode must have at least
    /// preNum children, because those slots are fetched by index without a check.
    /// </summary>
    public static void SetBitMapButtonFont(GameObject btnTextNode, string s, OColor c, int preNum, ref float btnWriteX, ref float btnWriteY)
    {
        if (!string.IsNullOrEmpty(s))
        {
            // Deactivates the trailing preNum - s.Length slots; for example, preNum 8 with a
            // 5-character string hides children 7, 6 and 5.
            int div = preNum - s.Length;
            if (div > 0)
            {
                for (int i = 0; i < div; i++)
                {
                    font = btnTextNode.transform.GetChild(preNum - i - 1).gameObject;
                    font.SetActive(false);
                }
            }

            // Every child is then hidden, so only glyphs drawn below end up visible.
            int numU = btnTextNode.transform.childCount;
            for (int u = 0; u < numU; u++)
            {
                btnTextNode.transform.GetChild(u).gameObject.SetActive(false);
            }


            btnWriteX = 0;
            btnWriteY = 0;
            //对自动换行进行断词处理
            s = CMessage.MadeStringForBlock(s, 0, 215);
            BitmapFontS bmpf = null;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                //执行换行操作，回车符为：200
                if (ch == 200)
                {
                    // A char code 200 in the processed string starts a new line: x returns to 0
                    // and y drops by fontHeight.
                    btnWriteX = 0;
                    btnWriteY -= fontHeight;
                    continue;
                }
                else
                {
                    try
                    {
                        // The indexer throws for a missing character; the catch logs it and skips
                        // it without an advance, so its slot i stays hidden.
                        bmpf = BFH[ch.ToString()];
                    }
                    catch
                    {
                        OVal.print(string.Format("{0}字体资源丢失", ch.ToString()));
                        continue;
                    }
                }

                fontNode = btnTextNode;
                // Slot i follows the position in the processed string, break markers included.
                // Positions at or past preNum reuse existing extra children or append new Font
                // prefabs.
                if (i < preNum)
                {
                    font = fontNode.transform.GetChild(i).gameObject;
                }
                else
                {
                    if (i >= fontNode.transform.childCount)
                    {
                        font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Font")) as GameObject;
                        font.transform.SetParent(fontNode.transform);
                    }
                    else
                    {
                        font = fontNode.transform.GetChild(i).gameObject;
                    }
                }

                // As in the name box, TShodow and TOutline must exist on every slot used.
                TShodow ts = font.GetComponent<TShodow>();
                TOutline to = font.GetComponent<TOutline>();
                ts.enabled = false;
                to.enabled = false;

                switch (OVal.data.system.FontStyle)
                {
                    case 0:
                        ts.enabled = false;
                        to.enabled = false;
                        break;
                    case 1:
                        ts.bottomColor = OVal.data.system.FontEffectColor;
                        ts.enabled = true;
                        to.enabled = false;
                        break;
                      
                    case 2:
                        ts.bottomColor = OVal.data.system.FontEffectColor;
                        ts.enabled = true;
                        to.enabled = false;
                        break;
                    case 3:
                        ts.bottomColor = OVal.data.system.FontEffectColor;
                        ts.enabled = true;
                        to.enabled = false;
                        break;
                    case 4:
                        to.bottomColor = OVal.data.system.FontEffectColor;
                        ts.enabled = false;
                        to.enabled = true;
                        break;
                    case 5:
                        to.bottomColor = OVal.data.system.FontEffectColor;
                        ts.enabled = false;
                        to.enabled = true;
                        break;
                    case 6:
                        to.bottomColor = OVal.data.system.FontEffectColor;
                        ts.enabled = false;
                        to.enabled = true;
                        break;
                }

                font_Img = font.GetComponent<Image>();
                font_rt = font.GetComponent<RectTransform>();
                font_rt.localScale = new Vector3(1, 1, 1);

                if (bmpf != null)
                {
                    font_Img.sprite = bmpf.fontSprite;
                }
                font_Img.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);
                font_rt.localPosition = new Vector3(btnWriteX, btnWriteY, 0);
                font_rt.sizeDelta = new Vector2(fontWidth, fontHeight);
                font.SetActive(true);

                if (bmpf != null)
                {
                    // The advance uses the glyph Width, while the line height stays fontHeight
                    // rather than the glyph height.
                    btnWriteX += bmpf.Width;
                }
            }

        }
        else
        {
            int numU = btnTextNode.transform.childCount;
            for (int u = 0; u < numU; u++)
            {
                Transform child = btnTextNode.transform.GetChild(u);
                if(child!=null)
                {
                    child.gameObject.SetActive(false);
                }               
            }
        }
    }

    /// <summary>
    /// TW version of button drawing; btnTextNode may also hold bitmap children, which are counted
    /// and skipped.
    /// </summary>
    public static void SetDynamicButtonFont(GameObject btnTextNode, string s, OColor c, int preNum, ref float btnWriteX, ref float btnWriteY)
    {
        if (!string.IsNullOrEmpty(s))
        {
            int div = preNum - s.Length;
            //隐藏剩余未使用字体资源
            if (div > 0)
            {
                for (int i = 0; i < div; i++)
                {
                    font = btnTextNode.transform.GetChild(preNum - i - 1).gameObject;
                    font.SetActive(false);
                }
            }

            int num = btnTextNode.transform.childCount;
            // Children without a Text count as bitmap glyphs. The layout below treats them as
            // coming first and starts the Text slots after them: with 8 children of which 3 lack
            // Text, character 0 goes to child 3, and new DynamicText objects are appended once i
            // reaches 5.
            int intUIFont = 0;
            //隐藏UI字体
            for (int u = 0; u < num; u++)
            {
                font = btnTextNode.transform.GetChild(u).gameObject;
                Text t = font.GetComponent<Text>();
                if (t == null)
                {
                    intUIFont++;
                }
                font.SetActive(false);
            }         

            btnWriteX = 0;
            btnWriteY = 0;
            //对自动换行进行断词处理
            s = CMessage.MadeStringForBlock(s, 0, 215);
            
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                //执行换行操作，回车符为：200
                if (ch == 200)
                {
                    btnWriteX = 0;
                    btnWriteY -= fontHeight;
                    continue;
                }
                

                fontNode = btnTextNode;
                //兼容位图资源
                if (i >= fontNode.transform.childCount - intUIFont)
                {
                    font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/DynamicText")) as GameObject;
                    font.transform.SetParent(fontNode.transform);
                }
                else
                {
                    font = fontNode.transform.GetChild(i + intUIFont).gameObject;
                }

                Text text = font.GetComponent<Text>();
                if (text == null)
                {
                    // A slot without Text stops drawing; the rest of the string stays undrawn and
                    // the write position stays where it was.
                    return;
                }
                text.text = LocalLang.instance.GetFanValue(ch.ToString());
                // Four pixels below fontWidth.
                text.fontSize = fontWidth-4;


                font_rt = font.GetComponent<RectTransform>();
                font_rt.localScale = new Vector3(1, 1, 1);

                text.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);
                font_rt.localPosition = new Vector3(btnWriteX, btnWriteY, 0);
                font_rt.sizeDelta = new Vector2(fontWidth, text.preferredHeight);
                font.SetActive(true);

                btnWriteX += text.preferredWidth;
            }

        }
        else
        {
            int numU = btnTextNode.transform.childCount;
            for (int u = 0; u < numU; u++)
            {
                Transform child = btnTextNode.transform.GetChild(u);
                if (child != null)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Draws one segment of the replay log. index and writePoint are shared across calls, so
    /// successive segments keep filling slots and lines. On a language change it only syncs curLang
    /// and clears no glyphs.
    /// </summary>
    public static void SetReplayFont(string s, OColor c, ref int index, ref Vector2 writePoint)
    {
        //语言环境发生改变。清理字体缓存
        if (LocalLang.curLang != LocalLang.preLang)
        {
            LocalLang.curLang = LocalLang.preLang;
        }

        switch (LocalLang.curLang)
        {
            case LangType.NONE:
                SetBitMapReplayFont(s, c, ref index, ref writePoint);
                break;
            case LangType.CN:
                SetBitMapReplayFont(s, c, ref index, ref writePoint);
                break;
            case LangType.TW:
                SetDynamicReplayFont(s, c, ref index, ref writePoint);
                break;
            default:
                SetBitMapReplayFont(s, c, ref index, ref writePoint);
                break;
        }
    }

    /// <summary>
    /// Child 0 of UCanvas.viewContent holds bitmap glyphs and child 1 dynamic ones; maxWidth is the
    /// content width used for wrapping.
    /// </summary>
    public static void SetBitMapReplayFont(string s, OColor c, ref int index, ref Vector2 writePoint)
    {
        float maxWidth = UCanvas.viewContent.GetComponent<RectTransform>().sizeDelta.x;//获得文字最大区域
        fontNode = UCanvas.viewContent.transform.GetChild(0).gameObject;
        fontNode.SetActive(true);
        // Child 1 is touched only for languages other than NONE.
        if(LocalLang.curLang != LangType.NONE)
        {
            fontNodeTW = UCanvas.viewContent.transform.GetChild(1).gameObject;
            fontNodeTW.SetActive(false);
        }

        if (!string.IsNullOrEmpty(s))
        {
            BitmapFontS bmpf = null;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == 200)
                {
                    writePoint.y -= fontHeight;
                    writePoint.x = 0;
                    continue;
                }
                //空格和全角符号单独处理
                else if (ch == ' ')
                {
                    writePoint.x += fontWidth / 2f;
                    continue;
                }
                else if (ch == '　')
                {
                    writePoint.x += fontWidth;
                    continue;
                }
                else if (!BFH.ContainsKey(ch.ToString()))
                {
                    continue;
                }

                bmpf = BFH[ch.ToString()];
                
                // Indices below replayNum (2000) require that child to exist already; beyond that,
                // each glyph instantiates a new Font prefab.
                if (index < replayNum)
                {
                    font = fontNode.transform.GetChild(index).gameObject;
                }
                else
                {
                    font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Font")) as GameObject;
                    font.transform.parent = fontNode.transform;
                    if (replayNum < preReplayNum)
                    {
                        replayNum++;
                    }
                }

                //换行
                if (writePoint.x + bmpf.Width > maxWidth)//如果宽度不够的话
                {
                    // Wraps when the glyph would overflow: with maxWidth 600, x 580 and Width 24,
                    // 604 > 600, so x becomes 0 and y drops by this glyph's Height. The slot is
                    // taken before the test, so a wrap never skips a slot.
                    writePoint.x = 0;
                    writePoint.y -= bmpf.Height;
                }

                font_Img = font.GetComponent<Image>();
                font_rt = font.GetComponent<RectTransform>();
                font_rt.localScale = new Vector3(1, 1, 1);
                font_Img.sprite = bmpf.fontSprite;
                font_Img.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);
                font_rt.localPosition = new Vector3(writePoint.x, writePoint.y, 0);
                font_rt.sizeDelta = new Vector2(fontWidth, fontHeight);
                font.SetActive(true);

                // index advances only for drawn glyphs; breaks, spaces and unknown characters take
                // no slot.
                index++;
                writePoint.x += bmpf.Width;
            }
        }
    }

    /// <summary>
    /// Dynamic replay drawing into child 1 of viewContent, with the bitmap container in child 0
    /// hidden.
    /// </summary>
    public static void SetDynamicReplayFont(string s, OColor c, ref int index, ref Vector2 writePoint)
    {
        float maxWidth = UCanvas.viewContent.GetComponent<RectTransform>().sizeDelta.x;//获得文字最大区域
        fontNode = UCanvas.viewContent.transform.GetChild(0).gameObject;
        fontNodeTW = UCanvas.viewContent.transform.GetChild(1).gameObject;
        fontNode.SetActive(false);
        fontNodeTW.SetActive(true);

        if (!string.IsNullOrEmpty(s))
        {
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                //执行换行操作，回车符为：200
                if (ch == 200)
                {
                    writePoint.y -= fontHeight;
                    writePoint.x = 0;
                    continue;
                }
                //空格和全角符号单独处理
                else if (ch == ' ')
                {
                    writePoint.x += fontWidth / 2f;
                    continue;
                }
                else if (ch == '　')
                {
                    writePoint.x += fontWidth;
                    continue;
                }                

                // Same rule: indices below 2000 need an existing child under the dynamic
                // container.
                if (index < replayNum)
                {
                    font = fontNodeTW.transform.GetChild(index).gameObject;
                }
                else
                {
                    font = UnityEngine.Object.Instantiate(Resources.Load("Prefab/DynamicText")) as GameObject;
                    font.transform.parent = fontNodeTW.transform;
                    if (replayNum < preReplayNum)
                    {
                        replayNum++;
                    }
                }

                Text text = font.GetComponent<Text>();
                text.fontSize = fontWidth;
                text.text = LocalLang.instance.GetFanValue(ch.ToString());

                //换行
                if (writePoint.x + text.fontSize > maxWidth )//如果宽度不够的话
                {
                    // The wrap test estimates the width as fontSize (that is, fontWidth) rather
                    // than preferredWidth, and a wrap drops by fontHeight.
                    writePoint.x = 0;
                    writePoint.y -= fontHeight;
                }

                font_rt = font.GetComponent<RectTransform>();
                font_rt.localScale = new Vector3(1, 1, 1);
                text.color = new Color(c.R / 255f, c.G / 255f, c.B / 255f);
                font_rt.localPosition = new Vector3(writePoint.x, writePoint.y, 0);
                font_rt.sizeDelta = new Vector2(fontWidth, text.preferredHeight);
                font.SetActive(true);

                index++;
                writePoint.x += text.preferredWidth;

            }
        }
    }

    /// <summary>
    /// Clears whichever replay container matches the current language, syncing curLang first as
    /// SetReplayFont does.
    /// </summary>
    public static void ClearReplayFont(bool isClearAll = false)
    {
        if (LocalLang.curLang != LocalLang.preLang)
        {
            LocalLang.curLang = LocalLang.preLang;
        }

        switch (LocalLang.curLang)
        {
            case LangType.NONE:
                _ClearCnReplayFont(isClearAll);
                break;
            case LangType.CN:
                _ClearCnReplayFont(isClearAll);
                break;
            case LangType.TW:
                _ClearTwReplayFont(isClearAll);
                break;
            default:
                _ClearCnReplayFont(isClearAll);
                break;
        }
    }

    /// <summary>
    /// Keeps the first preReplayNum bitmap replay children hidden for reuse. With isClearAll
    /// everything is removed through Destroy, which acts at the end of the frame, so childCount
    /// does not drop until then.
    /// </summary>
    public static void _ClearCnReplayFont(bool isClearAll = false)
    {
        GameObject item = null;
        for (int i = UCanvas.viewContent.transform.GetChild(0).childCount - 1; i >= 0; i--)
        {
            item = UCanvas.viewContent.transform.GetChild(0).GetChild(i).gameObject;

            if(isClearAll)
            {
                UnityEngine.Object.Destroy(item);
            }
            else
            {
                if (i >= preReplayNum)
                {
                    UnityEngine.Object.Destroy(item);
                }
                else
                {
                    item.SetActive(false);
                }
            }
           
        }
    }

    /// <summary>
    /// Same as _ClearCnReplayFont, for child 1, the dynamic-text container.
    /// </summary>
    public static void _ClearTwReplayFont(bool isClearAll = false)
    {
        GameObject item = null;
        for (int i = UCanvas.viewContent.transform.GetChild(1).childCount - 1; i >= 0; i--)
        {
            item = UCanvas.viewContent.transform.GetChild(1).GetChild(i).gameObject;
            if (isClearAll)
            {
                UnityEngine.Object.Destroy(item);  
            }
            else
            {
                if (i >= preReplayNum)
                {
                    UnityEngine.Object.Destroy(item);
                }
                else
                {
                    item.SetActive(false);
                }
            }   
            
        }
    }

    /// <summary>
    /// Destroys every glyph child of all message text and name nodes at once and zeroes both pool
    /// counters; button and replay containers are left alone.
    /// </summary>
    public static void ClearAllFont()
    {
        ClearMessageBoxFont(true);
        ClearAllMessageBoxFont(true);
        ClearAllNameBoxFont(true);
        messageBoxNum = 0;
        nameBoxNum = 0;
    }

    /// <summary>
    /// 通过外部对象的宽度计算出来适宜的字体大小
    /// </summary>
    public static int GetDynamicFontSize(Text text)
    {
        // Increases text.fontSize one step at a time until the rendered width is within about one
        // pixel below fontWidth, and returns that size, which text keeps. For example, fontWidth
        // 24 with a width of 22.6 gives (int)(-1.4) = -1, which stops the loop. The Text must have
        // content whose width grows with size, because the loop has no other exit.
        int value = 0;
        if (UFont.fontSize != 1)
        {
            return UFont.fontSize;
        }

        while (true)
        {
            text.fontSize += 1;
            value = (int)(text.preferredWidth - UFont.fontWidth);
            if (value >= -1)
            {
                break;
            }
        }

        return text.fontSize;
    }

    /// <summary>
    /// File-based entry that needs font.list in OVal.strFontFilePath. It only starts the load
    /// (header and first page) and leaves the glyphs to ProcessNextFonts.
    /// </summary>
    public static void LoadBitmapFont()
    {
        if (!File.Exists(OVal.strFontFilePath + "font.list"))
        {
            OVal.print(">>>OVal: 位图字体不存在");
            return;
        }

        loadXFIlist();

    }

    private static int ReadInt()
    {
        // Reads four bytes at pos as an Int32 in the platform's byte order, advancing pos by 4.
        return BitConverter.ToInt32(Read(4), 0);
    }

    private static string ReadString()
    {
        // Length-prefixed UTF-8: a 4-byte length, then that many bytes; a length of 5 consumes 9
        // bytes.
        int val = ReadInt();
        return Encoding.UTF8.GetString(Read(val));
    }

    private static byte[] Read(int length)
    {
        byte[] data = new byte[length];
        // Array.Copy throws if fewer than length bytes remain; callers catch this.
        Array.Copy(fontdata, pos, data, 0, length);
        pos += length;
        return data;
    }
    
    /// <summary>
    /// Reads font.list into fontdata, skips a leading int, takes the font name and size, then
    /// replaces fontdata with the matching .xfi file and reads its five-int header. Parsing starts
    /// at pos, so pos must be 0 on entry; dispose and a completed ProcessNextFonts leave it there.
    /// Unlike loadFontlist, this does not set BitmapFontName or BitmapFontSize.
    /// </summary>
    public static void loadXFIlist()
    {
        try
        {
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist1*******************");

            BFH = new Dictionary<string, BitmapFontS>();
            nowPage = 1;
            string fntName;
            int fntSize;
            using (FileStream tmpFs = new FileStream(OVal.strFontFilePath + "font.list", FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                BinaryReader br = new BinaryReader(tmpFs);
                tmpFs.Seek(0, SeekOrigin.Begin);
                // The whole file is read into memory, and parsing then works through the pos
                // cursor.
                fontdata = new byte[tmpFs.Length];
                br.Read(fontdata, 0, fontdata.Length);

                ReadInt(); //获得配置数据
                fntName = ReadString();
                fntSize = ReadInt();
                br.Close();
            }
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist2*******************");

            // Rewinds the cursor because fontdata is about to be replaced by the .xfi bytes.
            pos = 0;
            BitmapPicName = fntName + "$" + fntSize;
            // The file name uses the lower-cased font name: name "ABC" with size 24 opens
            // "abc$24.xfi".
            using (FileStream fs = new FileStream(OVal.strFontFilePath + fntName.ToLower() + "$" + fntSize + ".xfi", FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                BinaryReader br = new BinaryReader(fs);
                fs.Seek(0, SeekOrigin.Begin);
                fontdata = new byte[fs.Length];
                br.Read(fontdata, 0, fontdata.Length);
                br.Close();
            }

            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist3*******************");

            rows = ReadInt();
            cols = ReadInt();
            maxW = ReadInt();
            maxH = ReadInt();
            count = ReadInt();
            // The box size is capped at the cell size: FontSize 28 with maxW 24 gives fontWidth
            // 24, while FontSize 20 gives 20.
            fontWidth = OVal.data.system.FontSize < maxW ? OVal.data.system.FontSize : maxW;
            fontHeight = OVal.data.system.FontSize < maxH ? OVal.data.system.FontSize : maxH;
            OVal.print("rows:" + rows + ",cols:" + cols + ",maxW:" + maxW + ",maxH:" + maxH + ",count:" + count);

            nowX = 0;
            nowY = 0;
            // Page 1 is loaded now; ProcessNextFonts loads later pages as records cross page
            // boundaries.
            fontImage = OBitmap.LoadBitmap("Game/Graphics/Font/" + BitmapPicName + "$" + nowPage + ".png");
            OVal.print("fontImage width =" + fontImage.width + "fontImage hight=" + fontImage.height);
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist4*******************");

            fontImage = ChangeColorToWhite(fontImage);
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist5*******************");

            OVal.unusedTexNum++;
            nowProcessFontIndex = 0;
            // Stays false until ProcessNextFonts reaches count.
            BitmapFontReady = false; 
        }
        catch (Exception e)
        {
            // A failure is only logged; the static state may already be partly updated, for
            // example BFH already emptied.
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist*******************");
            Assets.A.LogUtils.GetInstance().WriteLog(e.Message);
        }
    }

    /// <summary>
    /// Byte-array version of the font.list half of loadXFIlist(). It also publishes the name and
    /// size and rewinds pos, so loadXFIlist(byte[]) must follow before ProcessNextFonts.
    /// </summary>
    public static void loadFontlist(byte[] fontList)
    {
        try
        {
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist1*******************");

            BFH = new Dictionary<string, BitmapFontS>();
            nowPage = 1;

            // The array is used as given, and reading starts at the current pos.
            fontdata = fontList;

            ReadInt();
            string fntName = ReadString();
            BitmapFontName = fntName;
            int fntSize = ReadInt();
            BitmapFontSize = fntSize;

            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist2*******************");

            pos = 0;
            BitmapPicName = fntName + "$" + fntSize;
        }
        catch (Exception e)
        {
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist*******************");
            Assets.A.LogUtils.GetInstance().WriteLog(e.Message);
        }
    }

    /// <summary>
    /// Second half of the byte-array load: parses the .xfi header from xfiList starting at pos,
    /// which loadFontlist left at 0, and loads page 1 using the BitmapPicName set there.
    /// </summary>
    public static void loadXFIlist(byte[] xfiList)
    {
        try
        {
            fontdata = xfiList;

            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist3*******************");

            rows = ReadInt();
            cols = ReadInt();
            maxW = ReadInt();
            maxH = ReadInt();
            count = ReadInt();
            fontWidth = OVal.data.system.FontSize < maxW? OVal.data.system.FontSize : maxW;
            fontHeight = OVal.data.system.FontSize< maxH ? OVal.data.system.FontSize : maxH;
            OVal.print("rows:" + rows + ",cols:" + cols + ",maxW:" + maxW + ",maxH:" + maxH + ",count:" + count);

            nowX = 0;
            nowY = 0;
            fontImage = OBitmap.LoadBitmap("Game/Graphics/Font/" + BitmapPicName + "$" + nowPage + ".png");
            OVal.print("fontImage width =" + fontImage.width + "fontImage hight=" + fontImage.height);
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist4*******************");

            fontImage = ChangeColorToWhite(fontImage);
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist5*******************");

            OVal.unusedTexNum++;
            nowProcessFontIndex = 0;
            BitmapFontReady = false;
        }
        catch (Exception e)
        {
            Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist*******************");
            Assets.A.LogUtils.GetInstance().WriteLog(e.Message);
        }
    }

    /// <summary>
    /// Converts up to readlength glyph records per call, so it is called repeatedly until
    /// nowProcessFontIndex reaches count; for example, 1000 records take four calls at the default
    /// 300. Each record is three ints (Index, Width, Height) followed by a 2-byte UTF-16 key, read
    /// in sequence from pos.
    /// </summary>
    public static void ProcessNextFonts(int readlength=300)
    {
        for (int i = 0, j = nowProcessFontIndex; j < count && i < readlength; j++)
        {
            string key = string.Empty;
            i++;
            // A record is counted before it is parsed, so one that throws still counts and loading
            // can complete.
            nowProcessFontIndex++;
            try
            {
                BitmapFontS bmpf = new BitmapFontS();
                bmpf.Index = ReadInt();
                bmpf.Width = ReadInt();
                bmpf.Height = ReadInt();
                bmpf.Key = Encoding.Unicode.GetString(Read(2));
                key = bmpf.Key;
                bmpf.Page = nowPage;
                // Cells run left to right across cols columns: with cols 16 and maxW 32, after the
                // cell at X 480 nowX reaches 512 and moves to the next row, maxH lower.
                bmpf.X = nowX;
                bmpf.Y = nowY;           
                nowX += maxW;
                // A zero width becomes half a cell; this runs after nowX has advanced, so the grid
                // position is unaffected.
                if (bmpf.Width == 0)
                {
                    bmpf.Width = maxW / 2f;
                }
                if (nowX >= cols * maxW)
                {
                    nowX = 0;
                    nowY += maxH;
                }

                // Glyphs taller than the configured font size get their own texture holding a
                // pixel copy of their cell; the others get a sprite pointing into the shared page
                // texture.
                if(bmpf.Height > OVal.data.system.FontSize)
                {
                    Texture2D tex = new Texture2D((int)bmpf.Width, (int)bmpf.Height, TextureFormat.ARGB32, false);
                    // Rows are flipped because Unity texture y starts at the bottom: with page
                    // height 512, Y 0 and Height 32, the copy reads from y 480.
                    tex.SetPixels(fontImage.GetPixels((int)bmpf.X, (int)(fontImage.height - bmpf.Y - bmpf.Height), (int)bmpf.Width, (int)bmpf.Height));
                    tex.wrapMode = TextureWrapMode.Clamp;
                    tex.filterMode = FilterMode.Bilinear;
                    tex.Apply();

                    bmpf.fontSprite = Sprite.Create(tex, new Rect(0, 0, bmpf.Width, bmpf.Height), new Vector2(0.5f, 0.5f));
                }
                else
                {
                    bmpf.fontSprite = Sprite.Create(fontImage, new Rect((int)bmpf.X, (int)((fontImage.height - bmpf.Y) - bmpf.Height), (int)bmpf.Width, (int)bmpf.Height), new Vector2(0.5f, 0.5f));
                }
                                                                                                                                               
                // TryAdd keeps the first glyph for a repeated key.
                BFH.TryAdd(bmpf.Key, bmpf);
                //读取新的大图
                if ((bmpf.Index + 1) % (rows * cols) == 0)
                {
                    // After every rows*cols records the page is full: with 16 by 16, Index 255
                    // triggers loading page 2, whitened, and the cell cursor restarts at the
                    // top-left.
                    nowY = 0;
                    nowX = 0;
                    nowPage++;
                    fontImage = OBitmap.LoadBitmap("Game/Graphics/Font/" + BitmapPicName + "$" + nowPage + ".png");
                    fontImage = ChangeColorToWhite(fontImage);
                    OVal.unusedTexNum++;
                }

            }
            catch(Exception err)
            { 
                // A failed record is logged and skipped; pos keeps whatever the partial read
                // consumed.
                OVal.print(">>>Error: 加载位图字体文件失败，nowX：" + nowX + "，nowY：" + nowY + "，nowPage：" + nowPage);
                OVal.print(">>>Error: now：" + key + " 加载失败"+err.Message);
                continue;
            }
            
        }

        Assets.A.LogUtils.GetInstance().WriteLog("================o(╯□╰)o==================读完了");

        // Completion rewinds pos and sets BitmapFontReady before calling the native function; if
        // that call fails, for example when the function is not present, the failure is only
        // logged.
        if (nowProcessFontIndex == count)
        {
            OVal.print(">>>OVal: 加载位图字体文件完成");
            pos = 0;
            BitmapFontReady = true;
            try
            {
                PelriRoFontLoadingComplete();
            }
            catch
            {
                OVal.print("加载字体完成但部分字体存在异常");
            }
            
        }
    }

    /// <summary>
    /// Load progress from 0 to 1; before a header is read, count is 0 and the float division gives
    /// NaN.
    /// </summary>
    public static float GetReadProcessCount()
    {
        return (float)nowProcessFontIndex / count;
    }

    /// <summary>
    /// Sets RGB to white for every pixel with any alpha and keeps the alpha: (0.2, 0.3, 0.4, 0.5)
    /// becomes (1, 1, 1, 0.5). The texture is changed in place and returned, and it must be
    /// readable for GetPixels.
    /// </summary>
    private static Texture2D ChangeColorToWhite(Texture2D t)
    {
        Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist6*******************");

        Color[] colors = t.GetPixels(0, 0, t.width, t.height);
        for (int i = 0; i < colors.Length; i++)
        {
            if (colors[i].a > 0)
            {
                colors[i].r = 1;
                colors[i].g = 1;
                colors[i].b = 1;
            }
        }
        t.SetPixels(0, 0, t.width, t.height, colors);
        Assets.A.LogUtils.GetInstance().WriteLog("****************loadXFIlist7*******************");

        t.Apply();

        return t;
    }

    /// <summary>
    /// Drops the parsed data and the glyph table and zeroes the glyph box size; page, grid and
    /// progress fields stay until the next load resets them.
    /// </summary>
    public static void dispose()
    {
        fontdata = null;
        BitmapFontReady = false;
        BitmapPicName = string.Empty;
        fontWidth = 0;
        fontHeight = 0;

        pos = 0;
        BFH = new Dictionary<string, BitmapFontS>();
    }

}
