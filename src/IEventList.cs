/*
 * Turns story event records into runnable event objects. MakeEvent picks an IEventMaker nested
 * class by the event's numeric code, and gives null for a null event, for codes 105 and 106, and
 * for unknown codes. Code 107 carries a command string in its first argument. GenerateCommentArgs
 * either handles a few named commands directly or expands a prefixed shorthand into a new DEvent,
 * which MakeEvent then builds.
 */
using System;
using UnityEngine;

public class IEventList {
	/// <summary>
	/// One maker is reused for every event; SetEM loads the current event and main object into it
	/// before each construction.
	/// </summary>
	IEventMaker im = new IEventMaker();

	public IEventList () {

	}

	public IEventBase MakeEvent(DEvent e, IMain m) {
		if(e == null) { return null; }
		im.SetEM(e, m);
		switch(e.Code) {
			case 100:return new IEventMaker.IText(im);
			case 101:return new IEventMaker.ITextDif(im);
			case 1010:return new IEventMaker.ITextDifEX(im);
			case 1011:return new IEventMaker.ITextDifEX2(im);
			case 102: return new IEventMaker.ITextEnd(im);
			case 103: return new IEventMaker.IAutoPlay(im);
			case 104: return new IEventMaker.IQuickPlay(im);
			case 105: return null;
			case 106: return null;
			case 107:{
				// The expanded event can never have code 107, since GenerateCommentArgs rejects
				// it, so this recursion goes at most one level deep; a null result gives null.
				return MakeEvent(GenerateCommentArgs(e,m),m);
			}
			case 108:return new IEventMaker.ITextChoice(im);
			case 109:return new IEventMaker.IDieposeText(im);
			case 150:{ return new IEventMaker.IUpdateUI(im); }
			case 151:{ return new IEventMaker.IBackGame(im); }
			case 200: return new IEventMaker.IIF(im);
			case 201: return new IEventMaker.IIfEnd(im);
			case 202: return new IEventMaker.ILoop(im);
			case 203: return new IEventMaker.ILoopAboveStart(im);
			case 204: return new IEventMaker.IButtonDif(im);
			case 205: return new IEventMaker.IButtonDifEnd(im);
			case 206: return new IEventMaker.IJumStory(im);
			case 207: return new IEventMaker.IVar(im);
			case 208:{ return new IEventMaker.IBackTitle(im); }
			case 209:{ return new IEventMaker.ILoopBreak(im); }
			case 210: return new IEventMaker.IWait(im);
			case 211: return new IEventMaker.IIfChoice(im);
			case 212: return new IEventMaker.IButtonDifChoose(im);
			case 213: return new IEventMaker.IVarsEx(im);
			case 214: return new IEventMaker.ICallMenu(im);
			case 215: return new IEventMaker.IString(im);
			case 218: return new IEventMaker.IAutoSaveLoad( im );
			case 219: return new IEventMaker.LifeLineMode( im );
			case 251: return new IEventMaker.ICallSubStory(im);
			case 253: return new IEventMaker.IStoryLock(im);
			case 3001: return new IEventMaker.IStringEX(im);
			case 301: return new IEventMaker.IWeather(im);
			case 302: return new IEventMaker.IShake(im);
			case 303: return new IEventMaker.IFlash(im);
			case 307: return new IEventMaker.IBGMAdd(im);
			case 308: return new IEventMaker.ICGAdd(im);
			case 400: return new IEventMaker.IShowPic(im);
			case 401: return new IEventMaker.IDisposePic(im);
			case 402: return new IEventMaker.IMovePic(im);
			case 404: return new IEventMaker.IRotatePic(im);
			//音乐
			case 501: return new IEventMaker.IStartBGM(im);
			case 502: return new IEventMaker.IStartSE(im);
			case 503: return new IEventMaker.IStartVoice(im);
			case 504: return new IEventMaker.IStartBGS(im);
			case 505: return new IEventMaker.IFadeBGM(im);
			case 506: return new IEventMaker.IStopSE(im);
			case 507: return new IEventMaker.IStopVoice(im);
			case 508: return new IEventMaker.IFadeBGS(im);
			case 112: return new IEventMaker.IFloatControl(im);
			case 216: return new IEventMaker.ISuperVar(im);
			case 217: return new IEventMaker.IIFAdvanced(im);
			case 406: return new IEventMaker.IShowDynamicPic(im);

			case 600: return new IEventMaker.IStartVideo(im);
			case 601: return new IEventMaker.IOperateVideo(im);
			
		    case 252: return new IEventMaker.IHpLock(im);
			case 220: return new IEventMaker.IBubbleMode(im);
			case 221: return new IEventMaker.ISendBubble(im);
        }
		return null;
	}

