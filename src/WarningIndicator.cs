/*
 * Shows on-screen warnings for a PvE HUD: edge indicators for off-screen enemies and timed
 * overlays for incoming grenades, rockets, explosions, bosses and rewards. Public Show methods
 * turn a widget on and record a start time or a remaining time along with an on-flag. Update
 * checks each flag every frame, hides the widget once its time has run out, and calls the stored
 * callback where one was given. Every checkInterval seconds Update also scans tagged enemies and
 * lights the left or right indicator for any that project past a screen edge. The projectile
 * overlays share startWarningTime and onWarning, so showing one replaces another and restarts the
 * common timeout.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Ixvovik;

public class WarningIndicator : MonoBehaviour
{
	public AudioClip bossEffect;
	/// <summary>
	/// Seconds between enemy scans; checkTime counts down to below zero before each scan.
	/// </summary>
	float checkInterval = 2;
	float checkTime;
	public AlphaTween warningLeft;
	public AlphaTween warningRight;
	public GameObject warningGrenade;
	public Image warningRPG;
	public Image warningBomb;
	public GameObject warningBoss;
	public GameObject warningGemBot;
	public GameObject DestoryGemBot;
	public GameObject warningAward;
	public GameObject warningProps;
	public GameObject warningBoom;
	public GameObject warningJet;
	public GameObject warningAOE;
	public GameObject BossDisable;
	public Label lb_Disable;
	public float warningTime = 2;
	public float bossWarningTime = 3;
	public float awardWarningTime = 3;
	public float propsWarningTime = 3;

	public float disableTime = 2;

	/// <summary>
	/// Shared start time for the projectile overlays and the part-broken banner, so calling one of
	/// their Show methods restarts the other's timeout too.
	/// </summary>
	float startWarningTime;
	float startBossWarningTime;
	float startPropsWarningTime;
	public Text awardCountDown;
	int oldSecond = 4;
	/// <summary>
	/// Seconds left on the award countdown, set from awardWarningTime.
	/// </summary>
	float leftTime;
	bool onWarning = false;
    bool onBossWarning = false;
    bool onDisableWarning = false;
	bool onAwardWarning = false;
    bool onPropsWarning = false;
	/// <summary>
	/// Each callback runs once when its warning times out and is then cleared.
	/// </summary>
	Action _awardWarningCallback = null;
	Action _propsWarningCallback = null;

	void Start()
	{
		HideAll();
	}

	void Update()
	{
        // checkTime starts at zero, so the first scan happens on the second frame and later ones
        // follow every checkInterval seconds.
        if (checkTime < 0)
        {
            CheckEnemy();
            checkTime = checkInterval;
        }
        else
            checkTime -= Time.deltaTime;

		UpdateGrenadeAndRpg();
		UpdateBoss();
		UpdateAward();
        UpdateProps();
        UpdateBossDisable();
	}

	/// <summary>
	/// Once warningTime seconds have passed since the last projectile Show call, hides the
	/// projectile overlays and both gem-bot overlays together.
	/// </summary>
	void UpdateGrenadeAndRpg()
	{
		if (onWarning)
		{
			if (Time.time - startWarningTime >= warningTime)
			{
				onWarning = false;
				warningGrenade.gameObject.SetActive(false);
				warningRPG.gameObject.SetActive(false);
				warningBoom.gameObject.SetActive(false);
				warningJet.gameObject.SetActive(false);
				warningAOE.gameObject.SetActive(false);
                warningGemBot.gameObject.SetActive(false);
                DestoryGemBot.gameObject.SetActive(false);
			}
		}
	}

    private void UpdateBossDisable()
    {
        if (onDisableWarning)
        {
            // Measures from startWarningTime, which the projectile Show methods also set.
            if (Time.time - startWarningTime >= disableTime)
            {
                onDisableWarning = false;
                BossDisable.gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// ShowGemBotWarning starts this timer; when it expires the boss and gem-bot overlays are
	/// hidden.
	/// </summary>
	void UpdateBoss()
	{
		if (onBossWarning)
		{
			if (Time.time - startBossWarningTime >= bossWarningTime)
			{
				HideBossWarning();
                warningGemBot.gameObject.SetActive(false);
            }
		}
	}

	void UpdateProps()
	{
		if (onPropsWarning)
		{
			if (Time.time - startPropsWarningTime >= propsWarningTime)
			{
				HidePropsWarning();
				if (_propsWarningCallback != null)
				{
					_propsWarningCallback();
					_propsWarningCallback = null;
				}
			}
		}
	}

	/// <summary>
	/// Counts leftTime down by frame time. While it is positive the label shows the seconds rounded
	/// up, so 2.3 reads "3". On the first frame at or below zero the overlay is hidden and the
	/// callback runs once.
	/// </summary>
	void UpdateAward()
	{
		if (onAwardWarning)
		{
			leftTime -= Time.deltaTime;
			if (leftTime <= 0)
			{
				HideAwardWarning();
				if (_awardWarningCallback != null)
				{
					_awardWarningCallback();
					_awardWarningCallback = null;
				}
			}
			else
			{
				int second = (int)Mathf.Ceil (leftTime);
				awardCountDown.text = second.ToString ();
				if (oldSecond != second)
				{
					oldSecond = second;
				}
			}
		}
	}

	/// <summary>
	/// Restarts the component's AudioSource with the given clip, not looping; does nothing if the
	/// object has no AudioSource.
	/// </summary>
	void Play(AudioClip ac)
	{
		AudioSource audio = GetComponent<AudioSource>();
		if (audio == null) return;
		audio.Stop();
		audio.clip = ac;
		audio.loop = false;
		audio.Play();
	}
	
	/// <summary>
	/// Checks each object tagged as a zombie that has an ActionController. Only the screen x is
	/// tested: at or past Screen.width requests the right indicator, at or below zero requests the
	/// left, and anything between leaves both alone.
	/// </summary>
	void CheckEnemy()
	{
        GameObject[] objects = GameObject.FindGameObjectsWithTag(Tags.mat_zombie);
        if (objects != null)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                ActionController ctrl = objects[i].GetComponent<ActionController>();
                if (ctrl != null)
                {
                    Vector3 pos = ctrl.transform.position;
                    Vector3 screenPos = PVECameraController.Instance.Core.WorldToScreenPoint(pos);
                    if (screenPos.x >= Screen.width)
                    {
                        ShowEnemyWarning(false);
                    }
                    else if (screenPos.x <= 0)
                    {
                        ShowEnemyWarning(true);
                    }
                }
            }
        }
	}

	void ShowEnemyWarning(bool isLeft)
	{
		// A tween already running is not restarted, so an enemy that stays off-screen does not
		// reset the fade on every scan.
		if(isLeft && !warningLeft.isInTween)
		{
			warningLeft.FadeTo(0.8f, 0, 2);
		}

		if(!isLeft && !warningRight.isInTween)
		{
			warningRight.FadeTo(0.8f, 0, 2);
		}
	}
    
    /// <summary>
    /// Shows the disable banner with text key "pub006" for disableTime seconds.
    /// </summary>
    public void ShowPartBroken()
    {
        BossDisable.gameObject.SetActive(true);
        lb_Disable.Text = Localization.Instance.GetText("pub006");
        startWarningTime = Time.time;
        onDisableWarning = true;
    }

    public void ShowBreaking()
    {
        BossDisable.gameObject.SetActive(true);
        lb_Disable.Text = Localization.Instance.GetText("pub007");
        startWarningTime = Time.time;
        onDisableWarning = true;
    }

	int bombWarningCount = 0;
	public void ShowBombWarning()
	{
	}
	
	/// <summary>
	/// Each call lowers the count of open bomb warnings. The overlay hides when the count reaches
	/// zero or on forceClose, and the count is clamped back to zero so extra calls cannot drive it
	/// negative.
	/// </summary>
	public void CloseBombWarning(bool forceClose = false)
	{
		bombWarningCount--;
		if(bombWarningCount <= 0 || forceClose)
		{
			bombWarningCount = 0;
			warningBomb.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// This and the next three Show methods turn on one overlay and turn off the rest of the group,
	/// then restart the shared timeout that UpdateGrenadeAndRpg checks.
	/// </summary>
	public void ShowBoomWarning()
	{
		warningGrenade.gameObject.SetActive(false);
		warningRPG.gameObject.SetActive(false);
		warningBomb.gameObject.SetActive(false);
		warningBoom.gameObject.SetActive(true);
		warningJet.gameObject.SetActive(false);
		warningAOE.gameObject.SetActive(false);

		startWarningTime = Time.time;
		onWarning = true;
	}

	public void ShowJetWarning()
	{
		warningGrenade.gameObject.SetActive(false);
		warningRPG.gameObject.SetActive(false);
		warningBomb.gameObject.SetActive(false);
		warningBoom.gameObject.SetActive(false);
		warningJet.gameObject.SetActive(true);
		warningAOE.gameObject.SetActive(false);
		
		startWarningTime = Time.time;
		onWarning = true;
	}

	public void ShowGrenadeWarning()
	{
		warningGrenade.gameObject.SetActive(true);
		warningRPG.gameObject.SetActive(false);
		warningBomb.gameObject.SetActive(false);
		warningBoom.gameObject.SetActive(false);
		warningJet.gameObject.SetActive(false);
		warningAOE.gameObject.SetActive(false);
		
		startWarningTime = Time.time;
		onWarning = true;
	}

	public void ShowOtherWarning()
	{
		warningGrenade.gameObject.SetActive(false);
		warningRPG.gameObject.SetActive(false);
		warningBomb.gameObject.SetActive(false);
		warningBoom.gameObject.SetActive(false);
		warningJet.gameObject.SetActive(false);
		warningAOE.gameObject.SetActive(true);
		
		startWarningTime = Time.time;
		onWarning = true;
	}
	
	public void ShowBossWarning()
	{
	}
    
    /// <summary>
    /// Uses the boss timer, so UpdateBoss hides this overlay after bossWarningTime seconds.
    /// </summary>
    public void ShowGemBotWarning()
    {
        warningGemBot.gameObject.SetActive(true);
        onBossWarning = true;
        startBossWarningTime = Time.time;
    }

    /// <summary>
    /// Sets no timer; the destroy overlay is hidden only when the projectile timeout next expires
    /// or by HideAll.
    /// </summary>
    public void ShowDestory()
    {
        DestoryGemBot.gameObject.SetActive(true);
        warningGemBot.gameObject.SetActive(false);
    }
	
	public void ShowPropsWarning(Action callback)
	{
	}

	/// <summary>
	/// Starts an awardWarningTime countdown; a second call before it ends restarts it and replaces
	/// the pending callback.
	/// </summary>
	public void ShowAwardWarning(Action callback)
	{
		onAwardWarning = true;
		warningAward.gameObject.SetActive (true);
		leftTime = awardWarningTime;
		_awardWarningCallback = callback;
	}

	public void HideAwardWarning()
	{
		warningAward.gameObject.SetActive (false);
		onAwardWarning = false;
	}
	
	public void HideBossWarning()
	{
		warningBoss.gameObject.SetActive(false);
		onBossWarning = false;
	}
	
	public void HidePropsWarning()
	{
		warningProps.gameObject.SetActive(false);
		onPropsWarning = false;
	}

	/// <summary>
	/// Unlike the other projectile Show methods, this leaves the boom, jet and AOE overlays as they
	/// are.
	/// </summary>
	public void ShowRPGWarning()
	{
		warningGrenade.gameObject.SetActive(false);
		warningBomb.gameObject.SetActive(false);
		warningRPG.gameObject.SetActive(true);
		startWarningTime = Time.time;
		onWarning = true;
	}
	
	/// <summary>
	/// Fades both edge indicators to zero and deactivates the listed overlays; the on-flags are
	/// left set, so pending timeouts still run.
	/// </summary>
	public void HideAll()
	{
		warningLeft.FadeTo(0, 0, 0);
		warningRight.FadeTo(0, 0, 0);
        warningRPG.gameObject.SetActive(false);
		warningGrenade.gameObject.SetActive(false);
		warningBoss.gameObject.SetActive(false);
		warningAward.gameObject.SetActive(false);
		warningBomb.gameObject.SetActive(false);
		warningBoom.gameObject.SetActive(false);
		warningJet.gameObject.SetActive(false);
		warningAOE.gameObject.SetActive(false);
        warningGemBot.gameObject.SetActive(false);
        DestoryGemBot.gameObject.SetActive(false);

        BossDisable.gameObject.SetActive(false);
	}

	/// <summary>
	/// Unloads the boss clip asset when the component is destroyed.
	/// </summary>
	void OnDestroy()
	{
		Resources.UnloadAsset (bossEffect);
	}
}
