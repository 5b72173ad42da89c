// Token: 0x0200EE22 RID: 60962
public enum GVEState
{
	// Token: 0x0400B73F RID: 46911
	None = 1,
	// Token: 0x0400B740 RID: 46912
	Loading,
	// Token: 0x0400B741 RID: 46913
	InBattle,
	// Token: 0x0400B742 RID: 46914
	CheckAllDead,
	// Token: 0x0400B743 RID: 46915
	EnemyAllDead
}
