/*
 * Deserializes the mall screen layout and its item catalog from an OReadData stream and answers
 * item queries against it. The constructor reads in strict order: background and pictures, flower
 * counter position and font, buttons, purchase dialog pictures, then a counted list of ShopItem
 * records, with each nested class consuming its own fixed field sequence from the same reader. It
 * also resets the shared SMall.currentItemList to a zero entry per item id. When bytes remain, it
 * reads an optional trailer of hotspot-unlock items. Most queries combine the catalog with
 * SMall.useItemList, a per-item count held outside this class.
 */
using System;
using System.Collections.Generic;

public class DMall
{
    public PicNoPos MallBg;
    public PicPos RightPic;
    public int RemainFlowerPosX;
    public int RemainFlowerPosY;
    public string RemainFlowerFont;
    public int RemainFlowerFontSize;
    public PicPos FlowerPic;
    public int RemainFlowerNumPosX;
    public int RemainFlowerNumPosY;
    public MallButton RechargeButton;
    public MallButton PrizeButt;
    public MallButton CloseButton;
    /// <summary>
    /// 购买提示图片
    /// </summary>
    public PicNoPos BuyTipPic;
    /// <summary>
    /// 是
    /// </summary>
    public MallButton BuyConfirmButton;
    /// <summary>
    /// 否
    /// </summary>
    public MallButton BuyCancelButton;
    /// <summary>
    /// 购买成功图片
    /// </summary>
    public PicNoPos BuySuccessPic;
    /// <summary>
    /// 购买失败图片
    /// </summary>
    public PicNoPos BuyFailePic;



    /// <summary>
    /// After a full read, ShopItemList holds exactly ItemNum entries; a zero or negative count
    /// leaves it empty.
    /// </summary>
    public int ItemNum;
    public List<ShopItem> ShopItemList = new List<ShopItem>();
    /// <summary>
    /// Version and HpItemNum stay 0 when the stream ends after the item list.
    /// </summary>
    public int version=0;
    public int HpItemNum=0;
    public List<HpItem> hpitems = new List<HpItem>();

    public DMall(OReadData read)
    {
        // Every read must match the writer's field order exactly; reordering or inserting a read
        // shifts every field after it.
        MallBg = new PicNoPos(read);
        RightPic = new PicPos(read);
        RemainFlowerPosX = read.ReadInt();
        RemainFlowerPosY = read.ReadInt();
        RemainFlowerFont = read.ReadString();
        RemainFlowerFontSize = read.ReadInt();
        FlowerPic = new PicPos(read);
        RemainFlowerNumPosX = read.ReadInt();
        RemainFlowerNumPosY = read.ReadInt();
        RechargeButton = new MallButton(read);
        PrizeButt = new MallButton(read);
        CloseButton = new MallButton(read);
        BuyTipPic = new PicNoPos(read);
        BuyConfirmButton = new MallButton(read);
        BuyCancelButton = new MallButton(read);
        BuySuccessPic = new PicNoPos(read);
        BuyFailePic = new PicNoPos(read);
        ItemNum = read.ReadInt();
        for (int i = 0; i < ItemNum; i++) {
            ShopItem item=new ShopItem(read);
            ShopItemList.Add(item);
        }
        //创建一个词典来记录内容:商品条目
        SMall.currentItemList.Clear();
        for (int i = 0; i < ShopItemList.Count; i++) {
            SMall.currentItemList.Add(ShopItemList[i].itemId, 0);
        }
        //增加道具解锁热点 
        if (read.Length() > read.Position()) {
            version = read.ReadInt();
            HpItemNum = read.ReadInt();
            for (int i = 0; i < HpItemNum; i++) {
                // HpItem has no reader constructor, so its three fields are read here in the order
                // id, unlock flag, info.
                HpItem hpitem = new HpItem();
                hpitem.itemid = read.ReadInt();
                hpitem.IsUnLockHp = read.ReadInt();
                hpitem.info = read.ReadString();
                // Only exact repeats, with the same id, flag and info, are dropped; entries
                // differing in any field are all kept.
                if (!hpitems.Exists(h => h.itemid == hpitem.itemid && h.IsUnLockHp == hpitem.IsUnLockHp && h.info == hpitem.info)) {
                    hpitems.Add(hpitem);
                }
                
            }
            
        }
        
    }

