// Token: 0x020076DA RID: 30426
public enum Layer
{
	// Token: 0x0400B38F RID: 45967
	Default,
	// Token: 0x0400B390 RID: 45968
	Trigger = 8,
	// Token: 0x0400B391 RID: 45969
	Hero,
	// Token: 0x0400B392 RID: 45970
	Effect,
	// Token: 0x0400B393 RID: 45971
	PLANE,
	// Token: 0x0400B394 RID: 45972
	Player_Weapon,
	// Token: 0x0400B395 RID: 45973
	Enemy_Weapon,
	// Token: 0x0400B396 RID: 45974
	Enemy,
	// Token: 0x0400B397 RID: 45975
	None,
	// Token: 0x0400B398 RID: 45976
	Closeup,
	// Token: 0x0400B399 RID: 45977
	drops
}
