using System;

public class GlobleTime
{
    public static GlobleTime instance = new GlobleTime();

    //type 2: "mm:ss" (the countdown's four digits), else "hh:mm:ss"
    public string GetTimeStringType(int seconds, int type)
    {
        seconds = Math.Max(seconds, 0);
        if (type == 2)
        {
            seconds = Math.Min(seconds, 5999);
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
        return (seconds / 3600).ToString("00") + ":" + (seconds / 60 % 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
