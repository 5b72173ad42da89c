/*
 * Shows a level from 1 to 10 as a letter grade, where 1 is G, 7 is A, 8 is S, 9 is SS and 10 is
 * SSS.
 */
using UnityEngine;

public class StarLvWidget : MonoBehaviour {

	int _lv;

	public Label StartQuality;



	public void SetShowLv (int lv)
	{
		_lv = lv;
		
		// For levels outside 1 to 10, UpdateUI changes nothing and this placeholder stays visible.
		// The Label that UpdateUI returns is ignored.
		StartQuality.Text = "111";
		UpdateUI (_lv);
	}
	private Label UpdateUI(int _lv)
	{
		switch (_lv)
		{
		case 1:
			StartQuality.Text = "G";
			break;
		case 2:
			StartQuality.Text = "F";
			break;
		case 3:
			StartQuality.Text = "E";
			break;
		case 4:
			StartQuality.Text = "D";
			break;
		case 5:
			StartQuality.Text = "C";
			break;
		case 6:
			StartQuality.Text = "B";
			break;
		case 7:
			StartQuality.Text = "A";
			break;
		case 8:
			StartQuality.Text = "S";
			break;
		case 9:
			StartQuality.Text = "SS";
			break;
		case 10:
			StartQuality.Text = "SSS";
			break;
			
		}
		return StartQuality;
	}
}
