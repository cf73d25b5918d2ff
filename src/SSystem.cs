/*
 * Runs the settings screen, opened either from the title or from play as isTitle says. Init builds
 * an optional title button, screen-mode and auto-run buttons, a close button and up to three
 * volume sliders from OVal.data.system.Setting, then fades them in. Slider moves apply the volume
 * to OAudio, OVal.system and PlayerPrefs at once, and LoadVolume reads those PlayerPrefs back.
 * Close, title and the back key start a fade-out; update disposes once it ends, and dispose picks
 * the next scene from isBackTitle, isTitle, OVal.isEnd and OVal.CUIFromIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// System : 系统设置界面  : 
/// </summary>
public class SSystem : SBase
{

    // 是否是在标题界面中
    private bool isTitle;
    private DSetting data;

    private UButton btnClose; // 关闭
    private UButton btnTitle; //返回标题

    //全屏/窗口
    private UButton[] ckbtns_Screen;

    //auto
    private UButton[] ckbtns_Auto;


    private List<USlider> sliders;

    private List<GameObject> fadeList;
    private bool isExit;
    /// <summary>
    /// Set only by the title button; dispose then goes to the title flow instead of the screen that
    /// opened settings.
    /// </summary>
    private bool isBackTitle; // 是否是返回到标题界面

    public SSystem(bool isTitle)
        : base(isTitle)
    {
    }

    public override void build(object o)
    {
        // Casts the build argument to bool; Init and dispose read isTitle, and a non-bool argument
        // throws at this cast.
        this.isTitle = (bool)o;
    }

    public override void Init()
    {
        // Created before any SetBtn call, because SetBtn records buttons only when this list
        // exists.
        btns = new List<UButton>();

        data = OVal.data.system.Setting;
        if (isTitle)
        {
            // Opened from the title, the title picture becomes a temporary background; the
            // settings background is then set only when its name is non-empty.
            UCanvas.SetTempBackground(OBitmap.LoadBitmap("Game/Graphics/Background/" + OVal.data.system.Title.titleImage.strName));
        }
        if (data.BackImage.strName.Length > 0)
        {
            string path = PathHelper.GetUIPath(data.BackImage.strName);
            UCanvas.SetBackground(OBitmap.LoadBitmap(path));
        }
        //返回标题按钮
        if (data.ShowTitle)
        {
            btnTitle = SetBtn(data.TitleButton, "cmdTitle");
        }

        //全屏模式按钮
        if (data.ShowFull)
        {
            // Element 0 is the full-screen button and element 1 the window button; ButtonClick
            // relies on this order, and either entry is null when its graphic fails to load.
            ckbtns_Screen = new UButton[] { SetCheckBtn(data.FullButton, "cmdFull", true),
                SetCheckBtn(data.WinButton, "cmdWin", false) };
        }

        // The initial check marks follow OVal.system.autoRun: element 0 is auto on, element 1 auto
        // off.
        if (data.ShowAuto)
        {
            //autoOn按钮
            ckbtns_Auto = new UButton[] { SetCheckBtn(data.AutoOn, "cmdAutoOn", OVal.system.autoRun) ,  
                SetCheckBtn(data.AutoOFF, "cmdAutoOff", !OVal.system.autoRun)};
        }
        // 关闭按钮
        btnClose = SetBtn(data.CloseButton, "cmdClose");

        //滚动条
        if (data.ShowBGM || data.ShowSE || data.ShowVoice)
        {
            // Both textures are shared by every slider: index 0 is the bar background and index 1
            // the moving part, in the order SetSlider passes them.
            Texture2D[] barpics = new Texture2D[2]{
				OBitmap.LoadBitmap(PathHelper.GetUIPath(data.BarNone.strName)),
                OBitmap.LoadBitmap(PathHelper.GetUIPath(data.BarMove.strName)) 
			};

            // The list exists only when at least one slider is shown; FadeScene and dispose check
            // the same three flags before iterating it.
            sliders = new List<USlider>();
            if (data.ShowBGM)
            {
                // Each slider starts at the stored volume with a maximum of 100.
                sliders.Add(SetSlider(barpics, data.BGMX, data.BGMY, OVal.system.BgmV, 100, "cmdBGM"));
            }

            if (data.ShowSE)
            {
                sliders.Add(SetSlider(barpics, data.SEX, data.SEY, OVal.system.SeV, 100, "cmdSE"));
            }

            if (data.ShowVoice)
            {
                sliders.Add(SetSlider(barpics, data.VoiceX, data.VoiceY, OVal.system.VoiceV, 100, "cmdVoice"));
            }
        }

        FadeScene(0, 255, false);

    }

    private List<UButton> btns;

    public List<UButton> GetSystemButtons()
    {
        return btns;
    }


    /// <summary>
    /// 设置按钮
    /// </summary>
    /// <param name="button">Button.</param>
    /// <param name="cmdType">Cmd type.</param>
    public UButton SetBtn(DButtonIndex button, string cmdType)
    {
        DButton b = OVal.data.system.Buttons[button.iIndex];
        Texture2D[] txs = b.LoadAllImage();
        // When a button's first image fails to load, no button is created and null is returned, so
        // callers have to allow null results.
        if (txs[0] == null)
            return null;
        else
        {
            UButton btn = new UButton(UCanvas.UIRoot);

            btn.SetBtnBG(txs);
            btn.SetBtnLocation(button.x, button.y);
            if (this.btns == null)
            {
                UnityEngine.Debug.Log("null");
            }
            else
            {
                this.btns.Add(btn);
            }

            btn.btn.onClick.AddListener(() =>
            {
                ButtonClick(cmdType);
            });

            return btn;
        }
    }

    /// <summary>
    /// 设置 选中按钮
    /// </summary>
    /// <param name="button">Button.</param>
    /// <param name="cmdType">Cmd type.</param>
    public UButton SetCheckBtn(DButtonIndex button, string cmdType, bool selected)
    {
        DButton b = OVal.data.system.Buttons[button.iIndex];
        Texture2D[] txs = b.LoadAllImage();
        if (txs[0] == null)
            return null;
        else
        {
            UButton btn = new UButton(UCanvas.UIRoot);
            btn.SetBtnBG(txs);
            btn.SetBtnLocation(button.x, button.y);
            // Check buttons are not added to btns; the screen tracks them through the two arrays.
            btn.SetChecked(selected);
            btn.btn.onClick.AddListener(() =>
            {
                ButtonClick(cmdType);
            });
            return btn;
        }
    }

    /// <summary>
    /// 设置滚动条
    /// </summary>
    /// <returns>The slider.</returns>
    /// <param name="txs">Txs.</param>
    /// <param name="left">Left.</param>
    /// <param name="top">Top.</param>
    /// <param name="value">Value.</param>
    /// <param name="maxValue">Max value.</param>
    /// <param name="type">Type.</param>
    public USlider SetSlider(Texture2D[] txs, int left, int top, float value, float maxValue, string type)
    {
        USlider slider = new USlider(UCanvas.UIRoot);
        slider.SetSliderPic(txs[0], txs[1]);
        slider.SetLocation(left, top);
        slider.SetValue(value, maxValue);
        // Every value change reaches SliderMove with the slider's command name, so volume updates
        // while dragging.
        slider.slider.onValueChanged.AddListener((float v) =>
        {
            SliderMove(type, v);
        });
        return slider;
    }

    // 设置按钮事件
    public void SliderMove(string type, float value)
    {
        switch (type)
        {
            case "cmdBGM":
                // Values are truncated to int, e.g. 57.8 becomes 57; the BGM slider also drives
                // the BGS volume, and each setting is saved under its PlayerPrefs key.
                OAudio.SetBgmVolumeGame((int)value);
                OAudio.SetBgsVolumeGame((int)value);
                OVal.system.BgmV = (int)value;
                PlayerPrefs.SetInt("BgmV", (int)value);
                break;
            case "cmdSE":
                OAudio.SetSeVolumeGame((int)value);
                OVal.system.SeV = (int)value;
                PlayerPrefs.SetInt("SeV", (int)value);
                break;
            case "cmdVoice":
                OAudio.SetVoiceVolumeGame((int)value);
                OVal.system.VoiceV = (int)value;
                PlayerPrefs.SetInt("VoiceV", (int)value);
                break;

            default: break;
        }
    }
    public static void LoadVolume()
    {
        // A key that was never written reads as 100, so volumes default to the slider maximum.
        OVal.system.BgmV = PlayerPrefs.GetInt("BgmV", 100);
        OVal.system.SeV = PlayerPrefs.GetInt("SeV", 100);
        OVal.system.VoiceV = PlayerPrefs.GetInt("VoiceV", 100);
    }

    public void ButtonClick(string type)
    {
        switch (type)
        {
            case "cmdClose": // 关闭按钮s
                backScene();
                break;

            case "cmdTitle":
                isBackTitle = true;
                backScene();
                break;

            case "cmdFull":
                // The screen-mode buttons only swap their check marks here; the auto buttons also
                // set OVal.system.autoRun.
                ckbtns_Screen[0].SetChecked(true);
                ckbtns_Screen[1].SetChecked(false);
                break;

            case "cmdWin":
                ckbtns_Screen[0].SetChecked(false);
                ckbtns_Screen[1].SetChecked(true);
                break;

            case "cmdAutoOn":
                OVal.system.autoRun = true;
                ckbtns_Auto[0].SetChecked(true);
                ckbtns_Auto[1].SetChecked(false);
                break;

            case "cmdAutoOff":
                OVal.system.autoRun = false;
                ckbtns_Auto[0].SetChecked(false);
                ckbtns_Auto[1].SetChecked(true);
                break;
            default: break;
        }
    }


    public override void update()
    {
        if (isExit && !UCanvas.isFade)
        {
            dispose();
            return;
        }
        updateKey();

    }

    /// <summary>
    /// 检测返回按钮，并返回到游戏界面
    /// </summary>
    public void updateKey()
    {
        if (OInput.BackButton)
        {
            OInput.TouchLDX = 0;

            backScene();
        }
    }

    private void backScene()
    {
        FadeScene(255, 0, true);
    }

    /// <summary>
    /// 界面渐变事件
    /// </summary>
    /// <param name="start">起始点</param>
    /// <param name="end">终点</param>
    public void FadeScene(int start, int end, bool isExit)
    {
        fadeList = new List<GameObject>();
        fadeList.Add(UCanvas.sceneBG.gameObject);

        fadeList.Add(btnClose.btn.gameObject);
        if (btnTitle != null)
        {
            fadeList.Add(btnTitle.btn.gameObject);
        }


        // The array and each element are checked, since a section may be hidden and a button may
        // have failed to load.
        if (ckbtns_Screen != null && ckbtns_Screen[0] != null)
        {
            fadeList.Add(ckbtns_Screen[0].btn.gameObject);
        }
        if (ckbtns_Screen != null && ckbtns_Screen[1] != null)
        {
            fadeList.Add(ckbtns_Screen[1].btn.gameObject);
        }

        if (ckbtns_Auto != null && ckbtns_Auto[0] != null)
        {
            fadeList.Add(ckbtns_Auto[0].btn.gameObject);
        }
        if (ckbtns_Auto != null && ckbtns_Auto[1] != null)
        {
            fadeList.Add(ckbtns_Auto[1].btn.gameObject);
        }

        if (data.ShowBGM || data.ShowSE || data.ShowVoice) {
            foreach (var item in sliders)
            {
               fadeList.Add(item.slider.gameObject);
            }
        }

        UCanvas.FadeInit(fadeList, start, end, 5);
        this.isExit = isExit;
    }

    /**
	 * 清空界面元素
	 *
	 */
    public override void dispose()
    {
        btnClose.DestroyBtn();
        if (btnTitle != null)
        {
            btnTitle.DestroyBtn();
        }

        if (ckbtns_Screen != null && ckbtns_Screen[0] != null)
        {
            ckbtns_Screen[0].DestroyBtn();
        }
        if (ckbtns_Screen != null && ckbtns_Screen[1] != null)
        {
            ckbtns_Screen[1].DestroyBtn();
        }
        if (ckbtns_Auto != null && ckbtns_Auto[0] != null)
        {
            ckbtns_Auto[0].DestroyBtn();
        }
        if (ckbtns_Auto != null && ckbtns_Auto[1] != null)
        {
            ckbtns_Auto[1].DestroyBtn();
        }
        if (data.ShowBGM || data.ShowSE || data.ShowVoice)
        {
            foreach (var item in sliders)
            {
                item.DestroySlider();
            }
        }

        UCanvas.UIInit();
        // Returning to the title clears OVal.canvas unless settings was opened from the title,
        // then goes to SStart when SkipTitle is set and to STitle otherwise.
        if (isBackTitle)
        {
            if (!this.isTitle)
            {
                OVal.canvas.Clear();
            }
            if (OVal.data.system.SkipTitle)
                OVal.scene = new SStart();
            else
                OVal.scene = new STitle(false);
        }
        else
        {
            // Otherwise, unless OVal.isEnd is set, settings returns to its opener: the title, the
            // SCUI screen recorded in OVal.CUIFromIndex, or SGame.
            if (!OVal.isEnd)
            {
                if (isTitle)
                {
                    OVal.scene = new STitle(false);
                }
                else if (OVal.CUIFromIndex != -1)
                {
                    OVal.scene = new SCUI(OVal.CUIFromIndex);
                }
                else
                {
                    OVal.scene = new SGame();
                }
            }
        }
    }
}
