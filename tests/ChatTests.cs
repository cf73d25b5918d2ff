using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bubble chat: event 220 opens the window, 221 sends bubbles; taps go on; saves keep the history.
public class ChatTests
{
    static DEvent E(int code, params string[] args) { return new DEvent(code, 0, args.Length, args); }

    static DEvent Bubble(string who, string pos, string voice, string val, string delay = "30")
    {
        return E(221, who, pos, voice, "100", "0", "", "", delay, val, "0", "");
    }

    static GameFile Game(params DEvent[] events)
    {
        GameFile game = new GameFile
        {
            SkipTitle = true,
            Pictures = new[] { "/chat/p.png", "/face/a.png", "/ui/frame.png" },
            ChatCharacters = new[] { new[] { "Amy", "a.png", "frame.png" }, new[] { "Bob", "", "frame.png" } }
        };
        game.Stories.Add(game.Story("s", 1, events));
        return game;
    }

    static readonly DEvent Open = E(220, "1", "0", "0", "0", "0", "0", "0", "0,0,480,540");
    static readonly DEvent[] Three = { Bubble("1", "1", "", "Hello"), Bubble("0", "2", "", "p.png"), Bubble("2", "3", "v.mp3", "5") };

    static UChatItem[] Items() { return UCanvas.ChatLayer.GetComponentsInChildren<UChatItem>(); }

    // the middle of a laid-out object, in game coordinates
    static Vector2 Middle(Transform t)
    {
        Vector3[] c = new Vector3[4];
        ((RectTransform)t).GetWorldCorners(c);
        return new Vector2((c[0].x + c[2].x) / 2 * OVal.GameWidth / Screen.width, (Screen.height - (c[0].y + c[2].y) / 2) * OVal.GameHeight / Screen.height);
    }

    // the picture a tap on a picture bubble opens large
    static GameObject Large()
    {
        foreach (Transform t in UCanvas.UIRoot.transform)
            if (t.name == "ShowImage(Clone)") return t.gameObject;
        return null;
    }

    static string Name(UChatItem i) { return i.transform.Find("Right/NameLayout/Name").GetComponent<Text>().text; }

    static void Has(int n)
    {
        UChatItem[] items = Items();
        Assert.Equal(n, items.Length);
        for (int i = 0; i < n; i++)
        {
            Assert.Equal(Three[i].Argv[8], items[i].GetItemData().bubbleVal);
            Assert.Equal(new[] { "Amy", "", "Bob" }[i], Name(items[i]));
            Assert.Equal(i + 1, items[i].GetItemData().GetItemType());
        }
    }

    [Fact]
    public void ThreeBubblesComeInOrderEachAfterItsDelayAndATap()
    {
        List<string> log = new List<string>();
        Application.LogCallback hook = (c, s, t) => { if (t == LogType.Exception) log.Add(c + s); };
        Application.logMessageReceived += hook;
        Host.Start(Game(Open, Three[0], Three[1], Three[2], E(207, "1", "0", "0", "1"), E(210, "600")));
        Assert.Empty(log);
        Host.Frames(12);
        Has(0);
        Host.Frames(4);
        Has(1);
        Host.Tap(200, 300);
        Has(1);
        Host.Frames(10);
        Has(2);
        Vector2 picture = Middle(Items()[1].transform.Find("Right/ChatMsgBg/ChatMsgImg"));
        Host.Tap(picture.x, picture.y);
        Assert.NotNull(Large());
        Has(2);
        Vector2 large = Middle(Large().transform.Find("Image"));
        Assert.Equal(new Vector2(OVal.GameWidth / 2, OVal.GameHeight / 2), large);
        Host.Tap(900, 500);
        Assert.Null(Large());
        Host.Frames(10);
        Has(3);
        Assert.Equal(0, OVal.system.vars.GetVar(1));
        Host.Tap(picture.x, picture.y);
        Assert.Equal(1, OVal.system.vars.GetVar(1));
        Assert.NotNull(Large());
        Host.Tap(large.x, large.y);
        Assert.Null(Large());
        Application.logMessageReceived -= hook;
        Assert.Empty(log);
    }

