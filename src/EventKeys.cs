// Token: 0x02008B59 RID: 35673
public enum EventKeys
{
	// Token: 0x0400B52C RID: 46380
	OnAttackStart,
	// Token: 0x0400B52D RID: 46381
	OnAttackStop,
	// Token: 0x0400B52E RID: 46382
	OnUnitDead,
	// Token: 0x0400B52F RID: 46383
	Buff_Attach,
	// Token: 0x0400B530 RID: 46384
	Buff_Dttach,
	// Token: 0x0400B531 RID: 46385
	TcpConnectClose,
	// Token: 0x0400B532 RID: 46386
	CameraEvent,
	// Token: 0x0400B533 RID: 46387
	BossThrowCar,
	// Token: 0x0400B534 RID: 46388
	BossChase,
	// Token: 0x0400B535 RID: 46389
	SpawnVehicle
}
