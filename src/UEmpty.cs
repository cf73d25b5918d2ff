/*
 * Wraps an instance of the Empty prefab placed under a given parent or the UI root, letting
 * callers rename, position, show and destroy it.
 */
using UnityEngine;

public class UEmpty : object{

	public GameObject empty;
	RectTransform empty_rt;

	public UEmpty(GameObject parent=null){
		empty=GameObject.Instantiate(Resources.Load("Prefab/Empty")) as GameObject;
		if(parent!=null)
			empty.transform.parent=parent.transform;
		else
			empty.transform.parent=UCanvas.UIRoot.transform;
		empty_rt = empty.GetComponent<RectTransform>();
		// Scale is forced to 1 after reparenting.
		empty_rt.localScale=new Vector3(1f,1f,1f);
	}

	public void SetName(string s){
		empty.name = s;
	}

	public void SetLocation(int left, int top)
	{
		empty_rt.localPosition = new Vector3(left, -top, 0);
	}

	public void SetDisplay(bool isShow){
			empty.SetActive(isShow);
		}

	public void DestroyEmpty(){
		GameObject.Destroy (empty);
	}
}
