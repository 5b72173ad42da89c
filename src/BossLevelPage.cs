/*
 * Moves a boss-level page index left or right, and keeps the new index only when the change event
 * returns a non-null result.
 */
using UnityEngine;
using System;

public class BossLevelPage : PageBase
{

	/// <summary>
	/// Starts at 1, and this class sets no lower or upper limit on it.
	/// </summary>
	int curPageIndex = 1;

	// Use this for initialization

	public override void Init(params System.Object[] options)
	{
		base.Init (options);
	}

	public void OnLeftbtn(){
		if (EventDispatcher.SendEvent(UIEventKeyDef.UI_BossLevel_Change,curPageIndex-1) != null)
			curPageIndex = curPageIndex -1;
	}

	public void OnRight(){

		if (EventDispatcher.SendEvent(UIEventKeyDef.UI_BossLevel_Change,curPageIndex+1) != null)
			curPageIndex = curPageIndex +1;
	}
}
