using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CMessage
{
	public enum CONTROL_CODES
	{
		LINE_END = 200, COLOR = 202, S_VAR = 208, S_VAR_EX = 209, VAR_BLOCK = 210
	}

	public UDoubleMessageBox[] Dmessageboxlis = new UDoubleMessageBox[4];

	public bool isShowMessageBox = false;

	private DMessageBox data = null;

	private OColor color = null;

	public string[] Args = null;

	private int FaceOfsX = 0;

	private UButton[] m_menuButtons = null;

	private string MessageText;

	private bool MessageShowing;

	private bool istextnull = false;

	private string ShowingText;

	public bool WaitPress;

	private int AutoWaitCount;

	private int DrawSpeed;

	private int TempSpeed;

	public int DrawWait;

	public bool pause = false;

	private bool FastShowText;

	public bool aniBegain = false;

	private int SHOWTEXTTYPE;

	private int LoopTime = 0;

	private bool b_BoxIsHighEnd;

	private bool isDmessagedes = false;

	public int currentMessage = 3;

	public string currentName = string.Empty;

	private string[] cachMessage;

	public CMessage()
	{
        UMessageBox.Awake();
		this.SetDoubleMess();
	}

	public void AllVisible(bool bVisible)
	{
		UMessageBox.MessageBoxDisplay = bVisible;
		OVal.canvas.message.isShowMessageBox = bVisible;
		for (int i = 0; i < 3; i++)
		{
			this.Dmessageboxlis[i].MessageBoxDisplay = bVisible;
		}
	}

	public void MsgboxFadeIn()
	{
		this.Dmessageboxlis[this.currentMessage].MessageBoxDisplay = true;
	}

	public void MsgboxFadeOut()
	{
		this.Dmessageboxlis[this.currentMessage].MessageBoxDisplay = false;
	}

	public void AllMsgFadeOut()
	{
		for (int i = 0; i < this.Dmessageboxlis.Length; i++)
		{
			this.Dmessageboxlis[i].MessageBoxDisplay = false;
		}
	}

	public void MegboxClear()
	{
		UMessageBox.ClearAllText();
		this.WaitPress = false;
	}

	public bool IsShowing()
	{
		return this.MessageShowing || this.ShowingText.Length > 0;
	}

	public bool IsShow()
	{
		return UMessageBox.MessageBoxBGDisplay || this.MessageText.Length > 0;
	}

	public bool IsMessageBoxShow()
	{
		return UMessageBox.MessageBoxBGDisplay;
	}

	public bool MessageTextIsNull()
	{
		return !this.Dmessageboxlis[this.currentMessage].TextViewportDisplay && !this.Dmessageboxlis[this.currentMessage].NameTextDisplay;
	}

	public int GetHeight()
	{
		return UMessageBox.MessageBoxHeight;
	}

	public void SetMessagePosition(int pos)
	{
		switch (pos)
		{
		case 0:
            this.Dmessageboxlis[currentMessage].SetMessageBoxLocation(this.data.Talk.backX, this.data.Talk.backY);
			break;
		case 1:
			this.Dmessageboxlis[this.currentMessage].SetMessageBoxLocation(this.data.Talk.backX, (int)((float)(OVal.data.GHeight - UMessageBox.MessageBoxHeight) * 0.5f));
			break;
		case 2:
			this.Dmessageboxlis[this.currentMessage].SetMessageBoxLocation(this.data.Talk.backX, OVal.data.GHeight - (this.data.Talk.backY + UMessageBox.MessageBoxHeight));
			break;
		}
		this.Dmessageboxlis[this.currentMessage].SetTextViewportLocation(this.data.Talk.textX, this.data.Talk.textY);
		this.HighEndBoxSetting(pos);
		this.Dmessageboxlis[this.currentMessage].SetNameBoxLocation(this.data.Name.backX, this.data.Name.backY);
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
			this.Dmessageboxlis[this.currentMessage].SetNameCenter();
		}
		else
		{
			this.Dmessageboxlis[this.currentMessage].SetNameLocation(this.data.Name.textX, this.data.Name.textY);
		}
		if (this.data.FaceInMessageBox())
		{
			this.Dmessageboxlis[this.currentMessage].SetFaceBoxLocation(0, this.data.Talk.FaceBorderY);
		}
	}

	public void HighEndBoxSetting(int pos)
	{
		if (this.b_BoxIsHighEnd)
		{
			string[] array = this.Args[16].Split(new char[]
			{
				'|'
			});
			if (array.Length >= 1 && this.Args[7].Equals("1"))
			{
				string[] array2 = array[0].Split(new char[]
				{
					','
				});
				if (array2[0].Equals("1"))
				{
					Texture2D texture2D = OBitmap.LoadBitmap(PathHelper.GetUIPath(array2[1]));
					this.Dmessageboxlis[this.currentMessage].SetMessageBoxBG(texture2D);
				}
				else
				{
					Texture2D texture2D2 = OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.backImage.strName));
					this.Dmessageboxlis[this.currentMessage].SetMessageBoxBG(texture2D2);
				}
			}
			if (array.Length >= 2)
			{
				string[] array3 = array[1].Split(new char[]
				{
					','
				});
				bool flag;
				if (array3[0].Equals("1"))
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
				if (flag)
				{
					Vector2 location = new Vector2((float)int.Parse(array3[1]), (float)int.Parse(array3[2]));
					this.Dmessageboxlis[this.currentMessage].SetMessageBoxLocation((int)location.x, (int)location.y);
				}
			}
		}
		else if (this.Args[7].Equals("1"))
		{
			Texture2D texture2D3 = OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.backImage.strName));
			this.Dmessageboxlis[this.currentMessage].SetMessageBoxBG(texture2D3);
		}
	}

	public void ShowTalk(string[] args, bool showUpdate)
	{
		if (OInput.OnTouchLong)
		{
			OInput.SendValidClickToIOSInterval();
		}
		else
		{
			OInput.SendValidClickToIOS();
		}
		this.CachCurList(args);
		bool flag = false;
		this.aniBegain = true;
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
			string[] array = args[16].Split(new char[]
			{
				'|'
			});
			if (array.Length >= 4)
			{
				AdanceTextData adanceTextData = new AdanceTextData(array[3]);
				if (adanceTextData != null)
				{
					if (adanceTextData.type == 0)
					{
						this.currentMessage = 3;
						flag = false;
					}
					else
					{
						this.currentMessage = adanceTextData.alignmentpos;
						flag = true;
						if (adanceTextData.clickdispose == 1)
						{
							this.isDmessagedes = true;
						}
					}
				}
			}
			else
			{
				this.currentMessage = 3;
				flag = false;
			}
		}
		else
		{
			this.currentMessage = 3;
			flag = false;
		}
		for (int i = 0; i < this.Dmessageboxlis.Length; i++)
		{
			if (i == this.currentMessage)
			{
				this.Dmessageboxlis[i].MessageBoxDisplay = true;
				this.Args = (string[])args.Clone();
				this.FastShowText = showUpdate;
				if (!flag)
				{
					this.SetMessagePosition(Convert.ToInt32(args[5]));
				}
				else
				{
					this.SetMessagePosition(this.currentMessage);
				}
				this.DrawSpeed = this.TempSpeed;
				this.Dmessageboxlis[i].MessageBoxBGDisplay = args[7].Equals("1");
				this.Dmessageboxlis[i].NameBoxDisplay = (args[7].Equals("1") && args[0].Length > 0);
				for (int j = 0; j < this.m_menuButtons.Length; j++)
				{
					if (this.m_menuButtons[j] != null)
					{
						this.m_menuButtons[j].SetDisplay(false);
					}
				}
				this.Dmessageboxlis[i].TextViewportDisplay = (args[2].Length > 0);
				this.Dmessageboxlis[i].NameTextDisplay = (args[0].Length > 0);
				if (this.Dmessageboxlis[i].NameTextDisplay)
				{
					this.Dmessageboxlis[i].ClearNameText();
					string text = CMessage.MadeStringForBlock(args[0], 0, 210);
					this.currentName = text;
					OVal.system.replay.Add(text, true);
					if (args[1].Length > 0)
					{
						this.Dmessageboxlis[i].SetNameText(text, new OColor(args[1]));
					}
					else
					{
						this.Dmessageboxlis[i].SetNameText(text, this.color);
					}
					if (this.data.Name.isCenter)
					{
						this.Dmessageboxlis[i].SetNameCenter();
					}
					else
					{
						this.Dmessageboxlis[i].SetNameLocation(this.data.Name.textX, this.data.Name.textY);
					}
				}
				else
				{
					this.currentName = string.Empty;
				}
				this.FaceOfsX = 0;
				this.Dmessageboxlis[i].FaceBoxDisplay = (this.Dmessageboxlis[i].TextViewportDisplay && args[3].Length > 0);
				if (this.Dmessageboxlis[i].FaceBoxDisplay)
				{
					this.Dmessageboxlis[i].SetFace(OBitmap.LoadBitmap("Game/Graphics/Face/" + args[3]));
					if (args[4].Equals("0"))
					{
						switch (this.data.FaceStyle)
						{
						case 0:
							this.FaceOfsX = UMessageBox.FaceWidth;
							this.Dmessageboxlis[i].SetFaceBoxLocation(0, this.Dmessageboxlis[i].MessageBoxHeight - UMessageBox.FaceHeight);
							this.Dmessageboxlis[i].SetTextViewportLocation((int)(this.Dmessageboxlis[i].getTextViewportLocation().x + (float)UMessageBox.FaceWidth), (int)(-(int)UMessageBox.getTextViewportLocation().y));
							break;
						case 1:
							this.Dmessageboxlis[i].SetFaceBoxLocation(this.data.Talk.FaceBorderX, this.data.Talk.FaceBorderY);
							this.Dmessageboxlis[i].SetFaceLocation(0, this.Dmessageboxlis[i].FaceBoxHeight - UMessageBox.FaceHeight);
							this.FaceOfsX = 0;
							break;
						case 2:
							this.FaceOfsX = 0;
							this.Dmessageboxlis[i].SetFaceBoxLocation(0, -this.Dmessageboxlis[i].FaceHeight);
							break;
						}
					}
					else
					{
						this.FaceOfsX = 0;
						switch (this.data.FaceStyle)
						{
						case 0:
							this.Dmessageboxlis[i].SetFaceBoxLocation(this.Dmessageboxlis[i].MessageBoxWidth - this.Dmessageboxlis[i].FaceWidth, this.Dmessageboxlis[i].MessageBoxHeight - this.Dmessageboxlis[i].FaceHeight);
							break;
						case 1:
							this.Dmessageboxlis[i].SetFaceBoxLocation(this.Dmessageboxlis[i].MessageBoxWidth - (this.Dmessageboxlis[i].FaceBoxWidth + this.data.Talk.FaceBorderX), this.data.Talk.FaceBorderY);
							this.Dmessageboxlis[i].SetFaceLocation(0, this.Dmessageboxlis[i].FaceBoxHeight - this.Dmessageboxlis[i].FaceHeight);
							break;
						case 2:
							this.Dmessageboxlis[i].SetFaceBoxLocation(this.Dmessageboxlis[i].MessageBoxWidth - this.Dmessageboxlis[i].FaceWidth, -this.Dmessageboxlis[i].FaceHeight);
							break;
						}
					}
				}
				this.MessageText = args[2];
				OVal.system.replay.Add(CMessage.MadeStringForBlock(args[2], 0, 0), false);
				this.MessageShowing = true;
				this.istextnull = ((this.MessageText.Length == 0) ? true : false);
				this.ShowingText = this.MessageText.Clone().ToString();
				this.UpdateMessage(this.FastShowText, true);
			}
		}
	}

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

	public void ReFresh()
	{
		if (this.cachMessage == null || !UMessageBox.MessageBoxDisplay)
		{
			return;
		}
		this.ShowTalk(this.cachMessage, false);
	}

	public void Dispose()
	{
		for (int i = 0; i < this.Dmessageboxlis.Length; i++)
		{
			this.Dmessageboxlis[i].InitAndClearAll();
		}
		for (int j = 0; j < this.m_menuButtons.Length; j++)
		{
			if (this.m_menuButtons[j] != null)
			{
				this.m_menuButtons[j].DestroyBtn();
			}
		}
	}

	public void update()
	{
		this.UpdateMessage(this.FastShowText, false);
	}

	public void TerminateMessage()
	{
		this.MessageText = string.Empty;
		this.MessageShowing = false;
		this.ShowingText = string.Empty;
		this.DrawWait = 0;
		this.WaitPress = false;
		this.istextnull = false;
		if (this.isDmessagedes)
		{
			this.Dmessageboxlis[this.currentMessage].ClearAllText();
			this.Dmessageboxlis[this.currentMessage].messageBox.SetActive(false);
			this.isDmessagedes = false;
		}
	}

	public bool IsSpeedread()
	{
		return OInput.OnTouchLong || OVal.system.quickRun;
	}

	public bool IsNextMessage()
	{
		return OVal.bLoadPre || OInput.OnTouchClick();
	}

	public bool IsAutoNext()
	{
		return OVal.system.autoRun;
	}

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

	public void UpdateMessage(bool f, bool init = false)
	{
		if (this.pause && !f && !this.IsSpeedread())
		{
			if (this.IsNextMessage())
			{
				this.pause = false;
			}
		}
		else
		{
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
				if (this.IsSpeedread() || this.IsNextMessage() || this.istextnull)
				{
					if (this.ShowingText.Length <= 0)
					{
						this.TerminateMessage();
					}
					this.WaitPress = false;
					return;
				}
			}
			bool flag = false;
			if (this.IsSpeedread())
			{
				flag = true;
				this.DrawSpeed = this.TempSpeed;
				this.DrawWait = 0;
			}
			if (this.ShowingText.Length >= 0)
			{
				if (this.IsNextMessage())
				{
					flag = true;
					this.DrawSpeed = this.TempSpeed;
					this.DrawWait = 0;
				}
				if (this.DrawWait > 0 && !this.IsSpeedread())
				{
					this.DrawWait--;
					return;
				}
				else
				{
					if (this.IsSpeedread())
					{
						this.SHOWTEXTTYPE = 102;
					}
					else
					{
						this.LoadFontReadSpeedSetting();
					}
					if (this.SHOWTEXTTYPE > 0)
					{
						this.LoopTime = this.SHOWTEXTTYPE;
						if (this.ShowingText.Length > 500)
						{
							this.LoopTime = 2;
						}
					}
					while (this.ShowingText.Length > 0)
					{
						string text = this.ShowingText.Substring(0, 1);
						this.ShowingText = this.ShowingText.Substring(1);
						char c = text.ToCharArray()[0];
						if (c == '\u00c8')
						{
							this.Dmessageboxlis[this.currentMessage].writePoint.y -= UFont.fontHeight * 1.5f;
							this.Dmessageboxlis[this.currentMessage].writePoint.x = 0f;
							if (this.SHOWTEXTTYPE == 101)
							{
								this.DrawWait = 4;
								break;
							}
						}
						else if (c == '\u00c9')
						{
							this.DrawWait += Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
							break;
						}
						else if (c == '\u00ca')
						{
							this.color = new OColor(this.TextToTemp("[", "]", "\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]"));
						}
						else if (c == '\u00cb')
						{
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
								if (!flag)
								{
									this.pause = true;
									break;
								}
							}
							else if (c == '\u00d0')
							{
								int num = Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
								this.ShowingText = OVal.system.vars.GetVar(num - 1) + this.ShowingText;
							}
							else if (c == '\u00d1')
							{
								int num2 = Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
								this.ShowingText = OVal.system.varsEx.GetExVar(num2 - 1) + this.ShowingText;
							}
							else if (c == '\u00d2')
							{
								int num3 = Convert.ToInt32(this.TextToTemp("[", "]", "\\[([0-9| ]+)]"));
								this.ShowingText = CMessage.MadeStringForBlock(OVal.system.strGame.GetString(num3 - 1), 0, 210) + this.ShowingText;
							}
							else
							{
								if (c == '\u00d3')
								{
									this.DrawWait = 1;
									break;
								}
								if (c == '\u00d4')
								{
									this.Dmessageboxlis[this.currentMessage].writePoint.x = 0f;
								}
								else
								{
									this.Dmessageboxlis[this.currentMessage].SetTextAppend(text, this.color);
									if (!flag)
									{
										if (this.SHOWTEXTTYPE > 0 && this.SHOWTEXTTYPE <= 10)
										{
											this.LoopTime--;
											if (this.LoopTime <= 0)
											{
												break;
											}
										}
										else if (this.SHOWTEXTTYPE <= 100)
										{
											break;
										}
									}
									else if (this.SHOWTEXTTYPE == 102)
									{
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
					this.DrawWait += this.DrawSpeed;
					if (this.ShowingText.Length <= 0)
					{
						this.ShowingText = string.Empty;
						this.WaitPress = true;
						this.currentName = string.Empty;
						this.aniBegain = false;
						if (this.IsAutoNext() && this.AutoWaitCount <= 0)
						{
							this.AutoWaitCount = 60;
						}
					}
				}
			}
			if (this.MessageText.Length > 0)
			{
				this.MessageShowing = true;
				this.Refresh();
			}
		}
	}

	public string GetChatMessage(string str)
	{
		str = CMessage.MadeStringForBlock(str, 0, 0);
		string text3 = string.Empty;
		if (str.Length >= 0)
		{
			while (str.Length > 0)
			{
				string text = str.Substring(0, 1);
				str = str.Substring(1);
				char c = text.ToCharArray()[0];
				if (c == '\u00c8')
				{
					continue;
				}
				if (c == '\u00ca')
				{
					string text2 = string.Empty;
					string[] array = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
					str = array[1];
					OColor color = new OColor(array[0]);
					text2 += color.R.ToString("x8");
					Debug.Log("XXXXXXXXXXXXXXXXXXXXX=" + text2);
					continue;
				}
				if (c == '\u00d0')
				{
					string[] array2 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = array2[1];
					int num = Convert.ToInt32(array2[0]);
					str = OVal.system.vars.GetVar(num - 1) + str;
					continue;
				}
				if (c == '\u00d1')
				{
					string[] array3 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = array3[1];
					int num2 = Convert.ToInt32(array3[0]);
					str = OVal.system.varsEx.GetExVar(num2 - 1) + str;
					continue;
				}
				if (c == '\u00d2')
				{
					string[] array4 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
					str = array4[1];
					int num3 = Convert.ToInt32(array4[0]);
					str = CMessage.MadeStringForBlock(OVal.system.strGame.GetString(num3 - 1), 0, 210) + str;
					continue;
				}
				text3 += text;
			}
		}
		return text3;
	}

	private bool IsNewLineAuto(string smin, int TDrawX)
	{
		return false;
	}

	private void Refresh()
	{
		this.DrawWait = 0;
		this.WaitPress = false;
		this.ShowingText = string.Empty;
		if (this.Dmessageboxlis[this.currentMessage].IsActiveText)
		{
			this.Dmessageboxlis[this.currentMessage].ClearTalkText();
		}
		this.color = OVal.data.system.FontTalkColor;
		this.ShowingText = this.MessageText;
		this.ShowingText = CMessage.MadeStringForMessage(this.ShowingText);
		this.istextnull = ((this.ShowingText.Length == 0) ? true : false);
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
		string[] array = regex.Split("\\\\[Nn]");
		if (array.Length <= 0)
		{
			return str;
		}
		string text = string.Empty;
		for (int i = 0; i < array.Length - 1; i++)
		{
			text += array[i];
		}
		text += array[array.Length - 1];
		return text;
	}

	public static string TextAnalysis(string str)
	{
		string text = str;
		text = text.Replace("|n", CMessage.CharToAScII(200));
		text = Regex.Replace(text, "\\\\[Nn]", CMessage.CharToAScII(200));
		text = Regex.Replace(text, "\\\\\\|[Nn]", CMessage.CharToAScII(200));
		text = Regex.Replace(text, "\\\\[Cc]([[0-9]+,[0-9]+,[0-9]+])", CMessage.CharToAScII(202) + "$1");
		text = Regex.Replace(text, "\\\\\\|", CMessage.CharToAScII(204));
		text = Regex.Replace(text, "\\\\\\.", CMessage.CharToAScII(205));
		text = Regex.Replace(text, "\\\\[Ww]([[0-9]+])", CMessage.CharToAScII(201) + "$1");
		text = Regex.Replace(text, "\\\\>", CMessage.CharToAScII(206));
		text = Regex.Replace(text, "\\\\=", CMessage.CharToAScII(207));
		text = Regex.Replace(text, "\\\\[Vv]([[0-9]+])", CMessage.CharToAScII(208) + "$1");
		text = Regex.Replace(text, "\\\\[Xx]([[0-9]+])", CMessage.CharToAScII(209) + "$1");
		text = Regex.Replace(text, "\\\\[Tt]([[0-9]+])", CMessage.CharToAScII(210) + "$1");
		text = Regex.Replace(text, "\\\\[Ss]([[0-9]+])", CMessage.CharToAScII(203) + "$1");
		text = Regex.Replace(text, "\\\\[Mm]", CMessage.CharToAScII(212));
		return Regex.Replace(text, "\\\\[Ll]", CMessage.CharToAScII(211));
	}

	public static string TextAnalysis1(string str)
	{
		str = str.Replace("/", "\\");
		string text = str;
		text = Regex.Replace(text, "\\\\[Cc]([[0-9]+,[0-9]+,[0-9]+])", CMessage.CharToAScII(202) + "$1");
		text = Regex.Replace(text, "\\\\[Vv]([[0-9]+])", CMessage.CharToAScII(208) + "$1");
		text = Regex.Replace(text, "\\\\[Xx]([[0-9]+])", CMessage.CharToAScII(209) + "$1");
		return Regex.Replace(text, "\\\\[Tt]([[0-9]+])", CMessage.CharToAScII(210) + "$1");
	}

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

	public static string MadeString(string str, int index, int code)
	{
		index++;
		if (index >= 20)
		{
			return string.Empty;
		}
		str = CMessage.TextAnalysis(str);
		string text = string.Empty;
		while (str.Length > 0)
		{
			string text2 = str.Substring(0, 1);
			str = str.Substring(1);
			char c = text2.ToCharArray()[0];
			if (c == '\u00ca')
			{
				string[] array = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+[，,][0-9| ]+[，,][0-9| ]+)]");
				str = array[1];
				if (code != 0)
				{
					text += array[0];
				}
			}
			else if (c == '\u00d0')
			{
				string[] array2 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array2[1];
				int num = Convert.ToInt32(array2[0]);
				text += OVal.system.vars.GetVar(num - 1);
			}
			else if (c == '\u00d1')
			{
				string[] array3 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array3[1];
				int num2 = Convert.ToInt32(array3[0]);
				text += OVal.system.varsEx.GetExVar(num2 - 1);
			}
			else if (c == '\u00d2')
			{
				string[] array4 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array4[1];
				int num3 = Convert.ToInt32(array4[0]);
				text += CMessage.MadeStringForBlock(OVal.system.strGame.GetString(num3 - 1), index, code);
			}
			else
			{
				text += text2;
			}
		}
		return text;
	}

	public static string MadeChatString(string str, int index, int code)
	{
		str = CMessage.TextAnalysis1(str);
		string text = string.Empty;
		while (str.Length > 0)
		{
			string text2 = str.Substring(0, 1);
			str = str.Substring(1);
			char c = text2.ToCharArray()[0];
			if (c == '\u00d0')
			{
				string[] array = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array[1];
				int num = Convert.ToInt32(array[0]);
				text += OVal.system.vars.GetVar(num - 1);
			}
			else if (c == '\u00d1')
			{
				string[] array2 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array2[1];
				int num2 = Convert.ToInt32(array2[0]);
				text += OVal.system.varsEx.GetExVar(num2 - 1);
			}
			else if (c == '\u00d2')
			{
				string[] array3 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array3[1];
				int num3 = Convert.ToInt32(array3[0]);
				text += CMessage.MadeChatString(OVal.system.strGame.GetString(num3 - 1), index, code);
			}
			else
			{
				text += text2;
			}
		}
		return text;
	}

	public static string MadeChatColor(string str, string[] colors)
	{
		string text = string.Empty;
		bool flag = true;
		bool flag2 = false;
		int num = 0;
		while (str.Length > 0)
		{
			string text2 = str.Substring(0, 1);
			str = str.Substring(1);
			char c = text2.ToCharArray()[0];
			if (c == '\u00ca')
			{
				string text3 = string.Empty;
				if (num < colors.Length)
				{
					string text4 = colors[num].Replace("[", string.Empty).Replace("]", string.Empty);
					string[] array = text4.Split(new char[]
					{
						','
					});
					for (int i = 0; i < array.Length; i++)
					{
						text3 += string.Format("{0:X2}", int.Parse(array[i]));
					}
				}
				if (flag)
				{
					if (text3 != string.Empty)
					{
						text = text + "<color=#" + text3 + ">";
					}
					flag = false;
				}
				else if (text3 != string.Empty)
				{
					text += "</color>";
					text = text + "<color=#" + text3 + ">";
				}
				if (text3 != string.Empty)
				{
					num++;
					flag2 = true;
				}
			}
			else
			{
				text += text2;
			}
		}
		if (flag2 && colors.Length > 0)
		{
			text += "</color>";
		}
		return text;
	}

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

	public static string MadeMessage(string str)
	{
		str = CMessage.TextAnalysis(str);
		string text = string.Empty;
		while (str.Length > 0)
		{
			string text2 = str.Substring(0, 1);
			str = str.Substring(1);
			char c = text2.ToCharArray()[0];
			if (c == '\u00d0')
			{
				string[] array = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array[1];
				int num = Convert.ToInt32(array[0]);
				text += OVal.system.vars.GetVar(num - 1);
			}
			else if (c == '\u00d1')
			{
				string[] array2 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array2[1];
				int num2 = Convert.ToInt32(array2[0]);
				text += OVal.system.varsEx.GetExVar(num2 - 1);
			}
			else if (c == '\u00d2')
			{
				string[] array3 = CMessage.TextToTemp(str, "[", "]", "\\[([0-9| ]+)]");
				str = array3[1];
				int num3 = Convert.ToInt32(array3[0]);
				text += CMessage.MadeStringForMessage(OVal.system.strGame.GetString(num3 - 1));
			}
			else
			{
				text += text2;
			}
		}
		return text;
	}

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

	public string TextToTemp(string s, string e, string rex)
	{
		int num = this.ShowingText.IndexOf(s);
		int num2 = this.ShowingText.IndexOf(e);
		int num3 = num2 - num + 1;
		string input = this.ShowingText.Substring(num, num3);
		this.ShowingText = this.ShowingText.Substring(num3);
		return Regex.Replace(input, rex, "$1");
	}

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

	public static string CharToAScII(int num)
	{
		return Convert.ToString((char)num);
	}

	private void LoadFontReadSpeedSetting()
	{
		if (OVal.ReadSpeed == 0)
		{
			this.SHOWTEXTTYPE = 102;
			this.TempSpeed = 0;
		}
		else if (OVal.ReadSpeed == 1)
		{
			this.SHOWTEXTTYPE = 101;
			this.TempSpeed = 0;
		}
		else if (OVal.ReadSpeed == 2)
		{
			this.SHOWTEXTTYPE = 2;
			this.TempSpeed = 0;
		}
		else
		{
			this.SHOWTEXTTYPE = 0;
			this.TempSpeed = 0;
		}
	}

	private void SetDoubleMess()
	{
		for (int i = 0; i < this.Dmessageboxlis.Length; i++)
		{
            this.Dmessageboxlis[i] = new UDoubleMessageBox((DoubleMessageboxtype)i);
			this.LoadFontReadSpeedSetting();
			this.DrawSpeed = this.TempSpeed;
			this.data = OVal.data.system.MessageBox;
			this.ShowingText = string.Empty;
			this.MessageText = string.Empty;
			this.istextnull = false;
			this.color = OVal.data.system.FontTalkColor;
			this.Dmessageboxlis[i].SetMessageBoxBG(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.backImage.strName)));
			this.Dmessageboxlis[i].SetMessageBoxLocation(this.data.Talk.backX, OVal.data.GHeight - (this.data.Talk.backY + UMessageBox.MessageBoxHeight));
			this.Dmessageboxlis[i].MessageBoxBGDisplay = false;
			this.Dmessageboxlis[i].SetTextViewportLocation(this.data.Talk.textX, this.data.Talk.textY);
			this.Dmessageboxlis[i].SetNameBoxLocation(this.data.Name.backX, this.data.Name.backY);
			this.Dmessageboxlis[i].SetNameBoxBG(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Name.backImage.strName)));
			this.Dmessageboxlis[i].NameBoxDisplay = false;
			if (this.data.FaceInMessageBox())
			{
				this.Dmessageboxlis[i].SetFaceBoxBorder(OBitmap.LoadBitmap(PathHelper.GetUIPath(this.data.Talk.FaceBorderImage.strName)));
			}
			this.Dmessageboxlis[i].FaceBoxDisplay = false;
			this.m_menuButtons = new UButton[this.data.Talk.buttons.Length];
			string[] btns = new string[]{ "Save", "Load", "Menu", "Replay", "Auto" };
			for (int j = 0; j < this.m_menuButtons.Length; j++)
			{
				DButton dbutton = OVal.data.system.Buttons[this.data.Talk.buttons[j].iIndex];
				if (!dbutton.IsNull())
				{
					UButton ubutton = new UButton(this.Dmessageboxlis[i].messageBox);
					ubutton.SetBtnBG(dbutton.LoadAllImage());
					ubutton.SetBtnLocation(this.data.Talk.buttons[j].x, this.data.Talk.buttons[j].y);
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
