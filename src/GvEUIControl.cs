/*
 * Holds left and right anchor points for scratch and dog-bite melee effects.
 */
using UnityEngine;

public class GvEUIControl : MonoBehaviour
{
	public Transform meleeAtkScratchPosLeft;

	public Transform meleeAtkScratchPosRight;

	public Transform meleeAtkDogBitePosLeft;

	public Transform meleeAtkDogBitePosRight;
}
