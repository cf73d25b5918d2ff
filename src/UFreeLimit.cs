/*
 * Runs a countdown panel that shows a remaining time as four digit sprites and flips a clock icon
 * between two sprites while it runs. It also offers save, buy and exit buttons. Awake finds every
 * widget by scene-wide name, so those objects must exist and be active when it wakes. Each time
 * update arrives through SetLeftTime, and a value of zero or less stops the clock and ends the
 * game. Saving replaces OVal.scene with an SFile scene whose callback re-shows this panel and
 * installs an SFreeLimit scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UFreeLimit : MonoBehaviour {

    private Sprite[] nums=null;
    private Button btnSave = null;
    private Button btnBuy = null;
    private Button btnExit = null;

    private Image[] imageNums = new Image[4];

    private Image clock = null;

    private Sprite[] clocks = new Sprite[2];
    /// <summary>
    /// This counts frames, not seconds: Update adds 1 per frame, so the clock changes on the 11th
    /// frame after the last change and its pace follows the frame rate.
    /// </summary>
    private int clockAnimTime = 10;
    private float TimeCount = 0;
    private int clockAnim = 0;
   private bool isUpdateAnim= true;
    private void Awake()
    {
        // GetSpriteByNum assumes ten sprites in this sheet, ordered 1 to 9 and then 0.
        nums = Resources.LoadAll<Sprite>("yellownum");

        btnSave = GameObject.Find("btn_save").GetComponent<Button>();
        btnSave.onClick.AddListener(() => { OnClickBtnSave(); });

        btnBuy = GameObject.Find("btn_buy").GetComponent<Button>();
        btnBuy.onClick.AddListener(() => { OnClickBtnBuy(); });

        btnExit = GameObject.Find("btn_exit").GetComponent<Button>();
        btnExit.onClick.AddListener(() => { OnClickBtnExit(); });

        imageNums[0] = GameObject.Find("num/num1").GetComponent<Image>();
        imageNums[1] = GameObject.Find("num/num2").GetComponent<Image>();
        imageNums[2] = GameObject.Find("num/num3").GetComponent<Image>();
        imageNums[3] = GameObject.Find("num/num4").GetComponent<Image>();

        clock = GameObject.Find("clock").GetComponent<Image>();
        clocks[0] = Resources.Load<Sprite>("clock1");
        clocks[1] = Resources.Load<Sprite>("clock2");



    }

    public void SetLeftTime(int time)
    {
        string str=  GlobleTime.instance.GetTimeStringType(time, 2);
        SetSpriteAnim(str);
        // The digits are drawn before stopping, so the final value stays on screen.
        if (time<=0)
        {
            StopAnim();
        }

    }

    public void StopAnim()
    {
        isUpdateAnim = false;
        OMain.GetInstance().EndGame();
    }
    private void Update()
    {
        if (!isUpdateAnim)
        {
            return;
        }
        TimeCount+=1;
        if(TimeCount> clockAnimTime)
        {
            SetClockAnim();
            // clockAnim only grows, and SetClockAnim takes it modulo 2, so the icon alternates
            // clocks[0], clocks[1], clocks[0] and so on.
            clockAnim+= 1;
            TimeCount = 0;
        }

    }

    public void SetClockAnim()
    {
        clock.sprite = clocks[clockAnim%2];

    }

    public void OnClickBtnSave()
    {
        OVal.data.system.SEClick.Play();
        this.gameObject.SetActive(false);
        OVal.canvas.menu.SetDisplay(false);
		if(OVal.haveOrgMenu==1)
	   		OVal.canvas.orgMenu.SetDisplay(false);
			
		if(OVal.haveJianFanMenu==1)
			OVal.canvas.langButton.SetDisplay(false);
			
			if(OVal.DataVersion>=104)
		OVal.canvas.sFloatButton.SetDisplay(false);

        for (int i = 0; i < OVal.canvas.TextChoice.listUBtn.Count; i++)
        {
            OVal.canvas.TextChoice.listUBtn[i].SetDisplay(false);
        }
        // The panel, menus and choice buttons are hidden before the save scene is created, and
        // SaveCallBack itself re-shows only this panel.
        OVal.scene = new SFile(false,true,SaveCallBack);
     
    }

    public void SaveCallBack()
    {
        // Unity's overloaded == reports true once the object is destroyed, so a callback that
        // arrives after dispose does nothing.
        if (this.gameObject==null)
        {
            return;
        }
        this.gameObject.SetActive(true);
        OVal.scene = new SFreeLimit();
    }



    public void OnClickBtnBuy()
    {
        OVal.data.system.SEClick.Play();
        OFreeLimit.instance.GoToBuy(1);
    }
    public void OnClickBtnExit()
    {
        OVal.data.system.SEClick.Play();
        OMain.GetInstance().EndGame();
    }

    public void SetSpriteAnim(string str)
    {
        int index = 0;
        // Reads exactly the first five characters, skipping ':' and writing each digit to the next
        // image, so "12:34" gives the images 1, 2, 3 and 4.
        for (int i=0; i<5 ;i++)
        {
            string s = str.Substring(0, 1);
            str=   str.Remove(0, 1);
           
            if (s.Equals(":"))
            {
                continue;
            }

            else
            {
                int num = System.Convert.ToInt32(s);
                imageNums[index].sprite = GetSpriteByNum(num);
                index++;
            }



        }

    }
    private Sprite GetSpriteByNum(int num)
    {
        // For example, 3 maps to nums[2] and 0 to nums[9]; a value outside 0 to 9, or no loaded
        // sheet, returns null and clears that image's sprite.
        if (num<0 ||num>9 ||nums==null)
        {
            return null;
        }
        if (num == 0)
        {
            return nums[9];
        }
        else
        {
            return nums[num - 1];
        }
    }
    public void dispose()
    {
        // References are dropped before the GameObject is destroyed, so the component cannot be
        // used afterwards.
        nums = null;
        btnSave = null;
        btnBuy = null;
        btnExit = null;
        imageNums = null;
        clock = null;
        clocks = null;

		if (gameObject!=null)
        GameObject.Destroy(this.gameObject);
    }
}
