/*
 * Drives a Unity UI message box through static members. Awake must run first: it finds the
 * "MessageBox" object under UCanvas.UIRoot, then caches the RectTransforms and RawImages of its
 * children in static fields that every other member reads. Location setters take top-left-relative
 * values and negate the y. Texture setters resize each part to its texture and periodically unload
 * unused assets. Text drawing goes through UFont, while this class keeps the write point, glyph
 * index and name width that UFont advances, and the clear methods reset them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メッセージボックス
/// </summary>
public class UMessageBox
{
    public static GameObject messageBox;
    public static GameObject messageText;
    public static GameObject nameTxt;

    static GameObject messageBoxBG_obj;
    static GameObject nameBox_obj;
    static GameObject faceBox_obj;
    static GameObject face_obj;

    static RectTransform messageBox_rt;
    static RectTransform messageBoxBG_rt;
    static RectTransform nameBox_rt;
    static RectTransform name_rt;
    static RectTransform faceBox_rt;
    static RectTransform face_rt;
    static RectTransform messageText_rt;

    static RawImage messageBoxBG_rImg;
    static RawImage nameBox_rImg;
    static RawImage faceBox_rImg;
    static RawImage face_rImg;

    //テキスト書き込み座標。
    public static Vector2 writePoint;

    //現在のフォントの番号
    static int fontIndex;

    //名前用テキストの書き出しX座標
    static float nameWriteX;
    //メッセージウィンドウの廃棄タイミングを計る
    static int createMessageTexNum = 0;
    static int createNameBoxTexNum = 0;
    static int createFaceBorderTexNum = 0;
    static int createFaceTexNum = 0;
    /// <summary>
    /// Each texture setter has its own counter and compares it with this shared limit. With the
    /// limit at 8, the ninth texture assigned through the same setter triggers
    /// Resources.UnloadUnusedAssets, and that counter then restarts from zero.
    /// </summary>
    static int maxTexNum = 8;

    // 初期化
    public static void Awake()
    {
        // メッセージボックスと名前ボックスに付属するテキスト・テクスチャのコンポーネントを取得。
        messageBox = UCanvas.UIRoot.transform.Find ("MessageBox").gameObject;
        messageBox_rt = messageBox.GetComponent<RectTransform>();

        messageBoxBG_obj = messageBox.transform.Find ("MessageBoxBG").gameObject;
        messageBoxBG_rt = messageBoxBG_obj.GetComponent<RectTransform>();
        messageBoxBG_rImg = messageBoxBG_obj.GetComponent<RawImage>();

        nameBox_obj = messageBox.transform.Find ("NameBox").gameObject;
        nameBox_rt = nameBox_obj.GetComponent<RectTransform>();
        nameBox_rImg = nameBox_obj.GetComponent<RawImage>();

        nameTxt = messageBox.transform.Find ("NameText").gameObject;
        name_rt = nameTxt.GetComponent<RectTransform>();

        // The face box and message text are found by child index rather than by name, so the
        // children of MessageBox must stay in this order (index 2 face box, index 3 text).
        faceBox_obj = messageBox.transform.GetChild (2).gameObject;
        faceBox_rt = faceBox_obj.GetComponent<RectTransform>();
        faceBox_rImg = faceBox_obj.GetComponent<RawImage>();

        face_obj = faceBox_obj.transform.GetChild (0).gameObject;
        face_rt = face_obj.GetComponent<RectTransform>();
        face_rImg = face_obj.GetComponent<RawImage>();

        messageText = messageBox.transform.GetChild (3).gameObject;
        messageText_rt = messageText.GetComponent<RectTransform>();

        //テキスト書き込み座標初期化
        writePoint = Vector2.zero;
        //NameBoxとメッセージテキストのフォント文字数を初期化
        fontIndex = 0;
    }

    // メッセージボックスGroup全体の表示/非表示設定
    public static bool MessageBoxDisplay { get { return messageBox.activeInHierarchy; } set { messageBox.SetActive (value); } }
    // メッセージボックスBG全体の表示/非表示設定
    public static bool MessageBoxBGDisplay { get { return messageBoxBG_obj.activeInHierarchy; } set { messageBoxBG_obj.SetActive (value); } }
    // 名前ボックスの表示/非表示設定
    public static bool NameBoxDisplay { get { return nameBox_obj.activeInHierarchy; } set { nameBox_obj.SetActive (value); } }
    // 名前テキストの表示/非表示設定
    public static bool NameTextDisplay { get { return nameTxt.activeInHierarchy; } set { nameTxt.SetActive (value); } }
    // 顔ボックスの表示/非表示設定
    public static bool FaceBoxDisplay { get { return faceBox_obj.activeInHierarchy; }  set { faceBox_obj.SetActive (value); } }

    /// <summary>
    /// メッセージボックス。
    /// </summary>
    // 表示非表示
    public static void ShowAll(bool b)
    {
        messageBox.SetActive(b);
        messageBoxBG_obj.SetActive (b);
        nameBox_obj.SetActive(b);
        nameTxt.SetActive(b);
        // The face box and face are toggled only when either of them has a texture. Otherwise they
        // keep their own active flag.
        if (faceBox_rImg.texture != null || face_rImg.texture != null)
        {
            faceBox_obj.SetActive(b);
            face_obj.SetActive(b);
        }
        messageText.SetActive(b);
    }
    // 座標位置
    public static void SetMessageBoxLocation(int left, int top)
    {
        //位置は左上から相対的に指定。
        messageBox_rt.localPosition = new Vector3(left, -top, 0);
    }
    // テクスチャ
    public static void SetMessageBoxBG(Texture2D tx)
    {
        createMessageTexNum++;
        // The background is sized to the texture's pixel dimensions, so MessageBoxWidth and
        // MessageBoxHeight report the last texture assigned here.
        messageBoxBG_rt.sizeDelta = new Vector2(tx.width, tx.height);
        messageBoxBG_rImg.texture = tx;
        // Example: the counter goes 1 through 8 with no unload, reaches 9 on the ninth call,
        // exceeds 8, resets to 0 and unloads.
        if (createMessageTexNum > maxTexNum)
        {
            createMessageTexNum = 0;
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// 名前ボックス。
    /// </summary>
    // テクスチャ
    public static void SetNameBoxBG(Texture2D tx)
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
    // 座標位置
    public static void SetNameBoxLocation(int left, int top)
    {
        //位置は左上から相対的に指定
        nameBox_rt.localPosition = new Vector3(left, -top, 0);
    }
    /// <summary>
    /// NameBoxのフォントを書き込む。
    /// </summary>
    public static void SetNameText(string name, OColor c)
    {
        // nameWriteX is passed by ref so UFont can update it with the written name length.
        // SetNameCenter reads it, so call this first.
        UFont.SetNameBoxFont(name, c, ref nameWriteX);
    }
    // 名前を名前ボックスの中央に書く
    public static void SetNameCenter()
    {
        //名前を書き込んだ長さの半分を、左端にずらすための値
        float nameWriteX_half = nameWriteX * 0.5f;
        //中心から下にずらしている分を回復させる値
        float height_half = UFont.fontHeight * 0.5f;

        Vector2 sizeDelta = nameBox_rt.sizeDelta;
        // Example: a name box at (100, -50) sized 200x40, with nameWriteX 80 and fontHeight 20,
        // gives x = 100 + 100 - 40 = 160 and y = -50 - 20 + 10 = -60.
        name_rt.localPosition = new Vector3(nameBox_rt.localPosition.x + (sizeDelta.x / 2) - nameWriteX_half, nameBox_rt.localPosition.y - (sizeDelta.y / 2) + height_half, 0);
    }
    // フォントの座標位置
    public static void SetNameLocation(int txt_offsetX, int txt_offsetY)
    {
        // The offsets are relative to the name box's current position, with y measured downward,
        // so call this after SetNameBoxLocation. Later moves of the box don't carry the text
        // along.
        name_rt.localPosition = new Vector3(nameBox_rt.localPosition.x + txt_offsetX, nameBox_rt.localPosition.y - txt_offsetY);
    }
    /// <summary>
    /// 顔ボックス。
    /// </summary>
    // 座標位置
    public static void SetFaceBoxLocation(int left, int top)
    {
        //位置は左上から相対的に指定
        faceBox_rt.localPosition = new Vector3(left, -top, 0);
    }
    // 枠テクスチャ
    public static void SetFaceBoxBorder(Texture2D border)
    {
        createFaceBorderTexNum++;
        // The face box is sized to its border texture; FaceBoxWidth and FaceBoxHeight return these
        // values.
        faceBox_rt.sizeDelta = new Vector2(border.width, border.height);
        faceBox_rImg.texture = border;
        if (createFaceBorderTexNum > maxTexNum)
        {
            createFaceBorderTexNum = 0;
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// faceBoxの子オブジェクト。
    /// 単体で座標位置もいじる
    /// </summary>
    // 全身テクスチャの座標位置
    public static void SetFaceLocation(int left, int top)
    {
        //位置は左上から相対的に指定
        face_rt.localPosition = new Vector3(left, -top, 0);
    }
    // 全身テクスチャ
    public static void SetFace(Texture2D tx)
    {
        createFaceTexNum++;
        // The face RectTransform takes the texture's size, and its position is set separately
        // through SetFaceLocation within the face box.
        face_rt.sizeDelta = new Vector2(tx.width, tx.height);
        face_rImg.texture = tx;
        if (createFaceTexNum > maxTexNum)
        {
            createFaceTexNum = 0;
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// TextViewport。
    /// </summary>
    // 座標位置
    public static void SetTextViewportLocation(int left, int top)
    {
        //位置は左上から相対的に指定
        messageText_rt.localPosition = new Vector3(left, -top, 0);
    }
    // 座標の取得
    public static Vector3 getTextViewportLocation()
    {
        // Returns the stored local position, so the y holds the negated top given to
        // SetTextViewportLocation.
        return messageText_rt.localPosition;
    }
    /// <summary>
    /// 文字を書く
    /// </summary>
    public static void SetText(string s) { }
    // messageTextに一文字づつ追加
    public static void SetTextAppend(string s, OColor c)
    {
        // fontIndex is passed by value and incremented after each call, so successive appends get
        // consecutive indexes starting at 0. writePoint goes by ref so UFont can advance it.
        UFont.SetMessageBoxFont(s, c, fontIndex, ref writePoint);
        fontIndex++;
    }
    /// <summary>
    /// 表示非表示の変更
    /// </summary>
    // TextViewportの表示非表示とアクセサ
    public static bool TextViewportDisplay { get { return messageText.activeInHierarchy; } set { messageText.SetActive(value); } }
    /// <summary>
    /// Has the same effect as setting TextViewportDisplay.
    /// </summary>
    public static void SetTextViewportDisplay(bool b) { messageText.SetActive(b); }
    /// <summary>
    /// 初期化系
    /// </summary>
    // メッセージボックス全体をDefault状態に設定
    public static void InitAndClearAll()
    {
        // テクスチャの初期化
        messageBoxBG_rImg.texture = null;
        // Removing every texture also means ShowAll leaves the face objects untouched until a face
        // texture is set again.
        nameBox_rImg.texture = null;
        faceBox_rImg.texture = null;
        face_rImg.texture = null;
        // テキストの初期化
        UFont.ClearNameBoxFont(false);
        nameWriteX = 0;
        UFont.ClearMessageBoxFont(false);
        fontIndex = 0;
        writePoint = Vector2.zero;
        // After the text state is reset, the whole group is hidden, so a later ShowAll(true) or
        // MessageBoxDisplay is needed to show it.
        messageBox.SetActive(false);
    }
    // 名前と会話テキストをすべて消す
    public static void ClearAllText()
    {
        // Clears the name first, then the talk text; both reset the positions that their next
        // writes start from.
        ClearNameText();
        ClearTalkText();
    }
    // 名前のみ書き込んだテキストを消す
    public static void ClearNameText()
    {
        UFont.ClearAllNameBoxFont(false);
        nameWriteX = 0;
    }
    // 会話テキストのみ書き込んだテキストを消す
    public static void ClearTalkText()
    {
        // The index and write point must return to zero together with the UFont clear so the next
        // SetTextAppend starts at the origin.
        UFont.ClearMessageBoxFont(false);
        fontIndex = 0;
        writePoint = Vector2.zero;
    }
    // MessageBoxのサイズ取得
    public static int MessageBoxWidth { get { return (int)messageBoxBG_rt.sizeDelta.x; } }
    /// <summary>
    /// Both sizes are truncated to int from the background's sizeDelta.
    /// </summary>
    public static int MessageBoxHeight { get { return (int)messageBoxBG_rt.sizeDelta.y; } }
    // MessageBoxの位置取得
    public static Vector3 MessageBoxLocation { get { return messageBox_rt.localPosition; } }
    //いずれかが表示されていれば、TrueをRootメッセージの表示状態とする。
    public static bool MessageRootDisplay
    {
        get
        {
            // Each check uses activeInHierarchy, so a child counts only while its parents are
            // active too.
            if(MessageBoxDisplay || NameBoxDisplay || NameBoxDisplay || TextViewportDisplay) { return true; }
            return false;
        }
    }
    public static int FaceBoxWidth { get { return (int)faceBox_rt.sizeDelta.x; } }
    public static int FaceBoxHeight { get { return (int)faceBox_rt.sizeDelta.y; } }
    /// <summary>
    /// These reflect the last texture given to SetFace.
    /// </summary>
    public static int FaceWidth { get { return (int)face_rt.sizeDelta.x; } }
    public static int FaceHeight { get { return (int)face_rt.sizeDelta.y; } }
    /// <summary>
    /// True only when both the message write point and the name width are non-zero. After
    /// ClearAllText or InitAndClearAll it is false.
    /// </summary>
    public static bool IsNoneText { get { return ((writePoint != Vector2.zero) && (nameWriteX != 0)); } }
}
