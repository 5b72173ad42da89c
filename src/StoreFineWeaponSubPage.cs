/*
 * Initialises the small and middle fine-weapon cards when the sub-page is initialised.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class StoreFineWeaponSubPage : WidgetBase
{
	public FineWeaponCardWidget cardSmall;
	public FineWeaponCardWidget cardMiddle;

	public override void Init(params object[] options)
	{
		this.cardSmall.Init();
		this.cardMiddle.Init();
	}
}
