/*
 * Records the distinct weapon types the player's master weapon fires, clears them at game start,
 * and completes when param1 is among them.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class TaskUseGun : Task
{
	/// <summary>
	/// OnPlayerFire keeps this list free of duplicates. It is protected so TaskOnlyUseWeapon can
	/// check that exactly one type was used.
	/// </summary>
	protected List<int> usedWeapon = new List<int>();

	public TaskUseGun()
	{
	}

	public override bool IsComplete
	{
		get
		{
			if (this.data != null && this.usedWeapon.Count > 0)
			{
				for (int i = 0; i < this.usedWeapon.Count; i++)
				{
					if (this.data.param1 == this.usedWeapon[i])
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	public override void Register()
	{
		TaskManager instance = TaskManager.Instance;
		instance.onGameStart += new Task.EventHandler(this.OnGameStart);
		instance.onFire += new Task.EventHandler(this.OnPlayerFire);
	}

	public void OnGameStart(TaskEventData eventData)
	{
		this.usedWeapon.Clear();
	}

	public void OnPlayerFire(TaskEventData eventData)
	{
		// In this event the victim field carries the shooter. Only AIPlayerBase shooters are
		// recorded, by the type of their current master weapon.
		if (eventData.victim is AIPlayerBase)
		{
			AIPlayerBase aIPlayerBase = eventData.victim as AIPlayerBase;
			HWeapon masterWeapon = aIPlayerBase._weaponManager.MasterWeapon;
			if (!this.usedWeapon.Contains(masterWeapon.WeaponInfo.type))
			{
				this.usedWeapon.Add(masterWeapon.WeaponInfo.type);
			}
		}
	}
}
