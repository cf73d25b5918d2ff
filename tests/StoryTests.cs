using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The story jobs: each story is written into a game folder, started through OMain (SkipTitle → SGame) and
// played by IMain frame by frame.
public class StoryTests
{
    static string[] T(string text, string name = "", string face = "") { return new[] { name, "", text, face, "0", "2", "", "1" }; }

    static DEvent E(int code, int indent, params string[] args) { return new DEvent(code, indent, args.Length, args); }

    static DEvent Set(int indent, int var, int value) { return E(207, indent, var.ToString(), "0", "0", value.ToString()); }

    static int V(int i) { return OVal.system.vars.GetVar(i); }

    static GameFile Game(params DEvent[] events)
    {
        GameFile game = new GameFile { SkipTitle = true, Pictures = new[] { "/face/f.png", "/bg/a.png" } };
        game.Stories.Add(game.Story("s", 1, events));
        return game;
    }

    static void Play(params DEvent[] events) { Host.Start(Game(events)); }

    // From the title: its start button (at 100,50) starts story 1.
    static void PlayFromTitle(params DEvent[] events)
    {
        GameFile game = Game(events);
        game.SkipTitle = false;
        game.Buttons = new[] { "start.png" };
        game.TitleButtons = new[] { new DButtonIndex(0, 100, 50) };
        Host.Start(game);
        Host.Frames(10);
        Host.Tap(150, 70);
    }

    static void Tap(UButtonFont b)
    {
        Vector3 p = UCanvas.UIRoot.transform.InverseTransformPoint(b.btn.transform.position);
        Host.Tap(p.x + 50, -p.y + 20);
    }

    static void Hold(int frames)
    {
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Input.SetMouseButton(0, true);
        Host.Frames(frames);
    }

    [Fact]
    public void TextShowsNameAndFaceATapAdvancesAnd109HidesIt()
    {
        Play(E(100, 0, T("Hi", "Amy", "f.png")), E(109, 0), Set(0, 1, 1), E(210, 0, "600"));
        UDoubleMessageBox box = OVal.canvas.message.doubleMessageBoxes[3];
        Assert.True(box.MessageBoxDisplay && box.NameTextDisplay && box.FaceBoxDisplay && OVal.bTextVisible);
        Assert.Equal(100, box.FaceWidth);
        List<string> log = OVal.system.replay.replay;
        Assert.Equal(new[] { "Amy", "Hi", "" }, log.GetRange(log.Count - 3, 3));
        Host.Frames(10);
        Assert.Equal(0, V(1));
        Host.Tap(480, 300);
        Assert.Equal(1, V(1));
        Assert.False(box.MessageBoxDisplay || OVal.bTextVisible);
    }

    [Fact]
    public void ALongPressFastForwardsTheText()
    {
        Play(E(100, 0, T("one")), E(100, 0, T("two")), E(100, 0, T("three")), Set(0, 1, 1), E(210, 0, "600"));
        Hold(OVal.GameFPS / 2 + 8);
        Assert.True(OInput.OnTouchLong);
        Assert.Equal(1, V(1));
        Input.SetMouseButton(0, false);
    }

    static DEvent[] Branches(int indent, int marker, int end, DEvent opener, int count)
    {
        List<DEvent> s = new List<DEvent> { opener };
        for (int i = 0; i < count; i++) { s.Add(E(marker, indent + 1)); s.Add(Set(indent + 2, 1, i + 1)); }
        s.Add(E(end, indent));
        return s.ToArray();
    }

    static void PlayChoice(DEvent opener, int count, int marker = 108, int end = 102)
    {
        List<DEvent> s = new List<DEvent>(Branches(0, marker, end, opener, count)) { Set(0, 2, 9), E(210, 0, "600") };
        Play(s.ToArray());
    }

    [Fact]
    public void TextChoiceJumpsToTheTappedBranch()
    {
        PlayChoice(E(101, 0, "A", "B"), 2);
        Assert.Equal(2, OVal.canvas.TextChoice.listUBtn.Count);
        Tap(OVal.canvas.TextChoice.listUBtn[1]);
        Assert.Equal(2, V(1));
        Assert.Equal(9, V(2));
        Assert.Empty(OVal.logic.IndentStack);
        Assert.Empty(OVal.canvas.TextChoice.listUBtn);
    }