    /// <summary>
    /// Returns -2 for an id not in the catalog, so callers must tell that apart from a real price.
    /// </summary>
    public int ItemPrice(int itemid)
        {
        foreach (var item in ShopItemList) {
            if (item.itemId == itemid) {
                return item.itemPrice;
                }
            }
        return -2;
        }
    /// <summary>
    /// 道具是热点道具中才可购买
    /// </summary>
    public bool IsBigLiftBuy()
        {
        // Applies only when isNormalGame is false. It refreshes the counts, then returns true if
        // any item with a positive count matches an entry in OVal.mall's list, not this instance's
        // list, that has type 3 and ItemState 1.
        if (OVal.isNormalGame==false) {
            SMall.UpdateLocalMall(-2);
            foreach (var item1 in SMall.useItemList.Keys) {
                if (SMall.useItemList[item1] > 0) {
                    for (int i = 0; i < OVal.mall.ShopItemList.Count; i++) {
                        DMall.ShopItem item = OVal.mall.ShopItemList[i];
                        if (item1 == item.itemId&& item.type==3 && item.ItemState == 1) {
                            return true;
                        }
                    }
                }
               
            }
        }
        return false;
        }
    /// <summary>
    /// 显示道具解锁界面
    /// </summary>
    /// <returns></returns>
    public bool IsBuyHpItem()
        {
        if (OVal.isNormalGame == false) {
            SMall.UpdateLocalMall(-2);
            for (int i = 0; i < hpitems.Count; i++) {
                // Requires an unlock flag of 1 and a positive count. ContainsKey is checked before
                // the indexer, so an id with no count entry counts as not owned.
                if (hpitems[i].IsUnLockHp == 1 &&SMall.useItemList.ContainsKey(hpitems[i].itemid) && SMall.useItemList[hpitems[i].itemid] > 0) {
                    return true;
                   }
                }
            return false;
            }
        return false;
        }
    /// <summary>
    /// 读取热点数据
    /// </summary>
    public ShopItem GetBuyHpItem()
        {
            // Uses the same condition as IsBuyHpItem but without the mode check or refresh. It
            // returns the catalog entry for the first matching hotspot item; if that id is not in
            // the catalog, the scan moves on to the next hotspot item.
            for (int i = 0; i < hpitems.Count; i++) {
                if (hpitems[i].IsUnLockHp == 1 && SMall.useItemList.ContainsKey(hpitems[i].itemid)&& SMall.useItemList[hpitems[i].itemid] > 0) {
                     foreach (var item in ShopItemList) {
                                if (item.itemId == hpitems[i].itemid) {
                                   return item;
                        }
                    }
                    }
                }
            return null;
        }
    public bool IsBuyHPitem()
        {
        // Unlike IsBuyHpItem, this needs only a key in useItemList; the count and game mode are
        // ignored.
        for (int i = 0; i < hpitems.Count; i++) {
            if (hpitems[i].IsUnLockHp == 1 && SMall.useItemList.ContainsKey(hpitems[i].itemid)) {
                return true;
                }
            }
        return false;
        }
    public string GetItemName(int index)
        {
        // Returns the first catalog name with this id, or null when none matches.
        for (int i = 0; i < ShopItemList.Count; i++) {
            if (index == ShopItemList[i].itemId) {
                return ShopItemList[i].Name;
                }
            }
        return null;
        }
    /// <summary>
    /// 判断是否可以重复购买道具
    /// </summary>
    /// <returns><c>true</c>, if repeat buy was ised, <c>false</c> otherwise.</returns>
    /// <param name="index">Index.</param>
    public bool IsRepeatBuy(int index)
        {
        // An id not in the catalog counts as not repeatable.
        for (int i = 0; i < ShopItemList.Count; i++) {
            if (index == ShopItemList[i].itemId) {
                return ShopItemList[i].BuyRepeat;
                }
            }
        return false;
        }
    public bool IsNumItem(int index)
        {
        for (int i = 0; i < ShopItemList.Count; i++) {
            // True only for a catalog item with this id and type 2.
            if (index == ShopItemList[i].itemId && ShopItemList[i].type == 2) {
                return true;
                }
            }

        return false;
        }
    public int IsHaveHpItem()
        {
        // Ignores useItemList and returns the first unlock-flagged hotspot item whose catalog
        // entry has ItemState 1, checked in hotspot order. Returns -1 when none matches.
        for (int i = 0; i < hpitems.Count; i++) {
            if (hpitems[i].IsUnLockHp == 1) {
                foreach (var item in ShopItemList) {
                    if (item.itemId == hpitems[i].itemid && item.ItemState == 1) {
                        return item.itemId;
                        }

                    }
                }
            }
        return -1;
        }
    public ShopItem GetShopItem(int id)
        {
        // Returns the first item with this id, or null.
        foreach (var item in ShopItemList) {
            if (item.itemId == id) {
                return item;
                }
            }
        return null;
        }


