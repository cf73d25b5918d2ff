/*
 * Forwards drags on this object to a ScrollRect so it scrolls, ignoring them while the chat can't
 * move or a message box is shown, and reports drag direction and drag end to the parent UChat.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UDragEvent : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler{

    public ScrollRect rect;
    UChat chat;
    float preY;
	// Use this for initialization
	void Start () {
        if (rect == null)
            rect = transform.parent.parent.GetComponent<ScrollRect>();

        chat=gameObject.GetComponentInParent<UChat>();
	}

   	public void OnBeginDrag(PointerEventData eventData)
	{
        if (!OVal.canvas.chat.IsCanMove())
            return;
		if(OVal.canvas.message.IsMessageBoxShow())
			return;
		rect.OnBeginDrag (eventData);
		preY = eventData.delta.y;
		OVal.canvas.chat.isMoving = true;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
        if (!OVal.canvas.chat.IsCanMove())
            return;
		if(OVal.canvas.message.IsMessageBoxShow())
			return;		
		rect.OnEndDrag (eventData);
		preY = 0;
        chat.SetMoveEnd();
		OVal.canvas.chat.isMoving = false;
	}

	public void OnDrag(PointerEventData eventData)
	{
        if (!OVal.canvas.chat.IsCanMove())
            return;
		if(OVal.canvas.message.IsMessageBoxShow())
			return;		
        rect.OnDrag(eventData);
        // Compares this event's vertical delta with the previous one; e.g. 2 then 15 differs by
        // 13, over 10, so SetMoveDown runs.
        if (eventData.delta.y-preY >10)
             chat.SetMoveDown();
        else if( eventData.delta.y - preY < -10)
             chat.SetMoveUp();
        preY = eventData.delta.y;
	}
}
