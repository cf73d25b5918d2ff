public class DFileName
{
    public string strName;

    public DFileName(OReadData read)
    {
        read.ReadInt();//length
        read.ReadInt();//type
        strName = read.ReadString();
    }
}
