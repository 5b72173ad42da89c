using System.Collections.Generic;
using System.Reflection;
using Ixvovik;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	[CollectionDefinition("Battle", DisableParallelization = true)]
	public class BattleCollection
	{
	}

	/// <summary>
	/// The single-player battle: a player and bots built from the game's components, the battle UI and
	/// level from their prefabs, config rows from the shipped database.
	/// </summary>
	[Collection("Battle")]
	public class BattleTests : System.IDisposable
	{
		static readonly List<GameObject> made = new List<GameObject>();

		static GameObject Made(GameObject go)
		{
			made.Add(go);
			return go;
		}

		/// <summary>Takes this test's soldiers, bots and guns out of the scene and ends its stage.</summary>
		public void Dispose()
		{
			foreach (GameObject go in made)
			{
				Object.Destroy(go);
			}
			made.Clear();
			TaskManager.Instance.Clear();
			PVEGameEvents.ClearEvents();
			ActorManager.Instance.Clear();
			Pawn.AlivedPawns.Clear();
			Engine.RunFrame();
		}

		public BattleTests()
		{
			Assert.NotNull(DBManager.Instance);
			DataStore.Instance.InitPlayerTables();
			// A campaign stage: single-player, not PvP.
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
			PvpManager.IsPvPMode = false;
			if (PVEUIManager.Instance == null)
			{
				// The battle UI prefab, shown as in battle: its weapon-change button carries an Image, the hit
				// score and damage number prefabs a Text (and an Animator), the damage colours are set.
				BattleIndicator indicator = Load<PVEUIManager>("Prefabs/Pve/PVEUIManager").indicator;
				indicator.gameObject.SetActive(true);
				indicator.btn_weaponchange.AddComponent<UnityEngine.UI.Image>();
				indicator.damageColors = new Color[3];
				// The segmented energy bar is not laid out here.
				indicator.spProgress.gameObject.SetActive(false);
				foreach (GameObject prefab in new[] { indicator.scorePrefab, indicator.damageNum })
				{
					GameObject text = new GameObject("Text");
					text.transform.SetParent(prefab.transform, false);
					text.AddComponent<UnityEngine.UI.Text>();
					text.AddComponent<Animator>();
				}
			}
			if (PVECameraController.Instance == null)
			{
				// The battle camera: a Camera with its controller, and the UI camera the controller spawns.
				GameObject camera = new GameObject("Camera");
				camera.AddComponent<Camera>();
				PVECameraController controller = camera.AddComponent<PVECameraController>();
				typeof(PVECameraController).GetField("_uiCamera", BindingFlags.Instance | BindingFlags.NonPublic)
					.SetValue(controller, new GameObject("UI_Camera").AddComponent<Camera>());
			}
			if (PVELevelManager.Instance == null)
			{
				Load<PVELevelManager>("Stage/PVELevelManager");
			}
			if (TaskLevel.Instance == null)
			{
				Load<TaskLevel>("Stage/TaskLevel");
			}
			PVEGameManager.Instance.ClearBattleData();
			Pawn.AlivedPawns.Clear();
		}

		static T Load<T>(string path) where T : Component
		{
			return ((GameObject)Object.Instantiate(Resources.Load(path))).GetComponent<T>();
		}

		static void Frames(float seconds)
		{
			for (float t = 0; t < seconds; t += Engine.FrameTime)
			{
				Engine.RunFrame();
			}
		}

		/// <summary>The local player as Soldier_PVE carries it: animation, movers, squad, weapons, AIPlayer and
		/// ActionController, woken together as a loaded prefab is; then its weapon manager is bound as OnBorn does.</summary>
		static ActionController Player(ActorData data)
		{
			GameObject go = Made(new GameObject("Soldier"));
			go.SetActive(false);
			go.AddComponent<Animator>();
			go.AddComponent<AniAgent>();
			go.AddComponent<NavMeshAgent>();
			go.AddComponent<PVEMoveAgent>();
			go.AddComponent<LansquenetManager>();
			go.AddComponent<PVEWeaponManager>();
			go.AddComponent<AIPlayer>();
			ActionController ac = go.AddComponent<ActionController>();
			go.SetActive(true);
			ac.InitWithData(data);
			ac._aiAgent._weaponManager.Init(ac, ac._hand, ac._back);
			ActorManager.Instance.RegisterActor(ac, GROUP_ID.LocalPlayer);
			return ac;
		}

		/// <summary>A part of a prefab: the blank asset Resources gives for a path, named by its last part.</summary>
		static GameObject Part(string path, Transform parent)
		{
			GameObject part = (GameObject)Resources.Load(path);
			part.transform.SetParent(parent, false);
			return part;
		}

		/// <summary>The prefab Characters/Prefabs/Bots/Soldier_Bot (BotBase row 101): a rig with a ragdoll bone, a
		/// head and a chest hit box, an HP panel over a UI point, and the bot's components in a prefab's order.</summary>
		static GameObject BotPrefab()
		{
			const string path = "Characters/Prefabs/Bots/Soldier_Bot";
			GameObject prefab = (GameObject)Resources.Load(path);
			if (prefab.GetComponent<ActionController>() != null)
			{
				return prefab;
			}
			Part(path + "/Bone001", Part(path + "/Dummy001", prefab.transform).transform).AddComponent<Rigidbody>();
			foreach (BodyType part in new[] { BodyType.Head, BodyType.Chest })
			{
				GameObject box = Part(path + "/" + part, prefab.transform);
				box.AddComponent<BoxCollider>();
				box.AddComponent<HitTriggerAgent>().bodyType = part;
			}
			GameObject panel = (GameObject)Resources.Load("Prefabs/UI/BotHpPanel");
			panel.AddComponent<RectTransform>();
			GameObject mask = Part("Prefabs/UI/BotHpPanel/progress_mask", panel.transform);
			mask.AddComponent<RectTransform>();
			Part("Prefabs/UI/BotHpPanel/progress", mask.transform).AddComponent<RectTransform>();
			panel.AddComponent<Ixvovik.ProgressBar>();
			prefab.AddComponent<Animator>();
			prefab.AddComponent<AniAgent>();
			prefab.AddComponent<RagdollAgent>();
			prefab.AddComponent<NavMeshAgent>();
			prefab.AddComponent<BotMoveAgent>();
			prefab.AddComponent<PVEWeaponManager>();
			UIAgent ui = prefab.AddComponent<UIAgent>();
			ui.panelPrefab = panel;
			ui._uiPointTransform = Part(path + "/UIPoint", prefab.transform).transform;
			prefab.AddComponent<BotAgent>();
			prefab.AddComponent<ActionController>();
			return prefab;
		}

		/// <summary>A campaign bot from its prefab, alive in the level.</summary>
		static ActionController Bot(ActorData data)
		{
			ActionController ac = Made((GameObject)Object.Instantiate(BotPrefab())).GetComponent<ActionController>();
			ac.InitWithData(data);
			ActorManager.Instance.RegisterActor(ac, GROUP_ID.Enemy);
			Pawn.AlivedPawns.Add(ac);
			return ac;
		}

		static ActorData BotData(int hp, float armor = 0)
		{
			return new ActorData { hp = hp, armor = armor, damagePercent = 1, level = 1, rewardScoreFactor = 1 };
		}

		/// <summary>The gun CreateWeaponByDetail makes from a WeaponInfo row, held by owner.</summary>
		static HWeapon Gun(ActionController owner, int weaponId)
		{
			HWeapon gun = Load<HWeaponBase>("PVE/Guns/HWeaponBase");
			Made(gun.gameObject);
			gun.Init(owner, owner._aiAgent._weaponManager);
			gun.InitWeaponData(DAO<Ixvovik.WeaponInfo>.GetById(weaponId));
			return gun;
		}

		static RaycastHit HitOn(ActionController target, BodyType part, float distance)
		{
			Collider box = target.transform.Find(part.ToString()).GetComponent<Collider>();
			return new RaycastHit { collider = box, distance = distance, point = Vector3.zero };
		}

		/// <summary>The player's weapon skill as CreateSkillById makes it (the RPG prefab, skill row 1201).</summary>
		static void WeaponSkill(ActionController player)
		{
			HSkillRoutine rpg = Load<RPG>("Prefabs/Skill/RPG");
			rpg.InitWithData(player._aiAgent, DAO<SkillBase>.GetById(1201), 0, 0);
			player._aiAgent._weaponManager.WeaponSkills.Add(rpg);
		}

		static ActionController ArmedPlayer(int sp = 0)
		{
			ActionController player = Player(new ActorData { hp = 1000, sp = sp, totalSp = 20000 });
			WeaponSkill(player);
			return player;
		}

		[Fact]
		public void ShotOnABotHeadTakesWeaponScaleArmorAndPaysEnergy()
		{
			ActionController player = ArmedPlayer();
			ActionController bot = Bot(BotData(1000, 500));
			HWeapon gun = Gun(player, 101001);
			WeaponBulletInfo bullet = DAO<WeaponBulletInfo>.GetInfoWithCondition("WeaponBulletInfo", "id", 10100101);
			int damageBefore = PVEGameManager.Instance.DataManager.UserDamage;

			gun.OnHitPawn(HitOn(bot, BodyType.Head, 10), Vector3.forward, false);

			// hurt 30 x head 2 within full-damage range = 60; armour 500 leaves (int)(60 * 10000 / 10500) = 57.
			Assert.Equal(60f, bullet.head_scale * gun.WeaponManager);
			Assert.Equal(1000 - 57, bot._hitPoint.Value);
			Assert.Equal(57, PVEGameManager.Instance.DataManager.UserDamage - damageBefore);
			Assert.Equal((int)(25 * bullet.head_scale * bullet.energy_factor), player.ConfigData.sp);
			Assert.Contains(bot, Pawn.AlivedPawns);
		}

		/// <summary>Row 10100101: head 2 / 3 crit, chest 1, limb 0.8; full damage up to 20, half at 60 and beyond.</summary>
		[Theory]
		[InlineData(BodyType.Head, false, 20f, 2f)]
		[InlineData(BodyType.Head, true, 100f, 1.5f)]
		[InlineData(BodyType.Chest, false, 40f, 0.75f)]
		[InlineData(BodyType.Limb, false, 5f, 0.8f)]
		[InlineData(BodyType.None, false, 60f, 0f)]
		public void HurtScaleTakesThePartCritAndRange(BodyType part, bool crit, float distance, float scale)
		{
			WeaponAttackInfo info = new WeaponAttackInfo();
			info.InitWithWeaponBulletInfo(DAO<WeaponBulletInfo>.GetInfoWithCondition("WeaponBulletInfo", "id", 10100101));
			Assert.Equal(scale, info.GetHurtInfo(distance, part, crit), 3);
		}

		/// <summary>A hit of 100: armour divides it by 1 + armour / 10000, damagePercent scales it unless the
		/// bot is stricked, whose strike damage factor multiplies it instead.</summary>
		[Theory]
		[InlineData(0f, 1f, false, 100)]
		[InlineData(500f, 1f, false, 95)]
		[InlineData(0f, 0.5f, false, 50)]
		[InlineData(500f, 0.5f, true, 142)]
		public void BotHitLosesArmourImmunityAndStrikeShare(float armor, float damagePercent, bool stricked, int lost)
		{
			ActorData data = BotData(1000, armor);
			data.damagePercent = damagePercent;
			data.st = 10;
			data.strick.sDamageFactor = 1.5f;
			ActionController bot = Bot(data);
			if (stricked)
			{
				bot.StrickChange(-10);
			}
			// A fellow bot's shot: the damage its gun hands over after the victim's immunity.
			ActionController shooter = Bot(BotData(100));
			int hurt = bot.GetImmunedDamage(100);
			Assert.False(((AIBehaviorAgent)bot._aiAgent).checkThisDamageWillBeDie(hurt));

			bot.OnHit(shooter, hurt, Vector3.zero, Vector3.forward, BodyType.Chest, null, false);

			Assert.Equal(1000 - lost, bot._hitPoint.Value);
		}

		[Fact]
		public void KillingShotCountsTheKillAndPaysTheKillBonusOnce()
		{
			ActionController player = ArmedPlayer();
			ActionController bot = Bot(BotData(30));
			HWeapon gun = Gun(player, 101001);
			BattleDataManager battle = PVEGameManager.Instance.DataManager;
			int kills = battle.KillCount;
			List<TaskEventData> killed = new List<TaskEventData>();
			Task.EventHandler onKill = e => killed.Add(e);
			TaskManager.Instance.onKill += onKill;
			player.LastKillTime = -100;

			Assert.True(((AIBehaviorAgent)bot._aiAgent).checkThisDamageWillBeDie(60));
			gun.OnHitPawn(HitOn(bot, BodyType.Chest, 10), Vector3.forward, false);
			int spAfterKill = player.ConfigData.sp;
			gun.OnHitPawn(HitOn(bot, BodyType.Chest, 10), Vector3.forward, false);
			TaskManager.Instance.onKill -= onKill;

			Assert.False(bot.IsAlived);
			Assert.DoesNotContain(bot, Pawn.AlivedPawns);
			Assert.Equal(kills + 1, battle.KillCount);
			Assert.Equal(1, battle.CurrentCombo);
			Assert.Single(killed);
			Assert.Same(bot, killed[0].victim);
			// 25 per unit of energy (chest 1 x factor 40) and 300 for the kill, once only.
			Assert.Equal(1000 + 300, spAfterKill);
			Assert.Equal(spAfterKill, player.ConfigData.sp);
		}

		[Fact]
		public void KillsWithinEightSecondsChainACombo()
		{
			ActionController player = ArmedPlayer();
			HWeapon gun = Gun(player, 101001);
			BattleDataManager battle = PVEGameManager.Instance.DataManager;
			player.LastKillTime = -100;

			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Head, 100), Vector3.forward, false);
			Frames(2);
			// The battle's best headshot streak holds the running one.
			Assert.Equal(1, battle.ClientData.UserMaxHeadshotCombo);
			int sp = player.ConfigData.sp;
			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Head, 100), Vector3.forward, false);
			int comboSp = player.ConfigData.sp - sp;
			Assert.Equal(2, battle.CurrentCombo);
			Assert.Equal(2, battle.CurrentHeadshotCombo);
			Assert.Equal(2, battle.ClientData.UserMaxHeadshotCombo);
			Frames(8.1f);
			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Chest, 100), Vector3.forward, false);

			Assert.Equal(1, battle.CurrentCombo);
			Assert.Equal(0, battle.CurrentHeadshotCombo);
			Assert.True(battle.MaxCombo >= 2);
			// Head energy 2 x 40 x 25, the kill 300 and the running combo 200.
			Assert.Equal(2000 + 300 + 200, comboSp);
		}

		/// <summary>A thrown grenade that first strikes something it doesn't go off on (a crate) stays live and lands on
		/// the ground it reaches next, where it waits to go off.</summary>
		[Fact]
		public void GrenadeStaysLivePastAContactItIgnores()
		{
			GameObject grenade = Made(new GameObject("Grenade"));
			Rigidbody body = grenade.AddComponent<Rigidbody>();
			body.useGravity = false;
			grenade.AddComponent<BoxCollider>();
			grenade.AddComponent<AutoRotate>();
			grenade.AddComponent<GrenadeController>().Fire(Vector3.zero);
			Made(new GameObject("Crate")).AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 3);
			GameObject ground = Made(new GameObject("Ground"));
			ground.layer = 10;
			ground.AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 6);

			body.velocity = new Vector3(0, 0, 10);
			Frames(1);

			Assert.True(body.isKinematic);
			Assert.InRange(grenade.transform.position.z, 4.5f, 5.5f);
		}

		[Fact]
		public void EnergyStopsAtTheBarsTotal()
		{
			ActionController player = ArmedPlayer(19900);
			HWeapon gun = Gun(player, 101001);
			player.LastKillTime = -100;

			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Chest, 100), Vector3.forward, false);

			Assert.Equal(20000, player.ConfigData.sp);
		}

		/// <summary>Stage 11010 begun as GameRoutine.StartGame begins it; the stage's results are listed as the
		/// game events announce them (true a win).</summary>
		static List<bool> StartStage()
		{
			List<bool> results = new List<bool>();
			PVEGameEvents.Instance.OnGameWin += (s, a) => results.Add(true);
			PVEGameEvents.Instance.OnGameLose += (s, a) => results.Add(false);
			TaskManager.Instance.ResetTaskWithStageId(11010);
			TaskLevel.Instance.StartSpawnEnemy();
			TaskManager.Instance.OnGameStart(new TaskEventData());
			return results;
		}

		static void Die(ActionController player)
		{
			player._hitPoint.Value = 0;
			TaskManager.Instance.OnKill(new TaskEventData { victim = player });
		}

		/// <summary>Stage 11010's rows: clear the level (ctype 1), a headshot and a time star, death loses (ctype 2).</summary>
		[Fact]
		public void StageIsWonWhenAllBotsAreDeadAndLostWhenThePlayerDied()
		{
			ActionController player = Player(new ActorData { hp = 100 });
			ActionController bot = Bot(BotData(10));
			List<bool> results = StartStage();
			Assert.Equal(3, TaskManager.CurrentStageTaskList.Count);

			Frames(0.2f);
			Assert.Empty(results);
			bot.killSelf();
			Frames(0.2f);
			Assert.Equal(new List<bool> { true }, results);
			// A bot that died with no kill to report (the God button's killSelf) is the win close-up's target.
			Assert.Same(bot, ((TaskKillAll)TaskManager.CurrentStageTaskList.Find(t => t is TaskKillAll)).lastKilled);

			// Next round: no bot is left but the player is dead too; a win needs a living player, so the
			// loss further down the list decides.
			TaskManager.Instance.ResetTaskWithStageId(11010);
			TaskManager.Instance.OnGameStart(new TaskEventData());
			Die(player);
			Frames(0.2f);
			Assert.Equal(new List<bool> { true, false }, results);
		}

		[Fact]
		public void RevivalReopensALostStage()
		{
			ActionController player = Player(new ActorData { hp = 100 });
			ActionController bot = Bot(BotData(10));
			List<bool> results = StartStage();
			Die(player);
			Frames(0.2f);

			TaskManager.Instance.OnRevival();
			player._hitPoint.Value = 100;
			Frames(0.2f);
			Assert.Equal(new List<bool> { false }, results);
			bot.killSelf();
			Frames(0.2f);
			Assert.Equal(new List<bool> { false, true }, results);
		}

		/// <summary>Stage 11010's third star: a head shot on each soldier its level config sends meets its headshot goal
		/// (a headshot counts once a kill).</summary>
		[Fact]
		public void HeadshotsOnTheSoldiersTheStageSendsMeetItsHeadshotGoal()
		{
			HWeapon gun = Gun(ArmedPlayer(), 101001);
			StartStage();
			TaskLevel config = ((GameObject)Resources.Load("Stage/Chapter1/0101/LevelConfig")).GetComponent<TaskLevel>();
			foreach (SpawnItem soldier in config._waves[0].spawnItems)
			{
				gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Head, 100), Vector3.forward, false);
			}
			Assert.True(TaskManager.CurrentStageTaskList.Find(t => t is TaskHeadshot).IsComplete);
		}

		/// <summary>The sweep pop-up as the survival page's sweep button opens it (RaidBtnClicked), the page itself its
		/// parent: it shows the stage's sweeps left and closes.</summary>
		[Fact]
		public void SweepPopUpOpensFromTheSurvivalPageAndCloses()
		{
			RaidPopPage raid = Load<RaidPopPage>("Prefabs/UI/PopPages_zy/RaidPopPage_zy");
			Made(raid.gameObject);
			SurvivalModePage page = ((GameObject)Resources.Load("Prefabs/UI/SurvivalModePage_zy")).GetComponent<SurvivalModePage>();
			raid.Init(new StageSelect(1, ChapterType.Normal, 1, LevelType.Normal), page);
			Assert.Equal("10/10", raid.raidInfo.attempts.Text);
			raid.OnCloseBtnClicked();
		}

		/// <summary>Medkit row 1002 on a bot of skill power 50: first cool-down 1 s, then 10 s; after its 1 s
		/// prepare it heals 100 + 2 x 50.</summary>
		[Fact]
		public void MedkitCastsAfterItsPrepareHealsAndCoolsDown()
		{
			Player(new ActorData { hp = 1000 });
			ActionController bot = Bot(BotData(1000));
			PVEWeaponManager weapons = bot._aiAgent._weaponManager;
			weapons.Init(bot, bot.transform);
			weapons.InitBotSkill(new List<EquipSkill> { new EquipSkill((int)SkillType.Cure, 1002, 99, 0) }, 50);
			bot.HPChange(-500);

			weapons.UseSkillById(1002, null);
			Frames(1.5f);
			Assert.Equal(500f, bot._hitPoint.Value);

			weapons.UseSkillById(1002, null);
			Frames(0.9f);
			Assert.Equal(500f, bot._hitPoint.Value);
			Frames(0.2f);
			Assert.Equal(700f, bot._hitPoint.Value);

			Frames(1);
			weapons.UseSkillById(1002, null);
			Frames(2);
			Assert.Equal(700f, bot._hitPoint.Value);

			Frames(7.5f);
			weapons.UseSkillById(1002, null);
			Frames(1.2f);
			Assert.Equal(900f, bot._hitPoint.Value);
		}

		static SpawnWaveConfig Wave(SpawnWaveActiveType type, int cap, float delay)
		{
			return new SpawnWaveConfig
			{
				activeType = type, checkMaxAliveBotInScene = cap, waveDelay = delay, spawnQueueType = SpawnQueueType.SQUAD,
				spawnItems = new SpawnItem[0], vehicleSpawns = new VehicleItem[0], randomGroup = new RandomGroupItem[0],
			};
		}

		/// <summary>A squad wave waits until the living bots leave it room under its cap; a timer wave waits its
		/// delay; the level has finished spawning once both are through.</summary>
		[Fact]
		public void WavesWaitForRoomAndTheirTimeBeforeTheLevelFinishesSpawning()
		{
			Player(new ActorData { hp = 100 });
			List<ActionController> bots = new List<ActionController>();
			for (int i = 0; i < 6; i++)
			{
				bots.Add(Bot(BotData(10)));
			}
			Object.Destroy(TaskLevel.Instance.gameObject);
			Engine.RunFrame();
			TaskLevel level = Load<TaskLevel>("Stage/TaskLevel");
			Made(level.gameObject);
			SpawnWaveConfig squad = Wave(SpawnWaveActiveType.AUTO, 5, 0);
			SpawnWaveConfig timer = Wave(SpawnWaveActiveType.TIMER, 0, 3);
			level._waves = new[] { squad, timer };
			level.StartSpawnEnemy();

			Frames(1);
			Assert.False(squad.IsFinished);
			bots[0].killSelf();
			Frames(0.5f);
			Assert.True(squad.IsFinished);
			Assert.False(level.IsFinishSpawn);
			Frames(1.7f);
			Assert.True(timer.IsFinished);
			Assert.True(level.IsFinishSpawn);
		}

		/// <summary>A wave at level 1 of two soldiers of row 101 (level 2, health factor 1.5, BotProp 1), the second
		/// a second later: each comes from its prefab with the stats of level 3.</summary>
		[Fact]
		public void WaveSpawnsItsBotsWithTheStatsOfTheirLevel()
		{
			Player(new ActorData { hp = 100 });
			BotPrefab();
			Object.Destroy(TaskLevel.Instance.gameObject);
			Engine.RunFrame();
			TaskLevel level = Load<TaskLevel>("Stage/TaskLevel");
			Made(level.gameObject);
			GameObject point = Made(new GameObject("SpawnPoint"));
			SpawnWaveConfig wave = Wave(SpawnWaveActiveType.AUTO, 5, 0);
			wave.incLevel = 1;
			wave.spawnItems = new[]
			{
				new SpawnItem { _spawnPoint = point, _dbId = 101 },
				new SpawnItem { _spawnPoint = point, _dbId = 101, _intervalTime = 1 },
			};
			level._waves = new[] { wave };
			level.StartSpawnEnemy();

			Frames(0.5f);
			Assert.Single(Pawn.AlivedPawns);
			Assert.False(level.IsFinishSpawn);
			Frames(1);
			List<Pawn> bots = new List<Pawn>(Pawn.AlivedPawns);
			bots.ForEach(b => Made(b.gameObject));
			Assert.Equal(2, bots.Count);
			Assert.True(level.IsFinishSpawn);
			ActorData data = bots[1].ConfigData;
			Assert.Equal(3, data.level);
			Assert.Equal((int)((100 + 10 * 3) * 1.5f), data.hp);
			Assert.Equal(data.hp, bots[1]._hitPoint.Value);
			Assert.Equal(50 + 5 * 3, data.armor);
			Assert.Equal(10 + 2 * 3, data.weaponDamage);
			Assert.Equal(60, data.aiHitPercent);
			Assert.Contains((ActionController)bots[1], ActorManager.Instance.AllActorsDict[GROUP_ID.Enemy]);
		}

		/// <summary>A second level loaded while one runs removes itself; the running level stays the one the game
		/// reaches.</summary>
		[Fact]
		public void ASecondLevelRemovesItselfAndLeavesTheRunningOne()
		{
			TaskLevel level = TaskLevel.Instance;
			Made(Load<TaskLevel>("Stage/TaskLevel").gameObject);
			Engine.RunFrame();
			Assert.NotNull(level);
			Assert.Same(level, TaskLevel.Instance);
		}

		/// <summary>Gun 101001 in a bot's hands: 8 shots a second, a clip of 30, 2 s to reload.</summary>
		[Fact]
		public void ReloadIsRefusedWhenFullJustAfterAShotOrWhileReloading()
		{
			Player(new ActorData { hp = 1000 });
			ActionController bot = Bot(BotData(1000));
			bot._aiAgent._weaponManager.Init(bot, bot.transform);
			HWeapon gun = Gun(bot, 101001);
			Frames(0.4f);
			Assert.False(gun.Reload());

			gun.StartFire();
			Frames(0.5f);
			gun.StopFire();
			Assert.InRange(gun.CurrAmmo, 1, 29);
			Assert.False(gun.Reload());
			Frames(0.35f);
			Assert.True(gun.Reload());
			Assert.False(gun.Reload());
			Frames(2.1f);
			Assert.False(gun.IsReloading);
			Assert.Equal(30, gun.CurrAmmo);
		}

		/// <summary>A second battle camera controller is destroyed at once and leaves the first one the Instance.</summary>
		[Fact]
		public void ASecondCameraControllerLeavesTheFirstInPlace()
		{
			PVECameraController first = PVECameraController.Instance;
			GameObject second = Made(new GameObject("Camera"));
			second.AddComponent<Camera>();
			second.AddComponent<PVECameraController>();
			Engine.RunFrame();
			Assert.NotNull(first);
			Assert.Same(first, PVECameraController.Instance);
		}

		[Fact]
		public void PickedUpItemsAreUsedBeforeOwnedOnes()
		{
			ActorData data = new ActorData { hp = 100 };
			data.skills.Add(new EquipSkill(0, 1002, 1, 0));
			ActionController player = Player(data);
			EquipSkill kit = player.SkillMap[1002];

			player.PickedUpSkill(1002);
			player.ConsumeSkill(1002);
			Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { kit.OriginCount, kit.PickedCount, kit.UsedCount, kit.RealUsedCount });
			player.ConsumeSkill(1002);
			player.ConsumeSkill(1002);
			Assert.Equal(new[] { 0, 0, 2, 1 }, new[] { kit.OriginCount, kit.PickedCount, kit.UsedCount, kit.RealUsedCount });
			// The stage end reports item 1002 as prop 3021: used from stock | used in all.
			PVEGameManager.Instance.InitSkills(data.skills);
			Assert.Equal("3021=1|2", PVEGameManager.Instance.GetPropsParamString());
		}

		/// <summary>The battle's item buttons: a repeated item keeps its one button, and the next items take the next
		/// free slots.</summary>
		[Fact]
		public void ItemButtonsFillTheSlotsInOrderOncePerItem()
		{
			BattleControl control = PVEUIManager.Instance.control;
			Dictionary<int, SkillUIItem> buttons = (Dictionary<int, SkillUIItem>)typeof(BattleControl)
				.GetField("skillMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
			try
			{
				control.InitItemCount(new List<EquipSkill>
				{
					new EquipSkill(0, 1002, 1, 0), new EquipSkill(0, 1002, 1, 0), new EquipSkill(0, 1104, 1, 0), new EquipSkill(0, 1105, 1, 0),
				});
				Assert.Same(control.positions[1], buttons[1104].transform.parent);
				Assert.Same(control.positions[2], buttons[1105].transform.parent);
			}
			finally
			{
				foreach (SkillUIItem button in buttons.Values)
				{
					Object.Destroy(button.gameObject);
				}
				buttons.Clear();
			}
		}

		/// <summary>The soldier's battle data as GameRoutine builds it from player 39's role and items.</summary>
		[Fact]
		public void PlayerDataComesFromTheRoleAndItsWeapons()
		{
			UserDataManager.Instance.InitAllUserData(null);
			UserRoleInfo role = UserRoleManager.Instance.userRoleInfo;
			GameObject host = Made(new GameObject("LevelConfig"));
			host.SetActive(false);
			GameRoutine routine = host.AddComponent<GameRoutine>();

			ActorData data = (ActorData)typeof(GameRoutine).GetMethod("InitPlayerData", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(routine, null);

			Assert.Equal(role.roleAttr.maxHp, data.hp);
			Assert.Equal(role.roleAttr.defense, data.armor);
			Assert.Equal(role.roleAttr.critRate, data.criticalPercent);
			Assert.Equal(1 + role.roleAttr.reloadSpeedFactor, data.reloadSpeedFactor);
			Assert.Equal(5f * (1 + role.roleAttr.moveSpeedFactor), data.speed, 4);
			Assert.Equal(0, data.sp);
			Assert.Equal(20000, data.totalSp);
			Assert.Same(role.GetPrimaryWeapon(), data.playerWeapons[0]);
			Assert.Equal(role.GetSecondaryWeapon().props.weapon_id, data.weaponSkill[0].skillId);
			// Offline the soldier carries three grenades (1003) and three of item 1007.
			Assert.Equal(new[] { 1003, 1007 }, data.skills.ConvertAll(k => k.skillId));
			Assert.All(data.skills, k => Assert.Equal(3, k.Count));
		}

		/// <summary>The stage score's trackers count the enemy kills, headshots and kill streaks.</summary>
		[Fact]
		public void LevelScoreCountsEnemyKillsHeadshotsAndStreaks()
		{
			ActionController player = ArmedPlayer();
			HWeapon gun = Gun(player, 101001);
			TaskManager.Instance.ResetTaskWithStageId(11010);
			LevelScoreManager.Init(11010);
			TaskManager.Instance.OnGameStart(new TaskEventData());
			player.LastKillTime = -100;

			// The game's first kill is a streak of one of its own.
			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Chest, 100), Vector3.forward, false);
			Frames(8.1f);
			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Head, 100), Vector3.forward, false);
			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Chest, 100), Vector3.forward, false);
			Frames(8.1f);
			gun.OnHitPawn(HitOn(Bot(BotData(10)), BodyType.Chest, 100), Vector3.forward, false);
			TaskManager.NotifyGameEnd(new TaskEventData());

			Assert.Equal(4, LevelScoreManager.killNum);
			Assert.Equal(1, LevelScoreManager.HeadShootCount);
			Assert.Equal("1,2,1", LevelScoreManager.CombosCountStringForSrv);
		}

		[Fact]
		public void GlobalBuffsReachOnlyTheirTargets()
		{
			PVEGameManager game = PVEGameManager.Instance;
			game.ClearGlobalBuff();
			Buff hp = new HP_Add_Buff();
			hp.Init(BuffType.HP_Add, BuffValueType.Percent, BuffTargetType.Player, 0, 0.15f);
			Buff armor = new Amor_Add_Buff();
			armor.Init(BuffType.Amor_Add, BuffValueType.FixNumber, BuffTargetType.Teamate, 0, 20);
			Buff crit = new CritRate_Add_Buff();
			crit.Init(BuffType.CritRate_Add, BuffValueType.FixNumber, BuffTargetType.Lansquenet, 0, 0.1f);
			game.AddGlobalBuffData(hp);
			game.AddGlobalBuffData(armor);
			game.AddGlobalBuffData(crit);
			ActionController player = Player(new ActorData { hp = 100, armor = 10, criticalPercent = 0.05f });
			ActionController bot = Bot(BotData(100, 10));

			Made(new GameObject("buffs")).AddComponent<BuffManager>().Init(player);
			Made(new GameObject("buffs")).AddComponent<BuffManager>().Init(bot);
			game.ClearGlobalBuff();

			Assert.Equal(115, player.ConfigData.hp);
			Assert.Equal(30f, player.ConfigData.armor);
			Assert.Equal(0.05f, player.ConfigData.criticalPercent);
			Assert.Equal(100, bot.ConfigData.hp);
			Assert.Equal(10f, bot.ConfigData.armor);
		}
	}
}
