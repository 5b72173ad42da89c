/*
 * Completes only if exactly one weapon type was fired and it equals param1.
 */
using Ixvovik;

public class TaskOnlyUseWeapon : TaskUseGun
{
	public TaskOnlyUseWeapon()
	{
	}

	public override bool IsComplete
	{
		get
		{
			return this.usedWeapon.Count == 1 && this.usedWeapon[0] == this.data.param1;
		}
	}
}