	public DEvent GenerateCommentArgs(DEvent e,IMain m) {

		string cmd = e.Argv[0];
		if(cmd == null) { return null; }
                
        // The payment and reward commands act only on the scene. Apart from the one early return
        // below, control falls through to the shorthand check, which returns null because these
        // names lack the prefix.
        if (cmd.Equals("call_pay"))
        {
			// In normal mode the payment command just ends the current story run by setting IsEnd.
			if (OVal.isNormalGame == true)
			{
				if (OVal.scene is SCUI)
				{
					m.IsEnd = true;
					return null;
				}
			}
			else
			{
				// Otherwise, in a SCUI scene, it jumps the button interaction past the story's
				// last index and disposes the scene. It then toggles a recharge panel under
				// Canvas: the first one found for non-English languages, the second for English.
				if (OVal.scene is SCUI)
				{

					(OVal.scene as SCUI).ButtonInter.JumpToIndex(m.Story.Length);
					OVal.scene.dispose();
					OVal.scene = null;

					Recharge[] rgs = GameObject.Find("Canvas").GetComponentsInChildren<Recharge>(true);
					if (rgs != null)
					{
						if (LocalLang.curLang != LangType.EN)
						{
							rgs[0].gameObject.SetActive(!rgs[0].gameObject.activeInHierarchy);
						}
						else
						{
							rgs[1].gameObject.SetActive(!rgs[1].gameObject.activeInHierarchy);
						}
					}
					//开启内购界面
				}
			}
        }

        if (cmd.Equals("call_award"))
		{
			// The reward command works only outside normal mode and follows the same jump, dispose
			// and toggle steps with Award panels.
			if (OVal.isNormalGame == false)
			{
				if (OVal.scene is SCUI)
				{
					(OVal.scene as SCUI).ButtonInter.JumpToIndex(m.Story.Length);
					OVal.scene.dispose();
					OVal.scene = null;

					Award[] rgs = GameObject.Find("Canvas").GetComponentsInChildren<Award>(true);
					if (rgs != null)
					{
						if (LocalLang.curLang != LangType.EN)
						{
							rgs[0].gameObject.SetActive(!rgs[0].gameObject.activeInHierarchy);
						}
						else
						{
							rgs[1].gameObject.SetActive(!rgs[1].gameObject.activeInHierarchy);
						}
					}
					//开启领取奖励界面
				}
			}
		}


		//退出游戏
		if (cmd.Equals("//退出游戏"))
		{
			// After Quit is requested, the method still continues to the shorthand check below.
			Application.Quit();
		}
		
		int prefixIndex = cmd.IndexOf("@i~");
		// The shorthand must start with the prefix; if the prefix appears anywhere else, or is
		// absent, the result is null.
		if(prefixIndex != 0) { return null; }
		try{
			string shortHand = cmd.Substring(3);
			string[] shortHandArray = shortHand.Split('|');
			if(shortHandArray.Length < 2) { return null; }
			// The format after the prefix is code|count|arg1|..., and the count must equal the
			// number of remaining parts. For example, "@i~100|2|a|b" gives code 100 with args a
			// and b, while "@i~100|3|a|b" yields null.
			int len = Convert.ToInt32(shortHandArray[1]);
			if(len != (shortHandArray.Length - 2)) {return null; }
			int code = Convert.ToInt32(shortHandArray[0]);
			if(code == 107) { return null; }
			string[] args = new string[shortHandArray.Length - 2];
			Array.ConstrainedCopy(shortHandArray, 2, args, 0, args.Length);
			// The new event keeps the original indent, so block structure is unchanged.
			return new DEvent(code,e.Indent,len,args);
		}catch(System.Exception ex) {
			// A non-numeric code or count makes Convert.ToInt32 throw; this is logged and null is
			// returned.
			OVal.print(">>> IEventList : GenerateCommentArgs 146-Exception = " + ex);
		}
		return null;
	}
}
