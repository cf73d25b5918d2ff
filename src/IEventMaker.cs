/*
 * Runs the individual commands of a scripted story: text, choices, branches, loops, variable
 * arithmetic, scene switches, pictures, audio, video and chat bubbles. Each nested IEventBase
 * subclass holds a reference to an IEventMaker and, when it reads arguments, reads them from that
 * maker's current event record (eventd.Argv) and moves through the script with the interpreter in
 * main. Block commands scan main.Story forward from main.Pos for entries with given Codes at the
 * same or one deeper Indent, push a BranchInfo, IFInfo or LoopInfo onto main.IndentStack, and
 * later commands read or fetch that stack to decide where to jump. The static g_iPayVarID and
 * g_iPayStatus carry a purchase result from IIF's purchase path through the two iOS callbacks into
 * an extended variable, after which both are reset. SetEM must bind a record and an interpreter
 * before a handler that reads them is initialised.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Assets.A.Module.Pay;
using System.Text;
using Assets.A.Module.Cloud;




public class IEventMaker
{
	/// <summary>
	/// The command record now being executed. Nested handlers reach it through their iem reference,
	/// so every handler built on the same maker sees whatever record SetEM bound most recently.
	/// </summary>
	private DEvent eventd;

	/// <summary>
	/// Interpreter whose Story array, Pos cursor, IndentStack and jump methods the handlers use to
	/// build and leave blocks.
	/// </summary>
	public IMain main;
	/// <summary>
	/// Index of the extended variable that receives a purchase result; -1 means no target is
	/// pending, and both callbacks put it back to -1 once they have written a result.
	/// </summary>
	public static int g_iPayVarID = -1;
	/// <summary>
	/// Purchase outcome shared with the callbacks: 1 for success, -1 for failure, 0 for pending or
	/// cleared.
	/// </summary>
	public static int g_iPayStatus;

	/// <summary>
	/// Binds the record and interpreter that every handler holding this maker will read on its next
	/// call; it copies references only, so handlers created earlier also see the new record.
	/// </summary>
	public void SetEM(DEvent evente, IMain main)
	{
		this.eventd = evente;
		this.main = main;
	}

	/// <summary>
	/// IOS回调用
	/// </summary>
	/// <param name="flag">Flag.</param>
	public void iOSBuyCallBack(string flag)
	{
		// Only the exact text "success" counts as a successful purchase; any other flag, null
		// included (Equals is called on the literal), sets the status to -1.
		if ("success" .Equals (flag)) {
			OVal.print (">>> IEM : IAP Succeed!");
			g_iPayStatus = 1;
		} else {
			OVal.print (">>> IEM : IAP Faled!");
			g_iPayStatus = -1;
		}
		OVal.print (">>> IEM, IIF : g_iPayStatus = " + g_iPayStatus + ", g_iPayVarID = " + g_iPayVarID);

		//如果没有获取到计算式解放阻塞
		if (g_iPayVarID == -1) {
			// With no target variable the computed status stays in g_iPayStatus and OVal.bBuying
			// keeps its value, so nothing is released here.
			return;
		}
		// The ID must be used before it is reset to -1. Clearing the status and bBuying afterwards
		// leaves the statics ready for the next purchase.
		OVal.system.varsEx.SetExVar (g_iPayVarID, g_iPayStatus);
		g_iPayVarID = -1;
		g_iPayStatus = 0;
		OVal.bBuying = false;
	}

	public void iOSResumeBuyCallBack(string flag)
	{
		// A flag of "-1" means the restore failed; any other flag is a comma-separated list of
		// item keys.
		if ("-1" .Equals (flag)) {
			g_iPayStatus = -1;
		} else {
			// An empty flag skips the item loop but still reaches the success status below.
			if (flag != string.Empty) {
				// Each key is looked up in OVal.hashExVar and its extended variable set to 1. For
				// "a,b" where only "a" is in the table, a's variable becomes 1, "b" is only
				// logged, and the overall status is still 1.
				string[] items = flag.Split (',');
				for (int a = 0; a < items.Length; ++a) {
					if (OVal.hashExVar.Contains (items [a])) {
						// The table value goes through ToString and Convert.ToInt32, so it must
						// hold a decimal integer or this line throws.
						int varID = Convert.ToInt32 (OVal.hashExVar [items [a]].ToString ());
						OVal.system.varsEx.SetExVar( varID, 1);
						OVal.print (">>> IEM : Resume Buy, Item[" + items [a] + "] Resume Buy, Ex Var Idx = " + varID);
					} else {
						OVal.print (">>> IEM : Resume Buy, Item[" + items [a] + "] No Found ! It Might Be An Old Version Pay Item......");
					}
				}
			}
			g_iPayStatus = 1;
		}
		OVal.print (">>> IEM : Resume Buy Completed !");
		// Writes the overall status into the pending variable, then clears both statics and
		// bBuying the same way the buy callback does.
		OVal.system.varsEx.SetExVar (g_iPayVarID, g_iPayStatus);
		OVal.print (">>> IEM : SetExVar Completed !");
		g_iPayVarID = -1;
		g_iPayStatus = 0;
		OVal.bBuying = false;
	}
   #region class
    /// <summary>
    /// 文本
    /// </summary>
    public class IText : IEventBase
    {
        /// <summary>
        /// Maker whose current record supplies the text arguments.
        /// </summary>
        private IEventMaker iem;

        /// <summary>
        /// The visibility flag is raised when the handler is constructed, before Init runs.
        /// </summary>
        public IText(IEventMaker im)
        {
            OVal.bTextVisible = true;
            this.iem = im;
        }

        /// <summary>
        /// Hands the whole argument array to the message window; returning false marks that setup
        /// is done and the handler should then be polled through Finish.
        /// </summary>
        public override bool Init()
        {
			OVal.canvas.message.ShowTalk (iem.eventd.Argv, false);
			return false;
        }

        /// <summary>
        /// The command ends either when the window has no text and a touch-down arrives, or as soon
        /// as the window stops showing.
        /// </summary>
        public override bool Finish()
        {
			// Lets a single tap close a command whose text is empty even while the window still
			// reports that it is showing.
			if (OVal.canvas.message.MessageTextIsNull () && OInput.OnTouchDown) {
				return true;
			}
			bool textWin = OVal.canvas.message.IsShowing ();
			return !textWin;
        }
    }
    /// <summary>
    /// 选项
    /// </summary>
    public class ITextDif : IEventBase
    {
        /// <summary>
        /// Maker whose record and interpreter define the choice block.
        /// </summary>
        private IEventMaker iem;

        public ITextDif(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Builds the block's jump table before the choice buttons appear, so Finish can map a
        /// picked button to a script index.
        /// </summary>
        public override bool Init()
        {
            // Collects, in order, the index of the first entry of each choice body.
            List<int> argcindex = new List<int>();
            int endIfIndex = 0;

            // Scans forward from the current entry. Code 108 one indent deeper starts a choice
            // body at i+1; the first Code 102 at the same indent closes the block. Example: Pos 10
            // at indent 0, 108s at 11 and 15 (indent 1), 102 at 20 (indent 0) gives bodies {12,
            // 16} and end 21. Without a closing entry endIfIndex stays 0.
            for (int i = iem.main.Pos; i < iem.main.Story.Length; i++) {
                if (iem.main.Story[i].Code == 108 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent + 1) {
                    argcindex.Add(i + 1);
                    continue;
                }
				if (iem.main.Story[i].Code == 102 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent) {
					endIfIndex = i + 1;
					break;
				}
            }
            // BranchInfo takes an array, so the list is copied in order.
            int[] tagIndex = new int[argcindex .Count];
            for (int i = 0; i < argcindex.Count; i++) {
                tagIndex[i] = argcindex[i];
            }
            // Pushed onto the shared stack; Finish reads the top entry, so nothing else may push
            // between Init and Finish.
            iem.main.IndentStack.Add(new IMain.BranchInfo(tagIndex ,  endIfIndex));

            // The buttons are built straight from the argument array.
            OVal.canvas.TextChoice.InitChoiceButton(iem.eventd.Argv);

            return false;
        }
        /// <summary>
        /// Returns false until the player picks, then jumps and returns true.
        /// </summary>
        public override bool Finish()
        {
            if (!OVal.canvas.TextChoice.IsFinish ()) {
                return false;
            }
            // Maps the picked button through the top BranchInfo's GetJumpIndex; the entry itself
            // is left on the stack.
            iem.main.JumpToIndex(((IMain.BranchInfo)iem.main.IndentStack[iem.main.IndentStack.Count - 1]).GetJumpIndex(OVal.canvas.TextChoice.iChoiceIndex));
            // Resets the shared choice index to -1 so the next choice command starts with nothing
            // picked.
            OVal.canvas.TextChoice.iChoiceIndex = -1;
            return true;
        }
    }
	/// <summary>
	/// 加强版选项设置
	/// EX 支持倒计时功能
	/// </summary>
	public class ITextDifEX : IEventBase
	{
		/// <summary>
		/// Maker whose record holds the choice texts, conditions and timer settings.
		/// </summary>
		private IEventMaker iem;

		/// <summary>
		/// Timer length and remaining time, both in the units Update counts down. -200 marks a
		/// disabled timer, since Update only counts down positive values and Finish only reacts to
		/// 0 or -1.
		/// </summary>
		private int choiceTimeMax;
		private int choiceTime;

		/// <summary>
		/// Condition state below is written by DataToVar and read by ChoiceIf; each ChoiceIf call
		/// overwrites it, so it only ever describes the condition evaluated last.
		/// </summary>
		private bool cmpRet;
		private bool IsRect;
		private bool haveElse;
		private int type;
		private Rect rect;
		//倒计时结束后跳转到的分支
		private int TimeIndex = -1;

		/// <summary>
		/// Right-hand operand: a literal, or a variable index, depending on otherVar.
		/// </summary>
		int idOrValue = -1;
		/// <summary>
		/// Chooses how idOrValue is read: 0 as a literal, 1 as a normal variable index, 2 as an
		/// extended variable index.
		/// </summary>
		int otherVar = -1;
		/// <summary>
		/// Comparison code 0 to 5 for ==, &gt;=, &lt;=, &gt;, &lt;, !=.
		/// </summary>
		int op = -1;
		int id = -1;
		int picId = -1;
		int endType = -1;


		/// <summary>
		/// Only the maker is stored; everything else is read from its record during Init.
		/// </summary>
		public ITextDifEX(IEventMaker im)
		{
			this.iem = im;
		}

		/// <summary>
		/// Parses either the timed layout (first argument containing "ORGTEXT|") or the plain
		/// layout, builds the jump table, filters choices by their conditions and sets up the
		/// buttons and optional time bar.
		/// </summary>
		public override bool Init()
		{
			List<int> argcindex = new List<int>();
			int endIfIndex = 0;

			#region 防止作者没有添加对应的ORG扩展事件数据
			// The marker switches on the timed layout; the choice count then follows the first
			// '|', so "ORGTEXT|3" gives len 3.
			bool IsOpenTimer = iem.eventd.Argv[0].IndexOf("ORGTEXT|") > -1;
			int len = (IsOpenTimer) ? Convert.ToInt32(iem.eventd.Argv[0].Split('|')[1]) : iem.eventd.Argv.Length;
			#endregion
			// Same forward scan as ITextDif: Code 108 one indent deeper starts a choice body, Code
			// 102 at the same indent ends the block.
			for (int i = iem.main.Pos; i < iem.main.Story.Length; i++)
			{
				if (iem.main.Story[i].Code == 108 && iem.main.Story[i].Indent ==iem.main.Story[iem.main.Pos].Indent + 1)
				{
					argcindex.Add(i + 1);
					continue;
				}
				if (iem.main.Story[i].Code == 102 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent)
				{
					endIfIndex = i + 1;
					break;
				}
			}

			int[] tagIndex = new int[argcindex.Count];
			for (int i = 0; i < argcindex.Count; i++)
			{
				tagIndex[i] = argcindex[i];
			}
			// A time-out jumps to the body of the last choice; with three bodies TimeIndex is 2.
			// With no bodies it is -1.
			TimeIndex = tagIndex.Length - 1;

			// Pushed for Finish, which reads the top of the stack whether the player picks or the
			// timer runs out.
			iem.main.IndentStack.Add(new IMain.BranchInfo(tagIndex, endIfIndex));

			if (IsOpenTimer)
			{
				// Keyed by the choice's original position, so a choice hidden by its condition
				// leaves a gap instead of shifting later keys. Text sits at Argv[9+2i] and its
				// condition at Argv[10+2i]; choice 1 uses Argv[11] and Argv[12].
				Hashtable choiceList = new Hashtable();
				for (int i = 0; i < len; i++)
				{
					//如果存在字符串
					if (iem.eventd.Argv[9 + i * 2].Length > 0)
					{
						//判定是否是支持倒计时  
						if (iem.eventd.Argv[9 + i * 2].IndexOf("ORGTIMEOVER|") > -1)
						{
							// An "ORGTIMEOVER|" marker stops collection, so no choice at or after
							// it is shown.
							break;
						}
						// An empty condition counts as true, so unconditioned choices always
						// appear.
						if (ChoiceIf(iem.eventd.Argv[10 + i * 2]))
						{
							//显示选项的字符串
							choiceList.Add(i, iem.eventd.Argv[9 + i * 2]);
						}
					}
				}

				// True only when no choice passed and len is nonzero; execution is moved to the
				// first body, and the button setup below still runs.
				if (choiceList.Count != len && choiceList.Count == 0) {
					iem.main.JumpToIndex (tagIndex[0]);
				}

				// Centred layout passes -2001 for both coordinates instead of the values in
				// Argv[2] and Argv[3].
				bool centered = iem.eventd.Argv[1].Equals("1");
				// Seconds from Argv[4] times OVal.FPS; for "5" at an FPS of 30 this is 150.
				this.choiceTimeMax = (this.choiceTime = Convert.ToInt32(iem.eventd.Argv[4]) * OVal.FPS);
				if (this.choiceTimeMax == 0)
				{
					// A zero duration becomes the -200 sentinel, so the choice waits for the
					// player without ever timing out.
					this.choiceTimeMax = (this.choiceTime = -200);
				}
				OVal.canvas.TextChoice.SetupChoiceEX(choiceList, centered ? -2001 : Convert.ToInt32(iem.eventd.Argv[2]), centered ? -2001 : Convert.ToInt32(iem.eventd.Argv[3]));
				// A time bar is drawn only when one of its two image arguments is non-empty and
				// the timer is running; Argv[7] and Argv[8] must then parse as integers.
				if (iem.eventd.Argv[5].Length > 0 || iem.eventd.Argv[6].Length > 0)
				{
					if (this.choiceTimeMax > 0)
					{
						OVal.canvas.TextChoice.SetupTimeBar(iem.eventd.Argv[5], iem.eventd.Argv[6], this.choiceTime, this.choiceTimeMax, Convert.ToInt32(iem.eventd.Argv[7]), Convert.ToInt32(iem.eventd.Argv[8]));
					}
				}
			}
			else
			{
				#region 扩展选项设置
				// Without the marker the whole argument array goes to the plain button setup and
				// no choice filtering takes place.
				OVal.canvas.TextChoice.InitChoiceButton(iem.eventd.Argv);
				#endregion

			}
			return false;
		}

		//开启倒计时的Update
		public override void Update()
		{
			// Counts down by 2 per call and never below what one step from a positive value
			// reaches, so odd starts end at -1: 5, 3, 1, -1. Even starts end at 0.
			if (this.choiceTime > 0)
			{
				this.choiceTime -= 2;
			}
			// The bar is refreshed on every call, including when the timer is disabled or already
			// expired.
			OVal.canvas.TextChoice.UpdateTimeBar (this.choiceTimeMax, this.choiceTime);
		}
		/// <summary>
		/// Checks the timer first, so a time-out wins over a pick made in the same poll.
		/// </summary>
		public override bool Finish()
		{
			//倒计时结束
			if (this.choiceTime == 0 || this.choiceTime == -1)
			{
				//需要关闭选项
				OVal.canvas.TextChoice.CloseChoice();
				// -1 is tested because the step of 2 skips 0 from an odd start. The choice is
				// closed and execution jumps to the last choice's body through the top BranchInfo.
				iem.main.JumpToIndex(((IMain.BranchInfo)iem.main.IndentStack[iem.main.IndentStack.Count - 1]).GetJumpIndex(TimeIndex));
				return true;
			}
			// Keep polling until the choice window reports it is done.
			if (!OVal.canvas.TextChoice.IsFinish())
			{
				return false;
			}
			// After a pick the time bar is removed before any jump is made.
			OVal.canvas.TextChoice.CloseTimeBar();
			// A negative index means nothing was picked, so the command ends without a jump and
			// the script continues with the next entry.
			if (OVal.canvas.TextChoice.iChoiceIndex < 0)
			{
				//显示后续文本
				return true;
			}
			// Jumps to the picked body through the top BranchInfo, then clears the shared index
			// for the next choice.
			iem.main.JumpToIndex(((IMain.BranchInfo)iem.main.IndentStack[iem.main.IndentStack.Count - 1]).GetJumpIndex(OVal.canvas.TextChoice.iChoiceIndex));
			OVal.canvas.TextChoice.iChoiceIndex = -1;
			return true;
		}
		/// <summary>
		/// Returns true for an empty or null condition; otherwise parses it into the shared fields
		/// and returns the comparison or touch result.
		/// </summary>
		private bool ChoiceIf(string ifArray)
		{
			if (ifArray == null || ifArray.Length <= 0)
			{
				return true;
			}
			// Parsing comes first because every branch below reads the fields it sets.
			DataToVar(ifArray);
			cmpRet = false;
			int num = -1;
			int num2 = -1;
			// Types 0 and 1 compare a normal or an extended variable, chosen by id, with the
			// right-hand operand.
			if (type <= 1)
			{
				num = ((type == 0) ? OVal.system.vars.GetVar(id) : OVal.system.varsEx.GetExVar(id));
				// An otherVar outside 0 to 2 leaves num2 at -1 in this branch, while the flower
				// branch below falls back to the literal.
				if (otherVar == 0)
				{
					num2 = idOrValue;
				}
				else if (otherVar == 1)
				{
					num2 = OVal.system.vars.GetVar(idOrValue);
				}
				else if (otherVar == 2)
				{
					num2 = OVal.system.varsEx.GetExVar(idOrValue);
				}
				// Example: "3,1,0,10,0" reads normal variable 3 and tests it >= 10. An unknown op
				// yields false.
				switch (op)
				{
					case 0:
					cmpRet = (num == num2);
					break;
					case 1:
					cmpRet = (num >= num2);
					break;
					case 2:
					cmpRet = (num <= num2);
					break;
					case 3:
					cmpRet = (num > num2);
					break;
					case 4:
					cmpRet = (num < num2);
					break;
					case 5:
					cmpRet = (num != num2);
					break;
					default:
					cmpRet = false;
					break;
				}
			}
			else
			{
				// Type 2 is a touch test, type 3 a flower-count comparison and type 4 a constant
				// check.
				if (type == 2)
				{
					if (IsRect)
					{
						// A rectangle test passes when the touch lies strictly inside the
						// rectangle and a move or a click is reported; both touch kinds qualify
						// here and endType is not consulted.
						cmpRet = (OInput.TouchX > rect.xMin && OInput.TouchX < rect.xMax && OInput.TouchY > rect.yMin && OInput.TouchY < rect.yMax && (OInput.OnTouchMove || OInput.OnTouchClick()));
						return cmpRet;
					}
					// Picture mode tests only pictures that currently have a texture, using the
					// parent layer's X and Y with the picture's own width and height. With no
					// texture the result stays false.
					if (OVal.canvas.GamePicture[picId].rImg.texture != null)
					{
						Rect rect = new Rect(OVal.canvas.GamePicParent[picId].X, OVal.canvas.GamePicParent[picId].Y, OVal.canvas.GamePicture[picId].Width, OVal.canvas.GamePicture[picId].Height);
						cmpRet = (OInput.TouchX > rect.xMin && OInput.TouchX < rect.xMax && OInput.TouchY > rect.yMin && OInput.TouchY < rect.yMax && (OInput.OnTouchMove || OInput.OnTouchClick()));
						return cmpRet;
					}
				}
				else if (type == 3)
				{
					// The flower count is read from a start or running count depending on the two
					// mode flags.
					if (OVal.isDianTangGame)
					{
						if (!OVal.isNormalGame)
						{
							num = OVal.startOwnFlowerNum;
						}
						else
						{
							num = OVal.uflowerNum;
						}
						// Here any otherVar outside 0 to 2 falls back to the literal value.
						if (otherVar == 0)
						{
							num2 = idOrValue;
						}
						else if (otherVar == 1)
						{
							num2 = OVal.system.vars.GetVar(idOrValue);
						}
						else if (otherVar == 2)
						{
							num2 = OVal.system.varsEx.GetExVar(idOrValue);
						}
						else
						{
							num2 = idOrValue;
						}
						switch (op)
						{
							case 0:
							cmpRet = (num == num2);
							break;
							case 1:
							cmpRet = (num >= num2);
							break;
							case 2:
							cmpRet = (num <= num2);
							break;
							case 3:
							cmpRet = (num > num2);
							break;
							case 4:
							cmpRet = (num < num2);
							break;
							case 5:
							cmpRet = (num != num2);
							break;
							default:
							cmpRet = false;
							break;
						}
						return cmpRet;
					}
					// Outside that mode the count comes from OVal.MaxFlower; a failure there is
					// logged and num stays -1 for the comparison.
					try
					{
						num = OVal.MaxFlower;
					}
					catch (Exception e)
					{
						OVal.print("时时请求鲜花异常: " + e.Message);
					}
					if (otherVar == 0)
					{
						num2 = idOrValue;
					}
					else if (otherVar == 1)
					{
						num2 = OVal.system.vars.GetVar(idOrValue);
					}
					else if (otherVar == 2)
					{
						num2 = OVal.system.varsEx.GetExVar(idOrValue);
					}
					else
					{
						num2 = idOrValue;
					}
					switch (op)
					{
						case 0:
						cmpRet = (num == num2);
						break;
						case 1:
						cmpRet = (num >= num2);
						break;
						case 2:
						cmpRet = (num <= num2);
						break;
						case 3:
						cmpRet = (num > num2);
						break;
						case 4:
						cmpRet = (num < num2);
						break;
						case 5:
						cmpRet = (num != num2);
						break;
						default:
						cmpRet = false;
						break;
					}
				}
				else if (type == 4)
				{
					// Type 4 passes only when the fourth field is exactly 4.
					cmpRet = (idOrValue == 4);
				}
			}
			return cmpRet;
		}



		/// <summary>
		/// Splits the condition on commas and fills the shared fields. The tests run in the order
		/// EX, MO, FL, PT, and each uses IndexOf, so the first prefix found anywhere in the first
		/// field wins; anything else is read as a plain numeric id.
		/// </summary>
		private void DataToVar(string ifArrayIn)
		{
   			string[] array = ifArrayIn.Split(',');
			// Type is reset first, so the plain layout leaves it at 0.
			this.type = 0;
			if (array[0].IndexOf("EX") > -1)
			{
				this.type = 1;
				// Extended layout "EX|id,op,otherVar,value,else": "EX|12,0,0,1,0" reads extended
				// variable 12 and tests == 1.
				this.id = Convert.ToInt32(array[0].Split(new char[]
				{
					'|'
				})[1]);
				this.op = Convert.ToInt32(array[1]);
				this.otherVar = Convert.ToInt32(array[2]);
				this.idOrValue = Convert.ToInt32(array[3]);
				this.haveElse = (Convert.ToInt32(array[4]) != 0);
				return;
			}
			if (array[0].IndexOf("MO") > -1)
			{
				this.type = 2;
				// In touch mode a second field of "0" selects a rectangle; any other value selects
				// a picture index.
				this.IsRect = array[1].Equals("0");
				if (this.IsRect)
				{
					// Rejoining fields 2 to 5 and splitting again yields the same four values x,
					// y, width and height.
					string[] array2 = string.Join(",", array, 2, 4).Split(new char[]
					{
						','
					});
					// Each value is scaled by OVal.zoomScene and truncated, so 100 at a zoom of
					// 1.5 becomes 150.
					int x = (int)(Convert.ToInt32(array2[0]) * OVal.zoomScene);
					int y = (int)(Convert.ToInt32(array2[1]) * OVal.zoomScene);
					int width = (int)(Convert.ToInt32(array2[2]) * OVal.zoomScene);
					int height = (int)(Convert.ToInt32(array2[3]) * OVal.zoomScene);
					this.rect = new Rect(x, y, width, height);
				}
				else
				{
					this.picId = Convert.ToInt32(array[2]);
				}
				// The rectangle form uses four extra fields, so endType and the else flag sit at 6
				// and 7 instead of 3 and 4.
				this.endType = Convert.ToInt32(array[this.IsRect ? 6 : 3]);
				this.haveElse = (Convert.ToInt32(array[this.IsRect ? 7 : 4]) != 0);
				return;
			}
			if (array[0].IndexOf("FL") > -1)
			{
				this.type = 3;
				this.op = Convert.ToInt32(array[1]);
				this.otherVar = Convert.ToInt32(array[2]);
				this.idOrValue = Convert.ToInt32(array[3]);
				this.haveElse = (Convert.ToInt32(array[4]) != 0);
				return;
			}
			if (array[0].IndexOf("PT") > -1)
			{
				// The constant check reads only the value in the fourth field and the else flag.
				this.type = 4;
				this.idOrValue = Convert.ToInt32(array[3]);
				this.haveElse = (Convert.ToInt32(array[4]) != 0);
				return;
			}
			// Plain layout "id,op,otherVar,value,else" with a numeric id; a non-numeric id throws
			// here.
			this.id = Convert.ToInt32(array[0]);
			this.op = Convert.ToInt32(array[1]);
			this.otherVar = Convert.ToInt32(array[2]);
			this.idOrValue = Convert.ToInt32(array[3]);
			this.haveElse = (Convert.ToInt32(array[4]) != 0);
		}
	}
	/// <summary>
	/// Timed choice with per-choice settings and an optional bottom image. Argv[0] gives the choice
	/// count, Argv[1] to Argv[8] position and timer, Argv[9] to Argv[14] the bottom image, and each
	/// choice takes three arguments from Argv[15]. Conditions are parsed as in ITextDifEX, but
	/// touch tests honour endType and the timer counts down by 1.
	/// </summary>
	public class ITextDifEX2 : IEventBase
	{
		/// <summary>
		/// Timer length and remaining time; -200 marks a disabled timer.
		/// </summary>
		private int choiceTimeMax;
		private int choiceTime;
		/// <summary>
		/// Bottom image settings copied from Argv[9] to Argv[14] and passed to the choice setup.
		/// </summary>
		private bool isOpenBottomImg;
		private string bottomImgPath;
		private int b_x;
		private int b_y;
		private string bomImgTx;
		private bool customPos;

		private IEventMaker iem;

		/// <summary>
		/// Condition state written by DataToVar and read by ChoiceIf, overwritten on each ChoiceIf
		/// call.
		/// </summary>
		private bool cmpRet;
		private bool IsRect;
		private bool haveElse;
		private int type;
		private Rect rect;

		/// <summary>
		/// Position of the choice whose body a time-out jumps to.
		/// </summary>
		private int TimeIndex = -1;
		int idOrValue = -1;
		int otherVar = -1;
		int op = -1;
		int id = -1;
		int picId = -1;
		int endType = -1;

		public ITextDifEX2(IEventMaker iem)
		{
			this.iem = iem;
		}

		/// <summary>
		/// Builds the jump table, filters the choices by condition, then sets up the buttons and
		/// the optional time bar.
		/// </summary>
		public override bool Init()
		{
			List<int> argcindex = new List<int>();
			int endIfIndex = 0;
			// The choice count is read directly; a non-numeric value throws before anything is
			// pushed.
			int choiceCount = Convert.ToInt32(iem.eventd.Argv[0]);
			int i;
			// Same scan as the other choice commands, written as else-if instead of continue.
			for (i = iem.main.Pos; i < iem.main.Story.Length; i++)
			{
				if (iem.main.Story[i].Code == 108 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent + 1)
				{
					argcindex.Add(i + 1);
				}
				else if (iem.main.Story[i].Code == 102 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent)
				{
					endIfIndex = i + 1;
					break;
				}
			}
			int[] tagIndex = new int[argcindex.Count];
			for (i = 0; i < argcindex.Count; i++)
			{
				tagIndex[i] = argcindex[i];
			}
			// A time-out goes to the last body; -1 when the block has none.
			this.TimeIndex = tagIndex.Length - 1;
			iem.main.IndentStack.Add(new IMain.BranchInfo(tagIndex, endIfIndex));
			// Three lists kept in step, one entry per visible choice. choiceIndexes holds original
			// positions: with choices 0, 1, 2 where 1 fails its condition, the lists hold texts 0
			// and 2 and indexes {0, 2}.
			List<string> choiceTexts = new List<string>();
			List<int> choiceIndexes = new List<int>();
			List<string> choiceSettings = new List<string>();
			for (i = 0; i < choiceCount; i++)
			{
				// Choice i uses text Argv[15+3i], condition Argv[16+3i] and settings Argv[17+3i];
				// choice 2 reads Argv[21] to Argv[23].
				if (iem.eventd.Argv[15 + i * 3].Length > 0)
				{
					// An "ORGTIMEOVER|" marker ends collection, so it and every choice after it
					// are left out.
					if (iem.eventd.Argv[15 + i * 3].IndexOf("ORGTIMEOVER|") > -1)
					{
						break;
					}
					if (this.ChoiceIf(iem.eventd.Argv[16 + i * 3]))
					{
						// Forward slashes in the text become backslashes before display.
						string value = iem.eventd.Argv[15 + i * 3].Replace("/", "\\");
						choiceTexts.Add(value);
						choiceIndexes.Add(i);
						choiceSettings.Add(iem.eventd.Argv[17 + i * 3]);
					}
				}
			}
			// Argv[1] of "1" centres the buttons and replaces both coordinates with -2001.
			bool centered = iem.eventd.Argv[1].Equals("1");
			this.isOpenBottomImg = iem.eventd.Argv[9].Equals("1");
			this.bottomImgPath = iem.eventd.Argv[10];
			this.b_x = Convert.ToInt32(iem.eventd.Argv[11]);
			this.b_y = Convert.ToInt32(iem.eventd.Argv[12]);
			this.bomImgTx = iem.eventd.Argv[13];
			this.customPos = iem.eventd.Argv[14].Equals("1");
			// Duration in seconds times OVal.FPS; a zero duration becomes the -200 sentinel so the
			// choice never times out.
			this.choiceTimeMax = (this.choiceTime = Convert.ToInt32(iem.eventd.Argv[4]) * OVal.FPS);
			if (this.choiceTimeMax == 0)
			{
				this.choiceTimeMax = (this.choiceTime = -200);
			}
			OVal.canvas.TextChoice.SetupChoiceEX2(choiceTexts, choiceIndexes, choiceSettings, centered ? -2001 : Convert.ToInt32(iem.eventd.Argv[2]), centered ? -2001 : Convert.ToInt32(iem.eventd.Argv[3]), this.isOpenBottomImg, this.bottomImgPath, this.b_x, this.b_y, this.bomImgTx, this.customPos);
			// As in ITextDifEX, the bar appears only with an image argument and a running timer.
			if (iem.eventd.Argv[5].Length > 0 || iem.eventd.Argv[6].Length > 0)
			{
				if (this.choiceTimeMax > 0 )
				{
					OVal.canvas.TextChoice.SetupTimeBar(iem.eventd.Argv[5], iem.eventd.Argv[6], this.choiceTime, this.choiceTimeMax, Convert.ToInt32(iem.eventd.Argv[7]), Convert.ToInt32(iem.eventd.Argv[8]));
				}
			}
			return false;
		}
		public override void Update()
		{
			// Counts down by 1 and stops at 0, so a positive timer always reaches the 0 that
			// Finish checks.
			if (this.choiceTime > 0)
			{
				this.choiceTime--;
			}
			OVal.canvas.TextChoice.UpdateTimeBar(this.choiceTimeMax, this.choiceTime);
		}

		public override bool Finish()
		{
			// On time-out both the choice and the time bar are closed before jumping to the last
			// body.
			if (this.choiceTime == 0 || this.choiceTime == -1)
			{
				OVal.canvas.TextChoice.CloseChoice();
				OVal.canvas.TextChoice.CloseTimeBar();
				iem.main.JumpToIndex(((IMain.BranchInfo)iem.main.IndentStack[iem.main.IndentStack.Count - 1]).GetJumpIndex(this.TimeIndex));
				return true;
			}
			// After a pick the bar is closed; a negative index ends the command without a jump.
			if (!OVal.canvas.TextChoice.IsFinish())
			{
				return false;
			}
			OVal.canvas.TextChoice.CloseTimeBar();
			if (OVal.canvas.TextChoice.iChoiceIndex < 0)
			{
				return true;
			}
			// Jumps to the picked body and clears the shared index.
			iem.main.JumpToIndex(((IMain.BranchInfo)iem.main.IndentStack[iem.main.IndentStack.Count - 1]).GetJumpIndex(OVal.canvas.TextChoice.iChoiceIndex));
			OVal.canvas.TextChoice.iChoiceIndex = -1;
			return true;
		}

		/// <summary>
		/// Same evaluation as ITextDifEX.ChoiceIf, except that touch tests use endType.
		/// </summary>
		public bool ChoiceIf(string ifArray)
		{
			if (ifArray == null || ifArray.Length <= 0)
			{
				return true;
			}
			this.DataToVar(ifArray);
			this.cmpRet = false;
			int num = -1;
			int num2 = -1;
			if (this.type <= 1)
			{
				num = ((this.type == 0) ? OVal.system.vars.GetVar(this.id) : OVal.system.varsEx.GetExVar(this.id));
				if (this.otherVar == 0)
				{
					num2 = this.idOrValue;
				}
				else if (this.otherVar == 1)
				{
					num2 = OVal.system.vars.GetVar(this.idOrValue);
				}
				else if (this.otherVar == 2)
				{
					num2 = OVal.system.varsEx.GetExVar(this.idOrValue);
				}
				switch (this.op)
				{
					case 0:
					this.cmpRet = (num == num2);
					break;
					case 1:
					this.cmpRet = (num >= num2);
					break;
					case 2:
					this.cmpRet = (num <= num2);
					break;
					case 3:
					this.cmpRet = (num > num2);
					break;
					case 4:
					this.cmpRet = (num < num2);
					break;
					case 5:
					this.cmpRet = (num != num2);
					break;
					default:
					this.cmpRet = false;
					break;
				}
			}
			else
			{
				if (this.type == 2)
				{
					if (this.IsRect)
					{
						// endType 0 requires a touch move; any other value requires a click.
						this.cmpRet = (OInput.TouchX > this.rect.xMin && OInput.TouchX < this.rect.xMax && OInput.TouchY > this.rect.yMin && OInput.TouchY < this.rect.yMax && ((this.endType == 0) ? OInput.OnTouchMove : OInput.OnTouchClick()));
						return this.cmpRet;
					}
					if (OVal.canvas.GamePicture[this.picId].rImg.texture != null)
					{
						// Picture mode takes all four values from the parent layer, not from the
						// picture.
						Rect rect = new Rect(OVal.canvas.GamePicParent[this.picId].X, OVal.canvas.GamePicParent[this.picId].Y, OVal.canvas.GamePicParent[this.picId].Width, OVal.canvas.GamePicParent[this.picId].Height);
						this.cmpRet = (OInput.TouchX > rect.xMin && OInput.TouchX < rect.xMax && OInput.TouchY > rect.yMin && OInput.TouchY < rect.yMax && ((this.endType == 0) ? OInput.OnTouchMove : OInput.OnTouchClick()));
						return this.cmpRet;
					}
				}
				else if (this.type == 3)
				{
					if (OVal.isDianTangGame)
					{
						if (!OVal.isNormalGame)
						{
							num = OVal.startOwnFlowerNum;
						}
						else
						{
							num = OVal.uflowerNum;
						}
						if (this.otherVar == 0)
						{
							num2 = this.idOrValue;
						}
						else if (this.otherVar == 1)
						{
							num2 = OVal.system.vars.GetVar(this.idOrValue);
						}
						else if (this.otherVar == 2)
						{
							num2 = OVal.system.varsEx.GetExVar(this.idOrValue);
						}
						else
						{
							num2 = this.idOrValue;
						}
						switch (this.op)
						{
							case 0:
							this.cmpRet = (num == num2);
							break;
							case 1:
							this.cmpRet = (num >= num2);
							break;
							case 2:
							this.cmpRet = (num <= num2);
							break;
							case 3:
							this.cmpRet = (num > num2);
							break;
							case 4:
							this.cmpRet = (num < num2);
							break;
							case 5:
							this.cmpRet = (num != num2);
							break;
							default:
							this.cmpRet = false;
							break;
						}
						return this.cmpRet;
					}
					try
					{
						num = OVal.MaxFlower;
					}
					catch (Exception)
					{
					}
					if (this.otherVar == 0)
					{
						num2 = this.idOrValue;
					}
					else if (this.otherVar == 1)
					{
						num2 = OVal.system.vars.GetVar(this.idOrValue);
					}
					else if (this.otherVar == 2)
					{
						num2 = OVal.system.varsEx.GetExVar(this.idOrValue);
					}
					else
					{
						num2 = this.idOrValue;
					}
					switch (this.op)
					{
						case 0:
						this.cmpRet = (num == num2);
						break;
						case 1:
						this.cmpRet = (num >= num2);
						break;
						case 2:
						this.cmpRet = (num <= num2);
						break;
						case 3:
						this.cmpRet = (num > num2);
						break;
						case 4:
						this.cmpRet = (num < num2);
						break;
						case 5:
						this.cmpRet = (num != num2);
						break;
						default:
						this.cmpRet = false;
						break;
					}
				}
				else if (this.type == 4)
				{
					this.cmpRet = (this.idOrValue == 4);
				}
			}
			return this.cmpRet;
		}

		/// <summary>
		/// Same parsing as ITextDifEX.DataToVar: EX, MO, FL, PT prefixes in that order, otherwise a
		/// plain numeric id.
		/// </summary>
		private void DataToVar(string ifArrayIn)
		{
			string[] array = ifArrayIn.Split(',');
			this.type = 0;
			if (array[0].IndexOf("EX") > -1)
			{
				this.type = 1;
				this.id = Convert.ToInt32(array[0].Split(new char[]
				{
					'|'
				})[1]);
				this.op = Convert.ToInt32(array[1]);
				this.otherVar = Convert.ToInt32(array[2]);
				this.idOrValue = Convert.ToInt32(array[3]);
				this.haveElse = (Convert.ToInt32(array[4]) != 0);
				return;
			}
			if (array[0].IndexOf("MO") > -1)
			{
				this.type = 2;
				this.IsRect = array[1].Equals("0");
				if (this.IsRect)
				{
					string[] array2 = string.Join(",", array, 2, 4).Split(new char[]
					{
						','
					});
					int x = (int)(Convert.ToInt32(array2[0]) * OVal.zoomScene);
					int y = (int)(Convert.ToInt32(array2[1]) * OVal.zoomScene);
					int width = (int)(Convert.ToInt32(array2[2]) * OVal.zoomScene);
					int height = (int)(Convert.ToInt32(array2[3]) * OVal.zoomScene);
					this.rect = new Rect(x, y, width, height);
				}
				else
				{
					this.picId = Convert.ToInt32(array[2]);
				}
				this.endType = Convert.ToInt32(array[this.IsRect ? 6 : 3]);
				this.haveElse = (Convert.ToInt32(array[this.IsRect ? 7 : 4]) != 0);
				return;
			}
			if (array[0].IndexOf("FL") > -1)
			{
				this.type = 3;
				this.op = Convert.ToInt32(array[1]);
				this.otherVar = Convert.ToInt32(array[2]);
				this.idOrValue = Convert.ToInt32(array[3]);
				this.haveElse = (Convert.ToInt32(array[4]) != 0);
				return;
			}
			if (array[0].IndexOf("PT") > -1)
			{
				this.type = 4;
				this.idOrValue = Convert.ToInt32(array[3]);
				this.haveElse = (Convert.ToInt32(array[4]) != 0);
				return;
			}
			this.id = Convert.ToInt32(array[0]);
			this.op = Convert.ToInt32(array[1]);
			this.otherVar = Convert.ToInt32(array[2]);
			this.idOrValue = Convert.ToInt32(array[3]);
			this.haveElse = (Convert.ToInt32(array[4]) != 0);
		}

	}

	

    /// <summary>
    /// 文本结束
    /// </summary>
    public class ITextEnd : IEventBase
    {
        private IEventMaker iem;

        public ITextEnd(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Fetches the top branch entry and discards it; no jump is made, so execution just
        /// continues after the block.
        /// </summary>
        public override bool Init()
        {
            iem.main.AuxFetchBranchinfo();
            return false;
        }
    }
    /// <summary>
    /// 自动播放
    /// </summary>
    public class IAutoPlay : IEventBase
    {
        private IEventMaker iem;

        public IAutoPlay(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Auto-run is switched on only by the exact text "1"; anything else switches it off.
            OVal.system.autoRun = iem.eventd.Argv[0].Equals("1");
            return false;
        }
    }
    /// <summary>
    /// 阅读跳过
    /// </summary>
    public class IQuickPlay : IEventBase
    {
        private IEventMaker iem;

        public IQuickPlay(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Quick-run follows the same rule: "1" on, anything else off.
            OVal.system.quickRun = iem.eventd.Argv[0].Equals("1");
            return false;
        }
    }
    /// <summary>
    /// 文本选项块结束
    /// </summary>
    public class ITextChoice : IEventBase
    {
        private IEventMaker iem;

        public ITextChoice(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Ends a choice body by jumping past the whole block, using the finish index of the
            // branch entry fetched from the stack.
            try
            {
                iem.main.JumpToIndex(iem.main.AuxFetchBranchinfo().FinishJumpIndex);
            }
            catch (Exception e)
            {
                // If the fetch or jump throws, the error is logged and execution continues with
                // the next entry without any jump.
                OVal.print(">>> IEM :  ITextChoice 356 e: " + e + "---");
            }
            return false;
        }
    }
    /// <summary>
    /// 清空文本显示
    /// </summary>
    public class IDieposeText : IEventBase
    {
        private IEventMaker iem;

        public IDieposeText(IEventMaker im)
        {
            // The text-visible flag is cleared at construction, before Init fades the messages.
            OVal.bTextVisible = false;
            this.iem = im;
        }

        public override bool Init()
        {
            OVal.canvas.message.AllMsgFadeOut();
            return false;
        }
    }
    /// <summary>
    /// 在浏览器中打开 OPEN_URL
    /// </summary>
    public class IOpenWeb : IEventBase
    {
        private IEventMaker iem;

        public IOpenWeb(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Init does nothing and returns false, so the command has no effect.
        /// </summary>
        public override bool Init()
        {
            return false;
        }
    }
    /// <summary>
    /// 更新UI SET_CUI_VISIBLE
    /// </summary>
    public class IUpdateUI : IEventBase
    {
        private IEventMaker iem;

        public IUpdateUI(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Refresh is reached only when the current scene is an SCUI; any other scene makes the
            // cast throw, which is logged and returns true instead of false.
            try
            {
                ((SCUI)OVal.scene).Refresh();
                OVal.print(">>> IEM : IUpdateUI 412 e:成功");
                return false;
            }
            catch (Exception e)
            {
                OVal.print(">>> IEM : IUpdateUI 412 e: " + e + "---");
                return true;
            }
        }
    }

    /// <summary>
    /// 返回到main
    /// </summary>
    public class IBackGame : IEventBase
    {
        private IEventMaker iem;

        public IBackGame(IEventMaker im)
        {
            this.iem = im;
        }

        public override Boolean Init()
        {
            // The current scene is disposed before a new game scene replaces it.
            OVal.scene.dispose();
            OVal.scene = new SGame();
            return false;
        }
    }
    /// <summary>
    /// 进行分支
    /// </summary>
    public class IIF : IEventBase
    {
        /// <summary>
        /// Maker whose record holds the condition and whose interpreter performs the jumps.
        /// </summary>
        public IEventMaker iem;
        /// <summary>
        /// Comparison or touch result that decides the branch; it keeps its last value when a touch
        /// test does not run.
        /// </summary>
        public bool cmpRet;
        public bool IsRect;
        /// <summary>
        /// Whether the block has a second part that runs when the condition is false.
        /// </summary>
        public bool haveElse;
        private int type;
        /// <summary>
        /// Lock scene created while a custom UI scene stays current; Finish disposes it.
        /// </summary>
        private SLockStory slock;
        private Rect rect;
        int idOrValue = -1;
        int otherVar = -1;
        int op = -1;
        int id = -1;
        int picId=-1;
        int endType=-1;
        int itemid=-2;
        /// <summary>
        /// Start indexes of each Code 211 entry at the block's indent, filled by Init; the first
        /// one is the target when the condition fails and haveElse is set.
        /// </summary>
        List<int> jumList = new List<int>() ;
        /// <summary>
        /// Index just after the block's closing entry.
        /// </summary>
        int endJump;
        string strPayID = string.Empty;

        /// <summary>
        /// Set by the purchase path; on iPhone it makes Init return true before any branching.
        /// </summary>
        private bool bPayWait = false;

        public IIF(IEventMaker im)
        {
            this.iem = im;
        }
        /// <summary>
        /// Finds the block's boundaries, parses the condition, evaluates it by type, then either
        /// falls into the block, jumps to its second part or jumps past it.
        /// </summary>
        public override bool Init()
        {
            // Code 211 at the same indent marks a later part start at i+1; the first Code 201 at
            // the same indent ends the block. Example: Pos 40, 211 at 45, 201 at 50 gives jumList
            // {46} and endJump 51.
            for (int i = iem.main.Pos; i < iem.main.Story.Length; i++) {
                if (iem.main.Story[i].Code == 211 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent) {
                    jumList.Add(i + 1);
                    continue;
                }
                if (iem.main.Story[i].Code == 201 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent) {
                    endJump = i + 1;
                    break;
                }
            }
            // Parsing must follow the scan but precede evaluation, since every type reads the
            // fields it sets.
            this.DataToVar();
            int num = -1;
            int num2 = -1;
            // Types 0 and 1 compare a normal or extended variable with a literal, a normal
            // variable or an extended variable; otherVar outside 0 to 2 leaves num2 at -1.
            if (this.type <= 1) {
                num = ((this.type == 0) ? OVal.system.vars.GetVar(this.id) : OVal.system.varsEx.GetExVar(this.id));
                if (this.otherVar == 0) {
                    num2 = this.idOrValue;
                } else if (this.otherVar == 1) {
                    num2 = OVal.system.vars.GetVar(this.idOrValue);
                } else if (this.otherVar == 2) {
                    num2 = OVal.system.varsEx.GetExVar(this.idOrValue);
                }
                switch (this.op) {
                case 0: {
                        this.cmpRet = (num == num2);
                        break;
                    }
                case 1: {
                        this.cmpRet = (num >= num2);
                        break;
                    }
                case 2: {
                        this.cmpRet = (num <= num2);
                        break;
                    }
                case 3: {
                        this.cmpRet = (num > num2);
                        break;
                    }
                case 4: {
                        this.cmpRet = (num < num2);
                        break;
                    }
                case 5: {
                        this.cmpRet = (num != num2);
                        break;
                    }
                default: {
                        this.cmpRet = false;
                        break;
                    }
                }
            } else if (this.type == 2) {
                if (this.IsRect) {
                    if (this.endType == 0) {
                        // The rectangle is only tested on a touch-down; otherwise cmpRet keeps its
                        // earlier value, false on a fresh instance. Both endType branches run the
                        // same test.
                        if (OInput.OnTouchDown) {
                            float tx = Input.mousePosition.x;
                            float ty = Input.mousePosition.y;
                            // The mouse position is turned into world space through the main
                            // camera, then into the image layer's local space.
                            Vector3 vv = Camera.main.ScreenToWorldPoint(new Vector3(tx, ty, Input.mousePosition.z));
                            Vector3 pos = UCanvas.ImgLayer.transform.InverseTransformPoint(vv);
                            // Local y grows upward while the rectangle's y grows downward, hence
                            // the negated bounds. For a rectangle at 100, 50 sized 200 by 80, the
                            // point must have x in (100, 300) and y in (-130, -50). The rectangle
                            // is not scaled by zoomScene here.
                            if (pos.x > this.rect.x && pos.x < this.rect.x + this.rect.width && pos.y > -this.rect.y - this.rect.height && pos.y < -this.rect.y) {
                                this.cmpRet = true;
                            } else {
                                this.cmpRet = false;
                            }
                        }
                    } else if (OInput.OnTouchDown) {
                        float tx = Input.mousePosition.x;
                        float ty = Input.mousePosition.y;
                        Vector3 vv = Camera.main.ScreenToWorldPoint(new Vector3(tx, ty, Input.mousePosition.z));
                        Vector3 pos = UCanvas.ImgLayer.transform.InverseTransformPoint(vv);
                        if (pos.x > this.rect.x && pos.x < this.rect.x + this.rect.width && pos.y > -this.rect.y - this.rect.height && pos.y < -this.rect.y) {
                            this.cmpRet = true;
                        } else {
                            this.cmpRet = false;
                        }
                    }
                } else if (OVal.canvas.GamePicture[this.picId].rImg.texture != null) {
                    // endType 0 tests the picture's own range check on every call; other values
                    // test it only on a touch-down.
                    if (this.endType == 0) {
                        if (OVal.canvas.GamePicParent[this.picId].isInRange()) {
                            this.cmpRet = true;
                        } else {
                            this.cmpRet = false;
                        }
                    } else if (OInput.OnTouchDown) {
                        if (OVal.canvas.GamePicParent[this.picId].isInRange()) {
                            this.cmpRet = true;
                        } else {
                            this.cmpRet = false;
                        }
                    }
                }
            } else if (this.type == 3) {
                // Flower comparison; the count source depends on the mode flags, and an unknown
                // otherVar falls back to the literal.
                if (OVal.isDianTangGame) {
                    if (!OVal.isNormalGame) {
                        num = OVal.startOwnFlowerNum;
                    } else {
                        num = OVal.uflowerNum;
                    }
                    if (this.otherVar == 0) {
                        num2 = this.idOrValue;
                    } else if (this.otherVar == 1) {
                        num2 = OVal.system.vars.GetVar(this.idOrValue);
                    } else if (this.otherVar == 2) {
                        num2 = OVal.system.varsEx.GetExVar(this.idOrValue);
                    } else {
                        num2 = this.idOrValue;
                    }
                    switch (this.op) {
                    case 0: {
                            this.cmpRet = (num == num2);
                            break;
                        }
                    case 1: {
                            this.cmpRet = (num >= num2);
                            break;
                        }
                    case 2: {
                            this.cmpRet = (num <= num2);
                            break;
                        }
                    case 3: {
                            this.cmpRet = (num > num2);
                            break;
                        }
                    case 4: {
                            this.cmpRet = (num < num2);
                            break;
                        }
                    case 5: {
                            this.cmpRet = (num != num2);
                            break;
                        }
                    default: {
                            this.cmpRet = false;
                            break;
                        }
                    }
                } else {
                    // Outside that mode the count comes from OVal.MaxFlower; a failure is
                    // swallowed and num stays -1.
                    try {
                        num = OVal.MaxFlower;
                    } catch (Exception) {
                    }
                    if (this.otherVar == 0) {
                        num2 = this.idOrValue;
                    } else if (this.otherVar == 1) {
                        num2 = OVal.system.vars.GetVar(this.idOrValue);
                    } else if (this.otherVar == 2) {
                        num2 = OVal.system.varsEx.GetExVar(this.idOrValue);
                    } else {
                        num2 = this.idOrValue;
                    }
                    switch (this.op) {
                    case 0: {
                            this.cmpRet = (num == num2);
                            break;
                        }
                    case 1: {
                            this.cmpRet = (num >= num2);
                            break;
                        }
                    case 2: {
                            this.cmpRet = (num <= num2);
                            break;
                        }
                    case 3: {
                            this.cmpRet = (num > num2);
                            break;
                        }
                    case 4: {
                            this.cmpRet = (num < num2);
                            break;
                        }
                    case 5: {
                            this.cmpRet = (num != num2);
                            break;
                        }
                    default: {
                            this.cmpRet = false;
                            break;
                        }
                    }
                }
            } else if (this.type == 4) {
                // Type 4 is true only for a value of 4.
                this.cmpRet = (this.idOrValue == 4);
            } else if (type == 5) {
                // Purchase path: the status is cleared to pending before the callbacks run.
                this.bPayWait = true;
                IEventMaker.g_iPayStatus = 0;


				// The first argument has the form "PA|id"; the part after '|' becomes the target
				// extended variable, so a missing '|' throws.
				string arg0 = iem.eventd.Argv [0];
				String[] val0 = arg0.Split ('|');   
                string payId0 = val0[1];
                IEventMaker.g_iPayVarID = Convert.ToInt32(payId0);
				// Argv[1] selects the callback: 1 runs the restore callback, 0 the buy callback.
				int isBuy = Convert.ToInt32(iem.eventd.Argv[1]);
				this.strPayID =iem.eventd.Argv[2] ;

                // On iPhone the outcome is written directly through the callbacks; elsewhere the
                // purchase is treated as granted.
                if (bPayWait && ((int)Application.platform == (int)RuntimePlatform.IPhonePlayer))
                {
                    // The ID was just parsed, so this only triggers when the argument holds -1;
                    // the command then ends without branching.
                    if (IEventMaker.g_iPayVarID == -1)
                    {
                        return true;
                    }
                    // The variable first receives the pending status, so it is defined even before
                    // a callback runs.
                    OVal.bBuying = true;
					//防止一个循环不能正常结束进行阻塞处理
                    OVal.system.varsEx.SetExVar(IEventMaker.g_iPayVarID, IEventMaker.g_iPayStatus);
                    if (isBuy == 1)
                    {
                        // Passing "-1" takes the restore callback's failure path, which writes -1
                        // and resets the statics.
                        this.iem.iOSResumeBuyCallBack("-1");
                    }
					if (isBuy ==0) {
						// Passing "success" writes 1 into the target variable and resets the
						// statics and bBuying.
						this.iem.iOSBuyCallBack("success");
					}
                }
                else
                {
                    // Off iPhone the condition is true and the target variable becomes 1, so the
                    // block is entered below.
                    this.cmpRet = true;
                    OVal.system.varsEx.SetExVar(IEventMaker.g_iPayVarID, 1);
                }
            }
			else if(type == 6)
			{
				// Story-lock path: the item id from Argv[2] is published in OVal.lockItemid for
				// the lock scene, and the scene flag marks this use as coming from a branch.
				itemid= Convert.ToInt32(iem.eventd.Argv[2]);
				OVal.lockItemid= itemid;
				SLockStory.isIfevent = true;
				// Over a custom UI scene the lock runs beside it, kept in slock; a mall scene is
				// disposed and replaced; any other scene is replaced without being disposed.
				if (OVal.scene is SCUI) {
					slock = new SLockStory ();
				} else if(OVal.scene is SMall) {
					OVal.scene.dispose ();
					OVal.scene = new SLockStory ();
				} else {
					OVal.scene = new SLockStory ();
				}
				// Returns right away; the branch decision is deferred to Finish.
				return true;
			}
            // On iPhone a purchase ends here without pushing or jumping.
            if (bPayWait && ((int)Application.platform == (int)RuntimePlatform.IPhonePlayer))
            {
                return true;
            }
            // True pushes an IFInfo and falls into the block. False with a second part pushes the
            // same entry and jumps to jumList[0], which throws if no part start was found. False
            // without one jumps past the block and pushes nothing.
            if (cmpRet) {
                iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
            }
            else if (haveElse)
            {
                iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
                iem.main.JumpToIndex(jumList[0]);
            }

            else
            {
                iem.main.JumpToIndex(endJump);
            }
            return false;
        }

		/// <summary>
		/// Only the story-lock type waits; every other type finishes at once.
		/// </summary>
		public override bool Finish()
		{
			if(type == 6)
			{
				// The back button releases the lock, disposes whichever scene object holds it and
				// returns to the game scene, then takes the false path of the branch.
				if(SLockStory.xclick)//按返回键
				{
					OVal.IsLockStory =false;
					if (OVal.scene is SCUI) {
						slock.dispose ();
						slock = null;
					}
						else {
						SLockStory tmp = OVal.scene as SLockStory;
						tmp.dispose ();
						OVal.scene = new SGame ();
					}
					// A second part is entered through jumList[0]; otherwise execution skips past
					// the block.
					if (haveElse)
					{
						iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
						iem.main.JumpToIndex(jumList[0]);
					}
					else
					{
						iem.main.JumpToIndex(endJump);
					}
					return true;
				}
				else//购买道具成功
				{
					// Otherwise the lock releases only once the locked item has a positive count
					// in the mall's use list; until then Finish keeps returning false.
					if(SMall.useItemList.Count > 0 &&SMall.useItemList.ContainsKey (itemid)  )
					{
						if(SMall.useItemList[itemid] > 0)
						{
							OVal.IsLockStory =false;
							if (OVal.scene is SCUI) {
								slock.dispose ();
								slock = null;
							}
							else {
								SLockStory tmp = OVal.scene as SLockStory;
								tmp.dispose ();
								OVal.scene = new SGame ();
							}
							// A release by item pushes an IFInfo without jumping, so execution
							// enters the block body.
							iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
							return true;
						}
						else return false;
					}
					else return false;
				}
			}
			else return true;
		}

        /// <summary>
        /// iOS 内购
        /// </summary>
        public void PayinAppstore()
        {
            if ((int)Application.platform == (int)RuntimePlatform.IPhonePlayer)
            {
                Debug.Log(">>> Try to buy in appstore_______");
                while (IEventMaker.g_iPayStatus == 0)
                {
                }
                if (IEventMaker.g_iPayStatus == 1)
                {
                    Debug.Log(">>> IAP Success_______");
                    cmpRet = true;
                }
                else
                {
                    Debug.Log(">>> IAP Failed_______");
                    cmpRet = false;
                }
                IEventMaker.g_iPayStatus = 0;

                // Branches on the result exactly as Init does.
                if (cmpRet)
                {
                    iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
                }
                else if (haveElse)
                {
                    iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
                    iem.main.JumpToIndex(jumList[0]);
                }
                else
                {
                    iem.main.JumpToIndex(endJump);
                }
            }
            else
            {
                cmpRet = true;
            }
        }

		/// <summary>
		/// Parses the condition from the argument array. Prefixes are tested in the order EX, MO,
		/// FL, PT, PA, ST with IndexOf, so the first one found anywhere in the first argument wins.
		/// type is not reset here, so the plain layout keeps its current value, 0 on a fresh
		/// instance.
		/// </summary>
		private void DataToVar()
		{
		    //if判定增加扩展类型
		    if (iem.eventd.Argv[0].IndexOf("EX") > -1)
		    {
                // "EX|id" selects an extended variable; the op, operand kind, operand and else
                // flag follow in Argv[1] to Argv[4].
                type = 1;
                id = Convert.ToInt32(iem.eventd.Argv[0].Split('|')[1]);
                op = Convert.ToInt32(iem.eventd.Argv[1]);
                otherVar = Convert.ToInt32(iem.eventd.Argv[2]);
                idOrValue = Convert.ToInt32(iem.eventd.Argv[3]);
                haveElse = Convert.ToInt32(iem.eventd.Argv[4]) != 0;
		    }
            else if (iem.eventd.Argv[0].IndexOf("MO") > -1)
		    {
                type = 2;
                // "0" selects a rectangle whose four values all sit in Argv[2] as "x,y,w,h" and
                // are used unscaled; any other value makes Argv[2] a picture index.
                IsRect = iem.eventd.Argv[1].Equals("0");
                if (IsRect)
                {
                    string[] vv = iem.eventd.Argv[2].Split(',');
                    int x = Convert.ToInt32(vv[0]);
                    int y = Convert.ToInt32(vv[1]);
                    int width = Convert.ToInt32(vv[2]);
                    int height = Convert.ToInt32(vv[3]);
                    rect = new Rect(x,y,width,height);
                }
                else
                {
                    picId = Convert.ToInt32(iem.eventd.Argv[2]);
                }
                endType = Convert.ToInt32(iem.eventd.Argv[3]);
                haveElse = Convert.ToInt32(iem.eventd.Argv[4]) != 0;
            }
            else if (iem.eventd.Argv[0].IndexOf("FL") > -1)
            {
                // Flower comparison; the loop below only logs every argument.
                type = 3;
                 op = Convert.ToInt32(iem.eventd.Argv[1]);
                 otherVar = Convert.ToInt32(iem.eventd.Argv[2]);
                 idOrValue = Convert.ToInt32(iem.eventd.Argv[3]);
                haveElse = Convert.ToInt32(iem.eventd.Argv[4]) != 0;

				for (int i = 0; i < iem.eventd.Argv.Length; i++) {
					OVal.print (iem.eventd.Argv[i]);
				}
            } 
            else if (iem.eventd.Argv[0].IndexOf("PT") > -1)
            {
                // Constant check: only the operand in Argv[3] and the else flag are read.
                type = 4;
                idOrValue = Convert.ToInt32(iem.eventd.Argv[3]);
                haveElse = Convert.ToInt32(iem.eventd.Argv[4]) != 0;
            }
			else if (iem.eventd.Argv[0].IndexOf("PA") > -1)
			{
				// Purchase type; its arguments are read in Init.
				type = 5;  
			}

			else if (iem.eventd.Argv[0].IndexOf("ST") > -1)
			{
				// Story-lock type; only the else flag is read here, the item id later in Init.
				haveElse = Convert.ToInt32(iem.eventd.Argv[4]) != 0;
				type = 6;  
			}
		    //默认支持多层If判定
            else
            {
                // Plain numeric variable id; a non-numeric first argument throws.
                id = Convert.ToInt32(iem.eventd.Argv[0]);
                op = Convert.ToInt32(iem.eventd.Argv[1]);
                otherVar = Convert.ToInt32(iem.eventd.Argv[2]);
                idOrValue = Convert.ToInt32(iem.eventd.Argv[3]);
                haveElse = Convert.ToInt32(iem.eventd.Argv[4]) != 0;
            }
		}
    }
    /// <summary>
    /// if的结束
    /// </summary>
    public class IIfEnd : IEventBase
    {
        private IEventMaker iem;

        public IIfEnd(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Fetches the top IF entry and discards it; no jump is made.
            iem.main.AuxFetchIfinfo();
            return false;
        }
    }
    /// <summary>
    /// 循环开始
    /// </summary>
    public class ILoop : IEventBase
    {
        private IEventMaker iem;

        public ILoop(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Finds the first Code 203 entry at the loop's indent and pushes a LoopInfo pairing
            // the entry after the loop start with the entry after that end. Pos 30 with the end at
            // 40 gives (31, 41). If no end is found nothing is pushed.
            for (int i = iem.main.Pos; i < iem.main.Story.Length; i++)
            {
                if (iem.main.Story[i].Code == 203 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent)
                {
                    iem.main.IndentStack.Add(new IMain.LoopInfo(iem.main.Pos + 1, i + 1));
                    break;
                }
            }

            return false;
        }
    }
    /// <summary>
    /// 循环返回处
    /// </summary>
    public class ILoopAboveStart : IEventBase
    {
        private IEventMaker iem;

        public ILoopAboveStart(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            //寻找之前的ILoop
            if (iem.main.IndentStack.Count != 0)
            {
                // Searches from the top of the stack for the nearest LoopInfo and jumps back to
                // its start without removing it; with none on the stack no jump is made.
                for (int i = iem.main.IndentStack.Count - 1; i >= 0; i--)
                {
                    if (iem.main.IndentStack[i] is IMain.LoopInfo)
                    {
                        iem.main.JumpToIndex(((IMain.LoopInfo)iem.main.IndentStack[i]).LoopIndex);
                        break;
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// 按钮选择开始
    /// </summary>
    public class IButtonDif : IEventBase
    {
        IEventMaker iem;

        public IButtonDif(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Like the text choice, but the block is bounded by Codes 212 and 205 and each argument
        /// describes one button.
        /// </summary>
        public override bool Init()
        {
            List<int> argcindex = new List<int>();
            int endIfIndex = 0;

            // Code 212 one indent deeper starts a button body at i+1; the first Code 205 at the
            // same indent ends the block.
            for (int i = iem.main.Pos; i < iem.main.Story.Length; i++)
            {
                if (iem.main.Story[i].Code == 212 && iem.main.Story[i].Indent ==iem.main.Story[iem.main.Pos].Indent + 1)
                {
                    argcindex.Add(i + 1);
                    continue;
                }
                if (iem.main.Story[i].Code == 205 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent)
                {
                    endIfIndex = i + 1;
                    break;
                }
            }

            int[] tagIndex = new int[argcindex.Count];
            for (int i = 0; i < argcindex.Count; i++)
            {
                tagIndex[i] = argcindex[i];
            }
            iem.main.IndentStack.Add(new IMain.BranchInfo(tagIndex, endIfIndex));

            // One button per argument; each must hold three comma-separated integers, or parsing
            // throws.
            DButtonIndex[] btnIndex = new DButtonIndex[iem.eventd.Argv.Length];

            for (int i = 0; i < btnIndex.Length; i++)
            {
                string[] parts = iem.eventd.Argv[i].Split(',');
                btnIndex[i] = new DButtonIndex(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
            }
            OVal.canvas.ButtonChoice.InitChoiceButton(btnIndex);

            return false;
        }

        public override bool Finish()
        {
            // Waits for the button window, then jumps through the top BranchInfo by the picked
            // index.
            if (!OVal.canvas.ButtonChoice.IsFinish())
            {
                return false;
            }
            iem.main.JumpToIndex(((IMain.BranchInfo)iem.main.IndentStack[iem.main.IndentStack.Count - 1]).GetJumpIndex(OVal.canvas.ButtonChoice.iChoiceIndex));
            return true;
        }
    }
    /// <summary>
    /// 按钮选择结束
    /// </summary>
    public class IButtonDifEnd : IEventBase
    {
        private IEventMaker iem;

        public IButtonDifEnd(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Fetches the top branch entry and discards it; no jump is made.
            iem.main.AuxFetchBranchinfo();
            return false;
        }
    }
    /// <summary>
    /// 进行剧情跳转
    /// </summary>
    public class IJumStory : IEventBase
    {
        private IEventMaker iem;

        public IJumStory(IEventMaker im)
        {
			this.iem = im;
        }

        public override bool Init()
        {
            // Switches to the story whose id is in Argv[0]; a second argument of "1" also fades
            // the canvas. Returns true after the switch.
            iem.main.JumpStory(Convert.ToInt32(iem.eventd.Argv[0]));
            if (iem.eventd.Argv[1].Equals("1"))
            {
                OVal.canvas.FadeOut();
            }
            return true;
        }
    }
    /// <summary>
    /// 变量操作
    /// </summary>
    public class IVar : IEventBase
    {
        private IEventMaker iem;

        /// <summary>
        /// When true, the variable at id holds a 1-based index of the real target.
        /// </summary>
        bool UserIndex;
        /// <summary>
        /// Raw flower operand text, used only by type 9.
        /// </summary>
        string taskInfo;
        private int id;
        private int type;
        /// <summary>
        /// Inclusive bounds for the random operand of type 2.
        /// </summary>
        private int randA;
        private int randB;
        private int idOrValue;
        private int op;
        /// <summary>
        /// 默认服务器无获取时间
        /// </summary>
        private bool isOpenTime;
        /// <summary>
        /// Raw text of the optional fifth argument, whose second token switches on server time.
        /// </summary>
        private string timeinfo;


        /// <summary>
        /// Current target value and operand; both are fields, so a type with no matching branch
        /// reuses valueB from the previous Init, 0 on a fresh instance.
        /// </summary>
        int valueA;
        int valueB;

        public IVar(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Parses the record, reads the target, computes the operand by type, applies the operation
        /// and writes the result back.
        /// </summary>
        public override bool Init()
        {
            this.DataToVar();
            if (UserIndex)
            {
                try
                {
                    // Indirect read: if variable id holds 3, the target is variable 2. A failure
                    // is logged and valueA keeps its previous value.
                    valueA = OVal.system.vars.GetVar(OVal.system.vars.GetVar(id) - 1);
                }
                catch (Exception e)
                {
                    OVal.print("IEventMaker IVar 732 e:" + e + "---");
                }
            }
            else
            {
                try
                {
                	valueA = OVal.system.vars.GetVar(id);
                }
                catch (Exception e)
                {
                    OVal.print("IEventMaker IVar 739 e:" + e + "---");
                }
            }

            // Operand types: 0 literal, 1 normal variable, 2 random, 3 extended variable, 4
            // indirect normal variable, 5 time, 9 flower count, 10 local time.
            if (type == 0)
            {
                valueB = idOrValue;
            }
            else if (type == 1)
            {
                valueB = OVal.system.vars.GetVar(idOrValue);
            }
            else if (type == 2)
            {
                int dvalue = randB - randA;
                // Random.Range excludes its integer maximum, so adding 1 makes both bounds
                // inclusive: "1|6" yields 1 to 6.
                valueB = UnityEngine.Random.Range(randA, randB + 1);
            }
            else if (type == 3)
            {
                valueB = OVal.system.varsEx.GetExVar(idOrValue);
            }
            else if (type == 4)
            {
                // Indirect operand: the variable at idOrValue holds a 1-based index of the
                // variable actually read.
                valueB = OVal.system.vars.GetVar(OVal.system.vars.GetVar(idOrValue) - 1);
            }
            else if (type == 5)
            {
                // With server time enabled an error code of -1 requests the time again and makes
                // the operand -1 for this run.
                if (this.isOpenTime)
                {
                    int resultState = TimeService.Instance.GetErrorCode();
                    if (resultState == -1)
                    {
                        OMain.GetInstance().GetServertime();
                        valueB = -1;
                    }
                    else
                    {
                        DateTime a = TimeService.Instance.GetNowTime();
                        int vvResult = 0;
                        // Field selector: 0 year, 1 month, 2 day, 3 weekday (Sunday 0), 4 hour, 5
                        // minute, 6 second, 7 seconds since 1970-01-01 as converted by
                        // TimeZone.ToLocalTime; any other value gives 1.
                        switch (idOrValue)
                        {
                            case 0:
                                vvResult = a.Year;
                                break;
                            case 1:
                                vvResult = a.Month;
                                break;
                            case 2:
                                vvResult = a.Day;
                                break;
                            case 3:
                                vvResult = (int)a.DayOfWeek;
                                break;
                            case 4:
                                vvResult = a.Hour;
                                break;
                            case 5:
                                vvResult = a.Minute;
                                break;
                            case 6:
                                vvResult = a.Second;
                                break;
                            case 7:                               
								vvResult = (int)(a - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                                break;
                            default:
                                vvResult = 1;
                                break;
                        }
						// A zero result becomes 1, so Sunday, midnight, or minute or second 0 all
						// read as 1.
						if (vvResult == 0)
						{
							valueB = 1;
						}
						else
						{
							valueB = vvResult;
						}
                    }
                 
                }
                else
                {
                    // Without server time the same selector reads the local clock, with the same
                    // 0-to-1 rule.
                    int vvResult = 0;
                    switch (idOrValue)
                    {
                        case 0:
                            vvResult = System.DateTime.Now.Year;
                            break;
                        case 1:
                            vvResult = System.DateTime.Now.Month;
                            break;
                        case 2:
                            vvResult = System.DateTime.Now.Day;
                            break;
                        case 3:
                            vvResult = (int)System.DateTime.Now.DayOfWeek;
                            break;
                        case 4:
                            vvResult = System.DateTime.Now.Hour;
                            break;
                        case 5:
                            vvResult = System.DateTime.Now.Minute;
                            break;
                        case 6:
                            vvResult = System.DateTime.Now.Second;
                            break;
                        case 7:
							vvResult = (int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                            break;
                        default:
                            vvResult = 1;
                            break;
                    }
					if (vvResult == 0)
					{
						valueB = 1;
					}
					else
					{
						valueB = vvResult;
					}
                }


            }
            else if (type == 9)
            {
                // The flower operand needs at least two '|' fields; a second field of "0" or "1"
                // picks the same count, and any other value leaves valueB unchanged.
                if (!string.IsNullOrEmpty(taskInfo))
                {
                    string[] info = taskInfo.Split('|');
                    if (info.Length >= 2)
                    {
                        if (info[1].Equals("0"))
                        {
                            if (!OVal.isNormalGame)
                                valueB = OVal.startOwnFlowerNum;
                            else
                                valueB = OVal.uflowerNum;
                        }
                        else if (info[1].Equals("1"))
                        {
                            if (!OVal.isNormalGame)
                                valueB = OVal.startOwnFlowerNum;
                            else
                                valueB = OVal.uflowerNum;
                        }
                    }
                }
            }
            else if (type == 10)
            {
                // Type 10 always reads the local clock, with the same selector and 0-to-1 rule.
                int vvResult = 0;
                switch (idOrValue)
                {
                    case 0:
                        vvResult = System.DateTime.Now.Year;
                        break;
                    case 1:
                        vvResult = System.DateTime.Now.Month;
                        break;
                    case 2:
                        vvResult = System.DateTime.Now.Day;
                        break;
                    case 3:
                        vvResult = (int)System.DateTime.Now.DayOfWeek;
                        break;
                    case 4:
                        vvResult = System.DateTime.Now.Hour;
                        break;
                    case 5:
                        vvResult = System.DateTime.Now.Minute;
                        break;
                    case 6:
                        vvResult = System.DateTime.Now.Second;
                        break;
                    case 7:
						vvResult = (int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                        break;
                    default:
                        vvResult = 1;
                        break;
                }
				if (vvResult == 0)
				{
					valueB = 1;
				}
				else
				{
					valueB = vvResult;
				}
            }

            // Operations: 0 assign, 1 add, 2 subtract, 3 multiply, 4 integer divide truncating
            // toward zero, 5 remainder. An operand of 0 makes 4 and 5 throw; any other code leaves
            // valueA as read, so the write-back stores it unchanged.
            switch (op)
            {
                case 0:
                    valueA = valueB;
                    break;
                case 1:
                    valueA = valueA + valueB;
                    break;
                case 2:
                    valueA = valueA - valueB;
                    break;
                case 3:
                    valueA = valueA * valueB;
                    break;
                case 4:
                    valueA = valueA / valueB;
                    break;
                case 5:
                    valueA = valueA % valueB;
                    break;
            }
            if (UserIndex)
            {
                try
                {
                    // Indirect write to the index held at variable id, minus 1; failures are
                    // logged.
                    OVal.system.vars.SetVar(OVal.system.vars.GetVar(id) - 1, valueA);
                }
                catch (Exception e)
                {
                    OVal.print("IEventMaker IVar 781 e:" + e + "---");
                }
            }
            else
            {
                try
                {
                	OVal.system.vars.SetVar(id, valueA);
                }
                catch (Exception e)
                {
                    OVal.print("IEventMaker IVar 788 e:" + e + "---");
                }
            }
            return false;
        }

        /// <summary>
        /// Argument layout: Argv[0] target id, Argv[1] operation, Argv[2] operand type, Argv[3]
        /// operand, Argv[4] optional time switch, Argv[5] "1" for indirect targeting.
        /// </summary>
        private void DataToVar()
        {
            this.id = Convert.ToInt32(iem.eventd.Argv[0]);
            this.op = Convert.ToInt32(iem.eventd.Argv[1]);
            this.type = Convert.ToInt32(iem.eventd.Argv[2]);
            this.isOpenTime = false;
            if (iem.eventd.Argv.Length > 4)
            {
                timeinfo = iem.eventd.Argv[4];
                // Splits on the three-character separator "|&;" dropping empties, so "x|&;ON"
                // yields ["x", "ON"]. "ON" enables server time here and sets the global flag,
                // which this class never clears.
                string[] args = timeinfo.Split(new string[] { "|&;" }, StringSplitOptions.RemoveEmptyEntries);
                if (args.Length >= 2)
                {
                    if (args[1].Equals("ON"))
                    {
                        isOpenTime = true;
                        OVal.isOpenSeverTime = true;
                    }
                }
            }
            

			if (this.type == 2)
	        {
				try
				{
					// Range "a|b"; an unreadable lower bound falls back to 0 and an unreadable
					// upper bound to 10, each logged.
					this.randA = Convert.ToInt32(iem.eventd.Argv[3].Split('|')[0]);
				}
				catch (Exception e)
				{
					OVal.print (e.Message);
					this.randA = 0;
				}
				try
	            {
	                this.randB = Convert.ToInt32(iem.eventd.Argv[3].Split('|')[1]);
	            }
	            catch (Exception e)
	            {
	                OVal.print(e.Message);
	                this.randB = 10;
	            }
	        } 
	        else if (type == 9)
	        {
	            // Flower operands keep the raw text for Init.
	            this.taskInfo = iem.eventd.Argv[3];
	        }
	        else
	        {
				// Other operands are parsed as a float and truncated, so "3.7" becomes 3.
				float tmpFloat = float.Parse(iem.eventd.Argv[3]);
				this.idOrValue = Convert.ToInt32 ((int)tmpFloat);
				 
	        }

            // Indirect targeting needs a sixth argument equal to "1".
            UserIndex = iem.eventd.Argv.Length >= 6 && iem.eventd.Argv[5].Equals("1");
        }
    }
    /// <summary>
    /// 剧情结束
    /// </summary>
    public class IBackTitle : IEventBase
    {
        private IEventMaker iem;

        public IBackTitle(IEventMaker im)
        {
            this.iem = im;
            // The image layer is reset at construction, before Init.
            UCanvas.ImgLayer.transform.localPosition = Vector3.zero;
			// On iPhone construction also sends a fixed event string to the native TalkData
			// function.
			if((int)Application.platform == (int)RuntimePlatform.IPhonePlayer)
			{
				TalkData("游戏结束");
			}

        }
		/// <summary>
		/// "__Internal" binds to a native function linked into the app itself.
		/// </summary>
		[DllImport("__Internal", CharSet = CharSet.Ansi, EntryPoint = "TalkData")]
		private static extern void TalkData(string eventID);

        /// <summary>
        /// Sends a statistics request with the fixed code 4003, disposes the scene, hides the
        /// message box, ends the interpreter and calls the ad tip hook; returns true.
        /// </summary>
        public override bool Init()
        {
            SGame.PostURL(4003);//发送统计请求 回到标题

            OVal.scene.dispose();
            UMessageBox.messageBox.SetActive(false);
            this.iem.main.EndInterpreter();
            OMain.GetInstance().UnityToAndroidADTip();
            return true;
        }
    }
    /// <summary>
    /// 循环结束
    /// </summary>
    public class ILoopBreak : IEventBase
    {
        private IEventMaker iem;

        public ILoopBreak(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Fetches a LoopInfo Argv[0] times and keeps the last, so 2 leaves two nested loops at
            // once. A count of 0 or less leaves info null and the jump throws.
            IMain.LoopInfo info = null;
            for (int i = 0; i < Convert.ToInt32(iem.eventd.Argv[0]); i++)
            {
                info = iem.main.AuxFetchLoopinfo();
            }
            //跳转到循环体之后的指令并执行
            iem.main.JumpToIndex(info.BreakIndex);
            return false;
        }
    }
    /// <summary>
    /// 指令间隔设定
    /// </summary>
    public class IWait : IEventBase
    {
        private IEventMaker iem;
        /// <summary>
        /// Remaining polls before the wait ends.
        /// </summary>
        private int time;

        public IWait(IEventMaker im)
        {
            this.iem = im;
        }

        private bool bWaitMovPic = false;

        /// <summary>
        /// Converts the requested duration to polls: 1 stays 1, other values are halved and raised
        /// to at least 1. 30 gives 15, 3 gives 1, 0 gives 1. Waits of 30 or more also fade out the
        /// messages.
        /// </summary>
        public override bool Init()
        {
            int rt = Convert.ToInt32(iem.eventd.Argv[0]);
            if (rt >= 30)
                OVal.canvas.message.AllMsgFadeOut();
            if (rt == 1)
            {
                time = 1;
                return false;
            }
            time = rt / 2;
            if (time < 1)
                time = 1;
            return false;
        }

        public override void Update()
        {
            // One poll passes per call; Finish reports the end once this reaches 0.
            time--;
        }

        public override bool Finish()
        {
            if (OVal.bMovePic && bWaitMovPic && time <= 0)
                time = 1;
            // A long touch shortens any remaining wait to one poll.
            if (OInput.OnTouchLong && time > 1)
                time = 1;
            return time <= 0;
        }
    }
    /// <summary>
    /// 分支选项结束
    /// </summary>
    public class IIfChoice : IEventBase
    {
        private IEventMaker iem;

        public IIfChoice(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Fetches the current IF entry and jumps past its block, skipping any later parts.
            int endIndex = iem.main.AuxFetchIfinfo().FinishJumpIndex;
            iem.main.JumpToIndex(endIndex);
            return false;
        }
    }
    /// <summary>
    /// 选项选择结束
    /// </summary>
    public class IButtonDifChoose : IEventBase
    {
        private IEventMaker iem;

        public IButtonDifChoose(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Fetches the current branch entry and jumps past its block.
            iem.main.JumpToIndex(iem.main.AuxFetchBranchinfo().FinishJumpIndex);
            return false;
        }
    }
    /// <summary>
    /// 扩展变量操作
    /// </summary>
    public class IVarsEx : IEventBase
    {
        /// <summary>
        /// Maker whose record describes the extended-variable operation.
        /// </summary>
        private IEventMaker iem;

        bool UserIndex;
        int id;
        int type;
        int randA;
        int randB;
        int idOrValue;
        int op;
        /// <summary>
        /// 默认服务器无获取时间
        /// </summary>
        private bool isOpenTime;
        private string timeinfo;

        public IVarsEx(IEventMaker im)
        {
            this.iem = im;
        }


        /// <summary>
        /// Same flow as IVar, but the target and most reads use extended variables.
        /// </summary>
        public override bool Init()
        {
            DataToVar();
            int valueA = 0;
            int valueB = 0;
            if (UserIndex)
            {
                // An indirect target takes its 1-based index from a normal variable and applies it
                // to the extended variables; if variable id holds 5, extended variable 4 is the
                // target.
                valueA = OVal.system.varsEx.GetExVar(OVal.system.vars.GetVar(id) - 1);
            }
            else
            {
                valueA = OVal.system.varsEx.GetExVar(id);
            }
            // Operand types as in IVar, without the flower type 9.
            if (type == 0)
            {
                valueB = idOrValue;
            }
            else if (type == 1)
            {
                valueB = OVal.system.vars.GetVar(idOrValue);
            }
            else if (type == 2)
            {
                int dvalue = randA - randB;
                // Inclusive random range, as in IVar.
                valueB = UnityEngine.Random.Range(randA, randB + 1);
            }
            else if (type == 3)
            {
                valueB = OVal.system.varsEx.GetExVar(idOrValue);
            }
            else if (type == 4)
            {
                valueB = OVal.system.vars.GetVar(OVal.system.vars.GetVar(idOrValue) - 1);
            }
            else if (type == 5)
            {
                // Server time behaves as in IVar; a -1 error code gives -1.
                if (this.isOpenTime)
                {
                    int resultState = TimeService.Instance.GetErrorCode();
                    if (resultState == -1)
                    {
                        OMain.GetInstance().GetServertime();
                        valueB = -1;
                    }
                    else
                    {
                        DateTime a = TimeService.Instance.GetNowTime();
                        int vvResult = 0;
                        switch (idOrValue)
                        {
                            case 0:
                                vvResult = a.Year;
                                break;
                            case 1:
                                vvResult = a.Month;
                                break;
                            case 2:
                                vvResult = a.Day;
                                break;
                            case 3:
                                vvResult = (int)a.DayOfWeek;
                                break;
                            case 4:
                                vvResult = a.Hour;
                                break;
                            case 5:
                                vvResult = a.Minute;
                                break;
                            case 6:
                                vvResult = a.Second;
                                break;
                            case 7:                               
							vvResult = (int)(a - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                                break;
                            default:
                                vvResult = 1;
                                break;
                        }
						if (vvResult == 0)
						{
							valueB = 1;
						}
						else
						{
							valueB = vvResult;
						}
                    }
                   
                }
                else
                {
                    // Without server time the selector reads TimeService. Unlike IVar, a zero
                    // result is kept and an unknown selector gives 0.
                    int vvResult = 0;
                    switch (idOrValue)
                    {
                        case 0:
                            vvResult = TimeService.Instance.GetNowTime().Year;
                            break;
                        case 1:
                            vvResult = TimeService.Instance.GetNowTime().Month;
                            break;
                        case 2:
                            vvResult = TimeService.Instance.GetNowTime().Day;
                            break;
                        case 3:
                            vvResult = (int)TimeService.Instance.GetNowTime().DayOfWeek;
                            break;
                        case 4:
                            vvResult = TimeService.Instance.GetNowTime().Hour;
                            break;
                        case 5:
                            vvResult = TimeService.Instance.GetNowTime().Minute;
                            break;
                        case 6:
                            vvResult = TimeService.Instance.GetNowTime().Second;
                            break;
                        case 7:
                           vvResult = (int)(TimeService.Instance.GetNowTime() - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                            break;
                        default:
                            vvResult = 0;
                            break;
                    }
                    valueB = vvResult;
                }
              
            }
            else if (type == 10)
            {
                // Type 10 reads the local clock; zeros are kept and an unknown selector gives 0.
                int vvResult = 0;
                switch (idOrValue)
                {
                    case 0:
                        vvResult = System.DateTime.Now.Year;
                        break;
                    case 1:
                        vvResult = System.DateTime.Now.Month;
                        break;
                    case 2:
                        vvResult = System.DateTime.Now.Day;
                        break;
                    case 3:
                        vvResult = (int)System.DateTime.Now.DayOfWeek;
                        break;
                    case 4:
                        vvResult = System.DateTime.Now.Hour;
                        break;
                    case 5:
                        vvResult = System.DateTime.Now.Minute;
                        break;
                    case 6:
                        vvResult = System.DateTime.Now.Second;
                        break;
                    case 7:
					vvResult = (int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                        break;
                    default:
                        vvResult = 0;
                        break;
                }
                valueB = vvResult;
            }
            // Same operation codes as IVar; division or remainder by 0 throws, and unknown codes
            // store valueA unchanged.
            switch (op)
            {
                case 0:
                    valueA = valueB;
                    break;
                case 1:
                    valueA = valueA + valueB;
                    break;
                case 2:
                    valueA = valueA - valueB;
                    break;
                case 3:
                    valueA = valueA * valueB;
                    break;
                case 4:
                    valueA = valueA / valueB;
                    break;
                case 5:
                    valueA = valueA % valueB;
                    break;
            }
            if (UserIndex)
            {
                try
                {
                    OVal.system.varsEx.SetExVar(OVal.system.vars.GetVar(id) - 1, valueA);
                }
                catch (Exception e)
                {
                    OVal.print("IEventMaker IVarsEx 980 e: " + e + "---");
                }
            }
            else
            {
                // The direct write is not guarded, so an exception from it propagates.
                OVal.system.varsEx.SetExVar(id, valueA);
            }
            return false;
        }

        private void DataToVar()
        {
            this.id = Convert.ToInt32(iem.eventd.Argv[0]);
            this.op = Convert.ToInt32(iem.eventd.Argv[1]);
            this.type = Convert.ToInt32(iem.eventd.Argv[2]);
            this.isOpenTime = false;
            if (iem.eventd.Argv.Length > 4)
            {
                timeinfo = iem.eventd.Argv[4];
                string[] args = timeinfo.Split(new string[] { "|&;" }, StringSplitOptions.RemoveEmptyEntries);
                if (args.Length >= 2)
                {
                    if (args[1].Equals("ON"))
                    {
                        isOpenTime = true;
                        OVal.isOpenSeverTime = true;
                    }
                }
            }
            // Range "a|b" with no fallback; an unreadable bound throws.
            if (this.type == 2)
            {
                this.randA = Convert.ToInt32(iem.eventd.Argv[3].Split('|')[0]);
                this.randB = Convert.ToInt32(iem.eventd.Argv[3].Split('|')[1]);
            }
            else
            {
                this.idOrValue = Convert.ToInt32(iem.eventd.Argv[3]);
            }
            // Indirect targeting needs a sixth argument equal to "1".
            UserIndex = iem.eventd.Argv.Length >= 6 && iem.eventd.Argv[5].Equals("1");
        }
    }
    /// <summary>
    /// 呼出菜单画面
    /// </summary>
    public class ICallMenu : IEventBase
    {
        private IEventMaker iem;
        /// <summary>
        /// Native alert linked into the app, called only on iPhone.
        /// </summary>
        [DllImport("__Internal", CharSet = CharSet.Ansi, EntryPoint = "iOSAlertEndMes")]
        private static extern void iOSAlertEndMes();
        public ICallMenu(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Hides the menus, then switches scenes by the code in Argv[0]; codes 10001 to 10010 are
        /// built-in screens and anything else is a custom UI index.
        /// </summary>
        public override bool Init()
        {
            int sceneN = Convert.ToInt32(iem.eventd.Argv[0]);

            OVal.canvas.menu.SetDisplay(false);

            // Outside normal mode the extra menu and, when present and the language is neither
            // English nor Japanese, the language button are hidden too.
            if (!OVal.isNormalGame)
            {
                if (OVal.haveOrgMenu == 1 )
                {
                    OVal.canvas.orgMenu.SetDisplay(false);
                }

                if (OVal.haveJianFanMenu == 1 && LocalLang.preLang != LangType.EN && LocalLang.preLang != LangType.JP)
                {
                    OVal.canvas.langButton.SetDisplay(false);
                }
            }

            switch (sceneN)
            {
                //标题
                case 10001:
                    // Every built-in case first disposes a mall or custom UI scene, then assigns
                    // its own scene.
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    OVal.scene = new SMenu();
                    break;
                //回想
                case 10002:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    OVal.scene = new SReplay();
                    break;
                //CG
                case 10003:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    OVal.scene = new SCG(false);
                    break;
                //BGM
                case 10004:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    OVal.scene = new SBGM(false);
                    break;
                //记录读取
                case 10005:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    OVal.scene = new SFile(false, true, null);
                    break;
                //记录保存
                case 10006:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    OVal.scene = new SFile(false, false, null);
                    break;
                //设置
                case 10007:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    OVal.scene = new SSystem(false);
                    break;
                //返回游戏
                case 10008:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    // This case assigns no new scene; on iPhone it only shows the native alert.
                    if ((int)Application.platform == (int)RuntimePlatform.IPhonePlayer)
                        iOSAlertEndMes();
                    break;
                //自动模式
                case 10009:
                    if (OVal.scene is SMall)
                    {
                        OVal.scene.dispose();
                    }
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    // Toggles auto-run and restarts the game scene.
                    OVal.system.autoRun = !OVal.system.autoRun;
                    OVal.scene = new SGame();
                    break;
                //返回小地图
                case 10010:
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                    }
                    // The mall scene is kept when it is already current, so it is not rebuilt.
                    if (!(OVal.scene is SMall))
                    {
                        OVal.scene = new SMall();
                    }
                    break;
                default:
                    // Long-touch states are cleared so a held touch does not carry into the custom
                    // UI.
                    OInput.OnTouchLong = false;
                    OInput.OnChatTouchLong = false;
                    //自定义ID
                    //根据ID查找cui
                    try
                    {
                        // An entry whose three event and item lists are all empty opens nothing,
                        // and so does an index the lookup rejects.
                        if (OVal.data.system.Cuis[sceneN].eventAfterLoad.Length == 0 
                            && OVal.data.system.Cuis[sceneN].eventPreLoad.Length == 0
                            && OVal.data.system.Cuis[sceneN].itemCustomUI.Length == 0
                            )
                        {
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    // An existing custom UI scene is disposed and rebuilt for the new index on the
                    // same object.
                    if (OVal.scene is SCUI)
                    {
                        OVal.scene.dispose();
                        OVal.scene.build(sceneN);
                        OVal.scene.Init();
                    }
                    else
                    {
                        // Otherwise a new custom UI scene is created, unless one is already
                        // active, in which case only the target index and a request flag are
                        // recorded.
                        if (!OVal.inSCui)
                        {
                            OVal.scene = new SCUI(sceneN);
                        }
                        else
                        {
                            OVal.CUIFromIndex = sceneN;
                            OVal.inSCuiOpenScui = true;
                        }
                        OVal.logic.isCui = true;
                    }
                    break;
            }
            return false;
        }


        /// <summary>
        /// Stays unfinished while a mall scene is current.
        /// </summary>
        public override bool IsFinish()
        {
            if (OVal.scene is SMall)
                return false;
            return true;
        }
    }
    /// <summary>
    /// 设定文字串
    /// </summary>
    public class IString : IEventBase
    {
        private IEventMaker iem;

        public IString(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Argv[0] is the string slot and Argv[1] the text, passed with the command's Code
            // through MadeStringForBlock before being stored.
            OVal.system.strGame.SetString(Convert.ToInt32(iem.eventd.Argv[0]), CMessage.MadeStringForBlock(iem.eventd.Argv[1], 0, iem.eventd.Code));
            return false;
        }
    }
    /// <summary>
    /// 对变量进行复杂的运算
    /// </summary>
    public class ISuperVar : IEventBase
    {
        private IEventMaker iem;

        /// <summary>
        /// When true, the target is found through a 1-based index stored in the target variable.
        /// </summary>
        bool isIndex = false;

        /// <summary>
        /// Target lives among extended variables; set by an "EX|" prefix.
        /// </summary>
        bool isEx;

        /// <summary>
        /// Current then final target value.
        /// </summary>
        int valueResult = 0;
        int valueIndexA = 0;



        /// <summary>
        /// First operation and its operand type and value. Operations: 0 assign, 1 add, 2 subtract,
        /// 3 multiply, 4 divide, 5 remainder.
        /// </summary>
        int OperatorA = 0;
        int OperatorTypeA = 0;
        int valueA = 0;

        /// <summary>
        /// Optional second stage; -1 in Argv[6] disables it.
        /// </summary>
        int OperatorB = 0;
        int OperatorTypeB = 0;
        int valueB = 0;

        /// <summary>
        /// One list operand of the form "kind|n": n literal, v normal variable n, x extended
        /// variable n, s indirect normal variable through n; any other kind gives 0. "v|4" reads
        /// variable 4; text without '|' throws.
        /// </summary>
        public class VarData
        {
            public string type;
            public int valueIndex;
            public int value;
            public VarData(string s)
            {
                string[] tmp = s.Split('|');
                type = tmp[0];
                valueIndex = Convert.ToInt32(tmp[1]);
                if (type == "n")
                {
                    this.value = valueIndex;
                }
                else if (type == "v")
                {

                    this.value = OVal.system.vars.GetVar(valueIndex);
                }
                else if (type == "x")
                {

                    this.value = OVal.system.varsEx.GetExVar(valueIndex);
                }
                else if (type == "s")
                {

                    this.value = OVal.system.vars.GetVar(OVal.system.vars.GetVar(valueIndex) - 1);
                }
                else
                {
                    this.value = 0;
                }
            }
        }

        public ISuperVar(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            this.DataToVar();
            return false;
        }

        //得到数列的最大值或最小值
        int GetValue(int valueT, List<VarData> datas)
        {
            // An empty list gives 0. valueT 0 returns the largest value, anything else the
            // smallest: {3, 9, 1} gives 9 or 1.
            if (datas.Count == 0)
            {
                return 0;
            }

            //默认最大值为第一个
            int maxValue = datas[0].value;

            foreach (VarData data in datas)
            {
                //最大值
                if (valueT == 0)
                {
                    if (data.value > maxValue)
                    {
                        maxValue = data.value;
                    }
                }
                //最小值
                else
                {
                    if (data.value < maxValue)
                    {
                        maxValue = data.value;
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Reads the target, computes operand A, then either applies operation A directly or
        /// combines A with operand B first and applies operation A to that result before writing
        /// back.
        /// </summary>
        private void DataToVar()
        {
            //得到值A的索引
            string tmp = iem.eventd.Argv[0];
            // "EX|n" targets extended variable n; otherwise the whole argument is a normal
            // variable index.
            if (tmp.Contains("EX" + "|"))
            {
                this.isEx = true;
                string[] tmp2 = tmp.Split('|');
                valueIndexA = Convert.ToInt32(tmp2[1]);
            }
            else
            {
                valueIndexA = Convert.ToInt32(tmp); 
            }


            OperatorA = Convert.ToInt32(iem.eventd.Argv[1]);
            OperatorTypeA = Convert.ToInt32(iem.eventd.Argv[2]);


            // Operand A types: 0 literal, 1 variable, 2 random, 3 extended variable, 4 indirect
            // variable, 5 and 10 time, 6 and 9 flowers, 7 list maximum, 8 list minimum.
            if (OperatorTypeA == 0)
            {
                valueA = Convert.ToInt32(iem.eventd.Argv[3]);
            }
            else if (OperatorTypeA == 1)
            {

                valueA = OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[3]));
            }
            else if (OperatorTypeA == 2)
            {
                string[] tmpArray3 = iem.eventd.Argv[3].Split('|');
                int min = Convert.ToInt32(tmpArray3[0]);
                int max = Convert.ToInt32(tmpArray3[1]) + 1;
                // The upper bound is raised by 1 because Random.Range excludes its integer
                // maximum; "2|5" yields 2 to 5.
                valueA = UnityEngine.Random.Range(min, max);
            }
            else if (OperatorTypeA == 3)
            {

                valueA = OVal.system.varsEx.GetExVar(Convert.ToInt32(iem.eventd.Argv[3]));
            }
            else if (OperatorTypeA == 4)
            {

                valueA = OVal.system.vars.GetVar(OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[3])) - 1);
            }
            else if (OperatorTypeA == 5)
            {
                int idOrValue = Convert.ToInt32(iem.eventd.Argv[3]);
                int type = idOrValue;
                bool curOpen = false;

                // A second token of "ON" in Argv[4], split on "|&;", enables server time and sets
                // the global flag.
                if (iem.eventd.Argv.Length > 4)
                {
                    string timeinfo = iem.eventd.Argv[4];
                    string[] args = timeinfo.Split(new string[] { "|&;" }, StringSplitOptions.RemoveEmptyEntries);
                    if (args.Length >= 2)
                    {
                        if (args[1].Equals("ON"))
                        {
                            curOpen = true;
                            OVal.isOpenSeverTime = true;
                        }
                    }
                }
                if (curOpen)
                {
                    int resultState = TimeService.Instance.GetErrorCode();
                    // A server error code of -1 requests the time again and makes operand A -1.
                    if (resultState == -1)
                    {
                        OMain.GetInstance().GetServertime();
                        valueA = -1;
                    }
                    else
                    {
                        DateTime a = TimeService.Instance.GetNowTime();
                        int vvResult = 0;
                        // Selector as in IVar: 0 year through 6 second, 7 seconds since 1970-01-01
                        // as converted by TimeZone.ToLocalTime, others 1; a 0 result becomes 1.
                        switch (type)
                        {
                            case 0:
                                vvResult = a.Year;
                                break;
                            case 1:
                                vvResult = a.Month;
                                break;
                            case 2:
                                vvResult = a.Day;
                                break;
                            case 3:
                                vvResult = (int)a.DayOfWeek;
                                break;
                            case 4:
                                vvResult = a.Hour;
                                break;
                            case 5:
                                vvResult = a.Minute;
                                break;
                            case 6:
                                vvResult = a.Second;
                                break;
                            case 7:
                           
                                vvResult = (int)(a- System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;

                                break;
                            default:
                                vvResult = 1;
                                break;
                        }
						if (vvResult == 0)
						{
							valueA = 1;
						}
						else
						{
							valueA = vvResult;
						}
                    }
                }
                else
                {
                    int vvResult = 0;
                    switch (type)
                    {
                        case 0:
                            vvResult = System.DateTime.Now.Year;
                            break;
                        case 1:
                            vvResult = System.DateTime.Now.Month;
                            break;
                        case 2:
                            vvResult = System.DateTime.Now.Day;
                            break;
                        case 3:
                            vvResult = (int)System.DateTime.Now.DayOfWeek;
                            break;
                        case 4:
                            vvResult = System.DateTime.Now.Hour;
                            break;
                        case 5:
                            vvResult = System.DateTime.Now.Minute;
                            break;
                        case 6:
                            vvResult = System.DateTime.Now.Second;
                            break;
                        case 7:
                           
                            vvResult =(int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;

                            break;
                        default:
                            vvResult = 1;
                            break;
                    }
					if (vvResult == 0)
					{
						valueA = 1;
					}
					else
					{
						valueA = vvResult;
					}
                }
            }

            //鲜花数
            else if (OperatorTypeA == 6)
            {
                // Flower counts come from the mode flags in one mode, otherwise from
                // OVal.MaxFlower.
                if (OVal.isDianTangGame)
                {
                    if (!OVal.isNormalGame)
                        valueA = OVal.startOwnFlowerNum;
                    else
                        valueA = OVal.uflowerNum;
                }
                else
                    valueA = OVal.MaxFlower;
            }
            else if (OperatorTypeA == 7)
            {
                // A comma-separated list of "kind|n" items; "v|1,x|2,n|5" takes the largest of
                // variable 1, extended variable 2 and 5.
                string[] tmpArray3 = iem.eventd.Argv[3].Split(',');
                List<VarData> datas = new List<VarData>();
                foreach (string tmp33 in tmpArray3)
                {
                    datas.Add(new VarData(tmp33));
                }
                valueA = GetValue(0, datas);
            }
            else if (OperatorTypeA == 8)
            {
                string[] tmpArray3 = iem.eventd.Argv[3].Split(',');
                List<VarData> datas = new List<VarData>();
                foreach (string tmp33 in tmpArray3)
                {
                    datas.Add(new VarData(tmp33));
                }
                valueA = GetValue(1, datas);

            }
            else if (OperatorTypeA == 9)
            {
                string tmpSta = string.Empty;
                tmpSta = iem.eventd.Argv[3];
                // Flowers are read only when the text has at least two '|' fields; otherwise
                // valueA stays as before.
                if (!string.IsNullOrEmpty(tmpSta))
                {
                    string[] info = tmpSta.Split('|');
                    if (info.Length >= 2)
                    {
                        if (OVal.isDianTangGame)
                        {
                            if (!OVal.isNormalGame)
                                valueA = OVal.startOwnFlowerNum;
                            else
                                valueA = OVal.uflowerNum;
                        }
                        else
                            valueA = OVal.MaxFlower;
                    }
                }
            }
            else if (OperatorTypeA == 10)
            {
                // Type 10 repeats the type 5 logic, including the server-time switch.
                int type = Convert.ToInt32(iem.eventd.Argv[3]);
                bool isOpenTime = false;
                if (iem.eventd.Argv.Length > 4)
                {
                    string timeinfo = iem.eventd.Argv[4].ToString();
                    string[] args = timeinfo.Split(new string[] { "|&;" }, StringSplitOptions.RemoveEmptyEntries);
                    if (args.Length >= 2)
                    {
                        if (args[1].Equals("ON"))
                        {
                            isOpenTime = true;
                            OVal.isOpenSeverTime = true;
                        }
                    }
                }
                if (isOpenTime)
                {
                    int resultState = TimeService.Instance.GetErrorCode();
                    if (resultState == -1)
                    {
                        OMain.GetInstance().GetServertime();
                        valueA = -1;
                    }
                    else
                    {
                        DateTime a = TimeService.Instance.GetNowTime();
                        int vvResult = 0;
                        switch (type)
                        {
                            case 0:
                                vvResult = a.Year;
                                break;
                            case 1:
                                vvResult = a.Month;
                                break;
                            case 2:
                                vvResult = a.Day;
                                break;
                            case 3:
                                vvResult = (int)a.DayOfWeek;
                                break;
                            case 4:
                                vvResult = a.Hour;
                                break;
                            case 5:
                                vvResult = a.Minute;
                                break;
                            case 6:
                                vvResult = a.Second;
                                break;
                            case 7:
                                vvResult = (int)(a - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                                break;
                            default:
                                vvResult = 1;
                                break;
                        }
						if (vvResult == 0)
						{
							valueA = 1;
						}
						else
						{
							valueA = vvResult;
						}
                    }
                }
                else
                {
                    int vvResult = 0;
                    switch (type)
                    {
                        case 0:
                            vvResult = System.DateTime.Now.Year;
                            break;
                        case 1:
                            vvResult = System.DateTime.Now.Month;
                            break;
                        case 2:
                            vvResult = System.DateTime.Now.Day;
                            break;
                        case 3:
                            vvResult = (int)System.DateTime.Now.DayOfWeek;
                            break;
                        case 4:
                            vvResult = System.DateTime.Now.Hour;
                            break;
                        case 5:
                            vvResult = System.DateTime.Now.Minute;
                            break;
                        case 6:
                            vvResult = System.DateTime.Now.Second;
                            break;
                        case 7:
                              vvResult = (int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                            break;
                        default:
                            vvResult = 1;
                            break;
                    }
					if (vvResult == 0)
					{
						valueA = 1;
					}
					else
					{
						valueA = vvResult;
					}
                }
            }
            else
            {
                // An unknown type turns operation A into assignment of 0.
                OperatorA = 0;
                valueA = 0;
            }

            // Argv[5] of "1" makes the target indirect.
            isIndex = iem.eventd.Argv[5] == "1";


            OperatorB = Convert.ToInt32(iem.eventd.Argv[6]);



            if (isIndex)
            {
                if (isEx)
                {
                    // An indirect extended target takes its index from the extended variable
                    // itself: if it holds 4, extended variable 3 is used.
                    valueResult = OVal.system.varsEx.GetExVar(OVal.system.varsEx.GetExVar(valueIndexA) - 1);
                }
                else
                {
                     valueResult = OVal.system.vars.GetVar(OVal.system.vars.GetVar(valueIndexA) - 1);
                }
               
            }
            else
            {
                if (isEx)
                {
                    valueResult = OVal.system.varsEx.GetExVar(valueIndexA);
                }
                else
                {
                    valueResult = OVal.system.vars.GetVar(valueIndexA);
                }
               
            }

            //如果不存在B 操作
            if (OperatorB == -1)
            {

                // Without stage B operation A is applied to operand A directly. Division by 0
                // gives int.MaxValue, while a remainder by 0 throws.
                switch (OperatorA)
                {
                    case 0:
                        valueResult = valueA;
                        break;
                    case 1:
                        valueResult = valueResult + valueA;
                        break;
                    case 2:
                        valueResult = valueResult - valueA;
                        break;
                    case 3:
                        valueResult = valueResult * valueA;
                        break;
                    case 4:
                        if (valueA == 0)
                        {
                            valueResult = int.MaxValue;
                        }
                        else
                        {
                            valueResult = valueResult / valueA;
                        }
                        break;
                    case 5:
                        valueResult = valueResult % valueA;
                        break;
                }
                // The write-back resolves the target again exactly as it was read.
                if (isIndex)
                {
                    if (isEx)
                    {
                        OVal.system.varsEx.SetExVar(OVal.system.varsEx.GetExVar(valueIndexA) - 1, valueResult);
                    }
                    else
                    {
                         OVal.system.vars.SetVar(OVal.system.vars.GetVar(valueIndexA) - 1, valueResult);
                    }
                   
                }
                else
                {
                    if (isEx)
                    {
                        OVal.system.varsEx.SetExVar(valueIndexA, valueResult);
                    }
                    else
                    {
                        OVal.system.vars.SetVar(valueIndexA, valueResult);
                    }
                }
                return;
            }

            // Stage B operand: Argv[7] gives its type and Argv[8] its value.
            OperatorTypeB = Convert.ToInt32(iem.eventd.Argv[7]);
            string valB = iem.eventd.Argv[8];
            if (OperatorTypeB == 0)
            {
                valueB = Convert.ToInt32(valB);
            }
            else if (OperatorTypeB == 1)
            {

                valueB = OVal.system.vars.GetVar(Convert.ToInt32(valB));
            }
            else if (OperatorTypeB == 2)
            {
                string[] tmpArray32 = valB.Split('|');
                int min = Convert.ToInt32(tmpArray32[0]);
                int max = Convert.ToInt32(tmpArray32[1]) + 1;
                valueB = UnityEngine.Random.Range(min, max);
            }
            else if (OperatorTypeB == 3)
            {

                valueB = OVal.system.varsEx.GetExVar(Convert.ToInt32(valB));
            }
            else if (OperatorTypeB == 4)
            {

                valueB = OVal.system.vars.GetVar(OVal.system.vars.GetVar(Convert.ToInt32(valB)) - 1);
            }
            else if (OperatorTypeB == 5)
            {
                // Unlike operand A, type 5 here always reads the local clock; a 0 result becomes
                // 1.
                int type = Convert.ToInt32(valB);
                int vvResult = 0;
                switch (type)
                {
                    case 0:
                        vvResult = System.DateTime.Now.Year;
                        break;
                    case 1:
                        vvResult = System.DateTime.Now.Month;
                        break;
                    case 2:
                        vvResult = System.DateTime.Now.Day;
                        break;
                    case 3:
                        vvResult = (int)System.DateTime.Now.DayOfWeek;
                        break;
                    case 4:
                        vvResult = System.DateTime.Now.Hour;
                        break;
                    case 5:
                        vvResult = System.DateTime.Now.Minute;
                        break;
                    case 6:
                        vvResult = System.DateTime.Now.Second;
                        break;
                    case 7:
                        vvResult = (int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                        break;
                    default:
                        vvResult = 1;
                        break;
                }
                valueB = vvResult == 0 ? 1 : vvResult;
            }
            else if (OperatorTypeB == 6)
            {
                // In that mode stage B reads the running count regardless of the normal-game flag.
                if (OVal.isDianTangGame)
                {
                    valueB = OVal.uflowerNum;
                }
                else
                    valueB = OVal.MaxFlower;
            }
            else if (OperatorTypeB == 7)
            {
                string[] tmpArray3 = valB.Split(',');
                List<VarData> datas = new List<VarData>();
                foreach (string tmp33 in tmpArray3)
                {
                    datas.Add(new VarData(tmp33));
                }
                valueB = GetValue(0, datas);
            }
            else if (OperatorTypeB == 8)
            {
                string[] tmpArray3 = valB.Split(',');
                List<VarData> datas = new List<VarData>();
                foreach (string tmp33 in tmpArray3)
                {
                    datas.Add(new VarData(tmp33));
                }
                valueB = GetValue(1, datas);

            }
            else if (OperatorTypeB == 9)
            {
                string tmps = valB;
                if (!string.IsNullOrEmpty(tmps))
                {
                    string[] info = tmps.Split('|');
                    if (info.Length >= 2)
                    {
                        if (OVal.isDianTangGame)
                        {
                            if (!OVal.isNormalGame)
                                valueB = OVal.startOwnFlowerNum;
                            else
                                valueB = OVal.uflowerNum;
                        }
                        else
                            valueB = OVal.MaxFlower;
                    }
                }
            }
            else if (OperatorTypeB == 10)
            {
                int type = Convert.ToInt32(valB);
                int vvResult = 0;
                switch (type)
                {
                    case 0:
                        vvResult = System.DateTime.Now.Year;
                        break;
                    case 1:
                        vvResult = System.DateTime.Now.Month;
                        break;
                    case 2:
                        vvResult = System.DateTime.Now.Day;
                        break;
                    case 3:
                        vvResult = (int)System.DateTime.Now.DayOfWeek;
                        break;
                    case 4:
                        vvResult = System.DateTime.Now.Hour;
                        break;
                    case 5:
                        vvResult = System.DateTime.Now.Minute;
                        break;
                    case 6:
                        vvResult = System.DateTime.Now.Second;
                        break;
                    case 7:
                              vvResult = (int)(System.DateTime.Now - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;
                        break;
                    default:
                        vvResult = 1;
                        break;
                }
                valueB = vvResult == 0 ? 1 : vvResult;
            }
            else
            {
                // An unknown type makes stage B add 0.
                OperatorB = 0;
                valueB = 0;
            }

            // Stage B codes are shifted against stage A: 0 add, 1 subtract, 2 multiply, 3 divide
            // (0 gives int.MaxValue), 4 remainder. Outside normal mode, when Argv[4] matches the
            // fixed pattern, the result is also copied to the current flower count.
            int tmpZ = 0;
            switch (OperatorB)
            {

                case 0:
                    tmpZ = valueA + valueB;
                    if (!OVal.isNormalGame)
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(iem.eventd.Argv[4], "鲜花"))
                        {
                            OVal.curentOwnFlowerNum = tmpZ;
                        }
                    }
                    break;
                case 1:
                    tmpZ = valueA - valueB;
                    if (!OVal.isNormalGame)
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(iem.eventd.Argv[4], "鲜花"))
                        {
                            OVal.curentOwnFlowerNum = tmpZ;
                        }
                    }
                    break;
                case 2:
                    tmpZ = valueA * valueB;
                    if (!OVal.isNormalGame)
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(iem.eventd.Argv[4], "鲜花"))
                        {
                            OVal.curentOwnFlowerNum = tmpZ;
                        }
                    }
                    break;
                case 3:
                    if (valueB == 0)
                    {
                        tmpZ = int.MaxValue;
                    }
                    else
                    {
                        tmpZ = valueA / valueB;
                    }
                    if (!OVal.isNormalGame)
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(iem.eventd.Argv[4], "鲜花"))
                        {
                            OVal.curentOwnFlowerNum = tmpZ;
                        }
                    }
                    break;
                case 4:
                    tmpZ = valueA % valueB;
                    if (!OVal.isNormalGame)
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(iem.eventd.Argv[4], "鲜花"))
                        {
                            OVal.curentOwnFlowerNum = tmpZ;
                        }
                    }
                    break;
            }
            // Operation A then applies the stage B result: with a target of 5, A = 10, B = 3,
            // OperatorB 1 and OperatorA 1, tmpZ is 7 and the target becomes 12.
            switch (OperatorA)
            {
                case 0:
                    valueResult = tmpZ;
                    break;
                case 1:
                    valueResult = valueResult + tmpZ;
                    break;
                case 2:
                    valueResult = valueResult - tmpZ;
                    break;
                case 3:
                    valueResult = valueResult * tmpZ;
                    break;
                case 4:
                    if (tmpZ == 0)
                    {
                        valueResult = int.MaxValue;
                    }
                    else
                    {

                        valueResult = valueResult / tmpZ;
                    }
                    break;
                case 5:
                    valueResult = valueResult % tmpZ;
                    break;
            }
            // The write-back resolves the target the same way it was read.
            if (isIndex)
            {
                if (isEx)
                {
                    OVal.system.varsEx.SetExVar(OVal.system.varsEx.GetExVar(valueIndexA) - 1, valueResult);
                }
                else
                {
                    OVal.system.vars.SetVar(OVal.system.vars.GetVar(valueIndexA) - 1, valueResult);
                }
                  

            }
            else
            {
                if (isEx)
                {
                    OVal.system.varsEx.SetExVar(valueIndexA, valueResult);
                }
                else
                {
                    OVal.system.vars.SetVar(valueIndexA, valueResult);
                }
              
            }
        }
    }
    /// <summary>
    /// 进行if判定时效果
    /// </summary>
    public class IIFAdvanced : IEventBase
    {
        private IEventMaker iem;

        /// <summary>
        /// 0 combines the results with OR, 1 with AND; any other value keeps cmpRetO unchanged.
        /// </summary>
        public int iType;
        /// <summary>
        /// Whether the block has a second part, read from Argv[1].
        /// </summary>
        public bool haveElseO;
        public string msg;
        public int iffLen;
        /// <summary>
        /// Raw conditions, one per argument from Argv[4], each split into fields on '&amp;'.
        /// </summary>
        public string[] items;
        public bool[] results;
        public bool cmpRetO;

        private bool cmpRet;
        private bool IsRect;
        private bool haveElse;
        private int type;
        private Rect rect;
        /// <summary>
        /// Kept as text so it can also hold a comma-separated list for the max and min operand
        /// kinds.
        /// </summary>
        string idOrValue = string.Empty;
        int otherVar = -1;
        int op = -1;
        int id = -1;
        int picId = -1;
        int endType = -1;

        /// <summary>
        /// Same "kind|n" operand parser as ISuperVar.VarData.
        /// </summary>
        public class VarData
        {
            public string type;
            public int valueIndex;
            public int value;
            public VarData(string s)
            {
                string[] tmp = s.Split('|');
                type = tmp[0];
                valueIndex = Convert.ToInt32(tmp[1]);
                if (type.Equals("n"))
                {
                    this.value = valueIndex;
                }
                else if (type.Equals("v"))
                {
                    this.value = OVal.system.vars.GetVar(valueIndex);
                }
                else if (type.Equals("x"))
                {
                    this.value = OVal.system.varsEx.GetExVar(valueIndex);
                }
                else if (type.Equals("s"))
                {
                    this.value = OVal.system.vars.GetVar(OVal.system.vars.GetVar(valueIndex) - 1);
                }
                else
                {
                    this.value = 0;
                }
            }
        }

        public IIFAdvanced(IEventMaker iem)
        {
            this.iem = iem;
        }


        //得到数列的最大值或最小值
        int GetValue(int valueT, List<VarData> datas)
        {
            // Largest value for valueT 0, smallest otherwise; an empty list gives 0.
            if (datas.Count == 0)
            {
                return 0;
            }

            //默认最大值为第一个
            int maxValue = datas[0].value;

            foreach (VarData data in datas)
            {
                //最大值
                if (valueT == 0)
                {
                    if (data.value > maxValue)
                    {
                        maxValue = data.value;
                    }
                }
                //最小值
                else
                {
                    if (data.value < maxValue)
                    {
                        maxValue = data.value;
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Finds the block's boundaries like IIF, evaluates each condition, combines them by iType
        /// and then branches like IIF.
        /// </summary>
        public override bool Init()
        {
            List<int> jumList = new List<int>();
            int endJump = 0;
            // Code 211 entries at the same indent start later parts; the first Code 201 ends the
            // block.
            for (int i = iem.main.Pos; i < iem.main.Story.Length; i++)
            {
                if (iem.main.Story[i].Code == 211 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent)
                {
                    jumList.Add(i + 1);
                    continue;
                }
                if (iem.main.Story[i].Code == 201 && iem.main.Story[i].Indent == iem.main.Story[iem.main.Pos].Indent)
                {
                    endJump = i + 1;
                    break;
                }
            }
            this.DataToVar();
            //处理数据
            if (this.items.Length >= 0)
            {
                //初始化判定结果bool来存储所有判定结果
                int itemLen = items.Length;
                // One result per condition in argument order; each ChoiceIf call overwrites the
                // shared parse fields.
                results = new bool[itemLen];
                for (int i = 0; i < itemLen; i++)
                {
                    results[i] = this.ChoiceIf(items[i]);
                }
            }
            else
            {
                return false;
            }

            // With results {true, false}, OR gives true and AND gives false; with no conditions OR
            // gives false and AND gives true.
            if (iType == 0)
            {
                //or
                cmpRetO = false;
                foreach (bool result in results)
                {
                    if (result == true)
                        cmpRetO = true;
                }
            }
            else if (iType == 1)
            {
                //and
                cmpRetO = true;
                foreach (bool result in results)
                {
                    if (result == false)
                        cmpRetO = false;
                }
            }


            // True falls into the block, false with a second part jumps to jumList[0], otherwise
            // execution skips the block.
            if (cmpRetO)
            {
                iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
            }
            else if (haveElseO)
            {
                iem.main.IndentStack.Add(new IMain.IFInfo(endJump));
                iem.main.JumpToIndex(jumList[0]);
            }
            else
            {
                iem.main.JumpToIndex(endJump);
            }
            return false;
        }

        /// <summary>
        /// 处理数据用于判定
        /// </summary>
        private void DataToVar()
        {
            // Argv[3] gives the condition count, so Argv must hold at least 4 + count entries.
            this.iType = Convert.ToInt32(iem.eventd.Argv[0]);
            if (iem.eventd.Argv[1].Equals("1"))
            {
                haveElseO = true;
            }
            else
            {
                haveElseO = false;
            }
            this.iffLen = Convert.ToInt32(iem.eventd.Argv[3]);
            this.items = new string[iffLen];
            for (int i = 0; i < iffLen; i++)
            {
                items[i] = iem.eventd.Argv[4 + i];
            }
        }

        /// <summary>
        /// Evaluates one '&amp;'-separated condition; an empty one counts as true.
        /// </summary>
        public bool ChoiceIf(string ifArray)
        {
            if (ifArray == null || ifArray.Length <= 0)
            {
                return true;
            }
            this.DataToVarI(ifArray);
            cmpRet = false;
            int num = -1;
            int num2 = -1;
            if (this.type <= 1)
            {
                num = ((this.type == 0) ? OVal.system.vars.GetVar(this.id) : OVal.system.varsEx.GetExVar(this.id));
                // Operand kinds: 0 literal, 1 variable, 2 extended variable, 3 list maximum, 4
                // list minimum; anything else leaves num2 at -1.
                if (this.otherVar == 0)
                {
                    num2 = Convert.ToInt32(idOrValue);
                }
                else if (this.otherVar == 1)
                {
                    num2 = OVal.system.vars.GetVar(Convert.ToInt32(idOrValue));
                }
                else if (this.otherVar == 2)
                {
                    num2 = OVal.system.varsEx.GetExVar(Convert.ToInt32(idOrValue));
                }
                else if (this.otherVar == 3)
                {
                    // List operands hold "kind|n" items separated by commas, for example
                    // "v|1,v|2".
                    string[] tmpArray3 = idOrValue.Split(',');
                    List<VarData> datas = new List<VarData>();
                    foreach (string tmp33 in tmpArray3)
                    {
                        datas.Add(new VarData(tmp33));
                    }
                    num2 = GetValue(0, datas);
                }
                else if (this.otherVar == 4)
                {
                    string[] tmpArray3 = idOrValue.Split(',');
                    List<VarData> datas = new List<VarData>();
                    foreach (string tmp33 in tmpArray3)
                    {
                        datas.Add(new VarData(tmp33));
                    }
                    num2 = GetValue(1, datas);
                }
                switch (this.op)
                {
                    case 0:
                        this.cmpRet = (num == num2);
                        break;
                    case 1:
                        this.cmpRet = (num >= num2);
                        break;
                    case 2:
                        this.cmpRet = (num <= num2);
                        break;
                    case 3:
                        this.cmpRet = (num > num2);
                        break;
                    case 4:
                        this.cmpRet = (num < num2);
                        break;
                    case 5:
                        this.cmpRet = (num != num2);
                        break;
                    default:
                        this.cmpRet = false;
                        break;
                }
            }
            else
            {
                if (this.type == 2)
                {
                    if (this.IsRect)
                    {
                        // Rectangle tests need a touch strictly inside, plus a move when endType
                        // is 0 or a click otherwise.
                        this.cmpRet = (OInput.TouchX > this.rect.xMin && OInput.TouchX < this.rect.xMax && OInput.TouchY > this.rect.yMin && OInput.TouchY < this.rect.yMax && ((this.endType == 0) ? OInput.OnTouchMove : OInput.OnTouchClick()));
                        return this.cmpRet;
                    }
                    // Picture tests use the parent layer's position with the picture's size, and
                    // run only when a texture is loaded.
                    if (OVal.canvas.GamePicture[this.picId].rImg.texture != null)
                    {
                        Rect rect = new Rect(OVal.canvas.GamePicParent[this.picId].X, OVal.canvas.GamePicParent[this.picId].Y, OVal.canvas.GamePicture[this.picId].Width, OVal.canvas.GamePicture[this.picId].Height);
                        this.cmpRet = (OInput.TouchX > rect.xMin && OInput.TouchX < rect.xMax && OInput.TouchY > rect.yMin && OInput.TouchY < rect.yMax && ((this.endType == 0) ? OInput.OnTouchMove : OInput.OnTouchClick()));
                        return this.cmpRet;
                    }
                }
                else if (this.type == 3)
                {
                    // Flower comparison as in IIF; an unknown otherVar falls back to the literal.
                    if (OVal.isDianTangGame)
                    {
                        if (!OVal.isNormalGame)
                        {
                            num = OVal.startOwnFlowerNum;
                        }
                        else
                        {
                            num = OVal.uflowerNum;
                        }
                        if (this.otherVar == 0)
                        {
                            num2 = Convert.ToInt32(idOrValue);
                        }
                        else if (this.otherVar == 1)
                        {
                            num2 = OVal.system.vars.GetVar(Convert.ToInt32(idOrValue));
                        }
                        else if (this.otherVar == 2)
                        {
                            num2 = OVal.system.varsEx.GetExVar(Convert.ToInt32(idOrValue));
                        }
                        else
                        {
                            num2 = Convert.ToInt32(idOrValue);
                        }
                        switch (this.op)
                        {
                            case 0:
                                this.cmpRet = (num == num2);
                                break;
                            case 1:
                                this.cmpRet = (num >= num2);
                                break;
                            case 2:
                                this.cmpRet = (num <= num2);
                                break;
                            case 3:
                                this.cmpRet = (num > num2);
                                break;
                            case 4:
                                this.cmpRet = (num < num2);
                                break;
                            case 5:
                                this.cmpRet = (num != num2);
                                break;
                            default:
                                this.cmpRet = false;
                                break;
                        }
                        return this.cmpRet;
                    }
                    try
                    {
                        num = OVal.MaxFlower;
                    }
                    catch (Exception)
                    {
                    }
                    if (this.otherVar == 0)
                    {
                        num2 = Convert.ToInt32(idOrValue);
                    }
                    else if (this.otherVar == 1)
                    {
                        num2 = OVal.system.vars.GetVar(Convert.ToInt32(idOrValue));
                    }
                    else if (this.otherVar == 2)
                    {
                        num2 = OVal.system.varsEx.GetExVar(Convert.ToInt32(idOrValue));
                    }
                    else
                    {
                        num2 = Convert.ToInt32(idOrValue);
                    }
                    switch (this.op)
                    {
                        case 0:
                            this.cmpRet = (num == num2);
                            break;
                        case 1:
                            this.cmpRet = (num >= num2);
                            break;
                        case 2:
                            this.cmpRet = (num <= num2);
                            break;
                        case 3:
                            this.cmpRet = (num > num2);
                            break;
                        case 4:
                            this.cmpRet = (num < num2);
                            break;
                        case 5:
                            this.cmpRet = (num != num2);
                            break;
                        default:
                            this.cmpRet = false;
                            break;
                    }
                }
                else if (this.type == 4)
                {
                    // The constant check compares the operand text with "4".
                    this.cmpRet = (this.idOrValue.Equals("4"));
                }
                else if (this.type == 5)
                {
                    // Type 5 is always false here, and type 6 has no branch, so it also returns
                    // false.
                    cmpRet = false;
                }
                //在线状态
                else if (this.type == 7)
                {
                    cmpRet = false;
                    // Type 7 passes only when GameExtension reports index 1.
                    int temp = GameExtension.Instance.GetIndex();
                    if (temp == 1)
                    {
                        cmpRet = true;
                    }
                }
            }
            return this.cmpRet;
        }

        private void DataToVarI(string ifArrayIn)
        {
            // Fields are split on '&', and the fifth field is read before any prefix test, so a
            // condition with fewer than five fields throws.
            string[] ifArray = ifArrayIn.Split('&');
            this.type = 0;
            string tmp = ifArray[4];
            if (ifArray[0].IndexOf("EX") > -1)
            {
                this.type = 1;
                this.id = Convert.ToInt32(ifArray[0].Split('|')[1]);
                this.op = Convert.ToInt32(ifArray[1]);
                this.otherVar = Convert.ToInt32(ifArray[2]);
                this.idOrValue = ifArray[3];
                // The else flag is true when that field is "0".
                this.haveElse = tmp.Equals("0");
                return;
            }
            if (ifArray[0].IndexOf("MO") > -1)
            {
                this.type = 2;
                // "0" selects a rectangle held in one comma-separated field and scaled by
                // OVal.zoomScene; other values make the field a picture index.
                this.IsRect = ifArray[1].Equals("0");
                if (this.IsRect)
                {
                    string[] tmp1 = ifArray[2].Split(',');
                    int x = (int)(Convert.ToInt32(tmp1[0]) * OVal.zoomScene);
                    int y = (int)(Convert.ToInt32(tmp1[1]) * OVal.zoomScene);
                    int width = (int)(Convert.ToInt32(tmp1[2]) * OVal.zoomScene);
                    int height = (int)(Convert.ToInt32(tmp1[3]) * OVal.zoomScene);
                    this.rect = new Rect(x, y, width, height);
                }
                else
                {
                    this.picId = Convert.ToInt32(ifArray[2]);
                }
                this.endType = Convert.ToInt32(ifArray[3]);
                this.haveElse = tmp.Equals("0");
                return;
            }
            if (ifArray[0].IndexOf("FL") > -1)
            {
                this.type = 3;
                this.op = Convert.ToInt32(ifArray[1]);
                this.otherVar = Convert.ToInt32(ifArray[2]);
                this.idOrValue = ifArray[3];
                this.haveElse = tmp.Equals("0");
                return;
            }
            if (ifArray[0].IndexOf("PT") > -1)
            {
                this.type = 4;
                this.idOrValue = ifArray[3];
                this.haveElse = tmp.Equals("0");
                return;
            }
            // Plain layout with a numeric variable id.
            this.id = Convert.ToInt32(ifArray[0]);
            this.op = Convert.ToInt32(ifArray[1]);
            this.otherVar = Convert.ToInt32(ifArray[2]);
            this.idOrValue = ifArray[3];
            this.haveElse = tmp.Equals("0");
            try
            {
                // An optional seventh field can override the type: "TA|n" sets type 6 and op n,
                // "AS" sets type 7. Parse errors there are ignored.
                if (ifArray.Length >= 7)
                {
                    if (ifArray[6].IndexOf("TA") > -1)
                    {
                        this.type = 6;
                        string[] tmpS = ifArray[6].Split('|');
                        if (tmpS.Length >= 2)
                        {
                            this.op = Convert.ToInt32(tmpS[1]);
                        }
                    }
                    else if (ifArray[6].IndexOf("AS") > -1)
                    {
                        this.type = 7;
                    }
                }

            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// 扩展文字串赋值
    /// </summary>
    public class IStringEX : IEventBase
    {
        private IEventMaker iem;

        public IStringEX(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Argv[0] is 1-based, and the variable it names holds a 1-based string slot. For "5",
            // variable 4 is read; if it holds 3, slot 2 receives the text.
            int index = OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[0]) - 1) - 1;
            string end = CMessage.MadeStringForBlock(iem.eventd.Argv[1], 0, iem.eventd.Code);
            OVal.print(">>> IEM : 字符串索引 index = " + index + ", end = " + end);
            OVal.system.strGame.SetString(index, end);
            return false;
        }
    }
    /// <summary>
    /// 自动存读档
    /// </summary>
    public class IAutoSaveLoad : IEventBase
    {
        IEventMaker iem;
        /// <summary>
        /// 0 saves; any other value loads.
        /// </summary>
        public int type;
        /// <summary>
        /// 0-based slot converted from the 1-based Argv[1].
        /// </summary>
        public int saveNum;
        public bool deleteS;

        public IAutoSaveLoad(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Saves or loads the slot and, unless cloud sync is off, records the current free-limit
        /// state for that slot.
        /// </summary>
        public override bool Init()
        {
            this.DataToVar();
            if (type == 0)
            {
				DSaveFile.SaveData(saveNum);

            }
            else
            {
                DSaveFile.LoadData(saveNum, false);
                // After a load a running game scene is rebuilt.
                if (OVal.scene is SGame)
                    OVal.scene = new SGame();
            }

            //云存档
            if (!OVal.CloseCloud)
            {
				
                // Marks the slot "1" while the cloud free-limit period is active, "0" otherwise.
                if (OperationCloud.GetInstance().isTimeLimitFree)
                    OperationCloud.GetInstance().LocalFreeLimitArray[saveNum] = "1";
                else
                    OperationCloud.GetInstance().LocalFreeLimitArray[saveNum] = "0";
            }
            return false;
        }

        public void DataToVar()
        {
            type = Convert.ToInt32(iem.eventd.Argv[0]);
            saveNum = Convert.ToInt32(iem.eventd.Argv[1]) - 1;
			if(iem.eventd.Argv.Length>=3)
			{
				deleteS=iem.eventd.Argv[2].Equals("1")?true:false;
			}
        }
    }
    /// <summary>
    /// 切换生命模式
    /// </summary>
    public class LifeLineMode : IEventBase
    {
        private IEventMaker iem;

        public LifeLineMode(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Init only calls an empty DataToVar, so the command has no effect.
        /// </summary>
        public override bool Init()
        {
            DataToVar();
            return false;
        }

        public void DataToVar()
        {
        }
    }
    /// <summary>
    /// 调用子剧情
    /// </summary>
    public class ICallSubStory : IEventBase
    {
        private IEventMaker iem;

        public ICallSubStory(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Creates a new interpreter for the sub-story and starts it at the story id in
            // Argv[0]; any earlier SubStory reference is replaced.
            iem.main.SubStory = new IMain();
            iem.main.SubStory.JumpStory(Convert.ToInt32(iem.eventd.Argv[0]));
            return true;
        }
    }
    /// <summary>
    /// 设置通关剧情锁
    /// </summary>
    public class IStoryLock : IEventBase
    {
        private IEventMaker iem;
        int itemid;

        public IStoryLock(IEventMaker im)
        {
            this.iem = im;
        }


        /// <summary>
        /// Publishes the item id in OVal.lockItemid, disposes a custom UI or mall scene and makes
        /// the lock scene current.
        /// </summary>
        public override bool Init()
        {
            itemid = Convert.ToInt32(iem.eventd.Argv[0]);
            OVal.lockItemid = itemid;

            if (OVal.scene is SCUI)
            {
                OVal.scene.dispose();
            }
            if (OVal.scene is SMall)
            {
                OVal.scene.dispose();
            }
            OVal.scene = new SLockStory();
            return true;
        }

        public override bool Finish()
        {
            // The back button releases the lock and ends the story: image layer reset, statistics
            // request 4003, message box hidden, interpreter ended, ad tip.
            if (SLockStory.xclick)//按返回键
            {
                OVal.IsLockStory = false;
                SLockStory tmp = OVal.scene as SLockStory;
                    tmp.dispose();
                UCanvas.ImgLayer.transform.localPosition = Vector3.zero;
                SGame.PostURL(4003);//发送统计请求 回到标题

                OVal.scene.dispose();
                UMessageBox.messageBox.SetActive(false);
                this.iem.main.EndInterpreter();
                OMain.GetInstance().UnityToiOSADTip();
                return true;
            }
            else//购买道具成功
            {
                // Otherwise the lock releases only when the item's count in the mall use list is
                // positive, and then a game scene replaces the lock scene.
                if (SMall.useItemList.Count > 0 && SMall.useItemList.ContainsKey(itemid))
                {
                    if (SMall.useItemList[itemid] > 0)
                    {
                        OVal.IsLockStory = false;
                        SLockStory tmp = OVal.scene as SLockStory;
                        tmp.dispose();
                        OVal.scene = new SGame();
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }
    }
    /// <summary>
    /// 画面特殊效果
    /// </summary>
    public class IWeather : IEventBase
    {
        private IEventMaker iem;

        public IWeather(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            int Type = Convert.ToInt32(iem.eventd.Argv[0]);
            // The effect number in Argv[0] is passed to the canvas unchanged.
            OVal.canvas.StartWeather(Type);
            return false;
        }
    }
    /// <summary>
    /// 画面震动
    /// </summary>
    public class IShake : IEventBase
    {
        private IEventMaker iem;

        public IShake(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Skipped entirely during a long touch.
            if (!OInput.OnTouchLong)
            {
                int shakeX = Convert.ToInt32(iem.eventd.Argv[0]);
                int shakeY = Convert.ToInt32(iem.eventd.Argv[1]);
                // The count is Argv[3] halved; a count of 1 or an argument of 1 becomes 2. 30
                // gives 15, 2 or 3 give 2, 1 gives 2, and 0 stays 0. Argv[2] of "1" passes -1
                // instead of the count.
                int count = Convert.ToInt32(iem.eventd.Argv[3]) / 2;
                if (Convert.ToInt32(iem.eventd.Argv[3]) == 1 || count == 1)
                {
                    count = 2;
                }
                OVal.canvas.StartShake(shakeX, shakeY, iem.eventd.Argv[2].Equals("1") ? -1 : count);
            }
            return false;
        }
    }
    /// <summary>
    /// 进行画面颜色设定
    /// </summary>
    public class IFlash : IEventBase
    {
        private IEventMaker iem;

        public IFlash(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Skipped during a long touch; the duration is halved, so 20 becomes 10, and the
            // colour text in Argv[0] goes to OColor.
            if (!OInput.OnTouchLong)
            {
                int time = Convert.ToInt32(iem.eventd.Argv[1]);
                int fv = time / 2;

                OVal.canvas.StartFlash(new OColor(iem.eventd.Argv[0]), fv);
            }
            return false;
        }
    }
    /// <summary>
    /// 增加BGM
    /// </summary>
    public class IBGMAdd : IEventBase
    {
        private IEventMaker iem;

        public IBGMAdd(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // The BGM is recorded and the data saved at once.
            OVal.system.other.AddBGM(Convert.ToInt32(iem.eventd.Argv[0]));
            OVal.system.other.SaveData();
            return false;
        }
    }
    /// <summary>
    /// 增加CG
    /// </summary>
    public class ICGAdd : IEventBase
    {
        private IEventMaker iem;

        public ICGAdd(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // The CG is recorded and the data saved at once.
            OVal.system.other.AddCG(Convert.ToInt32(iem.eventd.Argv[0]));
            OVal.system.other.SaveData();
            return false;
        }
    }
    /// <summary>
    /// 显示图片
    /// </summary>
    public class IShowPic : IEventBase
    {
        private IEventMaker iem;

        public IShowPic(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Argv[0] selects the picture layer; its old image is disposed before the new one
            // loads.
            int picNum = Convert.ToInt32(iem.eventd.Argv[0]);
            ULayerImage pic = OVal.canvas.GamePicParent[picNum];
            URawImage uriPic = pic.rImg;
            uriPic.Dispose();
			bool ifvar=false;
			// Argv[11] of "1" takes the file name from the string slot in Argv[12] under
			// "Graphics/Other/"; otherwise Argv[1] is used under "Graphics/".
			if(iem.eventd.Argv.Length>11)
			{
				ifvar=iem.eventd.Argv[11].Equals("1");
			}
			else
			{
				ifvar=false;
			}
			string path=string.Empty;
			if(ifvar)
			{
				string endpath=CMessage.MadeStringForBlock(OVal.system.strGame.GetString(Convert.ToInt32(iem.eventd.Argv[12])),0,iem.eventd.Code);
				path="Graphics/Other/"+endpath;
			}
			else
			{
				path="Graphics/" + iem.eventd.Argv[1];
			}
			// Loading prefixes "Game/" while the stored path omits it.
			pic.SetRImgPic(OBitmap.LoadBitmap("Game/" + path));
            uriPic.path = path;
            pic.Factor = OVal.texRatio;
            #region 坐标
            //是否绑定变量
            if (iem.eventd.Argv[2].Equals("1"))
            {
                pic.SetRImgLocation(OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[3])), OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[4])));
            }
            else
            {
                pic.SetRImgLocation(Convert.ToInt32(iem.eventd.Argv[3]), Convert.ToInt32(iem.eventd.Argv[4]));
            }
            #endregion
            pic.StopAnimation();
            #region 缩放
            // Zoom arguments are percentages: 150 gives 1.5.
            pic.ZoomX = Convert.ToSingle(iem.eventd.Argv[5]) / 100;
            pic.ZoomY = Convert.ToSingle(iem.eventd.Argv[6]) / 100;
            #endregion
            // When the loaded texture's name equals OVal.faultTolerantTexture the picture is kept
            // fully transparent.
            if (!uriPic.rImg.texture.name.Equals(OVal.faultTolerantTexture))
            {
                pic.Opacity = Convert.ToInt32(iem.eventd.Argv[7]);
            }
            else
            {
                pic.Opacity = 0;
            }
            pic.Mirror = iem.eventd.Argv[8].Equals("1");
            uriPic.Visible = true;
            pic.Visible = true;
            return false;
        }
    }
    /// <summary>
    /// 进行图片释放
    /// </summary>
    public class IDisposePic : IEventBase
    {
        private IEventMaker iem;

        public IDisposePic(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Hides both layers, clears the stored path and disposes the image.
            int picIndex = Convert.ToInt32(iem.eventd.Argv[0]);
            URawImage uriPic = OVal.canvas.GamePicture[picIndex];
            ULayerImage pic = OVal.canvas.GamePicParent[picIndex];
            uriPic.Visible = false;
            pic.Visible = false;
            uriPic.path = string.Empty;
            uriPic.Dispose();
            return false;
        }
    }
    /// <summary>
    /// 对图片进行演出
    /// </summary>
    public class IMovePic : IEventBase
    {
        private IEventMaker iem;

        public IMovePic(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            ULayerImage pic = OVal.canvas.GamePicParent[Convert.ToInt32(iem.eventd.Argv[0])];
            int toX, toY;
            float toZoomX, toZoomY;
            // Argv[9] is halved into frames; 1 or less becomes a single frame applied instantly.
            // 20 gives 10 animated frames, 3 gives an instant set.
            int fream = Convert.ToInt32(iem.eventd.Argv[9]) / 2;
            bool IsNoMove = false;
            if (fream <= 1)
            {
                fream = 1;
                IsNoMove = true;
            }

            // Argv[2] of "1" reads the target position from variables.
            if (iem.eventd.Argv[2].Equals("1"))
            {
                toX = OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[3]));
                toY = OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[4]));
            }
            else
            {
                toX = Convert.ToInt32(iem.eventd.Argv[3]);
                toY = Convert.ToInt32(iem.eventd.Argv[4]);
            }
            #region 缩放
            toZoomX = Convert.ToSingle(iem.eventd.Argv[5]) / 100f;
            toZoomY = Convert.ToSingle(iem.eventd.Argv[6]) / 100f;
            #endregion
            if (fream > 0)
            {
                // A long touch shortens the animation to one frame but still animates.
                if (OInput.OnTouchLong)
                {
                    fream = 1;
                }
                OVal.bMovePic = true;
                OVal.iMovePicFrame = fream;

                pic.Mirror = iem.eventd.Argv[8].Equals("1");
                if (iem.eventd.Argv[8].Equals("1"))
                {
                    if (pic.ZoomX != toZoomX || pic.ZoomY != toZoomY)
                    {

                        pic.Mirror = iem.eventd.Argv[8].Equals("1");
                    }
                }
                // Animated moves register the picture once in the update list; instant moves set
                // opacity, position and zoom directly.
                if (!IsNoMove)
                {
                    pic.FadeAnimation(Convert.ToInt32(iem.eventd.Argv[7]), fream);
                    pic.MoveAnimation(toX, toY, fream);
                    pic.ZoomAnimation(toZoomX, toZoomY, fream);
                    //调整透明
                    if (!OVal.UpdatePicList.Contains(pic))
                    {
                        OVal.UpdatePicList.Add(pic);
                    }
                }
                else
                {
                    pic.Opacity = Convert.ToInt32(iem.eventd.Argv[7]);
                    pic.X = toX;
                    pic.Y = toY;
                    pic.ZoomX = toZoomX;
                    pic.ZoomY = toZoomY;
                }

            }
            else
            {
                pic.Mirror = iem.eventd.Argv[8].Equals("1");
                if (!pic.rImg.rImg.texture.name.Equals(OVal.faultTolerantTexture))
                {
                    pic.Opacity = Convert.ToInt32(iem.eventd.Argv[7]);
                }
                else
                {
                    pic.Opacity = 0;
                }
                pic.SetRImgLocation(toX, toY);
                pic.ZoomX = toZoomX;
                pic.ZoomY = toZoomY;
            }
            return false;
        }
    }
    /// <summary>
    /// 对图片进行旋转
    /// </summary>
    public class IRotatePic : IEventBase
    {
        private IEventMaker iem;

        public IRotatePic(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            ULayerImage pic = OVal.canvas.GamePicParent[Convert.ToInt32(iem.eventd.Argv[0])];
            URawImage uriPic = pic.rImg;

            // Argv[1] of "1" reads the frame count from a variable; either way it is halved.
            int RotateFrame = 0;
            #region 旋转帧数
            if (iem.eventd.Argv[1].Equals("1"))
            {
                RotateFrame = OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[2])) / 2;
            }
            else
            {
                RotateFrame = Convert.ToInt32(iem.eventd.Argv[2]) / 2;
            }
            #endregion

            #region 角度
            // The angle's sign is flipped before use, so 90 becomes -90.
            int toAngle;
            if (iem.eventd.Argv[3].Equals("1"))
            {
                toAngle = -OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[4]));
            }
            else
            {
                toAngle = -Convert.ToInt32(iem.eventd.Argv[4]);
            }
            #endregion

            int loopType = 0;
            int roundX = 0;
            int roundY = 0;
            // Argv[6] "0" maps to 2, "1" to 1, and "10" to 3 with a centre "x,y" from Argv[7];
            // other values map to 0.
            if (iem.eventd.Argv[6].Equals("0"))
            {
                loopType = 2;
            }
            else if (iem.eventd.Argv[6].Equals("1"))
            {
                loopType = 1;
            }
            else if (iem.eventd.Argv[6].Equals("10"))
            {
                loopType = 3;
                string[] n = iem.eventd.Argv[7].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (n.Length == 2)
                {
                    roundX = Convert.ToInt32(n[0]);
                    roundY = Convert.ToInt32(n[1]);
                }
            }

            // Rotation runs only for more than one frame: an argument of 3 halves to 1 and nothing
            // happens.
            if (RotateFrame > 1)
            {
                if (OInput.OnTouchLong)
                {
                    RotateFrame = 1;
                }

                if (loopType != 3)
                {
                    pic.RotateAnimation(toAngle, RotateFrame, loopType, 0, 0);
                }
                else
                {
                    pic.RotateAnimation(toAngle, RotateFrame, loopType, roundX, roundY);
                }
                if (!OVal.UpdatePicList.Contains(pic))
                {
                    OVal.UpdatePicList.Add(pic);
                }
            }
            return false;
        }
    }
    /// <summary>
    /// 播放BGM
    /// </summary>
    public class IStartBGM : IEventBase
    {
        private IEventMaker iem;

        public IStartBGM(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Argv[1] is passed as the play count, and the path is remembered in the system data.
            String path = iem.eventd.Argv[0];
            int times = Convert.ToInt32(iem.eventd.Argv[1]);
            OAudio.StartBGM(path, times);
            OVal.system.BgmP = iem.eventd.Argv[0];
            return false;
        }
    }

    /// <summary>
    /// 启动视频
    /// </summary>
    public class IStartVideo : IEventBase
    {
        private IEventMaker iem;

        #region 视频效果参数
        /// <summary>
        /// Argument fields copied by DataToVar; coordinates, size and start time may be variable
        /// indexes until Init resolves them.
        /// </summary>
        private string strVideo;
        private int isNumToCoordinate;
        private int _x;
        private int _y;
        private int isNumToWh;
        private int _width;
        private int _height;
        private int isVariableToStartTime;
        private int startTime;
        private int endTime;
        /// <summary>
        /// 0 穿透播放
        /// 1 视频内播放
        /// </summary>
        private int isInVideo;
        /// <summary>
        /// 0 异步执行
        /// 1 同步执行
        /// </summary>
        private int isWaitToEnd;
        /// <summary>
        /// 0 不循环
        /// 1 循环
        /// </summary>
        private int isLoop;
        /// <summary>
        /// 0 关闭并退出
        /// 1 暂停播放
        /// 2 关闭并继续播放随后指令
        /// 3 结束异步推进
        /// </summary>
        private int isClickHandle;
        /// <summary>
        /// Extra text read only when the click mode is 3.
        /// </summary>
        private string talkList;
        #endregion

        public IStartVideo(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Resolves variable-bound values, registers the video settings, then starts playback.
        /// </summary>
        public override bool Init()
        {
            this.DataToVar();

            #region 设定视频参数
            // Each "1" flag replaces its stored index with that variable's value.
            _x = (isNumToCoordinate == 1) ? OVal.system.vars.GetVar(_x) : _x;
            _y = (isNumToCoordinate == 1) ? OVal.system.vars.GetVar(_y) : _y;
            _width = (isNumToWh == 1) ? OVal.system.vars.GetVar(_width) : _width;
            _height = (isNumToWh == 1) ? OVal.system.vars.GetVar(_height) : _height;
            startTime = (isVariableToStartTime == 1) ? OVal.system.vars.GetVar(startTime) : startTime;

            #region 修正视频尺寸
            // A non-positive width or height sets both to 1.
            if (_width <=0 || _height <=0)
            {
                _width = _height = 1;
            }
            #endregion

            #region 注册视频对话框
            OVideo.SetVideo(
                    
                    _x,
                    _y,
                    _width,
                    _height,
                    0,
                    strVideo,
                    false,
                    startTime,
                    endTime,
                    isLoop == 1,
                    talkList,
                    isWaitToEnd == 1,
                    isInVideo == 1,
                    isClickHandle
                );
            #endregion
            #endregion

            #region 播放视频
            OVideo.StartVideo(
                strVideo,
                _x,
                _y,
                _width,
                _height,
            startTime
            );
            #endregion

            return false;
        }

        /// <summary>
        /// Blocks only in synchronous mode until the video reports finished.
        /// </summary>
        public override bool IsFinish()
        {
            if (isWaitToEnd == 1 && !OVideo.IsFinish())
            {
                return false;
            }
            return true;
        }

        private void DataToVar()
        {
            strVideo = iem.eventd.Argv[0];
            isNumToCoordinate = Convert.ToInt32(iem.eventd.Argv[1]);
            _x = Convert.ToInt32(iem.eventd.Argv[2]);
            _y = Convert.ToInt32(iem.eventd.Argv[3]);
            isNumToWh = Convert.ToInt32(iem.eventd.Argv[4]);
            _width = Convert.ToInt32(iem.eventd.Argv[5]);
            _height = Convert.ToInt32(iem.eventd.Argv[6]);
            isVariableToStartTime = Convert.ToInt32(iem.eventd.Argv[7]);
            //视频开始包时（单位采用毫秒） 
            startTime = Convert.ToInt32(iem.eventd.Argv[8]);
            //视频结束包时（单位采用毫秒） 
            endTime = Convert.ToInt32(iem.eventd.Argv[9]);
            isInVideo = Convert.ToInt32(iem.eventd.Argv[10]);
            //是否异步进行（需要给视屏添加事件）
            isWaitToEnd = Convert.ToInt32(iem.eventd.Argv[11]);
            // Loop and click mode are read only in synchronous mode; otherwise they keep their
            // previous values, 0 on a fresh instance.
            if (isWaitToEnd == 1)
            {
                isLoop = Convert.ToInt32(iem.eventd.Argv[12]);
                isClickHandle = Convert.ToInt32(iem.eventd.Argv[13]);
            }
            if (isClickHandle == 3)    //key事件
            {
                talkList = iem.eventd.Argv[14];
            }
        }
    }
    /// <summary>
    /// 对视屏进行操作
    /// </summary>
    public class IOperateVideo: IEventBase
    {
        private IEventMaker iem;

        private int type;

        int isNumToCoordinate;
        int isNumToWh;
        int targetX;
        int targetY;
        int targetWidth;
        int targetHeight;
        int frame;

        public IOperateVideo(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Argv[0] selects the action: 0 close, 1 pause or play, 2 visibility, 3 move, 4 restart, 5
        /// read position.
        /// </summary>
        public override bool Init()
        {
            this.DataToVar();
            int result = -1;
            int position = -1;

            switch (type)
            {
                
                case 0:
                    OVideo.CloseVideo();
                    break;

                case 1:
                    int isPlayOrPause = Convert.ToInt32(iem.eventd.Argv[1]);
                    OVideo.PauseOrPlayVideo(isPlayOrPause);
                    break;

                case 2:
                    int v_Visibility = Convert.ToInt32(iem.eventd.Argv[1]);
                    OVideo.SetVisible(v_Visibility == 1);
                    break;

                case 3:
                    // Move argument "coord,x,y,wh,w,h,frames"; either flag set to 1 turns the
                    // paired values into variable indexes.
                    string[] temp_moveParam = iem.eventd.Argv[1].Split(',');
                    isNumToCoordinate = Convert.ToInt32(temp_moveParam[0]);
                    targetX = Convert.ToInt32(temp_moveParam[1]);
                    targetY = Convert.ToInt32(temp_moveParam[2]);
                    isNumToWh = Convert.ToInt32(temp_moveParam[3]);
                    targetWidth = Convert.ToInt32(temp_moveParam[4]);
                    targetHeight = Convert.ToInt32(temp_moveParam[5]);
                    // The frame count is halved and raised to at least 1.
                    frame = Convert.ToInt32(temp_moveParam[6]) / 2;// 2倍的游戏跳动的时间(e.g: 60 / 30)
                    
                    //目标矩形的数值是否为绑定变量
                    if ( isNumToCoordinate == 1)
                    {
                        targetX = OVal.system.vars.GetVar(targetX);
                        targetY = OVal.system.vars.GetVar(targetY);
                    }
                    if ( isNumToWh == 1)
                    {
                        targetWidth = OVal.system.vars.GetVar(targetWidth);
                        targetHeight = OVal.system.vars.GetVar(targetHeight);
                    }
                    //防止指令执行速度过慢导致游戏卡死现象
                    if (frame <= 0)
                    {
                        frame = 1;
                    }
                    OVideo.SetMove(
                        targetX,
                        targetY,
                        targetWidth,
                        targetHeight,
                        frame,
                        true);
                    break;

                case 4:
                    int restartTime = Convert.ToInt32(iem.eventd.Argv[1]);
                    // Restarts the current video at the given time, with negatives clamped to 0,
                    // and keeps its path and rectangle.
                    restartTime = restartTime < 0 ? 0 : restartTime;
                    OVideo.StartVideo(OVideo.GetPath(),
                                      OVideo.GetX(),
                                      OVideo.GetY(),
                                      OVideo.GetWidth(),
                                      OVideo.GetHeight(),
                                      restartTime);
                    break;
                
                case 5:
                    // Argument "allow,index": the position is clamped to at least -1, divided by
                    // 1000 when allow is 1 and not -1, then stored in that variable. 12345 becomes
                    // 12.
                    string[] temp_getTime_parma = iem.eventd.Argv[1].Split(',');
                    int allow = Convert.ToInt32(temp_getTime_parma[0]);
                    int setIndex = Convert.ToInt32(temp_getTime_parma[1]);
                    position = OVideo.GetVideoCurrentPosition();
                    position = position < -1 ? -1 : position;

                    position = (position != -1) ? (allow == 1 ? position / 1000 : position) : position;
                    #region 对指定索引的变量进行赋值
                    result = position;
                    try
                    {
                        OVal.system.vars.SetVar(setIndex, result);
                    }
                    catch (Exception e)
                    {
                        OVal.print(e.Message);
                    }
                    break;
                    #endregion
            }
            return false;
        }

        private void DataToVar()
        {
            this.type = Convert.ToInt32(iem.eventd.Argv[0]);
        }
    }
    /// <summary>
    /// 播放动态图片
    /// </summary>
    public class IShowDynamicPic : IEventBase
    {
        private IEventMaker iem;

        public IShowDynamicPic(IEventMaker im)
        {
            this.iem = im;
        }

        /// <summary>
        /// Builds a dynamic picture from Argv[1], loads its static image, applies position, zoom,
        /// mirror and opacity, and attaches the frames when the data loaded.
        /// </summary>
        public override bool Init()
        {
            string path = OVal.dynamicPicPath;

            // The last path segment is the key into OVal.OafsDic; a match loads from the "Oafs/"
            // folder, otherwise the full Argv[1] is appended to the base path.
            string[] tLastS = iem.eventd.Argv[1].Split('/');
            string tStri = tLastS[tLastS.Length - 1];
            string rrr = iem.eventd.Argv[1].Replace(tLastS[tLastS.Length - 1], tLastS[tLastS.Length - 1].ToLower());


            int picNum = Convert.ToInt32(iem.eventd.Argv[0]);
            //动态参数
            foreach (string tmp in OVal.OafsDic.Keys) {
                Debug.Log("********123" + tmp);
            }
            Debug.Log("********10" + tStri);
            if (OVal.OafsDic.ContainsKey(tStri))
            {
                path += "Oafs/" +OVal.OafsDic[tStri];

                Debug.Log("********7777" + path);
            }
            else
            {
                path += iem.eventd.Argv[1];
                Debug.Log("********8888" + path);
            }
            Debug.Log("********9999" + path);
            Dofadata doData = new Dofadata(path);
            // Argv[14] holds "a,b" integer pairs separated by '|'; pairs without exactly two parts
            // are skipped.
            string[] p = iem.eventd.Argv[14].Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Argv[15], when present and non-empty, sets the follow name.
            if (iem.eventd.Argv.Length >= 16)
            {
                if (!string.IsNullOrEmpty(iem.eventd.Argv[15]))
                    doData.followname = iem.eventd.Argv[15];
            }
            for (int i = 0; i < p.Length; i++)
            {
                string[] p2 = p[i].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (p2.Length == 2)
                    doData._anitype.Add(int.Parse(p2[0]), int.Parse(p2[1]));
            }

            ULayerImage pic = OVal.canvas.GamePicParent[picNum];
            URawImage uriPic = pic.rImg;
            uriPic.Dispose();

			bool ifvar=false;
			// The fallback image path comes from a string slot or from Argv[13], as in IShowPic.
			if(iem.eventd.Argv.Length>11)
			{
				ifvar=iem.eventd.Argv[11].Equals("1");
			}
			else
			{
				ifvar=false;
			}
			string path1=string.Empty;
			if(ifvar)
			{
				string endpath=CMessage.MadeStringForBlock(OVal.system.strGame.GetString(Convert.ToInt32(iem.eventd.Argv[12])),0,iem.eventd.Code);
				path1="Graphics/Other/"+endpath;
			}
			else
			{
				path1="Graphics/" + iem.eventd.Argv[13];
			}
            // The file is loaded only when the data supplies no background image.
            if (doData.Bg == null)
                pic.SetRImgPic(OBitmap.LoadBitmap("Game/" + path1));
            else
                pic.SetRImgPic(doData.Bg);

            uriPic.path = path1;
            pic.StopAnimation();
            if (!OVal.UpdatePicList.Contains(pic))
            {
                OVal.UpdatePicList.Add(pic);
            }
            #region 坐标
            //是否绑定变量
            if (iem.eventd.Argv[2].Equals("1"))
            {
                pic.SetRImgLocation(OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[3])), OVal.system.vars.GetVar(Convert.ToInt32(iem.eventd.Argv[4])));
            }
            else
            {
                pic.SetRImgLocation(Convert.ToInt32(iem.eventd.Argv[3]), Convert.ToInt32(iem.eventd.Argv[4]));
            }
            #endregion

            #region 缩放
            pic.ZoomX = Convert.ToSingle(iem.eventd.Argv[5]) / 100;
            pic.ZoomY = Convert.ToSingle(iem.eventd.Argv[6]) / 100;
            #endregion
            pic.Visible = true;
            uriPic.Visible = true;
            // Frames are attached only when the data reports no load error.
            if (!doData.IsErrorOfa)
            {
                uriPic.SetDynamicPic(doData.piclis, doData);
            }
            pic.Mirror = iem.eventd.Argv[8].Equals("1");
            if (!uriPic.rImg.texture.name.Equals(OVal.faultTolerantTexture))
            {
                pic.Opacity = Convert.ToInt32(iem.eventd.Argv[7]);
            }
            else
            {
                pic.Opacity = 0;
            }
            return false;
        }
    }
    /// <summary>
    /// 播放SE
    /// </summary>
    public class IStartSE : IEventBase
    {
        private IEventMaker iem;

        public IStartSE(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // An empty volume argument plays at 80.
            int volume = 0;
            string s = iem.eventd.Argv[1];
            if (s.Equals(string.Empty))
            {
                volume = 80;
            }
            else
            {
                volume = Convert.ToInt32(iem.eventd.Argv[1]);
            }
            OAudio.PlaySE(iem.eventd.Argv[0], volume);
            return false;
        }
    }
    /// <summary>
    /// 播放语音
    /// </summary>
    public class IStartVoice : IEventBase
    {
        private IEventMaker iem;

        public IStartVoice(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            OAudio.PlayVoice(iem.eventd.Argv[0], Convert.ToInt32(iem.eventd.Argv[1]));
            return false;
        }
    }
    /// <summary>
    /// 播放环境音
    /// </summary>
    public class IStartBGS : IEventBase
    {
        private IEventMaker iem;

        public IStartBGS(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // The BGS path is remembered after playback starts.
            OAudio.StartBGS(iem.eventd.Argv[0], Convert.ToInt32(iem.eventd.Argv[1]));
            OVal.system.BgsP = iem.eventd.Argv[0];
            return false;
        }
    }
    /// <summary>
    /// 声音淡入淡出
    /// </summary>
    public class IFadeBGM : IEventBase
    {
        private IEventMaker iem;

        public IFadeBGM(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // The remembered BGM is cleared before the fade begins, with the fade time from
            // Argv[0].
            OVal.system.BgmP = string.Empty;
            OAudio.BgmFade(Convert.ToInt32(iem.eventd.Argv[0]));
            return false;
        }
    }
    /// <summary>
    /// 浮标控制
    /// </summary>
    public class IFloatControl : IEventBase
    {
        private IEventMaker iem;

        public IFloatControl(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // 0 hides and 1 shows the float button, when it exists; other values do nothing.
            int Ifopen = Convert.ToInt32(iem.eventd.Argv[0]);
            if (Ifopen == 0)
            {
                if (OVal.canvas.sFloatButton != null)
                {
                    OVal.canvas.sFloatButton.isVisible = false;
                    OVal.canvas.sFloatButton.SetDisplay(false);
                }
            }
            else if (Ifopen == 1)
            {
                if (OVal.canvas.sFloatButton != null)
                {
                    OVal.canvas.sFloatButton.isVisible = true;
                    OVal.canvas.sFloatButton.SetDisplay(true);
                }
            }


            return false;
        }
    }
    /// <summary>
    /// 停止SE播放
    /// </summary>
    public class IStopSE : IEventBase
    {
        private IEventMaker iem;

        public IStopSE(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            OAudio.StopSE();
            return false;
        }
    }
    /// <summary>
    /// 停止语音播放
    /// </summary>
    public class IStopVoice : IEventBase
    {
        private IEventMaker iem;

        public IStopVoice(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            OAudio.StopVoice();
            return false;
        }
    }
    /// <summary>
    /// 声音淡出淡出
    /// </summary>
    public class IFadeBGS : IEventBase
    {
        private IEventMaker iem;

        public IFadeBGS(IEventMaker im)
        {
            this.iem = im;
        }

        public override bool Init()
        {
            // Fades the BGS, then clears its remembered path.
            OAudio.BgsFade(Convert.ToInt32(iem.eventd.Argv[0]));
            OVal.system.BgsP = string.Empty;
            return false;

        }
    }

	/// <summary>
	/// HP模式开始
	/// </summary>
	public class IHpLock : IEventBase
	{
		private IEventMaker iem;

		public IHpLock(IEventMaker im)
		{
			this.iem = im;
		}

		/// <summary>
		/// Disposes a custom UI scene, reuses a current HP-lock scene or creates one, and passes
		/// the id text and lock mode from Argv[0] and Argv[1].
		/// </summary>
		public override bool Init()
		{
			
            string hpid = iem.eventd.Argv[0].ToString();  //默认1开头
            int n = Convert.ToInt32(iem.eventd.Argv[1]);  //锁定方式
            
            if (OVal.scene is SCUI)
            {
                OVal.scene.dispose();
            }
            
            SHpLock shpLock = null;
            if (OVal.scene is SHpLock)
            {
                shpLock = OVal.scene as SHpLock;
            }
            else
            {
                shpLock = new SHpLock();
            }

            OVal.scene = shpLock;
            shpLock.SetHpLockId(hpid, n);
			return true;
		}
        
		/// <summary>
		/// Ends once the lock scene reports it is locked, switching to a game scene; any other
		/// scene keeps it waiting.
		/// </summary>
		public override bool Finish()
		{
            SHpLock tmp = OVal.scene as SHpLock;
            if (tmp != null)
            {
                if (tmp.isHpLocked)
                    OVal.scene = new SGame();
                return tmp.isHpLocked;
            }
            else
				return false;
		}
	}
	/// <summary>
	/// 聊天气泡指令
	/// </summary>
	public class IBubbleMode : IEventBase
	{
		private IEventMaker iem;

		public IBubbleMode(IEventMaker im)
		{
			this.iem = im;
		}

		public override bool Init()
		{
			// Argv[0] is a 1-based history id converted to 0-based; the other values go unchanged
			// into DChatData.
			int historyID = Convert.ToInt32(iem.eventd.Argv[0].ToString()) - 1;
			int hisOpenType = Convert.ToInt32(iem.eventd.Argv[1].ToString());
			int playOperate = Convert.ToInt32(iem.eventd.Argv[2].ToString());
			int imageOperate = Convert.ToInt32(iem.eventd.Argv[3].ToString());
			int backColOp = Convert.ToInt32(iem.eventd.Argv[4].ToString());
			int backCol = Convert.ToInt32(iem.eventd.Argv[5].ToString());
			int history_Ony = Convert.ToInt32(iem.eventd.Argv[6].ToString());

			string tmpH = iem.eventd.Argv[7].ToString();

			DChatData chatdata = new DChatData (historyID, hisOpenType, playOperate, imageOperate, backColOp, backCol, history_Ony, tmpH);

			OVal.canvas.chat.OpenChat(chatdata, true);
			return false;
		}
		public override bool Finish()
		{
			// Waits until the chat window reports it has opened.
			if (OVal.canvas.chat.OpenFinish())
				return true;
			return false;
		}
	}
	/// <summary>
	/// 发送气泡指令
	/// </summary>
	public class ISendBubble : IEventBase
	{
		private IEventMaker iem;

		public ISendBubble(IEventMaker im)
		{
			this.iem = im;
		}

		public override bool Init()
		{
			// Argv[0] is a 1-based content index converted to 0-based; the other ten arguments go
			// straight into DChatItem.
			int chatcontent = Convert.ToInt32(iem.eventd.Argv[0].ToString()) - 1;
			int chatpos = Convert.ToInt32(iem.eventd.Argv[1].ToString());
			string voicepath = iem.eventd.Argv[2].ToString();
			int voicevolume = Convert.ToInt32(iem.eventd.Argv[3].ToString());
			string incorrectsw = iem.eventd.Argv[4].ToString();
			string inc_sePath = iem.eventd.Argv[5].ToString();
			string incorrect = iem.eventd.Argv[6].ToString();
			int senddelaytime = Convert.ToInt32(iem.eventd.Argv[7].ToString());
			string bubbleVal = iem.eventd.Argv[8].ToString();
			int fieldStay = Convert.ToInt32 (iem.eventd.Argv [9].ToString ());
			string clickEffectPath = iem.eventd.Argv[10].ToString();
			DChatItem item = new DChatItem(chatcontent, chatpos, voicepath, voicevolume, incorrectsw, inc_sePath, incorrect, senddelaytime, bubbleVal, fieldStay, clickEffectPath);
			OVal.canvas.chat.SendChat(item);
			return false;
		}

		public override bool Finish()
		{
			// A skip finishes at once. After sending, a long chat touch defers to the chat's own
			// flag, and a click finishes; otherwise the handler keeps waiting.
			if (OVal.canvas.chat.isSkip())
				return true;
			
			if (OVal.canvas.chat.SendFinish())
			{
				if (OInput.OnChatTouchLong)
					return OVal.canvas.chat.touchLongSendfinish;
				if (OInput.OnTouchClick())
					return true;
			}
			return false;

		}
	}
    #endregion
}
