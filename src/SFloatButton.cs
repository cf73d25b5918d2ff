/*
 * Builds and runs groups of floating on-screen controls from OVal.data.floatButtonDatas. Init
 * creates one ControlFather per data entry: an empty UI node under UCanvas.UIRoot that holds
 * image, text and variable buttons plus read-only sliders, all hidden at first. Each frame, update
 * advances any script started by a click, then calls updateControl. updateControl compares each
 * control's current source value with the copy cached in its tag dictionary and rebuilds only what
 * changed. A click on a button of group i runs that group's eventList through a new IMain, and
 * SetDisplay shows or hides all groups together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 悬浮按钮场景
/// </summary>
public class SFloatButton : SBase
{
	/// <summary>
	/// Init resets this to false, and SGame.Init passes it to SetDisplay when the game screen is
	/// restored.
	/// </summary>
	public bool isVisible;
	
	/// <summary>
	/// Parallel to OVal.data.floatButtonDatas: entry i is built from data entry i, and cmdButton
	/// uses that same index to choose which eventList to run.
	/// </summary>
	public ControlFather[] controlFathers;                  //数组存储悬浮按钮

	public override void build (object o)
	{
		base.build (o);
	}

	/// <summary>
	/// 初始化事件显示样式
	/// </summary>
	public override void Init()
	{
		//存储btn
		btnsTex = new List<UButtonFont>();

		// Init must run before update, SetDisplay or dispose, because those iterate controlFathers
		// and btnsTex, which are only allocated here.
		isVisible = false; //是否显示
		
		/* 控件实例化 */
		controlFathers = new ControlFather[OVal.data.floatButtonDatas.Length];
		for (int i = 0; i < OVal.data.floatButtonDatas.Length; i++)
		{
			//读取父亲节点
			loadControlsFather(OVal.data.floatButtonDatas[i], i);
		}
	}

	/// <summary>
	/// Script interpreter started by the latest valid click; update keeps stepping it until
	/// IsFinish reports true, and a newer click replaces it.
	/// </summary>
	private IMain buttonInter;

	//存储小按钮
	private List<UButtonFont> btnsTex;

	/// <summary>
	/// One floating group: an empty parent node placed at the data's x,y, with its buttons and
	/// sliders kept in separate lists so updateControl can refresh each kind in its own way.
	/// </summary>
	public class ControlFather
	{
		public List<UButtonFont> btns;
		public List<USlider> sliders;

		public int x;
		public int y;

		public IMain buttonInter;	//button解析器
		public UEmpty father;

		public ControlFather (DFloatButtonData c, int index)
		{
			x = c.x;
			y = c.y;

			// Every child control is created with father.empty as its parent, so moving or hiding
			// this node moves or hides the whole group.
			father = new UEmpty (UCanvas.UIRoot);
			father.SetName ("FloatController" + index.ToString ());
			father.SetLocation (x, y);

			btns = new List<UButtonFont> ();
			sliders = new List<USlider> ();
		}

		/// <summary>
		/// 设置整体控制器的显示
		/// </summary>
		public void SetDisplay (bool b)
		{
			father.SetDisplay (b);
		}

		/// <summary>
		/// Empties the lists and destroys the parent node; image buttons are also destroyed
		/// separately through btnsTex in the scene's dispose.
		/// </summary>
		public void Dispose ()
		{
			btns.Clear ();
			btns = null;

			sliders.Clear ();
			sliders = null;

			father.DestroyEmpty ();
		}
	}

	/// <summary>
	/// 创建父亲控制器
	/// </summary>
	private void loadControlsFather (DFloatButtonData c, int index)
	{
		// The slot is filled before the loop because loadControls receives the group itself and
		// appends its new controls to the group's lists.
		controlFathers[index] = new ControlFather (c, index);

		for (int i = 0; i < c.elementList.Count; i++)
		{
			loadControls (controlFathers[index], c.elementList[i], index);
		}

		controlFathers[index].SetDisplay (false);
	}

	/// <summary>
	/// 创建子控制器
	/// </summary>
	private void loadControls (ControlFather cFather, DFloatButtonElementData c, int index)
	{
		UButtonFont btn;

		int[] point;
		
		//类型分类
		switch (c.type)
		{
		//图片
		case 0:
			// Image button: the picture path comes from a game string when isUserString is set,
			// otherwise from c.image.
			btn = new UButtonFont (cFather.father.empty);

			//设置背景
			string fbg = c.isUserString ? OVal.system.strGame.GetString (c.indexOfStr) : c.image;
			string bgtex = PathHelper.GetOtherPath (fbg);

			// An empty source leaves the button without a background, but the resolved path is
			// still cached below.
			if (!string.IsNullOrEmpty (fbg)) //图片为空则略过
			{
				Texture2D ftex = OBitmap.LoadBitmap (bgtex);

				btn.SetBG (new Texture2D[] { ftex });
			}

			btn.SetDisplay (true);
			point = GetControlPoint (c);
			btn.SetLocation (point[0], point[1]);

			//tag为事件对象
			btn.tag = new Dictionary<string, object> ();
			btn.tag.Add ("tag", c);
			// The resolved path is cached under "text" so updateControl can detect a new image
			// with a plain string comparison.
			btn.tag.Add ("text", bgtex);

			//添加按钮回调
			btn.btn.onClick.AddListener (()=>cmdButton (btn, index));

			cFather.btns.Add (btn);
			// Only image buttons are added to btnsTex, so the fallback hit search in cmdButton and
			// the destroy loop in dispose cover just this kind.
			btnsTex.Add (btn);

			break;
		//文本
		case 1:
			btn = new UButtonFont (cFather.father.empty);

			//颜色
			OColor fc = c.fontColor;
			//字符串为语言文本
			var t = CMessage.TextAnalysis (OVal.system.strGame.GetString (c.stringIndex));
			// The displayed text is the TextAnalysis result, while the cache below keeps the raw
			// game string, because updateControl compares raw strings before it parses again.
			btn.SetText (t, fc);
			btn.SetSizeFitText ();

			btn.SetDisplay (true);
			point = GetControlPoint (c);
			btn.SetLocation (point[0], point[1]);

			//tag为事件对象
			btn.tag = new Dictionary<string, object> ();
			btn.tag.Add ("tag", c);
			btn.tag.Add ("text", OVal.system.strGame.GetString (c.stringIndex));

			//添加按钮回调
			btn.btn.onClick.AddListener (()=>cmdButton (btn, index));

			cFather.btns.Add (btn);

			break;
		// 变量
		case 2:
			btn = new UButtonFont (cFather.father.empty);

			btn.SetText (OVal.system.vars.GetVar (c.varIndex).ToString (), c.fontColor);
			btn.SetSizeFitText ();

			btn.SetDisplay (true);
			point = GetControlPoint (c);
			btn.SetLocation (point[0], point[1]);

			//tag为事件对象
			btn.tag = new Dictionary<string, object> ();
			btn.tag.Add ("tag", c);
			// Cached as an int, not as the displayed string; updateControl casts it back to int,
			// so both places must agree on the type.
			btn.tag.Add ("text", OVal.system.vars.GetVar (c.varIndex));

			//添加按钮回调
			btn.btn.onClick.AddListener (()=>cmdButton (btn, index));

			cFather.btns.Add (btn);

			break;
		// 进度条
		case 3:
			Texture2D[] texs = new Texture2D[] {
				OBitmap.LoadBitmap (PathHelper.GetOtherPath (c.image)),
				OBitmap.LoadBitmap (PathHelper.GetOtherPath (c.image1))
			};

			point = GetControlPoint (c);
			USlider slider = new USlider (cFather.father.empty);

			slider.SetLocation (point[0], point[1]);
			slider.SetSliderPic (texs[0], texs[1]);

			// The value comes from the variable at c.varIndex, and the second argument reads the
			// variable whose index is stored in c.stringIndex.
			slider.SetValue (OVal.system.vars.GetVar (c.varIndex), OVal.system.vars.GetVar (c.stringIndex), 0f);

			slider.SetEnable (false);	//不允许滑动

			//tag为图片
			slider.tag = new Dictionary<string, object> ();
			slider.tag.Add ("tag", c);
			// Only image1's path is cached; when it changes, updateControl reloads both textures.
			// "text1" holds the last variable value.
			slider.tag.Add ("text", PathHelper.GetOtherPath (c.image1));
			slider.tag.Add ("text1", OVal.system.vars.GetVar (c.varIndex));
			cFather.sliders.Add (slider);

			break;

		default:
			break;
		}
	}

	/// <summary>
	/// 更新控件
	/// </summary>
	public void updateControl ()
	{
		// Runs every frame from update. Each button or slider is redrawn only when its source
		// differs from the value cached in its tag, and positions are reapplied unconditionally.
		for (int i = 0; i < controlFathers.Length; i++)
		{
			for (int j = 0; j < controlFathers[i].btns.Count; j++)
			{
				//刷新按钮
				UButtonFont btn = controlFathers[i].btns[j];
				DFloatButtonElementData c = (DFloatButtonElementData)btn.tag["tag"];

				if (c.type == 0)
				{
					//判断图片变化
					string fbg = c.isUserString ? OVal.system.strGame.GetString (c.indexOfStr) : c.image;
					fbg = PathHelper.GetOtherPath (fbg);

					string lastBg = (string)btn.tag["text"];

					// Example: if the game string behind indexOfStr changes from "a.png" to
					// "b.png", the resolved paths differ and the texture is reloaded once; after
					// that the cache matches again.
					if (fbg != lastBg)
					{
						btn.SetBG (new Texture2D[] { OBitmap.LoadBitmap (fbg) });
						btn.tag["text"] = fbg;
					}
				}
				else if (c.type == 1)
				{
					//判断文字变化
					string ftx = OVal.system.strGame.GetString (c.stringIndex);
					string lastText = (string)btn.tag["text"];

					// For text buttons, the comparison is made on the raw string, so a change
					// triggers both re-parsing and resizing to fit.
					if (ftx != lastText)
					{
						var t = CMessage.TextAnalysis (ftx);
						btn.SetText (t, c.fontColor);
						btn.SetSizeFitText ();

						btn.tag["text"] = ftx;
					}
				}
				else if (c.type == 2)
				{
					//判断文字变化
					int fVar = OVal.system.vars.GetVar (c.varIndex);
					int lastVar = (int)btn.tag["text"];

					if (fVar != lastVar)
					{
						btn.SetText (fVar.ToString (), c.fontColor);
						btn.SetSizeFitText ();

						btn.tag["text"] = fVar;
					}
				}

				//设置坐标
				int[] point = GetControlPoint (c);
				btn.SetLocation (point[0], point[1]);
			}

			//刷新进度条
			for (int j = 0; j < controlFathers[i].sliders.Count; j++)
			{
				USlider slider = controlFathers[i].sliders[j];
				DFloatButtonElementData c = (DFloatButtonElementData)slider.tag["tag"];

				//数值
				int fvar = OVal.system.vars.GetVar (c.varIndex);

				//之前的数值
				int lastVar = (int)slider.tag["text1"];

				//第二张图片
				string fpic = PathHelper.GetOtherPath (c.image1);

				//之前的图片
				string spic = (string)slider.tag["text"];

				// For a slider, the second argument is re-read only when the first variable
				// changes; a change to the variable at stringIndex alone is not picked up.
				if (fvar != lastVar)
				{
					slider.SetValue (fvar, OVal.system.vars.GetVar (c.stringIndex), 0f);
					slider.tag["text1"] = fvar;
				}

				//判断是否需要更新图片
				if (fpic != spic)
				{
					// The first texture is reloaded from c.image together with the changed second
					// one.
					Texture2D bg = OBitmap.LoadBitmap (PathHelper.GetOtherPath (c.image));

					slider.SetSliderPic (bg, OBitmap.LoadBitmap (fpic));
					slider.tag["text"] = fpic;
				}

				//设置坐标
				int[] point = GetControlPoint (c);
				slider.SetLocation (point[0], point[1]);
			}
		}
	}

	/// <summary>
	/// 设置悬浮窗的整体隐藏与显示
	/// </summary>
	public void SetDisplay (bool b)
	{
		// Shows or hides every group at once; individual controls keep the visibility they were
		// given.
		for (int i = 0; i < controlFathers.Length; i++)
		{
			controlFathers[i].SetDisplay (b);
		}
	}

	/// <summary>
	/// 读取控件坐标
	/// </summary>
	public int[] GetControlPoint (DFloatButtonElementData c)
	{
		// Returns a new {x, y} array from the element data; the coordinates are applied relative
		// to the group's parent node.
		int[] point = new int[2];

		point[0] = c.x;
		point[1] = c.y;

		return point;
	}

	/// <summary>
	/// Group Dispose destroys the parent nodes, then the cached image buttons are destroyed and
	/// btnsTex is dropped, so Init must run again before the scene is reused.
	/// </summary>
	public override void dispose ()
	{
		//销毁控件
		for (int i = 0; i < controlFathers.Length; i++)
		{
			controlFathers[i].Dispose ();
		}

		//销毁空间
		foreach (var item in btnsTex)
		{
			item.DestroyBtn ();
		}

		btnsTex.Clear ();
		btnsTex = null;
	}

	//更新角色
	public override void update ()
	{
		// The script started by a click is stepped before the controls are refreshed, so variables
		// it changes show up in the same frame.
		if (buttonInter != null && !buttonInter.IsFinish ())
		{
			buttonInter.Update ();
		}

		//更新控件
		updateControl ();
	}

	/// <summary>
	/// 处理按钮回调结果
	/// </summary>
	public void cmdButton (UButtonFont fBtn, int i)
	{
		// i is the group index captured when the button was created, so it selects
		// OVal.data.floatButtonDatas[i].eventList.
		OVal.isTouch = true;
		//如果点击有效
		if (fBtn.IsClickEffective ())
		{
			OInput.SendValidClickToIOS ();

			buttonInter = new IMain ();
			buttonInter.JumpStory (OVal.data.floatButtonDatas[i].eventList);
			buttonInter.Update ();
		}
		//否则在下面的区域寻找是否有可以点击的按钮
		else
		{
			// When the clicked button does not accept the click, image buttons created earlier are
			// checked from nearest to first. Example: if fBtn is btnsTex[3], indexes 2, 1 and 0
			// are tried in turn. A text or variable button is not in btnsTex, so index is -1 and
			// the loop does not run.
			int index = btnsTex.FindIndex (j => j == fBtn);

			for (int j = index - 1; j >= 0; j--)
			{
				if (btnsTex[j].isInRange ())
				{
					if (btnsTex[j].IsClickEffective ())
					{
						OInput.SendValidClickToIOS ();

						buttonInter = new IMain ();
						// The owning group of the found button is located by searching each
						// group's btns list, and that group's eventList is run.
						buttonInter.JumpStory (OVal.data.floatButtonDatas[Array.FindIndex (controlFathers, f => f.btns.Contains (btnsTex[j]))].eventList);
						buttonInter.Update ();
						break;
					}
				}
			}

			// Called after the fallback search whether or not a lower button handled the click.
			OVal.canvas.SfbtUneffectClick ();
		}
	}
}
