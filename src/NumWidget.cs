using UnityEngine;

/// <summary>
/// Shows a whole number, such as a VIP level.
/// </summary>
public class NumWidget : MonoBehaviour
{
	public Label _num;

	public void SetNum(int num)
	{
		_num.Text = num.ToString();
	}
}
