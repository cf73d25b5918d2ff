using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    static DEvent T(string text) { return GameFile.Ev(100, "", "", text, "", "0", "2", "", "1"); }
    static DEvent Var(int id, int v) { return GameFile.Ev(207, id.ToString(), "0", "0", v.ToString()); }

    // A game straight into story 1: menu buttons down the left, a close button at (800,480), lists on a 200x50 grid.
    static GameFile Game(params DEvent[] story)
    {
        GameFile g = new GameFile { DataVersion = 104, GridRow = 50, GridCol = 200, SkipTitle = true, SaveMinPic = true };
        g.MenuButtons = new DButtonIndex[6];
        for (int i = 0; i < 6; i++) g.MenuButtons[i] = new DButtonIndex(0, 100, 50 + 60 * i);
        g.Close = new DButtonIndex(0, 800, 480);
        g.Stories.Add(g.Story("first", 1, story));
        return g;
    }

    static void Menu() { Host.Tap(939, 21); Host.Frames(10); }
    static void MenuButton(int i) { Host.Tap(150, 70 + 60 * i); Host.Frames(10); }
    static void Slot(int i) { Host.Tap(50 + 200 * (i % 3), 20 + 50 * (i / 3)); Host.Frames(10); }

    static void Back()
    {
        Input.SetKey(KeyCode.Escape, true);
        Host.Frames(1);
        Input.SetKey(KeyCode.Escape, false);
        Host.Frames(10);
    }

    static int V(int i) { return OVal.system.vars.GetVar(i); }

    // Pictures shown in the list under the viewport (slot thumbnails, CG thumbnails).
    static int Pictures()
    {
        int n = 0;
        foreach (RawImage r in UCanvas.viewContent.GetComponentsInChildren<RawImage>()) if (r.texture != null) n++;
        return n;
    }

    [Theory]
    [InlineData(0, typeof(SFile))]
    [InlineData(1, typeof(SFile))]
    [InlineData(2, typeof(SReplay))]
    [InlineData(3, typeof(SGame))]
    [InlineData(4, typeof(SSystem))]
    [InlineData(5, typeof(SGame))]
    [InlineData(-1, typeof(SGame))]
    public void MenuButtonsOpenTheirScreensAndBackReturnsToTheGame(int button, Type screen)
    {
        Host.Start(Game(T("Hi")));
        Host.Frames(10);
        Menu();
        Assert.IsType<SMenu>(OVal.scene);
        if (button < 0) Back(); else MenuButton(button);
        Assert.IsType(screen, OVal.scene);
        Assert.Equal(button == 3, OVal.system.autoRun);
        if (screen == typeof(SGame)) Assert.True(OVal.canvas.menu.btn.gameObject.activeSelf);
    }

    [Fact]
    public void SaveThenLoadRestoresPositionVariablesPicturesAndMusic()
    {
        Host.Start(Game(Var(1, 5), GameFile.Ev(400, "1", "title.png", "0", "100", "50", "100", "100", "255", "0"), GameFile.Ev(501, "town.ogg", "80"),
            T("Hi"), T("There"), Var(1, 9), GameFile.Ev(401, "1"), GameFile.Ev(501, "other.ogg", "60"), T("End")));
        Host.Frames(10);
        Menu();
        MenuButton(0);
        Slot(1);
        Host.Frames(10);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal("first", DSaveFile.ReadHead(1)[1]);
        Assert.StartsWith(DateTime.Now.ToString("yyyy/MM/dd"), DSaveFile.ReadHead(1)[0]);
        Assert.True(File.Exists(OVal.GetSavePicPath(1, false)));
        Host.Tap(500, 300);
        Host.Tap(500, 300);
        Assert.Equal("End", OVal.canvas.message.Args[2]);
        Assert.Equal(9, V(1));
        Menu();
        MenuButton(1);
        Assert.Equal(1, Pictures());
        Slot(1);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal(5, V(1));
        Assert.Equal("Hi", OVal.canvas.message.Args[2]);
        Assert.Equal("Graphics/title.png", OVal.canvas.GamePicture[1].path);
        Assert.True(OVal.canvas.GamePicParent[1].Visible);
        Assert.Equal("town.ogg", OVal.system.BgmP);
        Host.Tap(500, 300);
        Assert.Equal("There", OVal.canvas.message.Args[2]);
    }

    [Fact]
    public void AutoSaveThenLoadFromTheTitleAndByEvent()
    {
        GameFile g = Game(Var(1, 3), GameFile.Ev(218, "0", "2"), Var(1, 4), T("Saved"), GameFile.Ev(218, "1", "2"), T("Never"));
        g.SkipTitle = false;
        g.Buttons = new[] { "btn.png", "b1.png", "b2.png" };
        g.TitleButtons = new[] { new DButtonIndex(1, 300, 100), new DButtonIndex(1, 300, 200) };
        string dir = Host.Folder(), save = Host.Folder();
        for (int i = 0; i < 4; i++) Host.Start(g, dir, save);
        Host.Frames(10);
        Host.Tap(350, 120);
        Host.Frames(5);
        Assert.Equal("Saved", OVal.canvas.message.Args[2]);
        Host.Tap(500, 300);
        Assert.Equal("Saved", OVal.canvas.message.Args[2]);
        Menu();
        Assert.IsType<SMenu>(OVal.scene);
        Host.Start(g, dir, save);
        Host.Frames(10);
        Host.Tap(350, 220);
        Assert.IsType<SFile>(OVal.scene);
        Slot(1);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal("Saved", OVal.canvas.message.Args[2]);
    }

    [Fact]
    public void MessageBoxLoadButtonOpensTheLoadScreenWhereAnEmptySlotDoesNothing()
    {
        GameFile g = Game(Var(1, 5), T("Hi"));
        g.TalkButtons = new[] { new DButtonIndex(0, 0, 0), new DButtonIndex(0, 120, 0) };
        Host.Start(g);
        Host.Frames(10);
        // ShowTalk keeps these buttons hidden: their click as the engine would send it.
        OVal.canvas.message.doubleMessageBoxes[3].messageBox.GetComponentsInChildren<Button>(true)[1].onClick.Invoke();
        Host.Frames(10);
        Assert.IsType<SFile>(OVal.scene);
        Slot(4);
        Assert.IsType<SFile>(OVal.scene);
        Assert.False(File.Exists(OVal.GetSaveFilePath(4, false)));
        Assert.Equal(5, V(1));
        Host.Tap(850, 500);
        Host.Frames(10);
        Assert.IsType<SGame>(OVal.scene);
    }

    [Fact]
    public void VolumeSettingTakesEffectAndPersistsAcrossARestart()
    {
        GameFile g = Game(GameFile.Ev(501, "town.ogg", "100"), T("Hi"), T("Two"));
        g.SettingButtons = new[] { g.Close, g.Close, g.Close, new DButtonIndex(0, 300, 100), new DButtonIndex(0, 450, 100), new DButtonIndex(0, 300, 200) };
        g.Sliders = new[] { 100, 300, 100, 350, 100, 400 };
        g.Bar = "bar.png";
        g.Pictures = new[] { "/ui/bar.png" };
        string dir = Host.Folder(), save = Host.Folder();
        for (int i = 0; i < 4; i++) Host.Start(g, dir, save);
        Host.Frames(10);
        Menu();
        MenuButton(4);
        Host.Tap(140, 320);
        AudioSource bgm = Camera.main.GetComponent<AudioSource>();
        Assert.Equal(0.4f, bgm.volume, 3);
        Host.Tap(350, 120);
        Assert.True(OVal.system.autoRun);
        Host.Start(g, dir, save);
        Host.Frames(10);
        Assert.Equal(40, OVal.system.BgmV);
        Assert.Equal(0.4f, Camera.main.GetComponent<AudioSource>().volume, 3);
        Host.Tap(500, 300);
        Menu();
        MenuButton(4);
        Assert.Equal(40, UCanvas.UIRoot.GetComponentsInChildren<Slider>()[0].value);
        Host.Tap(350, 220);
        Host.Frames(10);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal("Hi", OVal.canvas.message.Args[2]);
    }

    [Fact]
    public void BacklogListsThePastLines()
    {
        Host.Start(Game(T("One"), T("Two"), T("Three")));
        Host.Frames(10);
        Host.Tap(500, 300);
        Host.Tap(500, 300);
        Menu();
        MenuButton(2);
        Assert.Equal(new[] { "One", "", "Two", "", "Three", "" }, OVal.system.replay.replay);
        Assert.Equal(6 * UFont.fontHeight, UCanvas.viewContent.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal("OneTwoThree".Length, UCanvas.viewContent.transform.GetChild(0).GetComponentsInChildren<Image>().Length);
        UButton close = ((SReplay)OVal.scene).BtnClose;
        Back();
        Assert.True(close.btn == null);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal("Three", OVal.canvas.message.Args[2]);
    }

    [Fact]
    public void GalleriesShowOnlyUnlockedEntries()
    {
        GameFile g = Game(GameFile.Ev(308, "0"), GameFile.Ev(307, "1"), GameFile.Ev(214, "10003"), GameFile.Ev(210, "1"), GameFile.Ev(214, "10004"), T("Hi"));
        g.CGs = new[] { "cg1.png", "cg2.png" };
        g.Tracks = new[] { "t0.ogg", "t1.ogg" };
        g.Pictures = new[] { "/background/cg1.png", "/system/cg1_S.png", "/background/cg2.png", "/system/cg2_S.png" };
        // t1's sound among (a copy of) the player's resources
        string root = Host.CopyResources(), bgms = Path.Combine(Engine.ResourcesRoot, "Game", "Audio", "BGM");
        Directory.CreateDirectory(bgms);
        File.WriteAllBytes(Path.Combine(bgms, "t1.ogg"), new byte[0]);
        Host.Start(g);
        Host.Frames(10);
        Assert.IsType<SCG>(OVal.scene);
        Assert.Equal(1, Pictures());
        Host.Tap(250, 20);
        Assert.DoesNotContain(UCanvas.UIRoot.GetComponentsInChildren<RawImage>(), r => r.texture != null && r.texture.width == 100 && r.transform.parent == UCanvas.UIRoot.transform);
        Host.Tap(50, 20);
        Assert.Contains(UCanvas.UIRoot.GetComponentsInChildren<RawImage>(), r => r.texture != null && r.texture.width == 100 && r.transform.parent == UCanvas.UIRoot.transform);
        Host.Tap(500, 300);
        Host.Tap(850, 500);
        Host.Frames(10);
        Assert.IsType<SBGM>(OVal.scene);
        AudioSource bgm = Camera.main.GetComponent<AudioSource>();
        Host.Tap(50, 20);
        Assert.False(bgm.isPlaying);
        Host.Tap(50, 70);
        Assert.True(bgm.isPlaying);
        Assert.Equal("t1", bgm.clip.name);
        Engine.ResourcesRoot = root;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CustomScreenButtonsRunTheirEvents(bool byEvent)
    {
        GameFile g = Game(T("Hi"), byEvent ? GameFile.Ev(214, "0") : T("After"), T("After"));
        g.MenuIndex = byEvent ? 10001 : 0;
        g.CustomUIs.Add(g.CustomUI(new DEvent[0], new DEvent[0], g.Item(0, 300, 100, 0, 0, "", Var(2, 7), GameFile.Ev(150)),
            g.Item(2, 300, 200, 2, 0, ""), g.Item(0, 300, 300, 0, 0, "", GameFile.Ev(151)), g.Item(0, 300, 400, 0, 0, "", GameFile.Ev(214, "10005"))));
        Host.Start(g);
        Host.Frames(10);
        if (byEvent) Host.Tap(500, 300); else Menu();
        Assert.IsType<SCUI>(OVal.scene);
        Assert.Equal("Hi", OVal.canvas.message.Args[2]);
        // a save made from the screen returns to it
        Host.Tap(350, 420);
        Slot(0);
        Assert.True(File.Exists(OVal.GetSaveFilePath(0, false)));
        Assert.IsType<SCUI>(OVal.scene);
        Host.Tap(350, 120);
        Host.Frames(5);
        Assert.Equal(7, V(2));
        if (byEvent) Back(); else Host.Tap(350, 320);
        Host.Frames(5);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal(byEvent ? "After" : "Hi", OVal.canvas.message.Args[2]);
    }

    [Fact]
    public void FloatButtonRunsItsGroupEventsUntilHidden()
    {
        GameFile g = Game(GameFile.Ev(112, "1"), T("Hi"), T("Two"), GameFile.Ev(112, "0"), T("Bye"));
        g.Pictures = new[] { "/other/fb.png", "/other/clear.png" };
        // a group without pictures, then fb.png under a see-through picture: the tap goes through to fb.png
        g.FloatGroups.Add(g.FloatGroup(0, 0, new[] { Var(3, 9) }));
        g.FloatGroups.Add(g.FloatGroup(0, 0, new[] { Var(3, 4) }, g.FloatElement(0, 600, 100, "fb.png", 0)));
        g.FloatGroups.Add(g.FloatGroup(0, 0, new[] { Var(3, 5) }, g.FloatElement(0, 600, 100, "clear.png", 0)));
        g.Data["/other/clear.png"] = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAGQAAAAoCAYAAAAIeF9DAAAAJklEQVR42u3BgQAAAADDoPlTX+EAVQEAAAAAAAAAAAAAAAAAAMBvPqgAAbYZnrcAAAAASUVORK5CYII=");
        Host.Start(g);
        Host.Frames(10);
        Assert.True(OVal.canvas.sFloatButton.isVisible);
        Host.Tap(650, 120);
        Assert.Equal(4, V(3));
        Assert.Equal("Hi", OVal.canvas.message.Args[2]);
        OVal.system.vars.SetVar(3, 0);
        Host.Tap(500, 300);
        Host.Tap(500, 300);
        Assert.Equal("Bye", OVal.canvas.message.Args[2]);
        Host.Tap(650, 120);
        Assert.Equal(0, V(3));
    }

    [Fact]
    public void ExVariablesBackedUpOnPauseSurviveLoadingAnOlderSlot()
    {
        GameFile g = Game(GameFile.Ev(218, "0", "1"), T("Saved"), GameFile.Ev(213, "2", "0", "0", "7"), T("Hi"));
        g.SkipTitle = false;
        g.Buttons = new[] { "btn.png", "b1.png" };
        g.TitleButtons = new[] { new DButtonIndex(1, 300, 100), new DButtonIndex(1, 300, 200) };
        string dir = Host.Folder(), save = Host.Folder();
        for (int i = 0; i < 4; i++) Host.Start(g, dir, save);
        Host.Frames(10);
        Host.Tap(350, 120);
        Host.Tap(500, 300);
        Assert.Equal(7, OVal.system.varsEx.GetExVar(2));
        // The engine's message when the app goes to the background.
        Engine.Pause(true);
        Host.Start(g, dir, save);
        Host.Frames(10);
        Host.Tap(350, 220);
        Slot(0);
        Assert.Equal("Saved", OVal.canvas.message.Args[2]);
        Assert.Equal(7, OVal.system.varsEx.GetExVar(2));
    }
}
