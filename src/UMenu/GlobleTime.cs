using System;

public class GlobleTime
{
    public static GlobleTime instance = new GlobleTime();

    public string GetTimeStringType(int seconds, int type) { throw new NotImplementedException(); }
}
