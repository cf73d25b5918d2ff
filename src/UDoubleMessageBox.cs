/*
 * Drives one message window in the UI tree. Awake picks a prebuilt window under UCanvas.UIRoot by
 * type and caches its background, name box, name text, face frame, face image and text area.
 * Callers then place these parts with top-down coordinates and assign textures that also resize
 * them. Name and body text are streamed through UFont, which advances the name width and write
 * point kept here. The clear methods reset those cursors along with UFont's glyphs, and the
 * Display properties toggle each part.
 */
using UnityEngine;
using UnityEngine.UI;

public class UDoubleMessageBox
{
    public GameObject messageBox;
    public GameObject messageText;

    public GameObject nameTxt;
    GameObject messageBoxBG_obj;
    GameObject nameBox_obj;
    GameObject faceBox_obj;
    GameObject face_obj;

    RectTransform messageBox_rt;
    RectTransform messageBoxBG_rt;
    RectTransform nameBox_rt;
    RectTransform name_rt;
    RectTransform faceBox_rt;
    RectTransform face_rt;
    RectTransform messageText_rt;

    RawImage messageBoxBG_rImg;
    RawImage nameBox_rImg;
    RawImage faceBox_rImg;
    RawImage face_rImg;


    public Vector2 writePoint;                 // 本文キャラクター描画位置  左上を起点として文字の「左」を基点にして書いていく
    /// <summary>
    /// Counts SetTextAppend calls since the last body-text clear; IsActiveText reads it as "some
    /// body text has been written".
    /// </summary>
    int fontIndex;
    float nameWriteX;                       // 現在の名前の長さ

    DoubleMessageboxtype _type;

    public UDoubleMessageBox(DoubleMessageboxtype type)
    {
        Awake(type);
    }


    /// <summary>
    /// Texture swaps allowed per part before Resources.UnloadUnusedAssets runs. The counters below
    /// are per instance, except createFaceTexNum, which is static and so counts face swaps across
    /// every window together.
    /// </summary>
    static int maxTexNum = 8;
    int createMessageTexNum;
    int createNameBoxTexNum;
    int createFaceBorderTexNum;
    static int createFaceTexNum;
    public void Awake(DoubleMessageboxtype type)
    {
        _type = type;
        // Only these four values assign messageBox; any other leaves it null and the GetComponent
        // call below throws.
        switch(_type)
        {
            case DoubleMessageboxtype.top:
                messageBox = UCanvas.UIRoot.transform.Find("DoubleMessageBoxTop").gameObject;
                break;
            case DoubleMessageboxtype.middle:
                messageBox = UCanvas.UIRoot.transform.Find("DoubleMessageBoxMid").gameObject;
                break;
            case DoubleMessageboxtype.bottom:
                messageBox = UCanvas.UIRoot.transform.Find("DoubleMessageBoxBot").gameObject;
                break;
            case DoubleMessageboxtype.normal:
                messageBox = UCanvas.UIRoot.transform.Find("MessageBox").gameObject;
                break;
        }
        messageBox_rt = messageBox.GetComponent<RectTransform>();

        messageBoxBG_obj = messageBox.transform.Find("MessageBoxBG").gameObject;
        messageBoxBG_rt = messageBoxBG_obj.GetComponent<RectTransform>();
        messageBoxBG_rImg = messageBoxBG_obj.GetComponent<RawImage>();

        nameBox_obj = messageBox.transform.Find("NameBox").gameObject;
        nameBox_rt = nameBox_obj.GetComponent<RectTransform>();
        nameBox_rImg = nameBox_obj.GetComponent<RawImage>();

        nameTxt = messageBox.transform.Find("NameText").gameObject;
        name_rt = nameTxt.GetComponent<RectTransform>();

        // The background, name box and name text are found by name, but the face frame and text
        // area are taken by child index 2 and 3, so reordering the prefab's children binds the
        // wrong objects.
        faceBox_obj = messageBox.transform.GetChild(2).gameObject;
        faceBox_rt = faceBox_obj.GetComponent<RectTransform>();
        faceBox_rImg = faceBox_obj.GetComponent<RawImage>();

        // The face image must be the first child of the face frame.
        face_obj = faceBox_obj.transform.GetChild(0).gameObject;
        face_rt = face_obj.GetComponent<RectTransform>();
        face_rImg = face_obj.GetComponent<RawImage>();

        messageText = messageBox.transform.GetChild(3).gameObject;
        messageText_rt = messageText.GetComponent<RectTransform>();

        writePoint = Vector2.zero;

        fontIndex = 0;
    }

