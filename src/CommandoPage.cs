using UnityEngine;

/// <summary>
/// The team (commando) page: the hero or mercenary view of RoleOrWeaponUpgrade, with the animator
/// of its left panel that the weapon tutorial turns on.
/// </summary>
public class CommandoPage : RoleOrWeaponUpgrade
{
	public Animator leftPanelAnimator;
}
