/*
 * Stores cover transforms; callers pick a random index, then read that point's world position.
 */
using UnityEngine;

namespace Ixvovik
{
	public class CoverPoint : MonoBehaviour
	{
		public Transform[] _coverPos;
		private static readonly System.Random _random = new System.Random();

		void Start()
		{
		
		}

		public int RandomPointIndex()
		{
			// The upper bound is exclusive, so the result runs from 0 to Length-1.
			return _random.Next(0, _coverPos.Length);
		}

		public Vector3 this[int key]{
			get{
				return _coverPos[key].position;
			}
		}
	}
}
