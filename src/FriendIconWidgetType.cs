// Token: 0x0200F117 RID: 61719
public enum FriendIconWidgetType
{
	// Token: 0x0400B78E RID: 46990
	stage,
	// Token: 0x0400B78F RID: 46991
	challenge
}