    static DEvent TimedChoice(int seconds)
    {
        return E(1010, 0, "ORGTEXT|3", "1", "0", "0", seconds.ToString(), "", "", "0", "0", "A", "0,0,0,5,0", "B", "", "C", "");
    }

    [Fact]
    public void TimedChoiceHidesOptionsByConditionAndATapPicksByOption()
    {
        PlayChoice(TimedChoice(0), 3);
        Assert.Equal(2, OVal.canvas.TextChoice.listUBtn.Count);
        Tap(OVal.canvas.TextChoice.listUBtn[0]);
        Assert.Equal(2, V(1));
        Assert.Equal(9, V(2));
        Assert.Equal(-1, OVal.canvas.TextChoice.iChoiceIndex);
    }

    [Fact]
    public void TimedChoiceRunsOutToTheLastBranch()
    {
        PlayChoice(TimedChoice(1), 3);
        Host.Frames(OVal.FPS / 2 - 3);
        Assert.Equal(0, V(1));
        Host.Frames(5);
        Assert.Equal(3, V(1));
        Assert.Empty(OVal.canvas.TextChoice.listUBtn);
        Assert.Empty(OVal.logic.IndentStack);
    }

    [Fact]
    public void ChoiceWithButtonsPerOptionJumpsToTheTappedBranch()
    {
        PlayChoice(E(1011, 0, "2", "1", "0", "0", "0", "", "", "0", "0", "0", "", "0", "0", "", "0", "A", "", "", "B", "", ""), 2);
        Assert.Equal(2, OVal.canvas.TextChoice.listUBtn.Count);
        Tap(OVal.canvas.TextChoice.listUBtn[1]);
        Assert.Equal(2, V(1));
        Assert.Equal(9, V(2));
    }

    [Fact]
    public void AChoiceWithEveryOptionHiddenGoesPastItsBlockAfterAnEarlierChoice()
    {
        List<DEvent> s = new List<DEvent>(Branches(0, 108, 102, E(101, 0, "A", "B"), 2));
        s.AddRange(new[] { E(1011, 0, "2", "1", "0", "0", "0", "", "", "0", "0", "0", "", "0", "0", "", "0", "C", "0,0,0,5,0", "", "D", "0,0,0,5,0", ""),
            E(108, 1), Set(2, 3, 1), E(108, 1), Set(2, 3, 2), E(102, 0), Set(0, 2, 9), E(210, 0, "600") });
        Play(s.ToArray());
        Tap(OVal.canvas.TextChoice.listUBtn[1]);
        Assert.Equal(new[] { 2, 0 }, new[] { V(1), V(3) });
        Assert.Equal(9, V(2));
        Assert.Empty(OVal.logic.IndentStack);
    }

    [Fact]
    public void ButtonChoiceJumpsToTheTappedButtonsBranch()
    {
        PlayChoice(E(204, 0, "0,100,100", "0,300,100"), 2, 212, 205);
        Assert.Equal(2, OVal.canvas.ButtonChoice.listUBtn.Count);
        Host.Tap(350, 120);
        Assert.Equal(2, V(1));
        Assert.Equal(9, V(2));
        Assert.Empty(OVal.logic.IndentStack);
    }

    [Fact]
    public void NestedChoicesJumpToTheRightBranch()
    {
        Play(E(101, 0, "A", "B"), E(108, 1), Set(2, 1, 1), E(108, 1),
            E(101, 2, "C", "D"), E(108, 3), Set(4, 1, 2), E(108, 3), Set(4, 1, 3), E(102, 2), Set(2, 2, 4),
            E(102, 0), Set(0, 3, 5), E(210, 0, "600"));
        Tap(OVal.canvas.TextChoice.listUBtn[1]);
        Assert.Equal(2, OVal.logic.IndentStack.Count);
        Tap(OVal.canvas.TextChoice.listUBtn[1]);
        Assert.Equal(new[] { 3, 4, 5 }, new[] { V(1), V(2), V(3) });
        Assert.Empty(OVal.logic.IndentStack);
    }