    static void ToThird()
    {
        Host.Frames(20);
        Host.Tap(200, 300);
        Host.Frames(20);
        Host.Tap(200, 300);
        Host.Frames(20);
        Has(3);
    }

    [Fact]
    public void ASaveWhileABubbleWaitsLoadsBackWithItsHistoryAndSendsThatBubbleOnce()
    {
        GameFile game = Game(Open, Three[0], Three[1], Three[2], E(210, "600"));
        game.Stories.Add(game.Story("load", 2, E(218, "1", "1")));
        string dir = Host.Folder(), save = Host.Folder();
        for (int i = 0; i < 4; i++) Host.Start(game, dir, save);
        ToThird();
        DSaveFile.SaveData(0);
        game.StartStoryId = 2;
        Host.Start(game, dir, save);
        Has(2);
        Host.Frames(16);
        Has(3);
    }

    [Fact]
    public void ALongPressSendsTheBubblesOneAfterAnother()
    {
        Host.Start(Game(Open, Three[0], Three[1], Three[2], E(207, "1", "0", "0", "1"), E(210, "600")));
        Input.mousePosition = new Vector3(Screen.width / 4, Screen.height / 2, 0);
        Input.SetMouseButton(0, true);
        for (int i = 0; i < 100 && OVal.system.vars.GetVar(1) == 0; i++) Host.Frames(1);
        Has(3);
        Assert.Equal(1, OVal.system.vars.GetVar(1));
        Input.SetMouseButton(0, false);
    }

    [Fact]
    public void TheHistoryScrollsUpAndCanBeDragged()
    {
        Host.Start(Game(E(220, "1", "0", "0", "0", "0", "0", "0", "0,0,480,100"), Three[0], Three[1], Three[2], E(210, "600")));
        ToThird();
        RectTransform content = (RectTransform)UCanvas.ChatLayer.GetComponentInChildren<UChat>().transform.Find("VerticalScroll/Content");
        float y = content.anchoredPosition.y;
        Assert.True(y > 0);
        Input.mousePosition = new Vector3(Screen.width / 4, Screen.height - 50f * Screen.height / 540, 0);
        Input.SetMouseButton(0, true);
        Host.Frames(1);
        for (int i = 0; i < 4; i++) { Input.mousePosition -= new Vector3(0, 10, 0); Host.Frames(1); }
        Assert.True(OVal.canvas.chat.isMoving);
        Input.SetMouseButton(0, false);
        Host.Frames(1);
        Assert.False(OVal.canvas.chat.isMoving);
        Assert.True(content.anchoredPosition.y < y);
        Has(3);
    }

    [Fact]
    public void AChatReopenedAtAnotherWidthRedrawsItsBubblesAndDropsTheirOldPictures()
    {
        Host.Start(Game(Open, Three[0], Three[1], E(220, "1", "0", "0", "0", "0", "0", "0", "0,0,360,540"), Three[2], E(210, "600")));
        Host.Frames(20);
        Host.Tap(200, 300);
        Host.Frames(20);
        Has(2);
        string[] paths = { "HeadBg", "HeadBg/Head", "Right/ChatMsgBg", "Right/ChatMsgBg/ChatMsgImg" };
        Image[] images = new Image[4];
        Texture2D[] old = new Texture2D[4];
        for (int i = 0; i < 4; i++)
        {
            images[i] = Items()[i / 3].transform.Find(paths[i]).GetComponent<Image>();
            old[i] = images[i].sprite.texture;
        }
        Host.Tap(200, 300);
        Host.Frames(20);
        Has(3);
        Assert.Equal(48, images[0].sprite.texture.width);
        for (int i = 0; i < 4; i++)
            Assert.True(old[i] == null && images[i].sprite.texture != null, paths[i]);
    }

    [Fact]
    public void ATapOverTheWindowGoesOnByOneBubble()
    {
        Host.Start(Game(Open, Bubble("1", "1", "", "a", "0"), Bubble("1", "1", "", "b", "0"), Bubble("1", "1", "", "c", "0"), E(210, "600")));
        Host.Frames(5);
        Host.Tap(200, 300);
        Assert.Equal(2, Items().Length);
    }
}
