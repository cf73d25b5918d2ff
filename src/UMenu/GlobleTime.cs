using System;

public class GlobleTime
{
    public static GlobleTime instance;

    public string GetTimeStringType(int seconds, int type) { throw new NotImplementedException(); }
}
