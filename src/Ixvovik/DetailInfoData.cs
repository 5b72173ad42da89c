using System.Collections.Generic;
using LitJson;

namespace Ixvovik
{
	/// <summary>
	/// A player's detail as the server's PlayerDetail answer gives it: profile, campaign, survival
	/// and PVP records, the primary weapon, the weapons and mercenaries ever owned (the atlas, by
	/// weapon id and mercenary id) and the achievements finished (the medal hall).
	/// </summary>
	public class DetailInfoData
	{
		public DetailPlayerInfoData player;
		public DetailStageInfoData stage;
		public DetailChallengeInfoData challenge;
		public DetailPvpInfoData pvp;
		public DetailWeaponInfoData primary;
		public Dictionary<int, bool> atlasWeaponDict = new Dictionary<int, bool>();
		public Dictionary<int, bool> atlasLansDict = new Dictionary<int, bool>();
		public List<int> achives = new List<int>();

		public static DetailInfoData CreateDataWithJsonData(JsonData obj)
		{
			DetailInfoData info = new DetailInfoData();
			info.player = Part<DetailPlayerInfoData>(obj, "player");
			info.stage = Part<DetailStageInfoData>(obj, "stage");
			info.challenge = Part<DetailChallengeInfoData>(obj, "challenge");
			info.pvp = Part<DetailPvpInfoData>(obj, "pvp");
			info.primary = Part<DetailWeaponInfoData>(obj, "primary") ?? new DetailWeaponInfoData();
			foreach (int id in Ids(obj, "weapons"))
			{
				info.atlasWeaponDict[id] = true;
			}
			foreach (int id in Ids(obj, "lansqs"))
			{
				info.atlasLansDict[id] = true;
			}
			info.achives = Ids(obj, "achives");
			return info;
		}

		private static T Part<T>(JsonData obj, string key)
		{
			return obj != null && obj.IsObject && obj.ContainsKey(key) && obj[key] != null ? JsonMapper.ToObject<T>(obj[key].ToJson()) : default(T);
		}

		private static List<int> Ids(JsonData obj, string key)
		{
			List<int> ids = new List<int>();
			if (obj != null && obj.IsObject && obj.ContainsKey(key) && obj[key] != null && obj[key].IsArray)
			{
				for (int i = 0; i < obj[key].Count; i++)
				{
					ids.Add((int)obj[key][i]);
				}
			}
			return ids;
		}

		/// <summary>
		/// The Achivement rows of the achievements the player has finished.
		/// </summary>
		public List<Achivement> GetMedalHallInfo()
		{
			List<Achivement> list = new List<Achivement>();
			foreach (int id in achives)
			{
				Achivement ach = DAO<Achivement>.GetById(id);
				if (ach != null)
				{
					list.Add(ach);
				}
			}
			return list;
		}
	}
}
