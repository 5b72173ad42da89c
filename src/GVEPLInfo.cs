/*
 * Shows one player's icon, name and loading bar. ID tags the row, and setting LoadingProcess
 * pushes the value straight to the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GVEPLInfo : MonoBehaviour
{
	public PlayerIconWidget _playerIcon;
	public Text _playerName;
	public Ixvovik.ProgressBar _pBar;

	private float _loadingProcess;

	public int ID { get; set; }

	public float LoadingProcess
	{
		set
		{
			_loadingProcess = value;
			_pBar.SetProgress(_loadingProcess);
		}
	}

    private void Awake()
	{
		// The bar starts empty before any progress arrives.
		_pBar.SetInitProgress(0f);
	}

	public void Init(string name, string icon, int vip)
	{
		_playerIcon.Refresh(icon, vip);
		_playerName.text = name;
	}
}
