using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
public class GameExtension
{
	
	private int mIndex;//request server then get index;

	private static GameExtension mInstance = null;
	
	
	public static GameExtension Instance
	{
		get
		{
			if( mInstance == null )
			{
				mInstance = new GameExtension();
			}
			return mInstance;
		}
	}
	
	/// <summary>
	/// Gets the game extension.
	/// </summary>
	public void GetGameExtension()
	{
		string url = "https://www.storyplatform.example/api/newClient?action=get_user_code_state&"
			+ "token=" + OVal.token + "&gindex=" + OVal.gindex;
		
		Dictionary<string,string> d =new Dictionary<string, string>();
		d.Add("token",OVal.token);
		d.Add("gindex",OVal.gindex);
		const int send_code = 18;
		SendCloudMessage.SendToServer(send_code,url,d);
		
		
		NotifySystem.RemoveListening(send_code, GetGameExtensionBack);
		NotifySystem.Listening(send_code , GetGameExtensionBack);
	}
	
	/// <summary>
	/// Gets the game extension back.
	/// </summary>
	/// <param name='pNotify'>
	/// P notify.
	/// </param>
	private void GetGameExtensionBack(object pNotify)
	{
		string str = pNotify as string;
		//  str:{"status":"2","message":null}
		try{

			Hashtable jsonDeData = XUPorterJSON.MiniJsonExtensions.hashtableFromJson(str);
			string strid=jsonDeData[ "status" ].ToString();
			mIndex = Convert.ToInt32( strid );
			
		}catch(Exception e)
		{
            OVal.print("周边商城验证失败" + e.Message);
		}
	}
	
	/// <summary>
	/// Gets the index.
	/// </summary>
	/// <returns>
	/// The index.
	/// </returns>
	public int GetIndex()
	{
		return mIndex;
	}
}
