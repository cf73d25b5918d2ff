/*
 * Keeps a table of 9999 string slots indexed by id and converts it to and from three forms: a
 * positional byte stream of every slot, a pipe-separated array of the non-empty slots led by their
 * count, and a dictionary keyed by the id as text. GetString turns null slots into empty strings,
 * so the save paths write empty text for unset slots.
 */
using Assets.A;
using System;
using System.Collections.Generic;
public class DGameString
    {
        string[] data;
        public DGameString()
        {
        try {
            // The constructor fills every slot with an empty string, while the array and
            // dictionary loaders allocate a fresh array whose unfilled slots stay null.
            data = new string[9999];
            for (int i = 0; i < data.Length; i++) {
                data[i] = string.Empty;
                }
            } catch (Exception e) { LogUtils.GetInstance().WriteLog("****************DGameString*******************"); LogUtils.GetInstance().WriteLog(e.Message); }
        }
        public string GetString(int id)
        {
        try {
            // An out-of-range id returns a message containing the id instead of throwing, so a bad
            // id shows up as visible text.
            if (id >= 0 && id < data.Length)
                return data[id] != null ? data[id] : string.Empty;
            else
                return "字符串非法访问  " + id;
            } catch (Exception e) { LogUtils.GetInstance().WriteLog("****************GetString*******************"); LogUtils.GetInstance().WriteLog(e.Message); return null; }
        }
        public void SetString(int id, string var)
        {
        try {
            // An id at or beyond 9999 prints a message and leaves the table unchanged.
            if (id >= data.Length) {
                OVal.print("保存字符串出现越界");
                return;
                }
            data[id] = var;
            } catch (Exception e) { LogUtils.GetInstance().WriteLog("****************SetString*******************"); LogUtils.GetInstance().WriteLog(e.Message); }
        }
        public void SaveData(List<byte> list)
        {
            for (int i = 0; i < data.Length; i++) {
                // All 9999 slots are written in index order, so the layout is purely positional
                // and LoadData reads them back by position alone.
                OWriteData.writeString(list, GetString(i), -1);
                }
        }
    public void SaveData(Assets.A.Module.Cloud.DSystemDefine dSystemDefine)
        {
        string sysStr = string.Empty;
        int cnt = 0;
        Dictionary<string, string> varString = new Dictionary<string, string>();
        for (int i = 0; i < data.Length; i++) {
            string st = GetString(i);
            if (st != null && st != string.Empty) {
                // Example: slot 3 = a and slot 10 = b build |3|a|10|b, then 2|3|a|10|b|, which
                // splits into 2, 3, a, 10, b and a trailing empty element.
                sysStr += "|" + i + "|" + st;
                cnt++;
                varString.Add(i.ToString(), FunctionTools.get_utf8(st));
                }
            }
        sysStr = cnt + sysStr + "|";
        dSystemDefine.String = sysStr.Split('|');
        dSystemDefine.varString = varString;
        }
    public void LoadData(OReadData read, bool isold = false)
        {
        if (isold) {
            // Legacy mode fills only the first 999 slots; the others keep whatever they held
            // before.
            for (int i = 0; i < 999; i++) {
                data[i] = read.ReadString();
                }
            return;
            }
        int len = 0;
        if (OVal.isCompatibleOldAndroid) {
            // With the compatibility flag set, a leading int equal to the marker means all 9999
            // slots follow. Any other value belongs to a 999-slot stream, so the reader steps back
            // over that int before reading strings.
            int verflag = read.ReadInt();
            len = (verflag == 2013122016) ? data.Length : 999;
            if (verflag != 2013122016)
                read.Seek(-4);
            }
        else
            len = data.Length;
        for (int i = 0; i < len; i++) {
            data[i] = read.ReadString();
            }
        }
    public void LoadData(string[] str)
        {
        data = new string[9999];
        if (str == null) return;
        if (str.Length < 1) return;
        if (str[0] == null) return;
        if (str[0].Equals(string.Empty)) return;
        int LoopCount = Convert.ToInt32(str[0]);
        // The 2*i+2 bound stops at the last complete id/value pair even if the count is larger.
        // For the example array, i=0 stores a at 3 and i=1 stores b at 10.
        for (int i = 0; i < LoopCount && 2 * i + 2 < str.Length; i++) {
            int index = Convert.ToInt32(str[2 * i + 1]);
            if (index < 0 || index >= data.Length) continue;
            data[index] = str[2 * i + 2];
            }
        }
    public void LoadData(Dictionary<string, string> temp)
        {
        data = new string[9999];
        if (temp == null || temp.Count == 0) return;
        foreach (string key in temp.Keys) {
            // A non-numeric key makes Convert.ToInt32 throw. Out-of-range ids are skipped, and
            // slots without a key stay null.
            int index = Convert.ToInt32(key);
            if (index < 0 || index >= data.Length) continue;
            data[index] = temp[key];
            }
        }
    }
