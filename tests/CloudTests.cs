using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Assets.A.Module.Cloud;
using Xunit;

public class CloudTests : IDisposable
{
    const string Token = "token12345678";
    readonly Server server = Server.Start();
    readonly string root;
    readonly List<string> log = new List<string>();

    // The player online with cloud saves on, against the stand-in server started here.
    public CloudTests()
    {
        root = Host.Online(server.Url, Token, true);
        server.AddUser(Token, "10001");
        Application.logMessageReceived += Log;
    }

    void Log(string c, string s, LogType t) { if (t == LogType.Exception || t == LogType.Error) log.Add(c + s); }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        Engine.ResourcesRoot = root;
        server.Stop();
    }

    // A title (start, load) and a story that sets variable 1 to 5, opens the save screen, then waits.
    static GameFile Game()
    {
        GameFile game = new GameFile { GridRow = 100, GridCol = 200, Close = new DButtonIndex(0, 800, 450), SaveMinPic = true };
        game.TitleButtons = new[] { new DButtonIndex(0, 100, 300), new DButtonIndex(0, 300, 300) };
        game.Stories.Add(game.Story("start", 1, GameFile.Ev(207, "1", "0", "0", "5"), GameFile.Ev(214, "10005"), GameFile.Ev(210, "600")));
        return game;
    }

    static string Texts()
    {
        List<string> s = new List<string>();
        foreach (Text t in GameObject.Find("Canvas").GetComponentsInChildren<Text>()) if (t.text != "") s.Add(t.text);
        return string.Join("|", s);
    }

    // Past the guide to the title; a new save folder is a new device. Then title button 0 (start) or 1 (load),
    // past the rule picture of the first save screen, and the cloud tab when asked.
    static string Open(GameFile game, string dir, int button, bool cloud, string save = null)
    {
        save = save ?? Host.Folder();
        for (int i = 0; i < 4; i++) Host.Start(game, dir, save);
        Host.Tap(150 + 200 * button, 320);
        Host.Frames(5);
        Host.Tap(500, 500);
        if (cloud) Host.Tap(881, 121);
        return save;
    }

    static OperationCloud Cloud { get { return OperationCloud.GetInstance(); } }

    [Fact]
    public void WithoutACloudRightTheCloudTabAsksToRecharge()
    {
        Open(Game(), Host.Folder(), 0, true);
        Assert.Contains("充值任意金额即可享受云存档特权。", Texts());
        Assert.False(Cloud.SaveViewIsCloud);
    }

    [Fact]
    public void ACloudSaveIsListedAndLoadedOnAnotherDevice()
    {
        server.CloudRight(Token, 3);
        GameFile game = Game();
        string dir = Host.Folder();
        Open(game, dir, 0, true);
        Host.Tap(50, 20);
        Host.Frames(20);
        Assert.IsType<SGame>(OVal.scene);
        Open(game, dir, 1, true);
        Host.Frames(3);
        Assert.Equal("start", ((FrameInfo)Cloud.GameClouds[0]).Header.StoryName);
        Assert.Contains(GameObject.Find("Canvas").GetComponentsInChildren<RawImage>(), r => r.name == "Pic" && r.texture != null);
        Host.Tap(50, 20);
        Host.Frames(20);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal(5, OVal.system.vars.GetVar(1));
        Assert.Empty(log);
    }

    [Fact]
    public void AOneSlotRightKeepsToTheSlotInUse()
    {
        server.CloudRight(Token, 2);
        GameFile game = Game();
        string dir = Host.Folder();
        Open(game, dir, 0, true);
        Host.Tap(50, 20);
        Host.Frames(20);
        // the save screen stays open and shows the slot just saved
        Assert.Contains(GameObject.Find("Canvas").GetComponentsInChildren<RawImage>(), r => r.name == "Pic" && r.texture != null);
        Open(game, dir, 0, true);
        Host.Tap(250, 20);
        Assert.Contains("送花或分享后开启所有档位。", Texts());
        Host.Frames(20);
        Assert.Null(Cloud.GameClouds[1]);
    }

    [Fact]
    public void OfflineTheCloudTabSaysTheNetworkFailed()
    {
        server.Stop();
        Open(Game(), Host.Folder(), 0, true);
        Host.Tap(656, 146);
        Host.Tap(881, 121);
        Assert.True(Cloud.ServerNotFound);
        Assert.Contains("网络异常，请检查网络设置。", Texts());
    }

    // The last seconds of a free period: the countdown stops the story; a save made then is marked, the end of the
    // countdown ends the game; after the period the marked save asks for flowers until they are sent.
    [Fact]
    public void TheFreePeriodEndsTheGameAndKeepsItsSavesUntilFlowersAreSent()
    {
        server.FreePeriod(Token, 10);
        GameFile game = Game();
        game.Stories[0] = game.Story("start", 1, GameFile.Ev(207, "1", "0", "0", "5"), GameFile.Ev(210, "600"));
        string dir = Host.Folder();
        string save = Open(game, dir, 0, false);
        Assert.IsType<SFreeLimit>(OVal.scene);
        Assert.Contains("存档|购买|退出", Texts());
        Host.Tap(280, 330);
        Host.Tap(500, 500);
        Host.Tap(50, 20);
        Host.Frames(20);
        Assert.IsType<SFreeLimit>(OVal.scene);
        Assert.Equal("1", Cloud.LocalFreeLimitArray[0]);
        Host.Frames(300);
        Assert.True(Engine.QuitRequested);
        server.FreePeriod(Token, 0);
        Open(game, dir, 1, false, save);
        Host.Tap(50, 20);
        Assert.Contains("作品限免已结束，限免存档需要补送|10朵鲜花才能继续使用。", Texts());
        Assert.Equal(0, OVal.system.vars.GetVar(1));
        server.SendFlowers(Token);
        Open(game, dir, 1, false, save);
        Host.Tap(50, 20);
        Host.Frames(20);
        Assert.Equal(5, OVal.system.vars.GetVar(1));
    }
}
