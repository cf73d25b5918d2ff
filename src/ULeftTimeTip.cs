/*
 * Countdown tip on a panel with an info text and a BtnCancel button: SetCloseTime shows it and
 * starts timing, and Update calls OFreeLimit.instance.ClearLeftTime once the summed frame times
 * reach closetime seconds. Clicking close hides the panel, and from then on SetActive keeps it
 * hidden and stops the timer until dispose clears the flag.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class ULeftTimeTip :MonoBehaviour {

    private Text tip = null;
    private Button btnclose = null;
    private bool isClickClose = false;

    private float upTime = 0;
    private int closetime = 0;
    private bool isCanUpdate = false;
    private void Awake()
    {
        btnclose = gameObject.transform.Find("BtnCancel").GetComponent<UnityEngine.UI.Button>();
        btnclose.onClick.AddListener(() => { OnClickClose(); });

        this.tip = gameObject.transform.Find("info").GetComponent<UnityEngine.UI.Text>();
      
    }
    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="info"></param>
    public void SetText(string info)
    {
        if(tip!=null)
        {
            tip.text = info;
        }
    }

    public void SetCloseTime(string info,int time)
    {
        // Activates the object directly, so a show here is not blocked by an earlier close click.
        this.gameObject.SetActive(true);
        isCanUpdate = true;
        SetText(info);
        closetime = time;

    }
    private void Update()
    {
        if(!isCanUpdate)
        {
            return;
        }
        upTime += Time.deltaTime;
        // upTime is never reset in this class, so a later countdown continues from the time
        // already counted.
        if(upTime>= closetime)
        {
            OFreeLimit.instance.ClearLeftTime();

        }  
    }
    public void OnClickClose()
    {
        isClickClose = true;
        this.SetActive(false);
    }

    /// <summary>
    /// 选项激活
    /// </summary>
    /// <param name="active"></param>
    public void SetActive(bool active)
    {
        if (isClickClose)
        {
            gameObject.SetActive(false);
            isCanUpdate = false;
        }
        else
        gameObject.SetActive(active);
    }
    public void dispose()
    {
        btnclose = null;
        if (tip != null)
        {
            tip.text = string.Empty;
        }
        isCanUpdate = false;
        isClickClose = false;
        gameObject.SetActive(false);

    }
}
