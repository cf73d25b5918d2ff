public class DButtonIndex
{
    public int iIndex;
    public int x;
    public int y;

    public DButtonIndex(OReadData read)
    {
        read.ReadInt();//length
        iIndex = read.ReadInt();
        x = read.ReadInt();
        y = read.ReadInt();
    }

    public DButtonIndex(int iIndex, int x, int y)
    {
        this.iIndex = iIndex;
        this.x = x;
        this.y = y;
    }
}
