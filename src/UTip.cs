/*
 * Creates a tip panel from the "Prefab/UTip" resource under the given parent or UCanvas.UIRoot and
 * shows the info text. Both the root Button and its child named "Button" call BtTip, which only
 * deactivates the panel, so SetActive(true) can show it again until Dispose destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class UTip
{
    private Text tip;

    public Button btn;

    private GameObject tipobject;

    private RectTransform rect;

    private Button btconfirm;
    
    public UTip(GameObject parent = null,string info= "")
    {

        tipobject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UTip")) as GameObject;

        if (parent!=null)
        {
            tipobject.transform.SetParent(parent.transform,false);
        }
        else
        {
            tipobject.transform.SetParent(UCanvas.UIRoot.transform);
        }

        btn = tipobject.GetComponent<Button>();
        // The child names "Button" and "Text" must match the prefab, or GetComponent is called on
        // a null Find result.
        btconfirm = btn.transform.Find("Button").GetComponent<Button>();
        btconfirm.onClick.AddListener(() => BtTip());
        rect = btn.gameObject.GetComponent<RectTransform>();
        tip = btn.transform.Find("Text").GetComponent<Text>();
        btn.onClick.AddListener(()=> BtTip());
        tip.text = info;
    }

    public void SetBtnLocation(int left, int top)
    {
        float x = left;
        float y = top;
        // Top is negated so it counts downward, so top 40 gives local y -40.
        rect.localPosition = new Vector3(x, -y, 0);
    }

    public void BtTip()
    {
        tipobject.gameObject.SetActive(false);
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(tipobject);
    }

    public void SetText(string info)
    {
        tip.text = info;
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            // Making it the last sibling draws the tip above the other children of its parent.
            tipobject.transform.SetAsLastSibling();   
        }
        tipobject.gameObject.SetActive(active);
    }

    
}
