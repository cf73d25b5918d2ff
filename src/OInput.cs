using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class OInput
{
    private const float DragDistance = 10f;

    public static bool OnTouchDown;
    public static bool OnTouchUp;
    public static bool OnTouchMove;
    public static bool OnTouchLong;
    public static bool OnChatTouchLong;
    public static bool BackButton;
    public static float TouchX;
    public static float TouchY;
    public static float TouchLDX;

    private static float downX, downY;
    private static int holdFrames;
    private static bool isDrag, isLong;

    [DllImport("__Internal")]
    private static extern void sendValidClick();

    [DllImport("__Internal")]
    private static extern void sendValidClickInterval();

    //每帧最先调用, 游戏坐标以左上角为原点
    public static void Update()
    {
        bool hold = Input.GetMouseButton(0);
        OnTouchDown = Input.GetMouseButtonDown(0);
        OnTouchUp = Input.GetMouseButtonUp(0);
        BackButton = Input.GetKeyDown(KeyCode.Escape);

        Vector3 mouse = Input.mousePosition;
        TouchX = mouse.x * OVal.GameWidth / Screen.width;
        TouchY = (Screen.height - mouse.y) * OVal.GameHeight / Screen.height;

        if (OnTouchDown)
        {
            downX = TouchX;
            downY = TouchY;
            holdFrames = 0;
            isDrag = isLong = false;
        }
        if (hold || OnTouchUp)
        {
            TouchLDX = TouchX - downX;
            if (Math.Abs(TouchLDX) > DragDistance || Math.Abs(TouchY - downY) > DragDistance)
            {
                isDrag = true;
            }
        }
        OnTouchMove = hold && isDrag;

        //长按: 按住半秒且没有拖动
        if (hold && !isDrag && !isLong && ++holdFrames >= Math.Max(1, OVal.GameFPS / 2))
        {
            isLong = OnTouchLong = OnChatTouchLong = true;
        }
        if (!hold)
        {
            OnTouchLong = OnChatTouchLong = false;
            if (!OnTouchUp)
            {
                isDrag = isLong = false;
            }
        }
    }

    //抬起且没有拖动
    public static bool OnTouchClick()
    {
        return OnTouchUp && !isDrag;
    }

    public static void SendValidClickToIOS()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sendValidClick();
        }
    }

    public static void SendValidClickToIOSInterval()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sendValidClickInterval();
        }
    }
}
