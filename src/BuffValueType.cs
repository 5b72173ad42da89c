// Token: 0x0200C195 RID: 49557
public enum BuffValueType
{
	// Token: 0x0400B79C RID: 47004
	None,
	// Token: 0x0400B79D RID: 47005
	Percent,
	// Token: 0x0400B79E RID: 47006
	FixNumber
}
