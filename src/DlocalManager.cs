/*
 * Stores game progress as string key-value pairs. Keys containing the item prefix go into the
 * in-memory SMall.itemList as integers, and all other keys go to Unity PlayerPrefs. Typed helpers
 * built on SetLocalData and GetLocalData keep item purchase counts, stamina, the last play time in
 * ticks, and a '+'-joined list of story ids whose stamina has been charged. The static HpidList
 * caches those ids between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
/// <summary>
/// Saves the local data.存储数据的类，将所有的道具购买信息，体力、时间等数据存储到同一个文件里，供后续获取
/// </summary>
public class DlocalManager {

    public DlocalManager() { }
    //道具表ID
    static string mallItemName = "goodsid";
    /// <summary>
    /// 道具的体力数，如果没玩过游戏默认200
    /// </summary>
    static string hpName = "Hp";
    /// <summary>
    /// 最后一次游戏记录的时间
    /// </summary>
    static string Nowtime = "time";
    /// <summary>
    /// 当前故事的ID
    /// </summary>
    static string HpId = "Hpid";
    /// <summary>
    /// In-memory copy of the charged story ids. IsPastHpId merges the saved list into it and
    /// SetHpID writes the whole list back, so ids saved in an earlier session are kept only if
    /// IsPastHpId has loaded them first.
    /// </summary>
    static List<string> HpidList = new List<string>();
    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetLocalData(string key,string value)
    {
        // Matching uses Contains, so a key with the item prefix anywhere in it goes to the item
        // table; its value must parse as an int or int.Parse throws.
        if (key.Contains(mallItemName))
        {
            if (!SMall.itemList.ContainsKey(key))
            {
                SMall.itemList.Add(key, int.Parse(value));
            }
            else
            {
                SMall.itemList[key] = int.Parse(value);
            }
        }
        else
        {
            PlayerPrefs.SetString(key, value);
        }
    }
    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="key">键</param>
    /// <param name="defaultValue">如果没有取到的时候返回空</param>
    /// <returns></returns>
    public static string GetLocalData(string key,string defaultValue="")
    {
        string str = string.Empty;
        // Item keys never read PlayerPrefs; a missing item returns defaultValue.
        if (key.Contains(mallItemName))
        {
            if(SMall.itemList.ContainsKey(key))
            {
                str = SMall.itemList[key].ToString();
                return str;
            }
            return defaultValue;
        }
        return PlayerPrefs.GetString(key, defaultValue);
    }
    /// <summary>
    /// 保存各个道具购买了多少个。
    /// </summary>
    /// <param name="itemid">道具id</param>
    /// <param name="nums">道具数量</param>
    public static void SetMallItem(int itemid,int nums)
    {
        SetLocalData(mallItemName+itemid.ToString(), nums.ToString());
    }
    /// <summary>
    /// 通过道具ID找到购买的道具数量
    /// </summary>
    /// <param name="itemsid">道具ID</param>
    /// <returns></returns>
    public static int GetMallItem(int itemsid)
    {
        string str=GetLocalData(mallItemName + itemsid.ToString());
        // An unset item reads as the empty default and counts as 0.
        if (!string.IsNullOrEmpty(str) )
        {
            int value = int.Parse(str);
            return value;
        }
        return 0;
    }
    /// <summary>
    /// 取剩余体力值
    /// </summary>
    /// <returns></returns>
    public static int GetHp()
    {
        string str = GetTime();
        // With no saved time, stamina is treated as full at 200.
        if (string.IsNullOrEmpty(str))
        {
            return 200;
        }
        else
        {
             long l = long.Parse(str);
             DateTime dt = new DateTime(l);
             // Stamina resets once the day of the last saved time has ended: backtime is the span
             // from that time to 23:59:59 the same day, and tps is the span from it to now.
             // Example: saved at 22:00 and now 01:00 next day gives tps 3h against backtime about
             // 2h, so 200 is returned; now 23:00 the same day gives 1h, so the stored Hp is used.
             DateTime jinyisheng = new DateTime(dt.Year, dt.Month, dt.Day,23,59,59);
             long backtime = jinyisheng.Ticks - dt.Ticks;
             long tps = TimeService.Instance.GetNowTime().Ticks - dt.Ticks;
             if (tps > backtime)
            {
                return 200;
            }
            else
            {
                // Needs Hp to have been saved as an integer; an empty value makes int.Parse throw.
                return int.Parse(GetLocalData(hpName));

            }
        }
    }

    public static void SetHp(int hp)
    {
        string str = hp.ToString();
        SetLocalData(hpName,str);
    }

    public static void SetTime(DateTime nowtime)
    { 
        // Stored as the DateTime tick count so GetHp can rebuild it with new DateTime(ticks).
        long str = nowtime.Ticks;
        SetLocalData(Nowtime, str.ToString());
    }

    public static string GetTime()
    {
        string str = GetLocalData(Nowtime);
        return str;
    }
    /// <summary>
    /// 保存体力被扣除过的故事
    /// </summary>
    /// <param name="id"></param>
    public static void SetHpID(string id)
    { 
          if(!HpidList.Contains(id))
          {
             HpidList.Add(id);
          }
          // Each id is followed by '+', so ids 3 and 7 are stored as "3+7+".
          string str = string.Empty;
          for (int i=0;i<HpidList.Count;i++)
          {
              str += HpidList[i].ToString() + "+";
          }
          SetLocalData(HpId, str);
    }
    /// <summary>
    /// 当前故事是否被扣除过体力了
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsPastHpId(string id)
    { 
        string str = GetLocalData(HpId);
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }
        // RemoveEmptyEntries drops the empty piece after the trailing '+'.
        string[] strArray = str.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strArray.Length; i++)
        {
            if (!HpidList.Contains(strArray[i])) HpidList.Add(strArray[i]);
        }
        if(HpidList.Contains(id))
        {   
            return true;
        }
        return false;
    }
}
