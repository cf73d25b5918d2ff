/*
 * Shows the in-game menu: six buttons mapped by position to the save, load, replay, auto, system
 * and back actions, faded in on open. Save, Load, Replay, Auto and System dispose the menu at once
 * and switch OVal.scene themselves. Back and the back key start a fade-out with isExit set; update
 * disposes when the fade ends, and isBackToGame then sends play back to SGame.
 */
using System.Collections.Generic;
using UnityEngine;

//菜单界面
public class SMenu : SBase
{

    private DGameMenu data;

    private UButton[] btns;

    private List<GameObject> fadeList;
    private bool isExit;
    private bool isBackToGame; // 是否是返回到游戏中

    public SMenu()
    {
    }

    public override void Init()
    {
        data = OVal.data.system.GameMenu;

        UCanvas.SetBackground(OBitmap.LoadBitmap(PathHelper.GetUIPath(data.backImage.strName)));

        // The order here must match data.buttons: index i in both selects the same action.
        string[] names = new string[] { "Save", "Load", "Replay", "Auto", "System", "Back" };

        btns = new UButton[names.Length];
        for (int i = 0; i < btns.Length; i++)
        {
            DButton button = OVal.data.system.Buttons[data.buttons[i].iIndex];
            // A button with no configured graphic leaves a null slot, which FadeScene and dispose
            // skip.
            if (button.IsNull())
                continue;
            btns[i] = new UButton(UCanvas.UIRoot);

            btns[i].SetBtnLocation(data.buttons[i].x, data.buttons[i].y);
            btns[i].SetBtnBG(button.LoadAllImage());
            // Copied into a per-iteration local so each listener keeps its own action name.
            string type = names[i];
            btns[i].btn.onClick.AddListener(() =>
            {
                buttonClick(type);
            });
        }
        FadeScene(0, 255, false);
        isBackToGame = false;
    }

    private void updateKey()
    {
        if (OInput.BackButton)
        {
            OInput.TouchLDX = 0;

            FadeScene(255, 0, true);
            isBackToGame = true;
        }
    }

    private void buttonClick(string type)
    {
        OInput.SendValidClickToIOS();
        switch (type)
        {
            case "Save":
                dispose();
                OVal.scene = new SFile(false, true);
                break;
            case "Load":
                dispose();
                OVal.scene = new SFile(false, false);
                break;
            case "Replay":
                dispose();
                OVal.scene = new SReplay();
                break;
            case "Auto":
                // Flips auto-run and returns to the game; isBackToGame is still false here, so
                // dispose does not create another SGame.
                dispose();
                OVal.system.autoRun = !OVal.system.autoRun;
                OVal.scene = new SGame();
                break;
            case "System":
                dispose();
                OVal.scene = new SSystem(false);
                break;
            case "Back":
                FadeScene(255, 0, true);
                isBackToGame = true;

                break;
            default:
                break;
        }
    }

    public override void update()
    {
        // Waits for the fade started with isExit true to finish before tearing the menu down.
        if (isExit && !UCanvas.isFade)
        {
            dispose();
            return;
        }
        updateKey();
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
        foreach (UButton u in btns)
        {
            if (u != null)
            {
                fadeList.Add(u.btn.gameObject);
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
        for (int i = 0; i < btns.Length; i++)
        {
            if (btns[i] != null)
            {
                btns[i].DestroyBtn();
            }
        }
        UCanvas.UIInit();

        if (isBackToGame)
        {
            OVal.scene = new SGame();
        }
    }
}
