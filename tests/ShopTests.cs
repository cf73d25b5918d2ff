using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-alone shop: mall, flowers, story and HP locks, recharge. Mall items (buy buttons at game coordinates):
// 0 gift bag id 1 (parts 5 and 6, 100 flowers, buy at 270,120), 1 key id 5 (10, at 490,120),
// 2 stamina id 6 (20, the HP item, at 710,120), 3 counted potion id 7 (5, repeatable, adds 1 to variable 3, at 270,320).
// Mall buttons: recharge 60,120, gift bag 60,180, close 60,240; confirm 350,320.
// Lock screens: save 318,364, shop 480,364 (580,364 at an HP lock with the item in the mall), X 700,150.
// Recharge panel: products 300/480/660,190 and 300/480/660,280, submit 480,400, close 750,100; the award panel is 180..780 x 70..470.
public class ShopTests
{
    public static byte[] Mall()
    {
        List<byte> b = new List<byte>();
        Action<int> I = v => OWriteData.writeInt(b, v);
        Action<string> S = v => OWriteData.writeString(b, v);
        Action<string> Pic = n => { I(0); I(0); S(n); };
        Action<int, int> Btn = (x, y) => { I(0); I(0); I(x); I(y); };
        Action<int, int, int, int, int, string> Item = (id, x, y, type, price, attr) =>
        {
            I(0); I(id); I(x); I(y); I(200); I(150); S("item" + id); I(0); I(0); I(24); S("font"); S("255,255,255");
            I(type); Pic("item.png"); I(50); I(50); Pic("itembg.png"); I(0); I(0); I(100); I(100);
            I(price); I(0); I(0); I(0); I(0); I(24); S("desc"); I(id == 7 ? 1 : 0); I(1); I(0);
            Pic("di.png"); Pic("nobuy.png"); Btn(20, 100); Pic("bought.png"); S(attr);
            if (id == 7) { I(1); I(0); I(3); I(1); I(1); } else I(0);
        };
        Pic("mallbg.png"); Pic("right.png"); I(0); I(0); I(20); I(10); S("font"); I(24);
        Pic("flower.png"); I(20); I(40); I(60); I(40);
        Btn(10, 100); Btn(10, 160); Btn(10, 220); Pic("tip.png"); Btn(300, 300); Btn(500, 300); Pic("ok.png"); Pic("fail.png");
        I(4);
        Item(1, 200, 0, 3, 100, "5,6");
        Item(5, 420, 0, 1, 10, "");
        Item(6, 640, 0, 1, 20, "");
        Item(7, 200, 200, 2, 5, "");
        I(1); I(1); I(6); I(1); S("");
        return b.ToArray();
    }

    static string dir, save;

    // Past the guide with the mall and this many flowers saved, into the story (then a long wait).
    static void Start(int flowers, params DEvent[] events) { Start(new GameFile { SkipTitle = true }, flowers, events); }

    static void Start(GameFile game, int flowers, params DEvent[] events)
    {
        List<DEvent> all = new List<DEvent>(events) { GameFile.Ev(210, "600") };
        game.Stories.Add(game.Story("s", 1, all.ToArray()));
        dir = Host.Folder(); save = Host.Folder();
        File.WriteAllBytes(Path.Combine(dir, "Mall.oge"), Mall());
        for (int i = 0; i < 3; i++) Host.Start(game, dir, save);
        File.WriteAllBytes(OVal.flowerPath, BitConverter.GetBytes(flowers));
        Host.Start(game, dir, save);
        Host.Frames(3);
    }

    static DEvent Set(int indent, int var, int value) { return new DEvent(207, indent, 4, new[] { var.ToString(), "0", "0", value.ToString() }); }

    static int V(int i) { return OVal.system.vars.GetVar(i); }

    static int SavedFlowers() { return BitConverter.ToInt32(File.ReadAllBytes(OVal.flowerPath), 0); }

    static void Buy(float x, float y) { Host.Tap(x, y); Host.Tap(350, 320); }

    static int Owned(int id) { return SMall.useItemList.ContainsKey(id) ? SMall.useItemList[id] : 0; }

    static GameObject Recharge() { return GameObject.Find("Canvas").transform.Find("recharge").gameObject; }

