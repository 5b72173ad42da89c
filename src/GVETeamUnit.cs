using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One co-op member's panel: portrait, name, HP, score, coins, host and offline marks, and the
/// seconds left until a dead member revives.
/// </summary>
public class GVETeamUnit : MonoBehaviour
{
	public PlayerIconWidget iconWidget;
	public Text nameText;
	public ProgressBar hpBar;
	public Text scoreText;
	public Text coinText;
	public GameObject hostMark;
	public GameObject offlineMark;
	public GameObject deadMark;
	public Text deadTimeText;

	/// <summary>
	/// Whole seconds left on the death timer, counted down while isDead.
	/// </summary>
	public int duration;
	public bool isDead;

	private float _deadEnd;

	public void Init(GVEPlayer player)
	{
		iconWidget.Refresh(player.MemInfo.icon, player.MemInfo.vipLv);
		nameText.text = player.MemInfo.name;
		hpBar.SetInitProgress(1);
		SetScore(player.Score);
		RefreshCoin(player.MemInfo.coin);
		offlineMark.SetActive(false);
		Revival();
	}

	public void SetHost(bool isHost)
	{
		hostMark.SetActive(isHost);
	}

	public void SetHpPercent(float percent)
	{
		hpBar.SetProgress(percent);
	}

	public void SetScore(int score)
	{
		scoreText.text = score.ToString();
	}

	public void RefreshCoin(int coin)
	{
		coinText.text = coin.ToString();
	}

	public void DeadAndStartTimmer(int deadDuration, int coin)
	{
		isDead = true;
		duration = deadDuration;
		_deadEnd = Time.time + deadDuration;
		hpBar.SetProgress(0);
		deadMark.SetActive(true);
		deadTimeText.text = duration.ToString();
		RefreshCoin(coin);
	}

	void Update()
	{
		if (!isDead || duration <= 0)
		{
			return;
		}
		int left = Mathf.Max(0, Mathf.CeilToInt(_deadEnd - Time.time));
		if (left != duration)
		{
			duration = left;
			deadTimeText.text = duration.ToString();
		}
	}

	public void Revival()
	{
		isDead = false;
		duration = 0;
		deadMark.SetActive(false);
		hpBar.SetProgress(1);
	}

	public void MakeOffline()
	{
		offlineMark.SetActive(true);
	}
}
