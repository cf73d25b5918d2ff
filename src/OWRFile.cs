using System;
using System.Collections.Generic;

public static class OWRFile
{
    public static void writeInt(int value, List<byte> list)
    {
        OWriteData.writeInt(list, value);
    }
}
