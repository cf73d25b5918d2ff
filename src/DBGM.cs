public class DBGM
{
    public DFileName backImage;
    public int column, spanRow, spanCol;
    public int nx, ny;
    public DFileName noPic;
    public string noName;
    public DViewport viewport;
    public DButtonIndex selectButton;
    public DButtonIndex closeButton;
    public BGMItem[] bgmList;

    public DBGM(OReadData read)
    {
        read.ReadInt();//length
        backImage = new DFileName(read);
        column = read.ReadInt();
        spanRow = read.ReadInt();
        spanCol = read.ReadInt();
        nx = read.ReadInt();
        ny = read.ReadInt();
        noPic = new DFileName(read);
        noName = read.ReadString();
        viewport = new DViewport(read);
        selectButton = new DButtonIndex(read);
        closeButton = new DButtonIndex(read);
        bgmList = new BGMItem[read.ReadInt()];
        for (int i = 0; i < bgmList.Length; i++)
            bgmList[i] = new BGMItem(read);
    }

    public class BGMItem
    {
        public string name;
        public DFileName bgmPath;

        public BGMItem(OReadData read)
        {
            read.ReadInt();//length
            name = read.ReadString();
            bgmPath = new DFileName(read);
        }
    }
}
