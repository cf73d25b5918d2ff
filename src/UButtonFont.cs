/*
 * Wraps one Prefab/ButtonFont instance as a UI button with a two-sprite background and a UFont
 * label. The constructor parents the prefab and caches its parts. SetBG fills sps and sizes the
 * button, and the hit test, SetTextCenter and isInRange all read those, so SetBG runs first.
 * SetText hands writeX and writeY by ref to UFont.SetButtonFont, and SetTextCenter and
 * SetSizeFitText read them later. DestroyBtn releases the object and DestroyBtnTexture releases
 * the textures, each on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;



public class UButtonFont
{
    private const int preFontNum = 12;

    public Button btn;                                      //按钮组合

    public DCustomUiItem item;
    public int iIndex;
    public Dictionary<string, System.Object> tag;    // 附加信息

    public Sprite[] sps = new Sprite[2];                    //按键所含两张图片
    private GameObject btn_obj;
    private GameObject btnTxt;
    private Image btn_bg;
    private RectTransform btn_rt;
    private RectTransform txt_rt;

    private float writeX = 0;
    private float writeY = 0;

    private Texture2D bg;                           //复制体，为了销毁Texture，不能用button中所含图型销毁

    public UButtonFont(GameObject parent = null)
    {
        //通过外部调用, 可能会有个容器,在这里进行读取
        btn_obj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/ButtonFont")) as GameObject;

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
        // Stays transparent until SetBG gets a non-empty texture, so a text-only button draws no
        // box.
        btn_bg.color = new Color(0, 0, 0, 0);
        btn_rt = btn_obj.GetComponent<RectTransform>();
        btn_rt.localScale = new Vector3(1f, 1f, 1f);

        btnTxt = btn_obj.transform.GetChild(0).gameObject;
        txt_rt = btnTxt.GetComponent<RectTransform>();

        // The sound plays only over an opaque pixel of the normal sprite, so clicks in transparent
        // gaps are silent.
        btn.onClick.AddListener(() =>
        {
            if (IsClickEffective())
                OVal.data.system.SEClick.Play();
        });
    }

    /// <summary>
    /// Top grows downward while local y grows upward, so SetLocation(100, 40) gives (100, -40, 0).
    /// </summary>
    public void SetLocation(int left, int top)
    {
        float x = left;
        float y = top;
        btn_rt.localPosition = new Vector3(x, -y, 0);
    }

    public void SetBG(Texture2D[] txs)
    {
        // A zero-by-zero first texture counts as empty and nothing changes; txs must still hold a
        // non-null first entry.
        if (txs[0].width == 0 && txs[0].height == 0) { return; }        //是空图片
        btn_bg.color = new Color(1f, 1f, 1f, 1f);
        bg = txs[0];

        //正常，高亮
        sps[0] = Sprite.Create(txs[0], new Rect(0, 0, txs[0].width, txs[0].height), new Vector2(0.5f, 0.5f));
        if (txs.Length > 1)
        {
            // A 1x1 second texture means no pressed image, so pressing reuses the normal sprite.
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

        //两张图片，一张为平时，一张为按下图片
        btn_bg.sprite = sps[0];
        SpriteState state = new SpriteState();
        state.pressedSprite = sps[1];
        btn.spriteState = state;
    }

    /// <summary>
    /// False makes pressing show the normal sprite, which removes press feedback; true restores the
    /// second sprite. Both need SetBG to have filled sps.
    /// </summary>
    public void ClosePressState(bool is_ShowEffect)
    {
        SpriteState state = new SpriteState();
        if (!is_ShowEffect)
        {
            state.pressedSprite = sps[0];
            state.disabledSprite = sps[0];
        }
        else
        {
            state.pressedSprite = sps[1];
            state.disabledSprite = sps[0];
        }
        btn.spriteState = state;
    }

    /// <summary>
    /// The offset is from the button origin with y negated; a null color uses the system UI font
    /// color.
    /// </summary>
    public void SetText(string btn_text, int txt_offsetX, int txt_offsetY, OColor color = null)
    {
        txt_rt.localPosition = new Vector3(txt_offsetX, -txt_offsetY, 0);

        if (color == null)
        {
            UFont.SetButtonFont(btnTxt, btn_text, OVal.data.system.FontUiColor, preFontNum, ref writeX, ref writeY);
        } 
        else 
        {
            UFont.SetButtonFont(btnTxt, btn_text, color, preFontNum, ref writeX, ref writeY);
        }
    }

    public void SetText(string btn_text, OColor color = null)
    {
        if (color == null)
        {
            UFont.SetButtonFont(btnTxt, btn_text, OVal.data.system.FontUiColor, preFontNum, ref writeX, ref writeY);
        }
        else
        {
            UFont.SetButtonFont(btnTxt, btn_text, color, preFontNum, ref writeX, ref writeY);
        }
    }

    public void SetTextCenter()
    {
        // Uses writeX as the label width and UFont.fontHeight as its height: a 200x60 button with
        // writeX 80 and fontHeight 20 gives (100 - 40, -30 + 10) = (60, -20).
        float textX = writeX * 0.5f;
        float textY = (UFont.fontHeight) * 0.5f;

        Vector2 sizeDelta = btn_rt.sizeDelta;
        txt_rt.localPosition = new Vector3(sizeDelta.x / 2 - textX, -sizeDelta.y / 2 + textY, 0);
    }

    public void SetSizeFitText()
    {
        // Replaces the size set by SetBG with the last measured label width and the font height.
        btn_rt.sizeDelta = new Vector2(writeX, UFont.fontHeight);
    }

    public void SetDisplay(bool isShow)
    {
        btn_obj.SetActive(isShow);
    }

    public void SetEnable(bool enable)
    {
        btn.interactable = enable;
    }

    //鼠标点击区域(模糊位置,用于有缝隙的按钮)
    public bool IsClickEffective()
    {
        if (null == sps[0]) { return false; }

        Texture2D hot_pot = sps[0].texture;

        // Textures of at most 2x2 pixels never register a hit.
        if (hot_pot.width <= 2 && hot_pot.height <= 2)
        {
            return false;
        }

        // Turns the cursor into a texture pixel. x is the screen offset from the button origin
        // divided by the canvas zoom. y adds the texture height to the vertical offset, which is
        // negative below the origin, since GetPixel counts rows from the bottom. With height 60,
        // zoom 1 and the cursor 15 units below the origin, the row is 45.
        float posX = (Input.mousePosition.x - Camera.main.WorldToScreenPoint(btn_rt.position).x) / OVal.GameCanvasZoom;
        //Input.mousePosition.x为鼠标位置,Camera.main.WorldToScreenPoint(btn_rt.position).x
        float posY = (hot_pot.height + (Input.mousePosition.y - Camera.main.WorldToScreenPoint(btn_rt.position).y) / OVal.GameCanvasZoom);
        //Input.mousePosition.y为鼠标位置,disp_button.position.y
        float alpha = hot_pot.GetPixel((int)posX, (int)posY).a;
        return (alpha > 0);
    }

    //销毁按钮
    public void DestroyBtn()
    {
        // Unregisters the Button from either UCanvas list before destroying the object; textures
        // stay for DestroyBtnTexture.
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

    /// <summary>
    /// 释放btn纹理方法
    /// </summary>
    public void DestroyBtnTexture()
    {
        //销毁Texture
        if (sps[0] != null)
        {
            // If the pressed sprite fell back to the normal one, both calls hit the same texture.
            UnityEngine.Object.Destroy(sps[0].texture);
        }
        if (sps[1] != null)
        {
            UnityEngine.Object.Destroy(sps[1].texture);
        }

    }
    /// <summary>
    /// 鼠标是否在大概区域内
    /// </summary>
    /// <returns></returns>
    public bool isInRange()
    {
        // Maps the cursor through Camera.main into UCanvas.ChoiceManage local space and tests a
        // box running right and down from btn_rt.localPosition, edges included: at (100, -40) with
        // size 200x60 it accepts x from 100 to 300 and y from -100 to -40.
        float mouseX = Input.mousePosition.x;
        float mouseY = Input.mousePosition.y;
        Vector3 posWorld = Camera.main.ScreenToWorldPoint(new Vector3(mouseX, mouseY, Input.mousePosition.z));
        Vector3 posLocal = UCanvas.ChoiceManage.transform.InverseTransformPoint(posWorld);
        Vector3 posLocalVet = new Vector3(posLocal.x, posLocal.y, 0);
        float Width = btn_rt.sizeDelta.x;
        float Height = btn_rt.sizeDelta.y;
        if (posLocalVet.x < btn_rt.localPosition.x || posLocalVet.x > btn_rt.localPosition.x + Width || posLocalVet.y < btn_rt.localPosition.y - Height || posLocalVet.y > btn_rt.localPosition.y)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是否被选中。
    /// </summary>
    /// <returns></returns>
    public bool TvIsSelect()
    {
        // True when the TV list entry at TvButtonListIndex shares this button's world position and
        // this button's size matches TvButtonSelect; the index must be inside the list.
        if (UCanvas.TvButtonList[UCanvas.TvButtonListIndex].transform.position == btn.transform.position && btn_rt.sizeDelta == UCanvas.TvButtonSelect.gameObject.GetComponent<RectTransform>().sizeDelta)
        {
            return true;
        }
        return false;
    }

    //鼠标点击
    public bool BeClicked()
    {
        // Needs both an opaque pixel under the cursor and the cursor inside the box.
        if (IsClickEffective() && isInRange())
        {
            return true;
        }
        return false;
    }
}
