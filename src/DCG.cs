public class DCG
{
    public DFileName backimage;
    public int column, spanRow, spanCol;
    public int cgX, cgY, megX, megY;
    public DFileName noPic;
    public DViewport viewport;
    public DButtonIndex backButton;
    public DButtonIndex closeButton;
    public CGItem[] cgList;

    public DCG(OReadData read)
    {
        read.ReadInt();//length
        backimage = new DFileName(read);
        column = read.ReadInt();
        spanRow = read.ReadInt();
        spanCol = read.ReadInt();
        cgX = read.ReadInt();
        cgY = read.ReadInt();
        megX = read.ReadInt();
        megY = read.ReadInt();
        noPic = new DFileName(read);
        viewport = new DViewport(read);
        backButton = new DButtonIndex(read);
        closeButton = new DButtonIndex(read);
        cgList = new CGItem[read.ReadInt()];
        for (int i = 0; i < cgList.Length; i++)
            cgList[i] = new CGItem(read);
    }

    public class CGItem
    {
        public DFileName cgPath;

        public CGItem(OReadData read)
        {
            read.ReadInt();//length
            cgPath = new DFileName(read);
        }
    }
}
