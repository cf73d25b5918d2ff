/*
 * Builds a message panel from the FailTip prefab under a given parent or the UI root and shows the
 * given text. Clicking its button runs the optional callback, and Dispose destroys the panel and
 * drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;
public class UFailTip
{
    Text tip;
    GameObject tipobject;
    RectTransform rect;
    Button btconfirm;
    System.Action callBack;
    public UFailTip(GameObject parent  = null,string info = "",System.Action callBack = null)
    {
        this.callBack = callBack;
        tipobject = GameObject.Instantiate(Resources.Load("Prefab/FailTip")) as GameObject;
        if (parent != null)
        {
            tipobject.transform.SetParent(parent.transform, false);
        }
        else
        {
            tipobject.transform.SetParent(UCanvas.UIRoot.transform);
        }
        tipobject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        tipobject.transform.localScale = Vector3.one;
        btconfirm = tipobject.transform.Find("Button").GetComponent<Button>();
        // The lambda calls BtTip, so while callBack is null, clicks do nothing.
        btconfirm.onClick.AddListener(()=> { BtTip(); });
        rect = tipobject.gameObject.GetComponent<RectTransform>();
        tip = tipobject.transform.Find("Text").GetComponent<Text>();
        tip.text = info;
    }
        
    public void SetBtnLocation(int left, int top)
    {
        // Moves the whole panel, not the button, with top measured downward.
        rect.localPosition = new Vector3(left, top * -1, 0);
    }

    public void BtTip()
    {
        if (callBack != null)
        {
            callBack();
        }
    }

    public void Dispose()
    {
		GameObject.Destroy(tipobject);
        callBack = null;
    }

    public void SetText(string info)
    {
        tip.text = info;
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            // Making it the last sibling draws the panel above its siblings before it is shown.
            tipobject.transform.SetAsLastSibling();
        }
        tipobject.gameObject.SetActive(active);
    }
}
