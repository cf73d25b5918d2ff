using System;
using System.Security.Cryptography;
using System.Text;

public static class EncryptFile
{
    public static string MDFiveEncryptNormal(string str, Encoding encoding)
    {
        return Convert.ToHexStringLower(MD5.HashData(encoding.GetBytes(str)));
    }
}