    //背景空的图片
    public class PicNoPos
    {
        public int Length;//：整型也有数据的长度
        public int type;//：这是单个数据的类型
        public string Name;
        /// <summary>
        /// Reads three fields in order: length, type, then name. Length is stored but not used to
        /// bound the read.
        /// </summary>
        public PicNoPos(OReadData read)
        {
            Length = read.ReadInt();
            type = read.ReadInt();
            Name = read.ReadString();
        }
    }
    /// <summary>
    /// 通用坐标类。
    /// </summary>
    public class PicPos
    {
        //长度（int）也有数据的长度也算上的：
        public int Length;
        //类型（int） //这是单个数据的类型
        public int type;
        //图片名称（string）.
        public string Name;
        //坐标X（int）
        public int posX;
        //坐标Y（int）
        public int posY;

        /// <summary>
        /// Reads the same three fields as PicNoPos, followed by the X and Y coordinates.
        /// </summary>
        public PicPos(OReadData read)
        {
            Length = read.ReadInt();
            type = read.ReadInt();
            Name = read.ReadString();
            posX = read.ReadInt();
            posY = read.ReadInt();
        }
    }
    /// <summary>
    /// 按钮（索引）（特别短）
    /// </summary>
    public class MallButton
    {
        //长度：整型也有数据的长度也算上的：
        public int Length;
        //索引：表示按钮对应的索引
        public int index;
        //坐标X
        public int PosX;
        //坐标Y
        public int PosY;

        /// <summary>
        /// Reads four ints in order: length, index, X and Y.
        /// </summary>
        public MallButton(OReadData read)
        {
            Length = read.ReadInt();
            index = read.ReadInt();
            PosX = read.ReadInt();
            PosY = read.ReadInt();
        }
    }

    /// <summary>
    /// 1-商店主界面里面物品组
    /// </summary>
    public class ShopItem
    { //：整型也有数据的长度也算上的：
        public int Length;
        //物品id:这个是物品的任意编号系统，旨在区分不同物品的编号
        public int itemId;
        //坐标x：表示的是Item的坐标
        public int PosX;
        //坐标Y
        public int PosY;
        //宽度
        public int Width;
        //： Item的高度
        public int Height;
        //物品名称：这是物品的名称，在这里用字符串，便于开发者使用
        public string Name;
        //物品名称坐标X ：这里时物品名称的坐标
        public int NamePosX;
        //物品名称坐标Y
        public int NamePosY;
        //物品名称字体大小：这里是名称字体的大小
        public int NameSize;
        //物品名称字体：
        public string FontName;
        //字体颜色 ：这使用的字体的颜色
        public string FontColor;
        //物品类型：
        public int type;
        //物品展示图片 是一个结构体：这是简介所用的图片包含图片的文件名，图片类型，这里的文件名如果上是空，代表使用默认图片
        public PicNoPos itemPic;
        //图片宽度：这个是对应的图片的宽度
        public int itemPicW;
        //图片高度：这个是对应图片的高度
        public int itemPicH;
        // itemBg（浮标的图片与坐标）  //是一个结构体对应物品标签背后的MASK结构体
        public PicPos itembg;
        //图片宽度
        public int itembgW;
        //图片高度
        public int itembgH;
        //物品价格：这是该物品对应的价格
        public int itemPrice;
        //Flower图片坐标x 
        public int FlowerPosX;
        //Flower图片坐标Y  
        public int FlowerPosY;
        //价格坐标x//用来显示物品标签中的价格的坐标
        public int itemPricePosX;
        //价格坐标Y  
        public int itemPricePosY;
        //价格字体大小//上述价格的字体的大小
        public int itemPriceFontSize;
        //物品描述e 详细描述该物品的作用效果//详细描述该物品的作用效果
        public string itemDesc;
        //是否可以重复购买//这里标记了该物品是否可以重复购买
        public bool BuyRepeat;
        //0 商店里 1可购买 2已购买（装备）//来标记该物品的状态，0代表在商店里，1代表可购买 2代表以购买（装备）
        public int ItemState;

