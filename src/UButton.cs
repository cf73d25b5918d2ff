using System;
using UnityEngine;
using UnityEngine.UI;

public class UButton
{
    public Button btn;                                      //按钮组合
    public DCustomUiItem item;
    public int iIndex;
    public bool isCheckClick = true;                        //点击透明处不算点击

    private Sprite[] sps = new Sprite[2];                   //按键所含两张图片
    private GameObject btn_obj;
    private Image btn_bg;
    private RectTransform btn_rt;

    public UButton(GameObject parent)
    {
        btn_obj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Button")) as GameObject;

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

        btn.onClick.AddListener(() =>
        {
            //自定义界面的按钮执行其事件
            if (item != null && OVal.scene is SCUI)
            {
                ((SCUI)OVal.scene).cmdButton(this);
            }
            if (!isCheckClick || IsClickEffective())
            {
                OVal.data.system.SEClick.Play();
            }
        });
    }

    public void SetBtnBG(Texture2D[] txs)
    {
        if (txs[0].width == 0 && txs[0].height == 0) { return; }        //是空图片

        //正常，高亮
        sps[0] = Sprite.Create(txs[0], new Rect(0, 0, txs[0].width, txs[0].height), new Vector2(0.5f, 0.5f));
        if (txs.Length > 1 && !(txs[1].width == 1 && txs[1].height == 1))
        {
            sps[1] = Sprite.Create(txs[1], new Rect(0, 0, txs[1].width, txs[1].height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            sps[1] = sps[0];
        }

        btn_rt.sizeDelta = new Vector2(txs[0].width, txs[0].height);

        btn_bg.sprite = sps[0];
        SpriteState state = new SpriteState();
        state.pressedSprite = sps[1];
        state.highlightedSprite = sps[1];
        btn.spriteState = state;
    }

    public void SetBtnLocation(int left, int top)
    {
        btn_rt.localPosition = new Vector3(left, -top, 0);
    }

    public void SetBtnScale(float x, float y)
    {
        btn_rt.localScale = new Vector3(x, y, 1f);
    }

    public void SetDisplay(bool isShow)
    {
        btn_obj.SetActive(isShow);
    }

    //选中时显示高亮图片
    public void SetChecked(bool isChecked)
    {
        btn_bg.sprite = isChecked ? sps[1] : sps[0];
    }

    //鼠标点击区域(模糊位置,用于有缝隙的按钮)
    public bool IsClickEffective()
    {
        if (null == sps[0]) { return false; }

        Texture2D hot_pot = sps[0].texture;

        if (hot_pot.width <= 2 && hot_pot.height <= 2)
        {
            return false;
        }

        float posX = (Input.mousePosition.x - Camera.main.WorldToScreenPoint(btn_rt.position).x) / OVal.GameCanvasZoom;
        float posY = (hot_pot.height + (Input.mousePosition.y - Camera.main.WorldToScreenPoint(btn_rt.position).y) / OVal.GameCanvasZoom);
        float alpha = hot_pot.GetPixel((int)posX, (int)posY).a;
        return (alpha > 0);
    }

    //鼠标是否在大概区域内
    public bool isInRange()
    {
        Vector3 posWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 posLocal = btn_rt.parent.InverseTransformPoint(posWorld);
        float Width = btn_rt.sizeDelta.x * btn_rt.localScale.x;
        float Height = btn_rt.sizeDelta.y * btn_rt.localScale.y;
        if (posLocal.x < btn_rt.localPosition.x || posLocal.x > btn_rt.localPosition.x + Width || posLocal.y < btn_rt.localPosition.y - Height || posLocal.y > btn_rt.localPosition.y)
        {
            return false;
        }
        return true;
    }

    //是否被选中
    public bool TvIsSelect()
    {
        if (UCanvas.TvButtonList[UCanvas.TvButtonListIndex].transform.position == btn.transform.position && btn_rt.sizeDelta == UCanvas.TvButtonSelect.gameObject.GetComponent<RectTransform>().sizeDelta)
        {
            return true;
        }
        return false;
    }

    //销毁按钮
    public void DestroyBtn()
    {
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
