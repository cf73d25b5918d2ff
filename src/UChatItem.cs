/*
 * Renders one chat row in a Unity UI list: from a DChatItem and the chat view's size it shows a
 * text bubble, a picture or a voice clip, with an optional avatar and name, and aligns the row
 * left, centered or right. Init is the entry point and runs a fixed sequence: frame, head size,
 * fonts, avatar, content, name truncation, then positioning. The order matters because later steps
 * measure layout that earlier steps set, and they check whether the avatar is active. Most sizes
 * come from small lookup helpers that switch at view widths 300 and 400. Clicks open a full-screen
 * picture viewer, toggle voice playback, or pass a touch-up to the game logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;


public class UChatItem : MonoBehaviour
{
    private Text msgText;
    private Image msgImg;
    private Text nameText;
    private Image headImg;
    private Image headBg;
    private Image frameImg;
    private Image voiceBg;
    private Image voiceImg;
    private GameObject right;
    private HorizontalLayoutGroup horizontal;
    private VerticalLayoutGroup vertical;
    private VerticalLayoutGroup msgVertical;
    private HorizontalLayoutGroup nameLayout;
    /// <summary>
    /// Null until Init runs; OnClickBgBtn returns early while it is null, so clicks on an
    /// uninitialised row do nothing.
    /// </summary>
    private DChatItem itemData = null;
    /// <summary>
    /// Full-screen picture viewer spawned by a click on a picture row; it is non-null only while
    /// open and is destroyed by OnClickShowImageBtn or OnDestroy.
    /// </summary>
    private GameObject showImage = null;
    /// <summary>
    /// Voice toggle state: set after a click starts playback and cleared when a second click stops
    /// it.
    /// </summary>
    public bool isClicked = false;
    /// <summary>
    /// Avatar side length cached by Init from GetHeadSize; the width helpers subtract it twice, so
    /// it must be set before they run.
    /// </summary>
    private int headWidth;
    /// <summary>
    /// Fixed 6-pixel inset added on one side of the bubble, name and voice paddings, and subtracted
    /// again in the line-width calculations.
    /// </summary>
    private int frameside = 6;
    /// <summary>
    /// Caches every child component by hierarchy path, so the prefab must contain exactly these
    /// paths. The text is cleared so a fresh row shows nothing until Init fills it.
    /// </summary>
    void Awake()
    {
        frameImg = transform.Find("Right/ChatMsgBg").GetComponent<Image>();
        voiceBg = transform.Find("Right/VoiceBg").GetComponent<Image>();
        msgText = transform.Find("Right/ChatMsgBg/ChatMsgText").GetComponent<Text>();
        msgImg = transform.Find("Right/ChatMsgBg/ChatMsgImg").GetComponent<Image>();
        voiceImg = transform.Find("Right/VoiceBg/VoiceImg").GetComponent<Image>();
        nameText = transform.Find("Right/NameLayout/Name").GetComponent<Text>();
        
        headImg = transform.Find("HeadBg/Head").GetComponent<Image>();
        headBg  = transform.Find("HeadBg").GetComponent<Image>();

        right = transform.Find("Right").gameObject;
        nameLayout = transform.Find("Right/NameLayout").GetComponent<HorizontalLayoutGroup>();

        horizontal = GetComponent<HorizontalLayoutGroup>();
        vertical = right.GetComponent<VerticalLayoutGroup>();
        msgVertical = frameImg.gameObject.GetComponent<VerticalLayoutGroup>();

        msgText.text = string.Empty;


        // The row's own Button routes every click to OnClickBgBtn; the inner images need no
        // handlers of their own.
        Button button = transform.GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            this.OnClickBgBtn();
        });
    }

    /// <summary>
    /// Handles a click on the row according to the item type: picture (2), voice (3), or anything
    /// else.
    /// </summary>
    private void OnClickBgBtn()
    {
        if (itemData == null)
        {
            return;
        }
        // Clicks are ignored while the chat view reports it cannot move or is scrolling, so a drag
        // gesture is not treated as a tap.
        if (!OVal.canvas.chat.IsCanMove())
        {
            return;
        }
        if (OVal.canvas.chat.isMoving)
        {
            return;
        }

        int type = itemData.GetItemType();
        if (type == 2)
        {
            // The path is rebuilt from the item content and the bitmap reloaded at full size,
            // instead of reusing the downscaled texture shown in the bubble.
            string showpath = GetPicPath(itemData.GetContent());
            Texture2D texture = OBitmap.LoadBitmap(showpath);

            // A new viewer is instantiated from Resources on each click and parented to the UI
            // root so it covers the screen, centered with unit scale.
            showImage = Instantiate(Resources.Load("Prefab/ShowImage")) as GameObject;
            showImage.transform.SetParent(UCanvas.UIRoot.transform);
            showImage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            showImage.transform.localScale = Vector3.one;

            Image img = showImage.transform.Find("Image").GetComponent<Image>();

            img.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            img.SetNativeSize();

            // Fits the picture inside the game view, keeping its aspect ratio: width is clamped
            // first, then height. For example, a 2000x1000 image with a 1000 width limit becomes
            // 1000x500, and height is only clamped if 500 still exceeds the height limit.
            float width = texture.width;
            float height = texture.height;

            if (width > OVal.iosToUnityGameWidth)
            {
                height = height / width * OVal.iosToUnityGameWidth;
                width = OVal.iosToUnityGameWidth;
            }
            if (height > OVal.iosToUnityGameHeight)
            {
                width = width / height * OVal.iosToUnityGameHeight;
                height = OVal.iosToUnityGameHeight;
            }
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

            // Both the dark overlay and the picture itself close the viewer, so a tap anywhere
            // dismisses it.
            Button button = showImage.GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                this.OnClickShowImageBtn();
            });

            img.gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.OnClickShowImageBtn();
            });
        }
        else if (type == 3)
        {
            // A second click on a clicked voice row stops playback and clears the flag.
            if (isClicked)
            {
                //在播放 点击设置为停止播放
                bool isPlaying = true;
                if (isPlaying)
                {
                    //停止播放
                    OAudio.StopVoice();
                    isClicked = false;
                }
                else
                {
                    //开始播放
                    OAudio.PlayVoice(itemData.GetContent(), 100);

                    OVal.canvas.chat.ResetItem();
                    isClicked = true;
                }
            }
            else
            {
                //开始播放
                OAudio.PlayVoice(itemData.GetContent(), 100);

                OVal.canvas.chat.ResetItem();
                isClicked = true;
            }
        }
        else
        {
            // For other types the click is fed to one immediate logic and canvas update as a
            // touch-up. The flag is cleared afterwards so the touch-up does not carry into later
            // frames.
            OInput.OnTouchUp = true;
            if (OVal.logic != null)
            {
                OVal.logic.Update();
                if (OVal.canvas != null)
                    OVal.canvas.Update();
            }
            OInput.OnTouchUp = false;
        }

    }

    /// <summary>
    /// Destroys the open viewer and forgets it, so a later picture click starts from a clean state.
    /// </summary>
    private void OnClickShowImageBtn()
    {
        if (showImage != null)
        {
            Destroy(showImage);
            showImage = null;
        }
    }

    /// <summary>
    /// Fills the row from data and lays it out for the view size in chatData; Fresh calls it again
    /// with stored data after the view size changes.
    /// </summary>
    public void Init(DChatItem data, DChatData chatData)
    {
        itemData = data;

        // The avatar is hidden first and only re-shown by SetHead when a head texture loads. Every
        // later width helper reads this active state.
        headBg.gameObject.SetActive(false);
        nameText.gameObject.SetActive(true);

        nameText.text = data.GetName();
        string frame = data.GetFramePic();
        // A framed bubble is built only for text items (type 1). Voice items build their own frame
        // in SetContent, and an empty frame name removes the bubble frame and its padding.
        if (frame != null && frame != string.Empty)
        {
            if (data.GetItemType() == 1)
            {
                frameImg.enabled = true;
                // Sprites on these images are owned by this row: the old sprite's texture is
                // destroyed before each replacement so reloads do not accumulate textures.
                if (frameImg.sprite != null)
                    Destroy(frameImg.sprite.texture);
                frameImg.sprite = GetFramePic(frame,chatData.GetWidth());
                frameImg.type = Image.Type.Tiled;
                frameImg.fillCenter = true;
            }
        }
        else
        {
            SetNoMsgFrame();
        }

        // headWidth must be set before SetHead and before SetContent, because line widths subtract
        // it.
        headWidth = GetHeadSize(chatData.GetWidth());
        SetFontSize(data.GetPos(),chatData.GetWidth());
        SetHead(data.GetHead(), headWidth);
        // Content is set before SetNameText and SetPos because both measure the resulting layout.
        SetContent(data.GetItemType(), data.GetContent(), chatData.GetWidth(),chatData.GetHeight());
        SetNameText(chatData.GetWidth());
        SetPos(data.GetPos(), headWidth, chatData.GetWidth());
    }

    /// <summary>
    /// Truncates the name with "..." until the name layout fits in the view width minus the
    /// frameside inset.
    /// </summary>
    public void SetNameText(int w)
    {
        int maxwidth = GetViewWidth(w) - frameside;
        // Forces a layout rebuild so the preferred width reflects the text just assigned; without
        // it the measurement would come from the previous frame.
        Canvas.ForceUpdateCanvases();
        int tempw = (int)LayoutUtility.GetPreferredWidth(nameLayout.GetComponent<RectTransform>());
        if (tempw > maxwidth)
        {
            nameText.text = nameText.text + "...";
            Canvas.ForceUpdateCanvases();
            tempw = (int)LayoutUtility.GetPreferredWidth(nameLayout.GetComponent<RectTransform>());

            while (tempw > maxwidth)
            {
                // Removes the character just before the trailing "..." on each pass. For example
                // "abcdef..." becomes "abcde...", then "abcd...", until the measured width fits.
                nameText.text = nameText.text.Remove(nameText.text.Length - 4, 1);
                Canvas.ForceUpdateCanvases();
                tempw = (int)LayoutUtility.GetPreferredWidth(nameLayout.GetComponent<RectTransform>());

            }
        }
    }

    /// <summary>
    /// Centered rows (pos 2) use the smaller mid font and spacing; left and right rows use the
    /// content sizes.
    /// </summary>
    public void SetFontSize(int pos,int w)
    {
        if (pos == 2)
        {
            msgText.fontSize = GetMidFontSize(w);
            msgText.lineSpacing = GetMidLineSpaceSize(w);
        }
        else
        {
            msgText.fontSize = GetContentSize(w);
            msgText.lineSpacing = GetLineSpaceSize(w);
        }

        nameText.fontSize = GetNameSize(w);
    }

    /// <summary>
    /// Widest text line for a side bubble: view width minus the avatar on both sides, four frame
    /// insets, frameside and two left paddings. For w=360 with an avatar: 360 - 96 - 32 - 6 - 32 =
    /// 194.
    /// </summary>
    public int GetMaxLineWidth(int w)
    {
        int maxline = 0;
        int framesidew = GetFramesideSize(w);
        int left = GetLeftSize(w);
        if (headBg.gameObject.activeSelf)
        {
            maxline = w - 2 * headWidth - 2 * framesidew - 2 * framesidew - frameside - 2 * left;
        }
        else
        {
            maxline = w - 2 * framesidew - 2 * framesidew - frameside - 2 * left;
        }
        return maxline;
    }

    /// <summary>
    /// Picture width cap. The formula is reduced for narrow views, halved for medium views, and
    /// fixed at 200 from 400 up. For w=360 with an avatar: (360 - 96 - 32) / 2 = 116; for w=250
    /// without an avatar: 250 - 20 - 6 = 224.
    /// </summary>
    public int GetPicMaxLineWidth(int w)
    {
        int maxline = 0;
        int framesidew = GetFramesideSize(w);
        int left = GetLeftSize(w);
        if (headBg.gameObject.activeSelf)
        {
            maxline = w - 2 * headWidth - 2 * framesidew - 2 * framesidew;
        }
        else
        {
            maxline = w - 2 * framesidew - 2 * framesidew;
        }
        if (w < 300)
        {
            return maxline - frameside;
        }
        else if (w < 400)
        {
            return maxline / 2;
        }
        else
        {
            return 200;
        }
    }

    /// <summary>
    /// Line width for centered rows; it subtracts the avatar width whether or not an avatar is
    /// shown. For w=360 and headWidth 48: 360 - 96 - 32 - 24 = 208.
    /// </summary>
    public int GetMidLineWidth(int w)
    {
        int maxline = 0;
        int framesidew = GetFramesideSize(w);
        int left = GetMidLeftSize(w);
        maxline = w - 2 * headWidth - 2 * framesidew - 2 * framesidew - 2 * left;

        return maxline;
    }

    /// <summary>
    /// Same as GetMaxLineWidth but without the frameside and left padding terms; SetNameText uses
    /// it as the name's width budget.
    /// </summary>
    public int GetViewWidth(int w)
    {
        int maxline = 0;
        int framesidew = GetFramesideSize(w);
        int left = GetLeftSize(w);
        if (headBg.gameObject.activeSelf)
        {
            maxline = w - 2 * headWidth - 2 * framesidew - 2 * framesidew;
        }
        else
        {
            maxline = w - 2 * framesidew - 2 * framesidew;
        }
        return maxline;
    }

    public void Fresh(DChatData chatData)
    {
        Init(itemData, chatData);
    }

    /// <summary>
    /// Removes the bubble frame by disabling its image and zeroing its padding, so content sits
    /// flush and top-centered.
    /// </summary>
    public void SetNoMsgFrame()
    {
        msgVertical.childAlignment = TextAnchor.UpperCenter;
        msgVertical.padding.left = 0;
        msgVertical.padding.right = 0;
        msgVertical.padding.top = 0;
        msgVertical.padding.bottom = 0;
        frameImg.enabled = false;
    }

    /// <summary>
    /// Loads the avatar, shrinks it to fit a size x size box keeping its aspect ratio, and puts a
    /// solid white size x size square behind it. A blank head name leaves the avatar hidden.
    /// </summary>
    public void SetHead(string head, int size )
    {
        if (head != null && head.Trim() != string.Empty)
        {
            string itempath = GetHeadPath(head);
            Texture2D faceTex = OBitmap.LoadBitmap(itempath);
            int th = faceTex.height;
            int tw = faceTex.width;
            bool isScale = false;

            // Width is clamped first, then height. For size 48 and a 96x64 face: th = 64*48/96 =
            // 32 and tw = 48, and since 32 <= 48 the face becomes 48x32.
            if (faceTex.width > size)
            {
                th = faceTex.height * size / faceTex.width;
                tw = size;
                isScale = true;
            }

            if (th > size)
            {
                th = size;
                tw = faceTex.width * size / faceTex.height;
                isScale = true;
            }


            if (isScale)
            {
                faceTex = ScaleTexture(faceTex, tw, th, true);
            }

            if (faceTex != null)
            {
                headBg.gameObject.SetActive(true);
                // The white backing square always has the full box size, so avatars of any aspect
                // ratio keep the same footprint.
                Texture2D headTex = new Texture2D(size, size, TextureFormat.RGBA32, false);

                Color[] rings = new Color[size * size];

                for (int i = 0; i < rings.Length; i++)
                {
                    rings[i] = Color.white;
                }

                headTex.SetPixels(rings);
                headTex.Apply();
                if (headBg.sprite != null)
                    Destroy(headBg.sprite.texture);
                headBg.sprite = Sprite.Create(headTex, new Rect(0f, 0f, headTex.width, headTex.height), new Vector2(0.5f, 0.5f));

                if (headImg.sprite != null)
                    Destroy(headImg.sprite.texture);
                headImg.sprite = Sprite.Create(faceTex, new Rect(0f, 0f, faceTex.width, faceTex.height), new Vector2(0.5f, 0.5f));

                // The avatar rect takes the scaled texture's pixel size, so a non-square face is
                // centered on the square rather than stretched.
                headImg.GetComponent<RectTransform>().sizeDelta = new Vector2(faceTex.width, faceTex.height);
            }

        }
    }

    /// <summary>
    /// Avatar side length by view width. This helper and the size helpers below all break at widths
    /// under 300, under 400, and 400 or more.
    /// </summary>
    public int GetHeadSize(int width)
    {
        if (width < 300)
        {
            return 32;
        }
        else if (width < 400)
        {
            return 48;
        }
        else
        {
            return 64;
        }
    }

    public int GetNameSize(int width)
    {
        if (width < 300)
        {
            return 12;
        }
        else if (width < 400)
        {
            return 16;
        }
        else
        {
            return 18;
        }
    }


    public int GetFramesideSize(int width)
    {
        if (width < 300)
        {
            return 5;
        }
        else if (width < 400)
        {
            return 8;
        }
        else
        {
            return 10;
        }
    }

    public int GetContentSize(int width)
    {
        if (width < 300)
        {
            return 16;
        }
        else if (width < 400)
        {
            return 20;
        }
        else
        {
            return 24;
        }
    }

    /// <summary>
    /// Line spacing is a multiplier that adds a fixed pixel gap over the font size. For w=360 the
    /// font is 20, so the result is 1 + 6/20 = 1.3.
    /// </summary>
    public float GetLineSpaceSize(int width)
    {
        int fontsize = GetContentSize(width);
        if (width < 300)
        {
            return 1 + 4.0f / fontsize;
        }
        else if (width < 400)
        {
            return 1 + 6.0f / fontsize;
        }
        else
        {
            return 1 + 8.0f / fontsize;
        }
    }

    /// <summary>
    /// Horizontal bubble padding; medium and wide views share 16.
    /// </summary>
    public int GetLeftSize(int width)
    {
        if (width < 300)
        {
            return 10;
        }
        else if (width < 400)
        {
            return 16;
        }
        else
        {
            return 16;
        }
    }

    public int GetUpSize(int width)
    {
        if (width < 300)
        {
            return 8;
        }
        else if (width < 400)
        {
            return 12;
        }
        else
        {
            return 16;
        }
    }

    public int GetMidFontSize(int width)
    {
        if (width < 300)
        {
            return 12;
        }
        else if (width < 400)
        {
            return 16;
        }
        else
        {
            return 18;
        }
    }

    /// <summary>
    /// The same scheme with the mid font. For w=250 the result is 1 + 2/12 ≈ 1.17.
    /// </summary>
    public float GetMidLineSpaceSize(int width)
    {
        int fontsize = GetMidFontSize(width);
        if (width < 300)
        {
            return 1 + 2.0f / fontsize;
        }
        else if (width < 400)
        {
            return 1 + 4.0f / fontsize;
        }
        else
        {
            return 1 + 6.0f / fontsize;
        }
    }

    public int GetMidUpSize(int width)
    {
        if (width < 300)
        {
            return 4;
        }
        else if (width < 400)
        {
            return 6;
        }
        else
        {
            return 8;
        }
    }

    public int GetMidLeftSize(int width)
    {
        if (width < 300)
        {
            return 8;
        }
        else if (width < 400)
        {
            return 12;
        }
        else
        {
            return 16;
        }
    }

    public DChatItem GetItemData()
    {
        return itemData;
    }

    /// <summary>
    /// Resamples source to the target size on the CPU with bilinear sampling at normalized
    /// coordinates. The flag only sets the result's filter mode to Point when false; sampling stays
    /// bilinear.
    /// </summary>
    public Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight, bool Bilinear = true)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);

        Color[] rpixels = new Color[result.height * result.width];

        Color newColor = Color.white;
        for (int i = 0; i < targetHeight; i++)
        {
            for (int j = 0; j < targetWidth; j++)
            {
                // j/targetWidth and i/targetHeight map each target pixel back into the 0..1 range
                // of the source. The row-major index i*targetWidth+j matches the layout SetPixels
                // expects.
                newColor = source.GetPixelBilinear((float)j / targetWidth, (float)i / targetHeight);

                rpixels[i * targetWidth + j] = newColor;
            }
        }
        result.SetPixels(rpixels);

        result.wrapMode = TextureWrapMode.Clamp;
        if (!Bilinear)
        {
            result.filterMode = FilterMode.Point;
        }

        result.Apply();
        return result;
    }

    /// <summary>
    /// Nearest-pixel resample: each target pixel copies the source pixel at its integer-scaled
    /// position. For example, 64 to 32 wide gives incX = 2, so target column 5 reads source column
    /// 10.
    /// </summary>
    public Texture2D PointScale(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);

        Color[] rpixels = new Color[result.height * result.width];

        Color newColor = Color.white;

        float incX = ((float)source.width / targetWidth);
        float incY = ((float)source.height / targetHeight);
        for (int i = 0; i < targetHeight; i++)
        {
            for (int j = 0; j < targetWidth; j++)
            {
                newColor = source.GetPixel((int)(j * incX), (int)(i * incY));
                rpixels[i * targetWidth + j] = newColor;
            }
        }
        result.SetPixels(rpixels);

        result.wrapMode = TextureWrapMode.Clamp;
        result.filterMode = FilterMode.Bilinear;
        result.Apply();
        return result;
    }
    /// <summary>
    /// Shows the part of the row that matches the item type: text (1), picture (2) or voice (3);
    /// any other type shows raw text without wrapping or frame.
    /// </summary>
    public void SetContent(int type, string content, int width,int height)
    {
        // Every optional part is hidden first so only the current type's parts remain visible when
        // a row is reused.
        msgImg.gameObject.SetActive(false);
        voiceBg.gameObject.SetActive(false);
        frameImg.gameObject.SetActive(false);

 
        int left = GetLeftSize(width);
        int up = GetUpSize(width);
        switch (type)
        {
            case 1:

                this.tag = "ChatMsg";
                msgVertical.padding.top = up;
                msgVertical.padding.bottom = up;

                frameImg.gameObject.SetActive(true);
                msgText.gameObject.SetActive(true);

                // Centered rows wrap to GetMidLineWidth; side rows wrap to GetMaxLineWidth.
                int maxline = 0;
                if (itemData.GetPos() == 2)
                {
                    maxline = GetMidLineWidth(width);
                }
                else
                {
                    maxline = GetMaxLineWidth(width);
                }
                SetNewMsg(content, maxline);

                break;
            case 2:       //在此进行图片缩放
                this.tag = "ChatMsg";
                // The frame object stays active but its image is disabled, keeping the layout
                // container while drawing no bubble around the picture.
                frameImg.gameObject.SetActive(true);
                msgText.gameObject.SetActive(false);
                frameImg.enabled = false;
                msgImg.gameObject.SetActive(true);

                msgVertical.padding.top = 0;
                msgVertical.padding.bottom = 0;


                string picpath = GetPicPath(content);
                Texture2D picTex = OBitmap.LoadBitmap(picpath);
                // A load that yields a zero-width texture is replaced by a 1x1 texture so the
                // scaling and Sprite.Create below still work.
                if (picTex.width == 0)
                {
                    picTex = new Texture2D(1, 1);
                }
                // Width is capped first, then height is capped to the view height minus two name
                // font sizes. For w=360 with an avatar the cap is 116, so a 300x200 picture
                // becomes 116x77; 77 is under 500 - 32 = 468 for a 500-high view, so no second
                // scale happens.
                int picMaxWidth = GetPicMaxLineWidth(width);
                if (picTex.width > picMaxWidth)
                {
                    int th = picTex.height * picMaxWidth / picTex.width;
                    picTex = ScaleTexture(picTex, picMaxWidth, th, true);
                }
                if (picTex.height > height - 2 * GetNameSize(width))
                {
                    int tw = height - 2 * GetNameSize(width);
                    picMaxWidth = tw * picTex.width / picTex.height;
                    picTex = ScaleTexture(picTex, picMaxWidth, tw, true);
                }


                if (picTex != null)
                {
                    if (msgImg.sprite != null)
                        Destroy(msgImg.sprite.texture);
                    msgImg.sprite = Sprite.Create(picTex, new Rect(0f, 0f, picTex.width, picTex.height), new Vector2(.5f, .5f));
                    //set content size
                    msgImg.GetComponent<RectTransform>().sizeDelta = new Vector2(picTex.width, picTex.height);

                }
                break;
            case 3:
                this.tag = "ChatMsg";

                // Voice rows reuse the item's frame picture as a tiled bubble behind the voice
                // icon.
                voiceBg.gameObject.SetActive(true);
                if (voiceBg.sprite != null)
                    Destroy(voiceBg.sprite.texture);
                voiceBg.sprite = GetFramePic(itemData.GetFramePic(), width);
                voiceBg.type = Image.Type.Tiled;
                voiceBg.fillCenter = true;

                HorizontalLayoutGroup voiceLayout = voiceBg.GetComponent<HorizontalLayoutGroup>();
                voiceImg.sprite = GetVoicePic(width);
                voiceImg.SetNativeSize();

                int leftw = GetLeftSize(width);
                int upw = GetUpSize(width);
                // The free space from GetVoiceLen goes on the side away from the avatar. Left rows
                // (pos 1) pad right and right rows (pos 3) pad left, so longer clips give wider
                // bubbles.
                int maxvoice = GetVoiceLen(voiceImg.preferredWidth, width, leftw);
                voiceLayout.padding.top = upw;
                voiceLayout.padding.bottom = upw;
                if (itemData.GetPos() == 1)
                {
                    voiceLayout.padding.left = leftw + frameside;
                    voiceLayout.padding.right = maxvoice;
                }
                else if (itemData.GetPos() == 3)
                {
                    voiceLayout.padding.left = maxvoice;
                    voiceLayout.padding.right = leftw + frameside;
                }

                break;
            default:
                msgText.gameObject.SetActive(true);
                msgText.text = content;
                break;
        }
    }

    /// <summary>
    /// Bubble padding that grows with clip length from GetSize. Cells = 2 + (size-1)/10, capped at
    /// 7, times the content font size, minus the icon width, plus the padding. For size 25 at w=360
    /// with a 20-wide icon and padding 16: cells = 4, so 20*4 - 20 + 16 = 76. Sizes of 61 or more
    /// hit the cap.
    /// </summary>
    public int GetVoiceLen(float bgw, int w,int voicepad)
    {
        int tms = itemData.GetSize();
        int cellSize = 2 + (tms - 1) / 10;
        if (cellSize > 7)
        {
            cellSize = 7;
        }
        int contentSize = GetContentSize(w);

        int maxVoice = (int)(contentSize * cellSize - bgw + voicepad);

        return maxVoice;
    }

    /// <summary>
    /// Converts chat markup, strips color tags, inserts line breaks by measuring text width, then
    /// reapplies colors through CMessage.MadeChatColor.
    /// </summary>
    private void SetNewMsg(String content, int w)
    {
        var unparsedmsg = "";
        // Literal backslash-n sequences in the content become real line breaks before markup
        // conversion.
        content = content.Replace("\\n", "\n");
        content = CMessage.MadeChatString(content, 0, 0);

        // Each match is stored in order in colorarray and removed from the text. The array is
        // handed back to MadeChatColor after wrapping, so wrapping measures only visible
        // characters.
        Regex rex = new Regex("[[0-9]+[,][0-9]+[,][0-9]+]");
        MatchCollection Results = rex.Matches(content);

        var count = 0;
        var colorarray = new string[Results.Count];
        foreach (Match m in Results)
        {
            colorarray[count++] = m.Value;
            content = content.Replace(m.Value, "");
        }
        System.Collections.Generic.List<string> okmsglist = new System.Collections.Generic.List<string>();

        // Splits the text into tokens: runs of ASCII letters and digits stay whole so words and
        // numbers are never broken, and every other character is its own token.
        var engstr = "";
        for (var i = 0; i < content.Length; i++)
        {
            // Characters with code 202 are their own tokens; below they go into the output without
            // being measured.
            if (content[i] == 202)//字符间隔符
            {
                okmsglist.Add(content[i].ToString());
            }
            else if ((content[i] >= '0' && content[i] <= '9')
                  || (content[i] >= 'A' && content[i] <= 'Z')
                  || (content[i] >= 'a' && content[i] <= 'z'))
            {
                engstr += content[i].ToString();
            }
            else if (engstr != "")
            {
                okmsglist.Add(engstr);
                engstr = "";
                okmsglist.Add(content[i].ToString());
            }
            else
            {
                okmsglist.Add(content[i].ToString());
            }

        }
        if (engstr != "")
        {
            okmsglist.Add(engstr);
            engstr = "";
        }



        // msgText is used as a scratch measure of the current line. Each token is appended, and
        // when the preferred width passes w, a newline is inserted before that token and the line
        // restarts with it.
        msgText.text = "";
        for (var i = 0; i < okmsglist.Count; i++)
        {
            if (okmsglist[i][0] == 202)
            {
                unparsedmsg += okmsglist[i];
            }
            else
            {
                msgText.text += okmsglist[i];

                if (msgText.preferredWidth > w)
                {
                    unparsedmsg += "\n";
                    unparsedmsg += okmsglist[i];
                    msgText.text = okmsglist[i];
                }
                else
                {
                    unparsedmsg += okmsglist[i];
                }
            }
        }

        unparsedmsg = CMessage.MadeChatColor(unparsedmsg, colorarray);

        // The wrapped, recolored string replaces the scratch text as the final display.
        msgText.text = unparsedmsg;
    }


    /// <summary>
    /// Loads a frame texture from the UI graphics folder and returns a 9-sliced sprite. Side rows
    /// are normalized to 64 pixels high, shrunk by view width, and given border insets so only the
    /// middle stretches.
    /// </summary>
    public Sprite GetFramePic(string texName,int width)
    {
        string texpath = "game/graphics/ui/" + texName.Replace("\\\\", "/").Replace("\\", "/");
        Texture2D tex = OBitmap.LoadBitmap(texpath);

        // For example, a 40x80 frame becomes 32x64. At w=360 the 0.8 scale gives 25x51, which
        // rounds up to even 26x52.
        if (itemData.GetPos() != 2 && tex.width > 0 && tex.height > 0 && tex.height != 64)
        {
            tex = ScaleTexture(tex, tex.width * 64 / tex.height, 64, true);
        }
        int tw = 0;
        int th = 0;
        if (width < 300)
        {
            tw = (int)(tex.width * 0.5f);
            th = (int)(tex.height * 0.5f);
            //如果不是偶数 显示的背景位置就不正确
            if (tw % 2 != 0)
            {
                tw = tw + 1;
            }
            if (th % 2 != 0)
            {
                th = th + 1;
            }

            tex = ScaleTexture(tex, tw, th, true);
        }
        else if (width < 400)
        {
            tw = (int)(tex.width * 0.8f);
            th = (int)(tex.height * 0.8f);
            //如果不是偶数 显示的背景位置就不正确
            if (tw % 2 != 0)
            {
                tw = tw + 1;
            }
            if (th % 2 != 0)
            {
                th = th + 1;
            }

            tex = ScaleTexture(tex, tw, th, true);
        }

        // Border insets (left, up, right, down) in pixels. Centered rows use 4 on every side; side
        // rows use a deep bottom inset of 36 above width 400 and 28 otherwise, so a width of
        // exactly 400 takes 28 but no shrink.
        int pos = itemData.GetPos();
        int left = 10;
        int right = 10;
        int up = 10;
        int down = 10;

        if (pos == 2)
        {
            down = 4;
            up = 4;
            left = 4;
            right = 4;
        }
        else
        {
            if (width > 400)
            {
                down = 36;
                up = 4;
                left = 14;
                right = 14;
            }
            else
            {
                down = 28;
                up = 3;
                left = 14;
                right = 14;
            }
        }

        return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100.0f, 0, SpriteMeshType.FullRect, new Vector4(left, up, right, down));
    }

    /// <summary>
    /// Picks the voice icon from Resources by side and width: grey icons for left rows (pos 1),
    /// green for right rows (pos 3), with a size suffix 1 to 3 from the width breakpoints.
    /// </summary>
    public Sprite GetVoicePic(int width)
    {
        string voicepic = string.Empty;
        if (itemData.GetPos() == 1)
        {
            if (width < 300)
            {
                voicepic = "grey1";
            }
            else if (width < 400)
            {
                voicepic = "grey2";
            }
            else
            {
                voicepic = "grey3";
            }
        }
        else if (itemData.GetPos() == 3)
        {
            if (width < 300)
            {
                voicepic = "green1";
            }
            else if (width < 400)
            {
                voicepic = "green2";
            }
            else
            {
                voicepic = "green3";
            }
        }

        return Resources.Load<Sprite>(voicepic);
    }

    /// <summary>
    /// Builds the voice icon by scaling the grey or green texture to 16, 20 or 24 pixels square
    /// according to the width breakpoints.
    /// </summary>
    public Sprite GetVoicePic1(int width)
    {
        string voicepic = string.Empty;
        if (itemData.GetPos() == 1)
        {
            Texture2D voicerestex = Resources.Load<Texture2D>("grey");
            if (width < 300)
            {
                voicerestex = ScaleTexture(voicerestex, 16, 16, true);
            }
            else if (width < 400)
            {
                voicerestex = ScaleTexture(voicerestex, 20, 20, true);
            }
            else
            {
                voicerestex = ScaleTexture(voicerestex, 24, 24, true);
            }

            return Sprite.Create(voicerestex, new Rect(0f, 0f, voicerestex.width, voicerestex.height), new Vector2(0.5f, 0.5f));
        }
        else if (itemData.GetPos() == 3)
        {
            Texture2D voicerestex = Resources.Load<Texture2D>("green");

            if (width < 300)
            {
                voicerestex = ScaleTexture(voicerestex, 16, 16, true);
            }
            else if (width < 400)
            {
                voicerestex = ScaleTexture(voicerestex, 20, 20, true);
            }
            else
            {
                voicerestex = ScaleTexture(voicerestex, 24, 24, true);
            }

            return Sprite.Create(voicerestex, new Rect(0f, 0f, voicerestex.width, voicerestex.height), new Vector2(0.5f, 0.5f));
        }

        return Resources.Load<Sprite>(voicepic);
    }

    /// <summary>
    /// Backslashes become forward slashes; the double form is replaced first so "a\\b" yields
    /// "a/b", not "a//b".
    /// </summary>
    public string GetPicPath(string name)
    {
        string picPath = "game/graphics/chat/" + name.Replace("\\\\", "/").Replace("\\", "/");
        return picPath;
    }

    public string GetHeadPath(string name)
    {
        string headPath = "game/graphics/face/" + name.Replace("\\\\", "/").Replace("\\", "/");
        return headPath;
    }
    protected float DeleteItemAtStart()
    {
        float tims = 0.0f;

        return tims;
    }

    #region pos
    /// <summary>
    /// Aligns the row by pos: 1 puts the avatar on the left, 2 centers it with no name or avatar,
    /// and 3 mirrors pos 1 to the right. It then pads the outer horizontal layout so the bubble
    /// column sits against its side.
    /// </summary>
    public void SetPos(int pos, int headW, int w)
    {
        // The available width is read from the grandparent's RectTransform, so the row must sit
        // two levels under the list container.
        int maxwidth = (int)transform.parent.parent.GetComponent<RectTransform>().sizeDelta.x;

        int tempmsgwidth = (int)(msgText.preferredWidth) + 20;

        int tempnamewidth = (int)(nameText.preferredWidth);

        int left = GetLeftSize(w);

        if (pos == 1)
        {
            vertical.childAlignment = TextAnchor.UpperLeft;
            if (frameImg.enabled)
            {
                msgVertical.childAlignment = TextAnchor.UpperLeft;
                msgVertical.padding.left = left + frameside;
                msgVertical.padding.right = left;
            }
            // Sibling order puts the voice icon before the bubble padding on left rows and after
            // it on right rows.
            voiceImg.transform.SetAsFirstSibling();
            nameLayout.padding.left = frameside;
            nameLayout.padding.right = 0;
            if (headBg.gameObject.activeSelf)
            {
                vertical.padding.left = GetFramesideSize(w);
                vertical.padding.right = 0;
            }
            else
            {
                vertical.padding.left = 0;
                vertical.padding.right = 0;
            }
        }
        else if (pos == 2)
        {
            horizontal.childAlignment = TextAnchor.UpperCenter;
            horizontal.padding.left = 0;
            horizontal.padding.right = 0;
            // Centered rows hide the name and avatar even if Init showed them.
            nameText.gameObject.SetActive(false);
            headBg.gameObject.SetActive(false);
            int up = GetMidUpSize(w);
            int l = GetMidLeftSize(w);

            if (frameImg.enabled)
            {
                msgVertical.childAlignment = TextAnchor.UpperCenter;
                msgVertical.padding.left = l;
                msgVertical.padding.right = l;
                msgVertical.padding.top = up;
                msgVertical.padding.bottom = up;
            }

            nameLayout.padding.left = 0;
            nameLayout.padding.right = 0;
            vertical.padding.left = 0;
            vertical.padding.right = 0;
        }
        else
        {
            if (frameImg.enabled)
            {
                msgVertical.childAlignment = TextAnchor.UpperRight;
                msgVertical.padding.left = left;
                msgVertical.padding.right = left + frameside;
            }
            voiceImg.transform.SetAsLastSibling();
            nameLayout.padding.left = 0;
            nameLayout.padding.right = frameside;
            if (headBg.gameObject.activeSelf)
            {
                vertical.padding.left = 0;
                vertical.padding.right = GetFramesideSize(w);
            }
            else
            {
                vertical.padding.left = 0;
                vertical.padding.right = 0;
            }
        }


        // The layout is rebuilt so the bubble column's preferred width reflects the padding and
        // content set above.
        Canvas.ForceUpdateCanvases();

        int verticalWidth = (int)LayoutUtility.GetPreferredWidth(right.GetComponent<RectTransform>());

        int rw = 0;
        // rw is how far the row's contents reach past half the container width. For maxwidth 360,
        // a column 150 wide, a 48 avatar and frame inset 8: 150 + 48 - 180 + 16 = 34, so the side
        // padding becomes -180 + 34 = -146.
        if (headBg.gameObject.activeSelf)
        {
            rw = verticalWidth + headW - maxwidth / 2 + GetFramesideSize(w) * 2;
        }
        else
        {
            rw = verticalWidth - maxwidth / 2 + GetFramesideSize(w);
        }

        // A row narrower than half the container falls back to the frame inset.
        if (rw < 0)
        {
            rw = GetFramesideSize(w);
        }

        if (pos == 1)
        {
            right.transform.SetAsLastSibling();
            horizontal.childAlignment = TextAnchor.UpperLeft;
            horizontal.padding.left = -maxwidth / 2 + rw;
            horizontal.padding.right = 0;
        }
        else if (pos == 3)
        {
            right.transform.SetAsFirstSibling();
            horizontal.childAlignment = TextAnchor.UpperRight;
            horizontal.padding.left = 0;
            horizontal.padding.right = -maxwidth / 2 + rw;
            vertical.childAlignment = TextAnchor.UpperRight;
        }

        // The gap between name and bubble is zero when the name is blank, so nameless rows do not
        // get an empty gap.
        vertical.spacing = GetNameSpace(w);
    }

    public int GetNameSpace(int w)
    {
        if (nameText.text.Trim() == string.Empty)
        {
            return 0;
        }

        if (w < 300)
        {
            return 4;
        }
        else if (w < 400)
        {
            return 6;
        }
        else
        {
            return 8;
        }
    }
    #endregion

    #region 图片处理
    /// <summary>
    /// Makes pixels outside a circle transparent, centered on the texture with radius half the
    /// diagonal minus 2. For 64x64 the radius is about 43.25, so only the corner pixels beyond that
    /// distance are cleared; (0,0) at about 45.25 is cleared.
    /// </summary>
    Texture2D CalculateTexture(Texture2D sourceTex)
    {
        int width = sourceTex.width;
        int height = sourceTex.height;

        float centerX = width / 2;
        float centerY = height / 2;
        // Integer division truncates before the square root, so odd sizes measure from the lower
        // center pixel.
        float radius = Mathf.Sqrt((width / 2) * (width / 2) + (height / 2) * (height / 2)) - 2;

        Color[] colors = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
        Texture2D tex = new Texture2D(width, height);

        for (int i = 0; i < height * width; i++)
        {
            int y = Mathf.FloorToInt(i / width);
            int x = Mathf.FloorToInt(i - y * width);

            if (radius * radius >= (x - centerX) * (x - centerX) + (y - centerY) * (y - centerY))
                tex.SetPixel(x, y, colors[i]);
            else
                tex.SetPixel(x, y, Color.clear);
        }

        tex.Apply();
        return tex;
    }


    /// <summary>
    /// Rounds the four corners with radius r: inside each r x r corner square, pixels beyond the
    /// quarter circle centered r in from both edges become transparent, and every other pixel is
    /// copied unchanged.
    /// </summary>
    Texture2D CalculateTexture1(Texture2D sourceTex, float r = 6.0f)
    {
        float ro = 0.8f;
        int width = sourceTex.width;
        int height = sourceTex.height;

        float centerX = width / 2;
        float centerY = height / 2;

        Color[] colors = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
        Texture2D tex = new Texture2D(width, height);

        for (int i = 0; i < height * width; i++)
        {
            int y = Mathf.FloorToInt(i / width);
            int x = Mathf.FloorToInt(i - y * width);

            if (x <= r && y <= r)
            {
                if (r * r >= (x - r) * (x - r) + (y - r) * (y - r))
                    tex.SetPixel(x, y, colors[i]);
                else
                    tex.SetPixel(x, y, Color.clear);
            }
            else if (x >= width - r && y >= height - r)
            {
                if (r * r >= (x - (width - r)) * (x - (width - r)) + (y - (height - r)) * (y - (height - r)))
                    tex.SetPixel(x, y, colors[i]);
                else
                    tex.SetPixel(x, y, Color.clear);
            }
            else if (x >= width - r && y <= r)
            {
                if (r * r >= (x - (width - r)) * (x - (width - r)) + (y - r) * (y - r))
                    tex.SetPixel(x, y, colors[i]);
                else
                    tex.SetPixel(x, y, Color.clear);
            }
            else if (x <= r && y >= height - r)
            {
                if (r * r >= (x - r) * (x - r) + (y - (height - r)) * (y - (height - r)))
                    tex.SetPixel(x, y, colors[i]);
                else
                    tex.SetPixel(x, y, Color.clear);
            }
            else
            {
                tex.SetPixel(x, y, colors[i]);
            }
        }

        tex.Apply();

        tex.wrapMode = TextureWrapMode.Clamp;
        tex.filterMode = FilterMode.Bilinear;

        return tex;
    }
    #endregion

    /// <summary>
    /// Labels the row and its text "Msg " plus the index, which gives each cell a readable name in
    /// the hierarchy.
    /// </summary>
    private void ScrollCellIndex(int idx)
    {
        string nameStr = "Msg " + idx.ToString();

        if (msgText != null)
        {
            msgText.text = nameStr;
        }

        gameObject.name = nameStr;
    }

    /// <summary>
    /// Drops cached references and destroys any open picture viewer, so the viewer does not outlive
    /// the row.
    /// </summary>
    private void OnDestroy()
    {
        msgText = null;
        msgImg = null;
        nameText = null;
        headImg = null;
        headBg = null;
        frameImg = null;
        right = null;
        horizontal = null;
        vertical = null;
        msgVertical = null;
        itemData = null;
        Destroy(showImage);
    }
}
