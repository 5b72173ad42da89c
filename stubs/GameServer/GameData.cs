// Stand-in for the game's server: the config rows it reads, from the game's shipped data (StreamingAssets/data.sql,
// its "INSERT INTO Table (cols) VALUES (...), (...);" statements).
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace GameServer
{
	/// <summary>Rows of a config table as column name to value (numbers as long, text as string).</summary>
	public static class GameData
	{
		public static List<Dictionary<string, object>> Rows(string assetsDir, string table)
		{
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			string sql = File.ReadAllText(Path.Combine(assetsDir, "StreamingAssets", "data.sql"));
			foreach (Match insert in Regex.Matches(sql, @"INSERT INTO " + table + @" \(([^)]*)\) VALUES\s*(.*?);\s*$", RegexOptions.Multiline | RegexOptions.Singleline))
			{
				string[] cols = insert.Groups[1].Value.Replace("\"", "").Split(',');
				foreach (Match tuple in Regex.Matches(insert.Groups[2].Value, @"\(((?:'[^']*'|[^)'])*)\)"))
				{
					MatchCollection values = Regex.Matches(tuple.Groups[1].Value, @"'([^']*)'|(-?[\d.]+)");
					Dictionary<string, object> row = new Dictionary<string, object>();
					for (int i = 0; i < cols.Length && i < values.Count; i++)
					{
						row[cols[i].Trim()] = values[i].Groups[1].Success ? values[i].Groups[1].Value : (object)(long)double.Parse(values[i].Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
					}
					rows.Add(row);
				}
			}
			return rows;
		}
	}
}
