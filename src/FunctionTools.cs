using System;

public static class FunctionTools
{
    public static long DateTimeToUnixTime(DateTime time)
    {
        return new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    public static DateTime UnixTimeToDateTime(string time)
    {
        return DateTimeOffset.FromUnixTimeSeconds(long.Parse(time)).LocalDateTime;
    }

    public static string get_utf8(string str)
    {
        return str;
    }
}
