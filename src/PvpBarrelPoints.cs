/*
 * Groups barrel positions and keeps up to _barrelCount of them in use at once. Free barrels stay
 * in _barrels and used ones in _barrelsUse. DoUsePos and DoNotUsePos move a barrel between these
 * lists and add it to or remove it from the manager's BarrelItems. The manager calls OnUpdate,
 * then calls GetNextPos until it returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// 一个点控制一个或者多个位置
public class PvpBarrelPoints : MonoBehaviour
{
	
	public int _barrelCount;//同时出现数量
	public int _hp;
	public float _radius;
	public int _damage;
	public float _bornTime;
	public float _rebornTime;
	public int _side;


	public List<Ixvovik.PvpBarrel> _barrels;//单个点上所有的pos
	private List<Ixvovik.PvpBarrel> _barrelsUse = new List<Ixvovik.PvpBarrel>();

	public bool OnUpdate(float dt)
	{
		if (GetUsePosCount() < _barrelCount)
		{
			return false;
		}
		return true;
	}

	public Ixvovik.PvpBarrel GetNextPos()
	{
		//按权重随机选择
		int count = GetUsePosCount ();
		if (count >= _barrelCount)
		{
			return null;
		}

		int index = RandomPos ();

		if(index < 0)
		{
			return null;
		}
		var onepos = _barrels [index];

		return onepos;
	}

	public void DoUsePos(Ixvovik.PvpBarrel pos)
	{
		if (!UseIsExist (pos)) 
		{
			_barrelsUse.Add (pos);
			_barrels.Remove (pos);
			Ixvovik.PvpItemsManager.Instance.BarrelItems.Add (pos);
			Debug.Log (string.Format ("DoUsePos  {0} {1} PvpItemManager={2}", _barrelsUse.Count, _barrels.Count, Ixvovik.PvpItemsManager.Instance.BarrelItems.Count));
		} 
		else 
		{
			Debug.Log (string.Format ("DoUsePos is exist {0} {1} PvpItemManger={2}", _barrelsUse.Count, _barrels.Count, Ixvovik.PvpItemsManager.Instance.BarrelItems.Count));
		}
	}

	public void DoNotUsePos(Ixvovik.PvpBarrel pos)
	{
		_barrels.Add (pos);
		_barrelsUse.Remove (pos);
		Ixvovik.PvpItemsManager.Instance.BarrelItems.Remove (pos);
		Debug.Log (string.Format("barrelItem DoNotUsePos count={0}",Ixvovik.PvpItemsManager.Instance.BarrelItems.Count));
	}

	private bool UseIsExist(Ixvovik.PvpBarrel barrel)
	{
		return _barrelsUse.IndexOf (barrel) >= 0 ? true : false;
	}

	private int GetUsePosCount()
	{
		return _barrelsUse.Count;
	}



	private int RandomPos()
	{
		int amount = 0;
		for (int i = 0; i < _barrels.Count; i++) 
		{
			amount += _barrels [i]._weighted;
		}

		// Weighted pick. Example: weights 2, 5 and 3 give a total of 10 and r from 1 to 10. r = 1
		// to 2 picks index 0, 3 to 7 picks index 1, and 8 to 10 picks index 2. A total of zero
		// makes every check fail, so the method returns -1.
		int r = Random.Range (1, amount + 1);
		int tep = 0;
		for (int i = 0; i < _barrels.Count; i++) 
		{
			tep += _barrels [i]._weighted;
			if (r <= tep) 
			{
				return i;
			}
		}
		Debug.Log (string.Format ("PvpBarrelPoints Random Pos warning"));
		return -1;
	}
}
