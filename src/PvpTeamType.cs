// Token: 0x02002FF9 RID: 12281
public enum PvpTeamType
{
	// Token: 0x0400B73C RID: 47168
	Team_1 = 1,
	// Token: 0x0400B73D RID: 47169
	Team_2
}
