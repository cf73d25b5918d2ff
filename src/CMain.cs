using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using Assets.A.Module.Cloud;


public class CMain
{
    public ULayerImage[] GamePicParent;
    public URawImage[] GamePicture;
    public CMessage message;
    public CButtonChoice ButtonChoice;
    public CTextChoice TextChoice;
    public CChat chat;
    private System.Random m_randomCreator;
    private URawImage flicker;
    public UButton menu, orgMenu, langButton;
    public SFloatButton sFloatButton;

    // 震动属性
    private int ShakePower;    // 强度
    private int ShakeSpeed;        // 速度
    private int ShakeDuration; // 持续时间
    private int ShakeDirection;    // 扰动方向
    private int Shake;			// 扰动

    private int FlashDuration;		// 闪烁持续时间

    public CWeather weather;

    public List<URawImage> rImgs = new List<URawImage>();

    public CMain()
    {
        this.m_randomCreator = new System.Random();

        this.flicker = new URawImage(UCanvas.Flickers);
        this.flicker.Name = "Flicker";
        this.flicker.SetRImgPic(null);
        this.flicker.SetSize(OVal.GameWidth, OVal.GameHeight);
        this.flicker.SetRImgLocation(0, 0);
        this.flicker.Opacity = 0;
        this.flicker.Visible = false;

        this.GamePicParent = new ULayerImage[OVal.iGamePicNum];
        for (int i = 0; i < GamePicParent.Length; i++)
        {
            this.GamePicParent[i] = new ULayerImage(UCanvas.ImgLayer);
            this.GamePicParent[i].Name = "游戏图层[" + i + "]";
            this.GamePicParent[i].SetRImgLocation(0, 0);
            this.GamePicParent[i].Visible = false;
        }

        this.GamePicture = new URawImage[OVal.iGamePicNum];
        for (int i = 0; i < this.GamePicture.Length; i++)
        {
            this.GamePicture[i] = this.GamePicParent[i].rImg;
            this.GamePicture[i].Name = "游戏图层[" + i + "]";
            this.GamePicture[i].SetRImgLocation(0, 0);
            this.GamePicture[i].Visible = false;
        }

        OVal.print(">>> CMain : 1. 创建CMessage");
        message = new CMessage();
        OVal.print(">>> CMain :2. 创建CButtonChoice");
        ButtonChoice = new CButtonChoice();
        OVal.print(">>> CMain : 3. 创建CTextChoice");
        TextChoice = new CTextChoice();
        OVal.print(">>> CChat : 4. 创建CChat");
        chat = new CChat();
        if (OVal.DataVersion >= 104)
        {
            sFloatButton = new SFloatButton();
        }

        float currentScale = GetCurrentScale();

        this.menu = new UButton(UCanvas.UIRoot);
        Texture2D menuButton;
        Texture2D menuButton2;
        if (LocalLang.curLang == LangType.EN)
        {
            menuButton = OBitmap.LoadBitmap("menu_en.png");
            menuButton2 = OBitmap.LoadBitmap("menu2_en.png");
        }
        else
        {
            menuButton = OBitmap.LoadBitmap("menu.png");
            menuButton2 = OBitmap.LoadBitmap("menu2.png");
        }
        this.menu.isCheckClick = false;
        this.menu.SetBtnBG(new Texture2D[] { menuButton, menuButton2 });
        this.menu.SetBtnScale(currentScale, currentScale);
        this.menu.SetBtnLocation(OVal.GameWidth - menuButton.width - 20, 20);
        this.menu.btn.onClick.AddListener(delegate { MenuClick(menu); });
        this.menu.SetDisplay(false);

        if (!OVal.isNormalGame)
        {
            if (OVal.haveOrgMenu == 1)
            {
                this.orgMenu = new UButton(UCanvas.UIRoot);
                Texture2D menuButtonNormal;
                Texture2D menuButtonSelect;
                if (LocalLang.curLang == LangType.EN)
                {
                    menuButtonNormal = OBitmap.LoadBitmap("org_menu_noselect.png");
                    menuButtonSelect = OBitmap.LoadBitmap("org_menu.png");
                }
                else
                {
                    menuButtonNormal = OBitmap.LoadBitmap("org_menu_icon_normal.png");
                    menuButtonSelect = OBitmap.LoadBitmap("org_menu_icon_select.png");
                }
                this.orgMenu.isCheckClick = false;
                this.orgMenu.SetBtnBG(new Texture2D[] { menuButtonNormal, menuButtonSelect });
                this.orgMenu.SetBtnScale(currentScale, currentScale);
                this.orgMenu.SetBtnLocation(OVal.GameWidth - menuButton.width - 20, 40 + menuButtonNormal.height);
                this.orgMenu.btn.onClick.AddListener(delegate { orgClick = OrgMenuClick(orgMenu); });
                this.orgMenu.SetDisplay(false);
            }

            if (OVal.haveJianFanMenu == 1)
            {
                this.langButton = new UButton(UCanvas.UIRoot);
                Texture2D cntwButton = null;
                Texture2D cntwButton2 = null;
                if (LocalLang.preLang == LangType.TW)
                {
                    cntwButton = OBitmap.LoadBitmap("btntw.png");
                    cntwButton2 = OBitmap.LoadBitmap("btntw2.png");
                }
                else
                {
                    cntwButton = OBitmap.LoadBitmap("btncn.png");
                    cntwButton2 = OBitmap.LoadBitmap("btncn2.png");
                }
                this.langButton.isCheckClick = false;
                this.langButton.SetBtnBG(new Texture2D[] { cntwButton, cntwButton2 });
                this.langButton.SetBtnScale(currentScale, currentScale);
                if (OVal.haveOrgMenu == 1)
                {
                    this.langButton.SetBtnLocation(OVal.GameWidth - menuButton.width - 20, 60 + cntwButton.height * 2);
                }
                else
                {
                    this.langButton.SetBtnLocation(OVal.GameWidth - menuButton.width - 20, 40 + cntwButton.height);
                }
                this.langButton.btn.onClick.AddListener(delegate { LangButtonClick(langButton); });
                this.langButton.SetDisplay(false);
            }
        }
        ShakeInit();
        FlashInit();
        WeatherInit();
    }

