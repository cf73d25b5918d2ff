using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.A.Module.Cloud
{
    public class OperationCloud
    {
        public bool SaveViewIsCloud;
        public List<object> GameClouds;
        public List<object> LocalClouds;
        public int cloudState;
        public int IfOnlyStallCloudIndex;
        public List<int> CloudIndexList;
        public bool isOpenLock;
        public string[] LocalFreeLimitArray;
        public bool DownEXIsOk;
        public bool ServerNotFound;
        public bool isTimeLimitFree;
        public bool isLoadFreeEx;
        public bool HaveCloudEX;
        public bool isUserLocal;
        public int FreeLoadSaveIndex;
        public string ExString;
        public string GameVersion;

        public static OperationCloud GetInstance() { throw new NotImplementedException(); }

        public static bool CompareGetNewFrame(FrameInfo cloud, FrameInfo local) { throw new NotImplementedException(); }

        public void UpLoadSaveInfo(int index) { throw new NotImplementedException(); }

        public void DownLoadSaveInfo() { throw new NotImplementedException(); }

        public void UpLoadSaveExInfo() { throw new NotImplementedException(); }

        public void DownLoadSaveExInfo() { throw new NotImplementedException(); }

        public void CheckCloudState() { throw new NotImplementedException(); }

        public void GetFlowers() { throw new NotImplementedException(); }

        public bool GetTimeLimitFreeIcon(FrameInfo frame) { throw new NotImplementedException(); }

        public Texture GetCloudTexture() { throw new NotImplementedException(); }

        public string[] EXDataClip(string exString) { throw new NotImplementedException(); }
    }
}
