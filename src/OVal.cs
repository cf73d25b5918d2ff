using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class OVal
{
    public static SBase scene;
    public static CMain canvas;
    public static IMain logic;
    public static DMain data;
    public static DGameSystem system;
    public static DMall mall;
    public static List<ULayerImage> UpdatePicList = new List<ULayerImage>();

    public static int GameWidth, GameHeight, iosToUnityGameWidth, iosToUnityGameHeight;
    public static int ScreenWidth, ScreenHeight;
    public static float marginTB, marginTB2, marginTB3, ratioRoom, GameCanvasZoom;
    public static float zoomScene = 1, zoomSceneF = 1, texRatio = 1;
    public static int iGamePicNum, GameFPS, FPS, DataVersion, orgFontSize, ReadSpeed;
    public static int haveOrgMenu, haveJianFanMenu;

    public static string savePath = "";
    public static string ResourcesPath, ResourcesPathBase, strFontFilePath, dynamicPicPath;
    public static FileStream fileResources;
    public static byte[] ResBytes;
    public static Hashtable hashResources = new Hashtable();
    public static bool bOtherFilesLoadByBit;
    public static string faultTolerantTexture = "faultTolerantTexture";
    public static Dictionary<string, string> OafsDic = new Dictionary<string, string>();
    public static string ExVarPath, varsExPath, newVarExPath, flowerPath, userIDPath, bgmcgPath, XML_PATH, loadFileStatusPath;
    public static string cloudJsonPath, cloudNormalEXJsonPath, cloudFreeEXJsonPath, localSaveJsonPath;

    public static string BaseUrl, token, version, gindex, uid, userId;
    public static GameEnvironment environment;
    public static bool isNormalGame, isDianTangGame, CloseCloud, isOpenChat, isFreeUser, IsOldSaveData, isCompatibleOldAndroid;
    public static int MaxFlower, uflowerNum, startOwnFlowerNum, curentOwnFlowerNum;
    public static string flag_1_8_1 = "0", flag_1_8_2 = "0";
    public static DateTime updateTime;
    public static Hashtable hashExVar = new Hashtable();
    public static bool isPaying, IsLockStory, isMall, isLoadSuccess, bBuying, isOpenSeverTime;
    public static int lockItemid = -1, selectIndex;
    public static UHpLoseTip uhplosetip;

    public static int CUIFromIndex = -1, savePicIndex = -1, unusedTexNum, iMovePicFrame;
    public static bool inSCui, inSCuiOpenScui, isEnd, isFirst, isTouch, bTextVisible, bIsNeedPicPause;
    public static bool bOpenCapturePic, bLoadPre, isShakeRunning, bMovePic;
    public static bool isFirstLoadData = true, isOrgClick = true;

    public static void print(object o)
    {
        Debug.Log(o);
    }

    static string SaveFile(string name, bool isOld)
    {
        return Path.Combine(savePath, isOld ? "Old" : "", name);
    }

    public static string GetSaveFilePath(int index, bool isOld)
    {
        return SaveFile("Save" + index + ".oge", isOld);
    }

    public static string GetSavePicPath(int index, bool isOld)
    {
        return SaveFile("Save" + index + ".jpg", isOld);
    }

    public static string GetChatSaveFilePath(int index)
    {
        return SaveFile("Chat" + index + ".oge", false);
    }

    public static void writeGamedTime()
    {
        File.WriteAllText(SaveFile("GamedTime.txt", false), (checkGamedTime() + 1).ToString());
    }

    public static int checkGamedTime()
    {
        string path = SaveFile("GamedTime.txt", false);
        return File.Exists(path) ? int.Parse(File.ReadAllText(path)) : 0;
    }

    public static void ReleaseUnusedResource()
    {
        Resources.UnloadUnusedAssets();
        unusedTexNum = 0;
    }

    public static float getWordP(int p)
    {
        return p / 100f;
    }

    public static void addScui()
    {
        if (inSCuiOpenScui)
        {
            inSCuiOpenScui = false;
            scene.dispose();
            scene.build(CUIFromIndex);
            scene.Init();
        }
    }
}