    private static float GetCurrentScale()
    {
        float priScale = 1;
        if (Screen.width * 3 == Screen.height * 4 || OVal.GameWidth >= 960)
        {
            priScale = OVal.GameWidth / 960.0f;
        }
        else if (OVal.GameWidth == 540)
        {
            priScale = 1;
        }
        else
        {
            priScale = OVal.GameHeight / 540.0f;
        }
        return priScale;
    }

    bool orgClick;
    // 更新
    public void Update()
    {
        TouchHelper.GetInstance().SetIsTouchMove();
        if (orgClick || OVal.isTouch)
        {
            orgClick = false;
            OVal.isTouch = false;
            return;
        }
        else
        {
            if (OVal.isOrgClick)
            {
                this.ButtonChoice.Update();
                this.TextChoice.Update();
                this.chat.Update();
                this.message.update();
                UpdateShake();
                UpdateFlash();
            }
        }
    }

    // 释放所有资源
    public void Dispose()
    {
        for (int i = 0; i < this.GamePicture.Length; i++)
        {
            this.GamePicture[i].DestroyRImg();
            this.GamePicture[i] = null;
        }

        this.GamePicture = null;
        this.flicker.DestroyRImg();
        this.flicker = null;
        this.message.Dispose();
        this.message = null;
        this.TextChoice.Dispose();
        this.TextChoice = null;
        this.ButtonChoice.Dispose();
        this.ButtonChoice = null;
        this.weather.Stop();
        this.weather = null;

        this.menu.DestroyBtn();
        if (orgMenu != null)
        {
            orgMenu.DestroyBtn();
        }
        if (langButton != null)
        {
            langButton.DestroyBtn();
        }
        Resources.UnloadUnusedAssets();
    }

