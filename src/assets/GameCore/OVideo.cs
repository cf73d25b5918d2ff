using System;

public class OVideo
{
    public static void SetVideo(int x, int y, int width, int height, int layer, string path, bool isShow, int startTime, int endTime, bool isLoop, string talkList, bool isWaitToEnd, bool isInVideo, int clickHandle) { throw new NotImplementedException(); }

    public static void StartVideo(string path, int x, int y, int width, int height, int startTime) { throw new NotImplementedException(); }

    public static bool IsFinish() { throw new NotImplementedException(); }

    public static void CloseVideo() { throw new NotImplementedException(); }

    public static void PauseOrPlayVideo(int isPlayOrPause) { throw new NotImplementedException(); }

    public static void SetVisible(bool visible) { throw new NotImplementedException(); }

    public static void SetMove(int x, int y, int width, int height, int frame, bool isMove) { throw new NotImplementedException(); }

    public static string GetPath() { throw new NotImplementedException(); }

    public static int GetX() { throw new NotImplementedException(); }

    public static int GetY() { throw new NotImplementedException(); }

    public static int GetWidth() { throw new NotImplementedException(); }

    public static int GetHeight() { throw new NotImplementedException(); }

    public static int GetVideoCurrentPosition() { throw new NotImplementedException(); }
}
