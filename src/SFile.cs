/*
 * Shows the save/load slot screen and carries out a save or load when a slot is clicked. Init
 * reads the layout from OVal.data.system.SaveData, builds up to twelve slot buttons from local
 * save headers and fades the scene in. When cloud saving is enabled, cloud and local tabs switch
 * the slots between OperationCloud data and local files, and ShowTips raises a modal message under
 * the "CloudTips" object. Save, load and close all end in FadeScene with isExit set; update then
 * calls dispose, which picks the next scene or runs CallBack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SFile : SBase
{
	/// <summary>
	/// True when opened from the title screen; closing then returns straight to STitle instead of
	/// fading back into the game.
	/// </summary>
	private bool IsTitle;

	/// <summary>
	/// Selects whether a slot click saves (true) or loads (false).
	/// </summary>
	private bool IsSave;

	/// <summary>
	/// Menu index read at Init; dispose reopens SCUI with it unless it is -1 or OVal.isEnd is set.
	/// </summary>
	private int CUIIndex;

	private DSaveData data;

	/// <summary>
	/// Set by a successful DSaveFile.SaveData; dispose turns it into OVal.bOpenCapturePic so the
	/// slot picture is captured afterwards.
	/// </summary>
	private bool bsaveSuc;

	private UButtonPic[] btns;

	private UButton btnClose;

	private Texture2D[] bmps;

	/// <summary>
	/// Set only after a load succeeds, so that dispose moves on to SGame even when opened from the
	/// title screen.
	/// </summary>
	private bool ifLoad;

	private List<GameObject> fadeList;

	/// <summary>
	/// Stored by FadeScene; once the fade ends, update disposes the screen when this is true.
	/// </summary>
	private bool isExit;

	/// <summary>
	/// Tab request flag: the cloud tab sets it true and the local tab false before calling
	/// CloudLocalTableClick, which then leaves it at the opposite value.
	/// </summary>
	private bool IsCloudState = false;

	private Texture2D[] bmpsCloud;

	private Texture2D[] bmpsLocal;

	private UButton btnCloud;

	private UButton btnLocal;

	/// <summary>
	/// Whether the slots currently show cloud saves; it picks the branch in FileSave, FileLoad and
	/// RefreshSaveView.
	/// </summary>
	private bool isCloud = false;

	private URawImage maskBackground;

	private URawImage limiBack;

	private UButtonPic limiClose;

	private Text tipsTopText;

	private Text tipsBottomText;

	private Text leftBtnText;

	private Text rightBtnText;

	private GameObject tipsParent;

	/// <summary>
	/// Set at the end of Init after the tabs' first CloudLocalTableClick, so the next tab click
	/// skips the network-error tip; that click clears it again.
	/// </summary>
	private bool IsInitFresh = false;

	private URawImage ruleTips;

	private Text TipsTitle;

	/// <summary>
	/// True while the one-time rule picture is up; the next CloseBtnClick only clears it and does
	/// not close the screen.
	/// </summary>
	private bool IsFirstGame;

	/// <summary>
	/// Lets CloseBtnClick proceed even when the pointer is over a cloud/local tab.
	/// </summary>
	public bool IsSkipCloudClick = false;

	/// <summary>
	/// Guards ShowTips so only one message is built at a time; CloseTips resets it.
	/// </summary>
	private bool isShowTips = false;

	public UButton BtnClose
	{
		get
		{
			return btnClose;
		}
		set
		{
			btnClose = value;
		}
	}

	/// <summary>
	/// Passes both flags to the base as a bool[2], which build unpacks in the same order.
	/// </summary>
	public SFile(bool isTitle, bool isSave, Action callBack = null)
		: base(new bool[2] { isTitle, isSave })
	{
		CallBack = callBack;
	}

	public override void build(object o)
	{
		bool[] array = (bool[])o;
		IsTitle = array[0];
		IsSave = array[1];
	}

	/// <summary>
	/// Layout first, then slot buttons, then close button and cloud tabs, then the fade-in.
	/// FadeScene gathers btns and btnClose, so it has to come after both are created.
	/// </summary>
	public override void Init()
	{
		// With cloud enabled the screen opens on whichever view OperationCloud last recorded.
		if (!OVal.CloseCloud)
		{
			isCloud = Assets.A.Module.Cloud.OperationCloud.GetInstance().SaveViewIsCloud;
			IsCloudState = isCloud;
		}
		bsaveSuc = false;
		CUIIndex = OVal.CUIFromIndex;
		data = OVal.data.system.SaveData;
		if (IsTitle)
		{
			UCanvas.SetTempBackground(OBitmap.LoadBitmap("Game/Graphics/Background/" + OVal.data.system.Title.titleImage.strName));
		}
		// An empty backImage name keeps the current background.
		if (data.backImage.strName.Length > 0)
		{
			string uIPath = PathHelper.GetUIPath(data.backImage.strName);
			UCanvas.SetBackground(OBitmap.LoadBitmap(uIPath));
		}
		UCanvas.SetViewStart(0f);
		UCanvas.SetViewport(data.viewport.x, data.viewport.y, data.viewport.width, data.viewport.height);
		DButton dButton = OVal.data.system.Buttons[data.backButton.iIndex];
		bmps = dButton.LoadAllImage();
		CreateBtnArray();
		// Ceiling division for the number of rows, e.g. 12 buttons in 5 columns gives (12+4)/5 = 3
		// rows; with spanRow 100 the content is 320 high, and scrolling height is set only when
		// that exceeds the viewport.
		int rows = (btns.Length + data.column - 1) / data.column;
		int contentHeight = rows * data.spanRow + 20;
		if (contentHeight > data.viewport.height)
		{
			UCanvas.SetViewContentHeight(contentHeight);
		}
		// One null placeholder per slot, so RefreshSaveView can index GameClouds[i] for every
		// button; an existing list is kept.
		if (!OVal.CloseCloud && Assets.A.Module.Cloud.OperationCloud.GetInstance().GameClouds == null)
		{
			Assets.A.Module.Cloud.OperationCloud.GetInstance().GameClouds = new List<object>();
			for (int i = 0; i < btns.Length; i++)
			{
				Assets.A.Module.Cloud.OperationCloud.GetInstance().GameClouds.Add(null);
			}
		}
		DButton dButton2 = OVal.data.system.Buttons[data.closeButton.iIndex];
		btnClose = new UButton(UCanvas.UIRoot);
		btnClose.SetBtnLocation(data.closeButton.x, data.closeButton.y);
		btnClose.SetBtnBG(dButton2.LoadAllImage());
		btnClose.btn.onClick.AddListener(delegate
		{
			CloseBtnClick();
		});
		if (!OVal.CloseCloud)
		{
			CreateCloudButton();
			Rect rect = UCanvas.UIRoot.GetComponent<RectTransform>().rect;
			// Reuses an existing "CloudTips" object under the UI root, otherwise creates one; both
			// paths normalise its scale, position and name.
			if (!UCanvas.UIRoot.transform.Find("CloudTips"))
			{
				tipsParent = new GameObject();
				tipsParent.transform.parent = UCanvas.UIRoot.transform;
			}
			else
			{
				tipsParent = UCanvas.UIRoot.transform.Find("CloudTips").gameObject;
			}
			tipsParent.transform.localScale = new Vector3(1f, 1f, 1f);
			tipsParent.transform.localPosition = new Vector3(0f, 0f, 0f);
			tipsParent.name = "CloudTips";
			// The rule picture is shown once per OVal.userId, tracked by a PlayerPrefs key written
			// right after the picture is created.
			if (!PlayerPrefs.HasKey(OVal.userId + "FirstTips"))
			{
				IsFirstGame = true;
				ruleTips = new URawImage(tipsParent);
				Texture2D texture2D;
				// Screens 540 wide or narrower use the "_v" picture; either one is scaled
				// uniformly to the UI root width.
				if (OVal.iosToUnityGameWidth <= 540f)
				{
					texture2D = OBitmap.LoadBitmap("cloud_rule_tips_v.png");
				}
				else
				{
					texture2D = OBitmap.LoadBitmap("cloud_rule_tips.png");
				}
				ruleTips.SetRImgPic(texture2D);
				float scale = rect.width / texture2D.width;
				ruleTips.SetSize(texture2D.width * scale, texture2D.height * scale);
				ruleTips.SetRImgLocation(0, 0);
				ruleTips.Opacity = 255f;
				ruleTips.Visible = true;
				Button button = ruleTips.rImg.gameObject.AddComponent<Button>();
				button.onClick.AddListener(delegate
				{
					CloseRuleTips();
				});
				PlayerPrefs.SetInt(OVal.userId + "FirstTips", 1);
			}
		}
		FadeScene(0, 255, false);
		if (!OVal.CloseCloud)
		{
			IsInitFresh = true;
		}
	}

	/// <summary>
	/// The slot count is data.max capped at 12, e.g. max 20 gives 12 buttons and max 8 gives 8.
	/// </summary>
	public void CreateBtnArray()
	{
		int count = ((data.max <= 12) ? data.max : 12);
		btns = new UButtonPic[count];
		for (int i = 0; i < btns.Length; i++)
		{
			btns[i] = SetBtnPic(i, UCanvas.viewContent);
		}
	}

	/// <summary>
	/// Rebinds the existing wrappers to children of viewContent whose names contain "ButtonPic",
	/// matched in child order to btns[0], btns[1] and so on.
	/// </summary>
	public void FindBtn()
	{
		Transform transform = UCanvas.viewContent.transform;
		int btnIndex = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			string name = transform.GetChild(i).name;
			if (name.Contains("ButtonPic"))
			{
				btns[btnIndex].AgainBinding(btns[btnIndex], transform.GetChild(i));
				btnIndex++;
			}
		}
	}

	/// <summary>
	/// Places slot index in a grid and fills it from the local save header. Example: column 3,
	/// spanCol 150, spanRow 100, index 5 gives x = 2*150 = 300, y = 1*100 = 100.
	/// </summary>
	public UButtonPic SetBtnPic(int index, GameObject parent)
	{
		UButtonPic uButtonPic = new UButtonPic(parent);
		int x = index % data.column * data.spanCol;
		int y = index / data.column * data.spanRow;
		uButtonPic.SetLocation(x, y);
		uButtonPic.SetBG(bmps);
		// The lambda captures the method parameter index, so each button reports its own slot.
		uButtonPic.btn.onClick.AddListener(delegate
		{
			FileClick(index);
		});
		// A null header means the slot has no local save; the button then keeps only its
		// background.
		string[] array = DSaveFile.ReadHead(index);
		if (array != null)
		{
			if (data.showDate)
			{
				uButtonPic.SetDateText(array[0], data.dateX, data.dateY, OVal.data.system.FontUiColor);
			}
			if (data.showMapName)
			{
				uButtonPic.SetNameText(array[1], data.nameX, data.nameY, OVal.data.system.FontUiColor);
			}
			if (data.showMinPic)
			{
				string savePicPath = OVal.GetSavePicPath(index, false);
				Texture2D texture2D = null;
				// Without a thumbnail file texture2D stays null and no picture is set.
				if (File.Exists(savePicPath))
				{
					byte[] picBytes = File.ReadAllBytes(savePicPath);
					texture2D = new Texture2D(0, 0, TextureFormat.RGB24, false);
					texture2D.LoadImage(picBytes);
				}
				if (texture2D != null)
				{
					// Scale for the thumbnail, e.g. data.zoom 50 with GameCanvasZoom 1 gives
					// 50/25/1 = 2.
					float zoom = data.zoom / 25f / OVal.GameCanvasZoom;
					uButtonPic.SetPic(texture2D, data.picX, data.picY, zoom);
				}
			}
		}
		// The time-limit icon is created hidden here; RefreshSaveView decides later whether to
		// show it.
		uButtonPic.SetTimeLimitFreeIcon();
		uButtonPic.IsShowTimeLimitIcon(false);
		return uButtonPic;
	}

	/// <summary>
	/// Disposal waits until the exit fade that FadeScene started has finished.
	/// </summary>
	public override void update()
	{
		if (isExit && !UCanvas.isFade)
		{
			dispose();
		}
	}

	/// <summary>
	/// Reports the same condition update uses for disposal.
	/// </summary>
	public bool isFinish()
	{
		if (isExit && !UCanvas.isFade)
		{
			return true;
		}
		return false;
	}

	public void FileClick(int index)
	{
		OInput.SendValidClickToIOS();
		if (IsSave)
		{
			FileSave(index);
		}
		else
		{
			FileLoad(index);
		}
	}

	/// <summary>
	/// Cloud view: the cloudState value decides between a direct upload, the one-slot rule, or
	/// message 1. Local view with cloud enabled: the slot is saved unless it is marked "1", in
	/// which case OFreeLimit must allow it. Cloud disabled: the slot is always saved locally.
	/// </summary>
	public void FileSave(int index)
	{
		if (isCloud)
		{
			// Uploads the slot and closes through SaveBackClose without waiting for the upload
			// result.
			if (Assets.A.Module.Cloud.OperationCloud.GetInstance().cloudState == 3)
			{
				Assets.A.Module.Cloud.OperationCloud.GetInstance().UpLoadSaveInfo(index);
				SaveBackClose(null);
				return;
			}
			if (Assets.A.Module.Cloud.OperationCloud.GetInstance().cloudState == 2)
			{
				// IfOnlyStallCloudIndex is -1 until a slot is pinned. The first upload pins a slot
				// if it is already in CloudIndexList or the list is empty; after that, only the
				// pinned slot can be uploaded, and any other slot calls GetFlowers and shows
				// message 3. This branch leaves the screen open.
				if (Assets.A.Module.Cloud.OperationCloud.GetInstance().IfOnlyStallCloudIndex == -1)
				{
					if (Assets.A.Module.Cloud.OperationCloud.GetInstance().CloudIndexList.Contains(index))
					{
						Assets.A.Module.Cloud.OperationCloud.GetInstance().IfOnlyStallCloudIndex = index;
						Assets.A.Module.Cloud.OperationCloud.GetInstance().UpLoadSaveInfo(index);
					}
					else if (Assets.A.Module.Cloud.OperationCloud.GetInstance().CloudIndexList.Count != 0)
					{
						Assets.A.Module.Cloud.OperationCloud.GetInstance().GetFlowers();
						ShowTips(3);
					}
					else
					{
						Assets.A.Module.Cloud.OperationCloud.GetInstance().IfOnlyStallCloudIndex = index;
						Assets.A.Module.Cloud.OperationCloud.GetInstance().UpLoadSaveInfo(index);
					}
				}
				else if (Assets.A.Module.Cloud.OperationCloud.GetInstance().IfOnlyStallCloudIndex == index)
				{
					Assets.A.Module.Cloud.OperationCloud.GetInstance().UpLoadSaveInfo(index);
				}
				else
				{
					Assets.A.Module.Cloud.OperationCloud.GetInstance().GetFlowers();
					ShowTips(3);
				}
			}
			else
			{
				ShowTips(1);
			}
		}
		else if (!OVal.CloseCloud)
		{
			// Marks the slot "1" only when isOpenLock is off and OFreeLimit.IsFreeLimit is set;
			// RefreshSaveView uses this mark to show the time-limit icon.
			if (Assets.A.Module.Cloud.OperationCloud.GetInstance().isOpenLock)
			{
				Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalFreeLimitArray[index] = "0";
			}
			else
			{
				if (OFreeLimit.instance.IsFreeLimit)
				{
					Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalFreeLimitArray[index] = "1";
				}
				else
				{
					Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalFreeLimitArray[index] = "0";
				}
			}
			if (Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalFreeLimitArray[index] != "1")
			{
				// Clear destroys the slot UI before savePicIndex is recorded, and CloseBtnClick
				// runs whether or not the save succeeded.
				bsaveSuc = DSaveFile.SaveData(index);
				if (bsaveSuc)
				{
					Clear();
					OVal.savePicIndex = index;
				}
				CloseBtnClick();
				return;
			}
			bool flag = OFreeLimit.instance.IsCanSaveLocal();
			if (flag)
			{
				bsaveSuc = DSaveFile.SaveData(index);
				if (bsaveSuc)
				{
					Clear();
					OVal.savePicIndex = index;
				}
				CloseBtnClick();
				return;
			}
			bool flag2 = OFreeLimit.instance.IsCanSaveLocal();
			if (flag2)
			{
				bsaveSuc = DSaveFile.SaveData(index);
				if (bsaveSuc)
				{
					Clear();
					OVal.savePicIndex = index;
				}
				CloseBtnClick();
			}
			else
			{
				// When a marked slot cannot be saved locally, its mark is reset to "0" and message
				// 5 is shown, with the screen left open.
				Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalFreeLimitArray[index] = "0";
				ShowTips(5);
			}
		}
		else
		{
			bsaveSuc = DSaveFile.SaveData(index);
			if (bsaveSuc)
			{
				Clear();
				OVal.savePicIndex = index;
			}
			CloseBtnClick();
		}
	}

	/// <summary>
	/// Signature fits a notification callback; notify is ignored.
	/// </summary>
	public void SaveBackClose(object notify)
	{
		Clear();
		CloseBtnClick();
	}

	/// <summary>
	/// A successful load sets ifLoad and starts the exit fade, so dispose later goes to SGame. A
	/// failed load does nothing visible.
	/// </summary>
	public void FileLoad(int index)
	{
		if (!OVal.CloseCloud)
		{
			if (isCloud)
			{
				// A cloud load also starts DownLoadSaveExInfo when OperationCloud reports its
				// extra data is not yet downloaded.
				if (DSaveFile.LoadData(index, true, true))
				{
					if (!Assets.A.Module.Cloud.OperationCloud.GetInstance().DownEXIsOk)
					{
						Assets.A.Module.Cloud.OperationCloud.GetInstance().DownLoadSaveExInfo();
					}
					ifLoad = true;
					FadeScene(255, 0, true);
				}
			}
			else if (DSaveFile.LoadDataNewEx(index))
			{
				ifLoad = true;
				FadeScene(255, 0, true);
			}
		}
		else if (DSaveFile.LoadDataNewEx(index))
		{
			ifLoad = true;
			FadeScene(255, 0, true);
		}
	}

	public void CloseBtnClick()
	{
		// A press over a cloud/local tab also reaches this handler; unless IsSkipCloudClick is
		// set, it returns here so switching tabs does not close the screen.
		if (!OVal.CloseCloud && !IsSkipCloudClick && ((btnCloud != null && btnCloud.isInRange()) || (btnLocal != null && btnLocal.isInRange())))
		{
			return;
		}
		if (!IsFirstGame)
		{
			if (tipsParent != null)
			{
				Clear();
			}
			// From the title screen, dispose runs first and its scene choice is then replaced by a
			// new STitle; otherwise the exit fade is started and update disposes once it ends.
			if (IsTitle)
			{
				dispose();
				OVal.scene = new STitle(false);
			}
			else
			{
				FadeScene(255, 0, true);
			}
		}
		else
		{
			IsFirstGame = false;
		}
	}

	/// <summary>
	/// The first part handles a tab press that lands while btnClose is under the pointer and the
	/// view already matches the request: IsSkipCloudClick is set and CloseBtnClick runs. The second
	/// part switches views. A network error shows message 4 and either downloads or rechecks state;
	/// cloudState 1 falls back to local and shows message 1; otherwise the cloud view is refreshed
	/// and, when newly entered, downloaded. The local tab refreshes from local files.
	/// </summary>
	public void CloudLocalTableClick()
	{
		if (IsCloudState)
		{
			if (Assets.A.Module.Cloud.OperationCloud.GetInstance().SaveViewIsCloud)
			{
				if (btnClose.isInRange())
				{
					IsSkipCloudClick = true;
					CloseBtnClick();
				}
				else
				{
					IsSkipCloudClick = false;
				}
			}
		}
		else if (!Assets.A.Module.Cloud.OperationCloud.GetInstance().SaveViewIsCloud)
		{
			if (btnClose.isInRange())
			{
				IsSkipCloudClick = true;
				CloseBtnClick();
			}
			else
			{
				IsSkipCloudClick = false;
			}
		}
		if (IsCloudState)
		{
			if (Assets.A.Module.Cloud.OperationCloud.GetInstance().ServerNotFound && !IsInitFresh)
			{
				ShowTips(4);
				if (Assets.A.Module.Cloud.OperationCloud.GetInstance().cloudState != 1)
				{
					DownLoadCloud();
				}
				else
				{
					Assets.A.Module.Cloud.OperationCloud.GetInstance().CheckCloudState();
				}
			}
			else if (Assets.A.Module.Cloud.OperationCloud.GetInstance().cloudState != 1)
			{
				if (Assets.A.Module.Cloud.OperationCloud.GetInstance().SaveViewIsCloud)
				{
					RefreshSaveView(null);
				}
				else
				{
					// Switching from local to cloud records the view in OperationCloud and
					// requests fresh cloud data, which re-runs RefreshSaveView through
					// notification 52.
					Assets.A.Module.Cloud.OperationCloud.GetInstance().SaveViewIsCloud = true;
					isCloud = true;
					RefreshSaveView(null);
					DownLoadCloud();
				}
				isCloud = true;
				btnCloud.SetChecked(true);
				btnLocal.SetChecked(false);
				// After switching to cloud the request flag is left false, and the local branch
				// leaves it true.
				IsCloudState = false;
			}
			else
			{
				Assets.A.Module.Cloud.OperationCloud.GetInstance().CheckCloudState();
				Assets.A.Module.Cloud.OperationCloud.GetInstance().SaveViewIsCloud = false;
				isCloud = false;
				Debug.Log("弹出充值鲜花界面");
				ShowTips(1);
			}
		}
		else
		{
			Assets.A.Module.Cloud.OperationCloud.GetInstance().SaveViewIsCloud = false;
			isCloud = false;
			btnCloud.SetChecked(false);
			btnLocal.SetChecked(true);
			IsCloudState = true;
			RefreshSaveView(null);
		}
		IsInitFresh = false;
	}

	/// <summary>
	/// Removing before adding keeps a single RefreshSaveView listener on notification 52 however
	/// often a download is started.
	/// </summary>
	public void DownLoadCloud()
	{
		Assets.A.Module.Cloud.OperationCloud.GetInstance().DownLoadSaveInfo();
		NotifySystem.RemoveListening(52, RefreshSaveView);
		NotifySystem.Listening(52, RefreshSaveView);
	}

	/// <summary>
	/// Redraws every slot from cloud headers or local headers without rebuilding the buttons,
	/// rebinding them first if btns[0] has lost its object. In the cloud view, a thumbnail is taken
	/// from GameClouds[i], falling back to LocalClouds[i]. When its screenShot is null or empty,
	/// the picture comes from GetCloudTexture or from a request on message 15. At most one request
	/// is sent per call (flag), but every such button listens for the reply.
	/// </summary>
	public void RefreshSaveView(object notify)
	{
		data = OVal.data.system.SaveData;
		Debug.Log("Refresh Save View!");
		if (btns[0].btn_obj == null)
		{
			FindBtn();
		}
		bool flag = false;
		if (isCloud)
		{
			for (int i = 0; i < btns.Length; i++)
			{
				UButtonPic uButtonPic = btns[i];
				string[] array = DSaveFile.ReadHead(i, true);
				if (array == null)
				{
					uButtonPic.SetBaseButton();
					continue;
				}
				if (data.showDate)
				{
					uButtonPic.SetDateText(array[0], data.dateX, data.dateY, OVal.data.system.FontUiColor);
				}
				if (data.showMapName)
				{
					uButtonPic.SetNameText(array[1], data.nameX, data.nameY, OVal.data.system.FontUiColor);
				}
				// Without minimap pictures the cloud thumbnail and time-limit icon are not updated
				// for this slot.
				if (!data.showMinPic)
				{
					continue;
				}
				if (Assets.A.Module.Cloud.OperationCloud.GetInstance().GameClouds[i] != null)
				{
					bool timeLimitFreeIcon = Assets.A.Module.Cloud.OperationCloud.GetInstance().GetTimeLimitFreeIcon((Assets.A.Module.Cloud.FrameInfo)Assets.A.Module.Cloud.OperationCloud.GetInstance().GameClouds[i]);
					string thumbName = ((Assets.A.Module.Cloud.FrameInfo)Assets.A.Module.Cloud.OperationCloud.GetInstance().GameClouds[i]).Thumbnail.base64;
					string screenShot = ((Assets.A.Module.Cloud.FrameInfo)Assets.A.Module.Cloud.OperationCloud.GetInstance().GameClouds[i]).Thumbnail.screenShot;
					if (screenShot == null)
					{
						Texture cloudTexture = Assets.A.Module.Cloud.OperationCloud.GetInstance().GetCloudTexture();
						if (cloudTexture == null)
						{
							int num = 15;
							if (!flag)
							{
								// Builds the request name from the thumbnail name with the game
								// version put in place of the part between '_' and '.', e.g.
								// "a_b.png" with GameVersion "7" becomes "a_7.png".
								string[] array2 = thumbName.Split('_');
								string[] array3 = array2[1].Split('.');
								string base2 = array2[0] + "_" + Assets.A.Module.Cloud.OperationCloud.GetInstance().GameVersion + "." + array3[1];
								SendCloudMessage.SendToServer(num, base2, null);
								flag = true;
							}
							NotifySystem.RemoveListening(num, uButtonPic.SetPicBack);
							NotifySystem.Listening(num, uButtonPic.SetPicBack);
						}
						else
						{
							uButtonPic.SetPicBack(cloudTexture);
						}
					}
					else if (screenShot == string.Empty)
					{
						Texture cloudTexture2 = Assets.A.Module.Cloud.OperationCloud.GetInstance().GetCloudTexture();
						if (cloudTexture2 == null)
						{
							int num2 = 15;
							if (!flag)
							{
								string[] array4 = thumbName.Split('_');
								string[] array5 = array4[1].Split('.');
								string base3 = array4[0] + "_" + Assets.A.Module.Cloud.OperationCloud.GetInstance().GameVersion + "." + array5[1];
								SendCloudMessage.SendToServer(num2, base3, null);
								flag = true;
							}
							NotifySystem.RemoveListening(num2, uButtonPic.SetPicBack);
							NotifySystem.Listening(num2, uButtonPic.SetPicBack);
						}
						else
						{
							uButtonPic.SetPicBack(cloudTexture2);
						}
					}
					// A non-empty screenShot leaves the picture unchanged here, but the time-limit
					// icon is still updated.
					uButtonPic.IsShowTimeLimitIcon(timeLimitFreeIcon);
				}
				else
				{
					if (Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalClouds[i] == null)
					{
						continue;
					}
					bool timeLimitFreeIcon2 = Assets.A.Module.Cloud.OperationCloud.GetInstance().GetTimeLimitFreeIcon((Assets.A.Module.Cloud.FrameInfo)Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalClouds[i]);
					string thumbName = ((Assets.A.Module.Cloud.FrameInfo)Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalClouds[i]).Thumbnail.base64;
					string screenShot2 = ((Assets.A.Module.Cloud.FrameInfo)Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalClouds[i]).Thumbnail.screenShot;
					if (screenShot2 == null)
					{
						Texture cloudTexture = Assets.A.Module.Cloud.OperationCloud.GetInstance().GetCloudTexture();
						if (cloudTexture == null)
						{
							int num3 = 15;
							if (!flag)
							{
								// Entries from LocalClouds send their thumbnail name unchanged,
								// without the version substitution used for GameClouds.
								SendCloudMessage.SendToServer(num3, thumbName, null);
								flag = true;
							}
							NotifySystem.RemoveListening(num3, uButtonPic.SetPicBack);
							NotifySystem.Listening(num3, uButtonPic.SetPicBack);
						}
						else
						{
							uButtonPic.SetPicBack(cloudTexture);
						}
					}
					else if (screenShot2 == string.Empty)
					{
						Texture cloudTexture3 = Assets.A.Module.Cloud.OperationCloud.GetInstance().GetCloudTexture();
						if (cloudTexture3 == null)
						{
							int num4 = 15;
							if (!flag)
							{
								SendCloudMessage.SendToServer(num4, thumbName, null);
								flag = true;
							}
							NotifySystem.RemoveListening(num4, uButtonPic.SetPicBack);
							NotifySystem.Listening(num4, uButtonPic.SetPicBack);
						}
						else
						{
							uButtonPic.SetPicBack(cloudTexture3);
						}
					}
					uButtonPic.IsShowTimeLimitIcon(timeLimitFreeIcon2);
				}
			}
			return;
		}
		for (int j = 0; j < btns.Length; j++)
		{
			UButtonPic uButtonPic2 = btns[j];
			string[] array6 = DSaveFile.ReadHead(j);
			if (array6 == null)
			{
				uButtonPic2.SetBaseButton();
				continue;
			}
			if (data.showDate)
			{
				uButtonPic2.SetDateText(array6[0], data.dateX, data.dateY, OVal.data.system.FontUiColor);
			}
			if (data.showMapName)
			{
				uButtonPic2.SetNameText(array6[1], data.nameX, data.nameY, OVal.data.system.FontUiColor);
			}
			if (data.showMinPic)
			{
				string savePicPath = OVal.GetSavePicPath(j, false);
				Texture2D texture2D = null;
				if (File.Exists(savePicPath))
				{
					byte[] picBytes = File.ReadAllBytes(savePicPath);
					texture2D = new Texture2D(0, 0, TextureFormat.RGB24, false);
					texture2D.LoadImage(picBytes);
				}
				if (texture2D != null)
				{
					float zoom = data.zoom / 25f / OVal.GameCanvasZoom;
					uButtonPic2.SetPic(texture2D, data.picX, data.picY, zoom);
				}
			}
			// Local slots show the time-limit icon only when marked "1" by FileSave and isOpenLock
			// is off.
			string text = Assets.A.Module.Cloud.OperationCloud.GetInstance().LocalFreeLimitArray[j];
			if (text.Equals("1"))
			{
				if (Assets.A.Module.Cloud.OperationCloud.GetInstance().isOpenLock)
				{
					uButtonPic2.IsShowTimeLimitIcon(false);
				}
				else
				{
					uButtonPic2.IsShowTimeLimitIcon(true);
				}
			}
			else
			{
				uButtonPic2.IsShowTimeLimitIcon(false);
			}
		}
	}

	/// <summary>
	/// Builds a modal 480x270 message panel centred on the UI root. Types 1–3 get a cancel button
	/// plus an action button that closes the tip and calls OVal.canvas.OrgMenuClick. Types 4 and 5
	/// get only a centred confirm button that just closes. Every child goes under tipsParent so
	/// CloseTips can remove them together.
	/// </summary>
	public void ShowTips(int i_TipsType)
	{
		if (isShowTips)
		{
			return;
		}
		isShowTips = true;
		if (tipsParent == null)
		{
			if (!UCanvas.UIRoot.transform.Find("CloudTips"))
			{
				tipsParent = new GameObject();
				tipsParent.transform.parent = UCanvas.UIRoot.transform;
			}
			else
			{
				tipsParent = UCanvas.UIRoot.transform.Find("CloudTips").gameObject;
			}
		}
		Rect rect = UCanvas.UIRoot.GetComponent<RectTransform>().rect;
		// Panel corner = centre minus half size, e.g. a 1280x720 root gives centre (640,360) and
		// corner (400,225); the text rows then sit at y = -265, -315 and -345 and the buttons at
		// -445.
		Vector2 vector = new Vector2(rect.width / 2f, rect.height / 2f);
		Vector2 vector2 = new Vector2(240f, 135f);
		limiBack = new URawImage(tipsParent);
		maskBackground = new URawImage(tipsParent);
		// A full-screen Alpha8 texture made here is the one CloseTips destroys; it is not loaded
		// from disk.
		maskBackground.SetRImgPic(new Texture2D(Screen.width, Screen.height, TextureFormat.Alpha8, true));
		maskBackground.SetSize(Screen.width, Screen.height);
		maskBackground.SetRImgLocation(0, 0);
		maskBackground.Opacity = 1f;
		maskBackground.Visible = true;
		Vector2 vector3 = vector - vector2;
		limiBack.SetRImgLocation((int)vector3.x, (int)vector3.y);
		Texture2D texture2D = OBitmap.LoadBitmap("limitFree/MoreAlertBack.png");
		limiBack.SetRImgPic(texture2D);
		limiBack.SetSize(vector2.x * 2f, vector2.y * 2f);
		limiBack.path = "limitFree/MoreAlertBack.png";
		string text = string.Empty;
		string text2 = string.Empty;
		if (i_TipsType == 1)
		{
			text = "充值任意金额即可享受云存档特权。";
			text2 = string.Empty;
		}
		else if (i_TipsType == 2)
		{
			text = "作品限免已结束，限免存档需要补送";
			int needFlower = OFreeLimit.instance.GetNeedFlower();
			// A negative flower count is shown as 0.
			if (needFlower < 0)
			{
				needFlower = 0;
			}
			text2 = needFlower + "朵鲜花才能继续使用。";
		}
		else if (i_TipsType == 3)
		{
			text = "送花或分享后开启所有档位。";
			text2 = string.Empty;
		}
		else if (i_TipsType == 4)
		{
			text = "网络异常，请检查网络设置。";
			text2 = string.Empty;
		}
		else if (i_TipsType == 5)
		{
			text = "限免作品存档只能存储到云端。";
			text2 = string.Empty;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
		TipsTitle = gameObject.GetComponent<Text>();
		TipsTitle.transform.parent = tipsParent.transform;
		TipsTitle.transform.localScale = new Vector3(1f, 1f, 1f);
		TipsTitle.alignment = TextAnchor.MiddleCenter;
		TipsTitle.text = "提示";
		TipsTitle.transform.localPosition = new Vector3(vector.x, (float)(-(int)vector3.y - 40), 0f);
		GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
		tipsTopText = gameObject2.GetComponent<Text>();
		tipsTopText.transform.parent = tipsParent.transform;
		tipsTopText.transform.localScale = new Vector3(1f, 1f, 1f);
		tipsTopText.alignment = TextAnchor.MiddleCenter;
		tipsTopText.text = text;
		tipsTopText.transform.localPosition = new Vector3(vector.x, (float)(-(int)vector3.y - 90), 0f);
		GameObject gameObject3 = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
		tipsBottomText = gameObject3.GetComponent<Text>();
		tipsBottomText.transform.parent = tipsParent.transform;
		tipsBottomText.transform.localScale = new Vector3(1f, 1f, 1f);
		tipsBottomText.alignment = TextAnchor.MiddleCenter;
		tipsBottomText.text = text2;
		tipsBottomText.transform.localPosition = new Vector3(vector.x, (float)(-(int)vector3.y - 120), 0f);
		Texture2D[] bg = new Texture2D[2]
		{
			OBitmap.LoadBitmap("limitFree/AlertClose.png"),
			OBitmap.LoadBitmap("limitFree/AlertClose.png")
		};
		limiClose = new UButtonPic(tipsParent);
		// Close icon near the panel's right edge: 415 of its 480 width from the left, 10 from the
		// top.
		limiClose.SetLocation((int)vector3.x + 415, (int)vector3.y + 10);
		limiClose.SetBG(bg);
		limiClose.btn.onClick.AddListener(delegate
		{
			CloseTips();
		});
		if (i_TipsType != 4 && i_TipsType != 5)
		{
			GameObject gameObject4 = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
			leftBtnText = gameObject4.GetComponent<Text>();
			leftBtnText.transform.parent = tipsParent.transform;
			leftBtnText.transform.localScale = new Vector3(1f, 1f, 1f);
			leftBtnText.alignment = TextAnchor.MiddleCenter;
			leftBtnText.text = "取消";
			leftBtnText.transform.localPosition = new Vector3(vector.x - 150f, (float)(-(int)vector3.y - 220), 0f);
			Button button = gameObject4.AddComponent<Button>();
			button.onClick.AddListener(delegate
			{
				CloseTips();
			});
		}
		GameObject gameObject5 = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UGUIText")) as GameObject;
		rightBtnText = gameObject5.GetComponent<Text>();
		rightBtnText.transform.parent = tipsParent.transform;
		rightBtnText.transform.localScale = new Vector3(1f, 1f, 1f);
		rightBtnText.alignment = TextAnchor.MiddleCenter;
		if (i_TipsType == 1)
		{
			rightBtnText.text = "充值";
		}
		else if (i_TipsType == 2 || i_TipsType == 3)
		{
			rightBtnText.text = "送花";
		}
		else
		{
			rightBtnText.text = "确定";
		}
		if (i_TipsType != 4 && i_TipsType != 5)
		{
			rightBtnText.transform.localPosition = new Vector3(vector.x + 150f, (float)(-(int)vector3.y - 220), 0f);
		}
		else
		{
			rightBtnText.transform.localPosition = new Vector3(vector.x, (float)(-(int)vector3.y - 220), 0f);
		}
		Button button2 = gameObject5.AddComponent<Button>();
		button2.onClick.AddListener(delegate
		{
			CloseTips();
			if (i_TipsType != 4 && i_TipsType != 5)
			{
				OVal.canvas.OrgMenuClick(null);
			}
		});
	}

	/// <summary>
	/// Fades the background, every slot button and btnClose from start to end opacity at step 5.
	/// isExit records whether update should dispose once the fade completes: false for the Init
	/// fade-in, true when leaving.
	/// </summary>
	public void FadeScene(int start, int end, bool isExit)
	{
		fadeList = new List<GameObject>();
		fadeList.Add(UCanvas.sceneBG.gameObject);
		foreach (UButtonPic uButtonPic in btns)
		{
			fadeList.Add(uButtonPic.btn.gameObject);
		}
		fadeList.Add(btnClose.btn.gameObject);
		UCanvas.FadeInit(fadeList, start, end, 5);
		this.isExit = isExit;
	}

	/// <summary>
	/// The mask texture is only destroyed while a tip is shown, since ShowTips created it.
	/// Destroying every child of tipsParent also removes the rule picture if it is still up; Unity
	/// defers Destroy to the end of the frame, so iterating the transform meanwhile is fine.
	/// </summary>
	public void CloseTips()
	{
		if (isShowTips)
		{
			UnityEngine.Object.Destroy(maskBackground.rImg.texture);
		}
		foreach (Transform item in tipsParent.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		isShowTips = false;
	}

	public void CloseRuleTips()
	{
		ruleTips.DestroyRImg();
	}

	public void CreateCloudButton()
	{
		Rect rect = UCanvas.UIRoot.GetComponent<RectTransform>().rect;
		Debug.Log("cloud button create!");
		bmpsCloud = new Texture2D[2]
		{
			OBitmap.LoadBitmap("cloud_switch_cloud_nomal.png"),
			OBitmap.LoadBitmap("cloud_switch_cloud_select.png")
		};
		btnCloud = new UButton(UCanvas.UIRoot);
		btnCloud.SetBtnLocation((int)(rect.width - 80f), 120);
		btnCloud.SetBtnBG(bmpsCloud);
		btnCloud.btn.onClick.AddListener(delegate
		{
			IsCloudState = true;
			CloudLocalTableClick();
		});
		Debug.Log("cloud button create ok!");
		bmpsLocal = new Texture2D[2]
		{
			OBitmap.LoadBitmap("cloud_switch_local_nomal.png"),
			OBitmap.LoadBitmap("cloud_switch_local_select.png")
		};
		btnLocal = new UButton(UCanvas.UIRoot);
		btnLocal.SetBtnLocation((int)(rect.width - 80f), 30);
		btnLocal.SetBtnBG(bmpsLocal);
		btnLocal.btn.onClick.AddListener(delegate
		{
			IsCloudState = false;
			CloudLocalTableClick();
		});
		CloudLocalTableClick();
	}

	/// <summary>
	/// CallBack, when given, replaces all scene switching and runs once. Otherwise SLockStory takes
	/// priority, and a later SCUI assignment overrides SGame whenever CUIIndex is not -1 and the
	/// game has not ended.
	/// </summary>
	public override void dispose()
	{
		Clear();
		if (CallBack != null)
		{
			CallBack();
			CallBack = null;
		}
		else
		{
			if (OVal.IsLockStory)
			{
				OVal.scene = new SLockStory();
			}
			else
			{
				if (ifLoad || !IsTitle)
				{
					OVal.scene = new SGame();
				}
				if (!OVal.isEnd && CUIIndex != -1)
				{
					OVal.scene = new SCUI(CUIIndex);
				}
			}
		}
		if (bsaveSuc)
		{
			OVal.bOpenCapturePic = true;
		}
	}

	/// <summary>
	/// Destroys all UI this screen created and resets the shared canvas with UCanvas.UIInit. Cloud
	/// tabs and tips are touched only when cloud is enabled, since only then were they created.
	/// </summary>
	public void Clear()
	{
		foreach (UButtonPic uButtonPic in btns)
		{
			uButtonPic.DestroyBtn();
		}
		btnClose.DestroyBtn();
		if (!OVal.CloseCloud)
		{
			btnCloud.DestroyBtn();
			btnLocal.DestroyBtn();
			CloseTips();
		}
		IsFirstGame = false;
		UCanvas.UIInit();
	}
}
