// Token: 0x02008B67 RID: 35687
public enum CamState
{
	// Token: 0x0400B54B RID: 46411
	Empty,
	// Token: 0x0400B54C RID: 46412
	ZoomIn,
	// Token: 0x0400B54D RID: 46413
	ZoomOut,
	// Token: 0x0400B54E RID: 46414
	ShowVehicle,
	// Token: 0x0400B54F RID: 46415
	ThrowCar,
	// Token: 0x0400B550 RID: 46416
	End,
	// Token: 0x0400B551 RID: 46417
	Dash
}
