using System;

public class CButtonChoice : CChoiceBase
{
    public void InitChoiceButton(DButtonIndex[] list) { throw new NotImplementedException(); }
}
