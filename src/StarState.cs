// Token: 0x0200ECEF RID: 60655
public enum StarState
{
	// Token: 0x0400B6CD RID: 46797
	Upgrade,
	// Token: 0x0400B6CE RID: 46798
	StarUpgrade,
	// Token: 0x0400B6CF RID: 46799
	FullStar,
	Normal = Upgrade
}
