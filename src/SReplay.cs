/*
 * Shows the story log: the lines stored in OVal.system.replay are laid out one under another in a
 * scrolling viewport with a close button, and the whole view fades in. Closing, by button or back
 * key, starts a fade-out; update then disposes, which clears the text glyphs and resets the layout
 * cursor before going to the SCUI screen noted in OVal.CUIFromIndex or to SGame.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


// 回顾剧情
public class SReplay : SBase
{
    private DReplay data;

    private List<string> str; // 游戏中剧情循坏
    private UButton btnClose;

    private bool isExit;
    private List<GameObject> fadeList;
    private int index;
    private float fontWidth = 1;
    private Vector2 writePoint = Vector2.zero;

    public SReplay()
        : base()
    {
    }

    public override void Init()
    {

        OVal.print(">>> SReplay : 回顾剧情界面初始化");
        data = OVal.data.system.Replay;
        UCanvas.SetBackground(OBitmap.LoadBitmap(PathHelper.GetUIPath(data.backImage.strName)));
        //关闭按钮
        DButton b = OVal.data.system.Buttons[data.closeButton.iIndex];

        btnClose = new UButton(UCanvas.UIRoot);

        btnClose.SetBtnLocation(data.closeButton.x, data.closeButton.y);
        btnClose.SetBtnBG(b.LoadAllImage());
        btnClose.btn.onClick.AddListener(() =>
        {
            CloseBtnClick();
        });

        //视口初始化
        UCanvas.SetViewport(data.viewport.x, data.viewport.y, data.viewport.width, data.viewport.height);
        str = OVal.system.replay.replay;
        
        for(int i=0;i<str.Count;i++)
        {
            // SetReplayFont writes one line starting at writePoint and advances index and
            // writePoint by reference; the y step and x reset below start the next line at the
            // left edge.
            UFont.SetReplayFont(str[i], OVal.data.system.FontUiColor,ref index,ref  writePoint);
            writePoint.y -=UFont.fontHeight;
            writePoint.x = 0;
        }
        // writePoint.y only decreases, so its negation is the total text height; e.g. 30 lines
        // with fontHeight 20 give 600.
        float writeHeight = -writePoint.y;
        UCanvas.SetViewContentHeight(writeHeight);
        // When the text is taller than the viewport the overflow goes to SetViewStart, e.g. 900 in
        // a 600 viewport passes 300; shorter text leaves the start unchanged.
        if(writeHeight>data.viewport.height)
        {
            UCanvas.SetViewStart(writeHeight-data.viewport.height);
        }

        FadeScene(0, 255, false);
    }
    public UButton BtnClose
    {
        get { return btnClose; }
        set { btnClose = value; }
    }

    /// <summary>
    /// 将 游戏中 的剧情文本 进行 调整。
    /// 1：将换行符“\\n” 替换为 “\n”，
    /// 2：将所有的以“\”开头的自定义标识进行删除。
    /// </summary>
    /// <returns>The text.</returns>
    private List<string> makeText()
    {
        List<string> strList = OVal.system.replay.replay;
        if (strList.Count <= 0)
        {
            return new List<string>();
        }
        //添加换行符“\n”
        List<string> returnStr = new List<string>();

        for (int j = 0; j < strList.Count; j++)
        {
            StringBuilder sb = new StringBuilder(strList[j]);
            int lineMoji = 0;

            // Characters per row from the viewport width; fontWidth is 1, so a 400 wide viewport
            // gives 400.
            lineMoji = (int)(data.viewport.width / fontWidth);
            for (int i = 0; i < sb.Length; i++)
            {
                if (i % lineMoji == 0)
                {
                    // Inserts a two-character backslash n marker at each index that is a multiple
                    // of lineMoji; the builder grows while looping, so inserted markers count
                    // toward later positions.
                    sb.Insert(i, "\\n");
                }
            }

            string fullText = sb.ToString();
            sb = null;
            string[] uiMessageList = Regex.Split(fullText, @"\\n", RegexOptions.IgnoreCase);
            for (int i = 0; i < uiMessageList.Length; i++)
            {
                // A split piece that is empty right after another empty piece is dropped, keeping
                // at most one blank row in a run.
                if (uiMessageList[i].Length == 0 && i > 0 && uiMessageList[i - 1].Length == 0)
                {
                    continue;
                }
                returnStr.Add(uiMessageList[i]);
            }
        }

        return returnStr;
    }

    /// <summary>
    /// 对话播放文本解析
    /// </summary>
    /// <param name="text">Text.</param>
    public static void textAnalysis(ref string text)
    {
        // Each backslash n pair becomes the text CMessage.CharToAscii(200) returns. The V, X, T,
        // W, C and S codes with bracketed numbers and the backslash codes for |, . and > are
        // removed. Backslash = becomes a literal backslash followed by n, because .NET replacement
        // strings treat backslash as plain text.
        text = Regex.Replace(text, @"\\n", CMessage.CharToAscii(200));
        text = Regex.Replace(text, @"\\[Vv]\[[0-9]+]", string.Empty);
        text = Regex.Replace(text, @"\\[Xx]\[[0-9]+]", string.Empty);
        text = Regex.Replace(text, @"\\[Tt]\[[0-9]+]", string.Empty);
        text = Regex.Replace(text, @"\\[Ww]\[(?<1>([0-9]+))]", string.Empty);
        text = Regex.Replace(text, @"\\[Cc]\[(?<1>([0-9]+,[0-9]+,[0-9]+))]", string.Empty);
        text = Regex.Replace(text, @"\\[Ss]\[(?<1>([0-9]+))]", string.Empty);
        text = Regex.Replace(text, @"\\\|", string.Empty);
        text = Regex.Replace(text, @"\\\.", string.Empty);
        text = Regex.Replace(text, @"\\\>", string.Empty);
        text = Regex.Replace(text, @"\\\=", @"\n");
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
    /// 键盘监听：当前界面返回游戏界面
    /// </summary>
    private bool updateKey()
    {
        if (OInput.BackButton)
        {
            OInput.TouchLDX = 0;

            CloseBtnClick();
            return true;
        }
        return false;
    }

    public void CloseBtnClick()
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
        // Children of viewContent are the laid-out text pieces, so the log fades together with the
        // background and close button.
        for (int i = 0; i < UCanvas.viewContent.transform.childCount; i++)
        {
            fadeList.Add(UCanvas.viewContent.transform.GetChild(i).gameObject);
        }
        fadeList.Add(btnClose.btn.gameObject);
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
        UFont.ClearReplayFont();
        writePoint = Vector2.zero;
        index = 0;
        UCanvas.UIInit();

        // When OVal.isEnd is set no next scene is chosen here.
        if (!OVal.isEnd)
        {
            if (OVal.CUIFromIndex != -1)
            {
                OVal.scene = new SCUI(OVal.CUIFromIndex);
            }
            else
            {
                OVal.scene = new SGame();
            }
            OVal.ReleaseUnusedResource();
        }
    }
}
