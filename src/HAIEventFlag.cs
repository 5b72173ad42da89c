// Token: 0x0200EDE6 RID: 60902
public enum HAIEventFlag
{
	// Token: 0x0400B679 RID: 46713
	None,
	// Token: 0x0400B67A RID: 46714
	AvoidShooting,
	// Token: 0x0400B67B RID: 46715
	AvoidGrenade,
	// Token: 0x0400B67C RID: 46716
	AvoidAim,
	// Token: 0x0400B67D RID: 46717
	AvoidRocket,
	// Token: 0x0400B67E RID: 46718
	ActiveShooting,
	// Token: 0x0400B67F RID: 46719
	ActiveThrowGrenade,
	// Token: 0x0400B680 RID: 46720
	ActiveLaunchRocket,
	// Token: 0x0400B681 RID: 46721
	ActiveAssault,
	// Token: 0x0400B682 RID: 46722
	ActiveThrowMedicKit,
	// Token: 0x0400B683 RID: 46723
	OrderLansquenetAttack,
	// Token: 0x0400B684 RID: 46724
	EndLansquenetAttack,
	// Token: 0x0400B685 RID: 46725
	PlayerCrouching,
	// Token: 0x0400B686 RID: 46726
	CycleUseSkill,
	// Token: 0x0400B687 RID: 46727
	CycleAssault,
	// Token: 0x0400B688 RID: 46728
	Gesture,
	// Token: 0x0400B689 RID: 46729
	ActiveThrowPoison,
	// Token: 0x0400B68A RID: 46730
	ActiveUseSkill,
	// Token: 0x0400B68B RID: 46731
	SkillInterrupt,
	// Token: 0x0400B68C RID: 46732
	ActiveCallAircraft,
	// Token: 0x0400B68D RID: 46733
	ActiveLaunchDoubleRocket,
	// Token: 0x0400B68E RID: 46734
	Idle,
	// Token: 0x0400B68F RID: 46735
	Reload,
	// Token: 0x0400B690 RID: 46736
	InHealth1,
	// Token: 0x0400B691 RID: 46737
	InHealth2,
	// Token: 0x0400B692 RID: 46738
	InHealth3,
	// Token: 0x0400B693 RID: 46739
	LansquenetAvoidSkill,
	// Token: 0x0400B694 RID: 46740
	OrderLansquenetSwitchSkillWeapon,
	// Token: 0x0400B695 RID: 46741
	Max
}
