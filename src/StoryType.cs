// Token: 0x0200EE26 RID: 60966
public enum StoryType
{
	// Token: 0x0400B750 RID: 46928
	Start,
	// Token: 0x0400B751 RID: 46929
	End,
	// Token: 0x0400B752 RID: 46930
	Stage
}
