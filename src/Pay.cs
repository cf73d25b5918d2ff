using UnityEngine;
using System;

public class Pay : MonoBehaviour {

	public int g_iPayStatus = 0;    // -1 : buy failed 		1 : buy ok 		0 : wating
	public int g_iPayVarID = -1;	// Order Num

	// When buyed in iOS platform successfully then call this funtion.
	// flag			"success" for new product bought	"totalSuccess" - all productID list. 	"-1" for buy failed.
	public void iOSBuyCallBack(string flag)
	{
		// Any flag other than "success", including "totalSuccess", is treated as a failure.
		if(flag.Equals("success"))
		{
			// IAP Access
			OVal.print(">>> IEM : IAP Succeed!");
			
			g_iPayStatus = 1;
		}
		else
		{
			// IAP Faild
			OVal.print(">>> IEM : IAP Faled!");
			
			g_iPayStatus = -1;
		}
		
		OVal.print(">>> IEM, IIF : g_iPayStatus = " + g_iPayStatus + ", g_iPayVarID = " + g_iPayVarID);
		
		// flag   "totalSuccess"   all product bought
		// "-1"   buy failed
		if(g_iPayVarID == -1) 
		{
			// resumeBuy   Nothing
			return; 
		}
		
		OVal.system.varsEx.SetExVar(g_iPayVarID, g_iPayStatus);
		
		g_iPayVarID = -1;
		g_iPayStatus = 0; // waiting
		OVal.bBuying = false;

	}

	// When resume buy then call this function.
	public void iOSResumeBuyCallBack(string flag)
	{
		// Buy Resume
		
		if(flag == "-1")
		{
			g_iPayStatus = -1; // No resume buy.
		}
		else
		{
			if(flag != string.Empty)
			{
				// Flag lists bought product IDs separated by commas; each known ID marks its
				// mapped ex var as 1.
				string[] productArray = flag.Split(new char[] {','});
				foreach(string product in productArray)
				{
					if(OVal.hashExVar.Contains(product))
					{
						int exVarIndex = Convert.ToInt32(OVal.hashExVar[product].ToString());
						OVal.system.varsEx.SetExVar(exVarIndex, 1);
						
						OVal.print(">>> IEM : Resume Buy, Item[" + product + "] Resume Buy, Ex Var Idx = " + exVarIndex);
					}
					else
					{
						OVal.print(">>> IEM : Resume Buy, Item[" + product + "] No Found ! It Might Be An Old Version Pay Item......");
					}
				}
			}
			// An empty flag skips the loop but still counts as success.
			g_iPayStatus = 1;
		}
		
		OVal.print(">>> IEM : Resume Buy Completed !");
		OVal.system.varsEx.SetExVar(g_iPayVarID, g_iPayStatus);
		OVal.print(">>> IEM : SetExVar Completed !");
		
		g_iPayVarID = -1;
		
		g_iPayStatus = 0; // waiting
		OVal.bBuying = false;
	}

	

}
