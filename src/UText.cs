/*
 * Creates a text object from the "Prefab/Text" resource and places it under the given parent, or
 * under UCanvas.UIRoot when none is given. SetText hands rendering to UFont.SetButtonFont and
 * passes writeX and writeY by reference, so the write position is kept between calls, and Width
 * returns whatever writeX that call leaves. ClearText zeroes writeX and hides the active child
 * objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UText
{
    public DCustomUiItem item;
    public string cIndexStr;
    /// <summary>描画用ゲームオブジェクト</summary>
    private GameObject txt_obj;

    /// <summary>描画用のRectTransform</summary>
    private RectTransform txt_rt;

    /// <summary>X書き込み位置</summary>
    private float writeX;

    /// <summary>Y書き込み位置</summary>
    private float writeY;

    /// <summary>一度に描画するテキスト数</summary>
    private const int preNum = 12;
    
    public UText(GameObject parent = null)
    {
        txt_obj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Text")) as GameObject;
        if (parent != null)
        {
            // Passing false keeps the prefab's local position and scale relative to the new
            // parent, while the fallback branch below keeps its world position instead.
            txt_obj.transform.SetParent(parent.transform, false);
        }
        else
        {
            txt_obj.transform.SetParent(UCanvas.UIRoot.transform);
        }
        txt_rt = txt_obj.GetComponent<RectTransform>();
    }

    public GameObject gameObject
    {
        get
        {
            return txt_obj;
        }
    }

    /// <summary>Textの横の大きさ</summary>
    public float Width
    {
        get
        {
            return writeX;
        }
    }
    /// <summary>TextのLocationを設定する</summary>
    /// <param name="left">Left座標</param>
    /// <param name="top">Top座標</param>
    public void SetLocation(int left, int top)
    {
        float x = left;
        float y = top;
        // Y is negated so that top counts downward, so top 20 gives local y -20.
        txt_rt.localPosition = new Vector3(x, -y, 0);
    }

    /// <summary>テキストを描画する</summary>
    /// <param name="txt_text">テキスト内容</param>
    public void SetText(string txt_text, OColor color = null)
    {
        if (color == null)
        {
            // Without a color, the system UI font color from OVal is used, and preNum 12 is passed
            // through.
            UFont.SetButtonFont(txt_obj, txt_text, OVal.data.system.FontUiColor, preNum, ref writeX, ref writeY);
        }
        else
        {
            UFont.SetButtonFont(txt_obj, txt_text, color, preNum, ref writeX, ref writeY);
        }
    }

    public void ClearText()
    {
        writeX = 0;
        for (int i = 0; i < txt_obj.transform.childCount; i++)
        {
            var ch = txt_obj.transform.GetChild(i).gameObject;
            // Hiding stops at the first inactive child, so children that are active, active,
            // inactive, active leave the fourth still shown.
            if (ch.activeSelf)
            {
                ch.SetActive(false);
            }
            else
            {
                break;
            }
        }
    }

    public void SetDisplay(bool isShow)
    {
        txt_obj.SetActive(isShow);
    }

    /// <summary>Textを解放する</summary>
    public void DestroyText()
    {
        UnityEngine.Object.Destroy(txt_obj);
    }
}
