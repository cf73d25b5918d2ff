using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LocalLang
{
    public static LangType curLang;
    public static LangType preLang;
    public static LocalLang instance = new LocalLang();

    private Dictionary<char, char> fan;

    //简体转繁体, 对照表为 Resources/fan.txt (第一行简体, 第二行对应繁体)
    public string GetFanValue(string value)
    {
        if (fan == null)
        {
            fan = new Dictionary<char, char>();
            string[] lines = (Resources.Load("fan") as TextAsset).text.Split('\n');
            for (int i = 0; i < lines[0].Length && i < lines[1].Length; i++)
            {
                fan[lines[0][i]] = lines[1][i];
            }
        }
        StringBuilder sb = new StringBuilder(value);
        for (int i = 0; i < sb.Length; i++)
        {
            char c;
            if (fan.TryGetValue(sb[i], out c))
            {
                sb[i] = c;
            }
        }
        return sb.ToString();
    }
}
