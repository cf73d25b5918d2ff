using UnityEngine;
using Xunit;

public class StartTests
{
    static GameFile TitleGame()
    {
        GameFile game = new GameFile { Buttons = new[] { "start.png", "load.png", "cg.png", "bgm.png", "system.png", "exit.png" } };
        game.TitleButtons = new DButtonIndex[6];
        for (int i = 0; i < 6; i++) game.TitleButtons[i] = new DButtonIndex(i, 100, 50 + 60 * i);
        game.Stories.Add(game.Story("start", 1, GameFile.Ev(207, "1", "0", "0", "5"),
            GameFile.Ev(100, "", "", "One", "", "0", "2", "", "1"), GameFile.Ev(100, "", "", "Two", "", "0", "2", "", "1"), GameFile.Ev(210, "600")));
        return game;
    }

    [Fact]
    public void GuideShowsOnTheFirstThreeStartsThenTheTitle()
    {
        GameFile game = TitleGame();
        string dir = Host.Folder(), save = Host.Folder();
        for (int i = 0; i < 3; i++)
        {
            Host.Start(game, dir, save);
            Assert.IsType<SGM>(OVal.scene);
        }
        Host.Start(game, dir, save);
        Assert.IsType<STitle>(OVal.scene);
        Assert.Equal(960, OVal.iosToUnityGameWidth);
        Assert.Equal(OVal.GameFPS, OVal.FPS);
    }

    [Fact]
    public void SkipTitleGoesStraightIntoTheStartStory()
    {
        GameFile game = TitleGame();
        game.SkipTitle = true;
        Host.Start(game);
        Assert.IsType<SGame>(OVal.scene);
        Assert.Equal("start", OVal.logic.StoryName);
        Host.Frames(2);
        Assert.Equal(5, OVal.system.vars.GetVar(1));
    }

    [Theory]
    [InlineData(0, typeof(SGame))]
    [InlineData(1, typeof(SFile))]
    [InlineData(2, typeof(SCG))]
    [InlineData(3, typeof(SBGM))]
    [InlineData(4, typeof(SSystem))]
    public void EachTitleButtonOpensItsScreen(int button, System.Type screen)
    {
        Host.Start(TitleGame());
        Host.Frames(10);
        Host.Tap(150, 70 + 60 * button);
        Host.Frames(10);
        Assert.IsType(screen, OVal.scene);
        // the tap on Start is not also taken as a tap on the first line
        if (button == 0) Assert.Equal("One", OVal.canvas.message.Args[2]);
    }

    [Fact]
    public void ExitEndsTheGame()
    {
        Host.Start(TitleGame());
        Host.Frames(10);
        Host.Tap(150, 70 + 60 * 5);
        Assert.True(Engine.QuitRequested);
    }
}
