/*
 * Lays out and drives a letterboxed UI through static state only. UIAwake scales and positions the
 * first child of "Canvas", then caches the layers beneath it in static fields that every other
 * method reads, so it has to run before them. The background and viewport methods fill and size
 * those layers, and UIInit clears them when the scene changes. FadeInit stores a fade that
 * FadeUpdate advances one step per call. SetSelectButton, EnterClick and EscSelect move one shared
 * highlight object across TvButtonList so a controller can pick and press buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UCanvas
{
    /// <summary>
    /// Root of the game UI, set by UIAwake; the cached objects below it are all found under it by
    /// name.
    /// </summary>
    public static GameObject UIRoot;
    public static GameObject ImgLayer;
    public static GameObject ChatLayer;
    public static GameObject ChoiceManage;
    public static GameObject viewport;
    public static GameObject viewContent;
    public static GameObject CanvasMask;
    /// <summary>
    /// Child 0 of "SenceBG", filled by SetTempBackground, while sceneBG is child 1 of the same
    /// object.
    /// </summary>
    public static RawImage tempSceneBG;
    public static RawImage sceneBG;
    public static GameObject Sliders;
    public static GameObject Flickers;
    public static GameObject TvButtonSelect;
    public static GameObject MallRoot;

    //手柄操作=========
    /// <summary>
    /// 用于Tv版手柄控制，保存屏幕上所有的静态Button组件 
    /// 操作完成{IsSelect=false; TvButtonList.Clear(); }
    /// </summary>
    public static List<Button> TvButtonList = new List<Button>();
    /// <summary>
    /// 平台所有按钮的list
    /// </summary>
    public static List<Button> GameList = new List<Button>();
    /// <summary>
    /// Position in TvButtonList of the highlighted button; -1 means nothing is highlighted yet.
    /// </summary>
    public static int TvButtonListIndex = -1;
    /// <summary>
    /// True while controller selection is active; SetSelectButton sets it, and EscSelect and
    /// EnterClick clear it.
    /// </summary>
    public static bool IsSelectState = false;
    /// <summary>
    /// Starting position of viewContent, captured in UIAwake so ResetViewContent can restore it.
    /// </summary>
    private static Vector3 viewcontentpos = Vector3.zero;

    /// <summary>
    /// Cleared by FadeUpdate when the fade ends or fails; FadeUpdate never reads it.
    /// </summary>
    public static bool isFade = false;
    private static List<GameObject> fadeTargets;
    private static int fadeStart = 0;
    private static int fadeEnd = 0;
    /// <summary>
    /// Current alpha on a 0–255 scale, turned into a 0–1 Color alpha by OpacityChange.
    /// </summary>
    private static float currentOpacity;
    private static int fadeFrames;
    private static float fadeSpeed;
    private static Dictionary<string, int> di;


    /// <summary>
    /// 变量初始化
    /// </summary>
    public static void UIAwake()
    {
        //调整补黑
        Camera.main.orthographicSize = OVal.iosToUnityGameHeight / 2;
        // Ratio of screen width to design width; for example a 1080×2340 screen with a 540×960
        // design gives a zoom of 2, a scaled height of 1920 and marginTB2 = (2340 − 1920) / 2 =
        // 210.
        OVal.GameCanvasZoom = (float)Screen.width / OVal.iosToUnityGameWidth;
        float height = OVal.iosToUnityGameHeight * OVal.GameCanvasZoom;
        OVal.marginTB2 = (Screen.height - height) / 2; //上下黑边宽度

        UIRoot = GameObject.Find("Canvas").transform.GetChild(0).gameObject;
        // Dividing the pixel margin by the zoom turns it into canvas units, so a 210 px bar at
        // zoom 2 shifts the root down 105 units.
        UIRoot.GetComponent<RectTransform>().anchoredPosition =
            new Vector2(0, -OVal.marginTB2 / OVal.GameCanvasZoom);
        UIRoot.GetComponent<RectTransform>().sizeDelta =
            new Vector2(OVal.iosToUnityGameWidth, OVal.iosToUnityGameHeight);
        OVal.print("ScreenWidth = " + Screen.width);
        OVal.print("ScreenHeight = " + Screen.height);

        float scale;
        // The scale rule depends on the design width. For 540 or less it follows the screen
        // aspect, for example 1920 / 1080 ≈ 1.78. Otherwise it is 960 / width on 4:3 landscape
        // screens or for widths of at least 960, and 540 / height in every other case.
        if (OVal.iosToUnityGameWidth <= 540)
        {
            scale = (float)Screen.height / Screen.width;
            // True only when width:height is exactly 3:4, for example 1536×2048.
            if (Screen.width * 4 == Screen.height * 3)
            {
                UIRoot.GetComponent<RectTransform>().localPosition = new Vector3(-365, 640, 0);
            }
        }
        else if (Screen.width * 3 == Screen.height * 4 || OVal.iosToUnityGameWidth >= 960)
        {
            scale = 960f / OVal.iosToUnityGameWidth;
        }
        else
        {
            scale = 540f / OVal.iosToUnityGameHeight;
            UIRoot.GetComponent<RectTransform>().localPosition = new Vector3(-350, 270, 0);
        }
        UIRoot.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1);

        //Pad 2K 4K　
        if (Screen.width == 1440 || Screen.width == 2160 || Screen.width == 2560)
        {
            int x;
            int y = 0;
            if (OVal.iosToUnityGameWidth == 800)
            {
                scale = 0.8f;
                x = 160;
                y = 0;
            }
            else if (Screen.height == 1440)
            {
                scale = 1f;
                x = 0;
                y = 0;
            }
            else
            {
                scale = 0.9f;
                x = 46;
                y = 5;
            }
            UIRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);

            UIRoot.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1);
        }

        UIRoot.SetActive(true);
        // Transform.Find returns null for a missing name, so the following .gameObject or
        // GetComponent throws if the hierarchy lacks any of these children.
        ImgLayer = UIRoot.transform.Find("ImgLayer").gameObject;
        ChatLayer = UIRoot.transform.Find("ChatLayer").gameObject;
        ChoiceManage = UIRoot.transform.Find("ChoiceManage").gameObject;
        tempSceneBG = UIRoot.transform.Find("SenceBG").GetChild(0).GetComponent<RawImage>();
        sceneBG = UIRoot.transform.Find("SenceBG").GetChild(1).GetComponent<RawImage>();
        Sliders = UIRoot.transform.Find("Sliders").gameObject;
        Flickers = UIRoot.transform.Find("Flickers").gameObject;
        viewport = UIRoot.transform.Find("Viewport").gameObject;
        viewContent = viewport.transform.GetChild(0).gameObject;

        // Must be saved before anything scrolls viewContent, because ResetViewContent returns to
        // this value.
        viewcontentpos = viewContent.transform.localPosition;

        TvButtonSelect = UIRoot.transform.Find("TvButtonSelect").gameObject;
        MallRoot = UIRoot.transform.Find("MallRoot").gameObject;
        // The highlight stays hidden until SetSelectButton parents it to a button.
        TvButtonSelect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the scrolled content back where UIAwake found it.
    /// </summary>
    public static void ResetViewContent()
    {
        viewContent.transform.localPosition = viewcontentpos;
    }

    /// <summary>
    /// 在scene切换的时候，初始化资源引用
    /// </summary>
    public static void UIInit()
    {
        // Each reference is null-checked, so this can run before UIAwake without throwing.
        if (tempSceneBG != null)
        {
            tempSceneBG.texture = null;
            tempSceneBG.gameObject.SetActive(false);
        }
        if (sceneBG != null)
        {
            sceneBG.texture = null;
            sceneBG.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            sceneBG.gameObject.SetActive(false);
        }
        if (viewport != null)
        {
            viewport.SetActive(false);
        }
        // Runs after the textures are dropped, so the background images no longer hold them and
        // they can be freed.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The image is sized to the texture's pixel size, so a 1024×768 texture gives a 1024×768 rect;
    /// a null texture throws on tx.width.
    /// </summary>
    public static void SetTempBackground(Texture2D tx)
    {
        tempSceneBG.texture = tx;
        tempSceneBG.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tx.width, tx.height);
        tempSceneBG.gameObject.SetActive(true);
    }

    public static void SetBackground(Texture2D tx)
    {
        sceneBG.texture = tx;
        sceneBG.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tx.width, tx.height);
        sceneBG.gameObject.SetActive(true);
    }

    /// <summary>
    /// 背景圖窗口
    /// </summary>
    /// <param name="left">左邊緣坐標，以子母畫面左上角為(0,0)</param>
    /// <param name="top">上邊緣坐標</param>
    /// <param name="width">寬</param>
    /// <param name="height">高</param>
    public static void SetViewport(int left, int top, int width, int height)
    {
        RectTransform rt = viewport.GetComponent<RectTransform>();
        // Top is negated because Unity's local y grows upward while the parameter counts down from
        // the top.
        rt.localPosition = new Vector3(left, -top, 0);
        rt.sizeDelta = new Vector2(width, height);
        // The content starts the same size as the window, so nothing scrolls until
        // SetViewContentHeight makes it taller.
        SetViewContentSize(rt.sizeDelta);
        viewport.SetActive(true);
    }

    public static void SetViewContentSize(Vector2 size)
    {
        RectTransform rect = viewContent.GetComponent<RectTransform>();
        rect.sizeDelta = size;
    }

    /// <summary>
    /// Only the height changes, and the width from SetViewport is kept.
    /// </summary>
    public static void SetViewContentHeight(float height)
    {
        RectTransform rect = viewContent.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
    }

    /// <summary>
    /// Moves the content vertically to the given local y, keeping its x and z.
    /// </summary>
    public static void SetViewStart(float startHeight)
    {
        RectTransform rect = viewContent.GetComponent<RectTransform>();
        rect.localPosition = new Vector3(rect.localPosition.x, startHeight, rect.localPosition.z);
    }

    //----------------------------------------------------------------
    public static void FadeInit(List<GameObject> targets, int startOpacity, int endOpacity, int frame)
    {
        fadeTargets = targets;
        fadeStart = startOpacity;
        fadeEnd = endOpacity;
        currentOpacity = fadeStart;
        fadeFrames = frame;
        // The difference is cast to float before dividing, so FadeInit(t, 0, 255, 30) gives 8.5
        // per step and reaches 255 after 30 calls; a frame count of 0 gives an infinite step,
        // which the range check below clamps to the end value.
        fadeSpeed = (float)(endOpacity - startOpacity) / fadeFrames;
        isFade = true;
    }

    public static void FadeUpdate()
    {
        try
        {
            currentOpacity += fadeSpeed;
            // Any overshoot outside 0–255 snaps straight to fadeEnd. For example, starting at 250
            // with a step of 8, the next value of 258 becomes fadeEnd.
            if (currentOpacity < 0 || currentOpacity > 255)
            {
                currentOpacity = fadeEnd;
            }

            foreach (GameObject targetObj in fadeTargets)
            {
                // The tag picks which Image, RawImage or Text parts of the object get the new
                // alpha. Untagged or unknown tags fall to default, which fades only the object's
                // own Image.
                switch (targetObj.tag)
                {
                    case "BG":
                        {
                            RawImage targetBG = targetObj.GetComponent<RawImage>();
                            targetBG.color = OpacityChange(targetBG.color);
                            break;
                        }
                    case "Button":
                        {
                            Image targetButtonImage = targetObj.GetComponent<Image>();
                            targetButtonImage.color = OpacityChange(targetButtonImage.color);
                            break;
                        }
                    case "ButtonFont":
                        {
                            Image targetButtonImage = targetObj.GetComponent<Image>();
                            targetButtonImage.color = OpacityChange(targetButtonImage.color);

                            // Child texts are visited in order and the loop stops at the first
                            // inactive one, so any later children are left at their old alpha.
                            for (int i = 0; i < targetObj.transform.GetChild(0).childCount; i++)
                            {
                                GameObject textObj = targetObj.transform.GetChild(0).GetChild(i).gameObject;
                                if (textObj.activeSelf)
                                {
                                    Image textImage = textObj.GetComponent<Image>();
                                    textImage.color = OpacityChange(textImage.color);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    case "ButtonPic":
                        {
                            Image targetButtonImage = targetObj.GetComponent<Image>();
                            targetButtonImage.color = OpacityChange(targetButtonImage.color);
                            //button
                            RawImage buttonBaseRImage = targetObj.transform.GetChild(0).GetComponent<RawImage>();
                            buttonBaseRImage.color = OpacityChange(buttonBaseRImage.color);
                            //Texts
                            for (int i = 0; i < targetObj.transform.GetChild(1).childCount; i++)
                            {
                                GameObject textObj = targetObj.transform.GetChild(1).GetChild(i).gameObject;
                                if (textObj.activeSelf)
                                {
                                    Image textImage = textObj.GetComponent<Image>();
                                    textImage.color = OpacityChange(textImage.color);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            //Pics
                            for (int i = 0; i < targetObj.transform.GetChild(2).childCount; i++)
                            {
                                GameObject picObj = targetObj.transform.GetChild(2).GetChild(i).gameObject;
                                if (picObj.activeSelf)
                                {
                                    Image picImage = picObj.GetComponent<Image>();
                                    picImage.color = OpacityChange(picImage.color);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    case "Text":
                        {
                            for (int i = 0; i < targetObj.transform.childCount; i++)
                            {
                                GameObject textObj = targetObj.transform.GetChild(i).gameObject;
                                if (textObj.activeSelf)
                                {
                                    Image textImage = textObj.GetComponent<Image>();
                                    textImage.color = OpacityChange(textImage.color);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    case "Slider":
                        {
                            // Child 0 supplies the background Image, and the first child of child
                            // 1 supplies the fill Image.
                            Image targetButtonImage = targetObj.transform.GetChild(0).GetComponent<Image>();
                            targetButtonImage.color = OpacityChange(targetButtonImage.color);

                            Image sliderImage = targetObj.transform.GetChild(1).GetChild(0).GetComponent<Image>();
                            sliderImage.color = OpacityChange(sliderImage.color);
                            break;
                        }
                    case "ReplayText":
                        for (int i = 0; i < targetObj.transform.childCount; i++)
                        {
                            GameObject replayObj = targetObj.transform.GetChild(i).gameObject;
                            if (replayObj.activeSelf)
                            {
                                Image replayImage = replayObj.GetComponent<Image>();
                                // Each active child may carry an Image, a Text or both. Either one
                                // is faded only if present.
                                if (replayImage != null)
                                    replayImage.color = OpacityChange(replayImage.color);

                                Text replayText = replayObj.GetComponent<Text>();
                                if (replayText != null)
                                    replayText.color = OpacityChange(replayText.color);
                            }
                            else
                            {
                                break;
                            }
                        }
                        break;
                    default:
                        {
                            Image targetImage = targetObj.GetComponent<Image>();
                            targetImage.color = OpacityChange(targetImage.color);
                            break;
                        }

                }
            }

            // The counter goes down once per call, so the fade ends after the frame count given to
            // FadeInit.
            if (--fadeFrames <= 0)
            {
                isFade = false;
            }
        }
        catch
        {
            isFade = false;
        }

    }

    /// <summary>
    /// Keeps the RGB values and replaces only the alpha, dividing by 255 because Color channels run
    /// from 0 to 1.
    /// </summary>
    private static Color OpacityChange(Color c)
    {
        return new Color(c.r, c.g, c.b, currentOpacity / 255);
    }

    public static void AdaptMask()
    {
        // Once CanvasMask is set, later calls return at once, so the two bars are built only once.
        if (CanvasMask)
        {
            return;
        }
        float height, width;
        CanvasMask = GameObject.Find("CanvasMask").gameObject;
        height = OVal.marginTB3; //解決iphoneX黑邊問題
        width = OVal.GameWidth;

        URawImage topMask = new URawImage(CanvasMask);
        topMask.SetSize(width, height);
        topMask.SetColor(new OColor(0, 0, 0));
        // The two black bars are marginTB3 tall and GameWidth wide. One is offset by GameHeight/2
        // + height and the other by GameHeight/2, which places them symmetrically on the two sides
        // of the game area. The x cast happens before the division, so a width of 541 gives −270.
        topMask.SetRImgLocation((int)-width / 2, (int)-(OVal.GameHeight / 2 + height));

        URawImage bottomMask = new URawImage(CanvasMask);
        bottomMask.SetSize(width, height);
        bottomMask.SetColor(new OColor(0, 0, 0));
        bottomMask.SetRImgLocation((int)-width / 2, (int)(OVal.GameHeight / 2));

    }

    /// <summary>
    /// Tv版专用方法 
    /// 标记TvButtonList按钮列表的索引为 TvButtonListIndex > -1 
    /// TvButtonListIndex > -1 : 按键枚举下标 的下标
    /// TvButtonListIndex == -1 : 按键还未初始化
    /// </summary>
    /// <param name="direction">(=1 按键自增) (=0 按键自减) </param>
    public static void SetSelectButton(int direction)
    {
        if (TvButtonList.Count <= 0)
            return;
        // On entering selection the index resets to −1, so the first step lands on index 0 going
        // forward or on the last button going backward.
        if (!IsSelectState)
        {
            IsSelectState = true; TvButtonListIndex = -1;
        }

        // The list is re-sorted on every call, so the order follows the buttons' current screen
        // positions rather than the order they were added.
        TvButtonList.Sort(TvButtonSort);
        int tries = 0;

        // Only 1 and 0 move the highlight; any other value returns after the sort without changing
        // the index.
        if (direction == 1)
        {
            TvButtonListIndex++;
            // Indices wrap around. For example, with 3 buttons and index 2, the next step goes to
            // 0, and if button 0 is inactive it moves on to 1.
            if (TvButtonListIndex > TvButtonList.Count - 1)
                TvButtonListIndex = 0;
            while (!TvButtonList[TvButtonListIndex].gameObject.activeInHierarchy)
            {
                // If no button is active in the hierarchy, this stops after Count attempts,
                // leaving the index on an inactive button and the highlight where it was.
                if (++tries >= TvButtonList.Count)
                    return;
                TvButtonListIndex++;
                if (TvButtonListIndex > TvButtonList.Count - 1)
                    TvButtonListIndex = 0;
            }
            if (TvButtonSelect == null)
                TvButtonSelect = Object.Instantiate(Resources.Load("Prefab/TvButtonSelect")) as GameObject;
            // The highlight becomes a child of the chosen button, centred on it with scale 1 and
            // the same sizeDelta, so it covers the button exactly.
            TvButtonSelect.transform.SetParent(TvButtonList[TvButtonListIndex].transform);
            TvButtonSelect.gameObject.SetActive(true);
            TvButtonSelect.transform.localPosition = new Vector3(0, 0, 0);
            TvButtonSelect.transform.localScale = new Vector3(1, 1, 1);
            TvButtonSelect.gameObject.GetComponent<RectTransform>().sizeDelta =
                TvButtonList[TvButtonListIndex].GetComponent<RectTransform>().sizeDelta;

            return;
        }
        else if (direction == 0)
        {
            TvButtonListIndex--;
            if (TvButtonListIndex < 0)
                TvButtonListIndex = TvButtonList.Count - 1;
            while (!TvButtonList[TvButtonListIndex].gameObject.activeInHierarchy)
            {
                if (++tries >= TvButtonList.Count)
                    return;
                TvButtonListIndex--;
                if (TvButtonListIndex < 0)
                    TvButtonListIndex = TvButtonList.Count - 1;
            }
            if (TvButtonSelect == null)
                TvButtonSelect = Object.Instantiate(Resources.Load("Prefab/TvButtonSelect")) as GameObject;
            TvButtonSelect.transform.SetParent(TvButtonList[TvButtonListIndex].transform);
            TvButtonSelect.gameObject.SetActive(true);
            TvButtonSelect.transform.localPosition = new Vector3(0, 0, 0);
            TvButtonSelect.transform.localScale = new Vector3(1, 1, 1);
            TvButtonSelect.gameObject.GetComponent<RectTransform>().sizeDelta =
                TvButtonList[TvButtonListIndex].GetComponent<RectTransform>().sizeDelta;
            return;
        }
    }


    /// <summary>
    /// 退出光标选择菜单
    /// </summary>
    public static void EscSelect()
    {
        // The index and the list are kept, and because IsSelectState is false the next
        // SetSelectButton call restarts from −1.
        IsSelectState = false;
        if (TvButtonSelect != null)
            TvButtonSelect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 在选择菜单模式下触发按钮点击事件
    /// </summary>
    public static void EnterClick()
    {
        if (!IsSelectState || TvButtonList.Count <= 0)
            return;
        // The highlighted button's own click handlers run first, before the scene-specific
        // handling below.
        TvButtonList[TvButtonListIndex].onClick.Invoke();//执行按钮消息

        // In an SCUI scene that has custom items, the buttons are searched from last to first.
        // Only the first one whose TvIsSelect returns true is passed to cmdButton.
        if (OVal.scene is SCUI)
        {
            SCUI scene = OVal.scene as SCUI;
            DCustomUiItem[] items = scene.GetScuiItems();
            if (items.Length > 0)
            {
                List<UButton> buttons = scene.GetScuiButtons();
                for (int i = buttons.Count - 1; i >= 0; i--)
                {
                    if (buttons[i].TvIsSelect())
                    {
                        scene.cmdButton(buttons[i]);
                        break;
                    }
                }
            }
        }

        // Every successful press ends selection mode and hides the highlight.
        EscSelect();
    }

    //手柄选择提示的排序方法（左右上下位置）
    public static int TvButtonSort(Button a, Button b)
    {
        // World positions are compared. A higher y sorts first, and on an equal y a smaller x
        // sorts first, giving rows from top to bottom read left to right. For example, a button at
        // (100, 300) comes before one at (50, 200).
        if (a.transform.position.y > b.transform.position.y)
            return -1;
        else if (a.transform.position.y < b.transform.position.y)
            return 1;
        else
        {
            if (a.transform.position.x > b.transform.position.x)
                return 1;
            else if (a.transform.position.x < b.transform.position.x)
                return -1;
            else
                return 0;
        }
    }
}
