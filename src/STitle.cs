using System;
using System.Collections.Generic;
using UnityEngine;

//标题界面
public class STitle : SBase
{
    private bool isFirst;

    private DTitle data;
    private UButton[] btns;
    private List<GameObject> fadeList;
    private int m_iWait;
    private int logoStep;       // 0 无logo, 1 渐入, 2 停留, 3 渐出

    public STitle(bool isFirst)
        : base(isFirst)
    {
    }

    public override void build(object o)
    {
        this.isFirst = (bool)o;
    }

    public override void Init()
    {
        data = OVal.data.system.Title;
        if (isFirst && data.showLogo && data.logoImage.strName.Length > 0)
        {
            UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/Background/" + data.logoImage.strName));
            logoStep = 1;
            m_iWait = 40;
            FadeScene(0, 255, m_iWait);
            return;
        }
        ShowTitle();
    }

    private void ShowTitle()
    {
        UCanvas.SetBackground(OBitmap.LoadBitmap("Game/Graphics/Background/" + data.titleImage.strName));
        if (isFirst)
        {
            data.bgm.Play("bgm");
        }

        string[] names = new string[] { "Start", "Load", "CG", "BGM", "System", "Exit" };

        btns = new UButton[Math.Min(names.Length, data.buttons.Length)];
        for (int i = 0; i < btns.Length; i++)
        {
            DButton button = OVal.data.system.Buttons[data.buttons[i].iIndex];
            if (button.IsNull())
                continue;
            btns[i] = new UButton(UCanvas.UIRoot);

            btns[i].SetBtnLocation(data.buttons[i].x, data.buttons[i].y);
            btns[i].SetBtnBG(button.LoadAllImage());
            string type = names[i];
            btns[i].btn.onClick.AddListener(() =>
            {
                buttonClick(type);
            });
        }
        FadeScene(0, 255, 5);
    }

    private void buttonClick(string type)
    {
        OInput.SendValidClickToIOS();
        dispose();
        switch (type)
        {
            case "Start":
                OVal.system.vars = new DGameVariables();
                OVal.system.strGame = new DGameString();
                OVal.system.replay = new DSaveFile.SaveReplay();
                OVal.logic.JumpStory(OVal.data.system.StartStoryId);
                OVal.scene = new SGame();
                break;
            case "Load":
                OVal.scene = new SFile(true, false);
                break;
            case "CG":
                OVal.scene = new SCG(true);
                break;
            case "BGM":
                OVal.scene = new SBGM(true);
                break;
            case "System":
                OVal.scene = new SSystem(true);
                break;
            case "Exit":
                OMain.GetInstance().EndGame();
                break;
        }
    }

    public override void update()
    {
        if (logoStep == 0 || --m_iWait > 0)
            return;

        m_iWait = 40;
        switch (logoStep++)
        {
            case 1:
                break;
            case 2:
                FadeScene(255, 0, m_iWait);
                break;
            default:
                logoStep = 0;
                UCanvas.UIInit();
                ShowTitle();
                break;
        }
    }

    public void FadeScene(int start, int end, int frames)
    {
        fadeList = new List<GameObject>();
        fadeList.Add(UCanvas.sceneBG.gameObject);
        if (btns != null)
        {
            foreach (UButton u in btns)
            {
                if (u != null)
                {
                    fadeList.Add(u.btn.gameObject);
                }
            }
        }
        UCanvas.FadeInit(fadeList, start, end, frames);
    }

    public override void dispose()
    {
        if (btns != null)
        {
            for (int i = 0; i < btns.Length; i++)
            {
                if (btns[i] != null)
                {
                    btns[i].DestroyBtn();
                }
            }
        }
        UCanvas.UIInit();
    }
}
