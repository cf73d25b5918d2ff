/*
 * Holds two tables of game variables: a regular 9999-slot array that save files and system-define
 * string arrays load and store, and, on instances built with ex set, an extra array backed by its
 * own file or by cloud data. Writes through SetExVar rebuild the extra file and, with the cloud
 * enabled, queue zeroed ids and upload in batches. Both text forms encode only non-zero entries,
 * as a count followed by index and value pairs.
 */
using System;
using Assets.A;
using Assets.A.Module.Cloud;
using System.IO;
using System.Collections.Generic;

public class DGameVariables
    {
        /// <summary>
        /// Regular variables; allocated with 9999 slots at the end of the constructor and replaced
        /// wholesale by LoadData(string[]).
        /// </summary>
        int[] data;
        public int[] exdata;
        public bool isEx;
		public int EXVarChangeCount=0;
        public bool HaveChange;
        /// <summary>
        /// Ids whose extra value was set to zero while the cloud is enabled; each such write adds
        /// the id again, so it can appear more than once.
        /// </summary>
        public List<int> exValueToEmpty = new List<int>();
        public DGameVariables(bool ex = false)
        {
        try {
            isEx = ex;
            // Only the extra instance fills exdata; on other instances it keeps its default null,
            // and GetExVar falls back to the regular table while SetExVar returns early.
            if (ex) {
                if (!File.Exists(OVal.ExVarPath)) {
                    // With no local file and the cloud on, start from zeros and overlay the cloud
                    // string if there is one; with the cloud off, create the file holding 9999
                    // zero ints.
                    if (OVal.CloseCloud == false) {
                        exdata = new int[9999];
                        string exStr = OperationCloud.GetInstance().ExString;
                        if (exStr != string.Empty) {
                            string[] exStrs = OperationCloud.GetInstance().EXDataClip(exStr);
                            LoadExData(exStrs);
                            }
                        }
                    else {
                        exdata = new int[9999];
                        List<byte> list = new List<byte>();
                        for (int i = 0; i < exdata.Length; i++) {
                            OWRFile.writeInt(0, list);
                            }
                        OWriteData.writeFile(OWriteData.listToByte(list), OVal.ExVarPath);
                        }
                    }
                else {
                    // An old save holds only 999 extra values; they are read and copied into a
                    // 9999-slot array with the rest zero, so later code can rely on 9999 slots.
                    exdata = new int[OVal.IsOldSaveData ? 999 : 9999];
                    OReadData read = new OReadData(OVal.ExVarPath);
                    for (int i = 0; i < exdata.Length; i++) {
                        exdata[i] = read.ReadInt();
                        }
                    if (OVal.IsOldSaveData) {
                        int[] newexdata = new int[9999];
                        for (int i = 0; i < newexdata.Length; i++) {
                            newexdata[i] = i < 999 ? exdata[i] : 0;
                            }
                        exdata = newexdata;
                        }
                    }
                }
            // If anything above throws, the catch only logs, so data can be left null.
            data = new int[9999];
            } catch (Exception e) { LogUtils.GetInstance().WriteLog("****************DGameVariables*******************"); LogUtils.GetInstance().WriteLog(e.Message); }
        }
        public int GetVar(int id)
        {
            // Any out-of-range id, negative or past the end, reads the last slot, 9998, instead of
            // failing.
            if (id < data.Length && id >= 0) {
                return data[id];
                }
            return data[9998];
        }
        public void SetVar(int id, int var)
        {
            // Ids above the range are clamped onto slot 9998, the same slot GetVar returns for
            // out-of-range reads.
            if (id > 9998) {
                id = 9998;
                }
            data[id] = var;
        }
        /// <summary>
        /// Appends every regular variable as an int in index order, the order LoadData(OReadData)
        /// reads them back.
        /// </summary>
        public void SaveData(List<byte> list)
        {
            for (int i = 0; i < data.Length; i++) {
                OWriteData.writeInt(list, data[i], -1);
                }
        }
        public void SaveExData(List<byte> list)
        {
            for (int i = 0; i < exdata.Length; i++) {
                OWriteData.writeInt(list, exdata[i], -1);
                }
        }
    /// <summary>
    /// Encodes only non-zero variables; for example data[3]=5 and data[10]=-2 give "2|3|5|10|-2|",
    /// which splitting on bar or backslash turns into ["2","3","5","10","-2",""], the layout
    /// LoadData(string[]) expects.
    /// </summary>
    public void SaveData(DSystemDefine dSystemDefine)
        {
        string sysStr = string.Empty;
        int cnt = 0;
        for (int i = 0; i < data.Length; i++) {
            if (data[i] != 0) {
                sysStr += "|" + i + "|" + data[i];
                cnt++;
                }
            }
        sysStr = cnt + sysStr + "|";
        dSystemDefine.Vars = sysStr.Split("\\|".ToCharArray());
        }
    public void LoadData(OReadData read, bool isold = false)
        {
        // The old layout holds 999 ints and leaves the rest of data untouched.
        if (isold) {
            for (int i = 0; i < 999; i++) {
                data[i] = read.ReadInt();
                }
            return;
            }
        int len = 0;
        // In the compatible format a marker int may come first: if it matches, a full 9999 values
        // follow; otherwise the block has 999 values and the reader steps back so the int just
        // read becomes data[0].
        if (OVal.isCompatibleOldAndroid) {
            int verflag = read.ReadInt();
            len = (verflag == 2013122016) ? data.Length : 999;
            if (verflag != 2013122016)
                read.Seek(-4);
            }
        else
            len = data.Length;
        for (int i = 0; i < len; i++) {
            data[i] = read.ReadInt();
            }
        }
    public void LoadData(string[] Vars)
        {
        // Resets every variable to zero first, so each early return below leaves an all-zero
        // table.
        data = new int[9999];
        if (Vars == null) return;
        if (Vars.Length < 1) return;
        if (Vars[0] == null) return;
        if (Vars[0].Equals(string.Empty)) return;
        int LoopCount = Convert.ToInt32(Vars[0]);
        // Vars[0] gives the pair count and pair i sits at 2i+1 and 2i+2; the loop stops when the
        // array runs short, indexes outside the table are skipped, and non-numeric text makes
        // Convert throw.
        for (int i = 0; i < LoopCount && 2 * i + 2 < Vars.Length; i++) {
            int index = Convert.ToInt32(Vars[2 * i + 1]);
            if (index < 0 || index >= data.Length) continue;
            data[index] = Convert.ToInt32(Vars[2 * i + 2]);
            }
        }
    public void LoadExData(OReadData read, bool isold = false)
        {
        // Only the first load while isFirstLoadData is set fills exdata; later calls read and
        // discard the same number of ints, so the reader still ends past this block and the data
        // after it stays aligned.
        if (OVal.isFirstLoadData) {
            OVal.isFirstLoadData = false;
            if (isold) {
                for (int i = 0; i < 999; i++) {
                    exdata[i] = read.ReadInt();
                    }
                return;
                }
            for (int i = 0; i < exdata.Length; i++) {
                exdata[i] = read.ReadInt();
                }
            }
        else {
            if (isold) {
                for (int i = 0; i < 999; i++) {
                    read.ReadInt();
                    }
                return;
                }
            for (int i = 0; i < exdata.Length; i++) {
                read.ReadInt();
                }
            }

        }
    public void LoadExData(string[] Vars)
        {
        // Same layout and rules as LoadData(string[]), applied to a fresh 9999-slot extra array.
        exdata = new int[9999];
        if (Vars == null) return;
        if (Vars.Length < 1) return;
        if (Vars[0] == null) return;
        if (Vars[0].Equals(string.Empty)) return;
        int LoopCount = Convert.ToInt32(Vars[0]);
      
        for (int i = 0; i < LoopCount && 2 * i + 2 < Vars.Length; i++) {
            int index = Convert.ToInt32(Vars[2 * i + 1]);
            if (index < 0 || index >= exdata.Length) continue;
            exdata[index] = Convert.ToInt32(Vars[2 * i + 2]);
            }
        }
    public int GetExVar(int id)
    {
        // On a non-extra instance this reads the regular table instead; the id is not
        // range-checked here.
        if (!isEx) {
            return data[id];
        }
        return exdata[id];
    }

    //本地额外变量媒介
    public void SetExVar(int id, int var)
    {
        // Writes to a non-extra instance are ignored.
        if (!isEx) {
            return;
        }
        exdata[id] = var;
        HaveChange = true;
        //云保存最好放在本地存储时进行，因为云端会生成XJson，时间较长会导致本地变量替换等不准确问题，
        //所以万一要替换云端额外数据，先赋值到数组中，然后会用数组排序进行保存到本地，再把数据存进oge文件的时候进行保存数据到xjson中.
        //还要考虑数据是否为0，为0还要进行删除
        if (OVal.CloseCloud == false) {
            // With the cloud enabled, a zero value queues the id so its cloud entry can be
            // cleared, and every 30th change uploads the extra data and restarts the count.
            if (var == 0) { //次数为0时进行添加
                exValueToEmpty.Add(id);
            }
			
            EXVarChangeCount += 1;
			if (EXVarChangeCount >= 30) {
				OperationCloud.GetInstance().UpLoadSaveExInfo();
				EXVarChangeCount = 0;
			}
        }
        
        // Only an existing file is rebuilt, by re-serializing the whole extra array in index
        // order.
        if (File.Exists(OVal.ExVarPath)) {
            File.Delete(OVal.ExVarPath);
            //写入新的文件
            List<byte> list = new List<byte>();
            for (int i = 0; i < exdata.Length; i++) {
                OWRFile.writeInt(exdata[i], list);
            }
			if (OVal.CloseCloud) {
				OWriteData.writeFile(OWriteData.listToByte(list), OVal.ExVarPath);
			}

            OVal.print(">>>" + GetType() + ", create huge.oge success,write<" + exdata[id] + ">,id = <" + id + ">");
        } else {
            OVal.print(OVal.ExVarPath + "不存在");
        }
    }

    /// <summary>
    /// Builds the cloud text form from the shared system's extra table rather than this instance's;
    /// for example entries 3=5 and 10=-2 give "2|3|5|10|-2|", with the count first and a bar after
    /// every number.
    /// </summary>
    public string SaveCloudExdata()
    {
        string exStr = string.Empty;
        int[] exdata = OVal.system.varsEx.exdata;
        int cnt = 0;
        for (int i = 0; i < exdata.Length; i++) {
            if (exdata[i] != 0) {
                exStr += i + "|" + exdata[i] + "|";
                cnt++;
            }
        }
        exStr = cnt + "|" + exStr;
        return exStr;
    }
}
