using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player online (isNormalGame, serverAddress) against the server stand-in started on 127.0.0.1.
public class OnlineTests : IDisposable
{
    const string Token = "token12345678";
    readonly Server server = Server.Start();
    readonly string root;

    public OnlineTests()
    {
        root = Host.Online(server.Url, Token, false);
        server.AddUser(Token, "10001");
    }

    public void Dispose()
    {
        Engine.ResourcesRoot = root;
        server.Stop();
    }

    static void Start(params DEvent[] events)
    {
        GameFile game = new GameFile { SkipTitle = true };
        game.Stories.Add(game.Story("start", 1, events));
        string dir = Host.Folder(), save = Host.Folder();
        File.WriteAllBytes(Path.Combine(dir, "Mall.oge"), ShopTests.Mall());
        for (int i = 0; i < 4; i++) Host.Start(game, dir, save);
        Host.Frames(5);
    }

    static List<string> Texts()
    {
        List<string> l = new List<string>();
        foreach (Text t in GameObject.Find("Canvas").GetComponentsInChildren<Text>()) if (t.gameObject.activeInHierarchy) l.Add(t.text);
        return l;
    }

    static void Click(string path)
    {
        GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
        Host.Frames(5);
    }

    [Fact]
    public void MallShowsTheServersBalanceAndItemsAndOrdersNeedCoins()
    {
        server.Item(5, 10);
        server.Credit(Token, 700);
        server.Give(Token, 6, 1);
        Start(GameFile.Ev(214, "10010"));
        Assert.Contains("7朵", Texts());
        Assert.Equal(1, SMall.useItemList[6]);
        Host.Tap(490, 120);
        Host.Tap(350, 320);
        Assert.Contains("鲜花不足", Texts());
        Assert.False(SMall.useItemList.ContainsKey(5));
        server.Credit(Token, 300);
        Host.Tap(490, 120);
        Host.Tap(350, 320);
        Assert.Equal(1, SMall.useItemList[5]);
        Assert.Equal(0, server.Users[Token].Coins);
    }

    [Fact]
    public void StoryLockHoldsUntilTheServerSaysTheItemIsOwned()
    {
        server.Item(5, 10);
        Start(GameFile.Ev(253, "5"), GameFile.Ev(207, "1", "0", "0", "5"));
        Assert.Contains("遇到剧情锁需要购买\nitem5", Texts());
        Assert.Equal(0, OVal.system.vars.GetVar(1));
        server.Give(Token, 5, 1);
        Click("StoryLock(Clone)/BtShop");
        Host.Tap(60, 240);
        Host.Frames(5);
        Assert.Equal(5, OVal.system.vars.GetVar(1));
    }

    [Fact]
    public void HpLockPassesWhileTheDaysStaminaLasts()
    {
        server.Lock("1001", 100);
        Start(GameFile.Ev(252, "1001", "100"), GameFile.Ev(207, "1", "0", "0", "5"), GameFile.Ev(252, "1001", "100"), GameFile.Ev(207, "2", "0", "0", "5"),
            GameFile.Ev(252, "1001", "100"), GameFile.Ev(207, "3", "0", "0", "5"));
        Assert.Equal(5, OVal.system.vars.GetVar(2));
        Assert.Equal(0, server.Users[Token].Hp);
        Assert.Equal(0, OVal.system.vars.GetVar(3));
        Assert.NotNull(((SHpLock)OVal.scene).uHpLock);
        Assert.Contains("体力不足！\n购买item6可以解锁体力锁哦~", Texts());
    }

    [Fact]
    public void HpLockShowsTheRetryTipWhenTheServerIsDown()
    {
        Start(GameFile.Ev(210, "30"), GameFile.Ev(252, "1001", "100"), GameFile.Ev(207, "1", "0", "0", "5"));
        server.Stop();
        Host.Frames(40);
        Assert.Contains("网络连接错误，请重试", Texts());
        Server again = Server.Start(new Uri(server.Url).Port);
        again.AddUser(Token, "10001");
        again.Lock("1001", 100);
        Click("FailTip(Clone)/Button");
        again.Stop();
        Assert.Equal(5, OVal.system.vars.GetVar(1));
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 2)]
    public void OnlineStatusTakesTheServersBranch(int status, int branch)
    {
        server.SetStatus(Token, status);
        Start(new DEvent(217, 0, 5, new[] { "1", "1", "0", "1", "1&0&0&0&1&0&AS" }), new DEvent(207, 1, 4, new[] { "1", "0", "0", "1" }),
            new DEvent(211, 0, 0, new string[0]), new DEvent(207, 1, 4, new[] { "1", "0", "0", "2" }), new DEvent(201, 0, 0, new string[0]));
        Assert.Equal(branch, OVal.system.vars.GetVar(1));
    }
}
