using UnityEngine;

public class DButton
{
    public DFileName dfnBtnNormal;
    public DFileName dfnBtnHover;

    public DButton(OReadData read)
    {
        read.ReadInt();//length
        dfnBtnNormal = new DFileName(read);
        dfnBtnHover = new DFileName(read);
    }

    public bool IsNull()
    {
        return string.IsNullOrEmpty(dfnBtnNormal.strName);
    }

    public Texture2D[] LoadAllImage()
    {
        return new Texture2D[]
        {
            IsNull() ? null : OBitmap.LoadBitmap(PathHelper.GetButtonPath(dfnBtnNormal.strName)),
            OBitmap.LoadBitmap(PathHelper.GetButtonPath(dfnBtnHover.strName))
        };
    }
}
