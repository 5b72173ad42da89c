// Token: 0x0200EC63 RID: 60515
public enum RankScoreType
{
	// Token: 0x0400B69F RID: 46751
	currWeek,
	// Token: 0x0400B6A0 RID: 46752
	prevWeek,
	// Token: 0x0400B6A1 RID: 46753
	old,
	// Token: 0x0400B6A2 RID: 46754
	recommend
}
