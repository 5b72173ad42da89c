// Token: 0x0200C194 RID: 49556
public enum BuffTargetType
{
	// Token: 0x0400B797 RID: 46999
	None,
	// Token: 0x0400B798 RID: 47000
	Player,
	// Token: 0x0400B799 RID: 47001
	Lansquenet,
	// Token: 0x0400B79A RID: 47002
	Teamate
}
