using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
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

    static void Start(params DEvent[] events) { Start(new GameFile { SkipTitle = true }, events); }

    static void Start(GameFile game, params DEvent[] events)
    {
        game.Stories.Add(game.Story("start", 1, events));
        string dir = Host.Folder(), save = Host.Folder();
        File.WriteAllBytes(Path.Combine(dir, "Mall.oge"), ShopTests.Mall());
        for (int i = 0; i < 4; i++) Host.Start(game, dir, save);
        Host.Frames(5);
    }

    static List<string> Texts()
    {
        List<string> shown = new List<string>();
        foreach (Text t in GameObject.Find("Canvas").GetComponentsInChildren<Text>()) if (t.gameObject.activeInHierarchy) shown.Add(t.text);
        return shown;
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

    // A server that does not answer holds no frame: the lock waits; once the server is gone the retry tip shows, and
    // after an answer that cannot be read it shows again and retries the same lock.
    [Fact]
    public void HpLockShowsTheRetryTipWhenTheServerIsDown()
    {
        Start(GameFile.Ev(210, "30"), GameFile.Ev(252, "1001", "100"), GameFile.Ev(207, "1", "0", "0", "5"));
        server.Stop();
        TcpListener silent = new TcpListener(IPAddress.Loopback, new Uri(server.Url).Port);
        silent.Start();
        Stopwatch watch = Stopwatch.StartNew();
        for (int i = 0; i < 40; i++) Engine.Frame();
        Assert.InRange(watch.Elapsed.TotalSeconds, 0, 5);
        Assert.IsType<SHpLock>(OVal.scene);
        Assert.DoesNotContain("网络连接错误，请重试", Texts());
        silent.Stop();
        Host.Frames(5);
        Assert.Contains("网络连接错误，请重试", Texts());
        HttpListener bad = new HttpListener();
        bad.Prefixes.Add(server.Url + "/");
        bad.Start();
        Task.Run(() => { HttpListenerResponse r = bad.GetContext().Response; r.OutputStream.Write(new byte[] { 60 }, 0, 1); r.Close(); });
        Click("FailTip(Clone)/Button");
        bad.Close();
        Assert.Contains("网络连接错误，请重试", Texts());
        Server again = Server.Start(new Uri(server.Url).Port);
        again.AddUser(Token, "10001");
        again.Lock("1001", 100);
        Click("FailTip(Clone)/Button");
        again.Stop();
        Assert.Equal(5, OVal.system.vars.GetVar(1));
    }

    // Online the sound plays on the native side: after the settings screen's music slider (100..200 at y 300) is set
    // to 40 and the screen closed (800,480), the music's fade lowers an audible volume, not silence.
    [Fact]
    public void AfterTheMusicSliderTheNativeFadeStartsAudible()
    {
        GameFile game = new GameFile { SkipTitle = true, Close = new DButtonIndex(0, 800, 480), Sliders = new[] { 100, 300, 100, 350, 100, 400 }, Bar = "bar.png", Pictures = new[] { "/ui/bar.png" } };
        game.SettingButtons = new[] { game.Close, game.Close, game.Close, game.Close, game.Close, game.Close };
        Start(game, GameFile.Ev(501, "town.ogg", "100"), GameFile.Ev(214, "10007"), GameFile.Ev(505, "1"), GameFile.Ev(210, "600"));
        Assert.IsType<SSystem>(OVal.scene);
        Host.Tap(140, 320);
        Host.Tap(850, 500);
        Host.Frames(10);
        (string Target, string Method, object[] Args) fade = AndroidJavaObject.Calls.FindLast(c => c.Method == "setVolume" && "bgm".Equals(c.Args[0]));
        Assert.InRange((float)fade.Args[1], 0.05f, 0.4f);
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
