/*
 * Saves and restores game state per numbered slot, either as a local binary file or as a FrameInfo
 * object kept by OperationCloud. Locally, SaveData appends sections to a byte list in a fixed
 * order (header string, story name, logic, variables, extended variables, string variables,
 * canvas, replay, CUI index, mall data), and LoadData must read them back in that same order; chat
 * goes to a separate per-slot file. LoadDataNewEx and LoadDataNew decide whether a slot is read in
 * the old or new layout from the header string, marker files under loadFileStatusPath and global
 * flags, then rewrite it through UpdateOldSaveFile. The file also captures quarter-size JPEG
 * thumbnails, reads slot headers for file lists and persists extended variables. Nested SaveReplay
 * and SaveOther hold the backlog and the unlocked BGM/CG ids, and DSetting reads a settings
 * layout.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Assets.A.Module.Cloud;

using Assets.A;
public class DSaveFile
{
    /// <summary>
    /// Serialises the rewrite of OVal.XML_PATH in the old-layout branch of LoadData; no other code
    /// here takes this lock.
    /// </summary>
    private static System.Object lock_obj = new System.Object();
    /// <summary>
    /// Base64 JPEG of the most recent cloud thumbnail, set by CaptureCloudScreenShot; if a capture
    /// fails, the previous value stays.
    /// </summary>
    public static string screenShotTex = string.Empty;
    /// <summary>
    /// Bound to the native app binary through "__Internal"; where that symbol isn't linked the call
    /// throws, which is why CallIOSDialog and UpdateOldSaveFile wrap these calls in try blocks.
    /// </summary>
    [DllImport("__Internal")]
    public static extern void UnityCallIOSDailog();
    [DllImport("__Internal")]
    public static extern void UnityTranslateSaveFileStatus(string status);
    /// <summary>
    /// Returns true whenever it finishes, because failures surface as exceptions. The write order
    /// below is the read order in LoadData(int, bool), so any section added or moved here must
    /// change there in step.
    /// </summary>
    public static bool SaveData(int index)
    {
        String path = String.Empty;
        path = OVal.GetSaveFilePath(index, false);
        byte[] ret;

        List<byte> list = new List<byte>();
        string verStr = null;
        // The header is "date time|version". The '|' part is what JudgeIsOldAndroid, LoadDataNew
        // and LoadDataNewEx split on to tell a current-layout file from an older one, and ReadHead
        // keeps only the part before it.
        if (LocalLang.curLang == LangType.EN)
        {
            // The pattern uses '-' and then swaps it for '/', because '-' in a .NET custom format
            // is a literal while '/' would become the culture's date separator; this keeps the
            // slashes whatever the device culture.
            verStr = DateTime.Now.ToString("MM-dd-yyyy").Replace("-", "/") + " " + DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + "|" + OVal.version;
        }
        else
        {
            verStr = DateTime.Now.ToString("yyyy-MM-dd").Replace("-", "/") + " " + DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + "|" + OVal.version;
        }
        OWriteData.writeString(list, verStr);

        // The story name is the second string, which ReadHead returns as ret[1] without parsing
        // the rest of the file.
        OWriteData.writeString(list, OVal.logic.StoryName);
        OVal.logic.SaveLogic(list);

        OVal.system.vars.SaveData(list);
        OVal.system.varsEx.SaveExData(list);
        OVal.system.strGame.SaveData(list);

        OVal.canvas.SaveData(list);

        OVal.system.replay.SaveData(list);
        // The CUI index is a single int after the replay section, read back as OVal.CUIFromIndex.
        OWriteData.writeInt(list, OVal.CUIFromIndex);

        // Mall data comes last on purpose: LoadData reads it only when bytes remain, so files
        // written without it still load.
        SMall.SaveData(list);

        ret = OWriteData.listToByte(list);
        OWriteData.writeFile(ret, path);

        // Chat is written after the main file into its own path, so a failure here leaves the main
        // save already on disk.
        SaveChatData(index);
        list.Clear();
        return true;
    }

    /// <summary>
    /// Does nothing when chat is off, so no chat file exists for that slot and LoadChatData then
    /// skips it too.
    /// </summary>
    public static void SaveChatData(int index)
    {
        if (!OVal.isOpenChat)
            return;

        string path = String.Empty;
        path = OVal.GetChatSaveFilePath(index);
        byte[] ret = null;
        List<byte> list = OVal.canvas.chat.GetSaveChatByte(OVal.logic.IsCurSendBubble());
        ret = OWriteData.listToByte(list);
        OWriteData.writeFile(ret, path);
    }
	/// <summary>
	/// Builds the cloud snapshot of the current state. Any exception anywhere returns null, so
	/// callers must check for null. SaveTime is a Unix time stored as a string, which LoadData(int,
	/// bool, bool) compares with long.Parse to pick the newer copy.
	/// </summary>
	public static FrameInfo GetCurrentFrameInfo()
	{
        try
		{
            FrameInfo frameInfo = new FrameInfo();


            frameInfo.Header = new DHeader();
            frameInfo.Header.Platform = "iPhone";
            frameInfo.Header.Version = OVal.version;
            frameInfo.Header.Name = OVal.data.ProjectName;
            frameInfo.Header.SaveTime = FunctionTools.DateTimeToUnixTime(DateTime.Now).ToString();
            frameInfo.Header.StoryName = OVal.logic.StoryName;
            frameInfo.Header.IsFreeLimit = OperationCloud.GetInstance().isTimeLimitFree;

            Debug.Log("Header is Ok!");


            frameInfo.Logic = new DLogic();

            // SubStoryCount returns the filled DLogic, and that return value replaces the empty
            // instance created just above.
            frameInfo.Logic = OVal.logic.SubStoryCount(frameInfo.Logic);

            Debug.Log("Logic is Ok!");


            frameInfo.SystemDefine = new DSystemDefine();

            // Unlike the local file, the snapshot carries only vars and strGame here; varsEx is
            // not part of it.
            OVal.system.vars.SaveData(frameInfo.SystemDefine);
            OVal.system.strGame.SaveData(frameInfo.SystemDefine);

            Debug.Log("VAR is Ok!");

            
            frameInfo.Canvas = new DCanvas();

            frameInfo.Music = new DMusic();

            OVal.canvas.SaveData(frameInfo.Canvas, frameInfo.Music);

            Debug.Log("PIC is Ok!");

            frameInfo.RePlay = new DGameReplay();

            OVal.system.replay.SaveData(frameInfo.RePlay);

            Debug.Log("RePlay is Ok!");

            frameInfo.Canvas.CuiIndex = OVal.CUIFromIndex;
            // A weather type of -1 is stored as 0, so the cloud copy never holds -1.
            frameInfo.Canvas.WeatherType = OVal.canvas.weather.currentType == -1 ? 0 : OVal.canvas.weather.currentType;
            frameInfo.Canvas.chatInfo = OVal.canvas.chat.GetSaveChatInfo();
            // FloatStatus is 1 when the button exists and is visible, and -1 otherwise; the cloud
            // load treats any value of 0 or below as hidden.
            if (OVal.canvas.sFloatButton == null)
            {
                frameInfo.Canvas.FloatStatus = -1;
            }
            else
            {
                frameInfo.Canvas.FloatStatus = OVal.canvas.sFloatButton.isVisible ? 1 : -1;
            }
            frameInfo.PlayerBuyItem = SMall.SaveCloudData();
            return frameInfo;
		}
		catch
		{
            Debug.Log("GetFrameErr");
			return null;
		}
	}





    /// <summary>
    /// Tries the path with flag false first, then with flag true, and returns false only when
    /// neither file exists. With isOld set, the extended-variable section is treated as absent and
    /// not read. Any exception is logged and rethrown as a new Exception that carries only the
    /// message.
    /// </summary>
    public static bool LoadData(int index, bool isOld = false)
    {
        try
        {
            string path = string.Empty;
            path = OVal.GetSaveFilePath(index, false);
            if (!File.Exists(path))
            {
                path = OVal.GetSaveFilePath(index, true);
                if (!File.Exists(path))
                {
                    return false;
                }
            }
            OReadData read = new OReadData(path);
            string verStr = read.ReadString();
            // This sets OVal.isCompatibleOldAndroid from the header and must run before the branch
            // below reads that flag.
            JudgeIsOldAndroid(verStr);
            string storyName = read.ReadString();
            OVal.logic.LoadLogic(read);

            // Old-layout data: varsEx is read unless isOld, and afterwards XML_PATH is created if
            // missing and overwritten with a fixed two-element XML body.
            if (OVal.IsOldSaveData)
            {


                OVal.system.vars.LoadData(read, false);
                if (!isOld)
                {
                    OVal.system.varsEx.LoadExData(read, false);
                }
                OVal.system.strGame.LoadData(read, false);
                if (!File.Exists(OVal.XML_PATH))
                {
                    FileStream stream = File.Create(OVal.XML_PATH);
                    stream.Close();
                }
                lock (lock_obj)
                {
                    // The single-argument StreamWriter constructor overwrites rather than appends,
                    // so the file holds only these two writes; the finally block releases the
                    // handle even if a write throws.
                    StreamWriter stream = new StreamWriter(OVal.XML_PATH);
                    try
                    {
                        stream.Write("<?xml version=\"1.0\"?>");
                        stream.Write("<MaxVariables>9999</MaxVariables>");
                    }
                    finally
                    {
                        if (stream != null)
                            stream.Dispose();
                    }
                }
            }
            else
            {
                OVal.system.vars.LoadData(read, false);
                // A header without '|' also means no extended-variable section, in addition to the
                // isOld case.
                if (!isOld && !OVal.isCompatibleOldAndroid)
                {
                    OVal.system.varsEx.LoadExData(read, false);
                }
                OVal.system.strGame.LoadData(read, false);
            }


            OVal.canvas.LoadData(read, isOld);

            OVal.system.replay.LoadData(read);

            OVal.CUIFromIndex = read.ReadInt();

            // Mall data is optional: it is read only while unread bytes remain, which matches
            // SaveData writing it last.
            if (read.Length() > read.Position())
            {
                SMall.LoadData(read);
            }

            // Chat loads last and independently; a missing chat file is skipped without affecting
            // the result.
            LoadChatData(index);

            return true;
        }
        catch (Exception e)
        {
            OMain.GetInstance().LogCallBack("DSaveFile", e.Message + "_" + e.StackTrace, LogType.Exception);
            LogUtils.GetInstance().WriteLog("****************DSaveFile*******************");
            LogUtils.GetInstance().WriteLog(e.Message);
            throw new Exception(e.Message);
        }
    }
    /// <summary>
    /// Expects the chat file to hold one string, as GetSaveChatByte produced it, and hands that
    /// string to the chat canvas.
    /// </summary>
    public static void LoadChatData(int index)
    {
        if (!OVal.isOpenChat)
            return;
        string path = String.Empty;
        path = OVal.GetChatSaveFilePath(index);
        if (!File.Exists(path))
            return;
        OReadData read = new OReadData(path);
        string chatInfo = read.ReadString();
        OVal.canvas.chat.LoadSaveData(chatInfo);
    }
    /// <summary>
    /// Sets a global flag rather than returning a value. For example, "time|ver" splits into 2
    /// parts and gives false, while "time" (or an empty string, which splits into one element)
    /// gives true.
    /// </summary>
    public static void JudgeIsOldAndroid(string str)
    {
        string[] splitStr = str.Split('|');
        if (splitStr.Length < 2)
            OVal.isCompatibleOldAndroid = true;
        else
            OVal.isCompatibleOldAndroid = false;
    }



    /// <summary>
    /// Chooses between the game-cloud and local-cloud entries for the slot and takes the local one
    /// when the game entry is null or has a strictly smaller SaveTime. For example, SaveTime 100
    /// versus 200 picks the local copy, and on equal times the game copy is kept. Returns false
    /// when both entries are null.
    /// </summary>
    public static bool LoadData(int index,bool isCloud,bool isNewCloud)
    {

        FrameInfo frameInfo = (FrameInfo)OperationCloud.GetInstance().GameClouds[index];
        if (frameInfo == null)
        {
            frameInfo = (FrameInfo)OperationCloud.GetInstance().LocalClouds[index];
        }
        else if (OperationCloud.GetInstance().LocalClouds[index] != null && long.Parse(frameInfo.Header.SaveTime) < long.Parse(((FrameInfo)OperationCloud.GetInstance().LocalClouds[index]).Header.SaveTime))
        {
            frameInfo = (FrameInfo)OperationCloud.GetInstance().LocalClouds[index];
        }
       

        if (frameInfo != null)
        {
            // When no time-limited-free icon applies, the frame loads in the same order used by
            // the two other load paths below.
            if (!OperationCloud.GetInstance().GetTimeLimitFreeIcon(frameInfo))
            {
                OVal.logic.LoadLogic (frameInfo.Logic);
                OVal.system.vars.LoadData(frameInfo.SystemDefine.Vars);

                // varString is preferred when present, and the String field is used as the
                // fallback.
                if (frameInfo.SystemDefine.varString != null)
                    OVal.system.strGame.LoadData(frameInfo.SystemDefine.varString);
                else
                    OVal.system.strGame.LoadData(frameInfo.SystemDefine.String);
                OVal.canvas.LoadData(frameInfo.Canvas, frameInfo.Music);
                OVal.system.replay.LoadData(frameInfo.RePlay);


               
                OVal.CUIFromIndex = frameInfo.Canvas.CuiIndex;
                SMall.GetCloudData(frameInfo.PlayerBuyItem);

                // The float button is always recreated. Errors are swallowed so that a failure
                // here cannot undo a load that has already applied.
                try
                {
                    OVal.canvas.sFloatButton = new SFloatButton();

                    OVal.canvas.sFloatButton.isVisible = (frameInfo.Canvas.FloatStatus) <= 0 ? false : true;
                }
                catch
                {
                }
                // After a free-limit frame loads, the flag is cleared on the shared FrameInfo and
                // SaveTime is raised by 1000. Because later selections compare SaveTime
                // numerically, this copy now outranks another copy saved up to 1000 units later;
                // the slot is also recorded in FreeLoadSaveIndex.
                if (frameInfo.Header.IsFreeLimit)
                {
                    frameInfo.Header.IsFreeLimit = false;
                    OperationCloud.GetInstance().isLoadFreeEx = true;
                    frameInfo.Header.SaveTime = (long.Parse(frameInfo.Header.SaveTime) + 1000).ToString();
                    OperationCloud.GetInstance().FreeLoadSaveIndex = index;
                }

               
                return true;
            }
            else //Cloud Free
            {
                // The icon is shown but a free period is active, so the frame loads anyway and the
                // header is left unchanged.
                if (OperationCloud.GetInstance().isTimeLimitFree)
                {
                    OVal.logic.LoadLogic(frameInfo.Logic);
                    OVal.system.vars.LoadData(frameInfo.SystemDefine.Vars);
                    if (frameInfo.SystemDefine.varString != null)
                        OVal.system.strGame.LoadData(frameInfo.SystemDefine.varString);
                    else
                        OVal.system.strGame.LoadData(frameInfo.SystemDefine.String);
                    OVal.canvas.LoadData(frameInfo.Canvas, frameInfo.Music);
                    OVal.system.replay.LoadData(frameInfo.RePlay);
                    OVal.CUIFromIndex = frameInfo.Canvas.CuiIndex;
                    SMall.GetCloudData(frameInfo.PlayerBuyItem);


                    try
                    {
                        OVal.canvas.sFloatButton = new SFloatButton();

                        OVal.canvas.sFloatButton.isVisible = (frameInfo.Canvas.FloatStatus) <= 0 ? false : true;
                    }
                    catch
                    {
                    }
              
                    return true;
                }
                else
                {
                    // A free-limit frame outside a free period is not loaded: on the file scene,
                    // tip 2 appears when flowers are needed, and the method returns false.
                    if (frameInfo.Header.IsFreeLimit)
                    {
                        if ((OVal.scene) is SFile)
                        {
                            SFile file = (OVal.scene) as SFile;
                            OperationCloud.GetInstance().GetFlowers();
                            int needFlower = OFreeLimit.instance.GetNeedFlower();
                            if (needFlower > 0)
                            {
                                file.ShowTips(2);
                            }
                        }
                    }
                    else
                    {
                        // An icon without IsFreeLimit on the header still loads normally.
                        OVal.logic.LoadLogic(frameInfo.Logic);
                        OVal.system.vars.LoadData(frameInfo.SystemDefine.Vars);
                        if (frameInfo.SystemDefine.varString != null)
                            OVal.system.strGame.LoadData(frameInfo.SystemDefine.varString);
                        else
                            OVal.system.strGame.LoadData(frameInfo.SystemDefine.String);
                        OVal.canvas.LoadData(frameInfo.Canvas, frameInfo.Music);
                        OVal.system.replay.LoadData(frameInfo.RePlay);
                        SMall.GetCloudData(frameInfo.PlayerBuyItem);
                        OVal.CUIFromIndex = frameInfo.Canvas.CuiIndex;

                        try
                        {
                            OVal.canvas.sFloatButton = new SFloatButton();

                            OVal.canvas.sFloatButton.isVisible = (frameInfo.Canvas.FloatStatus) <= 0 ? false : true;
                        }
                        catch
                        {
                        }
                        return true;
                    }
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Any failure of the native dialog, including the call being unavailable, is only printed.
    /// </summary>
    static void CallIOSDialog()
    {
        try
        {
            UnityCallIOSDailog();
        }
        catch
        {
            OVal.print("CallIOSDailog is failled");
        }
    }

    /// <summary>
    /// When the cloud is on, this gates the slot first. An out-of-range index returns false, and
    /// isOpenLock resets the entry to "0". An entry of "1" outside a free period shows tip 4
    /// (server not found) or tip 2, and returns false only on the file scene. After that, the
    /// header and the marker files decide between the new and old layouts.
    /// </summary>
    public static bool LoadDataNewEx(int index)
    {

        if (OVal.CloseCloud == false)
        {
            if (index < 0 || index >= OperationCloud.GetInstance().LocalFreeLimitArray.Length)
            {
                return false;
            }
            String freeLimitString = OperationCloud.GetInstance().LocalFreeLimitArray[index];
            if (OperationCloud.GetInstance().isOpenLock)
            {
                OperationCloud.GetInstance().LocalFreeLimitArray[index] = "0";
            }
            else if (!OperationCloud.GetInstance().isTimeLimitFree && freeLimitString.Equals("1"))
            {
                if (OperationCloud.GetInstance().ServerNotFound == true)
                {
                    if ((OVal.scene) is SFile)
                    {
                        SFile file = (OVal.scene) as SFile;
                        OperationCloud.GetInstance().GetFlowers();
                        file.ShowTips(4);
                        return false;
                    }
                }
                else
                {
                    if ((OVal.scene) is SFile)
                    {
                        SFile file = (OVal.scene) as SFile;
                        OperationCloud.GetInstance().GetFlowers();
                        file.ShowTips(2);
                        return false;
                    }
                }
            }
        }

        OVal.print("开始读档");

        string path = string.Empty;
        path = OVal.GetSaveFilePath(index, false);
        // Only the flag-false path is checked here, unlike LoadData, which also falls back to the
        // flag-true path.
        if (!File.Exists(path))
            return false;

        OReadData read = new OReadData(path);
        string verStr = read.ReadString();
        string[] verStrs = verStr.Split('|');
        string saveVersion = string.Empty;
        // A header with '|' already uses the current layout, so no marker files are touched.
        if (verStrs.Length > 1)
        {
            OVal.print("数据有版本号");
            saveVersion = verStrs[1];
            return LoadData(index, false);
        }
     
        // An End marker means this slot's conversion already finished, so the file is read as the
        // current layout.
        if (File.Exists(OVal.loadFileStatusPath + "saveStatusEnd" + index + ".oge") == true)
        {
            OVal.print("存在end");
            return LoadData(index, false);
        }

        bool ret;

        // A Start marker without an End marker means an earlier attempt stopped between the two,
        // so this time the file is read as old, rewritten, and then marked End.
        if(System.IO.File.Exists(OVal.loadFileStatusPath+"saveStatusStart"+index+".oge")==true)
        {
            OVal.print("存在start，不存在end");
            bool isLoad = LoadData(index, true);
            UpdateOldSaveFile(index, true);
            List<byte> list = new List<byte>();
            // Marker content is the slot index; this method checks only whether marker files
            // exist. LoadDataNew, however, reads the Start marker's int as a layout choice.
            OWriteData.writeInt(list, index, -1);
            OWriteData.writeFile(list.ToArray(), OVal.loadFileStatusPath+"saveStatusEnd"+index+".oge");
            OVal.print("数据转换完成");
            return isLoad;
        }

        // The Start marker (value 1) is written before loading, so a crash during the load leaves
        // Start without End and the next call takes the old-layout path above.
        OVal.print("都不存在");
        List<byte> list2 = new List<byte>();
        OWriteData.writeInt(list2, 1, -1);
        OWriteData.writeFile(list2.ToArray(), OVal.loadFileStatusPath + "saveStatusStart" + index + ".oge");
        OVal.print("start文件保存成功");
        ret=LoadData(index, false);
        List<byte> list3 = new List<byte>();
        OWriteData.writeInt(list3, index, -1);
        OWriteData.writeFile(list3.ToArray(), OVal.loadFileStatusPath + "saveStatusEnd" + index + ".oge");
        OVal.print("end数据保存成功");
        // The slot is rewritten in the current layout after the End marker exists; the value
        // passed is true whatever ret came back as.
        UpdateOldSaveFile(index, true);
        OVal.print("数据正常转换");
        return ret;
    }





    /// <summary>
    /// Chooses old or new layout from the header, then from the pair flag_1_8_1/flag_1_8_2. "1"/"1"
    /// compares the file's write time with updateTime. "0"/"0" and "0"/"1" read the new layout, and
    /// "1"/"0" reads the old one. "-1"/"1" uses write time and then the marker files. Any other
    /// pair returns false.
    /// </summary>
    public static bool LoadDataNew(int index)
    {
        String path = String.Empty;
        path = OVal.GetSaveFilePath(index, false);
        OReadData read = new OReadData(path);
        string verStr = read.ReadString();
        string[] verStrs = verStr.Split('|');
        string saveVersion = string.Empty;
        if (verStrs.Length > 1)
        {
            saveVersion = verStrs[1];
            return LoadData(index, false);
        }
        else
        {
            bool ret=false;
            if (OVal.flag_1_8_1.Equals("1") && OVal.flag_1_8_2.Equals("1"))
            {
                string savePath1 = String.Empty;

                savePath1 = OVal.GetSaveFilePath(index, false);

                //1.8.4以上的版本存档直接检测当前日期即可，以前的都加载旧存档，但是要检测更新过没有
                FileInfo fileInfo = new FileInfo(savePath1);
                // Strictly newer than updateTime is read as the new layout. Otherwise the file is
                // read as old and, if that succeeds, rewritten by UpdateOldSaveFile.
                if (fileInfo.LastWriteTime > OVal.updateTime)
                {
                    ret= LoadData(index, false);
                }
                else
                {
                    ret = LoadData(index, true);
                    //检测之前是否用1.8.4更新成功了，
                    UpdateOldSaveFile(index, ret);
                }

            }
            else if (OVal.flag_1_8_1.Equals("0") && OVal.flag_1_8_2.Equals("0"))
            {
                ret=LoadData(index, false);
            }
            else if (OVal.flag_1_8_1.Equals("0") && OVal.flag_1_8_2.Equals("1"))
            {
                //编码的在1.8.4原有系统上的，则加载1.8.3的数据
                ret=LoadData(index, false);
            }
            else if (OVal.flag_1_8_1.Equals("1") && OVal.flag_1_8_2.Equals("0"))
            {
                ret=LoadData(index, true);
            }

            //当编码在上架后用新系统打包的，手动下存档的情况
            else if (OVal.flag_1_8_1.Equals("-1") && OVal.flag_1_8_2.Equals("1"))
            {
                string savePath = String.Empty;
                savePath = OVal.GetSaveFilePath(index, false);
                FileInfo fileInfo = new FileInfo(savePath);
                // Strictly older than updateTime is read as old. Equal or newer falls through to
                // the marker-file checks and sets OVal.isLoadSuccess to false first.
                if (fileInfo.LastWriteTime < OVal.updateTime)
                {
                    ret=LoadData(index, true);
                }
                else
                {
                    OVal.print("系统检测出当前版本是在1.8.2上线后检测版本信息后开始更新的");
                    OVal.isLoadSuccess = false;

                    if (File.Exists(OVal.loadFileStatusPath + "saveStatusEnd" + index + ".oge")==true)
                    {
                        ret=LoadData(index, false);
                    }
                    else if (System.IO.File.Exists(OVal.loadFileStatusPath + "saveStatusStart" + index + ".oge") == true)
                    {
                        OVal.print("上一次处理过但是失败了，此次采用相反的选项去处理");
                        // The Start marker's int picks the layout: 0 means new and any other value
                        // means old. LoadDataNewEx writes 1 there.
                        OReadData readData = new OReadData(OVal.loadFileStatusPath + "saveStatusStart" + index + ".oge");
                        int flag=readData.ReadInt();
                        bool isOld=flag==0?false:true;
                        ret = LoadData(index, isOld);
                    }

                    else
                    {
                        OVal.print("333333");
                        // When no marker exists, no load happens here; the native selection dialog
                        // is opened instead.
                        ret = DealDialogSelect(index);
                    }
                    return true;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Rewrites the slot in the current layout and, if the save returns true, reports "1" to the
    /// native side. Exceptions from either step are logged and not rethrown, and nothing happens
    /// when isLoad is false.
    /// </summary>
    public static void UpdateOldSaveFile(int index, bool isLoad)
    {
        if (isLoad)
        {
            try
            {
                if (DSaveFile.SaveData(index) == true)
                {
                    DSaveFile.UnityTranslateSaveFileStatus("1");
                }
            }
            catch (Exception ex)
            {
                OVal.print(ex.Message);
                LogUtils.GetInstance().WriteLog(ex.Message);
            }
        }
    }

    /// <summary>
    /// Stores the slot in OVal.selectIndex before opening the native dialog and always returns
    /// false.
    /// </summary>
    static bool DealDialogSelect(int index)
    {
        bool ret=false;
        OVal.selectIndex = index;
        CallIOSDialog();
        return ret;
    }
	/// <summary>
	/// Returns true without checking anything. A superSize of 0 requests no upscaling, and the file
	/// goes to Application.dataPath.
	/// </summary>
	public static bool CaptureScreenshot2(string myfilename) {
		Application.CaptureScreenshot (Application.dataPath +"/"+ myfilename+".jpg",0);
		return true;
	}
    /// <summary>
    /// ReadPixels copies from the current render target, so this must run after the frame is
    /// rendered. The caller owns the returned texture and must destroy it.
    /// </summary>
    public static Texture2D CaptureScreenshot2(Rect rect, string myfilename)
    {
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        // Encode texture into JPG
        byte[] bytes = screenShot.EncodeToJPG();

        // For testing purposes, also write to a file in the project folder
        string filename = Application.dataPath + "/" + myfilename + ".jpg";
        System.IO.File.WriteAllBytes(filename, bytes);

        Debug.Log(String.Format("截屏了一张图片: {0}", myfilename));

        return screenShot;
    }

    /// <summary>
    /// Must run as a coroutine; waiting for the end of the frame lets ReadPixels see the finished
    /// frame. The target path is taken from savePicIndex before that index is reset to -1, and any
    /// error is only printed.
    /// </summary>
    public static IEnumerator CaptureScreenshot(Rect rect)
    {
        yield return new WaitForEndOfFrame(); //等待渲染线程调用此函数
        try
        {
            int w = (int)rect.width;
            int h = (int)rect.height;
            Texture2D screenShot = new Texture2D(w, h, TextureFormat.RGB24, false);
            screenShot.ReadPixels(rect, 0, 0, false);
            screenShot.Apply();

            // The thumbnail size rounds w/4: for example, w = 1136 gives 284.5, which truncates to
            // 284, and w = 1134 gives 284.0, also 284.
            Texture2D txThumb = new Texture2D((int)((w) / 4.0f + 0.5f), (int)((h) / 4.0f + 0.5f), TextureFormat.RGB24, false);
            CompressThumb(screenShot, txThumb);
            byte[] bytes = txThumb.EncodeToJPG();
            UnityEngine.Object.Destroy(screenShot);
            UnityEngine.Object.Destroy(txThumb);

            string filename = OVal.GetSavePicPath(OVal.savePicIndex, false);

            OVal.savePicIndex = -1;
            System.IO.File.WriteAllBytes(filename, bytes);
        }
        catch (Exception e)
        {
            OVal.print(e.Message);
        }
    }

    /// <summary>
    /// Same capture as CaptureScreenshot, but the JPEG is kept as Base64 in screenShotTex instead
    /// of a file; on error, the previous string stays.
    /// </summary>
    public static IEnumerator CaptureCloudScreenShot(Rect rect)
    {
        yield return new WaitForEndOfFrame();
        try
        {
            int w = (int)rect.width;
            int h = (int)rect.height;
            Texture2D screenShot = new Texture2D(w, h, TextureFormat.RGB24, false);
            screenShot.ReadPixels(rect, 0, 0, false);
            screenShot.Apply();

            Texture2D txThumb = new Texture2D((int)((w) / 4.0f + 0.5f), (int)((h) / 4.0f + 0.5f), TextureFormat.RGB24, false);
            CompressThumb(screenShot, txThumb);
            byte[] bytes = txThumb.EncodeToJPG();
            UnityEngine.Object.Destroy(screenShot);
            UnityEngine.Object.Destroy(txThumb);
            screenShotTex = Convert.ToBase64String(bytes);
        }
        catch
        {
        }
    }
    /// <summary>
    /// Nearest-neighbour downsampling that copies the pixel at every fourth column and row into
    /// (i/4, j/4). For example, a width of 10 samples columns 0, 4 and 8 into thumbnail columns 0,
    /// 1 and 2, which fits the 3-wide thumbnail that the (10/4 + 0.5) sizing yields.
    /// </summary>
    private static void CompressThumb(Texture2D screenShot, Texture2D txThumb)
    {
        try
        {
            int width = screenShot.width;
            int height = screenShot.height;
            int tx = (int)((width) / 4.0f + 0.5f);
            int ty = (int)((height) / 4.0f + 0.5f);
            for (int i = 0; i < width; ++i)
                for (int j = 0; j < height; ++j)
                {
                    if ((i % 4 == 0) && (j % 4 == 0))
                    {
                        Color c = screenShot.GetPixel(i, j);
                        txThumb.SetPixel(i / 4, j / 4, c);
                    }
                }
        }
        catch (Exception e)
        {
            OVal.print(e.Message);
        }
    }

    /// <summary>
    /// Returns [save time, story name] from the first two strings of the local file, or null when
    /// neither path exists. The '|version' suffix is dropped, so "time|ver" gives "time", and an
    /// old header without '|' is returned whole.
    /// </summary>
    public static string[] ReadHead(int index)
    {
        string[] ret=new string[2];
        String path = String.Empty;
        path = OVal.GetSaveFilePath(index, false);
        if (!File.Exists(path))
        {
            path = OVal.GetSaveFilePath(index, true);
            if (!File.Exists(path))
            {
                return null;
            }
        }
        OReadData read = new OReadData(path);
        string verStr = read.ReadString();
        string[] verStrs = verStr.Split('|');
        ret[0] = verStrs[0];
        ret[1] = read.ReadString();
        return ret;
    }

    /// <summary>
    /// Picks the game-cloud entry when CompareGetNewFrame says so, otherwise the local entry, and
    /// returns null when both are null. Here '/' in "yy/MM/dd" is the culture date separator,
    /// unlike the literal slashes built in SaveData.
    /// </summary>
    public static string[] ReadHead(int index, bool isCloud)
    {
		string[] ret = new string[2];
        if (OperationCloud.GetInstance().GameClouds[index] != null)
        {
            FrameInfo frameInfo;
            if (OperationCloud.GetInstance().LocalClouds[index] != null)
            {
                bool isCompare = OperationCloud.CompareGetNewFrame((FrameInfo)OperationCloud.GetInstance().GameClouds[index], (FrameInfo)OperationCloud.GetInstance().LocalClouds[index]);
                if (isCompare)
                {
                    frameInfo = (FrameInfo)OperationCloud.GetInstance().GameClouds[index];
                }
                else
                {
                    frameInfo = (FrameInfo)OperationCloud.GetInstance().LocalClouds[index];
                }
            }
            else
            {
                frameInfo = (FrameInfo)OperationCloud.GetInstance().GameClouds[index];
            }
            //应该是Header中的时间
            string verStr = FunctionTools.UnixTimeToDateTime(frameInfo.Header.SaveTime).ToString("yy/MM/dd HH:mm:ss");
            ret[0] = verStr;
			ret [1] = frameInfo.Header.StoryName;
            return ret;
        }
        else 
        {
            if (OperationCloud.GetInstance().LocalClouds[index] != null)
            {
                string verStr = FunctionTools.UnixTimeToDateTime(((FrameInfo)OperationCloud.GetInstance().LocalClouds[index]).Header.SaveTime).ToString("yy/MM/dd HH:mm:ss");
                ret[0] = verStr;
				ret [1] = ((FrameInfo)OperationCloud.GetInstance().LocalClouds[index]).Header.StoryName;
				return ret;
            }
        }
        return null;
    }

    /// <summary>
    /// Any existing file is always deleted, but a new one is written only when the cloud is closed;
    /// with the cloud on, the file is just removed.
    /// </summary>
    public static void SaveIVarsEx()
    {
        String path = OVal.varsExPath;
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        if (OVal.CloseCloud)
        {
            List<byte> list = new List<byte>();
            OVal.system.varsEx.SaveExData(list);
            OWriteData.writeFile(list.ToArray(), path);
        }
    }
    /// <summary>
    /// Returns false when the file is missing or reading throws. Extended variables load unless
    /// both HaveCloudEX and isFreeUser hold. With the cloud on, the file and ExVarPath are then
    /// deleted and isUserLocal is set, so this local copy is used once.
    /// </summary>
    public static bool LoadVarsEx()
    {
        String path = OVal.varsExPath;
        try
        {
            if (!File.Exists(path))
            {
                LogUtils.GetInstance().WriteLog("&&&&&&&&&&本地数据已消除");
                return false;
            }
            OReadData read = new OReadData(path); ;
            if (!OperationCloud.GetInstance().HaveCloudEX || !OVal.isFreeUser)
            {
                OVal.system.varsEx.LoadExData(read, false);

                //****检测是否有本地额外存储替换系统变量*******
                string val = OMain.GetInstance().GetExData();
                OperationCloud.GetInstance().ExString = val;
            }

            if (OVal.CloseCloud ==false)
            {
                OperationCloud.GetInstance().isUserLocal = true;
               
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                if (File.Exists(OVal.ExVarPath))
                {
                    File.Delete(OVal.ExVarPath);
                }
            
            }

            return true;
        }
        catch (Exception e)
        {
            OVal.print(e.Message);
        }
        return false;
    }

    /// <summary>
    /// Backlog of shown text. Each message is followed by an empty entry unless it is a name line.
    /// </summary>
    public class SaveReplay
    {
        private const int maxRecord = 100;
        public List<string> replay;

        public SaveReplay()
        {
            replay = new List<string>();
        }

        public void Add(string msg, bool isName = false)
        {
            // Trimming happens before adding, so the list can reach the cap plus two. For example,
            // 101 entries in a non-EN language are cut to 100, and adding a message plus its blank
            // entry makes 102; EN caps at 50 instead of maxRecord.
            if (LocalLang.curLang == LangType.EN)
            {
                if (replay.Count > 50)
                {
                    replay.RemoveRange(0, replay.Count - 50);
                }
            }
            else if (replay.Count > maxRecord)
            {
                replay.RemoveRange(0, replay.Count - maxRecord);
            }
            string text = msg;
            SReplay.textAnalysis(ref text);
            replay.Add(text);
            if (!isName)
            {
                replay.Add(string.Empty);
            }
        }

        /// <summary>
        /// Writes the count and then each string, which is exactly what LoadData(OReadData) reads
        /// back.
        /// </summary>
        public void SaveData(List<byte> list)
        {
            OWriteData.writeInt(list, replay.Count, -1);
            for (int i = 0; i < replay.Count; i++)
            {
                OWriteData.writeString(list, replay[i], -1);
            }
        }

        /// <summary>
        /// The cloud copy keeps only the last 50 entries, with "È" removed and textAnalysis applied
        /// again. For example, 120 entries give start 70, so entries 70..119 land in slots 0..49.
        /// Errors are swallowed, which can leave later slots null.
        /// </summary>
        public void SaveData(DGameReplay dGameReplay)
        {
            int start = 0;
            if (replay.Count > 50)
            {
                start = replay.Count - 50;
                dGameReplay.ReplayMessage = new string[50];
            }
            else
            {
                dGameReplay.ReplayMessage = new string[replay.Count];
            }
            try
            {
                for (int i = start; i < replay.Count; i++)
                {
                    int target = i - start;
                    dGameReplay.ReplayMessage[target] = replay[i];
                    dGameReplay.ReplayMessage[target] = dGameReplay.ReplayMessage[target].Replace("È", string.Empty);
                    SReplay.textAnalysis(ref dGameReplay.ReplayMessage[target]);
                }
            }
            catch
            {
            }
        }

        public void LoadData(OReadData read)
        {
            replay.Clear();
            int count = read.ReadInt();
            for (int i = 0; i < count; i++)
            {
                replay.Add(read.ReadString());
            }
        }

        /// <summary>
        /// Copies the entries as stored, without trimming or running textAnalysis again.
        /// </summary>
        public void LoadData(DGameReplay dGameReplay)
        {
            replay.Clear();
            int count = dGameReplay.ReplayMessage.Length;
            for (int i = 0; i < count; i++)
            {
                replay.Add(dGameReplay.ReplayMessage[i]);
            }
        }
    }

    /// <summary>
    /// Holds the BGM and CG ids seen so far, persisted at OVal.bgmcgPath independently of save
    /// slots.
    /// </summary>
    public class SaveOther
    {
        public List<int> cg_index;
        public List<int> bgm_index;

        public SaveOther()
        {
            cg_index = new List<int>();
            bgm_index = new List<int>();
        }

        public void AddBGM(int bgm)
        {
            // IndexOf returns -1 when the id is absent, so each id is stored once.
            if (bgm_index.IndexOf(bgm) <= -1)
            {
                bgm_index.Add(bgm);
            }
        }

        public void AddCG(int cg)
        {
            if (cg_index.IndexOf(cg) <= -1)
            {
                cg_index.Add(cg);
            }
        }

        /// <summary>
        /// When the file is missing, the lists keep their current contents. The layout is the BGM
        /// count, the BGM ids, the CG count, then the CG ids.
        /// </summary>
        public void LoadData()
        {
            string path = OVal.bgmcgPath;
            if (!new FileInfo(path).Exists)
            {
                return;
            }
            OReadData read = new OReadData(path);
            bgm_index.Clear();
            cg_index.Clear();
            int bgmCount = read.ReadInt();
            for (int i = 0; i < bgmCount; i++)
            {
                bgm_index.Add(read.ReadInt());
            }
            int cgCount = read.ReadInt();
            for (int i = 0; i < cgCount; i++)
            {
                cg_index.Add(read.ReadInt());
            }
        }

        public void SaveData()
        {
            string path = OVal.bgmcgPath;
            List<byte> list = new List<byte>();
            // Ints are written with OWRFile but read back with OReadData.ReadInt, so the two must
            // agree on int encoding.
            OWRFile.writeInt(bgm_index.Count, list);
            for (int i = 0; i < bgm_index.Count; i++)
            {
                OWRFile.writeInt(bgm_index[i], list);
            }
            OWRFile.writeInt(cg_index.Count, list);
            for (int i = 0; i < cg_index.Count; i++)
            {
                OWRFile.writeInt(cg_index[i], list);
            }
            OWriteData.writeFile(OWriteData.listToByte(list), path);
        }
    }
}
/// <summary>
/// Reads a settings-screen layout from the reader in a fixed order. The button read order (close,
/// full, window, auto on, auto off, title) differs from the field declaration order, and that read
/// order is the one that must match the data.
/// </summary>
public class DSetting
{
    public DFileName BackImage;
    public DFileName BarNone, BarMove;
    public DButtonIndex CloseButton;
    public DButtonIndex TitleButton;
    public DButtonIndex AutoOn, AutoOFF;
    public DButtonIndex FullButton;
    public DButtonIndex WinButton;
    public bool ShowFull, ShowAuto;
    public bool ShowBGM, ShowSE, ShowVoice, ShowTitle;
    public int BGMX, BGMY;
    public int SEX, SEY;
    public int VoiceX, VoiceY;
    public DSetting(OReadData read)
    {
        // A leading int is read and discarded to move the reader past it.
        read.ReadInt();
        BackImage = new DFileName(read);
        BarNone = new DFileName(read);
        BarMove = new DFileName(read);
        BGMX = read.ReadInt();
        BGMY = read.ReadInt();
        SEX = read.ReadInt();
        SEY = read.ReadInt();
        VoiceX = read.ReadInt();
        VoiceY = read.ReadInt();
        ShowFull = read.ReadBool();
        ShowAuto = read.ReadBool();
        ShowBGM = read.ReadBool();
        ShowSE = read.ReadBool();
        ShowVoice = read.ReadBool();
        ShowTitle = read.ReadBool();
        CloseButton = new DButtonIndex(read);
        FullButton = new DButtonIndex(read);
        WinButton = new DButtonIndex(read);
        AutoOn = new DButtonIndex(read);
        AutoOFF = new DButtonIndex(read);
        TitleButton = new DButtonIndex(read);
    }


}
