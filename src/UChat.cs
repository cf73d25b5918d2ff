/*
 * Runs a Unity chat panel that sizes its background, scroll area and click area from chat data and
 * holds one ChatMsg prefab per message under a vertical layout content. Appending a message
 * through AddChatItemAtEnd(data, chatData) works out a per-frame step and a frame count, and
 * Update then moves the content by those steps until the newest message is in view. While
 * canUpdate is false and no scroll is running, LateUpdate compares the view and content bounds and
 * adds or removes items at either end, using the direction flags set by SetMoveUp, SetMoveDown and
 * SetMoveEnd. Init must run first because it finds the child objects the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UChat : MonoBehaviour
{
    private GameObject Bg;
    private GameObject Scroll;
    private RectTransform Content;
    /// <summary>
    /// Panel height from the last SetData call; content taller than this is scrolled so its bottom
    /// lines up with the panel.
    /// </summary>
    private int BgHeight;
    /// <summary>
    /// True while an animated scroll is running; Update advances it and LateUpdate skips adding and
    /// removing items until it ends.
    /// </summary>
    private bool isNeedScroll;

    /// <summary>
    /// Frames counted since the current scroll began; set to zero when a scroll starts and when it
    /// finishes.
    /// </summary>
    private float timeCount;


    private Vector3 tarVec = Vector3.zero;

    /// <summary>
    /// Number of frames in the current scroll, set together with Distance and leftDistance when a
    /// message is appended.
    /// </summary>
    private int moveTime = 1;
    /// <summary>
    /// How far the content may reach past an edge of the view before LateUpdate destroys the item
    /// at that end.
    /// </summary>
    private float threshold = 600;
    private bool canUpdate = true;
    private Vector3 startPos = Vector3.zero;

    Bounds m_ContentBounds;
    Bounds m_ViewBounds;
    protected RectTransform viewRect
    {
        get { return m_ViewRect; }
    }

    public RectTransform m_ViewRect;

    private DChatData chatData;
    private GameObject BgEvent;
    private bool ismoveDown;
    private bool ismoveUp;
    /// <summary>
    /// Pixels the content moves on each full frame of a scroll.
    /// </summary>
    private int Distance = 13;
    readonly Vector3[] m_Corners = new Vector3[4];
    private Vector3 frameDistance = Vector3.zero;
    /// <summary>
    /// Remainder of the scroll distance, added on the last frame so the total comes out exact.
    /// </summary>
    private int leftDistance;
    /// <summary>
    /// Frames since the last single append; touchLongSendfinish becomes true once this reaches
    /// TouchLongFrame while a long press is held.
    /// </summary>
    private int TouchLongCount;
    private int TouchLongFrame = 4;
    /// <summary>
    /// Finds the Bg, BgEvent, VerticalScroll and Content children by path, sizes them through
    /// SetData and hooks the background button; call this once before any other method.
    /// </summary>
    public void Init(DChatData data)
    {
        chatData = data;
        Bg = transform.Find("Bg").gameObject;
        BgEvent = transform.Find("VerticalScroll/BgEvent").gameObject;
        Scroll = transform.Find("VerticalScroll").gameObject;
		Content = transform.Find ("VerticalScroll/Content").GetComponent<RectTransform> ();
        transform.localScale = Vector3.one;
        SetData(data);
        BgEvent.GetComponent<Button>().onClick.AddListener(() => { OnClickBgBtn(); });
        
    }

    public DChatData GetChatData()
    {
        return chatData;
    }
    /// <summary>
    /// Ignores the click while the chat cannot move or is already moving; otherwise it sets
    /// OInput.OnTouchUp, runs one logic and canvas update with it set, then clears it, so only that
    /// pass sees the touch-up.
    /// </summary>
    void OnClickBgBtn()
    {
        if (!OVal.canvas.chat.IsCanMove())
            return;
        if (OVal.canvas.chat.isMoving)
        {
            return;
        }
        OInput.OnTouchUp = true;
        if (OVal.logic!=null)
        {
            OVal.logic.Update();
            if (OVal.canvas!=null)
            {
                OVal.canvas.Update();
            }
        }
        OInput.OnTouchUp = false;
    }
    /// <summary>
    /// Positions and sizes the panel from the data and returns whether the width changed by at
    /// least one unit; for example a Bg width of 320 resized to 320.5 returns false.
    /// </summary>
    public bool SetData(DChatData data)
    {
        
        transform.localPosition = new Vector3(data.GetStartX(), -data.GetStartY(), 0);

        int BgWidth = data.GetWidth();
        float preWidth = Bg.GetComponent<RectTransform>().sizeDelta.x;
        BgHeight = data.GetHeight();
        Bg.GetComponent<RectTransform>().sizeDelta = new Vector2(BgWidth, BgHeight);
		Scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(BgWidth, BgHeight);
        BgEvent.GetComponent<RectTransform>().sizeDelta = new Vector2(BgWidth, BgHeight);
        Content.GetComponent<VerticalLayoutGroup>().spacing = GetLineSpace(BgWidth);
        Content.GetComponent<VerticalLayoutGroup>().padding.top = GetLineSpace(BgWidth);

        if (Mathf.Abs(BgWidth - preWidth) < 1)
        {
            return false;
        }
        return true;
    }

   
    /// <summary>
    /// Items are refreshed only when SetData reports a width change, since their layout depends on
    /// the panel width.
    /// </summary>
    public void Fresh(DChatData data)
    {
        chatData = data;
        bool isWidthChange = SetData(data);
        if (!isWidthChange)
        {
            return;
        }

        Transform content = Content.transform;

        for (int i = 0; i < content.childCount; i++)
        {
            UChatItem ci = content.GetChild(i).GetComponent<UChatItem>();
            if (ci != null)
                ci.Fresh(data);
        }
    }

    /// <summary>
    /// Gives the gap used for both the layout spacing and the top padding: under 300 wide it is 12,
    /// under 400 it is 16, otherwise 18. For example, 350 gives 16.
    /// </summary>
    public int GetLineSpace(int width) 
    { 
         if (width < 300)
            return 12;
        if (width < 400)
            return 16;
        return 18;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during the loop
    /// and every child is destroyed once. The children stay present until the frame ends.
    /// </summary>
    public void ClearItem()
    {
        Transform content = Content.transform;

        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);

        }
    }

	/// <summary>
	/// LateUpdate only adds items at the end while this flag is set.
	/// </summary>
	public void SetMoveUp()
	{
		ismoveUp = true;
		ismoveDown = false;
	}

	/// <summary>
	/// LateUpdate only adds items at the start, or removes them from the end, while this flag is
	/// set.
	/// </summary>
	public void SetMoveDown()
	{
		ismoveDown = true;
		ismoveUp = false;
	}

    public void SetMoveBegin()
    { 
    }

	/// <summary>
	/// Clears both directions, so LateUpdate then only removes items from the start.
	/// </summary>
	public void SetMoveEnd()
	{
		ismoveUp = false;
		ismoveDown = false;
	}

	/// <summary>
	/// Without a scroll, this only updates the long-press flag. During a scroll, each frame moves
	/// the content one step, and the flag can be set true but is not cleared here.
	/// </summary>
	public void Update()
	{
        TouchLongCount++;
        if (!isNeedScroll)
        {
            if (OInput.OnChatTouchLong && TouchLongCount >= TouchLongFrame)
            {
                OVal.canvas.chat.touchLongSendfinish = true;
            }
            else
            {
                OVal.canvas.chat.touchLongSendfinish = false;
            }
            return;

        }
        timeCount++;
        // For example, a 100-unit gap with Distance 13 gives moveTime 8 and leftDistance 9. Frames
        // 1 to 7 set the position to start plus 13 times the frame, reaching 91, frame 8 adds 9 to
        // reach 100, and frame 9 ends the scroll.
        if (timeCount < moveTime)
        {
            Content.anchoredPosition = startPos + new Vector3(0f, Distance, 0f) * timeCount;
        }
        else if (timeCount == moveTime)
		{
            Content.anchoredPosition = Content.anchoredPosition + new Vector2(0f, leftDistance);
		}
		else
		{
			isNeedScroll = false;
			timeCount = 0f;
		}
        if (OInput.OnChatTouchLong && TouchLongCount >= TouchLongFrame)
        {
            OVal.canvas.chat.touchLongSendfinish = true;
        }
        return;
    }
    void LateUpdate()
    {
        if (canUpdate)
            return;

		if (isNeedScroll) 
		{
			return;
		}
       
        // The view rect and the content corners from GetBounds are both expressed in the view
        // rect's local space, so their edges can be compared directly.
        m_ViewBounds = new Bounds(viewRect.rect.center, viewRect.rect.size);
        m_ContentBounds = GetBounds();
        // Only one branch runs per frame, so at most one item is added or removed per frame. For
        // example, with a threshold of 600 the first item goes once the content top passes 600
        // above the view top.
        if (m_ViewBounds.max.y < m_ContentBounds.max.y - threshold) //向上需要删除子物体
        {
            DeleteChatItemAtStart();
            Canvas.ForceUpdateCanvases();
        }
        else if (m_ViewBounds.max.y > m_ContentBounds.max.y && ismoveDown)
		{
			AddChatItemAtStart();
	        Canvas.ForceUpdateCanvases();
        }
        else if (m_ViewBounds.min.y > m_ContentBounds.min.y + threshold && ismoveDown)  //往下删除
        {
			DeleteChatItemAtEnd();
	        Canvas.ForceUpdateCanvases();
        }
		else if (m_ViewBounds.min.y < m_ContentBounds.min.y && ismoveUp) //往下添加
        {
			AddChatItemAtEnd();
	        Canvas.ForceUpdateCanvases();
        }
    }

   
    /// <summary>
    /// Converts the content's four world corners into view-local space and returns the box around
    /// them; it returns empty bounds when Content is null.
    /// </summary>
    Bounds GetBounds()
    {
        if (Content == null)
            return new Bounds();

        Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

        var toLocal = viewRect.worldToLocalMatrix;
        Content.GetWorldCorners(m_Corners);
        for (int j = 0; j < 4; j++)
        {
            Vector3 v = toLocal.MultiplyPoint3x4(m_Corners[j]);

            vMin = Vector3.Min(v, vMin);
            vMax = Vector3.Max(v, vMax);
        }

        var bounds = new Bounds(vMin, Vector3.zero);
        bounds.Encapsulate(vMax);
        return bounds;

    }
    
    /// <summary>
    /// Loads the message that follows the last child's data and appends it; does nothing when there
    /// are no children or no following message.
    /// </summary>
    public void AddChatItemAtEnd()
    {
        int cc = Content.transform.childCount;
        if (cc <= 0)
            return;
        UChatItem cf = Content.transform.GetChild(cc - 1).gameObject.GetComponent<UChatItem>();
        DChatItem item = chatData.GetNextItem(cf.GetItemData());
        if (item == null)
        {
            return;
        }

       GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/ChatMsg"));
        go.transform.SetParent(Content.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        UChatItem newChatItem = go.GetComponent<UChatItem>();
        newChatItem.Init(item, chatData);
        Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxAddChatItemAtEnd");
    }

    /// <summary>
    /// Appends one message and, when the content then grows taller than the panel, sets up the
    /// frame-by-frame scroll that Update carries out.
    /// </summary>
    public void AddChatItemAtEnd(DChatItem data,DChatData chatData)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/ChatMsg"));
        go.transform.SetParent(Content.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        UChatItem newChatItem = go.GetComponent<UChatItem>();
        newChatItem.Init(data, chatData);

        Canvas.ForceUpdateCanvases();  // 更新画布 强制更新UGUI，使控件的rectTransform值发生改变
        RectTransform rectTransform = Content.GetComponent<RectTransform>();
        float contentHeight = LayoutUtility.GetPreferredHeight(rectTransform);
        if (contentHeight > BgHeight)
        {	
			tarVec = new Vector3(0f, contentHeight - BgHeight, 0f);
			startPos = rectTransform.anchoredPosition;
			timeCount = 0f;
            // The step grows with the item count: below 20 it is 13, below 30 it is 14, below 50
            // it is 16, below 60 it is 20, and otherwise 22.
            if (rectTransform.transform.childCount < 20)
            {
                Distance = 13;
            }
            else
                if (rectTransform.transform.childCount < 30)
                {
                    Distance = 14;
                }
                else
                    if (rectTransform.transform.childCount < 50)
                    {
                        Distance = 16;
                    }
                    else
                        if (rectTransform.transform.childCount < 60)
                        {
                            Distance = 20;
                        }
                        else
                        {
                            Distance = 22;
                        }


            
            // During a long press the step is the overflow divided by TouchLongFrame, with a
            // minimum of 1 so the division below cannot be by zero. For example, an overflow of
            // 203 from a start of 0 gives Distance 50, moveTime 5 and leftDistance 3.
            if (OInput.OnChatTouchLong)
            {
                Distance = Mathf.Max(1, ((int)(contentHeight - BgHeight))/TouchLongFrame);
                moveTime = (int)(tarVec.y - startPos.y) / Distance + 1;
                leftDistance = ((int)(tarVec.y - startPos.y)) % Distance;

            }
            else
            {
                moveTime = (int)(tarVec.y - startPos.y) / Distance + 1;
                leftDistance = ((int)(tarVec.y - startPos.y)) % Distance;

            }
			isNeedScroll = true;
        }
        // Runs whether or not a scroll was started, so the long-press countdown restarts after
        // every single append.
        TouchLongCount = 0;
        OVal.canvas.chat.touchLongSendfinish = false;
        
        
    }

    /// <summary>
    /// Unlike the single-item overload, this also registers each item with chatData.AddItem and
    /// jumps straight to the bottom without animation.
    /// </summary>
    public void AddAllChatItemAtEnd(List<DChatItem> itemList, DChatData chatData)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/ChatMsg"));
            go.transform.SetParent(Content.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            UChatItem newChatItem = go.GetComponent<UChatItem>();
            chatData.AddItem(itemList[i]);
            newChatItem.Init(itemList[i], chatData);
        }

        Canvas.ForceUpdateCanvases();  // 更新画布 强制更新UGUI，使控件的rectTransform值发生改变
        RectTransform rectTransform = Content.GetComponent<RectTransform>();
        float contentHeight = LayoutUtility.GetPreferredHeight(rectTransform);
        if (contentHeight > BgHeight)
        {
			rectTransform.anchoredPosition = new Vector2(0, contentHeight - BgHeight);
        }
    }


    public void DeleteChatItemAtEnd()
    {
        int cc = Content.transform.childCount;
        if (cc <= 0)
            return;

        GameObject go = Content.transform.GetChild(cc - 1).gameObject;
        Destroy(go);
        Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxDeleteChatItemAtEnd");
    }

    /// <summary>
    /// Deactivating the item before Destroy removes it from the layout at once. Moving the content
    /// down by its preferred height plus 10 keeps the remaining items where they were on screen.
    /// </summary>
    public bool DeleteChatItemAtStart()
    {
        if (Content.transform.childCount <= 0)
            return false;
        Transform ct = Content.transform.GetChild(0);
        RectTransform rectTransform = ct.GetComponent<RectTransform>();
        float itemHeight = LayoutUtility.GetPreferredHeight(rectTransform) + 10;
        ct.gameObject.SetActive(false);
        Destroy(ct.gameObject);
        Content.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, itemHeight); //会影响滚动
        Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxDeleteChatItemAtStart");
        return true;
    }

    /// <summary>
    /// Loads the message before the first child's data through GetLastItem and places it first.
    /// Raising the content by its height plus 10 keeps the visible items from shifting.
    /// </summary>
    public void AddChatItemAtStart()
    {
        if (Content.transform.childCount <= 0)
            return;
        UChatItem cf = Content.transform.GetChild(0).gameObject.GetComponent<UChatItem>();
        DChatItem item = chatData.GetLastItem(cf.GetItemData());
        if (item == null)
        {
            return;
        }
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/ChatMsg"));
        go.transform.SetParent(Content.transform);
        go.transform.SetAsFirstSibling();
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        UChatItem newChatItem = go.GetComponent<UChatItem>();
        newChatItem.Init(item, chatData);

        float itemHeight = LayoutUtility.GetPreferredHeight(go.GetComponent<RectTransform>()) + 10;
        Content.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, itemHeight); //会影响滚动
        Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxAddChatItemAtStart");

    }

    /// <summary>
    /// Releases the references to the child objects when the panel is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Bg = null;
        Scroll = null;
        Content = null;
        
    }
}