    [Fact]
    public void VariablesExVariablesAndStrings()
    {
        Play(Set(0, 0, 5), E(207, 0, "0", "1", "0", "3"), E(207, 0, "1", "0", "1", "0"), E(213, 0, "2", "0", "0", "7"),
            E(216, 0, "3", "0", "0", "5", "x", "0", "0", "0", "3"), E(215, 0, "4", "hello"), Set(0, 5, 2), E(3001, 0, "6", "bye"),
            E(107, 0, "@i~207|4|6|0|0|9"), E(207, 0, "7", "0", "0", "2.5"), E(210, 0, "600"));
        Assert.Equal(new[] { 8, 8, 8, 9, 2 }, new[] { V(0), V(1), V(3), V(6), V(7) });
        Assert.Equal(7, OVal.system.varsEx.GetExVar(2));
        Assert.Equal("hello", OVal.system.strGame.GetString(4));
        Assert.Equal("bye", OVal.system.strGame.GetString(1));
    }

    [Theory]
    [InlineData(5, 1, 1)]
    [InlineData(4, 2, 0)]
    public void IfElseAndAdvancedIf(int v0, int branch, int and)
    {
        Play(Set(0, 0, v0), Set(0, 1, 1),
            E(200, 0, "0", "0", "0", "5", "1"), Set(1, 2, 1), E(211, 0), Set(1, 2, 2), E(201, 0),
            E(217, 0, "1", "0", "", "2", "0&0&0&5&0", "1&3&0&0&0"), Set(1, 3, 1), E(201, 0),
            Set(0, 4, 9), E(210, 0, "600"));
        Assert.Equal(new[] { branch, and, 9 }, new[] { V(2), V(3), V(4) });
        Assert.Empty(OVal.logic.IndentStack);
    }

    [Fact]
    public void ABreakInsideAnIfLeavesTheLoopAndAnEmptyStack()
    {
        Play(Set(0, 0, 0), E(202, 0), E(207, 1, "0", "1", "0", "1"), E(200, 1, "0", "0", "0", "3", "0"), E(209, 2, "1"), E(201, 1),
            E(203, 0), Set(0, 1, 1), E(210, 0, "600"));
        Assert.Equal(3, V(0));
        Assert.Equal(1, V(1));
        Assert.Empty(OVal.logic.IndentStack);
    }

    [Fact]
    public void WaitCountsHalfFramesAndALongPressCutsIt()
    {
        Play(E(210, 0, "20"), Set(0, 1, 1), E(210, 0, "600"), Set(0, 2, 1), E(210, 0, "600"));
        Host.Frames(7);
        Assert.Equal(0, V(1));
        Host.Frames(4);
        Assert.Equal(1, V(1));
        Hold(OVal.GameFPS / 2 + 3);
        Assert.Equal(1, V(2));
        Input.SetMouseButton(0, false);
    }

    [Fact]
    public void JumpToAStoryAndASubStoryReturningAfterThe251()
    {
        GameFile game = Game(Set(0, 0, 1), E(251, 0, "3"), Set(0, 2, 3), E(206, 0, "2", "0"));
        game.Stories.Add(game.Story("second", 2, Set(0, 4, 4), E(210, 0, "600")));
        game.Stories.Add(game.Story("sub", 3, Set(0, 1, 2), E(210, 0, "10")));
        Host.Start(game);
        Host.Frames(1);
        Assert.NotNull(OVal.logic.SubStory);
        Assert.Equal(new[] { 1, 2, 0 }, new[] { V(0), V(1), V(2) });
        Host.Frames(8);
        Assert.Null(OVal.logic.SubStory);
        Assert.Equal(3, V(2));
        Host.Frames(2);
        Assert.Equal("second", OVal.logic.StoryName);
        Assert.Equal(4, V(4));
        Assert.IsType<SGame>(OVal.scene);
    }

    [Theory]
    [InlineData(103, 100)]
    [InlineData(104, 1)]
    public void AutoAndQuickPlayAdvanceTextWithoutATap(int code, int frames)
    {
        Play(E(code, 0, "1"), E(100, 0, T("a")), E(100, 0, T("b")), Set(0, 1, 1), E(210, 0, "600"));
        Host.Frames(frames);
        Assert.Equal(0, V(1));
        Host.Frames(frames);
        Assert.Equal(1, V(1));
    }

