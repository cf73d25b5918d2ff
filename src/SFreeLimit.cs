/*
 * Registers itself as the active scene and hides menu buttons on entry, and on teardown disposes
 * the shared OFreeLimit instance.
 */
using UnityEngine;

public class SFreeLimit : SBase
{
	#region Function Api

	public override void Init()
	{
		OVal.scene = this;

		// 隐藏菜单按钮
		OVal.canvas.menu.SetDisplay(false);

		//干掉了原作者的简繁菜单
		if (!OVal.isNormalGame)
		{
			// Each menu is hidden only when its flag equals exactly 1.
			if (OVal.haveOrgMenu == 1)
			{
				OVal.canvas.orgMenu.SetDisplay(false);
			}

			if (OVal.haveJianFanMenu == 1)
			{
				OVal.canvas.langButton.SetDisplay(false);
			}
		}
	}

	public override void update()
	{
		if (OVal.logic != null)
		{
		}
	}

	public override void dispose()
	{
		OFreeLimit.instance.Dispose();
	}

	#endregion
}
