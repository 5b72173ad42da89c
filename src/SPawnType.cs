// Token: 0x02008B2D RID: 35629
public enum SPawnType
{
	// Token: 0x0400B4C7 RID: 46279
	None,
	// Token: 0x0400B4C8 RID: 46280
	Grenade,
	// Token: 0x0400B4C9 RID: 46281
	Rocket,
	// Token: 0x0400B4CA RID: 46282
	Assault,
	// Token: 0x0400B4CB RID: 46283
	Sniper,
	// Token: 0x0400B4CC RID: 46284
	Cure,
	// Token: 0x0400B4CD RID: 46285
	Boss,
	// Token: 0x0400B4CE RID: 46286
	FixBomb,
	// Token: 0x0400B4CF RID: 46287
	Kidnapper,
	// Token: 0x0400B4D0 RID: 46288
	Hostage,
	// Token: 0x0400B4D1 RID: 46289
	AirCraft,
	// Token: 0x0400B4D2 RID: 46290
	Max
}