    [Fact]
    public void PicturesShowMoveRotateAndDispose()
    {
        Play(E(400, 0, "1", "bg/a.png", "0", "100", "50", "100", "100", "255", "0"),
            E(402, 0, "1", "", "0", "200", "50", "100", "100", "128", "0", "20"), E(404, 0, "1", "0", "20", "0", "90", "", "0", ""),
            E(210, 0, "30"), E(401, 0, "1"), E(210, 0, "600"));
        ULayerImage p = OVal.canvas.GamePicParent[1];
        Assert.True(p.Visible);
        Assert.Equal("Graphics/bg/a.png", OVal.canvas.GamePicture[1].path);
        Assert.Equal(100, OVal.canvas.GamePicture[1].rImg.texture.width);
        Host.Frames(12);
        Assert.Equal(200, p.X);
        Assert.Equal(128, p.Opacity);
        Assert.Equal(-90f, OVal.canvas.GamePicture[1].rImg.transform.eulerAngles.z, 1);
        Host.Frames(5);
        Assert.False(p.Visible);
        Assert.Equal("", OVal.canvas.GamePicture[1].path);
    }

    // A looping part, and a part played once, which stops on its last frame.
    [Theory]
    [InlineData("0,0")]
    [InlineData("0,1")]
    public void DynamicPictureSwitchesItsFrames(string partType)
    {
        GameFile game = Game(E(406, 0, "2", "Oafs/hero.ofa", "0", "10", "10", "100", "100", "255", "0", "", "", "0", "", "bg/a.png", partType), E(210, 0, "600"));
        string dir = Host.Folder(), save = Host.Folder();
        List<byte> ofa = new List<byte>();
        OWriteData.writeString(ofa, "OFA"); OWriteData.writeInt(ofa, 0); OWriteData.writeString(ofa, "hero"); OWriteData.writeInt(ofa, 0);
        OWriteData.writeInt(ofa, 1); OWriteData.writeString(ofa, "eyes"); OWriteData.writeInt(ofa, 2);
        OWriteData.writeInt(ofa, 3); OWriteData.writeInt(ofa, 0); OWriteData.writeInt(ofa, 3); OWriteData.writeInt(ofa, 1);
        OWriteData.writeInt(ofa, 2);
        for (int i = 0; i < 2; i++) { OWriteData.writeInt(ofa, GameFile.Png.Length); ofa.AddRange(GameFile.Png); }
        OWriteData.writeFile(ofa.ToArray(), Path.Combine(dir, "Oafs", "hero.ofa"));
        for (int i = 0; i < 4; i++) Host.Start(game, dir, save);
        Assert.True(OVal.canvas.GamePicParent[2].isDynamic);
        RawImage part = OVal.canvas.GamePicture[2].rImg.transform.GetChild(0).GetComponent<RawImage>();
        HashSet<Texture> seen = new HashSet<Texture>();
        for (int i = 0; i < 8; i++) { seen.Add(part.texture); Host.Frames(1); }
        Assert.Equal(2, seen.Count);
    }

    [Fact]
    public void MusicSoundVoiceAndAmbienceStartFadeAndStop()
    {
        Play(E(501, 0, "town.ogg", "80"), E(502, 0, "hit.ogg", ""), E(503, 0, "hello.ogg", "70"), E(504, 0, "rain.ogg", "60"), E(210, 0, "4"),
            E(506, 0), E(507, 0), E(505, 0, "1"), E(508, 0, "1"), E(210, 0, "600"));
        AudioSource[] a = Camera.main.gameObject.GetComponentsInChildren<AudioSource>();
        Assert.True(a[0].isPlaying && a[1].isPlaying && a[2].isPlaying && a[3].isPlaying);
        Assert.Equal("town.ogg", OVal.system.BgmP);
        Assert.Equal("rain.ogg", OVal.system.BgsP);
        Assert.Equal(80, OAudio.BgmV);
        Host.Frames(3);
        Assert.False(a[1].isPlaying || a[2].isPlaying);
        Assert.True(a[0].isPlaying && a[0].volume < 0.8f);
        Assert.Equal("", OVal.system.BgmP + OVal.system.BgsP);
        Host.Frames(OVal.GameFPS);
        Assert.False(a[0].isPlaying || a[3].isPlaying);
    }

