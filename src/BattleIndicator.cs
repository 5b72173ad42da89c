using System.Collections.Generic;
using Ixvovik;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleIndicator : MonoBehaviour
{
	/// <summary>
	/// Animator trigger names for damage numbers. ShowHitDamage picks one at random with
	/// Random.Range(0, 3), so that upper bound must match this array's length.
	/// </summary>
	private string[] damageNum_anis = new string[]
	{
		"up",
		"left",
		"right"
	};

	/// <summary>
	/// Each damage number shown is appended here. The list is emptied only in OnDestroy, so a
	/// pooled object reused by a later hit may appear in it more than once.
	/// </summary>
	private List<GameObject> _tempList = new List<GameObject>();

	public ComboManager comboManager;

	public WarningIndicator warningIndicator;

	public DamageFromIndicator damageFromIndicator;

	public PlayerBeHitShow playerBeHitShow;

	public HealthIndicator healthIndicator;

	public ProgressBar hpProgress;

	public Text hpText;

	public Text hpTexttotal;

	public Image spProgress;

	/// <summary>
	/// The ten energy segments, indexed 0 to 9. modifyImageColorGrid fills one segment per 2000 SP.
	/// </summary>
	public ProgressBar[] SpProgress;

	/// <summary>
	/// Sound on this object, played once when the gauge reaches ten full segments. Awake disables
	/// it until then.
	/// </summary>
	private AudioSource fullenergy;

	/// <summary>
	/// Latch that stops the full-energy sound from replaying on every SP update while all ten
	/// segments stay full. It is reset whenever fewer than ten segments are full.
	/// </summary>
	private bool isfull;

	public GameObject spEffect;

	public Text spText;

	public GameObject sptitle;

	public Text timmer;

	public GameObject damageNum;

	public CoinCollecter coinCollecter;

	public GameObject teamKill;

	public Color ShootHeadColor;

	public Color ShootColor;

	public Color[] damageColors;

	public GameObject scorePrefab;

	public Text billBoard;

	public FriendScore friendScore;

	public TotalScore totalScore;

	private GameObject damageNumGo;

	private GameObject hitScoreGo;

	/// <summary>
	/// Teammate panels keyed by the id given to AddFixTeamMember. Callbacks for ids not in here are
	/// ignored through TryGetValue.
	/// </summary>
	private Dictionary<int, TeamUnit> teamUnits = new Dictionary<int, TeamUnit>();

	/// <summary>
	/// headScore and commoScore are built in Awake as localized text plus " +{0}". ShowHitScore
	/// fills {0} with the score.
	/// </summary>
	private string headScore;

	private string commoScore;

	private Text energyWarning;

	private bool _showEnergyWarning;

	/// <summary>
	/// Seconds since the energy warning was last enabled. Update keeps adding to it even while no
	/// warning is shown.
	/// </summary>
	private float _warningTimer;

	/// <summary>
	/// Stays true until the switch-sub-weapon tutorial event has been sent, so that event fires at
	/// most once per instance.
	/// </summary>
	private bool spTutorial = true;

	public GameObject btn_weaponchange;

	public ParticleSystem energyEffectShow;

	public ParticleSystem energyEffectShow1;

	public ParticleSystem energyEffectStand1;

	public ParticleSystem energyEffectStand2;

	public GameObject btn_energy;

	public GameObject BreakPart;

	public ProgressBar _BosshpProgressBar;

	public bool ShowEnergyWarning
	{
		get
		{
			return this._showEnergyWarning;
		}
		set
		{
			this._showEnergyWarning = value;
		}
	}

	private void Awake()
	{
		this.HideAll();
		this.commoScore = Localization.Instance.GetText("pub002") + " +{0}";
		this.headScore = Localization.Instance.GetText("pub003") + " +{0}";
		this.fullenergy = base.GetComponent<AudioSource>();
		this.fullenergy.enabled = false;
		// The two tutorial scenes hide the weapon-switch and energy buttons. TUTORIAL_02 also
		// hides the SP gauge, which stops OnPlayerSpChange from redrawing the segments.
		if (Application.loadedLevelName == GameRoot.TUTORIAL_03)
		{
			this.btn_weaponchange.SetActive(false);
			this.btn_energy.SetActive(false);
		}
		if (Application.loadedLevelName == GameRoot.TUTORIAL_02)
		{
			this.btn_weaponchange.SetActive(false);
			this.btn_energy.SetActive(false);
			this.spProgress.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		// In challenge games the HUD is seeded with the player's current SP through the UI
		// manager, instead of waiting for the first change.
		if (GlobalMiscData.Instance.isChallengeGame())
		{
			PVEUIManager.Instance.OnPlayerSpChange(ChallengeManager.Instance.PlayerCurrentSP);
		}
	}

	/// <summary>
	/// Returns each tracked damage number to the default pool at once, but only if it is still in
	/// the pool's spawned set. Numbers the pool already took back after their 1.5 s delay are
	/// skipped, so nothing is despawned twice.
	/// </summary>
	public void DamgaeNumClear()
	{
		foreach (var current in this._tempList)
		{
			if (PoolUtils.GetPool(EPoolType.Default)._spawned.Contains(current.transform))
			{
				PoolUtils.Despawn(current, 0f, EPoolType.Default);
			}
		}
	}

	private void Update()
	{
		// Hides the energy warning once more than one second has passed since EnableEnergyWarning
		// reset the timer.
		this._warningTimer += Time.deltaTime;
		if (this._warningTimer > 1f && this._showEnergyWarning)
		{
			this.DisableEnergyWarning();
			this._warningTimer = 0f;
		}
	}

	private void OnDestroy()
	{
		this._tempList.Clear();
	}

	/// <summary>
	/// Hides the friend score, and shows the total score only in challenge games.
	/// </summary>
	public void Init()
	{
		this.EnableFriendScore(false);
		this.InitTotalScore();
	}

	/// <summary>
	/// Builds a teammate panel from a Resources prefab, parented under teamKill. Dictionary.Add
	/// throws if the same id is added twice.
	/// </summary>
	public void AddFixTeamMember(int id, int lansId, WeaponType type)
	{
		UnityEngine.Object prefab = Resources.Load("Prefabs/Pve/TeamUnit");
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		TeamUnit component = gameObject.GetComponent<TeamUnit>();
		component.Init(lansId, type);
		gameObject.transform.SetParent(this.teamKill.transform, false);
		this.teamUnits.Add(id, component);
	}

	public void OnTeamMemUseSkill(int instanceId, float cd)
	{
		TeamUnit teamUnit = null;
		if (this.teamUnits.TryGetValue(instanceId, out teamUnit))
		{
			teamUnit.CaskSkill(cd);
		}
	}

	public void OnTeamMemBeKill(int instanceId)
	{
		TeamUnit teamUnit = null;
		if (this.teamUnits.TryGetValue(instanceId, out teamUnit))
		{
			teamUnit.OnKill();
		}
	}

	public void OnPlayerHpChange(float curHp, int totalHp, int deltaHp)
	{
		this.hpText.text = ((int)curHp).ToString();
		this.hpTexttotal.text = totalHp.ToString();
		// The bar fill is the HP fraction; for example, 350 of 500 gives 0.7. The text shows
		// current HP truncated to an integer.
		this.hpProgress.SetProgress(curHp / (float)totalHp);
		this.healthIndicator.OnPlayerHpChange(curHp, totalHp, deltaHp);
	}

	/// <summary>
	/// SP above 10000 is handled as a second layer. num takes the remainder over 10000 (12500 gives
	/// 2500); otherwise num is the SP itself.
	/// </summary>
	public void OnPlayerSpChange(float curSp)
	{
		this.WeaponContorlChangeBtn(curSp);
		this.WeaponEnergyEffect(curSp);
		int num = 0;
		if (curSp > 10000f)
		{
			// The tutorial event and the button reveal happen once: in boss Stand mode, during the
			// Switch_SubWeapon phase, the first time SP exceeds 10000.
			if (TaskLevel.Instance.bossMode == BossMode.Stand && GlobalMiscData.TutorialPhase == TutorialPhase.Switch_SubWeapon && this.spTutorial)
			{
				EventDispatcher.SendEvent("SwitchSubWeapon", new object[0]);
				this.spTutorial = false;
				this.btn_weaponchange.SetActive(true);
			}
			if (curSp > 10000f)
			{
				num = (int)curSp - 10000;
			}
		}
		else
		{
			num = (int)curSp;
		}
		this.spText.text = (int)curSp / 200 + "%";
		// The gauge is redrawn only while both it and the HUD are active, so a hidden gauge keeps
		// its old segments until the next change.
		if (this.spProgress.gameObject.activeSelf && base.gameObject.activeSelf)
		{
			this.modifyImageColorGrid(num, curSp);
		}
	}

	/// <summary>
	/// Three tiers. At 20000 or more, Stand2 and the Show burst replace Stand1. From 10000, Stand1
	/// loops, and the Show1 burst plays if it is not already active. Below 10000, all four effects
	/// are hidden. The activeSelf checks start each tier only on entry, so repeated calls within a
	/// tier do not restart the particles.
	/// </summary>
	private void WeaponEnergyEffect(float curSp)
	{
		if (curSp >= 20000f)
		{
			if (!this.energyEffectStand2.gameObject.activeSelf && !this.energyEffectShow.gameObject.activeSelf)
			{
				this.energyEffectStand2.gameObject.SetActive(true);
				this.energyEffectShow.gameObject.SetActive(true);
				this.energyEffectStand1.Stop();
				this.energyEffectStand1.gameObject.SetActive(false);
				this.energyEffectShow.Play();
				this.energyEffectStand2.Play();
			}
		}
		else
		{
			if (curSp >= 10000f)
			{
				if (!this.energyEffectStand1.gameObject.activeSelf)
				{
					this.energyEffectShow.gameObject.SetActive(false);
					this.energyEffectStand2.gameObject.SetActive(false);
					if (!this.energyEffectShow1.gameObject.activeSelf)
					{
						this.energyEffectShow1.gameObject.SetActive(true);
						this.energyEffectShow1.Play();
					}
					this.energyEffectStand1.gameObject.SetActive(true);
					this.energyEffectStand1.Play();
				}
			}
			else
			{
				this.energyEffectShow1.gameObject.SetActive(false);
				this.energyEffectStand1.gameObject.SetActive(false);
				this.energyEffectShow.gameObject.SetActive(false);
				this.energyEffectStand2.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Greys the weapon-switch button when WeaponChangeState is 1 and the first weapon skill is a
	/// Rocket with SP under 10000 or a LightingGun with SP under 500. Otherwise the button is set
	/// to the other colour. Any other weapon type leaves the colour unchanged.
	/// </summary>
	public void WeaponContorlChangeBtn(float curSp)
	{
		AIPlayerBase aIPlayerBase = Ixvovik.ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase;
		if (aIPlayerBase._weaponManager.weaponSkills[0]._type == WeaponType.Rocket)
		{
			if (curSp < 10000f && aIPlayerBase._weaponManager.WeaponChangeState == 1)
			{
				this.btn_weaponchange.GetComponent<Image>().color = new Color(99f / 255f, 99f / 255f, 99f / 255f);
			}
			else
			{
				this.btn_weaponchange.GetComponent<Image>().color = new Color(255f, 255f, 255f);
			}
		}
		if (aIPlayerBase._weaponManager.weaponSkills[0]._type == WeaponType.LightingGun)
		{
			if (curSp < 500f && aIPlayerBase._weaponManager.WeaponChangeState == 1)
			{
				this.btn_weaponchange.GetComponent<Image>().color = new Color(99f / 255f, 99f / 255f, 99f / 255f);
			}
			else
			{
				this.btn_weaponchange.GetComponent<Image>().color = new Color(255f, 255f, 255f);
			}
		}
	}

	/// <summary>
	/// Tints images by their name. Above 10000 SP, "Background" gets opaque orange and "Fill" turns
	/// red; otherwise the background is transparent orange and the fill opaque orange. The fill's
	/// Animator runs only at 20000 or more, so every image named Fill must carry an Animator.
	/// </summary>
	public void modifyImageColor(float curSp, Image[] images)
	{
		Color32 color = new Color32(252, 132, 33, 0);
		Color32 color2 = new Color32(252, 132, 33, 255);
		if (curSp > 10000f)
		{
			color = color2;
			color2 = Color.red;
		}
		for (int i = 0; i < images.Length; i++)
		{
			Image image = images[i];
			if (image.name == "Background")
			{
				if (image.color != color)
				{
					image.color = color;
				}
			}
			else
			{
				if (image.name == "Fill")
				{
					if (image.color != color2)
					{
						image.color = color2;
					}
					if (curSp >= 20000f)
					{
						if (!image.gameObject.GetComponent<Animator>().enabled)
						{
							image.gameObject.GetComponent<Animator>().enabled = true;
						}
					}
					else
					{
						image.gameObject.GetComponent<Animator>().enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Splits SP into 2000-point segments with num = floor(curSp / 2000). For curSp 4500, num is 2.
	/// Segments 0 and 1 are set full with their animation objects shown. Segments 0 to 2 get the
	/// gold fill colour, and segments 9 down to 2 are reset to empty. Segment 2 then animates to
	/// 0.25. At exactly 20000, num is 10: all ten segments are filled and the sound branch runs.
	/// </summary>
	public void modifyImageColorGrid(float curSpFinal, float curSp)
	{
		// The base gauge image is set to a fixed grey on every call.
		this.spProgress.color = new Color(99f / 255f, 99f / 255f, 99f / 255f, 1f);
		int num = (int)Math.Floor((double)(curSp / 2000f));
		for (int i = 0; i < num; i++)
		{
			this.SpProgress[i].SetProgress(1f);
			this.SpProgress[i]._progressAnimation.gameObject.SetActive(true);
		}
		if (num < 10)
		{
			for (int j = 0; j < num + 1; j++)
			{
				this.SpProgress[j].transform.Find("progress_mask/progress").GetComponent<Image>().color = new Color(1f, 0.73333335f, 0.10980392f, 1f);
			}
			for (int k = 9; k > num - 1; k--)
			{
				this.SpProgress[k].SetInitProgress(0f);
			}
			this.SpProgress[num].IsNeedAnimation = true;
			this.SpProgress[num].SetProgress(curSp / 2000f - (float)Math.Floor((double)(curSp / 2000f)));
			// The lambda captures this call's num, so when that segment fills, the callback hides
			// its animation object. It is assigned with =, replacing any earlier handler on that
			// segment.
			this.SpProgress[num].Full = delegate
			{
				this.FullSpAniamtion(num);
			};
			// Having fewer than ten full segments re-arms the full-energy sound.
			this.isfull = false;
		}
		if (num == 10 && !this.isfull)
		{
			this.fullenergy.enabled = true;
			this.fullenergy.Play();
			this.isfull = true;
		}
	}

	private void FullSpAniamtion(int spIndex)
	{
		this.SpProgress[spIndex]._progressAnimation.gameObject.SetActive(false);
	}

	public void OnTeamMemHpChange(int instanceId, float newPercent)
	{
		TeamUnit teamUnit = null;
		if (this.teamUnits.TryGetValue(instanceId, out teamUnit))
		{
			teamUnit.SetHpPercent(newPercent);
		}
	}

	/// <summary>
	/// Shows the hit direction, then walks the attacker's skill list. Type 4 plays the claw effect
	/// and type 5 the jet effect. The first skill of any other type ends the walk, so skills after
	/// it are ignored.
	/// </summary>
	public void OnPlayerBeHit(Pawn ac, ActionController player)
	{
		this.damageFromIndicator.Show(ac, player);
		for (int i = 0; i < ac.ConfigData.skills.Count; i++)
		{
			int skillType = ac.ConfigData.skills[i].skillType;
			if (skillType == 4)
			{
				this.playerBeHitShow.clawHit();
			}
			else
			{
				if (skillType != 5)
				{
					break;
				}
				this.playerBeHitShow.JetHit();
			}
		}
	}

	public void ClearTmpText()
	{
		for (int i = 0; i < this._tempList.Count; i++)
		{
			this._tempList[i].SetActive(false);
		}
	}

	/// <summary>
	/// Maps the world hit point to viewport coordinates with the game camera, then back to world
	/// space with the UI camera, so the pooled label sits over the hit on the UI. Crits are drawn
	/// at 1.5 scale. The colour comes from damageColors by body part (Head 0, Chest 1, anything
	/// else 2), so the array needs three entries. The pool takes the label back after 1.5 seconds.
	/// </summary>
	public void ShowHitDamage(int damage, Vector3 position, BodyType type = BodyType.Chest, bool isCrit = false)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		GameObject gameObject = PoolUtils.Spawn(this.damageNum, EPoolType.Default);
		Vector3 position2 = PVECameraController.Instance.Core.WorldToViewportPoint(position);
		gameObject.transform.position = PVECameraController.Instance.UICamera.ViewportToWorldPoint(position2);
		gameObject.transform.SetParent(base.transform);
		Animator componentInChildren = gameObject.GetComponentInChildren<Animator>();
		// Random.Range with ints excludes its upper bound, so the index is 0, 1 or 2.
		componentInChildren.SetTrigger(this.damageNum_anis[UnityEngine.Random.Range(0, 3)]);
		Text componentInChildren2 = gameObject.GetComponentInChildren<Text>();
		if (isCrit)
		{
			componentInChildren2.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}
		else
		{
			componentInChildren2.rectTransform.localScale = Vector3.one;
		}
		componentInChildren2.text = damage.ToString();
		switch (type)
		{
		case BodyType.Head:
		{
			componentInChildren2.color = this.damageColors[0];
			break;
		}
		case BodyType.Chest:
		{
			componentInChildren2.color = this.damageColors[1];
			break;
		}
		default:
		{
			componentInChildren2.color = this.damageColors[2];
			break;
		}
		}
		// Reset after SetParent, which by default keeps world scale and so can leave a different
		// local scale.
		gameObject.transform.localScale = Vector3.one;
		this._tempList.Add(gameObject);
		PoolUtils.Despawn(gameObject, 1.5f, EPoolType.Default);
	}

	/// <summary>
	/// Uses the same viewport mapping as ShowHitDamage. Headshots use the headScore format and
	/// ShootHeadColor; other hits use commoScore and ShootColor. This method never hides or pools
	/// the label.
	/// </summary>
	private void ShowHitScore(bool headshoot, int score, Vector3 hitPoint)
	{
		Color c = new Color(0.8862745f, 0.57254905f, 0.45882353f);
		// The score label is made from scorePrefab on the first score and moved to each later hit.
		if (this.hitScoreGo == null)
		{
			this.hitScoreGo = UnityEngine.Object.Instantiate<GameObject>(this.scorePrefab);
			this.hitScoreGo.transform.SetParent(base.transform, false);
		}
		GameObject hitScoreGo = this.hitScoreGo;
		Vector3 position = PVECameraController.Instance.Core.WorldToViewportPoint(hitPoint);
		hitScoreGo.transform.position = PVECameraController.Instance.UICamera.ViewportToWorldPoint(position);
		Text componentInChildren = this.hitScoreGo.GetComponentInChildren<Text>();
		if (headshoot)
		{
			componentInChildren.text = string.Format(this.headScore, score);
			componentInChildren.color = this.ShootHeadColor;
		}
		else
		{
			componentInChildren.text = string.Format(this.commoScore, score);
			componentInChildren.color = this.ShootColor;
		}
	}

	public void ShowComboInfo(int comboLevel, int score, bool headshoot, Vector3 hitPoint, BattleDataManager data)
	{
		// A negative score skips the floating label but still updates the combo display.
		if (score >= 0)
		{
			this.ShowHitScore(headshoot, score, hitPoint);
		}
		this.comboManager.ShowComboInfo(comboLevel, score, headshoot, hitPoint, data);
	}

	public void OnTeamKill(int id, string tag)
	{
		TeamUnit teamUnit = null;
		if (this.teamUnits.TryGetValue(id, out teamUnit))
		{
			teamUnit.Kill(tag);
		}
	}

	public void OnKillTarget(Pawn victim)
	{
	}

	public void HideAll()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Activates the HUD and resets the warning, health and hit-effect children to hidden, so a
	/// re-shown HUD does not carry old effects.
	/// </summary>
	public void Show()
	{
		base.gameObject.SetActive(true);
		this.warningIndicator.HideAll();
		this.healthIndicator.HideAll();
		this.playerBeHitShow.HideAll();
	}

	public void ShowBossWarning()
	{
		this.warningIndicator.ShowBossWarning();
	}

	public void ShowAwardWarning(Action callback)
	{
		this.warningIndicator.ShowAwardWarning(callback);
	}

	public void ShowPropsWarning(Action callback)
	{
		this.warningIndicator.ShowPropsWarning(callback);
	}

	public void EnableCoinCollecter(bool isEnable)
	{
	}

	public void EnableFriendScore(bool bEnable)
	{
		this.friendScore.gameObject.SetActive(bEnable);
	}

	/// <summary>
	/// A null totalScore reference is skipped.
	/// </summary>
	private void InitTotalScore()
	{
		if (this.totalScore != null)
		{
			this.totalScore.gameObject.SetActive(GlobalMiscData.Instance.isChallengeGame());
		}
	}

	/// <summary>
	/// Resetting the timer gives the warning a full second before Update hides it. The child must
	/// be named EnergyWarning.
	/// </summary>
	public void EnableEnergyWarning()
	{
		GameObject gameObject = base.transform.FindChild("EnergyWarning").gameObject;
		gameObject.SetActive(true);
		this._warningTimer = 0f;
		this._showEnergyWarning = true;
	}

	public void DisableEnergyWarning()
	{
		GameObject gameObject = base.transform.FindChild("EnergyWarning").gameObject;
		gameObject.SetActive(false);
		this._showEnergyWarning = false;
	}

	/// <summary>
	/// Shows the boss bar on first use and passes HP to SetProgress as given. Unlike
	/// OnPlayerHpChange, it does not divide by a total.
	/// </summary>
	public void BossHPUI(float HP)
	{
		this._BosshpProgressBar.gameObject.SetActive(true);
		this._BosshpProgressBar.SetProgress(HP);
	}
}
