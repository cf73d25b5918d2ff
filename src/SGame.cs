/*
 * Runs the main game screen. Init makes this the current scene and restores UI that other scenes
 * hide: choice buttons, the menu, the optional original and language menus, and the floating
 * buttons. Each frame, update refreshes the floating buttons, then the script logic, then drawing,
 * and releases unused textures once enough have built up.
 */
using UnityEngine;

/// <summary>
/// 游戏场景
/// </summary>
public class SGame : SBase {

	/// <summary>
	/// Once OVal.unusedTexNum reaches 20 or more, update calls OVal.ReleaseUnusedResource.
	/// </summary>
	private const int m_texMaxNum = 20;
	/// <summary>
	/// 构造函数
	/// </summary>
	public SGame () : base (null)
	{}

	/// <summary>
	/// 初始化事件显示样式
	/// </summary>
	public override void Init()
	{
		OVal.isMall = false;
		
		//标记为游戏界面
		OVal.scene = this;


		//bug_720_修正onlick时候图片立马变了的问题
		OVal.CUIFromIndex = -1;
		OVal.isTouch = Input.GetMouseButtonUp(0);

		OVal.bIsNeedPicPause = false;


		//回游戏中需要重新显示菜单
		for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
		{
			if (OVal.canvas.TextChoice.listUBtn[i] != null)
			{
				OVal.canvas.TextChoice.listUBtn[i].SetDisplay (true);
			}
		}

		//显示自动恢复设置框
		if (OVal.canvas.message.isShowMessageBox)
		{
			OVal.canvas.message.MsgboxFadeIn ();
		}
		// The pending flag is cleared whether or not a fade-in was started, so the message box
		// fades in only on the first Init after it is set.
		OVal.canvas.message.isShowMessageBox = false;

		//显示菜单按钮
		OVal.canvas.menu.SetDisplay(true);

		//恢复原作者的简繁菜单
		if (!OVal.isNormalGame)
		{
			if (OVal.haveOrgMenu == 1)
			{
				OVal.canvas.orgMenu.SetDisplay(true);
			}

			if (OVal.haveJianFanMenu == 1)
			{
				// The language button appears only when the previous language is neither CN nor
				// EN.
				if (LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
				{
					OVal.canvas.langButton.SetDisplay (true);
				}
			}
		}

		//刷新悬浮菜单
		if (OVal.DataVersion >= 104)
		{
			// Floating buttons are restored to their recorded visibility rather than forced on.
			OVal.canvas.sFloatButton.SetDisplay (OVal.canvas.sFloatButton.isVisible);
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void update()
	{
		//更新浮动按钮
		if (OVal.DataVersion >= 104)
		{
			OVal.canvas.sFloatButton.update ();
		}

		// The canvas is drawn only while a logic object exists; the floating-button refresh above
		// runs regardless.
		if (OVal.logic != null)
		{
			//解析脚本等更新操作
			OVal.logic.Update();

			//画面的描绘更新
			if (OVal.canvas != null)
			{
				OVal.canvas.Update();
			}
		}

		
		//如果大于等于20，则执行清理操作
		if (OVal.unusedTexNum >= m_texMaxNum)
		{
			//释放资源
			OVal.ReleaseUnusedResource ();
		}
	}

	/// <summary>
	/// 销毁界面
	/// </summary>
	public override void dispose()
	{
	}

    public static void PostURL(int op)
    {
    }
}
