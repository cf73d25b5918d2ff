using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
{
    [Fact]
    public void TinyGameFileReadsBackThroughHeaderSystemAndStory()
    {
        GameFile game = new GameFile { Width = 1280, Height = 720, StartStoryId = 7, SkipTitle = true, DataVersion = 103 };
        game.TitleButtons = new[] { new DButtonIndex(0, 100, 200) };
        string path = Path.Combine(Host.Folder(), "game.bin");
        byte[] head = game.Header(), system = game.System();
        byte[] all = new byte[head.Length + system.Length];
        head.CopyTo(all, 0);
        system.CopyTo(all, head.Length);
        OWriteData.writeFile(all, path);

        OReadData read = new OReadData(path);
        DHeadr header = new DHeadr(read);
        DSystem sys = new DSystem(read);
        Assert.Equal(read.Length(), read.Position());
        Assert.Equal("Tiny", header.title);
        Assert.Equal(1280, OVal.GameWidth);
        Assert.Equal(103, OVal.DataVersion);
        Assert.True(sys.SkipTitle);
        Assert.Equal(7, sys.StartStoryId);
        Assert.Equal("title.png", sys.Title.titleImage.strName);
        Assert.Equal(200, sys.Title.buttons[0].y);
        Assert.Equal("btn.png", sys.Buttons[0].dfnBtnNormal.strName);
        Assert.False(sys.Buttons[0].IsNull());
        Assert.Equal(10001, sys.MenuIndex);

        DMain data = new DMain();
        data.StoriesInfo[7] = game.Story("开始", 7, GameFile.Ev(100, "小明", "你好，世界"), GameFile.Ev(207, "1", "0", "5"));
        DStory story = data.GetStory(7);
        Assert.Equal("开始", story.Name);
        Assert.Equal(2, story.Events.Length);
        Assert.Equal("你好，世界", story.Events[0].Argv[1]);
        Assert.Equal(207, story.Events[1].Code);
        Assert.Null(data.GetStory(8));
    }

    [Fact]
    public void SaveFilesThatComeInPairsReadBack()
    {
        string dir = Host.Folder();
        OVal.flowerPath = Path.Combine(dir, "flower.oge");
        OVal.userIDPath = Path.Combine(dir, "user.oge");
        OVal.ExVarPath = Path.Combine(dir, "huge.oge");
        OVal.bgmcgPath = Path.Combine(dir, "bgmcg.oge");
        OVal.CloseCloud = true;
        OVal.IsOldSaveData = false;

        new DFlower().SaveData(42);
        new DFlower();
        Assert.Equal(42, OVal.curentOwnFlowerNum);

        OVal.userId = "alice";
        new DUserID();
        new DGameVariables(true).SetExVar(12, 5);
        Assert.Equal(5, new DGameVariables(true).exdata[12]);
        new DUserID();
        Assert.True(File.Exists(OVal.ExVarPath));
        OVal.userId = "bob";
        new DUserID();
        Assert.False(File.Exists(OVal.ExVarPath));
        Assert.Equal(0, new DGameVariables(true).exdata[12]);

        DSaveFile.SaveOther other = new DSaveFile.SaveOther();
        other.AddCG(3);
        other.AddBGM(2);
        other.AddBGM(2);
        other.SaveData();
        DSaveFile.SaveOther back = new DSaveFile.SaveOther();
        back.LoadData();
        Assert.Equal(new[] { 3 }, back.cg_index);
        Assert.Equal(new[] { 2 }, back.bgm_index);
    }

    [Fact]
    public void MissingFileIsReportedByTheReaderAndSkippedByTheGalleryLoader()
    {
        string missing = Path.Combine(Host.Folder(), "none.oge");
        Assert.Throws<FileNotFoundException>(() => new OReadData(missing));
        OVal.bgmcgPath = missing;
        DSaveFile.SaveOther other = new DSaveFile.SaveOther();
        other.AddCG(1);
        other.LoadData();
        Assert.Equal(new[] { 1 }, other.cg_index);
    }

    // A picture wider than 4096 is scaled to 2048 wide and shown at its own width, also while it moves at its zoom.
    [Fact]
    public void WidePictureKeepsItsWidth()
    {
        GameFile game = new GameFile { SkipTitle = true, Pictures = new[] { "/bg/wide.jpg" } };
        game.Data["/bg/wide.jpg"] = new Texture2D(5000, 8).EncodeToJPG();
        game.Stories.Add(game.Story("s", 1, GameFile.Ev(400, "1", "bg/wide.jpg", "0", "0", "0", "100", "100", "255", "0"),
            GameFile.Ev(402, "1", "", "0", "100", "0", "100", "100", "255", "0", "40"), GameFile.Ev(210, "600")));
        Host.Start(game);
        Assert.Equal(2048, OVal.canvas.GamePicture[1].rImg.texture.width);
        Assert.Equal(5000f, 2048 * OVal.canvas.GamePicParent[1].rImg_rt.localScale.x, 0);
    }
}
