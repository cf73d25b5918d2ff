/*
 * Builds the game's global settings by reading values one after another from an OReadData stream.
 * It reads font settings, start options and four UI sound items, then nested title, menu, CG, BGM,
 * save, message box, replay and setting sections, and a count-prefixed button list. For data
 * version 103 or later it also reads custom UI data. Each nested constructor consumes its own part
 * of the same stream, so the read order here must match the data exactly.
 */
using UnityEngine;
using Assets.A;
public class DSystem {
	public string FontName;
	public int FontSize;
	public OColor FontTalkColor;
	public OColor FontUiColor;
	public int FontStyle;
	public OColor FontEffectColor;
	public bool SkipTitle;
	public int StartStoryId;

	public DFileName IconName;
	public bool ShowAD;
	public string AuthorWords;
	public int AuthorWordsTiming;
	public bool AutoRun;
	public bool ShowSystemMenu;

	public DMusicItem SEClick;
	public DMusicItem SEMove;
	public DMusicItem SECancel;
	public DMusicItem SEError;
	public DTitle Title;
	public DGameMenu GameMenu;
	public DCG CG;
	public DBGM BGM;
	public DSaveData SaveData;
	public DMessageBox MessageBox;
	public DReplay Replay;
	public DSetting Setting;
	public DButton[] Buttons;
	public bool UIInitSave;
	public DCustomUIData[] Cuis;
	public int MenuIndex;
	public DSystem(OReadData read) {
		// Any exception while reading is caught and logged; fields read before the failure keep
		// their values and the rest stay at their defaults (null, 0 or false).
		try{
			OVal.print(">>> DSystem : 游戏基本信息如下");
			LogUtils.GetInstance().WriteLog(">>> DSystem : 游戏基本信息如下");
			
			string print="";
			// The game id is consumed to keep the stream aligned and is only used in the log text.
			int gameId = read.ReadInt();
			print += "游戏ID？（int） = " + gameId;
			FontName = read.ReadString();
			print += "，字体名称（string） = " + FontName;
			FontSize = read.ReadInt();
			OVal.orgFontSize = FontSize;
			print += "，字体大小（int） = " + FontSize;
			FontTalkColor = new OColor(read.ReadString());
			FontUiColor = new OColor(read.ReadString());
			FontStyle = read.ReadInt();
			// Must run after FontStyle is read, since it derives FontEffectColor from it.
			GetShadowColor();
			print += ", 文字特效 = " + FontStyle;
			OVal.print(print);
			LogUtils.GetInstance().WriteLog (print);
			
			OVal.print(">>> DSystem : 资源初始化配置");
			LogUtils.GetInstance().WriteLog(">>> DSystem : 资源初始化配置");
			
			SkipTitle = read.ReadBool();
			StartStoryId = read.ReadInt();
			// This bool is read and discarded so the following fields stay in position.
			read.ReadBool();
			IconName = new DFileName(read);
			ShowAD = read.ReadBool();
			AuthorWords = read.ReadString();
			AuthorWordsTiming = read.ReadInt();
			AutoRun = read.ReadBool();
			ShowSystemMenu = read.ReadBool();
			SEClick = new DMusicItem(read);
			SEMove = new DMusicItem(read);
			SECancel = new DMusicItem(read);
			SEError = new DMusicItem(read);
			Title = new DTitle(read);
			GameMenu = new DGameMenu(read);
			CG = new DCG(read);
			BGM = new DBGM(read);
			SaveData = new DSaveData(read);
			MessageBox = new DMessageBox(read);
			Replay = new DReplay(read);
			Setting = new DSetting(read);
			// The button list is stored as a count followed by that many button records; a count
			// of 0 gives an empty array.
			int buttons = read.ReadInt();
			Buttons = new DButton[buttons];
			for (int i = 0; i < buttons; i++) {
				Buttons[i] = new DButton(read);
			}
			UIInitSave = read.ReadBool();
			// Older data stops before these fields, so below version 103 Cuis stays null and
			// MenuIndex stays 0.
			if(OVal.DataVersion >= 103) {
				OVal.print(">>> DSystem : 数据版本 = " + OVal.DataVersion + ", 大于或等于103了！(用途未知，不影响运行)");
				int cuis = read.ReadInt();
				Cuis = new DCustomUIData[cuis];
				for(int i = 0; i < Cuis.Length; i++) {
					Cuis[i] = new DCustomUIData(read);
				}
				MenuIndex = read.ReadInt();
			}
		}catch(System.Exception ex){
			LogUtils.GetInstance().WriteLog ("****************DSystem*******************" );
			LogUtils.GetInstance().WriteLog (ex.Message  );
		}
	}
	/// <summary>
	/// Maps FontStyle to an effect colour: 1 and 4 give black, 2 and 5 give grey (125,125,125), 3
	/// and 6 give white; any other value leaves FontEffectColor unset.
	/// </summary>
	private void GetShadowColor()
	{
		if(FontStyle == 1)
		{
			FontEffectColor = new OColor(0, 0, 0);
		}
		else if(FontStyle == 2)
		{
			FontEffectColor = new OColor(125, 125, 125);
		}
		else if(FontStyle == 3)
		{
			FontEffectColor = new OColor(255, 255, 255);
		}
		else if(FontStyle == 4)
		{
			FontEffectColor = new OColor(0, 0, 0);
		}
		else if(FontStyle == 5)
		{
			FontEffectColor = new OColor(125, 125, 125);
		}
		else if(FontStyle == 6)
		{
			FontEffectColor = new OColor(255, 255, 255);
		}
	}
}
