// Token: 0x02008B5B RID: 35675
public enum CloseUpType
{
	// Token: 0x0400B53A RID: 46394
	GameEnd,
	// Token: 0x0400B53B RID: 46395
	GameEvent
}
