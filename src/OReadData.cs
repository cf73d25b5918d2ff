using System;
using System.IO;

public class OReadData : OrgLoader, IDisposable
{
    public OReadData(string path)
    {
        data = File.ReadAllBytes(path);
    }

    public OReadData(string path, int offset, int length)
    {
        using (FileStream fs = File.OpenRead(path))
        {
            fs.Seek(offset, SeekOrigin.Begin);
            data = new byte[length];
            fs.ReadExactly(data, 0, length);
        }
    }

    public OReadData(byte[] bytes)
    {
        data = bytes;
    }

    public void Seek(int delta)
    {
        pos += delta;
    }

    public int Length()
    {
        return data.Length;
    }

    public int Position()
    {
        return pos;
    }

    public void Dispose()
    {
        data = null;
    }
}
