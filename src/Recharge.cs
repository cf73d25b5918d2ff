/*
 * Runs the flower recharge panel. OnEnable parses the product list from the text resource "haha",
 * sets the background for the current language and preselects the first product. Start then binds
 * each select button to a product, the submit button to payment and the close button to Hide.
 * Unity calls OnEnable before Start, so productList is filled before Start reads it by button
 * index. While OVal.isPaying is set, every button ignores clicks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Recharge : MonoBehaviour
{
    private Button[] buttons;

    private Button submitButton;

    private Button close;

    private Image image;

    /// <summary>
    /// Price of the selected product, taken from a button label or the first product, which the
    /// submit handler matches against product prices.
    /// </summary>
    private float currentMoney;

    private TextAsset textAssets;

    private List<ProductItem> productList;

    private string[] result;

    private string[] resultSub;

    private string s = string.Empty;
    /// <summary>
    /// Native function resolved from the app binary itself through "__Internal", as used for
    /// statically linked iOS plugins.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void PayFlowerWithAppStore(string money);

    private void Start()
	{

		#region 充值界面
		if (LocalLang.curLang != LangType.EN)
		{
			// Buttons pair with productList by index, so the panel must not have more select
			// buttons than the resource has products.
			buttons = GameObject.Find("Canvas/recharge/select").GetComponentsInChildren<Button>();
			submitButton = GameObject.Find("Canvas/recharge/submit").GetComponent<Button>();
			close = GameObject.Find("Canvas/recharge/close").GetComponent<Button>();
		}
		else
		{
			buttons = GameObject.Find("Canvas/recharge_en/select").GetComponentsInChildren<Button>();
			submitButton = GameObject.Find("Canvas/recharge_en/submit").GetComponent<Button>();
			close = GameObject.Find("Canvas/recharge_en/close").GetComponent<Button>();
		}

		for (int i = 0; i < buttons.Length; i++)
		{
			Button btn = buttons[i];

			btn.gameObject.transform.GetChild(0).GetComponent<Text>().text = "NT$" + productList[i].money + "\n  " + productList[i].flowerNum + "朵";
			string text = btn.gameObject.transform.GetChild(0).GetComponent<Text>().text;
			// Skips the three-character "NT$" prefix to read the price back; for example, money
			// "150" gives a label starting "NT$150" and moneyStr "150".
			string moneyStr = text.Substring(3, productList[i].money.Length);
			

			
			btn.onClick.AddListener(() =>
			{
				if (!OVal.isPaying)
				{
						float.TryParse(moneyStr, out currentMoney);
						if (LocalLang.curLang != LangType.EN)
						{
							submitButton.GetComponentInChildren<Text>().text = "立即支付NT$" + currentMoney.ToString();
						}
						else
						{
							submitButton.GetComponentInChildren<Text>().text = "Purchase Now$" + currentMoney.ToString();
						}
				}

			});
		}

		submitButton.onClick.AddListener(() =>
		{
			if (!OVal.isPaying)
			{
				for (int i = 0; i < productList.Count; i++)
				{
					// Each product whose price equals the selected price is submitted, compared as
					// floats after Convert.ToSingle.
					if (currentMoney == Convert.ToSingle(productList[i].money))
					{
						SubmitPay(productList[i].flowerNum);
					}
				}
			}
		});

		close.onClick.AddListener(() =>
		{
			if (!OVal.isPaying)
			{
				Hide();
			}
		});
		#endregion
	}

	/// <summary>
	/// 提交支付
	/// </summary>
	/// <param name="num"></param>
	public void SubmitPay(string num)
	{
		try
		{
			// The flag is set before the platform call, so the panel's buttons ignore clicks while
			// it stays set.
			OVal.isPaying = true;
			AndroidIndepPlatform.GetInstance().userGoToPayBuyUnity(num);
		}
		catch
		{

		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		// Closing the panel creates an SCUI scene from OVal.CUIFromIndex only when no scene is
		// active.
		if (OVal.scene == null)
		{
			OVal.scene = new SCUI(OVal.CUIFromIndex);
		}
	}


	private void OnEnable()
	{
		productList = new List<ProductItem>();
		if (productList.Count == 0)
		{
			// The resource holds comma-separated entries of the form price|flowers; for example,
			// "150|10" becomes money "150" and flowerNum "10".
			textAssets = (TextAsset)Resources.Load("haha");
			s = textAssets.text;
			result = s.Split(new char[] {
				','
			});
			for (int i = 0; i < result.Length; ++i)
			{
				resultSub = result[i].Split(new char[] {
					'|'
				});
				ProductItem pi = new ProductItem(resultSub[1], resultSub[0]);
				productList.Add(pi);
			}
		}
		if (LocalLang.curLang != LangType.EN)
		{
			// A previous language of LangType.TW picks the _tw2 background texture.
			if (LocalLang.preLang == LangType.TW)
			{
				image = GameObject.Find("Canvas/recharge").GetComponent<Image>();
				Texture2D image_bg = (Texture2D)Resources.Load("鲜花充值_tw2");
				image.sprite = Sprite.Create(image_bg, new Rect(0, 0, image_bg.width, image_bg.height), new Vector2(0.5f, 0.5f));
			}
			else
			{
				image = GameObject.Find("Canvas/recharge").GetComponent<Image>();
				Texture2D image_bg = (Texture2D)Resources.Load("鲜花充值");
				image.sprite = Sprite.Create(image_bg, new Rect(0, 0, image_bg.width, image_bg.height), new Vector2(0.5f, 0.5f));
			}
		}
		else
		{
			image = GameObject.Find("Canvas/recharge_en").GetComponent<Image>();
			Texture2D image_bg = (Texture2D)Resources.Load("鲜花充值_en");
			image.sprite = Sprite.Create(image_bg, new Rect(0, 0, image_bg.width, image_bg.height), new Vector2(0.5f, 0.5f));
		}

		// Defaults the selection to the first product so submit works before any button is
		// clicked.
		float.TryParse(productList[0].money, out currentMoney);
		if (LocalLang.curLang != LangType.EN)
		{
			GameObject.Find("Canvas/recharge/submit").GetComponent<Button>().GetComponentInChildren<Text>().text = "立即支付NT$" + currentMoney.ToString();
			Button btn = GameObject.Find("Canvas/recharge/select").GetComponentsInChildren<Button>()[0];
			OVal.print(btn);
			if (btn != null)
			{
				// Clearing the selection first makes Select take effect even if that button was
				// already selected.
				EventSystem.current.SetSelectedGameObject(null);
				btn.Select();
			}
		}
		else
		{
			GameObject.Find("Canvas/recharge_en/submit").GetComponent<Button>().GetComponentInChildren<Text>().text = "Purchase Now$" + currentMoney.ToString();
			Button btn = GameObject.Find("Canvas/recharge_en/select").GetComponentsInChildren<Button>()[0];
			OVal.print(btn);
			if (btn != null)
			{
				EventSystem.current.SetSelectedGameObject(null);
				btn.Select();
			}
		}
	}
	public class ProductItem
	{
		public string flowerNum;

		public string money;

		public ProductItem(string flowernum, string money)
		{
			this.flowerNum = flowernum;
			this.money = money;
		}
	}
}
