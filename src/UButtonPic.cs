/*
 * Wraps one Prefab/ButtonPic instance: a button whose children are a RawImage picture (index 0), a
 * name label (1), a date label (2) and an Image named TimeLimitIcon. SetBG sizes the button from
 * its textures, SetPic or SetPicBack fills and sizes the picture, and SetNameText and SetDateText
 * draw the labels through UFont. The icon is realigned to the picture's local position when it is
 * set up or shown. SetBaseButton blanks the picture, icon and labels for an empty slot, and
 * DestroyBtn unregisters and destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class UButtonPic
{
    private const int preNameFontNum = 10;
    private const int preDateFontNum = 16;

    public bool isCheckClick = true;

    public Button btn;                                      //按钮组合

    public GameObject btn_obj;
    public GameObject pic_obj;                              //图本体父物体
    public GameObject nameText;                             //名称父物体
    public GameObject dateText;                             //游玩时长父物体

    private Sprite[] sps = new Sprite[2];                   //按键所含两张图片

    private Image btn_bg;
    private RawImage pic;

    private RectTransform btn_rt;
    private RectTransform pic_rt;
    private RectTransform nameText_rt;
    private RectTransform dateText_rt;
    private RectTransform timeLimitFreeIcon_rt;

    /// <summary>
    /// Receive by-ref values from UFont.SetButtonFont for the name and date labels respectively.
    /// </summary>
    private float nameWriteX = 0;
    private float dateWriteX = 0;
    private float nameWriteY = 0;
    private float dateWriteY = 0;

    private Image timeLimitFreeIcon;

    /// <summary>
    /// With no parent the button goes under UCanvas.UIRoot. The prefab's child order and a
    /// TimeLimitIcon child carrying an Image are required, since the lookups below rely on them.
    /// </summary>
    public UButtonPic(GameObject parent = null)
    {
        btn_obj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/ButtonPic")) as GameObject;

        if (parent != null)
        {
            btn_obj.transform.SetParent(parent.transform);
        }
        else
        {
            btn_obj.transform.SetParent(UCanvas.UIRoot.transform);
        }

        btn = btn_obj.GetComponent<Button>();
        btn_bg = btn_obj.GetComponent<Image>();
        btn_rt = btn_obj.GetComponent<RectTransform>();
        btn_rt.localScale = new Vector3(1f, 1f, 1f);

        pic_obj = btn_obj.transform.GetChild(0).gameObject;
        pic_rt = pic_obj.GetComponent<RectTransform>();
        pic = pic_obj.GetComponent<RawImage>();


        nameText = btn_obj.transform.GetChild(1).gameObject;
        nameText_rt = nameText.GetComponent<RectTransform>();


        dateText = btn_obj.transform.GetChild(2).gameObject;
        dateText_rt = dateText.GetComponent<RectTransform>();

        // Unlike UButtonFont, the click sound plays with no pixel hit test.
        btn.onClick.AddListener(() =>
        {

            OVal.data.system.SEClick.Play();
        });

        timeLimitFreeIcon = btn_obj.transform.Find("TimeLimitIcon").GetComponent<Image>();
        timeLimitFreeIcon_rt = timeLimitFreeIcon.gameObject.GetComponent<RectTransform>();

    }

    /// <summary>
    /// 此方法只供选择背景和图片使用！
    /// 好像并不需要。
    /// </summary>
    /// <param name="pUButtonPic"></param>
    /// <param name="pTransform"></param>
    public void AgainBinding(UButtonPic pUButtonPic, Transform pTransform)
    {
        // Rebinds the fields of pUButtonPic, not of this instance, to the existing hierarchy at
        // pTransform, using the same child layout as the constructor. Scale and parent are left as
        // they are. Each call adds another click-sound listener to that Button, so repeated calls
        // on one Button play the sound more than once per click.
        pUButtonPic.btn_obj = pTransform.gameObject;

        pUButtonPic.btn = pUButtonPic.btn_obj.GetComponent<Button>();
        pUButtonPic.btn_bg = pUButtonPic.btn_obj.GetComponent<Image>();
        pUButtonPic.btn_rt = pUButtonPic.btn_obj.GetComponent<RectTransform>();

        pUButtonPic.pic_obj = pUButtonPic.btn_obj.transform.GetChild(0).gameObject;
        pUButtonPic.pic_rt = pUButtonPic.pic_obj.GetComponent<RectTransform>();
        pUButtonPic.pic = pUButtonPic.pic_obj.GetComponent<RawImage>();


        pUButtonPic.nameText = pUButtonPic.btn_obj.transform.GetChild(1).gameObject;
        pUButtonPic.nameText_rt = pUButtonPic.nameText.GetComponent<RectTransform>();


        pUButtonPic.dateText = pUButtonPic.btn_obj.transform.GetChild(2).gameObject;
        pUButtonPic.dateText_rt = pUButtonPic.dateText.GetComponent<RectTransform>();

        pUButtonPic.btn.onClick.AddListener(() =>
        {
            OVal.data.system.SEClick.Play();
        });

        pUButtonPic.timeLimitFreeIcon = pUButtonPic.btn_obj.transform.Find("TimeLimitIcon").GetComponent<Image>();
        pUButtonPic.timeLimitFreeIcon_rt = pUButtonPic.timeLimitFreeIcon.gameObject.GetComponent<RectTransform>();

    }

    /// <summary>
    /// Top grows downward, so y is negated as in UButtonFont.
    /// </summary>
    public void SetLocation(int left, int top)
    {
        float x = left;
        float y = top;
        btn_rt.localPosition = new Vector3(x, -y, 0);
    }

    /// <summary>
    /// Unlike UButtonFont there is no empty-texture check: the first texture always sets the sprite
    /// and the button size, and a 1x1 second texture reuses the normal sprite.
    /// </summary>
    public void SetBG(Texture2D[] txs)
    {
        //正常，高亮
        sps[0] = Sprite.Create(txs[0], new Rect(0, 0, txs[0].width, txs[0].height), new Vector2(0.5f, 0.5f));
        if (txs.Length > 1)
        {
            if (txs[1].width == 1 && txs[1].height == 1)
            {
                sps[1] = sps[0];
            }
            else
            {
                sps[1] = Sprite.Create(txs[1], new Rect(0, 0, txs[1].width, txs[1].height), new Vector2(0.5f, 0.5f));
            }
        }
        else
        {
            sps[1] = sps[0];
        }

        btn_rt.sizeDelta = new Vector2(txs[0].width, txs[0].height);

        //两张图片，一张为平时，一张为鼠标移动图片
        btn_bg.sprite = sps[0];
        // The second sprite serves both the highlighted and the pressed state.
        SpriteState state = new SpriteState();
        state.pressedSprite = sps[1];
        state.highlightedSprite = sps[1];
        btn.spriteState = state;
    }

    //伸缩是依左下角对齐
    public void SetPic(Texture2D tx, int pic_offsetX, int pic_offsetY, float zoom)
    {
        // Textures narrower than a quarter of the screen (integer division) keep their pixel size
        // and ignore zoom, while wider ones are scaled. On a 1920-wide screen the threshold is
        // 480, and a 1920x1080 texture with zoom 0.25 becomes 480x270.
        pic_rt.localPosition = new Vector3(pic_offsetX, -pic_offsetY, 0);
        if (tx.width < Screen.width / 4)
        {
            pic_rt.sizeDelta = new Vector2(tx.width, tx.height);
        }
        else
        {
            pic_rt.sizeDelta = new Vector2(tx.width * zoom, tx.height * zoom);
        }

        pic.texture = tx;
        pic_obj.SetActive(true);
    }

    public void SetPicBack(System.Object notify)
    {
        // A notify that is not a Texture yields null, which is still assigned to the picture.
        Texture screenShot = notify as Texture;
        if (pic_rt != null)
        {
            DSaveData dataSave = OVal.data.system.SaveData;
            // Position comes from the save data. Size is a quarter of the screen, rounded to whole
            // pixels, times save zoom / 25 over the canvas zoom. Save zoom 25 and canvas zoom 1
            // give scale 1, so a 1920x1080 screen yields (int)480.5 by (int)270.5 = 480x270.
            float scale = dataSave.zoom / 25.0f / OVal.GameCanvasZoom;

            //只有缩小过画面才能保存截图。
            pic_rt.localPosition = new Vector3(dataSave.picX, -dataSave.picY, 0);
            pic_rt.sizeDelta = new Vector2((int)(Screen.width / 4f + 0.5f) * scale, (int)(Screen.height / 4f + 0.5f) * scale);
            pic.texture = screenShot;
            pic_obj.SetActive(true);

            //检测是否有效果
            if (timeLimitFreeIcon.gameObject.activeSelf)
            {
                // A hidden icon is left where it is; only a visible one follows the picture.
                timeLimitFreeIcon.transform.localPosition = pic_obj.transform.localPosition;
            }
        }
    }

    /// <summary>
    /// 清除 Pic,数据日期,更新时间 等信息 (用于当前没有选中信息时使用)
    /// </summary>
    public void SetBaseButton()
    {
        // Hides the picture and icon and resets every glyph under both labels.
        pic_obj.SetActive(false);
        timeLimitFreeIcon.gameObject.SetActive(false);
        ClearChild(nameText);
        ClearChild(dateText);
    }

    /// <summary>
    /// 清除子物体上的 Image组件
    /// </summary>
    /// <param name="Parent"></param>
    public void ClearChild(GameObject Parent)
    {

        // Each direct child must carry an Image. Its sprite is cleared, it returns to the parent
        // origin and it is deactivated.
        foreach (Transform cTransform in Parent.transform)
        {
            Image cImage = cTransform.GetComponent<Image>();
            cImage.sprite = null;
            cTransform.localPosition = new Vector3(0f, 0f, 0f);
            cTransform.gameObject.SetActive(false);
        }

    }

    public void SetTimeLimitFreeIcon()
    {
        // Loads the icon bitmap, builds a sprite pivoted at its top-left (0, 1), sizes the icon to
        // the bitmap and aligns it with the picture, but leaves it hidden until
        // IsShowTimeLimitIcon(true). Each call creates a new Sprite.
        timeLimitFreeIcon.gameObject.SetActive(false);
        Texture2D tx = OBitmap.LoadBitmap("cloud_Limit_free.png");
        timeLimitFreeIcon.sprite = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0, 1));
        timeLimitFreeIcon_rt.sizeDelta = new Vector2(tx.width, tx.height);
        timeLimitFreeIcon.transform.localPosition = pic_obj.transform.localPosition;
    }
    public void IsShowTimeLimitIcon(bool b_IsShow)
    {
        // Showing the icon realigns it, so it follows a picture moved after setup.
        timeLimitFreeIcon.gameObject.SetActive(b_IsShow);
        if (b_IsShow)
            timeLimitFreeIcon.transform.localPosition = pic_obj.transform.localPosition;
    }

    //文字偏移量
    public void SetNameText(string name, int txt_offsetX, int txt_offsetY, OColor color = null)
    {

        // The offset is from the button origin with y negated; a null color uses the system UI
        // color, and preNameFontNum goes to UFont.
        nameText_rt.localPosition = new Vector3(txt_offsetX, -txt_offsetY, 0);

        if (color != null)
        {
            UFont.SetButtonFont(nameText, name, color, preNameFontNum, ref nameWriteX, ref nameWriteY);
        }
        else
        {
            UFont.SetButtonFont(nameText, name, OVal.data.system.FontUiColor, preNameFontNum, ref nameWriteX, ref nameWriteY);
        }
    }

    public void SetDateText(string date, int txt_offsetX, int txt_offsetY, OColor color = null)
    {
        // Same as SetNameText, but with the date label and its own constant and write fields.
        dateText_rt.localPosition = new Vector3(txt_offsetX, -txt_offsetY, 0);

        if (color != null)
        {
            UFont.SetButtonFont(dateText, date, color, preDateFontNum, ref dateWriteX, ref dateWriteY);
        }
        else
        {
            UFont.SetButtonFont(dateText, date, OVal.data.system.FontUiColor, preDateFontNum, ref dateWriteX, ref dateWriteY);
        }
    }

    //显示或隐藏该按钮
    public void SetDisplay(bool isShow)
    {
        btn_obj.SetActive(isShow);
    }

    //销毁按钮
    public void DestroyBtn()
    {
        // Same cleanup as UButtonFont.DestroyBtn; the background and picture textures are not
        // destroyed here.
        if (UCanvas.TvButtonList.Contains(btn))
        {
            UCanvas.TvButtonList.Remove(btn);
        }

        if (UCanvas.GameList.Contains(btn))
        {
            UCanvas.GameList.Remove(btn);
        }

        UnityEngine.Object.Destroy(btn_obj);
    }

}
