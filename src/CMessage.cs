/*
 * Drives the in-game talk window. ShowTalk takes a row of string arguments (name, name color,
 * text, face, position, background flag and optional extended settings), picks one of four
 * UDoubleMessageBox instances and lays it out. It then stores the text, which update draws a few
 * characters per frame through UpdateMessage. Backslash escapes are first turned into single
 * control characters (codes 200 to 212) by TextAnalysis, and the drawing loop acts on them as line
 * breaks, waits, colors, pauses or spliced-in variable values. Shared fields (DrawWait, WaitPress,
 * pause, ShowingText) carry state between frames until TerminateMessage resets them, while the
 * static Made* helpers run the same expansion without drawing, for names, replay entries and chat
 * text.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CMessage
{
	/// <summary>
	/// Values of the single control characters produced by TextAnalysis; the drawing loops compare
	/// chars against these, while codes 201, 203 to 207 and 211 to 212 are matched as char literals
	/// instead.
	/// </summary>
	public enum CONTROL_CODES
	{
		LINE_END = 200, COLOR = 202, S_VAR = 208, S_VAR_EX = 209, VAR_BLOCK = 210
	}

	/// <summary>
	/// Four boxes; currentMessage picks which one ShowTalk fills and which one the layout and
	/// drawing calls touch.
	/// </summary>
	public UDoubleMessageBox[] doubleMessageBoxes = new UDoubleMessageBox[4];

	public bool isShowMessageBox = false;

	private DMessageBox data = null;

	private OColor color = null;

	/// <summary>
	/// Copy of the last ShowTalk arguments; HighEndBoxSetting reads indexes 7 and 16 from it.
	/// </summary>
	public string[] Args = null;

	private int FaceOfsX = 0;

	private UButton[] m_menuButtons = null;

	/// <summary>
	/// Raw message text waiting for conversion; Refresh moves it into ShowingText and empties it.
	/// </summary>
	private string MessageText;

	private bool MessageShowing;

	private bool isTextNull = false;

	/// <summary>
	/// Text not yet drawn; each drawing pass removes characters from its front, and variable codes
	/// push their values back onto the front.
	/// </summary>
	private string ShowingText;

	/// <summary>
	/// True once all text is drawn and the box waits for input or for the auto-advance countdown.
	/// </summary>
	public bool WaitPress;

	/// <summary>
	/// Frames left before auto mode ends a finished message; set to 60 when drawing completes.
	/// </summary>
	private int AutoWaitCount;

	/// <summary>
	/// Frames added to DrawWait after each drawing pass; a speed code can change it for the rest of
	/// the message.
	/// </summary>
	private int DrawSpeed;

	/// <summary>
	/// Default DrawSpeed restored on skips and at each new message.
	/// </summary>
	private int TempSpeed;

	/// <summary>
	/// Frames to skip before the next drawing pass; UpdateMessage counts it down by one per call.
	/// </summary>
	public int DrawWait;

	public bool pause = false;

	private bool FastShowText;

	public bool aniBegin = false;

	/// <summary>
	/// Drawing mode from the read-speed setting: 1 to 10 draw that many characters per pass, 101
	/// draws up to each line end, 102 draws everything, and other values up to 100 draw one
	/// character.
	/// </summary>
	private int ShowTextType;

	/// <summary>
	/// Characters left in the current pass for the counted modes.
	/// </summary>
	private int LoopTime = 0;

	/// <summary>
	/// Set when ShowTalk gets 17 or more arguments, enabling the extended settings in argument 16.
	/// </summary>
	private bool b_BoxIsHighEnd;

	/// <summary>
	/// Set by the extended settings so TerminateMessage clears and hides the box when the message
	/// ends.
	/// </summary>
	private bool disposeOnClick = false;

	/// <summary>
	/// Index of the active box; 3 is the default box used when no alignment is given.
	/// </summary>
	public int currentMessage = 3;

	public string currentName = string.Empty;

	/// <summary>
	/// Copy of the last ShowTalk arguments, replayed by ReFresh.
	/// </summary>
	private string[] cachMessage;

	public CMessage()
	{
        // UMessageBox.Awake runs before SetDoubleMess, which reads UMessageBox.MessageBoxHeight to
        // place every box.
        UMessageBox.Awake();
		this.SetDoubleMess();
	}

	/// <summary>
	/// Shows or hides the message layer as a whole: the static UMessageBox, the canvas message flag
	/// and the per-box displays.
	/// </summary>
	public void AllVisible(bool bVisible)
	{
		UMessageBox.MessageBoxDisplay = bVisible;
		OVal.canvas.message.isShowMessageBox = bVisible;
		for (int i = 0; i < 3; i++)
		{
			this.doubleMessageBoxes[i].MessageBoxDisplay = bVisible;
		}
	}

	/// <summary>
	/// Only the active box changes; the others keep their display state.
	/// </summary>
	public void MsgboxFadeIn()
	{
		this.doubleMessageBoxes[this.currentMessage].MessageBoxDisplay = true;
	}

	public void MsgboxFadeOut()
	{
		this.doubleMessageBoxes[this.currentMessage].MessageBoxDisplay = false;
	}

	/// <summary>
	/// Hides every box; MenubuttonClick calls it before switching to the save, load, menu or replay
	/// scenes.
	/// </summary>
	public void AllMsgFadeOut()
	{
		for (int i = 0; i < this.doubleMessageBoxes.Length; i++)
		{
			this.doubleMessageBoxes[i].MessageBoxDisplay = false;
		}
	}

	public void MsgboxClear()
	{
		UMessageBox.ClearAllText();
		this.WaitPress = false;
	}

	/// <summary>
	/// True while text is still being drawn or remains queued in ShowingText.
	/// </summary>
	public bool IsShowing()
	{
		return this.MessageShowing || this.ShowingText.Length > 0;
	}

	/// <summary>
	/// True while the background shows or raw text still waits for Refresh.
	/// </summary>
	public bool IsShow()
	{
		return UMessageBox.MessageBoxBGDisplay || this.MessageText.Length > 0;
	}

	public bool IsMessageBoxShow()
	{
		return UMessageBox.MessageBoxBGDisplay;
	}

	/// <summary>
	/// True when the active box shows neither talk text nor a name.
	/// </summary>
	public bool MessageTextIsNull()
	{
		return !this.doubleMessageBoxes[this.currentMessage].TextViewportDisplay && !this.doubleMessageBoxes[this.currentMessage].NameTextDisplay;
	}

	public int GetHeight()
	{
		return UMessageBox.MessageBoxHeight;
	}

	/// <summary>
	/// Places the active box by pos: 0 uses backX and backY as given, 1 centers it vertically, and
	/// 2 measures backY from the other edge. For example, with GHeight 720, box height 200 and
	/// backY 20, case 1 gives y 260 and case 2 gives y 500. Any other pos leaves the box where it
	/// was.
	/// </summary>
	public void SetMessagePosition(int pos)
	{
		switch (pos)
		{
		case 0:
            this.doubleMessageBoxes[currentMessage].SetMessageBoxLocation(this.data.Talk.backX, this.data.Talk.backY);
			break;
		case 1:
			this.doubleMessageBoxes[this.currentMessage].SetMessageBoxLocation(this.data.Talk.backX, (int)((OVal.data.GHeight - UMessageBox.MessageBoxHeight) * 0.5f));
			break;
		case 2:
			this.doubleMessageBoxes[this.currentMessage].SetMessageBoxLocation(this.data.Talk.backX, OVal.data.GHeight - (this.data.Talk.backY + UMessageBox.MessageBoxHeight));
			break;
		}
		this.doubleMessageBoxes[this.currentMessage].SetTextViewportLocation(this.data.Talk.textX, this.data.Talk.textY);
		// Runs after the base placement so the extended settings can replace both the background
		// and the location.
		this.HighEndBoxSetting(pos);
		this.doubleMessageBoxes[this.currentMessage].SetNameBoxLocation(this.data.Name.backX, this.data.Name.backY);
		// Null entries are buttons whose data was empty in SetDoubleMess.
		for (int i = 0; i < this.m_menuButtons.Length; i++)
		{
			UButton ubutton = this.m_menuButtons[i];
			if (ubutton != null)
			{
				ubutton.SetBtnLocation(this.data.Talk.buttons[i].x, this.data.Talk.buttons[i].y);
			}
		}
		if (this.data.Name.isCenter)
		{
			this.doubleMessageBoxes[this.currentMessage].SetNameCenter();
		}
		else
		{
			this.doubleMessageBoxes[this.currentMessage].SetNameLocation(this.data.Name.textX, this.data.Name.textY);
		}
		// FaceBorderY is used as the face box's y when the face sits inside the message box;
		// ShowTalk may move it again.
		if (this.data.FaceInMessageBox())
		{
			this.doubleMessageBoxes[this.currentMessage].SetFaceBoxLocation(0, this.data.Talk.FaceBorderY);
		}
	}

	/// <summary>
	/// Applies argument 16 of the current Args, split on '|'. Part 0 is 'flag,file' for a custom
	/// background and part 1 is 'flag,x,y' for a fixed location, each used only when its flag is
	/// "1". Without extended settings, the default background is reloaded when Args[7] is "1". Args
	/// must already hold the new arguments, which ShowTalk ensures by copying them before calling
	/// SetMessagePosition.
	/// </summary>
	public void HighEndBoxSetting(int pos)
	{
		if (this.b_BoxIsHighEnd)
		{
			string[] settings = this.Args[16].Split(new char[]
			{
				'|'
			});
			// Backgrounds, in either branch, load only when Args[7] is "1".
			if (settings.Length >= 1 && this.Args[7].Equals("1"))
			{
				string[] background = settings[0].Split(new char[]
				{
					','
				});
				if (background[0].Equals("1"))
				{
					this.doubleMessageBoxes[this.currentMessage].SetMessageBoxBG(OBitmap.LoadBitmap(PathHelper.GetUIPath(background[1])));
				}
				else
				{
					this.doubleMessageBoxes[this.currentMessage].SetMessageBoxBG(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.backImage.strName)));
				}
			}
			if (settings.Length >= 2)
			{
				string[] position = settings[1].Split(new char[]
				{
					','
				});
				if (position[0].Equals("1"))
				{
					// For a part 1 of '1,40,300', the box moves to (40, 300), replacing the
					// position chosen by pos.
					Vector2 location = new Vector2(int.Parse(position[1]), int.Parse(position[2]));
					this.doubleMessageBoxes[this.currentMessage].SetMessageBoxLocation((int)location.x, (int)location.y);
				}
			}
		}
		else if (this.Args[7].Equals("1"))
		{
			this.doubleMessageBoxes[this.currentMessage].SetMessageBoxBG(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.backImage.strName)));
		}
	}

	/// <summary>
	/// Starts a new message, reading args by index: 0 name, 1 name color, 2 text, 3 face image, 4
	/// face side ("0" for the left layout), 5 position for SetMessagePosition, 7 "1" to show the
	/// background and name box, and 16 the optional extended settings. Only the chosen box is set
	/// up, and drawing is handed to UpdateMessage with init true.
	/// </summary>
	public void ShowTalk(string[] args, bool showUpdate)
	{
		// Long touches and single clicks each notify OInput in their own way before the message
		// starts.
		if (OInput.OnTouchLong)
		{
			OInput.SendValidClickToIOSInterval();
		}
		else
		{
			OInput.SendValidClickToIOS();
		}
		// Cached so ReFresh can rebuild the same message later.
		this.CachCurList(args);
		bool isAligned = false;
		this.aniBegin = true;
		if (args.Length >= 17)
		{
			this.b_BoxIsHighEnd = true;
		}
		else
		{
			this.b_BoxIsHighEnd = false;
		}
		if (this.b_BoxIsHighEnd)
		{
			string[] settings = args[16].Split(new char[]
			{
				'|'
			});
			// Part 3 of the extended settings chooses the box. Type 0 keeps the default box 3. Any
			// other type uses alignmentpos both as the box index and as the position passed to
			// SetMessagePosition, and clickdispose 1 makes the box vanish when the message ends.
			if (settings.Length >= 4)
			{
				AdanceTextData adanceTextData = new AdanceTextData(settings[3]);
				if (adanceTextData != null)
				{
					if (adanceTextData.type == 0)
					{
						this.currentMessage = 3;
						isAligned = false;
					}
					else
					{
						this.currentMessage = adanceTextData.alignmentpos;
						isAligned = true;
						if (adanceTextData.clickdispose == 1)
						{
							this.disposeOnClick = true;
						}
					}
				}
			}
			else
			{
				this.currentMessage = 3;
				isAligned = false;
			}
		}
		else
		{
			this.currentMessage = 3;
			isAligned = false;
		}
		// Only the loop pass matching currentMessage does any work; the other boxes keep their
		// current state.
		for (int i = 0; i < this.doubleMessageBoxes.Length; i++)
		{
			if (i == this.currentMessage)
			{
				this.doubleMessageBoxes[i].MessageBoxDisplay = true;
				// Args must be set before SetMessagePosition because HighEndBoxSetting reads it.
				this.Args = (string[])args.Clone();
				this.FastShowText = showUpdate;
				if (!isAligned)
				{
					this.SetMessagePosition(Convert.ToInt32(args[5]));
				}
				else
				{
					this.SetMessagePosition(this.currentMessage);
				}
				// Resets any speed code left over from the previous message.
				this.DrawSpeed = this.TempSpeed;
				this.doubleMessageBoxes[i].MessageBoxBGDisplay = args[7].Equals("1");
				this.doubleMessageBoxes[i].NameBoxDisplay = (args[7].Equals("1") && args[0].Length > 0);
				// Menu buttons are hidden for every new message.
				for (int j = 0; j < this.m_menuButtons.Length; j++)
				{
					if (this.m_menuButtons[j] != null)
					{
						this.m_menuButtons[j].SetDisplay(false);
					}
				}
				this.doubleMessageBoxes[i].TextViewportDisplay = (args[2].Length > 0);
				this.doubleMessageBoxes[i].NameTextDisplay = (args[0].Length > 0);
				if (this.doubleMessageBoxes[i].NameTextDisplay)
				{
					this.doubleMessageBoxes[i].ClearNameText();
					// The name is expanded with code 210, so color arguments stay as text and
					// backslashes become slashes. It is added to the replay with flag true, while
					// the message text below uses false.
					string text = CMessage.MadeStringForBlock(args[0], 0, 210);
					this.currentName = text;
					OVal.system.replay.Add(text, true);
					// A non-empty args[1] overrides the default talk color for the name.
					if (args[1].Length > 0)
					{
						this.doubleMessageBoxes[i].SetNameText(text, new OColor(args[1]));
					}
					else
					{
						this.doubleMessageBoxes[i].SetNameText(text, this.color);
					}
					if (this.data.Name.isCenter)
					{
						this.doubleMessageBoxes[i].SetNameCenter();
					}
					else
					{
						this.doubleMessageBoxes[i].SetNameLocation(this.data.Name.textX, this.data.Name.textY);
					}
				}
				else
				{
					this.currentName = string.Empty;
				}
				this.FaceOfsX = 0;
				// A face shows only when the text viewport shows and args[3] names an image.
				this.doubleMessageBoxes[i].FaceBoxDisplay = (this.doubleMessageBoxes[i].TextViewportDisplay && args[3].Length > 0);
				if (this.doubleMessageBoxes[i].FaceBoxDisplay)
				{
					this.doubleMessageBoxes[i].SetFace(OBitmap.LoadBitmap("Game/Graphics/Face/" + args[3]));
					// args[4] "0" keeps the face on the left; any other value mirrors the three
					// face styles against MessageBoxWidth.
					if (args[4].Equals("0"))
					{
						switch (this.data.FaceStyle)
						{
						// Style 0 puts the face at the bottom-left and shifts the text viewport
						// right by FaceWidth. Style 1 puts the face in the bordered box at
						// FaceBorderX and FaceBorderY, aligned to its bottom. Style 2 places it at
						// minus one face height on y.
						case 0:
							this.FaceOfsX = UMessageBox.FaceWidth;
							this.doubleMessageBoxes[i].SetFaceBoxLocation(0, this.doubleMessageBoxes[i].MessageBoxHeight - UMessageBox.FaceHeight);
							this.doubleMessageBoxes[i].SetTextViewportLocation((int)(this.doubleMessageBoxes[i].getTextViewportLocation().x + UMessageBox.FaceWidth), -(int)UMessageBox.getTextViewportLocation().y);
							break;
						case 1:
							this.doubleMessageBoxes[i].SetFaceBoxLocation(this.data.Talk.FaceBorderX, this.data.Talk.FaceBorderY);
							this.doubleMessageBoxes[i].SetFaceLocation(0, this.doubleMessageBoxes[i].FaceBoxHeight - UMessageBox.FaceHeight);
							this.FaceOfsX = 0;
							break;
						case 2:
							this.FaceOfsX = 0;
							this.doubleMessageBoxes[i].SetFaceBoxLocation(0, -this.doubleMessageBoxes[i].FaceHeight);
							break;
						}
					}
					else
					{
						this.FaceOfsX = 0;
						switch (this.data.FaceStyle)
						{
						case 0:
							// Right-side style 0 sets x to MessageBoxWidth minus FaceWidth, for
							// example 800 - 160 = 640.
							this.doubleMessageBoxes[i].SetFaceBoxLocation(this.doubleMessageBoxes[i].MessageBoxWidth - this.doubleMessageBoxes[i].FaceWidth, this.doubleMessageBoxes[i].MessageBoxHeight - this.doubleMessageBoxes[i].FaceHeight);
							break;
						case 1:
							this.doubleMessageBoxes[i].SetFaceBoxLocation(this.doubleMessageBoxes[i].MessageBoxWidth - (this.doubleMessageBoxes[i].FaceBoxWidth + this.data.Talk.FaceBorderX), this.data.Talk.FaceBorderY);
							this.doubleMessageBoxes[i].SetFaceLocation(0, this.doubleMessageBoxes[i].FaceBoxHeight - this.doubleMessageBoxes[i].FaceHeight);
							break;
						case 2:
							this.doubleMessageBoxes[i].SetFaceBoxLocation(this.doubleMessageBoxes[i].MessageBoxWidth - this.doubleMessageBoxes[i].FaceWidth, -this.doubleMessageBoxes[i].FaceHeight);
							break;
						}
					}
				}
				// The raw text is kept in MessageText; the final check in UpdateMessage then calls
				// Refresh, which converts it and restarts drawing from the converted string.
				this.MessageText = args[2];
				// The replay receives the text expanded with code 0, which drops color arguments.
				OVal.system.replay.Add(CMessage.MadeStringForBlock(args[2], 0, 0), false);
				this.MessageShowing = true;
				this.isTextNull = this.MessageText.Length == 0;
				// Until Refresh runs, ShowingText holds a copy of the raw text.
				this.ShowingText = this.MessageText.Clone().ToString();
				this.UpdateMessage(this.FastShowText, true);
			}
		}
	}

	/// <summary>
	/// Copies the list element by element; a null or empty list leaves the previous cache
	/// untouched.
	/// </summary>
	public void CachCurList(string[] list)
	{
		if (list == null || list.Length <= 0)
		{
			return;
		}
		this.cachMessage = new string[list.Length];
		for (int i = 0; i < list.Length; i++)
		{
			this.cachMessage[i] = list[i];
		}
	}

	/// <summary>
	/// Redraws the cached message at normal speed, but only while the static message layer is
	/// displayed.
	/// </summary>
	public void ReFresh()
	{
		if (this.cachMessage == null || !UMessageBox.MessageBoxDisplay)
		{
			return;
		}
		this.ShowTalk(this.cachMessage, false);
	}

	/// <summary>
	/// Clears every box and destroys the menu buttons held in m_menuButtons.
	/// </summary>
	public void Dispose()
	{
		for (int i = 0; i < this.doubleMessageBoxes.Length; i++)
		{
			this.doubleMessageBoxes[i].InitAndClearAll();
		}
		for (int j = 0; j < this.m_menuButtons.Length; j++)
		{
			if (this.m_menuButtons[j] != null)
			{
				this.m_menuButtons[j].DestroyBtn();
			}
		}
	}

	/// <summary>
	/// Per-frame entry point; FastShowText is the showUpdate flag from the last ShowTalk.
	/// </summary>
	public void update()
	{
		this.UpdateMessage(this.FastShowText, false);
	}

	/// <summary>
	/// Resets all drawing state so IsShowing turns false. A box marked disposeOnClick is also
	/// cleared and deactivated, and the flag is reset so later messages keep their box.
	/// </summary>
	public void TerminateMessage()
	{
		this.MessageText = string.Empty;
		this.MessageShowing = false;
		this.ShowingText = string.Empty;
		this.DrawWait = 0;
		this.WaitPress = false;
		this.isTextNull = false;
		if (this.disposeOnClick)
		{
			this.doubleMessageBoxes[this.currentMessage].ClearAllText();
			this.doubleMessageBoxes[this.currentMessage].messageBox.SetActive(false);
			this.disposeOnClick = false;
		}
	}

	/// <summary>
	/// Skipping is active during a long touch or while quickRun is set.
	/// </summary>
	public bool IsSpeedread()
	{
		return OInput.OnTouchLong || OVal.system.quickRun;
	}

	/// <summary>
	/// OVal.bLoadPre counts the same as a click.
	/// </summary>
	public bool IsNextMessage()
	{
		return OVal.bLoadPre || OInput.OnTouchClick();
	}

	public bool IsAutoNext()
	{
		return OVal.system.autoRun;
	}

	/// <summary>
	/// Auto only toggles autoRun and leaves the screen as it is. Every other type hides the menu,
	/// the floating button (data version 104 or later), the language button in its listed cases and
	/// all text-choice buttons, then replaces OVal.scene.
	/// </summary>
	public void MenubuttonClick(string type)
	{
		OInput.SendValidClickToIOS();
		if (type == "Auto")
		{
			OVal.system.autoRun = !OVal.system.autoRun;
		}
		else
		{
			OVal.canvas.menu.SetDisplay(false);
			if (OVal.DataVersion >= 104)
			{
				OVal.canvas.sFloatButton.SetDisplay(false);
			}
            this.isShowMessageBox = true;
			if (!OVal.isNormalGame && OVal.haveJianFanMenu == 1 && LocalLang.preLang != LangType.CN_TW && LocalLang.preLang != LangType.EN)
			{
				OVal.canvas.langButton.SetDisplay(false);
			}
			for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
			{
				OVal.canvas.TextChoice.listUBtn[i].SetDisplay(false);
			}
			switch (type)
			{
			case "Save":
				OVal.canvas.message.AllMsgFadeOut();
				OVal.scene = new SFile(false, true, null);
				break;
			case "Load":
				OVal.canvas.message.AllMsgFadeOut();
				OVal.scene = new SFile(false, false, null);
				break;
			// MenuIndex 10001 selects the built-in SMenu; any other index is a custom SCUI screen,
			// rebuilt in place when an SCUI is already the scene.
			case "Menu":
				if (OVal.data.system.MenuIndex != 10001)
				{
					if (OVal.scene is SCUI)
					{
						OVal.scene.dispose();
						OVal.scene.build(OVal.data.system.MenuIndex);
						OVal.scene.Init();
					}
					else
					{
						OVal.scene = new SCUI(OVal.data.system.MenuIndex);
					}
				}
				else
				{
					OVal.canvas.message.AllMsgFadeOut();
					OVal.scene = new SMenu();
				}
				break;
			case "Replay":
				OVal.canvas.message.AllMsgFadeOut();
				OVal.scene = new SReplay();
				break;
			}
		}
	}

	/// <summary>
	/// Draws one frame of the active message; f forces drawing through a pause, and init is true
	/// only for the call from ShowTalk. A frame either waits on a pause, handles input after the
	/// text has finished, counts down DrawWait, or runs the loop that consumes ShowingText until a
	/// mode limit or a control code stops it.
	/// </summary>
	public void UpdateMessage(bool f, bool init = false)
	{
		// While paused by code 207, nothing is drawn until a click or the load flag clears the
		// pause, unless f or skipping overrides it.
		if (this.pause && !f && !this.IsSpeedread())
		{
			if (this.IsNextMessage())
			{
				this.pause = false;
			}
		}
		else
		{
			// With all text drawn, auto mode ends the message once AutoWaitCount reaches 0. Input,
			// skipping or an empty message end it at once if nothing is left, and the frame stops
			// there.
			if (this.WaitPress)
			{
				if (this.AutoWaitCount > 0)
				{
					this.AutoWaitCount--;
				}
				if (this.IsAutoNext() && this.AutoWaitCount == 0 && this.ShowingText.Length <= 0)
				{
					this.TerminateMessage();
					this.WaitPress = false;
				}
				if (this.IsSpeedread() || this.IsNextMessage() || this.isTextNull)
				{
					if (this.ShowingText.Length <= 0)
					{
						this.TerminateMessage();
					}
					this.WaitPress = false;
					return;
				}
			}
			// fastForward marks a skip or click during drawing; it lifts the per-character limits
			// and drops pause codes.
			bool fastForward = false;
			if (this.IsSpeedread())
			{
				fastForward = true;
				this.DrawSpeed = this.TempSpeed;
				this.DrawWait = 0;
			}
			if (this.ShowingText.Length >= 0)
			{
				if (this.IsNextMessage())
				{
					fastForward = true;
					this.DrawSpeed = this.TempSpeed;
					this.DrawWait = 0;
				}
				// DrawWait delays drawing by whole frames; skipping bypasses it.
				if (this.DrawWait > 0 && !this.IsSpeedread())
				{
					this.DrawWait--;
					return;
				}
				else
				{
					// Skipping forces mode 102; otherwise the mode is reloaded from OVal.ReadSpeed
					// on every pass, so a settings change applies mid-message.
					if (this.IsSpeedread())
					{
						this.ShowTextType = 102;
					}
					else
					{
						this.LoadFontReadSpeedSetting();
					}
					// Counted modes use LoopTime as the per-pass budget; when more than 500
					// characters remain, the budget drops to 2.
					if (this.ShowTextType > 0)
					{
						this.LoopTime = this.ShowTextType;
						if (this.ShowingText.Length > 500)
						{
							this.LoopTime = 2;
						}
					}
					// Each pass removes one character from the front of ShowingText; control codes
					// read their bracketed argument through TextToTemp, which removes that too.
					while (this.ShowingText.Length > 0)
					{
						string text = this.ShowingText.Substring(0, 1);
						this.ShowingText = this.ShowingText.Substring(1);
						char c = text.ToCharArray()[0];
						// A line end moves the write point down 1.5 font heights and back to x 0;
						// mode 101 then waits 4 frames, so it shows one line at a time.
						if (c == (int)CONTROL_CODES.LINE_END)
						{
							this.doubleMessageBoxes[this.currentMessage].writePoint.y -= UFont.fontHeight * 1.5f;
							this.doubleMessageBoxes[this.currentMessage].writePoint.x = 0f;
							if (this.ShowTextType == 101)
							{
								this.DrawWait = 4;
								break;
							}
						}
						else if (c == '\u00c9')
						{
							// Code 201 adds its bracketed frame count to DrawWait and ends the
							// pass, so "[30]" delays the next characters by 30 frames plus
							// DrawSpeed.
							this.DrawWait += Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
							break;
						}
						else if (c == (int)CONTROL_CODES.COLOR)
						{
							// Code 202 sets the color for all following characters, parsing an
							// 'r,g,b' argument that may use a full-width comma.
							this.color = new OColor(this.TextToTemp("[", "]", "\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]"));
						}
						else if (c == '\u00cb')
						{
							// Code 203 changes DrawSpeed to its argument unless TempSpeed is 5.
							if (this.TempSpeed != 5)
							{
								this.DrawSpeed = Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
							}
							else
							{
								this.DrawSpeed = this.TempSpeed;
							}
						}
						else
						{
							// Codes 204 and 205 add 10 and 5 frames of wait, and 206 ends the
							// message. Code 207 pauses until input unless the pass is
							// fast-forwarding, in which case it is simply dropped.
							if (c == '\u00cc')
							{
								this.DrawWait += 10;
								break;
							}
							if (c == '\u00cd')
							{
								this.DrawWait += 5;
								break;
							}
							if (c == '\u00ce')
							{
								this.TerminateMessage();
								break;
							}
							if (c == '\u00cf')
							{
								if (!fastForward)
								{
									this.pause = true;
									break;
								}
							}
							else if (c == (int)CONTROL_CODES.S_VAR)
							{
								// Codes 208, 209 and 210 push the variable, extra variable or game
								// string (ids are 1-based) back onto the front of ShowingText, so
								// its content is drawn and parsed like normal text.
								int varId = Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
								this.ShowingText = OVal.system.vars.GetVar(varId - 1) + this.ShowingText;
							}
							else if (c == (int)CONTROL_CODES.S_VAR_EX)
							{
								int exVarId = Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
								this.ShowingText = OVal.system.varsEx.GetExVar(exVarId - 1) + this.ShowingText;
							}
							else if (c == (int)CONTROL_CODES.VAR_BLOCK)
							{
								int stringId = Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
								this.ShowingText = CMessage.MadeStringForBlock(OVal.system.strGame.GetString(stringId - 1), 0, 210) + this.ShowingText;
							}
							else
							{
								// Code 211 ends the pass with a one-frame wait; 212 returns the
								// write point to x 0 without moving down.
								if (c == '\u00d3')
								{
									this.DrawWait = 1;
									break;
								}
								if (c == '\u00d4')
								{
									this.doubleMessageBoxes[this.currentMessage].writePoint.x = 0f;
								}
								else
								{
									// Plain characters are appended in the current color.
									this.doubleMessageBoxes[this.currentMessage].SetTextAppend(text, this.color);
									if (!fastForward)
									{
										// Without fast-forward, modes 1 to 10 stop after LoopTime
										// characters and modes up to 100 stop after one; 101 and
										// 102 keep going.
										if (this.ShowTextType > 0 && this.ShowTextType <= 10)
										{
											this.LoopTime--;
											if (this.LoopTime <= 0)
											{
												break;
											}
										}
										else if (this.ShowTextType <= 100)
										{
											break;
										}
									}
									else if (this.ShowTextType == 102)
									{
										// In fast-forward mode 102, the init call runs Refresh at
										// the first character so the converted text replaces the
										// raw copy. After that, the LoopTime budget ends the pass
										// only while more than 500 characters remain.
										if (init)
										{
											this.Refresh();
											init = false;
										}
										else if (this.ShowingText.Length > 500)
										{
											this.LoopTime--;
											if (this.LoopTime <= 0)
											{
												break;
											}
										}
									}
								}
							}
						}
					}
					// DrawSpeed adds a per-pass delay on top of any wait codes.
					this.DrawWait += this.DrawSpeed;
					// An emptied queue switches to waiting for input and starts the 60-frame auto
					// countdown when auto mode is on.
					if (this.ShowingText.Length <= 0)
					{
						this.ShowingText = string.Empty;
						this.WaitPress = true;
						this.currentName = string.Empty;
						this.aniBegin = false;
						if (this.IsAutoNext() && this.AutoWaitCount <= 0)
						{
							this.AutoWaitCount = 60;
						}
					}
				}
			}
			// Raw text still in MessageText means ShowTalk has just run: Refresh clears what the
			// first pass drew and loads the converted text for the next frame.
			if (this.MessageText.Length > 0)
			{
				this.MessageShowing = true;
				this.Refresh();
			}
		}
	}

	/// <summary>
	/// Returns the message as plain text. MadeStringForBlock with code 0 first expands variables
	/// and drops color arguments, and the loop then removes line ends and color codes and expands
	/// any variable codes still left.
	/// </summary>
	public string GetChatMessage(string str)
	{
		str = CMessage.MadeStringForBlock(str, 0, 0);
		string result = string.Empty;
		if (str.Length >= 0)
		{
			while (str.Length > 0)
			{
				string letter = str.Substring(0, 1);
				str = str.Substring(1);
				char c = letter.ToCharArray()[0];
				if (c == (int)CONTROL_CODES.LINE_END)
				{
					continue;
				}
				if (c == (int)CONTROL_CODES.COLOR)
				{
					string colorHex = string.Empty;
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
					str = parts[1];
					OColor color = new OColor(parts[0]);
					colorHex += color.R.ToString("x8");
					Debug.Log("XXXXXXXXXXXXXXXXXXXXX=" + colorHex);
					continue;
				}
				if (c == (int)CONTROL_CODES.S_VAR)
				{
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = parts[1];
					int varId = Convert.ToInt32(parts[0]);
					str = OVal.system.vars.GetVar(varId - 1) + str;
					continue;
				}
				if (c == (int)CONTROL_CODES.S_VAR_EX)
				{
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = parts[1];
					int exVarId = Convert.ToInt32(parts[0]);
					str = OVal.system.varsEx.GetExVar(exVarId - 1) + str;
					continue;
				}
				if (c == (int)CONTROL_CODES.VAR_BLOCK)
				{
					string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = parts[1];
					int stringId = Convert.ToInt32(parts[0]);
					str = CMessage.MadeStringForBlock(OVal.system.strGame.GetString(stringId - 1), 0, 210) + str;
					continue;
				}
				result += letter;
			}
		}
		return result;
	}

	private bool IsNewLineAuto(string smin, int TDrawX)
	{
		return false;
	}

	/// <summary>
	/// Restarts drawing from MessageText. It clears the box's talk text, resets the color to the
	/// default, converts the text with MadeStringForMessage and empties MessageText so the
	/// conversion happens once.
	/// </summary>
	private void Refresh()
	{
		this.DrawWait = 0;
		this.WaitPress = false;
		this.ShowingText = string.Empty;
		if (this.doubleMessageBoxes[this.currentMessage].IsActiveText)
		{
			this.doubleMessageBoxes[this.currentMessage].ClearTalkText();
		}
		this.color = OVal.data.system.FontTalkColor;
		this.ShowingText = this.MessageText;
		this.ShowingText = CMessage.MadeStringForMessage(this.ShowingText);
		this.isTextNull = this.ShowingText.Length == 0;
		this.MessageText = string.Empty;
	}

	private string ReMakerNn(string str)
	{
		if (!UMessageBox.MessageBoxBGDisplay)
		{
			return str;
		}
		str = str.Replace("\\\\[Nn]\\\\[Nn]", "\\\\m");
		Regex regex = new Regex(str);
		string[] parts = regex.Split("\\\\[Nn]");
		if (parts.Length <= 0)
		{
			return str;
		}
		string result = string.Empty;
		for (int i = 0; i < parts.Length - 1; i++)
		{
			result += parts[i];
		}
		result += parts[parts.Length - 1];
		return result;
	}

	/// <summary>
	/// Turns backslash escapes into single control characters: \N and |n become 200, \C 202, \|
	/// 204, \. 205, \W 201, \&gt; 206, \= 207, \V 208, \X 209, \T 210, \S 203, \M 212 and \L 211.
	/// Bracketed arguments stay right after their code for TextToTemp to read.
	/// </summary>
	public static string TextAnalysis(string str)
	{
		string text = str;
		text = text.Replace("|n", CMessage.CharToAscii(200));
		text = Regex.Replace(text, "\\\\[Nn]", CMessage.CharToAscii(200));
		// \|N is handled before the \| wait escape, so it becomes a line end rather than a wait
		// followed by the letter.
		text = Regex.Replace(text, "\\\\\\|[Nn]", CMessage.CharToAscii(200));
		text = Regex.Replace(text, "\\\\[Cc]([[0-9]+,[0-9]+,[0-9]+])", CMessage.CharToAscii(202) + "$1");
		text = Regex.Replace(text, "\\\\\\|", CMessage.CharToAscii(204));
		text = Regex.Replace(text, "\\\\\\.", CMessage.CharToAscii(205));
		text = Regex.Replace(text, "\\\\[Ww]([[0-9]+])", CMessage.CharToAscii(201) + "$1");
		text = Regex.Replace(text, "\\\\>", CMessage.CharToAscii(206));
		text = Regex.Replace(text, "\\\\=", CMessage.CharToAscii(207));
		text = Regex.Replace(text, "\\\\[Vv]([[0-9]+])", CMessage.CharToAscii(208) + "$1");
		text = Regex.Replace(text, "\\\\[Xx]([[0-9]+])", CMessage.CharToAscii(209) + "$1");
		text = Regex.Replace(text, "\\\\[Tt]([[0-9]+])", CMessage.CharToAscii(210) + "$1");
		text = Regex.Replace(text, "\\\\[Ss]([[0-9]+])", CMessage.CharToAscii(203) + "$1");
		text = Regex.Replace(text, "\\\\[Mm]", CMessage.CharToAscii(212));
		return Regex.Replace(text, "\\\\[Ll]", CMessage.CharToAscii(211));
	}

	/// <summary>
	/// Chat variant: forward slashes become backslashes first, which accepts the slash form
	/// MadeStringForBlock outputs. Only the color, variable, extra variable and string-block
	/// escapes are converted.
	/// </summary>
	public static string TextAnalysis1(string str)
	{
		str = str.Replace("/", "\\");
		string text = str;
		text = Regex.Replace(text, "\\\\[Cc]([[0-9]+,[0-9]+,[0-9]+])", CMessage.CharToAscii(202) + "$1");
		text = Regex.Replace(text, "\\\\[Vv]([[0-9]+])", CMessage.CharToAscii(208) + "$1");
		text = Regex.Replace(text, "\\\\[Xx]([[0-9]+])", CMessage.CharToAscii(209) + "$1");
		return Regex.Replace(text, "\\\\[Tt]([[0-9]+])", CMessage.CharToAscii(210) + "$1");
	}

	/// <summary>
	/// Removes formatting escapes for plain-text display: \N becomes a newline, and the wait,
	/// color, speed, \|, \., \&gt;, \=, variable and block escapes are deleted along with their
	/// arguments.
	/// </summary>
	public static string TextAnalysisNull(string str)
	{
		string text = str;
		Regex regex = new Regex("\\\\[Nn]");
		text = regex.Replace(text, "\n");
		regex = new Regex("\\\\[Ww]\\[([0-9| ]+)]");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\[Cc]\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\[Ss]\\[([0-9| ]+)]");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\\\|");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\\\.");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\\\>");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\\\=");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\[Vv]\\[([0-9| ]+)]");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\[Xx]\\[([0-9| ]+)]");
		text = regex.Replace(text, string.Empty);
		regex = new Regex("\\\\[Tt]\\[([0-9| ]+)]");
		return regex.Replace(text, string.Empty);
	}

	/// <summary>
	/// Expands a string for names and replay entries. index counts nesting through string blocks,
	/// and once it reaches 20 after the increment the call returns an empty string. With code 0,
	/// color arguments are dropped; other codes keep the bracketed argument text in the output. All
	/// other characters, including other control codes, pass through unchanged.
	/// </summary>
	public static string MadeString(string str, int index, int code)
	{
		index++;
		if (index >= 20)
		{
			return string.Empty;
		}
		str = CMessage.TextAnalysis(str);
		string result = string.Empty;
		while (str.Length > 0)
		{
			string letter = str.Substring(0, 1);
			str = str.Substring(1);
			char c = letter.ToCharArray()[0];
			if (c == (int)CONTROL_CODES.COLOR)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
				str = parts[1];
				if (code != 0)
				{
					result += parts[0];
				}
			}
			else if (c == (int)CONTROL_CODES.S_VAR)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int varId = Convert.ToInt32(parts[0]);
				result += OVal.system.vars.GetVar(varId - 1);
			}
			else if (c == (int)CONTROL_CODES.S_VAR_EX)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int exVarId = Convert.ToInt32(parts[0]);
				result += OVal.system.varsEx.GetExVar(exVarId - 1);
			}
			else if (c == (int)CONTROL_CODES.VAR_BLOCK)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int stringId = Convert.ToInt32(parts[0]);
				result += CMessage.MadeStringForBlock(OVal.system.strGame.GetString(stringId - 1), index, code);
			}
			else
			{
				result += letter;
			}
		}
		return result;
	}

	/// <summary>
	/// Chat variant of MadeString with no depth counter: colors stay as code 202 for MadeChatColor,
	/// and blocks are expanded recursively through MadeChatString.
	/// </summary>
	public static string MadeChatString(string str, int index, int code)
	{
		str = CMessage.TextAnalysis1(str);
		string result = string.Empty;
		while (str.Length > 0)
		{
			string letter = str.Substring(0, 1);
			str = str.Substring(1);
			char c = letter.ToCharArray()[0];
			if (c == (int)CONTROL_CODES.S_VAR)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int varId = Convert.ToInt32(parts[0]);
				result += OVal.system.vars.GetVar(varId - 1);
			}
			else if (c == (int)CONTROL_CODES.S_VAR_EX)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int exVarId = Convert.ToInt32(parts[0]);
				result += OVal.system.varsEx.GetExVar(exVarId - 1);
			}
			else if (c == (int)CONTROL_CODES.VAR_BLOCK)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int stringId = Convert.ToInt32(parts[0]);
				result += CMessage.MadeChatString(OVal.system.strGame.GetString(stringId - 1), index, code);
			}
			else
			{
				result += letter;
			}
		}
		return result;
	}

	/// <summary>
	/// Turns each 202 color code into a rich-text color tag using the next entry of colors, in the
	/// form '[r,g,b]'; for example, '[255,128,0]' becomes &lt;color=#FF8000&gt;. Each later color
	/// closes the previous tag, codes without a matching entry produce no tag, and one closing tag
	/// is added at the end if any color was used.
	/// </summary>
	public static string MadeChatColor(string str, string[] colors)
	{
		string result = string.Empty;
		bool isFirstColor = true;
		bool hasColor = false;
		int colorIndex = 0;
		while (str.Length > 0)
		{
			string letter = str.Substring(0, 1);
			str = str.Substring(1);
			char c = letter.ToCharArray()[0];
			if (c == (int)CONTROL_CODES.COLOR)
			{
				string hexColor = string.Empty;
				if (colorIndex < colors.Length)
				{
					string rgb = colors[colorIndex].Replace("[", string.Empty).Replace("]", string.Empty);
					string[] rgbParts = rgb.Split(new char[]
					{
						','
					});
					for (int i = 0; i < rgbParts.Length; i++)
					{
						hexColor += string.Format("{0:X2}", int.Parse(rgbParts[i]));
					}
				}
				if (isFirstColor)
				{
					if (hexColor != string.Empty)
					{
						result = result + "<color=#" + hexColor + ">";
					}
					isFirstColor = false;
				}
				else if (hexColor != string.Empty)
				{
					result += "</color>";
					result = result + "<color=#" + hexColor + ">";
				}
				if (hexColor != string.Empty)
				{
					colorIndex++;
					hasColor = true;
				}
			}
			else
			{
				result += letter;
			}
		}
		if (hasColor && colors.Length > 0)
		{
			result += "</color>";
		}
		return result;
	}

	/// <summary>
	/// Runs MadeString, and if a \V or \T escape with a bracket still matches the result, runs
	/// again on it. Unless code is 215, backslashes are then turned into forward slashes.
	/// </summary>
	public static string MadeStringForBlock(string str, int index, int code)
	{
		string text = CMessage.MadeString(str, index, code);
		Regex regex = new Regex("\\\\[VvTtVv]([[0-9]+])");
		Match match = regex.Match(text);
		if (match.Success)
		{
			text = CMessage.MadeStringForBlock(text, index, code);
		}
		if (code != 215)
		{
			text = text.Replace('\\', '/');
		}
		return text;
	}

	/// <summary>
	/// Expands only variables and string blocks, leaving every other control code for
	/// UpdateMessage; blocks go through MadeStringForMessage, which converts their escapes too.
	/// </summary>
	public static string MadeMessage(string str)
	{
		str = CMessage.TextAnalysis(str);
		string result = string.Empty;
		while (str.Length > 0)
		{
			string letter = str.Substring(0, 1);
			str = str.Substring(1);
			char c = letter.ToCharArray()[0];
			if (c == (int)CONTROL_CODES.S_VAR)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int varId = Convert.ToInt32(parts[0]);
				result += OVal.system.vars.GetVar(varId - 1);
			}
			else if (c == (int)CONTROL_CODES.S_VAR_EX)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int exVarId = Convert.ToInt32(parts[0]);
				result += OVal.system.varsEx.GetExVar(exVarId - 1);
			}
			else if (c == (int)CONTROL_CODES.VAR_BLOCK)
			{
				string[] parts = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = parts[1];
				int stringId = Convert.ToInt32(parts[0]);
				result += CMessage.MadeStringForMessage(OVal.system.strGame.GetString(stringId - 1));
			}
			else
			{
				result += letter;
			}
		}
		return result;
	}

	/// <summary>
	/// Reruns MadeMessage while a \V or \T escape with a bracket remains in the result.
	/// </summary>
	public static string MadeStringForMessage(string str)
	{
		string text = CMessage.MadeMessage(str);
		Regex regex = new Regex("\\\\[VvTtVv]([[0-9]+])");
		Match match = regex.Match(text);
		if (match.Success)
		{
			text = CMessage.MadeStringForMessage(text);
		}
		return text;
	}

	/// <summary>
	/// Reads the bracketed argument at the front of ShowingText and removes it, assuming the first
	/// '[' is at index 0 as it is right after a control code. For ShowingText "[15]abc", it takes
	/// "[15]", leaves "abc" and returns "15" through the capture group of rex.
	/// </summary>
	public string TextToTemp(string s, string e, string rex)
	{
		int start = this.ShowingText.IndexOf(s);
		int end = this.ShowingText.IndexOf(e);
		int length = end - start + 1;
		string input = this.ShowingText.Substring(start, length);
		this.ShowingText = this.ShowingText.Substring(length);
		return Regex.Replace(input, rex, "$1");
	}

	/// <summary>
	/// Static form for a separate string: returns the text between the first s and the first e, and
	/// the rest of str after them. The removal length assumes s is the first character, so
	/// "[12]rest" gives "12" and "rest". The first element is passed through String.Replace of rex
	/// with "$1".
	/// </summary>
	public static string[] TextToTemp(string str, string s, string e, string rex)
	{
		string text = str.Substring(str.IndexOf(s) + 1, str.IndexOf(e) - (str.IndexOf(s) + 1));
		str = str.Substring(text.Length + s.Length + e.Length);
		return new string[]
		{
			text.Replace(rex, "$1"),
			str
		};
	}

	/// <summary>
	/// Makes a one-character string from a code; for example, 200 gives the character used as
	/// LINE_END.
	/// </summary>
	public static string CharToAscii(int num)
	{
		return Convert.ToString((char)num);
	}

	/// <summary>
	/// Maps OVal.ReadSpeed to a drawing mode: 0 gives 102 (all at once), 1 gives 101 (line by
	/// line), 2 gives two characters per pass, and anything else gives 0 (one character). Every
	/// branch sets TempSpeed to 0.
	/// </summary>
	private void LoadFontReadSpeedSetting()
	{
		if (OVal.ReadSpeed == 0)
		{
			this.ShowTextType = 102;
			this.TempSpeed = 0;
		}
		else if (OVal.ReadSpeed == 1)
		{
			this.ShowTextType = 101;
			this.TempSpeed = 0;
		}
		else if (OVal.ReadSpeed == 2)
		{
			this.ShowTextType = 2;
			this.TempSpeed = 0;
		}
		else
		{
			this.ShowTextType = 0;
			this.TempSpeed = 0;
		}
	}

	/// <summary>
	/// Builds the four boxes, each typed by its index, and gives each the default background,
	/// location, name box and face border from the message box data. The shared fields are
	/// reassigned with the same values on every pass.
	/// </summary>
	private void SetDoubleMess()
	{
		for (int i = 0; i < this.doubleMessageBoxes.Length; i++)
		{
            this.doubleMessageBoxes[i] = new UDoubleMessageBox((DoubleMessageboxtype)i);
			this.LoadFontReadSpeedSetting();
			this.DrawSpeed = this.TempSpeed;
			this.data = OVal.data.system.MessageBox;
			this.ShowingText = string.Empty;
			this.MessageText = string.Empty;
			this.isTextNull = false;
			this.color = OVal.data.system.FontTalkColor;
			this.doubleMessageBoxes[i].SetMessageBoxBG(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.backImage.strName)));
			this.doubleMessageBoxes[i].SetMessageBoxLocation(this.data.Talk.backX, OVal.data.GHeight - (this.data.Talk.backY + UMessageBox.MessageBoxHeight));
			this.doubleMessageBoxes[i].MessageBoxBGDisplay = false;
			this.doubleMessageBoxes[i].SetTextViewportLocation(this.data.Talk.textX, this.data.Talk.textY);
			this.doubleMessageBoxes[i].SetNameBoxLocation(this.data.Name.backX, this.data.Name.backY);
			this.doubleMessageBoxes[i].SetNameBoxBG(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Name.backImage.strName)));
			this.doubleMessageBoxes[i].NameBoxDisplay = false;
			if (this.data.FaceInMessageBox())
			{
				this.doubleMessageBoxes[i].SetFaceBoxBorder(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.FaceBorderImage.strName)));
			}
			this.doubleMessageBoxes[i].FaceBoxDisplay = false;
			// m_menuButtons is recreated on every pass, so after the loop it holds the buttons
			// parented to the last box.
			this.m_menuButtons = new UButton[this.data.Talk.buttons.Length];
			// Buttons are matched to actions by position, the j-th button getting the j-th name.
			string[] btns = new string[]{ "Save", "Load", "Menu", "Replay", "Auto" };
			for (int j = 0; j < this.m_menuButtons.Length; j++)
			{
				DButton dbutton = OVal.data.system.Buttons[this.data.Talk.buttons[j].iIndex];
				if (!dbutton.IsNull())
				{
					UButton ubutton = new UButton(this.doubleMessageBoxes[i].messageBox);
					ubutton.SetBtnBG(dbutton.LoadAllImage());
					ubutton.SetBtnLocation(this.data.Talk.buttons[j].x, this.data.Talk.buttons[j].y);
					// type is a fresh local per iteration, so each listener passes its own action
					// name.
					string type = btns[j];
					ubutton.btn.onClick.AddListener(delegate()
					{
						this.MenubuttonClick(type);
					});
					ubutton.SetDisplay(false);
					this.m_menuButtons[j] = ubutton;
				}
			}
		}
	}
}
