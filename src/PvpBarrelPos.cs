/*
 * A placed object with a spawn weight and a settable in-use flag.
 */
using UnityEngine;
using Ixvovik;

public class PvpBarrelPos : HObject {

	public int _weighted;
	public bool IsUse
	{
		get;
		set;
	}



}
