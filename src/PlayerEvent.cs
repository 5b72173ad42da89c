// Token: 0x02008B4D RID: 35661
public enum PlayerEvent
{
	// Token: 0x0400B4F9 RID: 46329
	AimingStart,
	// Token: 0x0400B4FA RID: 46330
	AimingEnd,
	// Token: 0x0400B4FB RID: 46331
	StartShootting,
	// Token: 0x0400B4FC RID: 46332
	ThrowGrenade,
	// Token: 0x0400B4FD RID: 46333
	LaunchRocket,
	// Token: 0x0400B4FE RID: 46334
	Stand,
	// Token: 0x0400B4FF RID: 46335
	Crouch,
	// Token: 0x0400B500 RID: 46336
	StartChangeWeapon,
	// Token: 0x0400B501 RID: 46337
	FinishChangeWeapon,
	// Token: 0x0400B502 RID: 46338
	OrderLansquenetAttack,
	// Token: 0x0400B503 RID: 46339
	EndLansquenetAttack,
	// Token: 0x0400B504 RID: 46340
	InHealth0,
	// Token: 0x0400B505 RID: 46341
	InHealth1,
	// Token: 0x0400B506 RID: 46342
	InHealth2,
	// Token: 0x0400B507 RID: 46343
	InHealth3,
	// Token: 0x0400B508 RID: 46344
	LaunchLightning,
	// Token: 0x0400B509 RID: 46345
	LansquenetSwitchSkillWeapon,
	// Token: 0x0400B50A RID: 46346
	Max
}
