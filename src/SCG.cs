/*
 * Shows a CG gallery: a scrollable grid with one thumbnail button per configured CG, where
 * clicking an unlocked one shows the full image until a later touch or the back button hides it.
 * Thumbnails load from the System folder with an _S suffix, and full images load from Background.
 * Init builds everything and fades it in; closing outside the title fades out, and update calls
 * dispose once the fade ends.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


public class SCG : SBase
{
	
	private  bool IsTitle ;
	private bool IsShow;
	private int wait;
	private bool isExit;
	private DCG data;
	private DButton[] button;
	private Texture2D[] bmps;
	private UButtonPic[] btns;
	private UButton btnClose;
	private List<GameObject> fadeList;
	private URawImage showCG;
	private UText messageCG;
	private int currentIndex = -1;
	
	public SCG(bool isTitle) : base(isTitle) 
	{
		
	}
	
	public override void build(object o)
	{
		IsTitle = (bool) o;
	}
	
	public override void Init()
	{
		
		data = OVal.data.system.CG;
		
		if(IsTitle)
		{
			UCanvas.SetBackground(OBitmap.LoadBitmap ("Game/Graphics/Background/" +	OVal.data.system.Title.titleImage.strName));
		}
		
		if(data.backimage.strName.Length > 0)
		{
			Texture2D backImage = OBitmap.LoadBitmap(PathHelper.GetUIPath(data.backimage.strName));
			UCanvas.SetBackground(backImage);
		}
		
		UCanvas.SetViewport(data.viewport.x, data.viewport.y, data.viewport.width, data.viewport.height);
		
		
		for(int i = 0 ; i < OVal.system.other.cg_index.Count ; i++)
		{
			OVal.print("CGindex" + OVal.system.other.cg_index[i] + "");
		}
		
		
		button = OVal.data.system.Buttons;
		
		bmps = button[data.backButton.iIndex].LoadAllImage();
		btns=new UButtonPic[data.cgList.Length];
		
		for(int i=0;i<btns.Length;i++)
		{
			btns[i] = setBtn(i,UCanvas.viewContent);
		}
		
		int row = (btns.Length + data.column - 1) / data.column;
		int h = row * data.spanRow + 20;
		
		if(h > data.viewport.height)
		{
			// The needed height is scaled by 0.84 before it is applied, e.g. 3 rows at a spanRow
			// of 200 gives 620, which is applied as 520.8.
			UCanvas.SetViewContentHeight(h * 0.84f);
		}
		
		
		btnClose = new UButton(UCanvas.UIRoot);
		btnClose.SetBtnLocation(data.closeButton.x, data.closeButton.y);
		btnClose.SetBtnBG(button[data.closeButton.iIndex].LoadAllImage());
		btnClose.btn.onClick.AddListener(delegate() {
			this.CloseBtnClick();
		});
		
		messageCG = new UText(UCanvas.UIRoot);
		messageCG.SetLocation(data.megX,data.megY);
		messageCG.SetDisplay(false);
		
		showCG = new URawImage(UCanvas.UIRoot);
		showCG.SetRImgLocation(0, 0);
		showCG.SetDisplay(false);
		
		FadeScene(0, 255,false);
		
	}
	
	/// <summary>
	/// 创建CG标签
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="parent">Parent.</param>
	public UButtonPic setBtn(int index,GameObject parent)
	{
		UButtonPic btn = new UButtonPic(parent);
		int x = (index % data.column) * data.spanCol;
		
					    //< X 轴间隔第x个data.column和第x+1个data.column的间隔
		int y = (index / data.column) * data.spanRow;
					    //< Y 轴间隔第y个data.spanRow和第y+1个data.spanRow的间隔
		btn.SetLocation(x,y);
		btn.SetBG(bmps);
		btn.btn.onClick.AddListener(delegate {
			this.CGClick(index);
		});
		
		Texture2D pic = null;
		// Unlocked entries get their thumbnail; locked ones get the noPic image when one is named,
		// and otherwise no picture at all.
		if(index >=0 && OVal.system.other.cg_index.IndexOf(index) != -1)
		{
			pic = OBitmap.LoadBitmap("Game/Graphics/System/" + MakerBrowseImagePath(data.cgList[index].cgPath.strName + ""));
		}
		else
		{
			if(data.noPic.strName.Length > 0)
			{
				pic = OBitmap.LoadBitmap("Game/Graphics/System/" + data.noPic.strName);
			}
		}//< 标签上显示的图标
		if(pic != null)
		{
			btn.SetPic(pic, data.cgX, data.cgY, 1.0f);
		}
		
		return btn;
	}
	
	/// <summary>
	/// 缩略图路径
	/// </summary>
	/// <param name="path">Path.</param>
	public string MakerBrowseImagePath(string path)
	{
		// Inserts _S before the last dot, so "bg/a.png" becomes "bg/a_S.png"; an empty path gives
		// an empty string.
		if(path.Length <= 0)
		{
			return "";
		}
		string ext = path.Substring(path.LastIndexOf("."));
		string name = path.Substring(0, path.LastIndexOf("."));
		return name + "_S" + ext;
	}
	
	public override void update()
	{
		if(isExit && !UCanvas.isFade)
		{
			dispose();
			return;
		}
		updateKey();
		// While an image is shown, each touch click first uses up one count of wait, which CGClick
		// raises on each successful open, so the image stays up through that many clicks and the
		// next one hides it.
		if(IsShow && OInput.OnTouchClick())
		{
			if(wait > 0)
			{
				wait--;
			}
			else
			{
				showCG.SetDisplay(false);
				IsShow = false;
				return;
			}
		}
		
	}
	
	public void updateKey()
	{
		// The back button hides an open image before it would close the gallery, and it resets
		// OInput.TouchLDX to 0.
		if(OInput.BackButton)
		{	OInput.TouchLDX = 0;
			if(IsShow)
			{
				showCG.SetDisplay(false);
				IsShow = false;
			}
			else
			{
				CloseBtnClick();
			}
		}
	}
	
	/// <summary>
	/// CG标签的点击事件
	/// </summary>
	/// <param name="index">Index.</param>
	public void CGClick(int index)
	{
		
		OInput.SendValidClickToIOS();
		currentIndex = index;
		
		// The image is shown only when the index is in range, unlocked and has a path;
		// currentIndex is recorded even when nothing opens.
		if(index >= 0 && index < data.cgList.Length
		   && OVal.system.other.cg_index.IndexOf(index) != -1 
		   && data.cgList[index].cgPath.strName != "")
		{
			Texture2D pic = OBitmap.LoadBitmap("Game/Graphics/Background/" + data.cgList[index].cgPath.strName + "");
			showCG.SetRImgPic(pic);
			showCG.SetDisplay(true);
			IsShow = true;
			wait++;
		}
		
	}
	
	public void CloseBtnClick()
	{
		OInput.SendValidClickToIOS();
		// From the title there is no fade: the scene is torn down and a new title scene is set
		// directly.
		if(IsTitle)
		{
			dispose();
			OVal.scene = new STitle(false);
		}
		else
		{
			FadeScene(255, 0, true);
		}
	}
	
	public void FadeScene(int start, int end,bool isExit)
	{
		fadeList = new List<GameObject>();
		fadeList.Add(UCanvas.sceneBG.gameObject);
		foreach(UButtonPic btn in btns)
		{
			fadeList.Add(btn.btn.gameObject);
		}
		fadeList.Add(btnClose.btn.gameObject);
		UCanvas.FadeInit(fadeList,start,end,5);
		this.isExit = isExit;
	}
	
	
	public override void dispose()
	{
		btnClose.DestroyBtn();
		for(int i=0;i < btns.Length;i++)
		{
			btns[i].DestroyBtn();
		}
		
		messageCG.DestroyText();
		
		showCG.DestroyRImg();
		
		UCanvas.UIInit();
		// Moves on only when the game isn't ending and the gallery wasn't opened from the title:
		// to the CUI screen when CUIFromIndex is set, else to the game.
		if(!OVal.isEnd && !IsTitle)
		{
			if(OVal.CUIFromIndex != -1)
			{
				OVal.scene = new SCUI(OVal.CUIFromIndex);
			}
			else
			{
				OVal.scene= new SGame();
			}
			
		}
	}
}
