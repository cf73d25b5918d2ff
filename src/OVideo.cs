using System;
using UnityEngine;

public class OVideo
{
    private static string path = string.Empty;
    private static int x, y, width, height, startTime, endTime, clickHandle;
    private static bool isLoop, isPlaying, isPause;
    internal static bool isVisible;
    private static float begin, pauseAt;

    public static void SetVideo(int x, int y, int width, int height, int layer, string path, bool isShow, int startTime, int endTime, bool isLoop, string talkList, bool isWaitToEnd, bool isInVideo, int clickHandle)
    {
        OVideo.endTime = endTime;
        OVideo.isLoop = isLoop;
        OVideo.clickHandle = clickHandle;
    }

    public static void StartVideo(string path, int x, int y, int width, int height, int startTime)
    {
        OVideo.path = path ?? string.Empty;
        SetMove(x, y, width, height, 1, false);
        OVideo.startTime = startTime;
        begin = Time.time;
        isPlaying = isVisible = true;
        isPause = false;
    }

    private static int Elapsed()
    {
        return (int)(((isPause ? pauseAt : Time.time) - begin) * 1000f);
    }

    public static bool IsFinish()
    {
        if (isPlaying && isLoop && (clickHandle == 0 || clickHandle == 2) && OInput.OnTouchDown)
            CloseVideo();
        return !isPlaying || (!isLoop && Elapsed() >= endTime - startTime);
    }

    public static void CloseVideo()
    {
        isPlaying = isPause = isVisible = false;
    }

    public static void PauseOrPlayVideo(int isPlayOrPause)
    {
        if (isPlayOrPause == 1 && !isPause)
        {
            pauseAt = Time.time;
            isPause = true;
        }
        else if (isPlayOrPause != 1 && isPause)
        {
            begin += Time.time - pauseAt;
            isPause = false;
        }
    }

    public static void SetVisible(bool visible)
    {
        isVisible = visible;
    }

    public static void SetMove(int x, int y, int width, int height, int frame, bool isMove)
    {
        OVideo.x = x;
        OVideo.y = y;
        OVideo.width = width;
        OVideo.height = height;
    }

    public static string GetPath()
    {
        return path;
    }

    public static int GetX()
    {
        return x;
    }

    public static int GetY()
    {
        return y;
    }

    public static int GetWidth()
    {
        return width;
    }

    public static int GetHeight()
    {
        return height;
    }

    public static int GetVideoCurrentPosition()
    {
        if (!isPlaying)
            return -1;
        int e = Elapsed();
        int len = endTime - startTime;
        if (len > 0)
            e = isLoop ? e % len : Math.Min(e, len);
        return startTime + e;
    }
}
