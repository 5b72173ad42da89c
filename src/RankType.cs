// Token: 0x0200EC62 RID: 60514
public enum RankType
{
	// Token: 0x0400B69C RID: 46748
	friend,
	// Token: 0x0400B69D RID: 46749
	zone
}
