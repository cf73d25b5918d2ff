using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using XUPorterJSON;

namespace Assets.A.Module.Cloud
{
    //Cloud saves against the server's /cloud/ routes; cloud.json caches the cloud slots, localsave.json the slots
    //saved to the cloud from here and the free-limit marks of the local saves, cloudex.json the ex variables.
    //A frame's layers travel as one '|' list, as CMain.LoadPic reads them.
    public class OperationCloud
    {
        public bool SaveViewIsCloud;
        public List<object> GameClouds;
        public List<object> LocalClouds;
        public int cloudState = 1;
        public int IfOnlyStallCloudIndex = -1;
        public List<int> CloudIndexList = new List<int>();
        public bool isOpenLock;
        public string[] LocalFreeLimitArray;
        public bool DownEXIsOk;
        public bool ServerNotFound;
        public bool isTimeLimitFree;
        public bool isLoadFreeEx;
        public bool HaveCloudEX;
        public bool isUserLocal;
        public int FreeLoadSaveIndex;
        public string ExString = string.Empty;
        public string GameVersion;

        private const int Slots = 12;
        private static OperationCloud instance;
        private static JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
        private string keptFreeLimit;

        public static OperationCloud GetInstance()
        {
            if (instance == null)
            {
                instance = new OperationCloud();
                instance.Init();
            }
            return instance;
        }

        private void Init()
        {
            GameVersion = OVal.version.Replace(".", string.Empty);
            LocalClouds = new List<object>(new object[Slots]);
            LocalFreeLimitArray = new string[Slots];
            for (int i = 0; i < Slots; i++)
            {
                LocalFreeLimitArray[i] = "0";
            }
            string local = CloudJsonFile.ReadLocalSaveFile();
            if (local != string.Empty)
            {
                using (JsonDocument d = JsonDocument.Parse(local))
                {
                    LocalClouds = Frames(d.RootElement.GetProperty("frames"));
                    LocalFreeLimitArray = d.RootElement.GetProperty("freeLimit").Deserialize<string[]>();
                }
            }
            keptFreeLimit = string.Join(",", LocalFreeLimitArray);
            string cloud = CloudJsonFile.ReadCloudFile();
            if (cloud != string.Empty)
            {
                using (JsonDocument d = JsonDocument.Parse(cloud))
                {
                    GameClouds = Frames(d.RootElement);
                }
            }
            string ex = CloudJsonFile.ReadCloudNormalExFile();
            if (ex != string.Empty)
            {
                ExString = JsonSerializer.Deserialize<DEXData>(ex, json).exString;
            }
            NotifySystem.Listening(50, StateBack);
            NotifySystem.Listening(51, UpLoadBack);
            NotifySystem.Listening(53, DownLoadBack);
            NotifySystem.Listening(55, DownLoadExBack);
            OMain.GetInstance().StartCoroutine(KeepFreeLimit());
            if (!OVal.CloseCloud)
            {
                CheckCloudState();
                OFreeLimit.instance.CreateNewRequest();
            }
        }

        //true: the cloud's copy is the newer
        public static bool CompareGetNewFrame(FrameInfo cloud, FrameInfo local)
        {
            return long.Parse(cloud.Header.SaveTime) >= long.Parse(local.Header.SaveTime);
        }

        public void UpLoadSaveInfo(int index)
        {
            FrameInfo frame = DSaveFile.GetCurrentFrameInfo();
            if (frame == null)
            {
                return;
            }
            frame.index = index;
            frame.Thumbnail = new DThumbnail { base64 = index + "_" + GameVersion + ".jpg", screenShot = string.Empty };
            LocalClouds[index] = frame;
            SaveLocal();
            OMain.GetInstance().StartCoroutine(UpLoad(frame));
        }

        private IEnumerator UpLoad(FrameInfo frame)
        {
            yield return DSaveFile.CaptureCloudScreenShot(new Rect(0, OVal.marginTB2, Screen.width, Screen.height - 2 * OVal.marginTB2));
            Dictionary<string, string> form = new Dictionary<string, string>();
            form["index"] = frame.index.ToString();
            form["name"] = frame.Thumbnail.base64;
            form["thumbnail"] = DSaveFile.screenShotTex;
            form["data"] = JsonSerializer.Serialize(frame, json);
            Send(51, "upload", form);
        }

        public void DownLoadSaveInfo()
        {
            Send(53, "list", null);
        }

