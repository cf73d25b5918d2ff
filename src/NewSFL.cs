/*
 * Builds and drives a loading screen under Canvas/UIRoot with a background, a progress bar that
 * widens with UFont's read progress, an image cycled through three frames and a randomly chosen
 * tip image. SBase's constructor calls Init, so all four images exist once the object is built.
 * The owner then calls update each frame and polls Finish until UFont.BitmapFontReady has been
 * seen, then calls dispose to hide and destroy the images. Assets, placement and scaling branch on
 * OVal.iosToUnityGameWidth.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal class NewSFL : SBase
{
	// new 加载动画-左向右加载-完整版本

	/// <summary>
	/// 加载界面的动态图片
	/// </summary>
	private URawImage loadingTx;

	/// <summary>
	/// 加载界面的背景图片
	/// </summary>
	private URawImage loadingBack;

	/// <summary>
	/// 加载界面的滚动条图片
	/// </summary>
	private URawImage loadingScroll;

	/// <summary>
	/// 加载界面的等待图片
	/// </summary>
	private URawImage loadingTips;

	/// <summary>
	/// 滚动条的初始位置
	/// </summary>
	private float startLength;

	/// <summary>
	/// Set by update once UFont reports bitmap fonts ready, and never set back to false after Init.
	/// </summary>
	private bool isFinish;

	/// <summary>
	/// Current frame of the animated image, cycled 1, 2, 3 by RotatePic, and part of asset names
	/// such as r1(1).png.
	/// </summary>
	private int nowPicture = 1;

	public override void Init()
	{
		isFinish = false;

		// 获取Canves， UIRoot
		GameObject uiRoot = GameObject.Find("Canvas/UIRoot");
		Vector3 pos = uiRoot.transform.position;

		// 背景
		loadingBack = new URawImage(uiRoot);
		// Scale factor from a 540-pixel reference height, applied only at width 1280; for example,
		// a height of 720 gives 720 / 540 ≈ 1.33.
		float scale = OVal.iosToUnityGameHeight / 540.0f;
		 
		if (OVal.iosToUnityGameWidth == 540)
		{
			loadingBack.SetRImgPic(OBitmap.LoadBitmap("back_pro_back1.png"));
		}
		else // 960 1280
		{
			loadingBack.SetRImgPic(OBitmap.LoadBitmap("back_pro_back.png"));
			if (OVal.iosToUnityGameWidth == 1280)
			{
				loadingBack.rImg.transform.localScale = new Vector3(scale, scale, 1.0f);
			}
		}
		loadingBack.SetRImgLocation(0, 0);
		loadingBack.SetDisplay(true);
		
		// 滚动条
		loadingScroll = new URawImage(uiRoot);
		if (OVal.iosToUnityGameWidth == 540)
		{
			loadingScroll.SetRImgPic(OBitmap.LoadBitmap("scorllbar_pro1.png"));
		}
		else
		{
			loadingScroll.SetRImgPic(OBitmap.LoadBitmap("scorllbar_pro.png"));
			if (OVal.iosToUnityGameWidth == 1280)
			{
				loadingScroll.rImg.transform.localScale = new Vector3(scale, scale, 1.0f);
			}
		}

		// The bar's offsets come from the background's size, so the background picture must be set
		// first; for example, at width 960 a background 960 wide gives x = 422 - 20 = 402.
		if (OVal.iosToUnityGameWidth == 960)
		{
			loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.44) - 20, Convert.ToInt32(loadingBack.Height * 0.49));
		}
		else if (OVal.iosToUnityGameWidth == 1280)
		{
			loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.57) + 10, Convert.ToInt32(loadingBack.Height * 0.88) - 120);
		}
		else if (OVal.iosToUnityGameWidth == 540)
		{
			loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.42) - 20, Convert.ToInt32(loadingBack.Height * 0.001));
		}
		else
		{
			loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.35) + 50 + 20, Convert.ToInt32(loadingBack.Height * 0.55) - 30);
		}
		loadingScroll.SetDisplay(true);

		// 滚动条初始长度
		startLength = loadingScroll.Width;
		// Keeps the full width in startLength as the 100% reference, then shrinks the bar to 6% so
		// it starts nearly empty.
		loadingScroll.SetSize(startLength * 0.06f, loadingScroll.Height);

		// 动态心图片
		loadingTx = new URawImage(uiRoot);
		if (LocalLang.curLang == LangType.EN)
		{
			loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1)_en.png"));
		}
		else
		{
			loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1).png"));
		}

		if (OVal.iosToUnityGameWidth == 540)
		{
			loadingTx.SetRImgLocation(Convert.ToInt32(-loadingBack.Width / 2.7), Convert.ToInt32(loadingBack.Height / 4.7));
		}
		else
		{
			loadingTx.SetRImgLocation(0, 0);
			if (OVal.iosToUnityGameWidth == 1280)
			{
				loadingTx.rImg.transform.localScale = new Vector3(scale, scale, 1.0f);
			}
		}
		loadingTx.SetDisplay(true);

		// 随机提示语
		loadingTips = new URawImage(uiRoot);
		if (OVal.iosToUnityGameWidth == 540)
		{
			loadingTips.SetRImgPic(OBitmap.LoadBitmap("TIP_shu.png"));
			loadingTips.SetRImgLocation(0, 0);
		}
		else
		{
			System.Random r = new System.Random();
			if (LocalLang.curLang == LangType.EN)
			{
				// Random.Next's upper bound is exclusive, so one of tips_1 to tips_5 is picked.
				loadingTips.SetRImgPic(OBitmap.LoadBitmap("tips_" + r.Next(1, 6) + "_en.png"));
			}
			else
			{
				loadingTips.SetRImgPic(OBitmap.LoadBitmap("tips_" + r.Next(1, 6) + ".png"));
			}
			if (OVal.iosToUnityGameWidth == 1280)
			{
				loadingTips.rImg.transform.localScale = new Vector3(scale, scale, 1.0f);
			}
		}
		loadingTips.SetRImgLocation(0, 0);
		loadingTips.SetDisplay(true);
	}

	public override void update()
	{
		// Only progress strictly between 0.1 and 1 resizes the bar, and outside that range it
		// keeps its last width; for example, a full width of 400 at progress 0.5 gives 200.
		float process = UFont.GetReadProcessCount();
		if (process > 0.1f && process < 1)
		{
			loadingScroll.SetSize(startLength * process, loadingScroll.Height);
		}


		// Advances the animated image by one frame on every update call.
		RotatePic();
		
		
		if (UFont.BitmapFontReady)
		{
			isFinish = true;
		}
	}

	public void RotatePic()
	{
		// Frames cycle 1 → 2 → 3 → 1, and any value other than 1 or 2 resets to 1.
		if (nowPicture == 1)
		{
			nowPicture++;
		}
		else if (nowPicture == 2)
		{
			nowPicture++;
		}
		else
		{
			nowPicture = 1;
		}
		
		if (loadingTx.rImg.texture != null)
		{
			loadingTx.rImg.texture = null;
		}
		if (LocalLang.curLang == LangType.EN)
		{
			loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1)_en.png"));
		}
		else
		{
			loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1).png"));
		}
	}

	public bool Finish()
	{
		return isFinish;
	}

	public override void dispose()
	{
		loadingTx.SetDisplay(false);
		loadingTx.DestroyRImg();

		loadingBack.SetDisplay(false);
		loadingBack.DestroyRImg();

		loadingScroll.SetDisplay(false);
		loadingScroll.DestroyRImg();

		loadingTips.SetDisplay(false);
		loadingTips.DestroyRImg();
	}
}