    // 清空
    public void Clear()
    {
        UCanvas.ImgLayer.transform.localPosition = Vector3.zero;
        for (int i = 0; i < GamePicture.Length; i++)
        {
            if (GamePicture[i] == null)
            {
                continue;
            }

            GamePicture[i].Visible = false;
            GamePicParent[i].Visible = false;
            GamePicParent[i].SetRImgPic(null);
            GamePicParent[i].StopAnimation();
        }

        if (OVal.scene is SFile)
        {
            ((SFile)(OVal.scene)).Clear();
        }

        ShakeInit();
        FlashInit();
        weather.Stop();
        TextChoice.Dispose();
        ButtonChoice.Dispose();
        TextChoice = new CTextChoice();
        ButtonChoice = new CButtonChoice();

        flicker.Opacity = 0;
        flicker.Visible = false;

        message.AllVisible(false);  //右下角消息框清空
        message.MsgboxClear();

        this.menu.SetDisplay(false);
        if (!OVal.isNormalGame)
        {
            if (OVal.haveOrgMenu == 1)
            {
                this.orgMenu.SetDisplay(false);
            }
            if (OVal.haveJianFanMenu == 1 && LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
            {
                this.langButton.SetDisplay(false);
            }
        }
        if (OVal.DataVersion >= 104)
        {
            OVal.canvas.sFloatButton.isVisible = false;
            OVal.canvas.sFloatButton.SetDisplay(false);
        }
        this.chat.Clear();
        Resources.UnloadUnusedAssets();
    }

    // 淡出所有图层	
    public void FadeOut()
    {
        for (int i = 0; i < GamePicture.Length; i++)
        {
            if (GamePicParent[i] != null && GamePicParent[i].Visible && GamePicParent[i].Opacity > 0)
            {
                if (OVal.GameFPS <= 30)
                {
                    GamePicParent[i].FadeAnimation(0, OVal.GameFPS / 2);
                }
                else
                {
                    GamePicParent[i].FadeAnimation(0, 15);
                }
                if (!OVal.UpdatePicList.Contains(GamePicParent[i]))
                {
                    OVal.UpdatePicList.Add(GamePicParent[i]);
                }
            }
        }

        // 隐藏选择
        TextChoice.CloseChoice();
        ButtonChoice.CloseChoice();

        // 隐藏对话框
        message.AllMsgFadeOut();
    }

    public void WeatherInit()
    {
        weather = new CWeather();
    }

    public void StartWeather(int type)
    {
        weather.Start(type);
    }

    public void FlashInit()
    {
        FlashDuration = 0;
    }

    public void StartFlash(OColor color, int time)
    {
        flicker.SetColor(color);
        flicker.Opacity = 255;
        flicker.Visible = true;
        FlashDuration = time;
    }

    private void UpdateFlash()
    {
        if (FlashDuration >= 1)
        {
            Int32 f = this.FlashDuration;
            this.flicker.Opacity = this.flicker.Opacity * (f - 1) / f;
            this.FlashDuration--;
        }
        else
        {
            this.flicker.SetDisplay(false);
        }
    }

    // 震动初始化
    public void ShakeInit()
    {
        ShakePower = 0;
        ShakeSpeed = 0;
        ShakeDuration = 0;
        ShakeDirection = 1;
        Shake = 0;
    }

    public void StartShake(int power, int speed, int duration)
    {
        ShakeDirection = 1;
        ShakePower = power;
        ShakeSpeed = speed;
        ShakeDuration = duration;
        if (duration > 2)
        {//只有大于3才记录shack状态,避免快速通道时造成的影响 
            OVal.isShakeRunning = true;
        }

    }

    public void UpdateShake()
    {
        if (OInput.OnTouchLong || OVal.system.quickRun)
        {
            if (ShakeDuration > 0)
                ShakeDuration--;
            ShakeInit();
            return;
        }
        else
        {
            if (ShakeDuration >= 1 || (Shake != 0 && ShakeDuration != 0 || ShakeDuration == -1))
            {
                int delta = (int)(ShakePower * ShakeSpeed * ShakeDirection / 5f);
                if (delta == 0 && Shake == 0)
                {
                    delta = 1;
                }

                if (ShakeDuration != -1 && ShakeDuration <= 1 && Shake * (Shake + delta) < 0)
                {   // 在尾声里把shake的底部位置调整到中间，初衷是为了震动后能准确地将画面恢复到原点
                    Shake = 0;
                }
                else
                {
                    Shake += delta;
                }

                if (Shake > ShakePower * 2)
                    ShakeDirection--;
                if (Shake < -ShakePower * 2)
                    ShakeDirection++;
                if (ShakeDuration >= 1)
                {
                    ShakeDuration--;
                }

                int x = m_randomCreator.Next(10);
                int y = m_randomCreator.Next(10);
                int numx = x % 2 == 0 ? Shake * 50 : Shake * (-50);
                int numy = y % 2 == 0 ? Shake * 50 : Shake * (-50);
                UCanvas.ImgLayer.transform.localPosition = new Vector3(OVal.getWordP(numx), OVal.getWordP(numy), 0);
            }
            else
            {
                UCanvas.ImgLayer.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }


    // 保存数据
    public void SaveData(List<byte> list)
    {
        if (OVal.DataVersion >= 104)
        {
            SaveFloatButton(list);
        }

        SaveWeather(list);
        SavePic(list);
        SaveMusic(list);
        SaveMsg(list);
    }

    public void SaveData(DCanvas dCanvas, DMusic dMusic)
    {
        SavePic(dCanvas);
        SaveMusic(dMusic);
        SaveMsg(dCanvas);
    }

    /// <summary>
    /// 保存浮动按钮
    /// </summary>
    /// <param name="list"></param>
    private void SaveFloatButton(List<byte> list)
    {
        OWriteData.writeInt(list, OVal.canvas.sFloatButton.isVisible ? 1 : 0, -1);
    }

    /// <summary>
    /// 保存天气
    /// </summary>
    /// <param name="list"></param>
    private void SaveWeather(List<byte> list)
    {
        OWriteData.writeInt(list, this.weather.currentType, -1);
    }

    // 保存消息块
    public void SaveMsg(List<byte> list)
    {
        if (!this.message.isShowMessageBox)
        {
            OWriteData.writeInt(list, 0, -1);
        }
        else
        {
            OWriteData.writeInt(list, 1, -1);
            OWriteData.writeInt(list, this.message.Args.Length, -1);
            for (int i = 0; i < this.message.Args.Length; i++)
            {
                OWriteData.writeString(list, this.message.Args[i], -1);
            }
        }
    }

    // 保存消息块
    public void SaveMsg(DCanvas dCanvas)
    {
        return;
    }

    // 保存音乐
    public void SaveMusic(List<byte> list)
    {
        OWriteData.writeString(list, OVal.system.BgmP, -1);
        OWriteData.writeInt(list, OAudio.BgmV, -1);
        OWriteData.writeString(list, OVal.system.BgsP, -1);
        OWriteData.writeInt(list, OVal.system.BgsV, -1);
    }

    // 保存音乐
    public void SaveMusic(DMusic dMusic)
    {
        OAudio.SaveMusic(dMusic);
    }

    // 保存图片
    public void SavePic(List<byte> list)
    {
        for (int i = 0; i < GamePicture.Length; i++)
        {
            URawImage rimg = GamePicture[i];
            ULayerImage rimgLayer = GamePicParent[i];
            string path = rimg.path == null ? string.Empty : rimg.path;
            OWriteData.writeString(list, path, -1);
            OWriteData.writeInt(list, (int)rimgLayer.X, -1);
            OWriteData.writeInt(list, -(int)rimgLayer.Y, -1);
            OWriteData.writeInt(list, (int)rimgLayer.Opacity, -1);
            OWriteData.writeInt(list, rimgLayer.Visible ? 1 : 0, -1);
            OWriteData.writeInt(list, (int)(rimgLayer.ZoomX * 100), -1);
            OWriteData.writeInt(list, (int)(rimgLayer.ZoomY * 100), -1);
            OWriteData.writeInt(list, rimgLayer.Mirror ? 1 : 0, -1);
        }
    }

    // 保存图片
    public void SavePic(DCanvas dCanvas)
    {
        List<string> layersList = new List<string>();
        dCanvas.LayerMirrorInfo = new Dictionary<string, string>();
        for (int i = 0; i < GamePicture.Length; i++)
        {
            URawImage rimg = GamePicture[i];
            ULayerImage rimgLayer = GamePicParent[i];
            string path = rimg.path == null ? string.Empty : rimg.path;
            String layer = string.Empty;
            int v = rimgLayer.Visible ? 1 : 0;
            layer = path.ToLower() + "|" + (int)rimgLayer.X + "|" + -(int)rimgLayer.Y + "|" + (int)rimgLayer.Opacity + "|" + v + "|" + (int)(rimgLayer.ZoomX * 100) + "|" + (int)(rimgLayer.ZoomY * 100);
            layersList.AddRange(layer.Split('|'));
            if (rimgLayer.Mirror)
            {
                dCanvas.LayerMirrorInfo.Add(i + "", "true");
            }
        }
        dCanvas.Layers = new string[layersList.Count];
        for (int i = 0; i < layersList.Count; i++)
        {
            dCanvas.Layers[i] = layersList[i];
        }
    }



    // 读取数据
    public void LoadData(OReadData read, bool isOld)
    {
        Clear();

        // CG模式不冲洗图片信息
        if (!isOld)
        {
            if (OVal.DataVersion >= 104 && !OVal.isCompatibleOldAndroid)
            {
                LoadFloatButton(read);
            }
            if (!OVal.isCompatibleOldAndroid)
            {
                LoadWeather(read);
            }
        }

        LoadPic(read);
        LoadMusic(read);
        LoadMsg(read);
    }

    public void LoadData(DCanvas dCanvas, DMusic dMusic)
    {
        Clear();
        LoadPic(dCanvas);
        LoadWeather(dCanvas.WeatherType);
        LoadMusic(dMusic);
        LoadMsg();
        LoadChatData(dCanvas.chatInfo);

    }

    public void LoadFloatButton(OReadData read)
    {
        int temp = read.ReadInt();
        bool showFloatButton = (temp == 1);
        if (temp > 1)
        {
            return;
        }
        OVal.canvas.sFloatButton.isVisible = showFloatButton;
        OVal.canvas.sFloatButton.SetDisplay(showFloatButton);
    }

    private bool LoadWeather(OReadData read)
    {
        int weatherType = read.ReadInt();
        if (weatherType > 0 && weatherType < 4 || weatherType == -1)
        {
            weather.Start(weatherType);
            return true;
        }
        else
        {
            return false;
        }
    }

    private void LoadWeather(int weatherType)
    {
        if (weatherType > 0 && weatherType < 4 || weatherType == -1)
        {
            weather.Start(weatherType);
        }
        else
        {
            return;
        }
    }

    public void LoadChatData(string chat)
    {
        OVal.canvas.chat.LoadSaveData(chat);//log存储
    }

    // 读取消息块
    public void LoadMsg(OReadData read)
    {
        bool show = (read.ReadInt() == 0) ? false : true;
        if (show)
        {
            string[] Args = new string[read.ReadInt()];
            for (int i = 0; i < Args.Length; i++)
            {
                Args[i] = read.ReadString();
            }
            if (OVal.bTextVisible)
            {
                OVal.print(">>> CMain : Text Visible");
                this.message.ShowTalk(Args, false);
            }
        }
    }

    // 读取消息块
    public void LoadMsg()
    {
        return;
    }

    // 读取音乐
    public void LoadMusic(OReadData read)
    {
        OVal.system.BgmP = read.ReadString();
        OAudio.BgmV = read.ReadInt();
        OAudio.StartBGM(OVal.system.BgmP, OAudio.BgmV);
        OAudio.StartBGS(read.ReadString(), read.ReadInt());
    }

    // 读取音乐
    public void LoadMusic(DMusic dMusic)
    {
        OAudio.ReadMusic(dMusic);
    }

    // 读取图片
    public void LoadPic(OReadData read)
    {
        try
        {
            for (int i = 0; i < GamePicture.Length; i++)
            {
                try
                {
                    URawImage rimg = GamePicture[i];
                    ULayerImage rimgLayer = GamePicParent[i];
                    string path = read.ReadString();
                    rimg.Dispose();
                    if (path == string.Empty)
                    {
                        rimg.SetRImgPic(OBitmap.LoadBitmapFromResource("GameStart0.png"));
                    }
                    else
                    {
                        rimg.SetRImgPic(OBitmap.LoadBitmap("Game/" + path));
                    }
                    rimg.path = path;
                    int x = read.ReadInt();
                    int y = read.ReadInt();
                    rimg.Opacity = read.ReadInt();
                    rimg.Visible = (read.ReadInt() == 0) ? false : true;
                    rimgLayer.Visible = rimg.Visible;
                    if (OVal.isCompatibleOldAndroid && path != string.Empty)
                    {
                        rimg.Visible = true;
                        rimgLayer.Visible = rimg.Visible;
                    }
                    rimgLayer.Factor = OVal.texRatio;
                    rimgLayer.ZoomX = read.ReadInt() * 1.0f / 100;
                    rimgLayer.ZoomY = read.ReadInt() * 1.0f / 100;
                    if (!OVal.isCompatibleOldAndroid)
                    {
                        bool mirror = read.ReadInt() == 1 ? true : false;
                        rimgLayer.Mirror = mirror;
                    }
                    rimgLayer.SetRImgLocation(x, y);
                }
                catch (Exception)
                {
                    break;
                }
            }
        }
        catch (Exception e)
        {
            OVal.print(e.Message);
        }
    }

    // 读取图片
    public void LoadPic(DCanvas dCanvas)
    {
        string[] layers = dCanvas.Layers;
        for (int i = 0; i < GamePicture.Length; i++)
        {
            URawImage rimg = GamePicture[i];
            ULayerImage rimgLayer = GamePicParent[i];
            string path = layers[i * 7];
            Texture2D gameBitmap;
            if (path == string.Empty)
            {
                gameBitmap = OBitmap.LoadBitmapFromResource("GameStart0.png");
            }
            else
            {
                gameBitmap = OBitmap.LoadBitmap("Game/" + path);
            }
            if (gameBitmap == null)
            {
                rimg.Visible = false;
                rimgLayer.Visible = false;
            }
            else
            {
                rimg.Dispose();
                rimg.SetRImgPic(gameBitmap);
                rimg.path = path;
                int x = (int)(Convert.ToDouble(layers[i * 7 + 1]));
                int y = (int)(Convert.ToDouble(layers[i * 7 + 2]));
                rimgLayer.Opacity = float.Parse(layers[i * 7 + 3]) * 1;
                rimg.Visible = (Convert.ToInt32(layers[i * 7 + 4]) == 0) ? false : true;
                rimgLayer.Visible = rimg.Visible;
                rimgLayer.Factor = OVal.texRatio;
                rimgLayer.ZoomX = 1;
                rimgLayer.ZoomY = 1;
                rimgLayer.ZoomX = float.Parse(layers[i * 7 + 5]) * 1.0f / 100;
                rimgLayer.ZoomY = float.Parse(layers[i * 7 + 6]) * 1.0f / 100;
                if (dCanvas.LayerMirrorInfo.ContainsKey(i + ""))
                {
                    rimgLayer.Mirror = true;
                }
                rimgLayer.SetRImgLocation(x, y);
            }
        }
    }

    public void MenuClick(UButton ubtn)
    {
        OInput.SendValidClickToIOS();
        if (OVal.DataVersion >= 104)
        {
            OVal.canvas.sFloatButton.SetDisplay(false);
        }
        OVal.bIsNeedPicPause = true;
        for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
        {// 如果有正在显示的文本选框，关闭
            if (OVal.canvas.TextChoice.listUBtn[i] != null)
            {
                OVal.canvas.TextChoice.listUBtn[i].SetDisplay(false);
            }
        }
        if (OVal.data.system.MenuIndex != 10001)
        {
            if (OVal.scene is SCUI)
            {	// SCUI返回SCUI
                OVal.scene.dispose();
                OVal.scene.build(OVal.data.system.MenuIndex);
                OVal.scene.Init();
            }
            else
            {
                if (!OVal.inSCui)
                {	// 执行外部文件不能SCUi调用SCui方式跳转菜单
                    OVal.scene = new SCUI(OVal.data.system.MenuIndex);
                }
                else
                {
                    OVal.CUIFromIndex = OVal.data.system.MenuIndex;
                    OVal.inSCuiOpenScui = true;
                }
                OVal.logic.isCui = true;
            }
        }
        else
        {
            OVal.canvas.menu.SetDisplay(false);
            if (!OVal.isNormalGame)
            {
                if (OVal.haveOrgMenu == 1)
                {
                    OVal.canvas.orgMenu.SetDisplay(false);
                }
                if (OVal.haveJianFanMenu == 1 && LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
                {
                    OVal.canvas.langButton.SetDisplay(false);
                }
            }
            OVal.scene = new SMenu();
        }
    }

    public bool LangButtonClick(UButton ubtn)
    {
        OInput.SendValidClickToIOS();
        if (LocalLang.preLang == LangType.TW)
        {
            LocalLang.preLang = LangType.CN;
        }
        else
        {
            LocalLang.preLang = LangType.TW;
        }
        if (!OVal.isNormalGame && TextChoice != null)
        {
            TextChoice.ReFresh();
            if (message != null)
            {
                message.ReFresh();
            }
        }
        return true;
    }
    [DllImport("__Internal", EntryPoint = "callOrgMenu")]
    public static extern void callOrgMenu(string type);
    public bool OrgMenuClick(UButton ubtn)
    {
        OVal.print("OrgMenuClick");
        if (OVal.system.autoRun)
        {
            OVal.isOrgClick = false;
        }
        if (OVal.GameWidth == 540)
        {
            OMain.GetInstance().UnityToAndroidShareTip("0");
        }
        else
        {
            OMain.GetInstance().UnityToAndroidShareTip("1");
        }
        return true;
    }

    public void SfbtUneffectClick()
    {
        if (OVal.scene is SGame)
        {
            if (ButtonChoice != null)
            {
                if (ButtonChoice.listUBtn != null)
                {
                    for (int i = 0; i < ButtonChoice.listUBtn.Count; i++)
                    {
                        UButtonFont uButtonFont = ButtonChoice.listUBtn[i];
                        if (uButtonFont.isInRange())
                        {
                            uButtonFont.btn.Select();
                            OInput.SendValidClickToIOS();
                            ButtonChoice.iChoiceIndex = i;
                            ButtonChoice.CloseChoice();
                            break;
                        }
                    }
                }
            }
            if (TextChoice != null)
            {
                if (TextChoice.listUBtn != null)
                {
                    for (int i = 0; i < TextChoice.listUBtn.Count; i++)
                    {
                        UButtonFont uButtonFont = TextChoice.listUBtn[i];
                        if (uButtonFont.isInRange())
                        {
                            uButtonFont.btn.Select();
                            OInput.SendValidClickToIOS();
                            TextChoice.iChoiceIndex = i;
                            TextChoice.CloseChoice();
                            break;
                        }
                    }
                }
            }
        }
    }
}
