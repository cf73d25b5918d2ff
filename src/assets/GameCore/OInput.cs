using System;

public class OInput
{
    public static bool OnTouchDown;
    public static bool OnTouchUp;
    public static bool OnTouchMove;
    public static bool OnTouchLong;
    public static bool OnChatTouchLong;
    public static bool BackButton;
    public static float TouchX;
    public static float TouchY;
    public static float TouchLDX;

    public static bool OnTouchClick() { throw new NotImplementedException(); }

    public static void SendValidClickToIOS() { throw new NotImplementedException(); }

    public static void SendValidClickToIOSInterval() { throw new NotImplementedException(); }
}
