// Token: 0x0200F079 RID: 61561
public enum GVERoomState
{
	// Token: 0x0400B775 RID: 46965
	None,
	// Token: 0x0400B776 RID: 46966
	CreatePending,
	// Token: 0x0400B777 RID: 46967
	CreateSucc,
	// Token: 0x0400B778 RID: 46968
	JoinPending,
	// Token: 0x0400B779 RID: 46969
	JoinSucc
}
