using System;

public class TimeService
{
    public static TimeService Instance = new TimeService();
    private TimeSpan serverOffset;
    private bool hasServerTime;

    public DateTime GetNowTime()
    {
        //单机: the machine's clock; online: the server's time (set by OMain.GetServertime)
        return DateTime.Now + serverOffset;
    }

    public int GetErrorCode()
    {
        //-1 = no server time yet; stand-alone needs none
        return OVal.isNormalGame && !hasServerTime ? -1 : 0;
    }

    public void SetServerTime(long unixSeconds)
    {
        serverOffset = DateTimeOffset.FromUnixTimeSeconds(unixSeconds).LocalDateTime - DateTime.Now;
        hasServerTime = true;
    }
}
