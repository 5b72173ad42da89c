/*
 * Holds the label into which a gold purchase animation copy writes its text.
 */
using UnityEngine;

public class GoldBuyAniWidget : MonoBehaviour
{
	public Label _lab;
}
