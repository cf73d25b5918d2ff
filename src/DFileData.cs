public class DFileData
{
    public string name;

    public void GetData(OReadData read)
    {
        read.ReadInt();//length
        name = read.ReadString();
    }
}
