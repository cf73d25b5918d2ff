/*
 * Shows a full-screen tip panel with a text message, built from the UIHPTips prefab, and removes
 * it when the panel is clicked or AutoDestroy is called. The constructor stores the new instance
 * in OVal.uhplosetip, and both teardown paths clear that global before destroying the object, so
 * it points to the tip only while that tip is on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UHpLoseTip {
    public GameObject tipobject;
    private Text textinfo;
    private Button BG;
    //构造函数
    public UHpLoseTip(GameObject parent = null, string info = "")
    {
        OVal.uhplosetip = this;
        tipobject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/UIHPTips")) as GameObject;
        if (parent!=null)
        {
            tipobject.transform.SetParent(parent.transform,false);
        }
        else
        {
            tipobject.transform.SetParent(UCanvas.UIRoot.transform);
        }
        tipobject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        tipobject.GetComponent<RectTransform>().localPosition = new Vector3(OVal.iosToUnityGameWidth/2.0f, -OVal.iosToUnityGameHeight /2.0f, 0.0f);
        this.textinfo =  tipobject.transform.Find("bG/Text").GetComponent<UnityEngine.UI.Text>();

        textinfo.text = info;

        //设置界面
        tipobject.GetComponent<RectTransform>().sizeDelta = new Vector2(OVal.iosToUnityGameWidth,OVal.iosToUnityGameHeight);
        // Places the bG child near the top edge: with a game height of 640 its local y is 640/2 -
        // 45 = 275.
        tipobject.transform.Find("bG").GetComponent<RectTransform>().localPosition = new Vector3(0, OVal.iosToUnityGameHeight/2-45 , 0.0f);

        //点击绑定
        BG = tipobject.GetComponent<Button>();
        BG.onClick.AddListener(() => { BgClick(); });

    }
    /// <summary>
    /// BG被点击
    /// </summary>
    private void BgClick()
    {
        OVal.uhplosetip = null;
        UnityEngine.Object.Destroy(this.tipobject);
    }

    public void AutoDestroy()
    {
        OVal.uhplosetip = null;
        UnityEngine.Object.Destroy(this.tipobject);
    }
}