    [Fact]
    public void WeatherShakeAndFlash()
    {
        Play(E(301, 0, "2"), E(302, 0, "5", "5", "0", "20"), E(303, 0, "255,255,255", "20"), E(210, 0, "40"), E(301, 0, "0"), E(210, 0, "600"));
        Transform rain = GameObject.Find("WeatherController").transform.GetChild(1), flash = UCanvas.Flickers.transform.Find("Flicker");
        Assert.True(rain.gameObject.activeSelf);
        Host.Frames(2);
        Assert.NotEqual(Vector3.zero, UCanvas.ImgLayer.transform.localPosition);
        Assert.True(flash.gameObject.activeSelf && flash.GetComponent<RawImage>().color.a > 0);
        Host.Frames(20);
        Assert.Equal(Vector3.zero, UCanvas.ImgLayer.transform.localPosition);
        Assert.Equal(0, flash.GetComponent<RawImage>().color.a);
        Assert.False(rain.gameObject.activeSelf);
    }

    [Fact]
    public void VideoBlocksUntilItEndsAndReportsItsPosition()
    {
        Play(E(600, 0, "op.mp4", "0", "0", "0", "0", "960", "540", "0", "0", "500", "0", "1", "0", "2"), E(601, 0, "5", "0,7"), Set(0, 1, 1), E(210, 0, "600"));
        Assert.Equal("op.mp4", OVideo.GetPath());
        Assert.Equal(0, V(1));
        Host.Frames(OVal.GameFPS);
        Assert.Equal(1, V(1));
        Assert.Equal(500, V(7));
    }

    [Fact]
    public void UnlocksAreSavedAndTheEndOfTheStoryReturnsToTheTitle()
    {
        PlayFromTitle(E(308, 0, "3"), E(307, 0, "1"), Set(0, 1, 1));
        Assert.Contains(3, OVal.system.other.cg_index);
        Assert.Contains(1, OVal.system.other.bgm_index);
        DSaveFile.SaveOther saved = new DSaveFile.SaveOther();
        saved.LoadData();
        Assert.Equal(new[] { 1, 3 }, new[] { saved.bgm_index[0], saved.cg_index[0] });
        Host.Frames(2);
        Assert.IsType<STitle>(OVal.scene);
        Assert.True(OVal.logic.IsEnd);
        Assert.Empty(OVal.logic.Story);
    }

    [Fact]
    public void BackToTitleLeavesTheStory()
    {
        PlayFromTitle(E(400, 0, "1", "bg/a.png", "0", "0", "0", "100", "100", "255", "0"), E(208, 0), Set(0, 1, 1));
        Host.Frames(2);
        Assert.IsType<STitle>(OVal.scene);
        Assert.False(OVal.canvas.GamePicParent[1].Visible);
        Assert.Equal(0, V(1));
    }

    [Fact]
    public void ABrokenEventIsSkipped()
    {
        Play(E(207, 0, "x"), E(107, 0, "just a comment"), Set(0, 1, 1), E(210, 0, "600"));
        Assert.Equal(1, V(1));
    }

    // Touch-rectangle conditions "MO,0,x,y,w,h,end,else" of the choices: with no touch on it, the option is hidden.
    [Theory]
    [InlineData(1010)]
    [InlineData(1011)]
    public void ATouchRectConditionHidesItsOptionWithoutATouch(int code)
    {
        string rect = "MO,0,100,100,50,50,1,0";
        PlayChoice(code == 1010 ? E(1010, 0, "ORGTEXT|2", "1", "0", "0", "0", "", "", "0", "0", "A", rect, "B", "")
            : E(1011, 0, "2", "1", "0", "0", "0", "", "", "0", "0", "0", "", "0", "0", "", "0", "A", rect, "", "B", "", ""), 2);
        Assert.Single(OVal.canvas.TextChoice.listUBtn);
        Tap(OVal.canvas.TextChoice.listUBtn[0]);
        Assert.Equal(2, V(1));
    }

