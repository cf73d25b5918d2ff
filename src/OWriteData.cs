using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class OWriteData
{
    public static void writeInt(List<byte> list, int value, int pos = -1)
    {
        byte[] b = new byte[4];
        BinaryPrimitives.WriteInt32LittleEndian(b, value);
        Put(list, b, pos);
    }

    public static void writeString(List<byte> list, string value, int pos = -1)
    {
        byte[] b = Encoding.UTF8.GetBytes(value ?? string.Empty);
        writeInt(list, b.Length, pos);
        Put(list, b, pos < 0 ? -1 : pos + 4);
    }

    private static void Put(List<byte> list, byte[] b, int pos)
    {
        if (pos < 0)
        {
            list.AddRange(b);
            return;
        }
        list.RemoveRange(pos, Math.Min(b.Length, list.Count - pos));
        list.InsertRange(pos, b);
    }

    public static byte[] listToByte(List<byte> list)
    {
        return list.ToArray();
    }

    public static void writeFile(byte[] bytes, string path)
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        File.WriteAllBytes(path, bytes);
    }
}