    public void ShowAll(bool b)
    {
        messageBox.SetActive(b);
        messageBoxBG_obj.SetActive(b);
        nameBox_obj.SetActive(b);
        nameTxt.SetActive(b);
        // The face parts are toggled only when one of them holds a texture. After InitAndClearAll
        // nulls both, ShowAll leaves them in whatever active state they already had.
        if(faceBox_rImg.texture != null || face_rImg.texture != null) {
            faceBox_obj.SetActive(b);
            face_obj.SetActive(b);
        }
        messageText.SetActive(b);
    }

    public void SetMessageBoxLocation(int left, int top)
    {
        // Callers give top as a downward distance, and negating it suits UI local space, where y
        // grows upward: (10, 20) lands at (10, -20, 0). Every Set...Location method here uses the
        // same convention.
        messageBox_rt.localPosition = new Vector3(left, top * -1, 0);
    }

    public void SetMessageBoxBG(Texture2D tx)
    {
        createMessageTexNum++;
        // The part is resized to the texture's pixel size, which is what MessageBoxWidth and
        // MessageBoxHeight later report.
        messageBoxBG_rt.sizeDelta = new Vector2(tx.width, tx.height);
        messageBoxBG_rImg.texture = tx;
        // The counter runs 1 to 9. The ninth assignment exceeds maxTexNum, resets the counter to 0
        // and unloads assets no longer referenced, such as textures replaced earlier.
        if (createMessageTexNum > maxTexNum)
        {
            createMessageTexNum = 0;
            Resources.UnloadUnusedAssets();
        }
    }

    public void SetNameBoxBG(Texture2D tx)
    {
        createNameBoxTexNum++;
        nameBox_rt.sizeDelta = new Vector2(tx.width, tx.height);
        nameBox_rImg.texture = tx;
        if (createNameBoxTexNum > maxTexNum)
        {
            createNameBoxTexNum = 0;
            Resources.UnloadUnusedAssets();
        }
    }

    public void SetNameBoxLocation(int left, int top)
    {
        nameBox_rt.localPosition = new Vector3(left, top * -1, 0);
    }

    // ネームテキストを打つ（前のテキストに足す形）
    public void SetNameText(string name, OColor c)
    {
        // UFont lays out the glyphs and advances nameWriteX by ref. Repeated calls therefore
        // append, and SetNameCenter can use the total width. ClearNameText resets it.
        UFont.SetNameBoxFont(name, c, ref nameWriteX);
    }

    // 名前テキストを中央に配置する
    public void SetNameCenter()
    {
        // Treats the name box position as its top-left corner and shifts back by half the text
        // size. Example: box at (100, -50), size (200, 40), nameWriteX 80, fontHeight 20 gives w
        // 40 and h 10, so x = 100 + 100 - 40 = 160 and y = -50 - 20 + 10 = -60.
        float w = nameWriteX != 0 ? (nameWriteX * 0.5f) : 0;
        float h = UFont.fontHeight != 0 ? (UFont.fontHeight * 0.5f) : 0;

        Vector2 xy = nameBox_rt.sizeDelta;
        name_rt.localPosition = new Vector3(nameBox_rt.localPosition.x + xy.x / 2 - w, nameBox_rt.localPosition.y - xy.y / 2 + h, 0);
    }

    // 名前テキストの配置をずらす
    public void SetNameLocation(int txt_offsetX, int txt_offsetY)
    {
        // Offsets are measured from the name box position with y pointing down, and the
        // two-argument Vector3 leaves z at 0.
        name_rt.localPosition = new Vector3(nameBox_rt.localPosition.x + txt_offsetX, nameBox_rt.localPosition.y - txt_offsetY);
    }

    public void SetFaceBoxLocation(int left, int top)
    {
        faceBox_rt.localPosition = new Vector3(left, top * -1, 0);
    }

    public void SetFaceBoxBorder(Texture2D border)
    {
        createFaceBorderTexNum++;
        // As with the background, the frame takes the texture's size, and FaceBoxWidth and
        // FaceBoxHeight report it.
        faceBox_rt.sizeDelta = new Vector2(border.width, border.height);
        faceBox_rImg.texture = border;
        if (createFaceBorderTexNum > maxTexNum)
        {
            createFaceBorderTexNum = 0;
            Resources.UnloadUnusedAssets();
        }
    }

    public void SetFaceLocation(int left, int top)
    {
        face_rt.localPosition = new Vector3(left, top * -1, 0);
    }

    public void SetFace(Texture2D tx)
    {
        // This static counter adds up face swaps from all windows, so the ninth swap anywhere
        // triggers the unload.
        createFaceTexNum++;
        face_rt.sizeDelta = new Vector2(tx.width, tx.height);
        face_rImg.texture = tx;
        if (createFaceTexNum > maxTexNum)
        {
            createFaceTexNum = 0;
            Resources.UnloadUnusedAssets();
        }
    }

