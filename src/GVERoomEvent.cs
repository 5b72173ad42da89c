// Token: 0x0200F078 RID: 61560
public enum GVERoomEvent
{
	// Token: 0x0400B76E RID: 46958
	RoomCreated,
	// Token: 0x0400B76F RID: 46959
	MemJoin,
	// Token: 0x0400B770 RID: 46960
	MemLeave,
	// Token: 0x0400B771 RID: 46961
	GameStart,
	// Token: 0x0400B772 RID: 46962
	MemStateChanged,
	// Token: 0x0400B773 RID: 46963
	MemKicked
}
