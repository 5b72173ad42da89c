// Token: 0x0200EE24 RID: 60964
public enum GVETaskLevelEvent
{
	// Token: 0x0400B747 RID: 46919
	WaveStart,
	// Token: 0x0400B748 RID: 46920
	UnitSpawn,
	// Token: 0x0400B749 RID: 46921
	WaveEnd,
	// Token: 0x0400B74A RID: 46922
	AllUnitDead
}