    public void SetTextViewportLocation(int left, int top)
    {
        messageText_rt.localPosition = new Vector3(left, top * -1, 0);
    }

    public Vector3 getTextViewportLocation()
    {
        return messageText_rt.localPosition;
    }

    public void SetText(string s)
    {
    }

    public void SetTextAppend(string s, OColor c)
    {
        // fontIndex is passed before it is incremented, so the first append uses 0. writePoint
        // advances by ref, so the next call continues after this text.
        UFont.SetMessageBoxFont(s, c, fontIndex, ref writePoint);
        fontIndex++;
    }

    public void SetTextViewportDisplay(bool b)
    {
        messageText.SetActive(b);
    }

    /// <summary>
    /// 各部品を一通りクリアして非表示にする
    /// </summary>
    public void InitAndClearAll()
    {
        // Nulling the textures also makes later ShowAll calls skip the face parts.
        messageBoxBG_rImg.texture = null;
        nameBox_rImg.texture = null;
        faceBox_rImg.texture = null;
        face_rImg.texture = null;

        UFont.ClearNameBoxFont(false);
        nameWriteX = 0f;
        UFont.ClearMessageBoxFont(false);
        fontIndex = 0;
        writePoint = Vector2.zero;

        // Only the root is hidden. The children keep their own active flags and reappear with it.
        messageBox.SetActive(false);
    }

    /// <summary>
    /// メッセージウインドウのテキストだけをクリアする
    /// </summary>
    public void ClearAllText()
    {
        ClearNameText();
        ClearTalkText();
    }

    public void ClearNameText()
    {
        UFont.ClearNameBoxFont(false);
        nameWriteX = 0f;
    }

    public void ClearTalkText()
    {
        UFont.ClearMessageBoxFont(false);
        fontIndex = 0;
        writePoint = Vector2.zero;
    }

    #region プロパティ（メッセージボックス）
    public int MessageBoxWidth
    {
        get { return (int)messageBoxBG_rt.sizeDelta.x; }
    }

    public int MessageBoxHeight
    {
        get { return (int)messageBoxBG_rt.sizeDelta.y; }
    }

    public Vector3 MessageBoxLocation
    {
        get { return messageBox_rt.localPosition; }
    }

    /// <summary>
    /// The Display getters use activeInHierarchy, so a part set active under a hidden root still
    /// reads false.
    /// </summary>
    public bool MessageBoxDisplay
    {
        get
        {
            return messageBox.activeInHierarchy;
        }
        set
        {
            messageBox.SetActive(value);
        }
    }

    public bool MessageBoxBGDisplay
    {
        get
        {
            return messageBoxBG_obj.activeInHierarchy;
        }
        set
        {
            messageBoxBG_obj.SetActive(value);
        }
    }

    public bool NameBoxDisplay
    {
        get
        {
            return nameBox_obj.activeInHierarchy;
        }
        set
        {
            nameBox_obj.SetActive(value);
        }
    }

    public bool NameTextDisplay
    {
        get
        {
            return nameTxt.activeInHierarchy;
        }
        set
        {
            nameTxt.SetActive(value);
        }
    }

    public bool FaceBoxDisplay
    {
        get
        {
            return faceBox_obj.activeInHierarchy;
        }
        set
        {
            faceBox_obj.SetActive(value);
        }
    }

    public bool TextViewportDisplay
    {
        get
        {
            return messageText.activeInHierarchy;
        }
        set
        {
            messageText.SetActive(value);
        }
    }

    public bool MessageRootDisplay
    {
        get
        {
            // True when the root, the name box or the text viewport is active in the hierarchy.
            if (MessageBoxDisplay || NameBoxDisplay || NameBoxDisplay || TextViewportDisplay)
                return true;
            return false;
        }
    }
    #endregion

    #region プロパティ（立ち絵ボックス）
    public int FaceBoxWidth
    {
        get { return (int)faceBox_rt.sizeDelta.x; }
    }

    public int FaceBoxHeight
    {
        get { return (int)faceBox_rt.sizeDelta.y; }
    }

    public int FaceWidth
    {
        get { return (int)face_rt.sizeDelta.x; }
    }

    public int FaceHeight
    {
        get { return (int)face_rt.sizeDelta.y; }
    }
    #endregion

    /// <summary>
    /// 会話文は打ち込みをしているか？
    /// </summary>
    public bool IsNoneText
    {
        // True only when the body write point has moved off zero and the name width is nonzero,
        // that is, when both body and name text have been laid out since their last clears.
        get { return writePoint != Vector2.zero && nameWriteX != 0; }
    }

    public bool IsActiveText
    {
        get
        {
            // Any SetTextAppend since the last ClearTalkText or InitAndClearAll makes this true.
            if (fontIndex == 0)
                return false;
            return true;
        }
    }
}