        public bool IsLimit;
        //itemDiPic（该物品描述底板）//是一个结构体对应物品描述的底板的图片
        public PicNoPos itemdiPic;
        //itemNoBuyPic（不可购买图片）//是一个结构体对应不可购买时的图片
        public PicNoPos itemNoBuyPic;
        //： buyButton (购买按钮的坐标）//是一个结构体距离购买按钮的文件名和坐标的结构体
        public MallButton buyButton;
        //buyPic购买成功图片 //是一个结构体距离购买成功的文件名和对应的图片的类型的结构体
        public PicNoPos Buypic;

        public string itemattri;
        public int attriNum;
        //多个属性的key,value 数组
        //int操作，string值
        //key value
        public List<Mallatrri> attrilist = new List<Mallatrri>();
        /// <summary>
        /// Nested pictures and the buy button are read inline, at their place in the sequence.
        /// Length does not bound the read, so any layout change must be mirrored here field for
        /// field.
        /// </summary>
        public ShopItem(OReadData read)
        {
            Length = read.ReadInt();
            itemId = read.ReadInt();
            PosX = read.ReadInt();
            PosY = read.ReadInt();
            Width = read.ReadInt();
            Height = read.ReadInt();
            Name = read.ReadString();
            NamePosX = read.ReadInt();
            NamePosY = read.ReadInt();
            NameSize = read.ReadInt();
            FontName = read.ReadString();
            FontColor = read.ReadString();
            type = read.ReadInt();
            itemPic = new PicNoPos(read);
            itemPicW = read.ReadInt();
            itemPicH = read.ReadInt();
            itembg = new PicPos(read);
            itembgW = read.ReadInt();
            itembgH = read.ReadInt();
            itemPrice = read.ReadInt();
            FlowerPosX = read.ReadInt();
            FlowerPosY = read.ReadInt();
            itemPricePosX = read.ReadInt();
            itemPricePosY = read.ReadInt();
            itemPriceFontSize = read.ReadInt();
            itemDesc = read.ReadString();
            BuyRepeat = read.ReadBool();
            ItemState = read.ReadInt();
            IsLimit = read.ReadBool();
            itemdiPic = new PicNoPos(read);
            itemNoBuyPic = new PicNoPos(read);
            buyButton = new MallButton(read);
            Buypic = new PicNoPos(read);
            itemattri = read.ReadString();
            attriNum = read.ReadInt();
            // The attribute count read just before drives the loop; zero or a negative count
            // leaves attrilist empty.
            for (int i = 0; i < attriNum; i++) {
                Mallatrri attri = new Mallatrri(read);
                attrilist.Add(attri);
            }
        }
    }
    /// <summary>
    ///  用于装备装备道具的热点解锁
    /// </summary>
    public class HpItem
    {
        //  itemid配置的道具的id
        public int itemid;
        //  IsUnLockHp装备后解锁热点
        public int IsUnLockHp;
        //  info对应p参数 
        public string info;
    }
    /// <summary>
    /// 属性编辑区 
    /// </summary>
    public class Mallatrri
    {
        //长度（int）也有数据的长度也算上的：
        public int Length;
        //：物品属性
        public int id;
        // 操作：操作 逻辑运算
        public int op;
        // 值：操作的值
        public int value;

        /// <summary>
        /// Reads four ints in order: length, attribute id, operation and value.
        /// </summary>
        public Mallatrri(OReadData read)
        {
            Length = read.ReadInt();
            id = read.ReadInt();
            op = read.ReadInt();
            value = read.ReadInt();
        }
    }
}
