using System.Collections.Generic;
using System.Linq;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	public class FrameworkTests
	{
		public FrameworkTests()
		{
			Session.Start();
		}

		/// <summary>
		/// Looked up by name on every use, so each test sees the root as it is now; if MainUIRoot
		/// is missing, the tests fail with a null reference.
		/// </summary>
		static GameObject Root
		{
			get { return GameObject.Find("MainUIRoot"); }
		}

		static PageBase CurrentPage()
		{
			// Pages destroyed this frame go at its end.
			Engine.RunFrame();
			// Single throws when there are zero or several non-popup pages under the root, so this
			// requires the previous page to be gone after that frame.
			return Root.GetComponentsInChildren<PageBase>().Single(p => !(p is PopPageBase));
		}

		/// <summary>
		/// A page prefab's exit clip ends with the PageBaseExitEnd animation event, which the engine
		/// sends a frame after the clip starts (the prefab's clip has no length here); a page made
		/// this frame starts its clips the next one.
		/// </summary>
		static void EndExitClip(PageBase page)
		{
			string name = PageManager.Instance.GetCurPageName();
			// The name is read before the first frame, so at least one frame always runs. Frames
			// continue until the current page name differs from that name, five at most. If the
			// name has already changed, all five still run, and a page that never changes simply
			// lets the assertions that follow fail.
			for (int i = 0; i < 5 && PageManager.Instance.GetCurPageName() == name; i++)
				Engine.RunFrame();
		}

		[Fact]
		public void PagesOpenByNameAndBackReturnsToThePreviousPage()
		{
			// Whatever page Session.Start leaves open is the page that Back must return to.
			string start = PageManager.Instance.GetCurPageName();
			PageBase startPage = CurrentPage();

			// GameMainPage's mission button.
			PageManager.Instance.GoPage("MissionPage");
			EndExitClip(startPage);
			Assert.Equal("MissionPage", PageManager.Instance.GetCurPageName());
			MissionPage mission = Root.GetComponentInChildren<MissionPage>();
			Assert.NotNull(mission);

			PageManager.Instance.Back();
			EndExitClip(mission);
			Assert.Equal(start, PageManager.Instance.GetCurPageName());
			Assert.False(mission.gameObject.activeSelf);
			Assert.Equal(start, CurrentPage().GetType().Name);
		}

		/// <summary>BackToPage to a page still open under one added over it (AddPage) makes it the current page again
		/// with its place on the back stack, so Back from it returns to the page before it, and then to the start.</summary>
		[Fact]
		public void BackToAPageUnderAnAddedPageKeepsItsPlaceForBack()
		{
			string start = PageManager.Instance.GetCurPageName();
			PageManager.Instance.GoPage("SettingPage");
			EndExitClip(null);
			PageManager.Instance.GoPage("MissionPage");
			EndExitClip(null);
			// No frame runs between AddPage and BackToPage, so MissionPage is still open under
			// AboutPage when BackToPage reaches it; the back stack is start, SettingPage,
			// MissionPage.
			PageManager.Instance.AddPage("AboutPage");
			PageManager.Instance.BackToPage("MissionPage");
			EndExitClip(null);
			Assert.Equal("MissionPage", PageManager.Instance.GetCurPageName());

			PageManager.Instance.Back();
			EndExitClip(null);
			Assert.Equal("SettingPage", PageManager.Instance.GetCurPageName());
			PageManager.Instance.Back();
			EndExitClip(null);
			Assert.Equal(start, PageManager.Instance.GetCurPageName());
		}

		[Fact]
		public void ALockedPageTellsWhichStageOpensItAndStaysClosed()
		{
			// Precondition: the store must still be locked in the starting state, otherwise GoPage
			// would open it.
			Assert.False(Booter.IsStoreUnlocked);
			string start = PageManager.Instance.GetCurPageName();
			PageManager.Instance.GoPage("StorePage");
			// One frame is enough, since no page change happens and only the alert appears.
			Engine.RunFrame();
			Assert.Equal(start, PageManager.Instance.GetCurPageName());
			Assert.Null(Root.GetComponentInChildren<StorePage>());
			// The expected alert is the mp013 text with the stage "1-3" put into its placeholder.
			string alert = string.Format(Localization.Instance.GetText("mp013"), "1-3");
			Assert.Contains(Object.FindObjectsOfType<SimpleAlertWidget>().SelectMany(w => w.GetComponentsInChildren<Text>()), t => t.text == alert);
		}

		[Fact]
		public void GoldShopOpensByItsPrefabNameWithTheNextPurchase()
		{
			// Sets bc to 0 for the session's player, so the test expects GoldBuy row 1 to be the
			// rate the popup shows next.
			DataStore.Instance.Query("update player_daily_stats set bc=0 where player_id=?", Session.Pid);
			GoldBuy rate = DAO<GoldBuy>.GetById(1);

			// StoreManager, HudManager and UpgradeWidget pop it under its prefab name.
			PopPageBase pop = PageManager.Instance.PopPage("GoldBugPopPage");
			try
			{
				// The name passed to PopPage must yield a GoldBuyPopPage placed directly under the
				// root.
				GoldBuyPopPage gold = Assert.IsType<GoldBuyPopPage>(pop);
				Assert.Same(Root.transform, pop.transform.parent);
				// The popup's texts are checked only after a frame has run.
				Engine.RunFrame();
				Assert.Equal(rate.diamond.ToString(), gold._diamond.Text);
				Assert.Equal(rate.gold.ToString(), gold._gold.Text);
			}
			finally
			{
				// Closing in finally keeps the popup from staying under the root for later tests
				// even when an assertion fails.
				pop.Close();
			}
		}

		[Fact]
		public void ChosenLanguageRelabelsTheScreenAndIsRemembered()
		{
			GameObject labelObj = new GameObject("ShopLabel");
			labelObj.transform.SetParent(Root.transform, false);
			labelObj.AddComponent<Text>();
			Label label = labelObj.AddComponent<Label>();
			label.Key = "shop013";
			string english = labelObj.GetComponent<Text>().text;
			try
			{
				// LanguageItem.OnClickChangeLanguage on the row of "zh", half a second later.
				Localization.Instance.SwitchLanguage(Localization.Instance.GetLanguagesInfo("zh")["name"]);
				// The label's Text is checked only after this explicit refresh.
				PageManager.Instance.ChangeLanguageRefreshLabel();
				Assert.Equal("zh", Localization.Instance.CurLanguage);
				Assert.Equal("zh", PlayerPrefs.GetString("Language"));
				Assert.NotEqual(english, labelObj.GetComponent<Text>().text);
				Assert.Equal(Localization.Instance.GetText("shop013"), labelObj.GetComponent<Text>().text);
			}
			finally
			{
				// Runs even on failure, so later tests start in English; the check after it also
				// confirms that switching back restores the English text.
				Localization.Instance.SwitchLanguage("en");
				Object.Destroy(labelObj);
			}
			Assert.Equal("Watch ad", Localization.Instance.GetText("shop013"));
		}

		[Fact]
		public void TextsFallBackToTheirKeyAndAnUnknownLanguageKeepsTheCurrentOne()
		{
			string lang = Localization.Instance.CurLanguage;
			// A missing key comes back as itself, and null gives an empty string.
			Assert.Equal("no_such_key", Localization.Instance.GetText("no_such_key"));
			Assert.Equal(string.Empty, Localization.Instance.GetText(null));
			Assert.Equal(string.Format(Localization.Instance.GetText("mp013"), "1-3"), Localization.Instance.GetText("mp013", "1-3"));
			// An unknown code must leave the current language and its texts in place.
			Localization.Instance.SwitchLanguage("xx");
			Assert.Equal(lang, Localization.Instance.CurLanguage);
			Assert.NotEqual("shop013", Localization.Instance.GetText("shop013"));
		}

		[Fact]
		public void EventsReachEachHandlerOnceAndAnswerWithTheLastResult()
		{
			const string name = "tmeta_event";
			List<string> calls = new List<string>();
			EventDispatcher.OnEvent quiet = (cb, o) => { calls.Add("quiet"); return null; };
			EventDispatcher.OnEvent answers = (cb, o) => { calls.Add("answers:" + o[0]); return new object[] { "handled" }; };
			EventDispatcher.OnEvent leaves = null;
			leaves = (cb, o) => { calls.Add("leaves"); EventDispatcher.UnRegEvent(name, leaves); return null; };
			// quiet is registered twice, but the calls expected below show it running once, so a
			// repeated registration of the same handler adds nothing; handlers run in the order
			// they were first registered.
			EventDispatcher.RegEvent(name, quiet);
			EventDispatcher.RegEvent(name, leaves);
			EventDispatcher.RegEvent(name, answers);
			EventDispatcher.RegEvent(name, quiet);

			// Of the three handlers only answers returns a non-null result, and that result is
			// what SendEvent gives back.
			Assert.Equal(new object[] { "handled" }, EventDispatcher.SendEvent(name, 7));
			// leaves removes itself while the event is being sent, yet answers after it still runs
			// in the same send.
			Assert.Equal(new[] { "quiet", "leaves", "answers:7" }, calls);

			calls.Clear();
			EventDispatcher.UnRegEvent(name, answers);
			// Nobody handled it: the back key then goes back a page.
			Assert.Null(EventDispatcher.SendEvent(name, 8));
			// leaves stays removed after it unregistered itself, so only quiet is left.
			Assert.Equal(new[] { "quiet" }, calls);
			EventDispatcher.UnRegEvent(name, quiet);
			Assert.Null(EventDispatcher.SendEvent("tmeta_nobody_listens"));
		}

		[Fact]
		public void CallbackEventsAnswerEveryKeptCallbackUntilRemoved()
		{
			const string name = "tmeta_callback";
			bool sawCallback = false;
			// The handler answers with the number of arguments it was sent and records the
			// callback flag it received.
			EventDispatcher.OnEvent handler = (cb, o) => { sawCallback = cb; return new object[] { o.Length }; };
			EventDispatcher.RegEvent(name, handler);
			List<object> first = new List<object>();
			List<object> second = new List<object>();
			EventDispatcher.OnEventCallBack cb1 = r => { first.Add(r[0]); return null; };
			EventDispatcher.OnEventCallBack cb2 = r => { second.Add(r[0]); return null; };

			// Trace: {1} gives result 1 to cb1; {1, 2} gives 2 to both kept callbacks, cb1 and
			// cb2; after cb1 is removed, {1, 2, 3} gives 3 to cb2 alone. So first is [1, 2] and
			// second is [2, 3].
			EventDispatcher.SendEventWithCallBack(name, cb1, true, new object[] { 1 });
			Assert.True(sawCallback);
			EventDispatcher.SendEventWithCallBack(name, cb2, true, new object[] { 1, 2 });
			EventDispatcher.UnRegCallBackEvent(name, cb1);
			EventDispatcher.SendEventWithCallBack(name, cb2, true, new object[] { 1, 2, 3 });

			Assert.Equal(new object[] { 1, 2 }, first);
			Assert.Equal(new object[] { 2, 3 }, second);
			EventDispatcher.UnRegCallBackEvent(name, cb2);
			EventDispatcher.UnRegEvent(name, handler);
		}

		/// <summary>A running countdown reset with no time left calls its callback once and stops; its label no
		/// longer counts down the old time.</summary>
		[Fact]
		public void ACountdownResetWithNoTimeLeftStopsCounting()
		{
			GameObject go = new GameObject("TimeCountDown");
			TimeCountDown countdown = go.AddComponent<TimeCountDown>();
			countdown._txt = go.AddComponent<Text>();
			// Starts a 100-second countdown, then replaces it with one that has no time left; the
			// callback must fire exactly once and the text must stay as the second reset left it,
			// through 100 frames.
			countdown.ResetWithRemainSec(100);
			int calls = 0;
			countdown.ResetWithRemainSec(0, TimeDisplayType.h_m_s, () => calls++);
			string shown = countdown._txt.text;
			for (int i = 0; i < 100; i++)
				Engine.RunFrame();
			Assert.Equal(1, calls);
			Assert.False(countdown.IsCountdown);
			Assert.Equal(shown, countdown._txt.text);
			Object.Destroy(go);
		}

		[Fact]
		public void NetMessagesGoToTheFirstHandlerThatClaimsThem()
		{
			// A channel number chosen far from any the game uses, so no game handler answers.
			const int channel = 987654;
			List<string> calls = new List<string>();
			EventDispatcher.OnNetEvent declines = d => { calls.Add("declines"); return false; };
			EventDispatcher.OnNetEvent claims = d => { calls.Add("claims:" + d._netID); return true; };
			EventDispatcher.OnNetEvent late = d => { calls.Add("late"); return true; };
			// With no handlers registered, SendNetEvent returns false.
			Assert.False(EventDispatcher.SendNetEvent(channel, new NTCommonData()));
			EventDispatcher.RegNetEvent(channel, declines);
			EventDispatcher.RegNetEvent(channel, claims);
			EventDispatcher.RegNetEvent(channel, late);

			// declines returns false, so dispatch moves on; claims returns true, which ends it, so
			// late is never called.
			Assert.True(EventDispatcher.SendNetEvent(channel, new NTCommonData { _netID = 5 }));
			Assert.Equal(new[] { "declines", "claims:5" }, calls);

			EventDispatcher.UnRegNetEvent(channel, claims);
			EventDispatcher.UnRegNetEvent(channel, late);
			// Only declines is left, and since nothing claims the message the send returns false.
			Assert.False(EventDispatcher.SendNetEvent(channel, new NTCommonData()));
			EventDispatcher.UnRegNetEvent(channel, declines);
		}
	}
}
