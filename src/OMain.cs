using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Assets.A;
using UnityEngine;
using XUPorterJSON;

public class OMain : MonoBehaviour
{
    private static OMain instance;
    private static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    private List<Tuple<float, Task<byte[]>, Action<byte[], int>>> requests = new List<Tuple<float, Task<byte[]>, Action<byte[], int>>>();

    public static OMain GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        Application.logMessageReceived += LogCallBack;
        Dictionary<string, string> set = new Dictionary<string, string>();
        foreach (string line in (Resources.Load("settings") as TextAsset).text.Split('\n'))
        {
            int i = line.IndexOf('=');
            if (i > 0) set[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
        }
        string save = OVal.savePath = Path.Combine(Application.persistentDataPath, set["saveFolder"]);
        Directory.CreateDirectory(save);
        OVal.uid = OVal.userId = set["userId"];
        OVal.token = set["token"];
        OVal.gindex = set["gindex"];
        OVal.version = set["version"];
        OVal.isNormalGame = bool.Parse(set["isNormalGame"]);
        OVal.CloseCloud = bool.Parse(set["CloseCloud"]);
        OVal.haveOrgMenu = int.Parse(set["haveOrgMenu"]);
        OVal.haveJianFanMenu = int.Parse(set["haveJianFanMenu"]);
        OVal.environment = (GameEnvironment)Enum.Parse(typeof(GameEnvironment), set["environment"]);
        OVal.BaseUrl = set["serverAddress"];
        LocalLang.curLang = LocalLang.preLang = (LangType)Enum.Parse(typeof(LangType), set["language"]);
        OVal.FPS = OVal.GameFPS = Application.targetFrameRate = int.Parse(set["frameRate"]);
        OVal.ExVarPath = Path.Combine(save, "huge.oge");
        OVal.varsExPath = Path.Combine(save, "varsEx.oge");
        OVal.newVarExPath = Path.Combine(save, "newVarEx.oge");
        OVal.flowerPath = Path.Combine(save, "flower.oge");
        OVal.userIDPath = Path.Combine(save, "userid.oge");
        OVal.bgmcgPath = Path.Combine(save, "bgmcg.oge");
        OVal.XML_PATH = Path.Combine(save, "config.xml");
        OVal.loadFileStatusPath = save + "/";
        OVal.cloudJsonPath = Path.Combine(save, "cloud.json");
        OVal.cloudNormalEXJsonPath = Path.Combine(save, "cloudex.json");
        OVal.cloudFreeEXJsonPath = Path.Combine(save, "cloudfreeex.json");
        OVal.localSaveJsonPath = Path.Combine(save, "localsave.json");
        OVal.iGamePicNum = 100;
        OVal.bOtherFilesLoadByBit = true;
        OVal.isFirst = OVal.isFirstLoadData;
        OVal.ScreenWidth = Screen.width;
        OVal.ScreenHeight = Screen.height;
        LoadGame(Path.Combine(Application.dataPath, set["gameFolder"]));
    }

    void Start()
    {
        UCanvas.UIAwake();
        OVal.marginTB = OVal.marginTB3 = OVal.marginTB2;
        UCanvas.UIInit();
        OAudio.InitAudioSource();
        OAudio.InitVolume();
        UCanvas.AdaptMask();
        OVal.system = new DGameSystem();
        DSaveFile.LoadVarsEx();
        SSystem.LoadVolume();
        UFont.loadXFIlist();
        OVal.scene = new NewSFL();
        if (OVal.isNormalGame)
        {
            GameExtension.Instance.GetGameExtension();
            GetServertime();
        }
    }

    void Update()
    {
        OInput.Update();
        if (!UFont.BitmapFontReady) UFont.ProcessNextFonts();
        if (OVal.scene is NewSFL && ((NewSFL)OVal.scene).Finish())
        {
            OVal.scene.dispose();
            OVal.scene = new SStart();
        }
        if (OVal.scene != null) OVal.scene.update();
        if (UCanvas.isFade) UCanvas.FadeUpdate();
        if (!OVal.bIsNeedPicPause)
        {
            foreach (ULayerImage p in OVal.UpdatePicList.ToArray())
            {
                if (p.isFade) p.UpdateFade();
                if (p.isMove) p.UpdateMove();
                if (p.isZoom) p.UpdateZoom();
                if (p.isRotation) p.UpdateRotate();
                if (p.isDynamic) p.UpdateAnimList();
            }
            OVal.UpdatePicList.RemoveAll(p => !p.isFade && !p.isMove && !p.isZoom && !p.isRotation && !p.isDynamic);
        }
        OAudio.Update();
        if (OVal.bOpenCapturePic)
        {
            OVal.bOpenCapturePic = false;
            StartCoroutine(DSaveFile.CaptureScreenshot(new Rect(0, OVal.marginTB2, Screen.width, Screen.height - 2 * OVal.marginTB2)));
        }
        Answer();
    }

