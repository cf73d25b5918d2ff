/*
 * Builds and runs one shop entry in the mall screen. The constructor creates the entry's parts
 * under UCanvas.MallRoot: frame, base, picture, name, price text, buy button and two status
 * pictures. It records each part in rImgs, txts or btns so Dispose can destroy it. A buy click
 * either hands the purchase to the current SMall scene or, when the entry is free, counts it in
 * SMall.currentItemList, applies the entry's variable changes through AddAttri and refreshes price
 * and visibility. SetFreePrice and NorepeatSet read the shared SMall.useItemList and
 * SMall.currentItemList tables, which must hold this entry's counts where they are looked up.
 */
using UnityEngine;
using Frame.File;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MallItemUI
{

    public DMall.ShopItem data;

    /// <summary>
    /// Second id given at construction; the buy button passes it to SMall.ButtonClick together with
    /// data.itemId.
    /// </summary>
    private int itemid;

    private URawImage itemBG; //商品框
    private URawImage alreadyBuy; //已购买图片
    private URawImage itemNoBuyPic;
    private UButton buybt; //购买按钮
    private Text itemPrice; //价格
    /// <summary>
    /// Set only by SetFreePrice; until that runs it stays false, so clicks take the scene purchase
    /// path.
    /// </summary>
    private bool isfree;

    /// <summary>
    /// Prefix for the entry's picture names, made lowercase by ToLower; the flower picture uses
    /// SMall.FlowerPath instead.
    /// </summary>
    private string UIPath = "Game/Graphics/UI/".ToLower();

    /// <summary>
    /// Each part created in the constructor is listed here so Dispose can remove it; the Contains
    /// checks keep each object listed once.
    /// </summary>
    public List<URawImage> rImgs = new List<URawImage>();
    public List<Text> txts = new List<Text>();
    public List<UButton> btns = new List<UButton>();

    //构造
    public MallItemUI(DMall.ShopItem _data, int _itemid)
    {
        data = _data;
        itemid = _itemid;

        // itemBG is the root of the entry: every later part is parented to it or to its children,
        // so placing it at PosX, PosY moves the whole entry.
        itemBG = new URawImage(UCanvas.MallRoot);
        itemBG.SetRImgPic(OBitmap.LoadBitmap(UIPath + data.itemdiPic.Name));
        itemBG.SetRImgLocation(data.PosX, data.PosY);
        itemBG.SetSize(data.Width, data.Height);
        if (!rImgs.Contains(itemBG))
        {
            rImgs.Add(itemBG);
        }

        URawImage itemdi = new URawImage(itemBG.gameObject); //商品底框
        itemdi.SetRImgPic(OBitmap.LoadBitmap(UIPath + data.itembg.Name));
        itemdi.SetRImgLocation(data.itembg.posX, data.itembg.posY);
        itemdi.SetSize(data.itembgW, data.itembgH);
        if (!rImgs.Contains(itemdi))
        {
            rImgs.Add(itemdi);
        }


        URawImage itempic = new URawImage(itemdi.gameObject); //商品图
        itempic.SetRImgPic(OBitmap.LoadBitmap(UIPath + data.itemPic.Name));
        // Centers the picture inside the base frame; e.g. a 120x100 base with an 80x60 picture
        // places it at (20, 20).
        itempic.SetRImgLocation((data.itembgW - data.itemPicW) / 2, (data.itembgH - data.itemPicH) / 2);
        itempic.SetSize(data.itemPicW, data.itemPicH);
        if (!rImgs.Contains(itempic))
        {
            rImgs.Add(itempic);
        }


        GameObject nameObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
        Text textname = nameObj.GetComponent<Text>();
        textname.transform.SetParent(itemBG.gameObject.transform);
        RectTransform rect = textname.GetComponent<RectTransform>();
        // Top-left anchors and pivot make localPosition measure from the frame's top-left corner;
        // the Y value is negated so a positive NamePosY moves the text down.
        rect.anchorMax = new Vector2(0, 1);
        rect.anchorMin = new Vector2(0, 1);
        rect.pivot = new Vector2(0, 1);
        textname.transform.localScale = new Vector3(1, 1, 1);
        textname.alignment = TextAnchor.UpperLeft;
        textname.text = data.Name;
        textname.transform.localPosition = new Vector3(data.NamePosX, -data.NamePosY, 0); //位置
        textname.fontSize = data.NameSize; //字号
        if (!txts.Contains(textname))
        {
            txts.Add(textname);
        }
        textname.color = OVal.data.system.FontUiColor.GetUnityColor();

        URawImage flower = new URawImage(itemBG.gameObject); //花
        flower.SetRImgPic(OBitmap.LoadBitmap(SMall.FlowerPath));
        flower.SetRImgLocation(data.FlowerPosX, data.FlowerPosY);
        if (!rImgs.Contains(flower))
        {
            rImgs.Add(flower);
        }

        GameObject priceObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
        itemPrice = priceObj.GetComponent<Text>();
        itemPrice.transform.SetParent(itemBG.gameObject.transform);
        rect = itemPrice.GetComponent<RectTransform>();
        rect.anchorMax = new Vector2(0, 1);
        rect.anchorMin = new Vector2(0, 1);
        rect.pivot = new Vector2(0, 1);
        itemPrice.transform.localScale = new Vector3(1, 1, 1);
        itemPrice.alignment = TextAnchor.UpperLeft;
        // Shows the configured price; SetFreePrice may later replace it with the zero price text.
        itemPrice.text = data.itemPrice + "朵"; //价格
        itemPrice.transform.localPosition = new Vector3(data.itemPricePosX, -data.itemPricePosY, 0);
        itemPrice.fontSize = data.itemPriceFontSize; //字号
        itemPrice.color = OVal.data.system.FontUiColor.GetUnityColor();
        if (!txts.Contains(itemPrice))
        {
            txts.Add(itemPrice);
        }

        DButton buybutton = OVal.data.system.Buttons[data.buyButton.index];
        buybt = new UButton(itemBG.gameObject);//购买按钮
        buybt.SetBtnLocation(data.buyButton.PosX, data.buyButton.PosY);
        buybt.SetBtnBG(buybutton.LoadAllImage());
        // The lambda reads the constructor argument and the itemid field when clicked, so the
        // click routes through ButtonClick with this entry's ids.
        buybt.btn.onClick.AddListener(() =>
        {
            ButtonClick(_data.itemId, itemid);
        });
        if (!btns.Contains(buybt))
        {
            btns.Add(buybt);
        }

        // alreadyBuy and itemNoBuyPic sit exactly where the buy button is and start hidden;
        // NorepeatSet chooses which of the three is shown.
        alreadyBuy = new URawImage(itemBG.gameObject); //已购图片
        alreadyBuy.SetRImgPic(OBitmap.LoadBitmap(UIPath + data.Buypic.Name));
        alreadyBuy.SetRImgLocation(data.buyButton.PosX, data.buyButton.PosY);
        alreadyBuy.SetDisplay(false);
        if (!rImgs.Contains(alreadyBuy))
        {
            rImgs.Add(alreadyBuy);
        }

        itemNoBuyPic = new URawImage(itemBG.gameObject);
        itemNoBuyPic.SetRImgPic(OBitmap.LoadBitmap(UIPath + data.itemNoBuyPic.Name));
        itemNoBuyPic.SetRImgLocation(data.buyButton.PosX, data.buyButton.PosY);
        itemNoBuyPic.SetDisplay(false);
        if (!rImgs.Contains(itemNoBuyPic))
        {
            rImgs.Add(itemNoBuyPic);
        }
    }

    //购买按钮时
    private void ButtonClick(int goods_id, int itemid)
    {
        // A paid entry is handed to the SMall scene; a free one increments this entry's count in
        // SMall.currentItemList, starting it at 1 when the id is missing.
        if (!isfree)
        {
            SMall scene = OVal.scene as SMall;
            scene.ButtonClick(goods_id, itemid);
        }
        else
        {
            if (SMall.currentItemList.ContainsKey(data.itemId))
            {
                SMall.currentItemList[data.itemId]++;
            }
            else
            {
                SMall.currentItemList.Add(data.itemId, 1);
            }

            // AddAttri also recomputes the price through SetFreePrice, then NorepeatSet updates
            // the slot; e.g. use count 2 and current count 1 make the entry free, the click raises
            // current to 2, the configured price returns and, without BuyRepeat, the bought mark
            // replaces the button.
            AddAttri();
            NorepeatSet();
        }
    }

    public void Dispose()
    {
        // Buttons and texts are destroyed and their lists set to null, so the entry cannot be
        // disposed or rebuilt afterwards; images are destroyed last.
        foreach (var i in btns)
        {
            i.DestroyBtn();
        }
        btns.Clear();
        btns = null;

        foreach (var i in txts)
        {
            UnityEngine.Object.DestroyObject(i.gameObject);
        }
        txts.Clear();
        txts = null;

        foreach (var i in rImgs)
        {
            i.DestroyRImg();
        }
    }


    /// <summary>
    /// Picks what occupies the button slot. ItemState 2 shows only the no-buy picture. Otherwise
    /// the button shows when the entry has no positive use count, when BuyRepeat is set, or when a
    /// type 2 entry still has more uses than current purchases; in the remaining cases the bought
    /// mark shows instead.
    /// </summary>
    public void NorepeatSet()
    {
        //禁止
        if (data.ItemState == 2)
        {
            itemNoBuyPic.gameObject.SetActive(true);
            alreadyBuy.gameObject.SetActive(false);
            buybt.btn.gameObject.SetActive(false);
        }
        else
        {
            //商品已购买过
            if (SMall.useItemList.ContainsKey(data.itemId))
            {
                if (SMall.useItemList[data.itemId] > 0)
                {
                    //是否可重复购买 和 使用过次数是否大于0
                    if ((data.type == 2 && SMall.useItemList[data.itemId] > SMall.currentItemList[data.itemId]) || data.BuyRepeat)
                    {
                        alreadyBuy.gameObject.SetActive(false);
                        buybt.btn.gameObject.SetActive(true);
                    }
                    else
                    {
                        //如为非重置类消费免费本显示已购标记
                        alreadyBuy.gameObject.SetActive(true);
                        buybt.btn.gameObject.SetActive(false);
                    }
                }
                else
                {
                    alreadyBuy.gameObject.SetActive(false);
                    buybt.btn.gameObject.SetActive(true);
                }
            }
            else
            {
                //未购买过 显示可购买
                alreadyBuy.gameObject.SetActive(false);
                buybt.btn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only type 2 entries change here: they become free, with the zero price text, while
    /// useItemList exceeds currentItemList for this id, and otherwise show the configured price.
    /// Other types keep their existing price text and isfree.
    /// </summary>
    public void SetFreePrice()
    {
        if (data.type == 2)  //免费模式
        {
            if (SMall.useItemList.ContainsKey(data.itemId))
            {
               
                    if (SMall.useItemList[data.itemId] > SMall.currentItemList[data.itemId])
                    {
                        itemPrice.text = "0朵";
                        isfree = true;
                    }
                    else
                    {
                        itemPrice.text = data.itemPrice + "朵";
                        isfree = false;
                    }
                
            }
            else
            {
                itemPrice.text = data.itemPrice + "朵";
                isfree = false;
            }
        }
      
    }

    /// <summary>
    /// Applies each configured change to game variables in list order: op 0 sets the variable to
    /// value, 1 adds, 2 subtracts, 3 multiplies, 4 divides with integer division, 5 keeps the
    /// remainder, other ops leave it unchanged. E.g. variable 10 with op 4 and value 3 becomes 3.
    /// SetFreePrice runs at the end even when the list is empty.
    /// </summary>
    public void AddAttri(bool addtimes = true)
    {
        if (data.attrilist.Count > 0)
        {
            for (int i = 0; i < data.attrilist.Count; i++)
            {
                DMall.Mallatrri attri = data.attrilist[i];
                OVal.print(attri.op);

                int value = 0;
                switch (attri.op)
                {
                    case 0:
                        value = OVal.system.vars.GetVar(attri.id);
                        value = attri.value;
                        OVal.system.vars.SetVar(attri.id, value);
                        break;

                    case 1:
                        value = OVal.system.vars.GetVar(attri.id);
                        value += attri.value;
                        OVal.system.vars.SetVar(attri.id, value);
                        break;

                    case 2:
                        value = OVal.system.vars.GetVar(attri.id);
                        value -= attri.value;
                        OVal.system.vars.SetVar(attri.id, value);
                        break;

                    case 3:
                        value = OVal.system.vars.GetVar(attri.id);
                        value *= attri.value;
                        OVal.system.vars.SetVar(attri.id, value);
                        break;

                    case 4:
                        value = OVal.system.vars.GetVar(attri.id);
                        value /= attri.value;
                        OVal.system.vars.SetVar(attri.id, value);
                        break;

                    case 5:
                        value = OVal.system.vars.GetVar(attri.id);
                        value %= attri.value;
                        OVal.system.vars.SetVar(attri.id, value);
                        break;
                }
            }
        }
        SetFreePrice();
    }

}
