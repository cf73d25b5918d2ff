using System;
using System.Buffers.Binary;
using System.Text;

public abstract class OrgLoader
{
    protected byte[] data;
    protected int pos;

    public int ReadInt()
    {
        int v = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(pos, 4));
        pos += 4;
        return v;
    }

    public bool ReadBool()
    {
        return ReadInt() != 0;
    }

    public string ReadString()
    {
        int n = ReadInt();
        string s = Encoding.UTF8.GetString(data, pos, n);
        pos += n;
        return s;
    }

    public string ReadMs()
    {
        return ReadString();
    }

    public byte[] ReadByte(int n)
    {
        byte[] b = data.AsSpan(pos, n).ToArray();
        pos += n;
        return b;
    }
}
