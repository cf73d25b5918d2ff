using System;

public class TimeService
{
    public static TimeService Instance = new TimeService();

    public DateTime GetNowTime() { throw new NotImplementedException(); }

    public int GetErrorCode() { throw new NotImplementedException(); }
}
