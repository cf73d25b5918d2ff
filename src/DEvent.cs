using System;

public class DEvent
{
    public int Code;
    public int Indent;
    public string[] Argv;

    public DEvent(OReadData read)
    {
        Code = read.ReadInt();
        Indent = read.ReadInt();
        int n = read.ReadInt();
        Argv = new string[n];
        for (int i = 0; i < n; i++)
            Argv[i] = read.ReadString();
    }

    public DEvent(int code, int indent, int argc, string[] argv)
    {
        Code = code;
        Indent = indent;
        Argv = argv;
    }

    //event list as in DStory: int count, count × (int, DEvent)
    public static DEvent[] ReadList(OReadData read)
    {
        DEvent[] list = new DEvent[read.ReadInt()];
        for (int i = 0; i < list.Length; i++)
        {
            read.ReadInt();
            list[i] = new DEvent(read);
        }
        return list;
    }
}
