public class DCustomUiItem
{
    public int type;
    public bool isUserVar;
    public int x, y;
    public bool isUserIndex;
    public int index;
    public int maxIndex;
    public bool isUserString;
    public int stringIndex;
    public string image1, image2;
    public OColor color;
    public DEvent[] events;

    public DCustomUiItem(OReadData read)
    {
        read.ReadInt();//length
        type = read.ReadInt();
        isUserVar = read.ReadBool();
        x = read.ReadInt();
        y = read.ReadInt();
        isUserIndex = read.ReadBool();
        index = read.ReadInt();
        maxIndex = read.ReadInt();
        isUserString = read.ReadBool();
        stringIndex = read.ReadInt();
        image1 = read.ReadString();
        image2 = read.ReadString();
        color = new OColor(read.ReadString());
        events = DEvent.ReadList(read);
    }
}
