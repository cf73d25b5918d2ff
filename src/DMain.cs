/*
 * Holds the loaded project's top-level data and builds the resource index for update packages.
 * GetUpdateFiles scans the resource folder for .oge files whose path contains the update marker
 * and keys each one by the number after the plus sign. LoadUpdateFiles then walks those numbers
 * from 1 upward, reads each package's header and index, and writes name-to-location entries into
 * the shared OVal.hashResources, so a later package overrides an earlier one for the same name.
 * Stories are kept as raw bytes and parsed on demand by GetStory; Dispose empties the parsed
 * Stories array.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using Assets.A;


public class DMain
{
    public DHeadr headr;
    public DSystem system;
    public DStory[] Stories;
    /// <summary>
    /// Each story id maps to its serialized bytes. GetStory parses a new DStory from them on every
    /// call, so the results are not cached.
    /// </summary>
    public Dictionary<int, byte[]> StoriesInfo = new Dictionary<int, byte[]>();
    public Dictionary<int, string> StoriesName = new Dictionary<int, string>();
    public string ProjectName;
    public int GWidth = 960, GHeight = 540;
    //也有数字:文件目录加载队列
    public Hashtable updateFiles = new Hashtable();//支持更新时hash队列加载.oge
    public Hashtable mapOge;
    public OReadData read;
    public DFloatButtonData[] floatButtonDatas;
    public DCharacter chatCharacter;

    public DMain() { }

    /// <summary>
    /// 得到更新的文件
    /// </summary>
    public void GetUpdateFiles()
    {
        if (!Directory.Exists(OVal.ResourcesPathBase)) {
            OVal.print(OVal.ResourcesPathBase + "当前目录不存在");
            return;
        }
        string[] strs = Directory.GetFiles(OVal.ResourcesPathBase, "*.oge");

        int fileCount = strs.Length;
        string FindName = "UpdateResources+";
        updateFiles = new Hashtable();
        for (int i = 0; i < fileCount; i++) {
            //判断文件中是否有这里的字符串
            //以一定的顺序放入剩余的更新文件
            Regex regex = new Regex(Regex.Escape(FindName));
            // Regex.Escape is needed because a bare plus would act as a quantifier and match
            // UpdateResource followed by one or more s.
            if (regex.IsMatch(strs[i])) {
                //获取文件名
                string filename = Path.GetFileNameWithoutExtension(strs[i]);
                //截取数字,作为文件顺序
                int pos = filename.IndexOf("+");
                // Example: UpdateResources+2.oge gives the name UpdateResources+2, the text after
                // the plus is 2, and the key is 2. A non-numeric suffix throws FormatException,
                // and a repeated number throws on Hashtable.Add.
                int number = Convert.ToInt32(filename.Substring(pos + 1));
                updateFiles.Add(number, strs[i]);
            }
        }
    }
    public void LoadUpdateFiles(Hashtable dicSort)
    {
        if (dicSort.Count <= 0) return;
        // Keys are read as 1..Count, so package numbers must run contiguously from 1. A missing
        // number yields a null path from the Hashtable.
        for (int i = 1; i<=dicSort.Count; i++) {
            string filepath = (string)dicSort[i];
            // The first reader covers only the two header ints at the start of the file: the
            // resource count and the byte size of the index that follows.
            OReadData updateData = new OReadData(filepath, 0, 8);
            //资源数量
            int iUpdateResourceNum = updateData.ReadInt();
            //更新资源文件中头信息的长度(资源数量和大小都存在头信息里得到的)
            OVal.print(">>> DMain：iUpdateResourceNum = " + iUpdateResourceNum);
            LogUtils.GetInstance().WriteLog(">>> DMain：iUpdateResourceNum = " + iUpdateResourceNum);
            int iUpdateIndexSize = updateData.ReadInt();
            OVal.print(">>> DMain：iUpdateIndexSize = " + iUpdateIndexSize);
            LogUtils.GetInstance().WriteLog(">>> DMain：iUpdateIndexSize = " + iUpdateIndexSize);
            updateData = null;

            //从头信息结束位置读取头信息的内容(资源文件的名称，文件大小，文件的偏移量)
            updateData = new OReadData(filepath, 8, iUpdateIndexSize);
            // The index starts right after the 8-byte header. Each entry is a name, an offset and
            // a length, read in that order.
            for (int j = 0; j < iUpdateResourceNum; j++) {
                //读取文件名
                string fileName = updateData.ReadString().ToLower();
                int[] lgOffset = new int[3];
                //读取偏移量
                lgOffset[0] = updateData.ReadInt();
                //读取长度
                lgOffset[1] = updateData.ReadInt();
                //存储文件为第几个更新档//是哪个更新档
                lgOffset[2] = i;
                // An existing name is overwritten, so the highest-numbered package that lists a
                // resource wins.
                if (!OVal.hashResources.ContainsKey(fileName)) {
                    OVal.hashResources.Add(fileName, lgOffset);
                } else {
                    OVal.hashResources[fileName] = lgOffset;
                }
            }
        }
    }


    /// <summary>
    /// 读取字符流映射
    /// </summary>
    /// <param name="filePath">File path.</param>
    private void GetMap(string filePath)
    {
        // The leading version string and version int are read only to advance the stream. Entries
        // are keyed by name, so a repeated name throws on Hashtable.Add, and a missing file leaves
        // mapOge unchanged.
        if (File.Exists(filePath)) {
            OReadData read = new OReadData(filePath);
            //verstr
            string str = read.ReadMs();
            //ver
            int ver = read.ReadInt();
            //number
            int count = read.ReadInt();
            mapOge = new Hashtable();
            for (int i = 0; i < count; i++) {
                DFileData data = new DFileData();
                data.GetData(read);
                mapOge.Add(data.name, data);
            }
        } else {
            OVal.print(">>> DMain : GetMap Failed! --- <" + filePath + "> No Found!");
        }
    }


    /// <summary>
    /// 通过集合中的键操作内容
    /// </summary>
    /// <returns>The story.</returns>
    /// <param name="Id">Identifier.</param>
    public DStory GetStory(int Id)
    {
        // Matching a key by linear scan gives the same result as a direct lookup. An absent id
        // returns null.
        foreach (int index in StoriesInfo.Keys) {
            if (index == Id) {
                OReadData read = new OReadData(StoriesInfo[index]);
                DStory story = new DStory(read);
                return story;
            }
        }
        return null;
    }

    public void Dispose()
    {
        // Stories must be non-null here. Argv entries, then events, then stories are nulled in
        // turn, and the array itself last.
        for (int i = 0; i < Stories.Length; i++) {
            if (Stories[i] == null) continue;
            for (int j = 0; Stories[i].Events != null && j < Stories[i].Events.Length; j++) {
                if (Stories[i].Events == null) continue;
                // A failure while clearing one event's arguments is logged, and the loop still
                // nulls that event and carries on with the rest.
                try {
                    if (Stories[i].Events != null && Stories[i].Events[j].Argv != null) {
                        for (int k = 0; k < Stories[i].Events[j].Argv.Length; k++) {
                            Stories[i].Events[j].Argv[k] = null;
                        }
                    }
                } catch (Exception ex) {
                    OVal.print("---Exception---:" + ex);
                    LogUtils.GetInstance().WriteLog("---Exception---:" + ex);
                }
                Stories[i].Events[j] = null;
            }
            Stories[i] = null;
        }
        Stories = null;
    }
}
