// Stand-in for the game's server: a player on one server, as created by /player/select.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>A player of an account on one server (gid).</summary>
	public class PlayerRecord
	{
		public int Id;
		public int AccountId;
		public int Gid;
		public string Name;
		public int Level = 1;
		/// <summary>A new player's stamina (the shipped player's), which a co-op stage's entry costs; a friend's gift adds EpGift.</summary>
		public const int StartEp = 30;
		public const int EpGift = 1;
		public int Ep = StartEp;
		/// <summary>Whether the player accepts stamina from friends (player_module_status type 5, Ep_Open: int1).</summary>
		public int EpOpen = 1;
		/// <summary>PVP experience: the score of the pvp rank lists.</summary>
		public int PvpXp;
		/// <summary>The rest of the player_pvp_rank row that matches change: the pvp level (a PvpRankLevel id) and the
		/// rank (an ArmyRankLevel id), both from the first row, the rank's experience, kills, deaths, wins and the last 20
		/// results (1 a win).</summary>
		public int PvpRank = 1, RankXp, RankLevel = 1, Kills, Deaths, Wins;
		public string Last20 = "";
		/// <summary>Today's (the day of Today) gains of the pvp score and the rank experience and won matches: the PK
		/// page's daily counters.</summary>
		public int TodayPvpXp, TodayRankXp, TodayWins;
		public DateTime Today;
		/// <summary>Money and consumables (count by prop id) that co-op loot gave.</summary>
		public int Gold, Diamond;
		public readonly Dictionary<int, int> Consumables = new Dictionary<int, int>();
		/// <summary>A new player's weapon in hand (the starting weapon of the shipped player database) and its row id.</summary>
		public const int StartWeapon = 101001;
		public int WeaponRowId;
		public int Weapon = StartWeapon;
		/// <summary>A new player's sub-weapon (the shipped player's grenade launcher skill) and its row id.</summary>
		public const int StartSubWeapon = 1201;
		public int SubWeaponRowId;
		/// <summary>Co-op stages cleared: the score of the cooperation rank lists.</summary>
		public int GveCleared;
		public readonly HashSet<int> Friends = new HashSet<int>();
		/// <summary>When stamina was last sent to each friend.</summary>
		public readonly Dictionary<int, long> EpSent = new Dictionary<int, long>();

		public Dictionary<string, object> PvpRankRow()
		{
			return new Dictionary<string, object>
			{
				["player_id"] = Id, ["pvp_xp"] = PvpXp, ["pvp_rank"] = PvpRank, ["rank_xp"] = RankXp, ["rank_level"] = RankLevel,
				["won_count"] = Wins, ["kills"] = Kills, ["death"] = Deaths, ["last20"] = Last20,
				["today_pvp_xp"] = Today == DateTime.Today ? TodayPvpXp : 0, ["today_rank_xp"] = Today == DateTime.Today ? TodayRankXp : 0,
				["today_gold_match_count"] = Today == DateTime.Today ? TodayWins : 0,
			};
		}

		public Dictionary<string, object> MoneyRow()
		{
			return new Dictionary<string, object> { ["player_id"] = Id, ["gold"] = Gold, ["diamond"] = Diamond };
		}
	}
}
