using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ixvovik;
using Ixvovik.Protocol;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	/// <summary>
	/// The online parts against the game server's stand-in (stubs/GameServer), started in-process on free ports:
	/// the game's HTTP setting points at it, the version reply gives its TCP region, and the main TCP session is
	/// opened as after login (NetworkManager.CreateInstance). Every wait is bounded.
	/// </summary>
	public class NetworkTests
	{
		const string Sid = "1";
		static GameServer.Server server;

		public NetworkTests()
		{
			Session.Start();
			if (server == null)
			{
				server = GameServer.Server.Start(0, 0);
				server.MatchWaitSeconds = 0.1f;
				// The game's "server=" setting, as HttpManager.Init reads it.
				HttpManager.Instance.ServerBase = server.HttpBase;
				bool done = false;
				LoginManager.Instance.GameVersionInfoRequest(d => done = true, (ec, msg) => done = true);
				Until(() => done);
			}
		}

		static void Until(Func<bool> condition, double seconds = 5)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
				Engine.RunFrame();
				Thread.Sleep(2);
			}
		}

		/// <summary>The main session, as the game opens it after login.</summary>
		static void Connect()
		{
			if (NetworkManager.Instance == null)
			{
				NetworkManager.CreateInstance(int.Parse(Sid), Session.Pid, "token");
			}
			Until(() => NetworkManager.Instance.IsConnect(Sid));
		}

		/// <summary>A handler on a net channel that claims and keeps what arrives there.</summary>
		sealed class Inbox : IDisposable
		{
			readonly int netId;
			readonly List<NTCommonData> got = new List<NTCommonData>();

			public Inbox(int netId)
			{
				this.netId = netId;
				EventDispatcher.RegNetEvent(netId, OnNet);
			}

			bool OnNet(NTCommonData data)
			{
				got.Add(data);
				return true;
			}

			public NTCommonData Wait(DataMapping id, Func<NTCommonData, bool> where = null)
			{
				NTCommonData found = null;
				Until(() => (found = got.FirstOrDefault(d => d._dataID == (int)id && (where == null || where(d)))) != null);
				return found;
			}

			public void Dispose()
			{
				EventDispatcher.UnRegNetEvent(netId, OnNet);
			}
		}

		/// <summary>PKSelectPage's random match: RoomManager sends MatchRandomReq; the stand-in fills the match with a
		/// bot. The test claims the reply on the room channel before RoomManager, which would load the battle scene.</summary>
		static MatchRandomNtf RandomMatch()
		{
			Connect();
			using (Inbox room = new Inbox((int)ManagerNetID.roomManger))
			{
				RoomManager.Instance.SendRandomReq(RoomMode.RoomMode_1v1);
				MatchRandomNtf ntf = (MatchRandomNtf)room.Wait(DataMapping.CMatchRandomNtf)._data;
				RoomManager.Instance.DetachEvent();
				RoomManager.Instance.PPState = RoomManager.PvpProcessState.None;
				return ntf;
			}
		}

		/// <summary>The online mode (GameRoot.netStatVersion = 1) for one test. Its login replaces the player tables with
		/// the server's player: they are kept here and put back, with the local player's data, the flags and the account.</summary>
		sealed class OnlineMode : IDisposable
		{
			readonly int version = GameRoot.netStatVersion;
			readonly bool hasNetWork = GameRoot.HasNetWork;
			readonly AccountInfo account = LoginManager.Instance.GetAccountInfo();
			readonly GlobalMiscData.GameMode mode = GlobalMiscData.Instance._gameMode;
			readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();
			readonly Dictionary<string, string> creates = new Dictionary<string, string>();

			public OnlineMode()
			{
				foreach (string tbl in DataStore.Instance.PlayerTables.Keys)
				{
					creates[tbl] = (string)DataStore.Instance.Query("select sql from player.sqlite_master where name=?", tbl)[0]["sql"];
					tables[tbl] = DataStore.Instance.Query("select * from " + tbl);
				}
				NetworkManager.DestroyInstance();
				GameRoot.netStatVersion = 1;
				GameRoot.HasNetWork = true;
			}

			public void Dispose()
			{
				// The online player's friends, ranks and session go with it.
				FriendManager.Instance.Clear();
				RankManager.Instance.Clear();
				NetworkManager.DestroyInstance();
				GameRoot.netStatVersion = version;
				GameRoot.HasNetWork = hasNetWork;
				GlobalMiscData.Instance._gameMode = mode;
				foreach (KeyValuePair<string, List<Dictionary<string, object>>> t in tables)
				{
					DataStore.Instance.Query("DROP TABLE IF EXISTS " + t.Key);
					DataStore.Instance.Query(creates[t.Key].Replace("CREATE TABLE " + t.Key, "CREATE TABLE player." + t.Key));
					foreach (Dictionary<string, object> row in t.Value)
					{
						DataStore.Instance.Query("insert into " + t.Key + " (" + string.Join(",", row.Keys.Select(k => "\"" + k + "\"")) + ") values (" + string.Join(",", row.Keys.Select(k => "?")) + ")", row.Values.ToArray());
					}
				}
				DataStore.Instance.InitPlayerTables();
				UserDataManager.Instance.InitAllUserData(null);
				if ((int)account.type == -1)
				{
					LocalDataManager.Instance.ClearAccount();
				}
				else
				{
					LocalDataManager.Instance.SaveAccount(account.type, account.token);
				}
				// The hub's pop-ups for the online player (finished achievements, ...) are closed, as the player closes them.
				Session.ClosePopPages();
				// The hub's tutorial for the new player goes with it.
				GameObject tutorial = GameObject.Find("TutorialManager");
				if (tutorial != null)
				{
					UnityEngine.Object.Destroy(tutorial);
				}
				PageManager.Instance.GoPageEx("EnterPage", false);
				Engine.RunFrame();
				Engine.RunFrame();
				Session.ClosePopPages();
				Engine.RunFrame();
			}
		}

		[Fact]
		public void AnOnlineStartDownloadsTheLanguagePacksCreatesTheServersPlayerAndOpensItsSession()
		{
			string langDir = Application.persistentDataPath + "/lang";
			if (Directory.Exists(langDir))
			{
				Directory.Delete(langDir, true);
			}
			using (new OnlineMode())
			{
				List<string> tips = new List<string>();
				EnterPage page = OnlineStart(tips);
				Assert.True(File.Exists(langDir + "/en.txt"));
				// The start page's tip names each step it passes, and no failure.
				Assert.Equal(new[] { "Downloading", "Extracting", "Update complete" }, tips.Distinct().Where(t => t != ""));
				Assert.Equal("127.0.0.1", page.serverName.Text);
				GameServer.PlayerRecord created;
				lock (server.Sync)
				{
					created = server.Players.Values.Single(p => p.Name == "Online One");
				}
				Assert.Equal(created.Id, Session.Pid);
				Assert.Equal("Online One", UserRoleManager.Instance.userRoleInfo.srvData.name);

				// The main session authenticates as that player and pings.
				Until(() =>
				{
					lock (server.Sync)
					{
						return server.Online.ContainsKey(created.Id);
					}
				});
				Until(() => NetworkManager.Instance.GetPingValue(Sid) != 50);
			}
		}

		/// <summary>The online start as a new player makes it: EnterPage entered anew (the version check with its
		/// server list and language packs, the device login), a name, OK; the server creates the player (or selects
		/// the one it made before) and sends its tables, the hub opens and the main session connects.</summary>
		static EnterPage OnlineStart(List<string> tips = null)
		{
			PageManager.Instance.GoPageEx("EnterPage", false);
			Engine.RunFrame();
			EnterPage page = GameObject.Find("MainUIRoot").GetComponentInChildren<EnterPage>();
			Until(() =>
			{
				tips?.Add(page._drMng.tipText.text);
				return page._drMng.State == 4 && LoginManager.Instance.GetAccountType() == AccountType.Anonymous;
			});
			page.nameInput.text = "Online One";
			page.OKBtnClicked();
			// The player has played the tutorials (as StartTests' returning player): its phase is set as soon as the
			// server has made it, before the hub opens.
			GameServer.PlayerRecord created = null;
			Until(() =>
			{
				lock (server.Sync)
				{
					created = server.Players.Values.FirstOrDefault(p => p.Name == "Online One");
				}
				return created != null;
			});
			PlayerPrefs.SetInt("TutorialPhase" + created.Id, (int)TutorialPhase.End);
			Until(() => PageManager.Instance.GetCurPageName() == "GameMainPage");
			Until(() => NetworkManager.Instance.IsConnect(Sid));
			// The login's friend and rank requests have answered.
			Until(() => RankManager.Instance.GetRankListData(RankType.friend, RankListMode.cooperation) != null);
			return page;
		}

		[Fact]
		public void AnAutoMatchFromThePvpPageLoadsTheMatchSceneWithTheSessionKept()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				PageManager.Instance.GoPage("PKSelectPage");
				Engine.RunFrame();
				Engine.RunFrame();
				GameObject.Find("MainUIRoot").GetComponentInChildren<PKSelectPage>().OnClickAutoMatchReq();
				Assert.True(UnityEngine.Object.FindObjectOfType<SimpleAlertPVP>().gameObject.activeInHierarchy);

				// No one else waits: a bot fills the match, carrying the player's loadout; the match scene loads and its
				// PvpManager starts the match as the player's net id.
				Until(() => Engine.ActiveScene.StartsWith("pvp") && PvpManager.IsPvPMode);
				MatchEnemy bot = PvpManager._matchRandomNtfData.enemies.Single(e => e.botId > 0);
				Assert.Equal(GameServer.PlayerRecord.StartWeapon, bot.weapons.Single().id);
				Assert.Equal(PvpManager._matchRandomNtfData.common.netId, PvpManager.SelfNetID);
				Assert.True(NetworkManager.Instance.IsConnect(Sid));

				// The bot fires back: the idle player falls until the bot has won, and the result's animation ends in the score page.
				PVPResult result = PVEUIManager.Instance._pvpResult;
				Until(() => result._side1TotalScore.text != "", 60);
				Assert.Equal("0", result._side0TotalScore.text);
				Assert.Equal("5", result._side1TotalScore.text);

				// Leaving, the match scene's LevelManager ends the match and takes the loading screen with it.
				PvpManager.Back();
				Until(() => PageManager.Instance.GetCurPageName() == "PKSelectPage");
				Assert.False(PvpManager.IsPvPMode);
				Assert.Null(PvpFirstUI.Instance);
			}
		}

		[Fact]
		public void TheSecondSideOfAMatchTurnsItsCameraOntoTheFirstSide()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				float wait = server.MatchWaitSeconds;
				server.MatchWaitSeconds = 60;
				try
				{
					// Another player waits for a 1v1 first: the player's auto-match joins it on side 1.
					OtherDevice other = new OtherDevice("Other Six");
					using (other.RandomMatch(RoomMode.RoomMode_1v1))
					{
						Until(() => { lock (server.Sync) { return server.PvpWaiting.TryGetValue((int)RoomMode.RoomMode_1v1, out var queue) && queue.Count == 1; } });
						PageManager.Instance.GoPage("PKSelectPage");
						Engine.RunFrame();
						GameObject.Find("MainUIRoot").GetComponentInChildren<PKSelectPage>().OnClickAutoMatchReq();
						Until(() => Engine.ActiveScene.StartsWith("pvp") && PvpManager.IsPvPMode);
						Assert.Equal(1, PvpManager._selfSide);

						// A drag turns the camera (as the TouchLayer does) from where it spawned onto the other player.
						PVECameraController camera = PVECameraController.Instance;
						Vector3 to = HObjectManager.GetObjByNetID(PvpManager.GetEnemy().netId).transform.position - ActorManager.Instance.LocalPlayer.transform.position;
						float yaw = Quaternion.LookRotation(to).eulerAngles.y;
						float perPixel = GlobalMiscData.Instance.Sensitivity * 1.5f * 2 * camera.SensitivityX / 100f;
						Func<float> off = () => (yaw - camera.Rotation.x + 540f) % 360f - 180f;
						EventDispatcher.SendEvent("CameraMoveEvent", new Vector2(off() / perPixel, 0));
						Assert.InRange(off(), -1f, 1f);
						PvpManager.Back();
						Until(() => PageManager.Instance.GetCurPageName() == "PKSelectPage");
					}
				}
				finally
				{
					server.MatchWaitSeconds = wait;
				}
			}
		}

		[Fact]
		public void A2v2AutoMatchLoadsItsSceneWithEachPlayerAtItsSidesBunkers()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				PageManager.Instance.GoPage("PKSelectPage");
				Engine.RunFrame();
				GameObject.Find("MainUIRoot").GetComponentInChildren<PKSelectPage>().OnClickAutoMatchReq2v2();
				// Bots fill the match: a teammate and two enemies, each at a bunker of its side and place.
				Until(() => Engine.ActiveScene.EndsWith("_2v2") && PvpManager.IsPvPMode);
				foreach (MatchEnemy e in PvpManager._matchRandomNtfData.enemies)
				{
					Bunker bunker = ((ActionController)HObjectManager.GetObjByNetID(e.netId))._aiAgent.CurrentBunker;
					Assert.Equal("Bunkers" + e.side + PvpManager._pvpCharDic[e.netId].sidePos, bunker.transform.parent.name);
				}
				PvpManager.Back();
				Until(() => PageManager.Instance.GetCurPageName() == "PKSelectPage");
			}
		}

		[Fact]
		public void ACoopAutoMatchFromThePreparePageStartsTheSessionAndAWonLevelsReportGivesItsAwards()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.TeamPVE;
				try
				{
					// Co-op stage 1's prepare page, auto-match: GvEMatchWaitPopPage asks the server, which starts the
					// session with whoever waits (here the player alone) and GVERoomManager hands it to GVEManager.
					PageManager.Instance.GoPage("PreparePage", PreparePage.BattleSubType.Automatch, 1);
					Engine.RunFrame();
					Engine.RunFrame();
					GameObject.Find("MainUIRoot").GetComponentInChildren<PreparePage>().GoBattleBtnClicked();
					GVEPlayer self = null;
					Until(() => (self = GVEPlayerManager.Instance.Members.FirstOrDefault(m => m != null && m.IsLocal)) != null);
					Assert.Equal(1, GVEManager.Instance.CurStageId);
					Assert.Equal(101, GVEManager.Instance.CurLevelId);

					// The host reports the won level; each member who scored gets the level's awards (gold, grenades), a
					// slot each, added to its money and items.
					int gold = UserRoleManager.Instance.userRoleInfo.srvData.gold;
					PropInfo grenades = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, 3011);
					int had = grenades != null ? grenades.count : 0;
					self.Score = 10;
					new GVEActionSender().SendStageScore(true);
					Until(() => self.levelAwards.Count > 0);
					Assert.Equal(new[] { 1000, 3011 }, self.levelAwards[0].awards.Select(a => a.itemId));
					Assert.Equal(new[] { 1, 1 }, self.levelAwards[0].awards.Select(a => a.itemCount));
					Until(() => UserRoleManager.Instance.userRoleInfo.srvData.gold == gold + 1);
					Until(() => StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, 3011)?.count == had + 1);
					// The result's award pop-up (GVEResultUnit.OnClickMore) shows the member's awards and closes.
					GVEResultAwardPopPage awards = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Widgets/GVEResultAwardPopPage"))).GetComponent<GVEResultAwardPopPage>();
					awards.Init(new List<GVEPlayer> { self });
					Assert.Equal(new[] { "Gold", "Grenade" }, awards._rtAwards.GetComponentInChildren<GveResultAwardItemWidget>()._rtItem.GetComponentsInChildren<AwardWidget>().Select(w => w.propName.Text));
					awards.OnClickClose();
					Engine.RunFrame();
					Assert.True(awards == null);
					lock (server.Sync)
					{
						Assert.True(server.Players.Values.Single(p => p.Name == "Online One").GveCleared > 0);
					}
				}
				finally
				{
					GVERoomManager.Instance.Clear();
					// Back from the co-op loading scene (not listed here: its GVELoadingPage ends the load as it
					// finishes), as the battle's pause page leaves.
					PageManager._inLoadingS = false;
					PageManager.Instance.GoScene("UIScene", "CoopPage");
					Until(() => PageManager.Instance.GetCurPageName() == "CoopPage");
				}
			}
		}

		/// <summary>Another player's device: its own HTTP session with the server (a client of its own).</summary>
		sealed class OtherDevice
		{
			readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = new System.Net.CookieContainer() });
			public int Pid;

			public JsonData Post(string path, params string[] args)
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				for (int i = 0; i < args.Length; i += 2)
				{
					form[args[i]] = args[i + 1];
				}
				string body = http.PostAsync(server.HttpBase + path, new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
				JsonData reply = JsonMapper.ToObject(body);
				Assert.Equal(0, (int)reply["ec"]);
				return reply;
			}

			/// <summary>A new account on this device and its player on server 1.</summary>
			public OtherDevice(string name)
			{
				string token = (string)Post("/account/login", "type", "1", "token", "device-" + Guid.NewGuid())["data"]["token"];
				JsonData sync = Post("/player/select", "sid", Sid, "name", name, "type", "create", "token", token)["sync"];
				Pid = int.Parse(((string)sync["update"][0]["data"]).Split('|')[0]);
			}

			/// <summary>This device's TCP session joins the room (its auth, then MatchJoinRoomReq), as InviteMsgPopPage's
			/// accept does through GVERoomManager.</summary>
			public System.Net.Sockets.TcpClient JoinRoom(int roomId)
			{
				System.Net.Sockets.TcpClient tcp = Connect();
				MatchJoinRoomReq join = new MatchJoinRoomReq();
				join.id = Pid;
				join.token = "token";
				join.roomId = roomId;
				Send(tcp, 2, (int)DataMapping.CMatchJoinRoomReq, join);
				return tcp;
			}

			/// <summary>This device's TCP session creates a co-op room of the stage and starts it with match set, as
			/// GVERoomPage's match button does through GVERoomManager.</summary>
			public System.Net.Sockets.TcpClient MatchCoopRoom(int stage)
			{
				System.Net.Sockets.TcpClient tcp = Connect();
				MatchCreateRoomReq create = new MatchCreateRoomReq();
				create.id = Pid;
				create.token = "token";
				create.mode = stage;
				create.type = (int)RoomMode.GVE_Commom;
				Send(tcp, 2, (int)DataMapping.CMatchCreateRoomReq, create);
				MatchRoomStartReq start = new MatchRoomStartReq();
				Until(() =>
				{
					lock (server.Sync)
					{
						GameServer.Connection c;
						start.roomId = server.Online.TryGetValue(Pid, out c) && c.Room != null ? c.Room.Id : 0;
					}
					return start.roomId != 0;
				});
				start.id = Pid;
				start.token = "token";
				start.match = true;
				Send(tcp, 2, (int)DataMapping.CMatchRoomStartReq, start);
				return tcp;
			}

			/// <summary>This device's TCP session waits for a random match of the mode (MatchRandomReq, as PKSelectPage's
			/// auto-match sends it).</summary>
			public System.Net.Sockets.TcpClient RandomMatch(RoomMode mode)
			{
				System.Net.Sockets.TcpClient tcp = Connect();
				MatchRandomReq req = new MatchRandomReq();
				req.common = new NTCommon();
				req.userID = Pid;
				req.mode = (int)mode;
				Send(tcp, 1, (int)DataMapping.CMatchRandomReq, req);
				return tcp;
			}

			/// <summary>The player asks this device's player to be friends, and it agrees.</summary>
			public void AgreeRequestFromThePlayer()
			{
				HttpManager.Instance.Send(UIURLDefs.FriendRequest, "post", new Dictionary<string, string> { { "id", Pid.ToString() } }, d => { });
				JsonData requests = null;
				Until(() => (requests = Post("/friend/request/list", "id", "0")["data"]).Count > 0);
				Post("/friend/request/handle", "id", requests[0]["id"].ToString(), "op", "1");
			}

			/// <summary>This device's TCP session, authenticated: the player is online.</summary>
			public System.Net.Sockets.TcpClient Connect()
			{
				System.Net.Sockets.TcpClient tcp = new System.Net.Sockets.TcpClient("127.0.0.1", server.TcpPort);
				AuthReq auth = new AuthReq();
				auth.id = Pid;
				Send(tcp, 0, (int)DataMapping.CAuthReq, auth);
				return tcp;
			}

			static void Send(System.Net.Sockets.TcpClient tcp, int stype, int dtype, ProtoBuf.IExtensible msg)
			{
				MemoryStream body = new MemoryStream();
				ProtoBuf.Serializer.Serialize(body, msg);
				NTProtocol proto = new NTProtocol();
				proto.stype = stype;
				proto.dtype = dtype;
				proto.data = body.ToArray();
				MemoryStream frame = new MemoryStream();
				frame.Write(new byte[2], 0, 2);
				ProtoBuf.Serializer.Serialize(frame, proto);
				byte[] bytes = frame.ToArray();
				BitConverter.GetBytes((short)(bytes.Length - 2)).CopyTo(bytes, 0);
				tcp.GetStream().Write(bytes, 0, bytes.Length);
			}
		}

		[Fact]
		public void ARoomCreatedFromTheCoopPageOpensTheRoomPageAndAnotherPlayerJoinsIt()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				GameObject root = GameObject.Find("MainUIRoot");
				PageManager.Instance.GoPage("CoopPage");
				Until(() => PageManager.Instance.GetCurPageName() == "CoopPage");
				int levelId = SectionManager.Instance.CurLevelId;
				try
				{
					// The co-op page's create-room path: the house page's prepare creates the room of co-op stage 1, whose
					// join notification opens the room page with the player as its owner.
					root.GetComponentInChildren<CoopPage>().CreateHouseBtn();
					Until(() => PageManager.Instance.GetCurPageName() == "HousePage");
					root.GetComponentInChildren<HousePage>().OnPrepareBtn();
					Until(() => PageManager.Instance.GetCurPageName() == "GVERoomPage");
					GVERoomPage page = root.GetComponentInChildren<GVERoomPage>();
					Assert.Equal(1, GVERoomManager.Instance.StageId);
					Assert.True(GVERoomManager.Instance.IsRoomHost);
					Assert.True(page.btnBattle.gameObject.activeSelf);
					Assert.False(page.memberWidgets[1].gameObject.activeSelf);

					// Another player's device joins: the room page shows the second seat.
					OtherDevice other = new OtherDevice("Other Three");
					using (other.JoinRoom(GVERoomManager.Instance.RoomId))
					{
						Until(() => page.memberWidgets[1].gameObject.activeSelf);
						Assert.Equal(2, GVERoomManager.Instance.MemberCount());
					}
				}
				finally
				{
					GVERoomManager.Instance.LeaveRoom();
					// The weapon setup the prepare opens selects its stage's level.
					SectionManager.Instance.SetSubLevelId(levelId);
				}
			}
		}

		[Fact]
		public void AnOnlineFriendInvitedFromThePvpRoomIsMarkedInvitedAndNotAskedAgainWithinTheCooldown()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				GameObject root = GameObject.Find("MainUIRoot");
				// A friend (the player's request, agreed) with its session open.
				OtherDevice other = new OtherDevice("Other Five");
				other.AgreeRequestFromThePlayer();
				Until(() => FriendManager.Instance.GetFriendInfo(other.Pid) != null);
				try
				{
					using (other.Connect())
					{
						Until(() => { lock (server.Sync) { return server.Online.ContainsKey(other.Pid); } });
						RoomManager.Instance.SendCreateRoomInvite(RoomMode.RoomMode_1v1, Session.Pid);
						Until(() => PageManager.Instance.GetCurPageName() == "PvpRoomPage");
						PvpRoomPage page = root.GetComponentInChildren<PvpRoomPage>();
						// The room's empty seat lists the online friends; the friend's row sends the invitation.
						page._player2.OnClickInvite();
						PvpInviteFriendItemWidget row = null;
						Until(() => (row = UnityEngine.Object.FindObjectOfType<PvpInviteFriendItemWidget>()) != null);
						row.OnClickInvite();
						Until(() => row._cancelBtn.gameObject.activeSelf);
						Assert.False(row._inviteBtn.gameObject.activeSelf);
						row.OnClickInvite();
						Until(() => UnityEngine.Object.FindObjectsOfType<SimpleAlertWidget>().SelectMany(w => w.GetComponentsInChildren<Text>()).Any(t => t.text == Localization.Instance.GetText("float032")));
						UnityEngine.Object.FindObjectOfType<PvpInviteFriendPopPage>().OnClickClose();
						Engine.RunFrame();
						// The friend's accept joins the room: the page seats it opposite the player.
						int roomId;
						lock (server.Sync)
						{
							roomId = server.Rooms.Keys.Max();
						}
						using (other.JoinRoom(roomId))
						{
							Until(() => page._player2._name.text == "Other Five");
						}
						// Its leaving frees the seat: the invite button is back, its name and powers are hidden.
						Until(() => page._player2._inviteBtn.gameObject.activeSelf);
						Assert.False(page._player2._name.gameObject.activeInHierarchy || page._player2._fightNum.gameObject.activeInHierarchy || page._player2._firstWeaponFire.gameObject.activeInHierarchy);
						page.OnClickBack();
						Until(() => PageManager.Instance.GetCurPageName() != "PvpRoomPage");
					}
				}
				finally
				{
					lock (server.Sync)
					{
						server.Players[Session.Pid].Friends.Remove(other.Pid);
					}
				}
			}
		}

		[Fact]
		public void AFriendRequestFromAnotherPlayerIsAcceptedOnTheFriendPageAndTheFriendRankListsShowBoth()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				OtherDevice other = new OtherDevice("Other Two");

				// A request sent while the friend page's invites tab is open reaches it and lights its red dot;
				// agreeing makes the two friends and puts the dot out.
				PageManager.Instance.GoPage("FriendPage");
				Engine.RunFrame();
				Engine.RunFrame();
				GameObject root = GameObject.Find("MainUIRoot");
				FriendPage page = root.GetComponentInChildren<FriendPage>();
				page.OnClickTapBar(2, null);
				// The invites tab hides the game tab's count, id field and friends.
				Assert.False(page._gameCount.gameObject.activeInHierarchy || page._idInput.gameObject.activeInHierarchy || page._gameRt.gameObject.activeInHierarchy);
				other.Post("/friend/request", "id", Session.Pid.ToString());
				FriendListItemWidget2 request = null;
				Until(() => (request = root.GetComponentInChildren<FriendListItemWidget2>()) != null);
				Assert.True(page._invitesRedImg.gameObject.activeSelf);
				request.OnClickAgree();
				Until(() => FriendManager.Instance.GetFriendInfo(other.Pid) != null && !page._invitesRedImg.gameObject.activeSelf);
				Assert.Equal("Other Two", FriendManager.Instance.GetFriendInfo(other.Pid).InfoData.name);
				// Its pvp level (a PvpRankLevel id), which its rank row names before the score.
				Assert.Equal(1, FriendManager.Instance.GetFriendInfo(other.Pid).InfoData.prl);

				// Both players' pvp scores, in the player's friend rank list and in the friend's.
				bool synced = false;
				RankManager.Instance.SyncRankFriend(() => synced = true);
				Until(() => synced);
				RankList pk = RankManager.Instance.GetRankListData(RankType.friend, RankListMode.pk);
				Assert.Equal(new[] { Session.Pid, other.Pid }.OrderBy(id => id), pk.currWeekList.Select(i => i.id).OrderBy(id => id));
				JsonData theirs = other.Post("/rank/friend", "type", "1")["data"]["list"];
				Assert.Equal(2, theirs.Count);
			}
		}

		[Fact]
		public void AFriendsRowOpensTheFriendsPageWithItsNameLevelAndWeaponAndItsBackCloses()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				OtherDevice other = new OtherDevice("Other Six");
				other.AgreeRequestFromThePlayer();
				Until(() => FriendManager.Instance.GetFriendInfo(other.Pid) != null);
				try
				{
					PageManager.Instance.GoPage("FriendPage");
					Engine.RunFrame();
					Engine.RunFrame();
					GameObject root = GameObject.Find("MainUIRoot");
					root.GetComponentInChildren<FriendPage>().OnClickTapBar(1, null);
					FriendListItemWidget row = null;
					Until(() => (row = root.GetComponentsInChildren<FriendListItemWidget>().FirstOrDefault(r => r._nameTxt.text == "Other Six")) != null);
					row.OnClickInfo();
					FriendCommandoPage page = null;
					Until(() => (page = root.GetComponentInChildren<FriendCommandoPage>()) != null && page._infoWidget._name.Text != "");
					Assert.Equal("Other Six", page._infoWidget._name.Text);
					Assert.Equal(Localization.Instance.GetText("info004") + " 1", page._infoWidget._lv.Text);
					// The weapon list marks the friend's starting weapon as one it has.
					Until(() => page.GetComponentsInChildren<DetailWeaponItem>().Any(c => c.lbUse.gameObject.activeSelf && !c.imgUse.gameObject.activeSelf));
					page.BackBtnClicked();
					Until(() => PageManager.Instance.GetCurPageName() == "FriendPage");
				}
				finally
				{
					lock (server.Sync)
					{
						server.Players[Session.Pid].Friends.Remove(other.Pid);
					}
				}
			}
		}

		[Fact]
		public void AStaminaGiftFromAFriendsRankRowRaisesTheFriendsStaminaAndTheFriendsGiftReachesThePlayer()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				OtherDevice other = new OtherDevice("Other Four");
				other.AgreeRequestFromThePlayer();
				try
				{
					// The hub's rank panel lists the new friend; its row's button sends the friend stamina.
					PageManager.Instance.GoPage("MainPage");
					RankItem1Widget row = null;
					Until(() => (row = GameObject.Find("MainUIRoot").GetComponentsInChildren<RankItem1Widget>().FirstOrDefault(r => r._name.text == "Other Four")) != null);
					row.OnClickSend();
					Until(() => row._timeBg.gameObject.activeSelf);
					lock (server.Sync)
					{
						Assert.Equal(GameServer.PlayerRecord.StartEp + GameServer.PlayerRecord.EpGift, server.Players[other.Pid].Ep);
					}

					// The friend's gift reaches the connected player's stamina.
					int ep = UserRoleManager.Instance.userRoleInfo.srvData.ep;
					other.Post("/friend/ep", "id", Session.Pid.ToString());
					Until(() => UserRoleManager.Instance.userRoleInfo.srvData.ep == ep + GameServer.PlayerRecord.EpGift);

					// A new login (the game started anew: no player tables, friends or ranks kept) loads the friend, with the
					// gift's time that its row counts down from, and the friend rank lists.
					DataStore.Instance.Reset();
					FriendManager.Instance.Clear();
					RankManager.Instance.Clear();
					OnlineStart();
					Assert.True(FriendManager.Instance.GetFriendInfo(other.Pid).InfoData.ep_time > 0);
				}
				finally
				{
					// The server's player keeps no friend from this test (the friend request test counts its friends).
					lock (server.Sync)
					{
						server.Players[Session.Pid].Friends.Remove(other.Pid);
					}
				}
			}
		}

		[Fact]
		public void TheVersionReplyListsTheServersAndTheirTcpRegion()
		{
			ServerInfo recommended = LoginManager.Instance.GetServerRecommended();
			Assert.Equal(1, recommended.serverId);
			RegionPart region = LoginManager.Instance.GetServerRegionPart(recommended.serverId);
			Assert.Equal("127.0.0.1", region.host);
			Assert.Equal(server.TcpPort, region.port);
			Assert.Equal(server.HttpBase + "/cdn", HttpManager.Instance.CdnBase);
		}

		[Fact]
		public void HttpRepliesReachSuccFailOrSysFailThroughHandleData()
		{
			JsonData data = null;
			int ec = 0, sys = 0;
			HttpManager.Instance.Send(UIURLDefs.RankZone, "get", new Dictionary<string, string> { { "type", "2" } }, d => data = d, e => ec = e, e => sys = e);
			Until(() => data != null || ec != 0 || sys != 0);
			Assert.Equal(2, (int)data["type"]);
			Assert.True(data["list"].IsArray);

			bool succ = false;
			HttpManager.Instance.Send(UIURLDefs.PlayerDetail, "get", new Dictionary<string, string> { { "id", "-1" } }, d => succ = true, e => ec = e, e => sys = e);
			Until(() => succ || ec != 0 || sys != 0);
			Assert.Equal(GameServer.HttpApi.EcNoPlayer, ec);

			ec = 0;
			HttpManager.Instance.Send("/no/such/path", "post", null, d => succ = true, e => ec = e, e => sys = e);
			Until(() => succ || ec != 0 || sys != 0);
			Assert.False(succ);
			Assert.Equal(0, ec);
			Assert.Equal(404, sys);
		}

		[Fact]
		public void ADeviceLoginIsKeptAsAnAnonymousAccountThatLogsInAgainWithTheServersToken()
		{
			AccountInfo before = LoginManager.Instance.GetAccountInfo();
			try
			{
				bool done = false;
				int failed = 0;
				LoginManager.Instance.AccountLoginRequest(AccountType.Device, "device-" + Guid.NewGuid(), "", "", () => done = true, (ec, msg) => failed = ec);
				Until(() => done || failed != 0);
				AccountInfo first = LoginManager.Instance.GetAccountInfo();
				Assert.Equal(AccountType.Anonymous, first.type);
				Assert.False(string.IsNullOrEmpty(first.token));

				// EnterPage's auto login replays the stored account as Anonymous.
				done = false;
				LoginManager.Instance.AccountLoginRequest(AccountType.Anonymous, first.token, "", "", () => done = true, (ec, msg) => failed = ec);
				Until(() => done || failed != 0);
				Assert.Equal(0, failed);
				Assert.Equal(first.token, LoginManager.Instance.GetAccountInfo().token);
				Assert.Equal(AccountType.Anonymous, LoginManager.Instance.GetAccountInfo().type);
			}
			finally
			{
				if ((int)before.type == -1)
				{
					LocalDataManager.Instance.ClearAccount();
				}
				else
				{
					LocalDataManager.Instance.SaveAccount(before.type, before.token);
				}
			}
		}

		[Fact]
		public void TheSessionAuthenticatesAndThePingEchoMeasuresTheLatency()
		{
			Connect();
			Until(() => NetworkManager.Instance.GetPingValue(Sid) != 50);
			lock (server.Sync)
			{
				Assert.True(server.Online.ContainsKey(Session.Pid));
			}
		}

		[Fact]
		public void ARandomMatchGivesEachPlayerItsNetIdThenStartsWhenAllHaveLoaded()
		{
			MatchRandomNtf ntf = RandomMatch();
			MatchEnemy self = ntf.enemies.Single(e => e.netId == ntf.common.netId);
			Assert.Equal(Session.Pid, self.pid);
			MatchEnemy bot = ntf.enemies.Single(e => e != self);
			Assert.True(bot.botId > 0);
			Assert.NotEqual(self.side, bot.side);
			// The only player is the host, who drives the bot.
			Assert.Equal(self.netId, ntf.hostNetId);

			using (Inbox pvp = new Inbox((int)ManagerNetID.pvpManager))
			{
				// PvpManager.SendInitCompleteReq once the battle scene has loaded.
				MatchInitCompleteReq req = new MatchInitCompleteReq();
				req.common = new NTCommon();
				req.common.netId = self.netId;
				NTCommonData ntd = new NTCommonData();
				ntd._dataID = (int)DataMapping.CMatchInitCompleteReq;
				ntd._data = req;
				NetworkManager.Instance.SendCurrentConnectDataToPvp(ntd);
				Assert.IsType<MatchStartNtf>(pvp.Wait(DataMapping.CMatchStartNtf)._data);
			}
		}

		[Fact]
		public void ShotsBatchedByActionSenderComeBackDecodedToTheShootersNetId()
		{
			MatchRandomNtf match = RandomMatch();
			int bot = match.enemies.Single(e => e.netId != match.common.netId).netId;
			ActionSender sender = new ActionSender();
			sender.SelfID = match.common.netId;
			PvpManager.IsPvPMode = true;
			try
			{
				using (Inbox actor = new Inbox(sender.SelfID))
				{
					sender.SendShootData(new Vector3(0, 0, 1), bot, BodyType.Head, new Vector3(1, 2, 3), 10, 90f);
					sender.SendShootData(new Vector3(0, 1, 0), -1, BodyType.None, Vector3.zero, 0, 90f);
					sender.SendShootData(new Vector3(1, 0, 0), bot, BodyType.Chest, new Vector3(4, 5, 6), 20, 90f);
					MatchShotNtf shot = (MatchShotNtf)actor.Wait(DataMapping.CMatchShotNtf)._data;
					Assert.Equal(sender.SelfID, shot.common.netId);
					Assert.Equal(3, shot.count);
					// A hit on an actor comes back as the hp change the server made (a negative offset hurts), a miss as sent.
					Assert.Equal(new[] { -10, 0, -20 }, shot.shotData.Select(d => d.finalDamage));
					Assert.Equal(new[] { bot, -1, bot }, shot.shotData.Select(d => d.hitNetID));
					Assert.Equal((int)BodyType.Chest, shot.shotData[2].hitPart);
					Assert.Equal(5f, shot.shotData[2].hitPos.y);
					// The batch carries the shooter's yaw.
					Assert.Equal(90f, ((MatchAIRotateNtf)actor.Wait(DataMapping.CMatchAIRotateNtf)._data).angleY);
				}
			}
			finally
			{
				PvpManager.IsPvPMode = false;
			}
		}

		[Fact]
		public void DamageReportedInShotsKillsOnTheServerAndTheDeathReachesTheDeadAndTheMatchChannel()
		{
			MatchRandomNtf match = RandomMatch();
			int self = match.common.netId;
			int bot = match.enemies.Single(e => e.netId != self).netId;
			ActionSender sender = new ActionSender();
			sender.SelfID = self;
			PvpManager.IsPvPMode = true;
			try
			{
				using (Inbox shooter = new Inbox(self))
				using (Inbox dead = new Inbox(bot))
				using (Inbox pvp = new Inbox((int)ManagerNetID.pvpManager))
				{
					sender.SendSwitchWeapon(7);
					sender.SendShootData(Vector3.forward, bot, BodyType.Limb, Vector3.zero, server.StartHp - 1, 0f);
					sender.SendShootData(Vector3.forward, bot, BodyType.Head, Vector3.zero, 1, 0f);
					sender.SendShootData(Vector3.forward, bot, BodyType.Head, Vector3.zero, 5, 0f);
					// The relayed hits carry the hp change the server made, down to 0; the dead bot takes none.
					Assert.Equal(new[] { 1 - server.StartHp, -1, 0 }, ((MatchShotNtf)shooter.Wait(DataMapping.CMatchShotNtf)._data).shotData.Select(d => d.finalDamage));
					MatchDieNtf die = (MatchDieNtf)dead.Wait(DataMapping.CMatchDieNtf)._data;
					Assert.Equal(bot, die.common.netId);
					Assert.Equal(self, die.killer);
					Assert.Equal(7, die.weaponId);
					Assert.Equal((int)BodyType.Head, die.hitpart);
					// NetworkTcpSession hands a death to the match channel too.
					Assert.Same(die, pvp.Wait(DataMapping.CMatchDieNtf)._data);
					MatchEventNtf reborn = (MatchEventNtf)pvp.Wait(DataMapping.CMatchEventNtf)._data;
					Assert.Equal((int)EventMapping.CEventReborn, reborn.eventId);
					Assert.Equal(bot, reborn.common.netId);
				}
			}
			finally
			{
				PvpManager.IsPvPMode = false;
			}
		}

		[Fact]
		public void TheWinningKillEndsTheMatchWithTheResultOnTheMatchChannelAndTheScoredPvpRankRowReachesThePkPage()
		{
			using (new OnlineMode())
			{
				OnlineStart();
				UserRankData before = UserRoleManager.Instance.userRoleInfo.srvData.rankData;
				MatchRandomNtf match = RandomMatch();
				MatchEnemy self = match.enemies.Single(e => e.netId == match.common.netId);
				int bot = match.enemies.Single(e => e != self).netId;
				ActionSender sender = new ActionSender();
				sender.SelfID = self.netId;
				int kills = server.KillsToWin;
				server.KillsToWin = 1;
				PvpManager.IsPvPMode = true;
				try
				{
					using (Inbox pvp = new Inbox((int)ManagerNetID.pvpManager))
					{
						sender.AddSkillDataToSendCache(new MatchSkillData { hitNetID = bot, hitPart = (int)BodyType.Chest, finalValue = -server.StartHp });
						sender.SendSkillFire(1105, Vector3.zero);
						MatchEventNtf over = (MatchEventNtf)pvp.Wait(DataMapping.CMatchEventNtf)._data;
						Assert.Equal((int)EventMapping.CEventGameover, over.eventId);
						Assert.Equal(bot, over.param2);
						MatchResultNtf result = (MatchResultNtf)pvp.Wait(DataMapping.CMatchResultNtf)._data;
						Assert.Equal(self.side, result.winSide);
						Assert.Equal(1, result.score[self.side]);
						Assert.Equal(1, result.players.Single(p => p.netID == bot).dead);
						// The kill adds to the pvp score (0 counting as Bronze's 1000) and 5 to the rank experience.
						MatchPlayer mine = result.players.Single(p => p.netID == self.netId);
						Assert.Equal(new[] { 1, before.pvpXp + 1, 1, before.rankXp + 5, 1 }, new[] { mine.kills, mine.pvpXp, mine.pvpLevel, mine.rankXp, mine.rankLevel });
					}
					// The synced player_pvp_rank row is the PK page's, and the server's at the next login.
					Until(() => UserRoleManager.Instance.userRoleInfo.srvData.rankData.pvpXp == before.pvpXp + 1);
					OnlineStart();
					UserRankData after = UserRoleManager.Instance.userRoleInfo.srvData.rankData;
					Assert.Equal("(" + (before.pvpXp + 1) + "/1500)", after.DescPvpRankLv());
					Assert.Equal(new object[] { "Bronze", before.rankXp + 5, before.totalWinTime + 1 }, new object[] { after.PvpRankName, after.rankXp, after.totalWinTime });
					// The PK page's daily counters count the match too.
					Assert.Equal(new[] { "(" + (before.todayRankXp + 5) + "/100)", "(" + (before.todayPvpRankXp + 1) + "/100)", "(" + (before.todayWinTime + 1) + "/10)" },
						new[] { after.DescTRankLv(), after.DescTPvpRankLv(), after.DescTWinLimit() });
					// Twenty more kills pass today's rank experience limit: the gain stops there, in the counter, the total and the result.
					MatchPlayer last = null;
					for (int i = 0; i < 20; i++)
					{
						match = RandomMatch();
						sender.SelfID = match.common.netId;
						using (Inbox pvp = new Inbox((int)ManagerNetID.pvpManager))
						{
							sender.AddSkillDataToSendCache(new MatchSkillData { hitNetID = match.enemies.Single(e => e.netId != sender.SelfID).netId, hitPart = (int)BodyType.Chest, finalValue = -server.StartHp });
							sender.SendSkillFire(1105, Vector3.zero);
							last = ((MatchResultNtf)pvp.Wait(DataMapping.CMatchResultNtf)._data).players.Single(p => p.netID == sender.SelfID);
						}
					}
					OnlineStart();
					after = UserRoleManager.Instance.userRoleInfo.srvData.rankData;
					Assert.Equal(new object[] { "(100/100)", before.rankXp + 100 - before.todayRankXp, 0 }, new object[] { after.DescTRankLv(), after.rankXp, last.rankXpBonus });
				}
				finally
				{
					server.KillsToWin = kills;
					PvpManager.IsPvPMode = false;
				}
			}
		}

		[Fact]
		public void ACoopAutoMatchStartsTheSessionAndItsBroadcastsReachThePlayerManager()
		{
			Connect();
			try
			{
				// GvEMatchWaitPopPage's auto-match: GveRandomReq; GveStartNtf goes to GVERoomManager, which starts
				// GVEManager with the members.
				GVERoomManager.Instance.InitWithoutRoom(1);
				GVERoomManager.Instance.AutoMatchTeamMate();
				GVEPlayer self = null;
				Until(() => (self = GVEPlayerManager.Instance.Members.FirstOrDefault(m => m != null && m.IsLocal)) != null);
				Assert.True(GVEManager.Instance.IsRoomHost);
				Assert.Equal(self.Id, GVEPlayerManager.Instance.LocalId);

				// The loading progress goes out as a broadcast that includes the sender and comes back through
				// GVEManager to the player manager.
				new GVEActionSender().SendLoadingProgress(0.5f);
				Until(() => self.progress == 0.5f);
			}
			finally
			{
				GVERoomManager.Instance.Clear();
			}
		}

		[Fact]
		public void TwoCoopRoomsOfAStageStartedWithMatchArePlayedAsOneSession()
		{
			Connect();
			float wait = server.MatchWaitSeconds;
			server.MatchWaitSeconds = 1;
			OtherDevice other = new OtherDevice("Other Six");
			try
			{
				// The player's co-op room of stage 1 and another player's, each started by its match button.
				bool created = false;
				GVERoomManager.Instance.CreateRoom(1, () => created = true);
				Until(() => created);
				GVERoomManager.Instance.StartRoom(true);
				using (other.MatchCoopRoom(1))
				{
					Until(() => GVEPlayerManager.Instance.Members.Any(m => m != null && m.PlayerId == other.Pid));
					Assert.Equal(Session.Pid, GVEPlayerManager.Instance.Members.Single(m => m != null && m.IsLocal).PlayerId);
				}
			}
			finally
			{
				server.MatchWaitSeconds = wait;
				GVERoomManager.Instance.Clear();
				// The room's match notice popped the wait page.
				Session.ClosePopPages();
				Engine.RunFrame();
			}
		}

		[Fact]
		public void ACreatedRoomOpensItsPageWithTheCreatorAsOwnerAndItsBackButtonLeavesIt()
		{
			Connect();
			// Pop-ups left over the current page (a finished achievement's) are closed first.
			Session.ClosePopPages();
			Engine.RunFrame();
			GameObject root = GameObject.Find("MainUIRoot");
			string startName = PageManager.Instance.GetCurPageName();
			GlobalMiscData.GameMode mode = GlobalMiscData.Instance._gameMode;
			try
			{
				// PKSelectPage's invite room: the join notification creates the room, which opens PvpRoomPage.
				RoomManager.Instance.SendCreateRoomInvite(RoomMode.RoomMode_1v1, Session.Pid);
				int roomId = 0;
				Room room = null;
				Until(() =>
				{
					lock (server.Sync)
					{
						roomId = server.Rooms.Values.Select(r => r.Id).LastOrDefault();
					}
					return (room = RoomManager.Instance.GetRoom(roomId)) != null;
				});
				Assert.Equal(RoomMode.RoomMode_1v1, room.RoomMode);
				Assert.Equal(Session.Pid, room.GetMemberWithMemID(room.RoomOwnerIdx).member.playerId);
				Assert.Equal(GlobalMiscData.GameMode.PVP, GlobalMiscData.Instance._gameMode);
				// The page's exit clip ends with the PageBaseExitEnd animation event the next frame.
				Engine.RunFrame();
				Assert.Equal("PvpRoomPage", PageManager.Instance.GetCurPageName());
				// A player joins and goes again; the creator stays in the room and still hears the next join.
				OtherDevice first = new OtherDevice("Other Seven");
				using (first.JoinRoom(roomId))
				{
					Until(() => room.GetMemberWithPlayerID(first.Pid) != null);
				}
				Until(() => room.GetMemberWithPlayerID(first.Pid) == null);
				OtherDevice second = new OtherDevice("Other Eight");
				using (second.JoinRoom(roomId))
				{
					Until(() => room.GetMemberWithPlayerID(second.Pid) != null);
				}

				PvpRoomPage page = root.GetComponentInChildren<PvpRoomPage>();
				page.OnClickBack();
				Engine.RunFrame();
				Assert.Equal(startName, PageManager.Instance.GetCurPageName());
				Assert.Null(RoomManager.Instance.GetRoom(roomId));
				Until(() =>
				{
					lock (server.Sync)
					{
						return !server.Rooms.ContainsKey(roomId);
					}
				});
			}
			finally
			{
				GlobalMiscData.Instance._gameMode = mode;
			}
		}

		[Fact]
		public void JoiningAMissingRoomTellsThePlayer()
		{
			Connect();
			RoomManager.Instance.SendJoinRoom(-5, Session.Pid);
			try
			{
				Until(() => UnityEngine.Object.FindObjectsOfType<SimpleAlertWidget>().SelectMany(w => w.GetComponentsInChildren<Text>()).Any(t => t.text == "Room not Found"));
			}
			finally
			{
				RoomManager.Instance.DetachEvent();
			}
		}

		static byte[] Frame(int length, byte fill)
		{
			byte[] frame = new byte[length + 2];
			BitConverter.GetBytes((short)length).CopyTo(frame, 0);
			for (int i = 2; i < frame.Length; i++) frame[i] = fill;
			return frame;
		}

		/// <summary>As NetworkTcp's read thread fills it: never more than the room left, which grows when full.</summary>
		static void Feed(NetworkBuffer buffer, byte[] bytes)
		{
			for (int done = 0; done < bytes.Length;)
			{
				int n = Math.Min(bytes.Length - done, buffer.NoUseOfBufferSize());
				Buffer.BlockCopy(bytes, done, buffer._buffer, buffer._endIndex, n);
				buffer.ReadEnd(n);
				done += n;
			}
		}

		[Fact]
		public void TheReadBufferYieldsWholeFramesFromSplitAndMergedReads()
		{
			NetworkBuffer buffer = new NetworkBuffer();
			buffer.Init(64);
			byte[] a = Frame(5, 1), b = Frame(3, 2), c = Frame(60, 3);
			byte[] data;
			// A frame split across reads waits for its last byte.
			Feed(buffer, a.Take(4).ToArray());
			Assert.False(buffer.GetPacket(out data));
			// The rest of it arrives merged with the next frame and the start of a third.
			Feed(buffer, a.Skip(4).Concat(b).Concat(c.Take(10)).ToArray());
			Assert.True(buffer.GetPacket(out data));
			Assert.Equal(new byte[] { 1, 1, 1, 1, 1 }, data);
			Assert.True(buffer.GetPacket(out data));
			Assert.Equal(new byte[] { 2, 2, 2 }, data);
			Assert.False(buffer.GetPacket(out data));
			// The third outgrows the buffer, which grows.
			Feed(buffer, c.Skip(10).ToArray());
			Assert.True(buffer.GetPacket(out data));
			Assert.Equal(128, buffer._buffer.Length);
			Assert.Equal(60, data.Length);
			Assert.All(data, x => Assert.Equal(3, x));
		}

		[Fact]
		public void AFrameOf32768BytesOrMoreIsReadWhole()
		{
			NetworkBuffer buffer = new NetworkBuffer();
			buffer.Init(1024);
			byte[] data;
			// The 2-byte length of 40000 has its top bit set.
			Feed(buffer, Frame(40000, 7).Concat(Frame(3, 8)).ToArray());
			Assert.True(buffer.GetPacket(out data));
			Assert.Equal(40000, data.Length);
			Assert.True(buffer.GetPacket(out data));
			Assert.Equal(new byte[] { 8, 8, 8 }, data);
		}

		static NTProtocol Proto(DataMapping dtype, ProtoBuf.IExtensible msg)
		{
			MemoryStream ms = new MemoryStream();
			ProtoBuf.Serializer.Serialize(ms, msg);
			NTProtocol p = new NTProtocol();
			p.stype = 1;
			p.dtype = (int)dtype;
			p.data = ms.ToArray();
			return p;
		}

		public static IEnumerable<object[]> BadMatchMessages()
		{
			MatchMoveToNtf move = new MatchMoveToNtf();
			move.common = new NTCommon();
			move.obstacleId = -1;
			MatchEventNtf unknownEvent = new MatchEventNtf();
			unknownEvent.common = new NTCommon();
			unknownEvent.eventId = (int)EventMapping.CEventRoomFull;
			MatchShotNtf noShots = new MatchShotNtf();
			noShots.common = new NTCommon();
			noShots.count = 1;
			yield return new object[] { Proto(DataMapping.CMatchAIMoveToObsNtf, new MatchAIMoveToObsNtf()), PVPMsgExceptionCode.CommandErr };
			yield return new object[] { Proto(DataMapping.CMatchMoveToNtf, move), PVPMsgExceptionCode.MovetoErr };
			yield return new object[] { Proto(DataMapping.CMatchEventNtf, unknownEvent), PVPMsgExceptionCode.CommandErr };
			yield return new object[] { Proto(DataMapping.CMatchShotNtf, noShots), PVPMsgExceptionCode.ShootErr };
			yield return new object[] { Proto(DataMapping.CMatchResultNtf, new MatchResultNtf()), PVPMsgExceptionCode.ResultErr };
		}

		[Theory]
		[MemberData(nameof(BadMatchMessages))]
		public void TheMatchMappingRejectsMessagesItCannotRoute(NTProtocol proto, PVPMsgExceptionCode code)
		{
			PVPMsgException e = Assert.Throws<PVPMsgException>(() => new PvpNetworkDataMapping().GetCommonDataWithType(proto));
			Assert.Equal(code, e.ErrCode);
		}

		[Fact]
		public void TheMessageMappingRoutesNoticesByTheirTypeAndLeavesUnknownOnesEmpty()
		{
			MessageNtf notice = new MessageNtf();
			notice.type = 2;
			notice.data = "{}";
			NTProtocol proto = Proto(DataMapping.CMessageNtf, notice);
			proto.stype = 5;
			NTCommonData routed = new NetworkMsgDataMapping().GetNetworkMsgDataWithType(proto);
			Assert.Equal((int)ManagerNetID.notifyMsgManager, routed._netID);
			Assert.Equal(2, routed._dataID);
			Assert.Equal("{}", ((MessageNtf)routed._data).data);

			NTCommonData unknown = new NetworkMsgDataMapping().GetNetworkMsgDataWithType(Proto(DataMapping.CMatchCreateRoomNtf, new MatchCreateRoomNtf()));
			Assert.Null(unknown._data);
			Assert.Equal(0, unknown._netID);
		}
	}
}
