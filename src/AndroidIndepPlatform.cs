/*
 * Lazily creates one shared wrapper around Unity's current Android activity and forwards purchase
 * requests to that activity's Java method userGoToPayBuyUnity.
 */
using UnityEngine;

public class AndroidIndepPlatform
{
	private AndroidJavaObject androidObj;

	private static AndroidIndepPlatform instance;



	public static AndroidIndepPlatform GetInstance()
	{
		if (instance == null)
		{
			instance = new AndroidIndepPlatform();
			instance.Init();
		}
		return instance;
	}

	private void Init()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		
		// Get Instance
		androidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	// Pay Funtion
	public void userGoToPayBuyUnity(string str)
	{
		// Recharge.SubmitPay passes the product's flower count here as the single Java argument.
		androidObj.Call("userGoToPayBuyUnity", new object[] {str});
	}
}
