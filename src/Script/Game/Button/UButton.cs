using System;
using UnityEngine;
using UnityEngine.UI;

public class UButton
{
    public Button btn;
    public DCustomUiItem item;
    public int iIndex;
    public bool isCheckClick = true;

    public UButton(GameObject parent) { throw new NotImplementedException(); }

    public void SetBtnBG(Texture2D[] txs) { throw new NotImplementedException(); }

    public void SetBtnLocation(int left, int top) { throw new NotImplementedException(); }

    public void SetBtnScale(float x, float y) { throw new NotImplementedException(); }

    public void SetDisplay(bool isShow) { throw new NotImplementedException(); }

    public void SetChecked(bool isChecked) { throw new NotImplementedException(); }

    public bool IsClickEffective() { throw new NotImplementedException(); }

    public bool isInRange() { throw new NotImplementedException(); }

    public bool TvIsSelect() { throw new NotImplementedException(); }

    public void DestroyBtn() { throw new NotImplementedException(); }
}
