/*
 * Shows the guide screen. A background chosen by language and screen width fades in over 40
 * frames, and a touch fades it out. The scene then either jumps straight to the start story or
 * opens the title screen. update counts m_iWait down first, so input is ignored while a fade runs,
 * and bFadeIn decides whether the next step waits for a touch or for the end of a fade-out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 指导场景
/// </summary>
public class SGM : SBase
{
	private int m_iWait;
	/// <summary>
	/// Starting at 1 with a maximum of 2, the first touch moves the index to 2, so the fade-out
	/// that follows ends the scene.
	/// </summary>
	private int m_iIndex       			= 1;
	private static int m_iIndexMax		= 2;//指导界面最大张数
	private bool bFadeIn				= true;
	//图片集合
	private List<GameObject> fadeList;

	/// <summary>
	/// 初始化事件显示样式
	/// </summary>
	public override void Init()
	{
		OVal.print (">>> SGM : 指导界面初始化");
		//根据语言初始化界面
		if (LocalLang.curLang == LangType.EN) {
			UCanvas.SetBackground (OBitmap.LoadBitmap ("GameStart" + 3 + "_en.jpg"));
		} else {
			UCanvas.SetBackground (OBitmap.LoadBitmap ("GameStart" + 3 + ".jpg"));
		}

		//根据屏幕大小缩放图片
		if (OVal.GameWidth > 960) {
			// Widths above 960 keep the chosen image and only enlarge the background by a fixed
			// factor.
			UCanvas.sceneBG.gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (1.3333334f, 1.3333334f, 1f);
		} else if (OVal.GameWidth == 800) {	//800*600分辨率测试
			OVal.print ("800*600分辨率测试");
			// The 800 and 540 widths replace the language-based background chosen above.
			UCanvas.SetBackground (OBitmap.LoadBitmap ("GameStart8.jpg"));
		} else if (OVal.GameWidth == 540) {
			UCanvas.SetBackground (OBitmap.LoadBitmap ("GameStart4.png"));
		}

		// The wait equals the fade length, so update accepts no touch until the fade-in has
		// finished.
		m_iWait = 40;
		FadeScene(0, 255, m_iWait);
		bFadeIn = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void update()
	{
		//等待时间计数器
		if(m_iWait > 0)
		{
			m_iWait--;
			return;
		}
		m_iWait = 0;

		if (bFadeIn) {//图片渐入
			//鼠标单击开始游戏
			if (OInput.OnTouchClick () && UCanvas.sceneBG.texture != null) {
				bFadeIn = false;
				m_iWait = 40;
				FadeScene(255, 0, m_iWait);
				//下一张
				if(m_iIndex < m_iIndexMax) {
					m_iIndex++;
				}
				return;
			}
		} else {
			if(m_iIndex >= m_iIndexMax)
			{//显示完了，结束本场景
				// dispose calls UCanvas.UIInit before the next scene is created, so that scene
				// starts on a reset canvas.
				this.dispose ();
				if (OVal.data.system.SkipTitle) {
					//进入游戏画面
					OVal.logic.JumpStory(OVal.data.system.StartStoryId);
					OVal.scene = new SGame();

				} else {
					//进入标题画面
					OVal.scene = new STitle (true);
				}
			} else {
				bFadeIn = true;
				//显示下一张
				//根据语言初始化界面
				if(OVal.GameWidth == 540) {
					UCanvas.SetBackground (OBitmap.LoadBitmap ("GameStart4.png"));
				}else if (LocalLang.curLang == LangType.EN) {
					UCanvas.SetBackground (OBitmap.LoadBitmap ("GameStart" + 3 + "_en.jpg"));
				} else {
					UCanvas.SetBackground (OBitmap.LoadBitmap ("GameStart" + 3 + ".jpg"));
				}
				m_iWait = 40;
				FadeScene(0, 255, m_iWait);
			}
		}

	}

	/// <summary>
	/// Fades only the scene background object from start to end over the given number of frames,
	/// replacing the previous fade list.
	/// </summary>
	public void FadeScene(int start, int end, int frames)
	{
		fadeList = new List<GameObject> ();
		fadeList.Add (UCanvas.sceneBG.gameObject);
		UCanvas.FadeInit (fadeList, start,end,frames);
	}

	/// <summary>
	/// 销毁界面
	/// </summary>
	public override void dispose()
	{
		UCanvas.UIInit();
	}
}
