/*
 * Drives the in-round PvP HUD: score labels, a countdown clock, a kill banner and several timed
 * overlays. Init must run first: it blanks the widgets, creates the first timer enumerator and
 * hides the whole object, which OnPVPStart later shows again before restarting the countdown.
 * OnSBDead is called for each death and fills the banner, and Update hides it one second later
 * through _timeToShowKillInfo. The respawn and god-mode counters are coroutines started per call,
 * and each hides its own widgets when it runs out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Ixvovik;

public class PVPBattleInfo : MonoBehaviour 
{
	public Text _selfScore;
	public Text _targetScore;
	public Text _maxScore;
	public Text _timer;
	public Image _killer;
	public Image _dead;
	public Text _killerName;
	public Text _deadName;

	public GameObject _killNtf;
	public Image _killWeaponImg;
	public Image _firstBlood;
	public Image _invincible;
	public Image _revenge;
	public Text _godMode;
	public Text _rebornTime;
    public Image _leftItem;
    public Image _rightItem;

	/// <summary>
	/// Round length in seconds, copied into _curTime by OnPVPStart; 300 gives a "05:00" round.
	/// </summary>
	public int BattleTimeTotal = 300;

	public Sprite _selfFrame;
	public Sprite _antiFrame;

	private GameObject _battleInfo;

    /// <summary>
    /// Indexed by weapon type minus one, so type 1 loads "icon_rifle" and type 4 loads
    /// "icon_machinegun".
    /// </summary>
    protected string[] _weaponName = { "rifle", "snipe", "shotgun", "machinegun" };

	public GameObject _pveTimer;

	private IEnumerator _battleTimer;
	/// <summary>
	/// Seconds left before the kill banner is hidden; zero or below means no banner countdown is
	/// running.
	/// </summary>
	private float _timeToShowKillInfo = 0f;

    /// <summary>
    /// Set once an item icon has faded out while still enabled, so ShowItemWarning can tell a faded
    /// icon from a visible one.
    /// </summary>
    private bool _leftItemDisable = false;
    private bool _rightItemDisable = false;

    private float _itemFlashSpeed = 1f;
    private float _itemFlashValue = 1f;

	public void OnPVPEnd()
	{
		StopCoroutine(_battleTimer);
	}

	public void OnPVPStart()
	{
		_pveTimer.SetActive(false);
		_battleInfo.SetActive(true);

		// The round length is reset before the timer coroutine is started.
		_curTime = BattleTimeTotal;

		// 2v2 rounds show a target score of 10, other modes 5.
		if (RoomManager.Instance.CurrentRoomMode == RoomMode.RoomMode_2v2)
			_maxScore.text = "" + 10;
		else
			_maxScore.text = "" + 5;

		// Stopping the old enumerator first keeps two countdowns from decrementing _curTime at
		// once when a round restarts.
		StopCoroutine(_battleTimer);
		_battleTimer = BattleTimer();
		StartCoroutine(_battleTimer);
	}

	/// <summary>
	/// Counts timeCount down one frame at a time; with 2 the label reads 2, then 1, then 0 briefly,
	/// and on the frame it drops below zero both the label and the invincible icon are disabled.
	/// </summary>
	IEnumerator ShowReborTime(float timeCount)
	{
		_invincible.enabled = true;
		_rebornTime.enabled = true;
		while (timeCount >= 0)
		{
			timeCount -= Time.deltaTime;
			_rebornTime.text = string.Format("{0}", (int)(timeCount+1));
			
			if(timeCount < 0)
			{
				_invincible.enabled = false;
				_rebornTime.enabled = false;
			}
			yield return null;
		}
	}

	public void OnPlayerReborn()
	{
		StartCoroutine(ShowReborTime(2f));
	}

	public void OnSBDead(int killerID, int deadID, int weaponID, bool isRevenge)
	{
		_selfScore.text = PvpManager.SelfScore.ToString();
		_targetScore.text = PvpManager.TargetScore.ToString();

		// The local player's death starts a 2.5-second god-mode countdown.
		if(deadID == PvpManager.SelfNetID)
		{
			StartCoroutine(ShowGodMode(2.5f, "pk090"));
		}

		// A killer of -1 or a suicide still updates the scores but shows no banner.
		if(killerID != -1 && killerID != deadID)
		{
			//kill ntf
			//self kill
			if(killerID == PvpManager.SelfNetID)
			{
				_killer.overrideSprite = _selfFrame;
				_dead.overrideSprite = _antiFrame;
				// First blood is a kill by the local player that makes the score 1 to 0.
				if(PvpManager.SelfScore == 1 && PvpManager.TargetScore == 0)
				{

					_firstBlood.enabled = true;
					Animator anim = _firstBlood.GetComponent<Animator>();
					anim.Play("Blood", 0, 0);
				}
			}
			else
			{
				// Any kill not made by the local player gets the opposite frames.
				_dead.overrideSprite = _selfFrame;
				_killer.overrideSprite = _antiFrame;
			}

			// Weapon 0 shows the explosion icon; other ids are looked up to choose the icon for
			// their weapon type.
			if (weaponID != 0)
			{
				WeaponInfo info = DAO<WeaponInfo>.GetById(weaponID);
				_killWeaponImg.sprite = Resources.Load<Sprite>("Textures/Common/WeaponSign/icon_" + _weaponName[(int)info.type - 1]);
				_killWeaponImg.SetNativeSize();
			}
            else
            {
                _killWeaponImg.sprite = ImageCache.Instance.GetSpriteByPath("Textures/function/battleui/icon_explode");
                _killWeaponImg.SetNativeSize();
            }
			_killNtf.SetActive(true);
			_killerName.text = PvpManager.GetPlayerDataByNID(killerID).name;
			_deadName.text = PvpManager.GetPlayerDataByNID(deadID).name;

			// Another death within the second restarts the one-second window instead of stacking.
			_timeToShowKillInfo = 1f;//播放完就会隐藏
		
			if(isRevenge)
			{
				_revenge.enabled = true;
				Animator anim = _revenge.GetComponent<Animator>();
				anim.Play("Blood", 0, 0);
			}
		}
	}

	/// <summary>
	/// Counts _timeToShowKillInfo down while it is positive; the frame it crosses zero hides the
	/// banner.
	/// </summary>
	void Update()
	{	
		if(_timeToShowKillInfo > 0)
		{
			_timeToShowKillInfo -= Time.deltaTime;
			if(_timeToShowKillInfo <= 0)
			{
				_killNtf.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same countdown as ShowReborTime but stops at zero; the label uses key "pk091" with the
	/// seconds rounded up, so 2.5 shows 3, 2, 1.
	/// </summary>
	IEnumerator ShowGodMode(float timeCount, string contend)
	{
		_godMode.enabled = true;
		while (timeCount > 0)
		{
			timeCount -= Time.deltaTime;
			_godMode.text = string.Format(Localization.Instance.GetText("pk091"), (int)(timeCount+1));
			
			if(timeCount <= 0)
			{
				_godMode.enabled = false;
			}
			
			yield return null;
		}
	}

    /// <summary>
    /// Acts only when the requested state differs from what is showing. A true warning on a hidden
    /// or faded icon enables it, snaps its alpha to zero with a negative-duration fade and fades it
    /// up to _itemFlashValue over one second. False fades it out over a second but leaves it
    /// enabled, so the disable flag records that state. A repeated true on a visible icon does
    /// nothing, leaving its fade running.
    /// </summary>
    public void ShowItemWarning(bool leftWarning, bool rightWarning)
    {
        if (leftWarning != _leftItem.enabled || _leftItemDisable)
        {
            if (leftWarning)
            {
                _leftItem.enabled = true;
                _leftItem.CrossFadeAlpha(0f, -1, true);
                _leftItem.CrossFadeAlpha(_itemFlashValue, 1, true);
                _leftItemDisable = false;
            }
            else
            {
                _leftItem.CrossFadeAlpha(0f, 1, true);
                _leftItemDisable = true;
            }
        }

        if (rightWarning != _rightItem.enabled || _rightItemDisable)
        {
            if (rightWarning)
            {
                _rightItem.enabled = true;
                _rightItem.CrossFadeAlpha(0f, -1, true);
                _rightItem.CrossFadeAlpha(_itemFlashValue, 1, true);
                _rightItemDisable = false;
            }
            else
            {
                _rightItem.CrossFadeAlpha(0f, 1, true);
                _rightItemDisable = true;
            }
        }
    }

	/// <summary>
	/// Guards Init so that repeated calls leave the widgets and timer as they are.
	/// </summary>
	private bool _beInit = false;
	
	public void Init()
	{
		if (!_beInit)
		{
			_killNtf.SetActive(false);

			_targetScore.text = "0";
			_selfScore.text = "0";

            _leftItem.enabled = false;
            _rightItem.enabled = false;

			_godMode.enabled = false;
			_firstBlood.enabled = false;
			_revenge.enabled = false;

			// The first enumerator is made here; OnPVPStart replaces it with a fresh one for each
			// round.
			_battleTimer = BattleTimer();
            
            // Caches this object; deactivating it below hides the whole HUD and suspends Update
            // until OnPVPStart activates it again.
            _battleInfo = gameObject;

            _beInit = true;

			_battleInfo.SetActive(false);

			_invincible.enabled = false;
			_rebornTime.enabled = false;
		}
	}

	float _curTime = 0f;
	/// <summary>
	/// Decrements _curTime each frame and refreshes the label once per accumulated second, carrying
	/// the remainder in offset; the loop ends once _curTime reaches zero. In PvP mode unscaled time
	/// is used, so a changed time scale does not slow the clock.
	/// </summary>
	IEnumerator BattleTimer()
	{
		float offset = 0f;
        while (_curTime > 0)
		{
			float ts = Time.deltaTime;
			if (PvpManager.IsPvPMode)
                ts = Time.unscaledDeltaTime;
			_curTime -= ts;
			offset += ts;
			if(offset > 1f)
			{
				UpdateBattleTime();
				offset -= 1f;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Example: _curTime 298.99 truncates to 298, giving minute 4 and second 58, shown as "04:58";
	/// negative parts are clamped to zero.
	/// </summary>
	void UpdateBattleTime()
	{
		int time = (int)_curTime;
		int minute = time / 60;
		int second = time % 60;
		if(minute < 0)
		{
			minute = 0;
		}
		if(second < 0)
		{
			second = 0;
		}
		_timer.text = string.Format("{0:d2}:{1:d2}", minute, second);	
	}
}