    static MallItemUI Card(int n) { return ((List<MallItemUI>)typeof(SMall).GetField("items", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(OVal.scene))[n]; }

    static bool BoughtShown(int n) { return ((URawImage)typeof(MallItemUI).GetField("alreadyBuy", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Card(n))).gameObject.activeSelf; }

    [Fact]
    public void BuyingSpendsSavedFlowersAndTooFewOpensTheRechargePanel()
    {
        Start(15, GameFile.Ev(214, "10010"), Set(0, 1, 5));
        Assert.IsType<SMall>(OVal.scene);
        Assert.Equal(0, V(1));
        Buy(490, 120);
        Assert.Equal(5, OVal.curentOwnFlowerNum);
        Assert.Equal(5, SavedFlowers());
        Assert.Equal(1, DlocalManager.GetMallItem(5));
        Assert.True(BoughtShown(1));
        Assert.False(Recharge().activeSelf);
        Buy(710, 120);
        Assert.Equal(5, SavedFlowers());
        Assert.Equal(0, Owned(6));
        Assert.True(Recharge().activeSelf);
        Host.Tap(60, 240);
        Host.Frames(3);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal(5, V(1));
    }

    [Fact]
    public void TheGiftBagComesWithItsPartsAndAnOwnedCountedItemIsUsedFree()
    {
        Start(40, GameFile.Ev(214, "10010"));
        Buy(490, 120);
        Assert.Equal(0, Owned(1));
        Buy(710, 120);
        Assert.Equal(1, Owned(1));
        Assert.True(BoughtShown(0));
        Buy(270, 320);
        Assert.Equal(5, OVal.curentOwnFlowerNum);
        Host.Tap(60, 240);
        Host.Start(new GameFile { SkipTitle = true, Stories = { new GameFile().Story("s", 1, GameFile.Ev(214, "10010"), GameFile.Ev(210, "600")) } }, dir, save);
        Host.Frames(3);
        Assert.Equal(1, Owned(1));
        Assert.Equal("0朵", Card(3).txts[1].text);
        Host.Tap(270, 320);
        Assert.Equal(5, OVal.curentOwnFlowerNum);
        Assert.Equal(1, V(3));
        Assert.Equal("5朵", Card(3).txts[1].text);
    }

    [Fact]
    public void AStoryLockHoldsUntilTheItemIsBought()
    {
        Start(15, GameFile.Ev(253, "5"), Set(0, 1, 5));
        SLockStory lockScreen = Assert.IsType<SLockStory>(OVal.scene);
        Assert.Equal("遇到剧情锁需要购买\nitem5", lockScreen.tipInfo.GetComponent<Text>().text);
        Host.Frames(10);
        Assert.Equal(0, V(1));
        Host.Tap(480, 364);
        Assert.IsType<SMall>(OVal.scene);
        Buy(490, 120);
        Host.Tap(60, 240);
        Host.Frames(3);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal(5, V(1));
    }

    // X ends the story at a story lock (253); the item condition of 200 takes its else branch unless the item is owned.
    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 2)]
    public void WithoutTheItemXEndsTheStoryAndTheConditionTakesItsElseBranch(bool condition, int var1)
    {
        Start(15, condition
            ? new[] { GameFile.Ev(200, "ST", "0", "5", "0", "1"), Set(1, 1, 1), GameFile.Ev(211), Set(1, 1, 2), GameFile.Ev(201), Set(0, 2, 1) }
            : new[] { GameFile.Ev(253, "5"), Set(0, 2, 1) });
        if (!condition)
        {
            Host.Tap(480, 364);
            Host.Tap(60, 240);
            Host.Tap(700, 150);
            Host.Frames(3);
            Assert.Contains(AndroidJavaObject.Calls, c => c.Method == "UnityToiOSADTip");
        }
        Assert.Equal(var1, V(1));
        Assert.Equal(condition ? 1 : 0, V(2));
    }

    [Fact]
    public void AnHpLockDeductsRefusesAtTheLimitAndRefillsTheNextDay()
    {
        DEvent[] story = { GameFile.Ev(252, "1001", "50"), GameFile.Ev(252, "1001", "50"), GameFile.Ev(252, "1001", "50"), Set(0, 1, 3), GameFile.Ev(252, "1001", "50"), Set(0, 1, 4),
            GameFile.Ev(252, "1001", "10"), Set(0, 1, 5) };
        Start(15, story);
        Host.Frames(3);
        // a lock of exactly the stamina left passes and leaves 0
        Assert.Equal(4, V(1));
        Assert.Equal("0", PlayerPrefs.GetString("Hp", ""));
        Assert.Equal("成功扣除体力50，继续剧情", OVal.uhplosetip.tipobject.transform.Find("bG/Text").GetComponent<Text>().text);
        SHpLock hp = Assert.IsType<SHpLock>(OVal.scene);
        Assert.True(hp.uHpLock.gameObject.activeInHierarchy);
        Assert.Equal("体力不足！\n购买item6可以解锁体力锁哦~", hp.uHpLock.transform.Find("info").GetComponent<Text>().text);
        Host.Frames(10);
        Assert.Equal(4, V(1));
        PlayerPrefs.SetString("time", DateTime.Now.AddDays(-1).Ticks.ToString());
        Host.Start(new GameFile { SkipTitle = true, Stories = { new GameFile().Story("s", 1, story) } }, dir, save);
        Host.Frames(8);
        Assert.Equal("0", PlayerPrefs.GetString("Hp", ""));
        Assert.Equal(4, V(1));
    }

    [Fact]
    public void AnOwnedHpItemMakesEveryHpLockFree()
    {
        Start(25, GameFile.Ev(252, "1001", "150"), GameFile.Ev(252, "1001", "150"), Set(0, 1, 1));
        Assert.IsType<SHpLock>(OVal.scene);
        Host.Tap(580, 364);
        Buy(710, 120);
        Host.Tap(60, 240);
        Host.Frames(3);
        Assert.Equal(1, V(1));
        Assert.Equal("50", PlayerPrefs.GetString("Hp", ""));
        Assert.Equal("已购买item6，体力全免！", OVal.uhplosetip.tipobject.transform.Find("bG/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void ARechargeTheHostLeavesUnpaidCreditsNothing()
    {
        Start(5, GameFile.Ev(214, "10010"));
        Host.Tap(60, 120);
        GameObject panel = Recharge();
        Assert.True(panel.activeSelf);
        Host.Frames(1);
        Host.Tap(480, 190);
        Host.Tap(480, 400);
        Assert.Equal(("com.unity3d.player.UnityPlayer.currentActivity", "userGoToPayBuyUnity"), (AndroidJavaObject.Calls[^1].Target, AndroidJavaObject.Calls[^1].Method));
        Assert.Equal("300", AndroidJavaObject.Calls[^1].Args[0]);
        Assert.False(OVal.isPaying);
        Assert.Equal(5, OVal.curentOwnFlowerNum);
        Assert.Equal(5, SavedFlowers());
        OVal.isPaying = true;
        Host.Tap(750, 100);
        Assert.True(panel.activeSelf);
        OVal.isPaying = false;
        AndroidJavaObject.NextPayPaid = true;
        Host.Tap(480, 400);
        Assert.Equal(305, SavedFlowers());
        Host.Tap(750, 100);
        Assert.False(panel.activeSelf);
        Assert.IsType<SMall>(OVal.scene);
    }

    // call_pay and call_award on a custom screen's button (at 150,120) open the panels; closing them returns to the screen.
    [Theory]
    [InlineData("call_pay", "recharge")]
    [InlineData("call_award", "award")]
    public void ACustomScreenOpensThePanelAndClosingItReturns(string command, string panel)
    {
        GameFile game = new GameFile { SkipTitle = true, DataVersion = 103 };
        game.CustomUIs.Add(game.CustomUI(new DEvent[0], new DEvent[0], game.Item(0, 100, 100, 0, 0, "", GameFile.Ev(107, command))));
        Start(game, 5, GameFile.Ev(214, "0"));
        Assert.IsType<SCUI>(OVal.scene);
        Host.Tap(150, 120);
        GameObject p = GameObject.Find("Canvas").transform.Find(panel).gameObject;
        Assert.True(p.activeSelf);
        Assert.Null(OVal.scene);
        Host.Frames(1);
        Host.Tap(panel == "recharge" ? 750 : 480, panel == "recharge" ? 100 : 270);
        Assert.False(p.activeSelf);
        Assert.IsType<SCUI>(OVal.scene);
    }
}