        public void UpLoadSaveExInfo()
        {
            DEXData ex = new DEXData();
            ex.exString = ExString = OVal.system.varsEx.SaveCloudExdata();
            ex.exLength = int.Parse(ex.exString.Split('|')[0]);
            ex.saveTime = FunctionTools.DateTimeToUnixTime(DateTime.Now);
            ex.isLimitFree = isTimeLimitFree;
            ex.isNew = true;
            string text = JsonSerializer.Serialize(ex, json);
            CloudJsonFile.WriteCloudEXFile(text, true);
            Send(54, "exupload", new Dictionary<string, string> { { "data", text } });
        }

        public void DownLoadSaveExInfo()
        {
            Send(55, "exdownload", null);
        }

        public void CheckCloudState()
        {
            Send(50, "state", null);
        }

        public void GetFlowers()
        {
            OFreeLimit.instance.CreateNewRequest();
        }

        public bool GetTimeLimitFreeIcon(FrameInfo frame)
        {
            return frame.Header.IsFreeLimit && !isOpenLock;
        }

        public Texture GetCloudTexture()
        {
            return null;
        }

        public string[] EXDataClip(string exString)
        {
            return string.IsNullOrEmpty(exString) ? null : exString.Split('|');
        }

        private void Send(int code, string action, Dictionary<string, string> form)
        {
            SendCloudMessage.SendToServer(code, Url(action), form);
        }

        //the server's /cloud/ route of this user
        internal static string Url(string action)
        {
            return OVal.BaseUrl + "/cloud/" + action + "?token=" + OVal.token + "&gindex=" + OVal.gindex;
        }

        //the whole answer when its status is "1"
        internal Hashtable Answer(object notify)
        {
            ServerNotFound = notify == null;
            Hashtable h = notify == null ? null : ((string)notify).hashtableFromJson();
            return h != null && "1".Equals(h["status"]) ? h : null;
        }

        private void StateBack(object notify)
        {
            Hashtable h = Answer(notify);
            if (h == null)
            {
                return;
            }
            Hashtable data = (Hashtable)h["data"];
            cloudState = Convert.ToInt32(data["cloud_state"]);
            CloudIndexList.Clear();
            foreach (object i in (ArrayList)data["index_list"])
            {
                CloudIndexList.Add(Convert.ToInt32(i));
            }
        }

        private void UpLoadBack(object notify)
        {
            Hashtable h = Answer(notify);
            if (h == null)
            {
                return;
            }
            int index = Convert.ToInt32(((Hashtable)h["data"])["index"]);
            GameClouds[index] = LocalClouds[index];
            CloudJsonFile.WriteCloudFile(JsonSerializer.Serialize(GameClouds, json));
            //the one-slot right's save screen stays open after a save (SFile.FileSave): it shows the slot
            if (cloudState == 2 && OVal.scene is SFile)
            {
                NotifySystem.Notify(52, null);
            }
        }

        private void DownLoadBack(object notify)
        {
            if (Answer(notify) != null)
            {
                using (JsonDocument d = JsonDocument.Parse((string)notify))
                {
                    GameClouds = Frames(d.RootElement.GetProperty("data"));
                    CloudJsonFile.WriteCloudFile(d.RootElement.GetProperty("data").GetRawText());
                }
            }
            NotifySystem.Notify(52, null);
        }

        private void DownLoadExBack(object notify)
        {
            Hashtable h = Answer(notify);
            if (h == null)
            {
                return;
            }
            DownEXIsOk = true;
            Hashtable data = h["data"] as Hashtable;
            if (data != null)
            {
                HaveCloudEX = true;
                ExString = (string)data["exString"];
                OVal.system.varsEx.LoadExData(EXDataClip(ExString));
            }
        }

        private static List<object> Frames(JsonElement array)
        {
            List<object> list = new List<object>(new object[Slots]);
            int i = 0;
            foreach (JsonElement e in array.EnumerateArray())
            {
                if (i < Slots)
                {
                    list[i] = e.Deserialize<FrameInfo>(json);
                }
                i++;
            }
            return list;
        }

        private void SaveLocal()
        {
            keptFreeLimit = string.Join(",", LocalFreeLimitArray);
            CloudJsonFile.WriteSaveFile(JsonSerializer.Serialize(new Dictionary<string, object> { { "frames", LocalClouds }, { "freeLimit", LocalFreeLimitArray } }, json));
        }

        //the marks SFile and the save event set are kept on the frame they change
        private IEnumerator KeepFreeLimit()
        {
            while (true)
            {
                if (string.Join(",", LocalFreeLimitArray) != keptFreeLimit)
                {
                    SaveLocal();
                }
                yield return null;
            }
        }
    }
}
