/*
 * Builds and tears down a vertical menu of choice buttons on the game canvas, and records the one
 * the player picks in iChoiceIndex. InitChoiceButton, SetupChoiceEX and SetupChoiceEX2 each create
 * UButtonFont buttons, add them to listUBtn, wire their clicks to ChoiceClick and set m_bWaiting.
 * The matching CachCur methods keep copies of the source text so that ReFresh can redraw the
 * labels later. Every label passes through TextChange, which expands message control codes and
 * variable references. An optional countdown slider and backdrop image sit alongside the buttons.
 * CloseChoice destroys all of them and empties the button collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class CTextChoice : CChoiceBase
{
	private Texture2D normalTexture;
	private Texture2D hoverTexture;
	private USlider timeBar;
	/// <summary>
	/// Vertical gap between stacked buttons, set to a quarter of the normal button texture height.
	/// </summary>
	private int choiceSpace;
	private bool isBottomImg;
	private URawImage backGSprite;
	private int backG_x = 0;
	private int backG_y = 0;
	private string backGIn;

	bool customPos = false;
	/// <summary>
	/// Copies of the text last given to each setup path; ReFresh reads them back to redraw labels.
	/// </summary>
	string[] cachList;
	List<string> cachExList;
	Hashtable cachHash;

	public CTextChoice()
	{
		// The button style comes from the message box settings. The height of its normal texture
		// sets both the button pitch and the gap, so an 80 pixel texture gives a 20 pixel gap.
		DButton dbtn = OVal.data.system.Buttons[OVal.data.system.MessageBox.ChoiceButtonIndex];
		normalTexture = LoadButtonTexture(dbtn.dfnBtnNormal.strName);
		hoverTexture = LoadButtonTexture(dbtn.dfnBtnHover.strName);
		if (normalTexture != null) {
			this.choiceSpace = normalTexture.height / 4;
		}
		this.timeBar = null;
	}
	
	/// <summary>
	/// An empty name yields a blank 200 by 100 texture, so the layout math still has a size to use
	/// (a 25 pixel gap).
	/// </summary>
	private Texture2D LoadButtonTexture(string filename)
	{
		if (!string.IsNullOrEmpty(filename)) {
			return OBitmap.LoadBitmap(PathHelper.GetButtonPath(filename));
		} else {
			return new Texture2D (200, 100, TextureFormat.Alpha8, true);
		}
	}

	public override void InitChoiceButton(string[] list)
	{
		if (null == list || list.Length <= 0)
			return;

		CachCurList(list);

		// Gives the total stack height. For example, three 80 pixel buttons with 20 pixel gaps
		// give 240 + 40 = 280. On a 720 pixel screen with no message window, dTopY = (720 - 280) /
		// 2 = 220, so the buttons sit at 220, 320 and 420.
		int allHeight = normalTexture.height * list.Length + (list.Length - 1) * choiceSpace;

		// When the message window is visible, its height is taken off the screen height, and the
		// menu is centered in what remains.
		int ch = OVal.canvas.message.IsShow() ? OVal.data.GHeight - OVal.canvas.message.GetHeight() : OVal.data.GHeight;
		int dTopY = (ch - allHeight) / 2;

		int selectedNum = 0;
		for (int i = 0, count = list.Length; i < count; i++) {
			UButtonFont btn = new UButtonFont( UCanvas.ChoiceManage );

			btn.SetBG (new Texture2D[]{normalTexture, hoverTexture});

			btn.SetLocation((OVal.data.GWidth - normalTexture.width) / 2, dTopY + selectedNum * (normalTexture.height + choiceSpace));

			string tmp_text = TextChange (list[i]);

			btn.SetText(tmp_text, OVal.data.system.FontUiColor);
			btn.SetTextCenter();

			// Declared inside the loop, so each listener captures its own value. The result is the
			// button's position in the list.
			int choiceIndex = selectedNum;

			btn.btn.onClick.AddListener (delegate {
				ChoiceClick (btn, choiceIndex);
			});

			btn.SetDisplay(true);

			listUBtn.Add (btn);
			
			selectedNum++;
		}
		m_bWaiting = true;
	}

	public void CachCurList(string[] list)
	{
		if (null == list || list.Length <= 0)
			return;

		// Copied element by element, so later changes to the caller's array do not alter what
		// ReFresh redraws.
		this.cachList = new string[list.Length];
		for(int i = 0; i < list.Length; ++i)
		{
			this.cachList[i] = list[i];
		}
	}

	public void CachCurHash( Hashtable list )
	{
		if (null == list || list.Count <= 0)
			return;

		this.cachHash = new Hashtable ();
		foreach(var key in list.Keys)
		{
			this.cachHash.Add(key,list[key]);
		}

	}

	public void CachCurEX(List<string> list) {
		if (null == list || list.Count <= 0)
			return;

		this.cachExList = new List<string>();
		for(int i = 0; i < list.Count; ++i) {
			this.cachExList.Add(list[i]);
		}
	}

	/// <summary>
	/// 改变选项文字
	/// </summary>
	public void ReFresh() 
	{
		// The array and hash caches redraw the buttons that already exist, running the text
		// through TextChange again.
		if (this.cachList != null) 
		{
			RefreshChoiceButton(this.cachList);
			this.cachExList = null;
		}

		if (this.cachHash != null)
		{
			RefreshChoiceEX(this.cachHash,0,0);
			this.cachExList = null;
		}

		// The SetupChoiceEX2 text cache is written back as it was stored, without TextChange,
		// matched to buttons by position.
		if (cachExList != null && listUBtn != null && listUBtn.Count > 0) {
			for (int i = 0; i < cachExList.Count; ++i) {
				listUBtn[i].SetText(cachExList[i],OVal.data.system.FontUiColor);
			}
		}
	}

	/// <summary>
	/// Changes the labels of existing buttons without moving them. listUBtn must already hold at
	/// least list.Length buttons, because they are indexed by position.
	/// </summary>
	public void RefreshChoiceButton(string[] list)
	{
		if (null == list || list.Length <= 0)
			return;

		int allHeight = normalTexture.height * list.Length + (list.Length - 1) * choiceSpace;
		
		int ch = OVal.canvas.message.IsShow() ? OVal.data.GHeight - OVal.canvas.message.GetHeight() : OVal.data.GHeight;
		int dTopY = (ch - allHeight) / 2;
		
		int selectedNum = 0;
		for (int i = 0, count = list.Length; i < count; i++) {
			UButtonFont btn = listUBtn[i];
			
			btn.SetBG( new Texture2D[]{normalTexture, hoverTexture} );
			
			string tmp_text = TextChange (list[i]);

			btn.SetText( tmp_text, OVal.data.system.FontUiColor);
			btn.SetTextCenter();
			
			btn.SetDisplay(true);
			
			selectedNum++;
		}
		
		m_bWaiting = true;
	}
	
	/// <summary>
	/// Looks up each key in btnDic, so it works only after SetupChoiceEX has built buttons for the
	/// same keys. Button positions stay as they were.
	/// </summary>
	public void RefreshChoiceEX(Hashtable list, int x, int y)	// 这部分单独做了实现，用来创建游戏时选项框过长文字过多显示不全的情况
	{ 
		if (null == list || list.Count <= 0)
			return;
		
		int allHeight = normalTexture.height * list.Count + (list.Count - 1) * choiceSpace;
		
		int ch = OVal.canvas.message.IsShow() ? OVal.data.GHeight - (int)(OVal.canvas.message.GetHeight() * OVal.zoomSceneF) : OVal.data.GHeight;
		int dTopY = (ch - allHeight) / 2;
		
		int selectedNum = 0;
		foreach (DictionaryEntry temp in new SortedList(list)) {
			
			string tmp_text = TextChange((string)temp.Value);
			
			int key = (Int32)(temp.Key);
			UButtonFont btn = btnDic[key];
			btn.SetBG( new Texture2D[]{normalTexture, hoverTexture} );
			btn.SetText( tmp_text, OVal.data.system.FontUiColor);
			btn.SetTextCenter();
			
			btn.SetDisplay(true);
			
			selectedNum++;
		}

		m_bWaiting = true;
	}
	
	public void SetupChoiceEX(Hashtable list, int x, int y)	// 这部分单独做了实现，用来创建游戏时选项框过长文字过多显示不全的情况
	{ 
		if (null == list || list.Count <= 0)
			return;

		this.CachCurHash (list);
		
		int allHeight = normalTexture.height * list.Count + (list.Count - 1) * choiceSpace;
		
		// Unlike InitChoiceButton, this path scales the message window height by OVal.zoomSceneF
		// before subtracting it.
		int ch = OVal.canvas.message.IsShow() ? OVal.data.GHeight - (int)(OVal.canvas.message.GetHeight() * OVal.zoomSceneF) : OVal.data.GHeight;
		int dTopY = (ch - allHeight) / 2;

		int selectedNum = 0;
		// SortedList orders the entries by key, so buttons stack in ascending key order whatever
		// the hash order. Keys must be boxed Int32 values for the cast below.
		foreach (DictionaryEntry temp in new SortedList(list)) {

			string tmp_text = TextChange((string)temp.Value);

			UButtonFont btn = new UButtonFont( UCanvas.UIRoot );
			
			btn.SetBG( new Texture2D[]{normalTexture, hoverTexture} );
			
			// An x or y of -2001 selects the centered default on that axis. Any other value is
			// used directly as the left edge or as the top of the stack.
			btn.SetLocation( x == -2001 ? (OVal.data.GWidth - normalTexture.width) / 2 : x, (y == -2001 ? dTopY : y) + selectedNum * (normalTexture.height + choiceSpace));
			
			btn.SetText( tmp_text, OVal.data.system.FontUiColor);
			btn.SetTextCenter();

			int key = (Int32)(temp.Key);
			// The click result here is the hash key, not the button's position.
			int choiceIndex = key; // 这样该变量就是基本类型的局部变量形式
			btn.btn.onClick.AddListener (delegate {
				ChoiceClick (btn, choiceIndex);
			});
			
			btn.SetDisplay(true);
			
			listUBtn.Add (btn);

			// Lets RefreshChoiceEX find this button again by its key.
			btnDic.Add(key,btn);
			
			selectedNum++;
		}
		
		m_bWaiting = true;
	}
	
	public void SetupChoiceEX2(List<string> list,List<int> listIndex, List<string> listSetting, int x, int y,
	                            bool isBottomImg, string bimgPath, int b_x, int b_y, string bimgTx, bool comPos)	// 自定义按钮格式、图片底板方式
	{
		this.isBottomImg = isBottomImg;
		// Any backdrop left from an earlier call is disposed before a new one is loaded at (b_x,
		// b_y).
		if(this.isBottomImg){
			if(this.backGSprite != null){
				this.backGSprite.Dispose();
				this.backGSprite = null;
			}
			Texture2D backGT = OBitmap.LoadBitmap( PathHelper.GetUIPath(bimgPath) );
			this.backGSprite = new URawImage( UCanvas.UIRoot );
			this.backGSprite.SetRImgPic( backGT );
			this.backG_x = b_x;
			this.backG_y = b_y;
			this.backGIn = bimgTx;
			this.backGSprite.SetRImgLocation(this.backG_x, this.backG_y);
			this.backGSprite.SetDisplay( true );
		}
		
		this.customPos = comPos;
		// Stacked layout. listIndex runs parallel to list and supplies each button's result value.
		if(!this.customPos){
			if (null == list || list.Count <= 0)
				return;

			CachCurEX(list);
						
			int allHeight = normalTexture.height * list.Count + (list.Count - 1) * choiceSpace;
			
			int ch = OVal.canvas.message.IsShow() ? OVal.data.GHeight - OVal.canvas.message.GetHeight() : OVal.data.GHeight;
			int dTopY = (ch - allHeight) / 2;
			
			int selectedNum = 0;
			for (int i = 0, count = list.Count; i < count; i++) {
				string tmp_text = TextChange(list[i]);

				UButtonFont btn = new UButtonFont( UCanvas.UIRoot );
				
				btn.SetBG( new Texture2D[]{normalTexture, hoverTexture} );
				
				btn.SetLocation( x == -2001 ? (OVal.data.GWidth - normalTexture.width) / 2 : x, (y == -2001 ? dTopY : y) + selectedNum * (normalTexture.height + choiceSpace));
				
				btn.SetText( tmp_text, OVal.data.system.FontUiColor);
				btn.SetTextCenter();
				
				int choiceIndex = listIndex[i];
				btn.btn.onClick.AddListener( delegate { ChoiceClick( btn, choiceIndex );});
				btn.SetDisplay(true);
				
				listUBtn.Add (btn);
				
				selectedNum++;
			}
			
			m_bWaiting = true;
		}else{
			if (null == list || list.Count <= 0)
				return;

			int length = list.Count;

			CachCurEX(list);

			// Custom layout. Each entry of listSetting, parallel to list, places its own button.
			for(int i = 0; i < length; i++)
			{
				string tmp_text = TextChange(list[i]);
				SetCustomButton( listSetting[i], i, tmp_text, listIndex );
			}

			m_bWaiting = true;
		}
		
	}

	/// <summary>
	/// 按指定选项配置生成按钮
	/// </summary>
	private void SetCustomButton(string setting, int i, string name,List<int> listIndex)
	{
		// The setting holds six comma-separated fields: button style index, button x, button y, a
		// centering flag, text x and text y. For example, "2,100,300,0,10,5" uses style 2 at
		// (100,300) with the text at 10,5. A flag of "1" centers the text instead and leaves the
		// last two unused. A non-numeric field makes Convert.ToInt32 throw, and fewer than six
		// fields throw an index error.
		string[] subStr = setting.Split(',');

		int option = Convert.ToInt32( subStr[0] );
		DButton dbtn = OVal.data.system.Buttons[option];
		int btnX = Convert.ToInt32( subStr[1] );
		int btnY = Convert.ToInt32( subStr[2] );
		int x = Convert.ToInt32( subStr[4] );
		int y = Convert.ToInt32( subStr[5] );
		bool baseCenter = subStr[3].Equals("1");	// subStr[3] 文本框底板的居中设置

		UButtonFont btn = new UButtonFont( UCanvas.UIRoot );
		btn.SetBG( dbtn.LoadAllImage() );
		btn.SetLocation( btnX, btnY );
		if( !baseCenter ){
			btn.SetText( name, x, y, OVal.data.system.FontUiColor );
		}else{
			btn.SetText(name, OVal.data.system.FontUiColor);
			btn.SetTextCenter();
		}
	
		int key = listIndex[i];
		btn.btn.onClick.AddListener( delegate { ChoiceClick( btn, key );});

		btn.SetDisplay(true);
		
		listUBtn.Add (btn);
	}

	// 计时器
	public void SetupTimeBar(string image1, string image2, int timeNow, int Max, int x, int y)
	{
		timeBar = new USlider( UCanvas.Sliders );		
		Texture2D sliderBackground = OBitmap.LoadBitmap(PathHelper.GetOtherPath(image1));
		Texture2D sliderForeground = OBitmap.LoadBitmap(PathHelper.GetOtherPath(image2));
		timeBar.SetSliderPic(sliderBackground, sliderForeground);
		// SetValue takes the current value before the maximum.
		timeBar.SetValue(timeNow, Max, 0);
		timeBar.SetLocation(x, y);
		timeBar.SetEnable(false);
		timeBar.SetDisplay(true);
	}

	public void UpdateTimeBar(int timeMax, int timeNow)
	{
		if(timeBar==null)
			return;

		// Reorders the arguments into SetValue's current-then-maximum order.
		timeBar.SetValue(timeNow, timeMax, 0);
	}

	public void CloseTimeBar()
	{
		if(timeBar==null)
			return;

		// Only hides the slider; CloseChoice and Dispose are the methods that destroy it.
		timeBar.SetDisplay(false);
	}

	public override void Dispose()
	{
		base.Dispose ();

		// An exception while releasing the slider or backdrop is printed and not rethrown.
		try{
			if(this.timeBar != null){
				this.timeBar.SetDisplay(false);
				this.timeBar.DestroySlider();
				this.timeBar = null;
			}
			this.normalTexture = null;
			this.hoverTexture = null;
			if(this.backGSprite != null){
				this.backGSprite.Dispose();
				this.backGSprite = null;
			}
		}catch( System.Exception e ){
			OVal.print( e );
		}
		
	}
	
	public override void Update()
	{
		if (m_bWaiting == false)
			return;
	}
	
	/// <summary>
	/// A click counts if this button reports it as effective. Otherwise, the buttons listed before
	/// it are scanned backwards. The first one that is both in range and effective closes the menu,
	/// with this call's index as the result.
	/// </summary>
	private void ChoiceClick( UButtonFont btn, int index )
	{
		if (btn.IsClickEffective()) {
			OInput.SendValidClickToIOS();
			iChoiceIndex = index;
			this.CloseChoice();
		} else {
			int btnIndex = this.listUBtn.FindIndex( (i) => {return i == btn;} );
			for (int i = btnIndex - 1; i >= 0; i--) {
				if (listUBtn[i].isInRange()) {
					if (listUBtn[i].IsClickEffective()) {
						OInput.SendValidClickToIOS();
						iChoiceIndex = index;
						this.CloseChoice();
						break;
					}
				}
			}
		}
	}
	
	public override void CloseChoice()
	{
		this.m_bWaiting = false;

		foreach (UButtonFont ub in this.listUBtn) 
		{
			if (null == ub)
				continue;
			
			ub.DestroyBtn();
		}
		
		if (this.timeBar != null) {
			this.timeBar.DestroySlider();
			this.timeBar = null;
		}

		// The backdrop is destroyed only when the last SetupChoiceEX2 call asked for one.
		if (this.backGSprite != null && this.isBottomImg) {
			this.backGSprite.DestroyRImg();
			this.backGSprite = null;
		}

		if (this.cachList != null) {
			this.cachList = null;
		}

		if (this.cachHash != null) {
			this.cachHash = null;
		}
		
		// Leaves both collections empty, so the next setup starts fresh.
		this.listUBtn.Clear ();
		this.btnDic.Clear ();
	}

	// 文本解析
	private string TextChange(string str)
	{
		string str_out = string.Empty;
		
		str = str.Replace ("/", @"\"); 
		
		str = CMessage.TextAnalysis (str);

		// Consumes one character at a time. Each control code pulls its bracketed argument off the
		// front of the remaining text through TextToTemp, whose first result is the argument and
		// whose second is the rest of the text.
		while (str.Length > 0) {
			string s = str.Substring (0, 1);
			str = str.Substring (1);

			char c = s.ToCharArray () [0];
			// A line end becomes the literal two characters |n in the label.
			if (c == (int)CMessage.CONTROL_CODES.LINE_END) {
				str_out += "|n";
			} else if (c == (int)CMessage.CONTROL_CODES.COLOR) {

				string[] subStr = CMessage.TextToTemp(str, "[", "]", @"\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
				str = subStr[1];

				str_out += subStr[0];
			} else if (c == (int)CMessage.CONTROL_CODES.S_VAR) {
				
				string[] subStr = CMessage.TextToTemp (str, @"[", @"]", @"\[([0-9| ]+)]");
				str = subStr [1];
				
				// Variable numbers in the text are one-based, so [3] reads slot 2.
				int _varnum = Convert.ToInt32(subStr[0]);
				
				str_out += OVal.system.vars.GetVar (_varnum - 1);
			}else if (c == (int)CMessage.CONTROL_CODES.S_VAR_EX) {
				string[] subStr = CMessage.TextToTemp (str, @"[", @"]", @"\[([0-9| ]+)]");
				str = subStr[1];

				int _varnum = Convert.ToInt32(subStr[0]);
				
				str_out += OVal.system.varsEx.GetExVar (_varnum - 1);
			}else if(c == (int)CMessage.CONTROL_CODES.VAR_BLOCK){
				string[] subStr = CMessage.TextToTemp (str, @"[", @"]", @"\[([0-9| ]+)]");
				str = subStr[1];
				
				int _blockNum = Convert.ToInt32( subStr[0] );
				
				str_out += CMessage.MadeStringForBlock(OVal.system.strGame.GetString( _blockNum - 1 ), 0, (int)c);
			} else {
				str_out += s;
			}
		}
		return str_out;
	}
	
}
