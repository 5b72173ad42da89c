// Token: 0x0200F3F2 RID: 62450
public enum CoopStageLockState
{
	// Token: 0x0400B83D RID: 47165
	unlock,
	// Token: 0x0400B83E RID: 47166
	prelock,
	// Token: 0x0400B83F RID: 47167
	lvlock,
	// Token: 0x0400B840 RID: 47168
	countIsNotEnough,
	// Token: 0x0400B841 RID: 47169
	epNotEnough
}
