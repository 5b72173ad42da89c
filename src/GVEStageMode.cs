// Token: 0x0200EE23 RID: 60963
public enum GVEStageMode
{
	// Token: 0x0400B743 RID: 46915
	Common = 1,
	// Token: 0x0400B744 RID: 46916
	Hard,
	// Token: 0x0400B745 RID: 46917
	Nightmare
}
