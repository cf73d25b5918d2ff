using System;

public class TouchHelper
{
    private static TouchHelper instance;

    public static TouchHelper GetInstance()
    {
        if (instance == null)
        {
            instance = new TouchHelper();
        }
        return instance;
    }

    //拖动时本帧不处理点击
    public void SetIsTouchMove()
    {
        if (OInput.OnTouchMove)
        {
            OVal.isTouch = true;
        }
    }
}
