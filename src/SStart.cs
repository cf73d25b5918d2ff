using UnityEngine;
using UnityEngine.SceneManagement;

public class SStart : SBase
{

    public SStart()
        : base()
    {
    }

    public override void Init()
    {
        // Canvas and logic objects are created only when absent, so calling Init again keeps the
        // existing instances and their state.
        if (OVal.canvas == null)
        {
            OVal.print(">>> SStart : 初始化1. 创建CMain");
            OVal.canvas = new CMain();
        }

        if (OVal.logic == null)
        {
            OVal.print(">>> SStart : 初始化2. 创建IMain");
            OVal.logic = new IMain();
        }

        if (OVal.isFirst)
        {
            CreateMarginSprite();
        }

        OVal.writeGamedTime();

        OVal.system.other.LoadData();
    }


    /// <summary>
    /// 使用预先创建好的单色图，通过适配适性拉伸，制作出左右遮罩。
    /// </summary>
    public void CreateMarginSprite()
    {
        // Rounds the screen width scaled to a height of 9; for 1920x1080, 1920*9/1080 = 16.0, plus
        // 0.5 truncates to 16, so a 16:9 screen returns here.
        int width = (int)(OVal.ScreenWidth * 9f / OVal.ScreenHeight + 0.5f);
        if (width == 16)
        {
            return; //16:9的屏幕跳过
        }
        // Checks again from the height side; for 2340x1080, 1080*16/2340 ≈ 7.38 rounds to 7, not
        // 9, so it continues.
        width = (int)(OVal.ScreenHeight * 16f / OVal.ScreenWidth + 0.5f);
        if (width == 9)
        {
            return;
        }

        float maxwidth = OVal.ScreenWidth;
        float maxheight = OVal.marginTB * OVal.ratioRoom;
        maxwidth *= 2;
        maxheight *= 2;
    }

    public override void update()
    {

        // The first matching branch wins, so a count of 3 or less goes to SGM even when SkipTitle
        // is set.
        if (OVal.checkGamedTime() <= 3)
        {
            OVal.scene = new SGM();
        }
        else if (OVal.data.system.SkipTitle)
        {
            // The story position is set before SGame is created.
            OVal.logic.JumpStory(OVal.data.system.StartStoryId);
            OVal.scene = new SGame();
        }
        else
        {
            OVal.print(">>> SStart : 在update函数中尝试创建STitle标题界面");
            OVal.scene = new STitle(true);
        }
    }

    public override void dispose()
    {
    }

}
