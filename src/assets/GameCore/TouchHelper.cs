using System;

public class TouchHelper
{
    public static TouchHelper GetInstance() { throw new NotImplementedException(); }

    public void SetIsTouchMove() { throw new NotImplementedException(); }
}