    private void LoadGame(string game)
    {
        OVal.ResourcesPathBase = game;
        OVal.dynamicPicPath = game + "/";
        OVal.ResourcesPath = Path.Combine(game, "Resources.oge");
        OVal.strFontFilePath = Path.Combine(game, "Font") + "/";
        if (File.Exists(OVal.ResourcesPath))
        {
            OVal.fileResources = new FileStream(OVal.ResourcesPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            if (!OVal.isNormalGame && (Application.platform == RuntimePlatform.Android || Application.isEditor))
                OVal.ResBytes = File.ReadAllBytes(OVal.ResourcesPath);
            OReadData head = new OReadData(OVal.ResourcesPath, 0, 8);
            int count = head.ReadInt();
            OReadData index = new OReadData(OVal.ResourcesPath, 8, head.ReadInt());
            for (int i = 0; i < count; i++)
                OVal.hashResources[index.ReadString().ToLower()] = new int[] { index.ReadInt(), index.ReadInt(), 0 };
        }
        DMain d = OVal.data = new DMain();
        d.GetUpdateFiles();
        d.LoadUpdateFiles(d.updateFiles);
        OReadData read = new OReadData(Path.Combine(game, "Game.oge"));
        d.headr = new DHeadr(read);
        d.system = new DSystem(read);
        d.Stories = new DStory[read.ReadInt()];
        for (int i = 0; i < d.Stories.Length; i++)
        {
            byte[] story = read.ReadByte(read.ReadInt());
            OReadData r = new OReadData(story);
            string name = r.ReadString();
            int id = r.ReadInt();
            d.StoriesInfo[id] = story;
            d.StoriesName[id] = name;
        }
        if (OVal.DataVersion >= 104)
        {
            d.floatButtonDatas = new DFloatButtonData[read.ReadInt()];
            for (int i = 0; i < d.floatButtonDatas.Length; i++)
                d.floatButtonDatas[i] = new DFloatButtonData(read);
        }
        if (read.Length() > read.Position()) d.chatCharacter = new DCharacter(read);
        d.ProjectName = d.headr.title;
        d.GWidth = OVal.iosToUnityGameWidth = OVal.GameWidth;
        d.GHeight = OVal.iosToUnityGameHeight = OVal.GameHeight;
        string mall = Path.Combine(game, "Mall.oge");
        if (File.Exists(mall)) OVal.mall = new DMall(new OReadData(mall));
    }

    public void ShopGetFlowers(string url, SMall.MallCallBack callBack)
    {
        Request(url, null, (b, e) => callBack(b == null ? "" : Encoding.UTF8.GetString(b), e));
    }

    public void WWWGetRequest(string url, SHpLock.WWWCallBack callBack, bool arg1, bool arg2)
    {
        Request(url, null, (b, e) => callBack(b == null ? "" : Encoding.UTF8.GetString(b), e));
    }

    //url's scheme and host replaced by serverAddress; form null: GET, else POST. The answer (null, errorcode 1:
    //the server not reached) reaches callBack from Update on the first later frame after the request is done.
    public void Request(string url, Dictionary<string, string> form, Action<byte[], int> callBack)
    {
        url = OVal.BaseUrl + new Uri(url).PathAndQuery;
        Task<byte[]> t = form == null ? http.GetByteArrayAsync(url) : Post(url, form);
        requests.Add(Tuple.Create(Time.time, t, callBack));
    }

    private static async Task<byte[]> Post(string url, Dictionary<string, string> form)
    {
        HttpResponseMessage r = await http.PostAsync(url, new FormUrlEncodedContent(form));
        return await r.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync();
    }

    private void Answer()
    {
        foreach (Tuple<float, Task<byte[]>, Action<byte[], int>> r in requests.ToArray())
        {
            if (r.Item1 >= Time.time || !r.Item2.IsCompleted) continue;
            requests.Remove(r);
            byte[] b = null;
            try { b = r.Item2.Result; } catch (Exception) { }
            r.Item3(b, b == null ? 1 : 0);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause) DSaveFile.SaveIVarsEx();
    }

    void OnApplicationQuit()
    {
        DSaveFile.SaveIVarsEx();
    }

    public void UnityToAndroidShareTip(string type)
    {
        Host("UnityToAndroidShareTip", type);
    }

    public void LogCallBack(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception) LogUtils.GetInstance().WriteLog(type + ": " + condition + "\n" + stackTrace);
    }

    public string GetExData()
    {
        return OVal.system.varsEx.SaveCloudExdata();
    }

    public void GetServertime()
    {
        Request(OVal.BaseUrl + "/server/time", null, (b, e) =>
        {
            if (b != null) TimeService.Instance.SetServerTime(Convert.ToInt64(((Hashtable)Encoding.UTF8.GetString(b).hashtableFromJson()["data"])["time"]));
        });
    }

    public void UnityToAndroidADTip()
    {
        Host("UnityToAndroidADTip");
    }

    public void UnityToiOSADTip()
    {
        Host("UnityToiOSADTip");
    }

    public void EndGame()
    {
        Host("EndGame");
        Application.Quit();
    }

    public void SendFlower(int num)
    {
        Host("SendFlower", num);
    }

    // The Android host's answer to userGoToPayBuyUnity: the flowers paid for, or "-1" when not paid.
    public void AndroidBuyCallBack(string flag)
    {
        OVal.isPaying = false;
        if (flag.Equals("-1"))
        {
            return;
        }
        int num = int.Parse(flag);
        OVal.curentOwnFlowerNum += num;
        OVal.startOwnFlowerNum += num;
        OVal.system.flower.SaveData(OVal.curentOwnFlowerNum);
        if (OVal.scene is SMall)
        {
            ((SMall)OVal.scene).SetLocalFlower(OVal.curentOwnFlowerNum);
        }
    }

    private static void Host(string method, params object[] args)
    {
        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call(method, args);
    }
}
