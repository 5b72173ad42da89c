// Token: 0x0200EC5F RID: 60511
public enum RankListMode
{
	// Token: 0x0400B691 RID: 46737
	challenge,
	// Token: 0x0400B692 RID: 46738
	pk,
	// Token: 0x0400B693 RID: 46739
	cooperation
}
