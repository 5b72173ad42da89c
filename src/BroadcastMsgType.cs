// Token: 0x02009A46 RID: 39494
public enum BroadcastMsgType
{
	// Token: 0x0400B6AF RID: 46767
	None = -1,
	// Token: 0x0400B6B0 RID: 46768
	GotWeapon,
	// Token: 0x0400B6B1 RID: 46769
	GotRank,
	// Token: 0x0400B6B2 RID: 46770
	GotVip
}
