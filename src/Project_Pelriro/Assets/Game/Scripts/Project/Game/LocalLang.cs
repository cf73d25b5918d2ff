using System;

public class LocalLang
{
    public static LangType curLang;
    public static LangType preLang;
    public static LocalLang instance;

    public string GetFanValue(string value) { throw new NotImplementedException(); }
}