    [Fact]
    public void AnAdvancedIfTouchRectTakesOnlyTapsInsideIt()
    {
        Play(E(202, 0), E(217, 1, "0", "0", "", "1", "MO&0&100,100,50,50&1&0"), E(207, 2, "1", "1", "0", "1"), E(201, 1), E(210, 1, "2"), E(203, 0));
        Host.Tap(200, 120);
        Assert.Equal(0, V(1));
        Host.Tap(120, 120);
        Assert.Equal(1, V(1));
    }

    [Fact]
    public void TheReturnToGameMenuCallGoesOnWithoutTheIOSHost()
    {
        List<string> log = new List<string>();
        Application.LogCallback hook = (c, s, t) => { if (c.StartsWith(">>> IMain")) log.Add(c); };
        Application.logMessageReceived += hook;
        Play(E(214, 0, "10008"), Set(0, 1, 1), E(210, 0, "600"));
        Application.logMessageReceived -= hook;
        Assert.Empty(log);
        Assert.Equal(1, V(1));
    }

    // The player's resources in a copy set to traditional Chinese with the traditional/simplified button. Gives back the
    // shipped resources' folder, to put back after.
    static string InTraditionalWithTheLanguageButton()
    {
        string root = Host.CopyResources(), set = Path.Combine(Engine.ResourcesRoot, "settings.txt");
        File.WriteAllText(set, File.ReadAllText(set).Replace("haveJianFanMenu=0", "haveJianFanMenu=1").Replace("language=CN", "language=TW"));
        File.WriteAllBytes(Path.Combine(Engine.ResourcesRoot, "btntw.png"), GameFile.Png);
        return root;
    }

    static void TapTheLanguageButton()
    {
        Vector3 p = UCanvas.UIRoot.transform.InverseTransformPoint(OVal.canvas.langButton.btn.transform.position);
        Host.Tap(p.x + 10, -p.y + 10);
    }

    // The traditional/simplified button (TW) re-texts the shown choices, by list and by option.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ChangingTheLanguageKeepsEachChoiceButtonOnce(bool byOption)
    {
        string root = InTraditionalWithTheLanguageButton();
        try
        {
            PlayChoice(byOption ? TimedChoice(0) : E(101, 0, "A", "B"), byOption ? 3 : 2);
            TapTheLanguageButton();
            Assert.Equal(LangType.CN, LocalLang.preLang);
            Assert.Equal(2, OVal.canvas.TextChoice.listUBtn.Count);
            Tap(OVal.canvas.TextChoice.listUBtn[1]);
            Assert.Equal(byOption ? 3 : 2, V(1));
        }
        finally { Engine.ResourcesRoot = root; }
    }

    // Names in the advanced text's top box and the usual one, the traditional/simplified button, then a name in the top
    // box again: each box draws its own name glyphs, of the new kind.
    [Fact]
    public void NamesShowInEachMessageBoxAcrossALanguageSwitch()
    {
        string root = InTraditionalWithTheLanguageButton();
        List<string> log = new List<string>();
        Application.LogCallback hook = (c, s, t) => { if (c.StartsWith(">>> IMain")) log.Add(c); };
        try
        {
            Application.logMessageReceived += hook;
            string[] top = { "Amy", "", "Hi", "", "0", "2", "", "1", "", "", "", "", "", "", "", "", "0|0|0|1,0,0" };
            Play(new DEvent(100, 0, top.Length, top), E(100, 0, T("Yo", "Bob")), new DEvent(100, 0, top.Length, top), Set(0, 1, 1), E(210, 0, "600"));
            Host.Tap(480, 300);
            TapTheLanguageButton();
            Host.Tap(480, 300);
            Transform name = OVal.canvas.message.doubleMessageBoxes[0].nameTxt.transform;
            Assert.Equal(0, OVal.canvas.message.currentMessage);
            Assert.True(name.GetChild(0).GetComponent<Image>() != null && name.GetChild(2).GetComponent<Image>() != null);
            Host.Tap(480, 300);
        }
        finally { Engine.ResourcesRoot = root; Application.logMessageReceived -= hook; }
        Assert.Empty(log);
        Assert.Equal(1, V(1));
    }
}
