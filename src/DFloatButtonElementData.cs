public class DFloatButtonElementData
{
    public int type;
    public bool isUserString;
    public int indexOfStr;
    public string image, image1;
    public OColor fontColor;
    public int stringIndex;
    public int varIndex;
    public int x, y;

    public DFloatButtonElementData(OReadData read)
    {
        read.ReadInt();//length
        type = read.ReadInt();
        isUserString = read.ReadBool();
        indexOfStr = read.ReadInt();
        image = read.ReadString();
        image1 = read.ReadString();
        fontColor = new OColor(read.ReadString());
        stringIndex = read.ReadInt();
        varIndex = read.ReadInt();
        x = read.ReadInt();
        y = read.ReadInt();
    }
}
