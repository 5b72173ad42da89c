// Token: 0x02006F5C RID: 28508
public enum RoomType
{
	// Token: 0x0400B1FA RID: 45562
	RoomTypeInviteMatch = 16,
	// Token: 0x0400B1FB RID: 45563
	RoomTypeFreeMatch = 32,
	// Token: 0x0400B1FC RID: 45564
	RoomTypeBunkerMatch = 1,
	// Token: 0x0400B1FD RID: 45565
	RoomTypeFreeMove = 2
}
