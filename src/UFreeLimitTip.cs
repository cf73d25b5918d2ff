/*
 * Wraps a confirm and cancel tip dialog built from the Prefab/FreeLimitTip resource. The
 * constructor instantiates it, parents it, centres it, wires both buttons and sets its two texts.
 * The other methods change the texts or visibility, or destroy the dialog. Confirming hides the
 * dialog and sends the flower count from OFreeLimit through OMain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UFreeLimitTip {
    private Text tip;
    private Text textTitle;
    private GameObject tipobject;

    private Button btconfirm;
    private Button btncancel;
    //构造函数
    public UFreeLimitTip(GameObject parent = null, string info ="",string title="")
    {
        tipobject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/FreeLimitTip")) as GameObject;
        if (parent!=null)
        {
            tipobject.transform.SetParent(parent.transform,false);
        }
        else
        {
            tipobject.transform.SetParent(UCanvas.UIRoot.transform);
        }
        // Position and scale are reset after parenting, so both parenting paths end centred at
        // unit scale.
        tipobject.GetComponent<RectTransform>().anchoredPosition3D = UnityEngine.Vector3.zero;
        tipobject.transform.localScale = UnityEngine.Vector3.one;

        btncancel = tipobject.transform.Find("BtnCancel").GetComponent<UnityEngine.UI.Button>();
        btncancel.onClick.AddListener(() => { BtnCancel(); });

        btconfirm = tipobject.transform.Find("BtnOK").GetComponent<UnityEngine.UI.Button>();
        btconfirm.onClick.AddListener(() => { BtnAward(); });

        this.tip = tipobject.transform.Find("Info").GetComponent<UnityEngine.UI.Text>();
        tip.text = info;
        textTitle = tipobject.transform.Find("Title").GetComponent<UnityEngine.UI.Text>();
        textTitle.text = title;
          
    }

    /// <summary>
    /// 点击取消
    /// </summary>
    public void BtnCancel()
    {
        this.tipobject.gameObject.SetActive(false);
    }

    public void BtnAward()
    {
        this.tipobject.gameObject.SetActive(false);
        int needflower = OFreeLimit.instance.GetNeedFlower();
        // A count of zero or below is raised to 1, so this method always sends at least one
        // flower; for example, 0 becomes 1.
        if (needflower<=0)
        {
            needflower = 1;
        }
        OMain.GetInstance().SendFlower(needflower);
    }
    /// <summary>
    /// 销毁
    /// </summary>
    public void Dispose()
    {
        // After this the wrapper holds a destroyed object, so none of its other methods can be
        // used.
        UnityEngine.Object.Destroy(this.tipobject);
    }

    public void SetTitle(string info)
    {
        this.textTitle.text = info;

    }
    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="info"></param>
    public void SetInfo(string info)
    {
        this.tip.text = info;
    }
    /// <summary>
    /// 选项激活
    /// </summary>
    /// <param name="active"></param>
    public void SetActive(bool active)
    {
        if (active)
        {
            // Making it the last sibling draws the dialog above the other children of the same
            // parent.
            tipobject.transform.SetAsLastSibling();
        }
        tipobject.gameObject.SetActive(active);
    }
}
