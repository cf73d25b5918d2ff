/*
 * Shows a custom UI screen built from data. build picks an entry of OVal.data.system.Cuis. Init
 * hides the regular menus, runs that entry's pre-load events to completion and prepares an
 * after-load interpreter. The first update after that creates buttons, texts, variable readouts,
 * images and sliders from the entry's items. Later updates re-read game variables and strings to
 * move, hide, retexture or relabel those controls, check the back button and step the events
 * started by a clicked button. dispose destroys the controls and nulls their five lists, after
 * which the Update methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SCUI : SBase
{
    const int m_tempOffX = 5;
    /// <summary>
    /// Coordinate value that marks a control as hidden: IsPointVisible treats an X or Y equal to it
    /// as off-screen.
    /// </summary>
    const int maxPosition = 9999;

    int FIndex;
    /// <summary>
    /// Sibling index given to the next control. It starts at 10000 in Init and grows by 10 per
    /// item, so later items sit above earlier ones in the UI hierarchy.
    /// </summary>
    int zBase;
    DCustomUIData data;
    /// <summary>
    /// Set by Init when the entry has content. update builds controls only while it is set, then
    /// clears it.
    /// </summary>
    bool onLoad = false;
    /// <summary>
    /// Runs eventPreLoad. Init drives it until it finishes before returning.
    /// </summary>
    IMain onloadInter;
    /// <summary>
    /// Runs eventAfterLoad, one UpdateSCUI step per update call.
    /// </summary>
    IMain loadingInter;
    /// <summary>
    /// Runs the events of the last clicked button. update steps it and drops it once it finishes.
    /// </summary>
    IMain buttonInter;
    private int Index;

    int startTime;
    List<UButton> btns;
    List<UText> txts;
    List<CUI_Vary> varies;
    List<URawImage> rImgs;
    List<USlider> sliders;

    /// <summary>
    /// Becomes true only after the controls are built, so Refresh does nothing while loading.
    /// </summary>
    bool allowRefresh = false;
    /// <summary>
    /// Set once CountEnterMall has found a qualifying item, so the report happens at most once per
    /// Init.
    /// </summary>
    bool isSend;

    /// <summary>
    /// FIndex of this object's last Init that got past the empty-entry check; it stays 0 before any
    /// such Init.
    /// </summary>
    int lastIndex;

    /// <summary>
    /// Set at the end of Init. The next update consumes it to build controls instead of refreshing
    /// them.
    /// </summary>
    bool isInit;

    /// <summary>
    /// Native function resolved from the player binary ("__Internal"). CountEnterMall calls it with
    /// an event name on iPhone.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "TalkData")]
    private static extern void TalkData(string eventID);

    bool isFirst = true;

    public SCUI(int index) : base(index)
    {
        Index = index;
    }

    public IMain ButtonInter
    {
        get { return buttonInter; }
    }

    /// <summary>
    /// Unboxes the argument as the index into OVal.data.system.Cuis and publishes it in
    /// OVal.CUIFromIndex. A non-int argument throws InvalidCastException.
    /// </summary>
    public override void build(object o)
    {
        FIndex = (int)o;
        OVal.CUIFromIndex = FIndex;
    }

    public override void Init()
    {
        OVal.inSCui = true;
        isSend = false;
        allowRefresh = false;
        OVal.canvas.menu.SetDisplay(false);
        // Outside normal games, the extra menu is hidden as well. The language button stays
        // visible only when the previous language is CN or EN.
        if(!OVal.isNormalGame)
        {
            if(OVal.haveOrgMenu == 1)
            {
                OVal.canvas.orgMenu.SetDisplay(false);
            }
            if (OVal.haveJianFanMenu == 1)
            {
                if (LocalLang.preLang != LangType.CN && LocalLang.preLang != LangType.EN)
                {
                    OVal.canvas.langButton.SetDisplay(false);
                }
            }
        }
        // Each open double message box triggers a fade-out of all messages, so no dialog stays
        // over the custom UI.
        for(int i =0; i < OVal.canvas.message.doubleMessageBoxes.Length; i++)
        {
            if (OVal.canvas.message.doubleMessageBoxes[i].MessageRootDisplay)
            {
                OVal.canvas.message.isShowMessageBox = true;
                OVal.canvas.message.AllMsgFadeOut();
            }
        }

        // FIndex must already be a valid index into Cuis, so build has to run before Init.
        data = OVal.data.system.Cuis[FIndex];

        // An entry with no items and no events builds and initialises OVal.scene with lastIndex
        // instead, and returns before any interpreter or list exists.
        if (data.itemCustomUI.Length <= 0 && data.eventPreLoad.Length <= 0 && data.eventAfterLoad.Length <= 0)
        {
            OVal.scene.build(lastIndex);
            OVal.scene.Init();
            return;
        }

        onLoad = true;
        zBase = 10000;

        onloadInter = new IMain();
        onloadInter.JumpStory(data.eventPreLoad);
        onloadInter.isCui = true;
        loadingInter = new IMain();
        loadingInter.JumpStory(data.eventAfterLoad);
        loadingInter.isCui = true;
        // When the first pre-load event has code 151, the pre-load interpreter is marked ended
        // before the loop below.
        if (data.eventPreLoad != null && data.eventPreLoad.Length >= 1 && data.eventPreLoad[0].Code == 151)
        {
            onloadInter.IsEnd = true;
        }

        lastIndex = FIndex;

        btns = new List<UButton>();
        txts = new List<UText>();
        varies = new List<CUI_Vary>();
        rImgs = new List<URawImage>();
        sliders = new List<USlider>();
        // Runs the pre-load events synchronously by calling UpdateSCUI until IsFinish reports
        // true. Init does not return until that happens.
        while (true)
        {
            if (!onloadInter.IsFinish())
            {
                onloadInter.UpdateSCUI(false);
            }
            else
            {
                break;
            }
        }
        isInit = true;
    }


    public void SetIsFirst(bool isFirst)
    {
        this.isFirst = isFirst;
    }

    /// <summary>
    /// Returns the item array of the entry loaded by Init. Before Init, data is null and this
    /// throws NullReferenceException.
    /// </summary>
    public DCustomUiItem[] GetScuiItems()
    {
        return data.itemCustomUI;
    }

    /// <summary>
    /// Returns the live list, which is null before Init and after dispose.
    /// </summary>
    public List<UButton> GetScuiButtons()
    {
        return btns;
    }

    /// <summary>
    /// Creates one control for an item, chosen by c.type: 0 button, 1 text, 2 variable readout, 3
    /// image, 4 slider. Any other type creates nothing. Each created control is added to its list
    /// and, except a blank button, placed at the current zBase.
    /// </summary>
    void loadControls(DCustomUiItem c)
    {
        CountEnterMall(c);

        switch (c.type)
        {
            case 0: //button
                #region button
                // With isUserIndex, the button number comes from a variable and is one-based:
                // variable value 3 picks Buttons[2], and value 0 gives -1.
                int index;
                if (c.isUserIndex)
                    index = OVal.system.vars.GetVar(c.index) - 1;
                else
                    index = c.index;

                // An index of -1, from a variable or from c.index, selects the last defined
                // button.
                if (index == -1)
                {
                    index = OVal.data.system.Buttons.Length - 1;
                }

                UButton btn;
                // An index past the defined buttons yields a button with empty-path textures and
                // no set position.
                if (index >= OVal.data.system.Buttons.Length)
                {
                    btn = new UButton(UCanvas.UIRoot);
                    Texture2D[] tts = new Texture2D[2];
                    tts[0] = OBitmap.LoadBitmap(string.Empty);
                    tts[1] = OBitmap.LoadBitmap(string.Empty);
                    btn.SetBtnBG(tts);
                    btn.iIndex = index;
                    btn.item = c;
                    btns.Add(btn);
                }
                else
                {
                    DButton button = OVal.data.system.Buttons[index];
                    // Stored names have their backslashes, doubled or single, turned into forward
                    // slashes before the folder prefix is added.
                    string path1 = "Game/Graphics/Button/" + button.dfnBtnNormal.strName.Replace("\\\\", "/").Replace("\\", "/");
                    string path2 = "Game/Graphics/Button/" + button.dfnBtnHover.strName.Replace("\\\\", "/").Replace("\\", "/");

                    Texture2D[] ts = new Texture2D[2];
                    ts[0] = OBitmap.LoadBitmap(path1);
                    ts[1] = OBitmap.LoadBitmap(path2);

                    int[] xy = GetControlPoint(c);

                    btn = new UButton(UCanvas.UIRoot);
                    btn.SetBtnLocation(xy[0], xy[1]);
                    btn.SetBtnBG(ts);
                    btn.iIndex = index;
                    btn.item = c;
                    btn.btn.transform.SetSiblingIndex(zBase);
                    btns.Add(btn);
                }
                #endregion
                break;
            case 1: //text
                #region text
                // cIndexStr keeps the raw string from before TextAnalysis so that UpdateText can
                // compare against it.
                string des = OVal.system.strGame.GetString(c.index);
                int[] xys = GetControlPoint(c);
                string text = CMessage.TextAnalysis(des);
                UText t = new UText(UCanvas.UIRoot);
                t.SetLocation(xys[0], xys[1]);
                t.SetText(text, c.color);
                t.item = c;
                t.cIndexStr = des;
                t.gameObject.transform.SetSiblingIndex(zBase);
                txts.Add(t);
                #endregion
                break;
            case 2: // vary
                #region vary
                CUI_Vary cuiv = new CUI_Vary(c);
                varies.Add(cuiv);
                cuiv.text.gameObject.transform.SetSiblingIndex(zBase);
                #endregion
                break;
            case 3: // rawImage
                #region rawImage
                // The image name comes from a game string when isUserString is set, otherwise from
                // image1. UpdateRawImage rebuilds the path the same way and reloads only when it
                // differs from the stored path.
                string path = "Game/Graphics/Other/" + (c.isUserString ? OVal.system.strGame.GetString(c.stringIndex) : c.image1);
                path = path.Replace("//", "/");
                path = path.Replace("\\\\", "/");
                path = path.Replace("\\", "/");
                Texture2D tx = OBitmap.LoadBitmap(path);
                xys = GetControlPoint(c);
                URawImage rImg = new URawImage(UCanvas.UIRoot);
                rImg.SetRImgLocation(xys[0], xys[1]);
                rImg.SetRImgPic(tx);
                rImg.item = c;
                rImg.path = path;
                rImg.gameObject.transform.SetSiblingIndex(zBase);
                rImgs.Add(rImg);
                #endregion
                break;
            case 4: // slider
                #region slider
                string path1_ = "Game/Graphics/Other/" + c.image1.Replace("\\\\", "/").Replace("\\", "/");
                string path2_ = "Game/Graphics/Other/" + c.image2.Replace("\\\\", "/").Replace("\\", "/");
                Texture2D[] txs = new Texture2D[2];
                txs[0] = OBitmap.LoadBitmap(path1_);
                txs[1] = OBitmap.LoadBitmap(path2_);
                xys = GetControlPoint(c);
                USlider slider = new USlider(UCanvas.UIRoot);
                slider.SetLocation(xys[0], xys[1]);
                slider.SetSliderPic(txs[0], txs[1]);
                // Shows variable c.index against the maximum held in variable c.maxIndex. The
                // slider is disabled, so it only displays.
                slider.SetValue(OVal.system.vars.GetVar(c.index), OVal.system.vars.GetVar(c.maxIndex), 0);
                slider.SetEnable(false);
                slider.item = c;
                slider.slider.gameObject.transform.SetSiblingIndex(zBase);
                sliders.Add(slider);
                #endregion
                break;
        }
    }

    /// <summary>
    /// Returns false for a null or wrong-length array, or when either coordinate equals
    /// maxPosition. For example, (120, 9999) is hidden and (120, 40) is visible.
    /// </summary>
    bool IsPointVisible(int[] points)
    {
        bool bres = false;

        if (points != null && points.Length == 2)
        {
            if(points[0] == maxPosition)
            {
                bres = false;
            }
            else if (points[1] == maxPosition)
            {
                bres = false;
            }
            else
            {
                bres = true;
            }
        }

        return bres;
    }

    /// <summary>
    /// With isUserVar, x and y are variable numbers and the position is read from those variables;
    /// otherwise they are the coordinates themselves.
    /// </summary>
    public int[] GetControlPoint(DCustomUiItem c)
    {
        int[] res = new int[2];
        res[0] = c.isUserVar ? OVal.system.vars.GetVar(c.x) : c.x;
        res[1] = c.isUserVar ? OVal.system.vars.GetVar(c.y) : c.y;
        return res;
    }

    /// <summary>
    /// Each call advances the after-load events by one step. The call right after Init builds all
    /// controls and does nothing else. Later calls refresh the controls, handle the back button and
    /// step the clicked button's events.
    /// </summary>
    public override void update()
    {
        OVal.addScui();
        if (!loadingInter.IsFinish())
        {
            loadingInter.UpdateSCUI(false);
        }

        if (isInit)
        {
            isInit = false;
            if (onLoad == true)
            {
                foreach (DCustomUiItem c in data.itemCustomUI)
                {
                    loadControls(c);
                    zBase += 10;
                }
                // If no item qualified in CountEnterMall, the global OVal.isMall is cleared for
                // this screen.
                if (!isSend)
                {
                    OVal.isMall = false;
                }

                onLoad = false;
                allowRefresh = true;
            }
        }
        else
        {
            UpdateText();
            UpdateVarier();
            UpdateRawImage();
            // updateClose may dispose this screen and replace the scene. UpdateSlider and
            // UpdateButton then find null lists and return.
            updateClose();
            UpdateSlider();
            UpdateButton();
            // buttonInter may also have been nulled by dispose inside updateClose, and this null
            // check covers that case.
            if (buttonInter != null)
            {
                if (!buttonInter.IsFinish())
                {
                    buttonInter.UpdateSCUI(true);
                }
                else
                {
                    buttonInter = null;
                }
            }
        }
    }

    /// <summary>
    /// The refresh steps without the back-button check or interpreter stepping; Refresh uses it.
    /// </summary>
    public void UpdateController()
    {
        UpdateButton();
        UpdateText();
        UpdateVarier();
        UpdateRawImage();
        UpdateSlider();
    }

    /// <summary>
    /// For each button, shows or hides it by position and reloads its textures when the resolved
    /// button index changes.
    /// </summary>
    public void UpdateButton()
    {
        if (btns == null)
            return;

        foreach (UButton b in btns)
        {
            DCustomUiItem c = b.item;
            int[] pos = GetControlPoint(c);
            if (IsPointVisible(pos))
            {
                if (!b.btn.gameObject.activeInHierarchy)
                {
                    b.btn.gameObject.SetActive(true);
                }
                b.SetBtnLocation(pos[0], pos[1]);
            }
            else
            {
                if (b.btn.gameObject.activeInHierarchy)
                {
                    b.btn.gameObject.SetActive(false);
                }
            }

            int index;
            if (c.isUserIndex)
                index = OVal.system.vars.GetVar(c.index) - 1;
            else
                index = c.index;

            if (index == -1)
            {
                index = OVal.data.system.Buttons.Length - 1;
            }

            // iIndex records which button's textures are shown, so files load only when the
            // resolved index differs from it.
            if (index != b.iIndex)
            {
                if (index >= OVal.data.system.Buttons.Length)
                {
                    Texture2D[] tts = new Texture2D[2];
                    tts[0] = OBitmap.LoadBitmap(string.Empty);
                    tts[1] = OBitmap.LoadBitmap(string.Empty);
                    b.SetBtnBG(tts);
                }
                else
                {
                    DButton button = OVal.data.system.Buttons[index];
                    string path1 = "Game/Graphics/Button/" + button.dfnBtnNormal.strName.Replace("\\\\", "/").Replace("\\", "/");
                    string path2 = "Game/Graphics/Button/" + button.dfnBtnHover.strName.Replace("\\\\", "/").Replace("\\", "/");

                    Texture2D[] ts = new Texture2D[2];
                    ts[0] = OBitmap.LoadBitmap(path1);
                    ts[1] = OBitmap.LoadBitmap(path2);

                    b.SetBtnBG(ts);
                    b.iIndex = index;
                }
            }
        }
    }

    /// <summary>
    /// Compares the current game string with cIndexStr, the raw string captured at creation. A
    /// different string goes through TextAnalysis and replaces the text. An equal non-empty string
    /// is set without TextAnalysis, and an empty one clears the text.
    /// </summary>
    public void UpdateText()
    {
        if (txts == null)
            return;

        foreach (UText t in txts)
        {
            DCustomUiItem c = t.item;
            int[] pos = GetControlPoint(c);
            if (IsPointVisible(pos))
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    t.gameObject.SetActive(true);
                }
                t.SetLocation(pos[0], pos[1]);
            }
            else
            {
                if (t.gameObject.activeInHierarchy)
                {
                    t.gameObject.SetActive(false);
                }
            }

            string str = OVal.system.strGame.GetString(c.index);
            if (!str.Equals(t.cIndexStr))
            {
                string te = CMessage.TextAnalysis(OVal.system.strGame.GetString(c.index));
                t.ClearText();
                t.SetText(te, c.color);
            }
            else if(str != string.Empty)
            {
                t.SetText(str,c.color);
            }
            else
            {
                t.ClearText();
            }
        }
    }

    /// <summary>
    /// Rewrites a readout only when its variable differs from the cached iIndex. For example, a
    /// value moving from 5 to 6 sets the text to "6" once, and unchanged frames skip SetText.
    /// </summary>
    public void UpdateVarier()
    {
        if (varies == null)
            return;

        foreach (CUI_Vary v in varies)
        {
            DCustomUiItem c = v.item;
            int[] pos = GetControlPoint(c);
            if (IsPointVisible(pos))
            {
                if (!v.text.gameObject.activeInHierarchy)
                {
                    v.text.gameObject.SetActive(true);
                }
                v.text.SetLocation(pos[0], pos[1]);
            }
            else
            {
                if (v.text.gameObject.activeInHierarchy)
                {
                    v.text.gameObject.SetActive(false);
                }
            }

            // The readout shows the variable's number whether or not isPic is set.
            int id = OVal.system.vars.GetVar(c.index);

            if (id != v.iIndex)
            {
                v.SetText(id.ToString(), c.color);
                v.iIndex = id;
            }
        }
    }

    public void UpdateRawImage()
    {
        if (rImgs == null)
            return;

        foreach (URawImage r in rImgs)
        {
            DCustomUiItem c = r.item;
            int[] pos = GetControlPoint(c);
            if (IsPointVisible(pos))
            {
                if (!r.gameObject.activeInHierarchy)
                {
                    r.gameObject.SetActive(true);
                }
                r.SetRImgLocation(pos[0], pos[1]);
            }
            else
            {
                if (r.gameObject.activeInHierarchy)
                {
                    r.gameObject.SetActive(false);
                }
            }
            string path = "Game/Graphics/Other/" + (c.isUserString ? OVal.system.strGame.GetString(c.stringIndex) : c.image1);
            path = path.Replace("//", "/");
            path = path.Replace("\\\\", "/");
            path = path.Replace("\\", "/");

            if (!path.Equals(r.path))
            {
                r.SetRImgPic(OBitmap.LoadBitmap(path));
                r.path = path;
            }
        }
    }

    /// <summary>
    /// Unlike the other controls, a slider's value is refreshed only while it is visible.
    /// </summary>
    public void UpdateSlider()
    {
        if (sliders == null)
            return;

        foreach (USlider s in sliders)
        {
            if (s != null)
            {
                DCustomUiItem c = s.item;
                int[] pos = GetControlPoint(c);
                if (IsPointVisible(pos))
                {
                    if (!s.slider.gameObject.activeInHierarchy)
                    {
                        s.slider.gameObject.SetActive(true);
                    }
                    s.SetLocation(pos[0], pos[1]);
                    s.SetValue(OVal.system.vars.GetVar(c.index), OVal.system.vars.GetVar(c.maxIndex), 0);
                }
                else
                {
                    if (s.slider.gameObject.activeInHierarchy)
                    {
                        s.slider.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ignores the click while the running button interpreter sits on an event with code 210.
    /// Otherwise it starts a new interpreter for the clicked button's events and replaces any
    /// running one. If the click is not effective on that button, it walks back through earlier
    /// buttons (lower zBase) and uses the first that is in range and accepts the click.
    /// </summary>
    public void cmdButton(UButton b)
    {

        if (buttonInter !=null && buttonInter.Pos < buttonInter.Story.Length && buttonInter.Story[buttonInter.Pos].Code == 210)
        {
            return;
        }
        if (b.IsClickEffective())
        {
            OInput.SendValidClickToIOS();
            buttonInter = new IMain();
            buttonInter.isCui = true;
            buttonInter.JumpStory(b.item.events);
        }
        else
        {
            // FindIndex returns -1 for a button not in btns; the loop then starts at -2 and does
            // not run.
            int iIndex = btns.FindIndex((UButton i) => { return i == b; });
            for (int i = iIndex - 1; i >= 0; i--)
            {
                if (btns[i].isInRange() && btns[i].IsClickEffective())
                {
                    OInput.SendValidClickToIOS();
                    buttonInter = new IMain();
                    buttonInter.isCui = true;
                    buttonInter.JumpStory(btns[i].item.events);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// On iPhone, an item whose events include code 200 with a first argument containing "PA" sets
    /// OVal.isMall and calls TalkData, unless isMall is already set. isSend then stops the scan for
    /// all later items.
    /// </summary>
    void CountEnterMall(DCustomUiItem c)
    {
        if (isSend == false)
        {
            foreach (DEvent e in c.events)
            {
                if (e.Code == 200 && e.Argv[0].Contains("PA") && Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (OVal.isMall == false)
                    {
                        OVal.isMall = true;
                        TalkData("进入商城");
                    }
                    isSend = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The back button leaves the custom UI: it resets touch state, destroys the controls and makes
    /// a new SGame the scene.
    /// </summary>
    public void updateClose()
    {
        if (OInput.BackButton)
        {
            OInput.TouchLDX = 0;
            dispose();
            OVal.scene = new SGame();
        }
    }


    /// <summary>
    /// Destroys each control and nulls the lists, so the Update methods return early afterwards.
    /// The lists exist only once Init has passed the empty-entry check.
    /// </summary>
    public override void dispose()
    {
        buttonInter = null;
        foreach (UButton b in btns)
        {
            b.DestroyBtn();
        }
        btns.Clear();
        btns = null;

        foreach (UText t in txts)
        {
            t.DestroyText();
        }
        txts.Clear();
        txts = null;

        foreach (CUI_Vary v in varies)
        {
            v.DestroyVary();
        }
        varies.Clear();
        varies = null;

        foreach (URawImage r in rImgs)
        {
            r.DestroyRImg();
        }
        rImgs.Clear();
        rImgs = null;

        foreach (USlider s in sliders)
        {
            s.DestroySlider();
        }
        sliders.Clear();
        sliders = null;


        OVal.inSCui = false;

        onLoad = false;

        // Clears the cui flag on the main logic interpreter as the screen closes.
        if (OVal.logic != null)
        {
            OVal.logic.isCui = false;
        }

        UCanvas.UIInit();
    }

    /// <summary>
    /// Refreshes every control on demand, but only once update has built them.
    /// </summary>
    public void Refresh()
    {
        if (!allowRefresh)
        {
            return;
        }
        UpdateController();
    }

    /// <summary>
    /// Shows the numeric value of variable c.index as text. iIndex caches the value shown so
    /// UpdateVarier can skip unchanged frames.
    /// </summary>
    private class CUI_Vary
    {
        public UText text;
        public URawImage rImg;
        public bool isPic;
        public int iIndex;
        public DCustomUiItem item;

        public CUI_Vary(DCustomUiItem c)
        {
            // isPic ends up true only for isUserIndex items with a non-empty image1.
            isPic = c.isUserIndex;
            if (isPic && c.image1.Length <= 0)
                isPic = false;
            int id = OVal.system.vars.GetVar(c.index);
            int[] xy = new int[2];
            // Uses the same position rule as GetControlPoint, so a variable-placed readout starts
            // where later updates would put it.
            xy[0] = c.isUserVar ? OVal.system.vars.GetVar(c.x) : c.x;
            xy[1] = c.isUserVar ? OVal.system.vars.GetVar(c.y) : c.y;
            text = new UText(UCanvas.UIRoot);
            text.SetLocation(xy[0],xy[1]);
            text.SetText(id.ToString(),c.color);

            item = c;
            iIndex = id;
        }

        public void SetLocation(int x, int y)
        {
            text.SetLocation(x,y);
        }

        public void SetPic(Texture2D tx)
        {
            rImg.SetRImgPic(tx);
        }

        public void SetText(string s, OColor c)
        {
            text.ClearText();
            text.SetText(s,c);
        }

        /// <summary>
        /// Destroys the text object and drops the item reference. The owning list is cleared by
        /// SCUI.dispose.
        /// </summary>
        public void DestroyVary()
        {
            text.DestroyText();
            item = null;
        }
    }

}
