/*
 * Shows a music room: a scrollable grid with one button per configured BGM entry, where unlocked
 * entries play their track and locked ones show a placeholder. Init builds the background, the
 * buttons and the close button, then fades them in; FadeScene needs btns and btnClose, so it runs
 * last. Closing from the title disposes at once and opens the title scene; otherwise the scene
 * fades out, and update calls dispose once the fade ends.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


public class SBGM : SBase
{
	private bool IsTitle;
	private DBGM data;
	private DButton[] button;
	private UButtonFont[] btns;
	private UButton btnClose;
	private Texture2D[] bmps;
	private List<GameObject> fadeList;
	private bool isExit;
	public SBGM(bool isTitle) : base(isTitle)
	{
		
	}
	
	public override void build(object o)
	{
		IsTitle = (bool) o;
	}
	
	public override void Init()
	{
		data = OVal.data.system.BGM;
		if(IsTitle)
		{
			UCanvas.SetTempBackground(OBitmap.LoadBitmap ("Game/Graphics/Background/" +	OVal.data.system.Title.titleImage.strName));
		}

		if(data.backImage.strName.Length > 0)
		{
			Texture2D backImage = OBitmap.LoadBitmap(PathHelper.GetUIPath(data.backImage.strName));
			UCanvas.SetBackground(backImage);
		}
		UCanvas.SetViewport(data.viewport.x, data.viewport.y, data.viewport.width, data.viewport.height);
		
		button = OVal.data.system.Buttons;
		
		bmps = button[data.selectButton.iIndex].LoadAllImage();
		btns = new UButtonFont[data.bgmList.Length];

		for(int i = 0; i < btns.Length; i++)
		{
			btns[i] = SetBtnFont(i,UCanvas.viewContent);
		}
		
		// Ceiling division: 7 entries in 3 columns gives (7+2)/3 = 3 rows; the content only grows
		// when rows times spanRow plus 20 exceeds the viewport height.
		int row = (btns.Length + data.column - 1)/data.column;
		int h = row * data.spanRow + 20;
		if(h > data.viewport.height)
		{
			UCanvas.SetViewContentHeight(h);
		}

		btnClose = new UButton(UCanvas.UIRoot);
		btnClose.SetBtnLocation(data.closeButton.x, data.closeButton.y);
		btnClose.SetBtnBG(button[data.closeButton.iIndex].LoadAllImage());
		btnClose.btn.onClick.AddListener(delegate() {
			this.CloseBtnClick();
		});
		FadeScene(0, 255,false);
		
	}
	
	public UButtonFont SetBtnFont(int index, GameObject parent)
	{
		UButtonFont btn = new UButtonFont(parent);
		// Fills rows left to right: with 3 columns, index 5 lands at column 2, row 1.
		int x = (index % data.column) * data.spanCol;
		int y = (index / data.column) * data.spanRow;
		btn.SetLocation(x, y);
		btn.SetBG(bmps);
		btn.btn.onClick.AddListener(delegate {
			this.BGMClick(btn,index);});
		
		// Unlocked entries show their name; locked ones show noName text, or, when noPic is set,
		// have their background replaced by that single image with no text.
		if (OVal.system.other.bgm_index.IndexOf(index)>=0)
		{
			 btn.SetText(data.bgmList[index].name, data.nx, data.ny, OVal.data.system.FontUiColor);
		}
		else
		{
			if(string.IsNullOrEmpty(data.noPic.strName))
			{
				btn.SetText(data.noName, data.nx, data.ny, OVal.data.system.FontUiColor);
			}
			else
			{
				btn.SetBG(new Texture2D[]{OBitmap.LoadBitmap("Game/Graphics/System/" + data.noPic.strName)});
			}
		}
		return btn;
	}
	
	public override void update()
	{
		if(isExit && !UCanvas.isFade)
		{
			dispose();
		}
	}
	
	public void BGMClick(UButtonFont btn,int index)
	{
		OInput.SendValidClickToIOS();
		// Locked entries still take the click but play nothing.
		if(OVal.system.other.bgm_index.IndexOf(index) < 0)return;
		OAudio.StartBGM(data.bgmList[index].bgmPath.strName, 80);
	}
	
	public void CloseBtnClick()
	{
		OInput.SendValidClickToIOS();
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
		foreach(UButtonFont btn in btns)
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
		for(int i=0; i < btns.Length; i++)
		{
			btns[i].DestroyBtn();
		}
		
		UCanvas.UIInit();
		
		// Outside the title and while the game isn't ending, returns to the CUI screen when
		// CUIFromIndex is set, else to the game.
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
