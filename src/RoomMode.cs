// Token: 0x02006F55 RID: 28501
public enum RoomMode
{
	// Token: 0x0400B1DD RID: 45533
	RoomMode_1v1 = 1,
	// Token: 0x0400B1DE RID: 45534
	RoomMode_2v2,
	// Token: 0x0400B1DF RID: 45535
	GVE_Commom = 5,
	// Token: 0x0400B1E0 RID: 45536
	GVE_Hard,
	// Token: 0x0400B1E1 RID: 45537
	GVE_Nighmare
}
