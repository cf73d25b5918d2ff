/*
 * Wraps a Slider instantiated from a prefab. It parents the instance, finds the background and
 * handle Images by child position, and lets callers set position, sprites built from textures, the
 * value range and interactivity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class USlider
{
	public Slider slider;
	public DCustomUiItem item;

	/// <summary>スライダー用ゲームオブジェクト</summary>
	private GameObject slider_obj;
	/// <summary>スライダー用のRectTransform</summary>
	private RectTransform slider_rt;
	public Dictionary<string, object> tag;
	/// <summary>滑り用画像</summary>
	private Sprite backSprite;
	private Sprite dragSprite;
	/// <summary>SliderのImage</summary>
	private Image backImg;
	private Image dragImg;

	public USlider(GameObject parent = null)
    {
		slider_obj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Slider")) as GameObject;
		//スライダーのゲームマネージャレンダリングを指定
		if (parent != null)
		{
			slider_obj.transform.SetParent(parent.transform);
		}
		else
		{
			slider_obj.transform.SetParent(UCanvas.UIRoot.transform);
		}

		slider = slider_obj.GetComponent<Slider>();
		slider_rt = slider_obj.GetComponent<RectTransform>();
		// Reparenting can leave a compensating scale, so the scale is reset to 1.
		slider_rt.localScale    = new Vector3(1, 1, 1);
		// The prefab must have the background Image as child 0 and the handle Image as the first
		// child of child 1.
		backImg = slider_obj.transform.GetChild(0).GetComponent<Image>();
		dragImg = slider_obj.transform.GetChild(1).GetChild(0).GetComponent<Image>();
	}
	/// <summary>SliderののLocationを設定する</summary>
	/// <param name="left">Left座標</param>
	/// <param name="top">Top座標</param>
	public void SetLocation(int left, int top)
    {
		float x = left;
		float y = top;
		// Top is negated for Unity's upward Y; (10, 20) gives (10, -20).
		slider_rt.localPosition = new Vector3(x, -y, 0);
    }

	/// <summary>表示するスライダーを設定する</summary>
	public void SetSliderPic(Texture2D backPic, Texture2D dragPic)
    {
		// Each sprite covers the whole texture with a centered pivot, and the slider takes the
		// background texture's pixel size.
		backSprite = Sprite.Create(backPic, new Rect(0, 0, backPic.width, backPic.height), new Vector2(0.5f, 0.5f));
		dragSprite = Sprite.Create(dragPic, new Rect(0, 0, dragPic.width, dragPic.height), new Vector2(0.5f, 0.5f));
		backImg.sprite = backSprite;
		dragImg.sprite = dragSprite;
		slider_rt.sizeDelta = new Vector2(backPic.width, backPic.height);
	}	
	/// <summary>Val設定</summary>
	public void SetValue(float current,float max=1, float min=0)
    {
		// The range is set before the value, so the value is clamped to the new range; SetValue(5,
		// 10) keeps 5, which the default 0..1 range would clamp to 1.
		slider.maxValue = max;
		slider.minValue = min;
		slider.value = current;

	}

	/// <summary>Val取得</summary>
	public float GetValue()
    {
		return slider.value;
	}

	/// <summary>slider禁止</summary>
	public void SetEnable(bool enable)
	{
		slider.interactable = enable;
	}

	public void SetDisplay(bool isShow)
	{
		slider_obj.SetActive(isShow);
	}

	/// <summary>Sliderを解放する</summary>
	public void DestroySlider()
    {
		UnityEngine.Object.Destroy(slider_obj);
    }
}
