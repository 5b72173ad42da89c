// Token: 0x0200F300 RID: 62208
public enum EventGroupSpecialType
{
	// Token: 0x0400B7F5 RID: 47093
	normal,
	// Token: 0x0400B7F6 RID: 47094
	sign_7,
	// Token: 0x0400B7F7 RID: 47095
	recruit_training
}
