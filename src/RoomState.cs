// Token: 0x02002FFA RID: 12282
public enum RoomState
{
	// Token: 0x0400B73F RID: 47167
	RoomState_None,
	// Token: 0x0400B740 RID: 47168
	RoomState_Waiting,
	// Token: 0x0400B741 RID: 47169
	RoomState_Start
}
