/*
 * Holds configuration rows for game tables. Each class keeps one table row in public fields named
 * after its columns. InitWithAttributes, which overrides SqlDataBase, fills those fields from a
 * dictionary of column name to value and returns the same instance. The static Copy builds a new
 * instance and assigns it each declared field of an existing one. StageLevel is the only class
 * that derives a value: it reads each award column twice, once as text and once as a number taken
 * by ToString4.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Ixvovik
{
/// <summary>
/// One row per stage. Int fields go through Convert.ToInt32 and string fields through
/// Convert.ToString, so a null column value becomes 0 or an empty string rather than null.
/// </summary>
public class Stage : SqlDataBase {
		public int  id;
		public int	chapter_id;
		public int	no;
		/// <summary>
		/// Stored as an int; InitWithAttributes does no range check, so any integer in the column
		/// is kept as read, not only 0 or 1.
		/// </summary>
		public int	is_elite;
		public int	type;
		public string name;
		public string	desc;
		public string	icon;
		public int 	mode_enter;
		public int 	mode_leave;
		
		
		/// <summary>
		/// Leaves every field at its default (0, or null for strings) until InitWithAttributes or
		/// Copy assigns it. After InitWithAttributes the strings are never null.
		/// </summary>
		public Stage()
		{}
		

		/// <summary>
		/// Assigns each field declared in Stage from other to a fresh instance. Strings are shared
		/// references, which is harmless because .NET strings are immutable. Passing null for other
		/// throws NullReferenceException on the first field read. Any state held by SqlDataBase is
		/// not touched by these assignments.
		/// </summary>
		public static Stage Copy(Stage other)
		{
			Stage _clone = new Stage();
				_clone.id = other.id ;
				_clone.chapter_id = other.chapter_id ;
				_clone.no = other.no ;
				_clone.is_elite = other.is_elite ;
				_clone.type = other.type ;
				_clone.name = other.name ;
				_clone.desc = other.desc ;
				_clone.icon = other.icon ;
				_clone.mode_enter = other.mode_enter ;
				_clone.mode_leave = other.mode_leave ;
				
				
				
				return _clone;
		}
		
		/// <summary>
		/// Looks up each column by its exact key and writes it into this instance. A missing key
		/// throws KeyNotFoundException. A value that cannot be converted, such as DBNull or text
		/// like "abc" for an int column, throws before the later fields are assigned, leaving the
		/// object partly filled.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			
				// Convert.ToInt32 takes several source types. A long is range-checked and throws
				// OverflowException outside int range, a string is parsed, and a double is rounded
				// with ties to even, so 2.5 gives 2 and 3.5 gives 4.
				id = Convert.ToInt32(data["id"]);
				chapter_id = Convert.ToInt32(data["chapter_id"]);
				no = Convert.ToInt32(data["no"]);
				is_elite = Convert.ToInt32(data["is_elite"]);
				type = Convert.ToInt32(data["type"]);
				name = Convert.ToString(data["name"]);
				desc = Convert.ToString(data["desc"]);
				icon = Convert.ToString(data["icon"]);
				mode_enter = Convert.ToInt32(data["mode_enter"]);
				mode_leave = Convert.ToInt32(data["mode_leave"]);
				
				
			// Returning this lets a caller create and fill in one expression, as in new
			// Stage().InitWithAttributes(row). Calling it again on the same instance overwrites
			// every field with the new row.
			return this;
		}
		
}

/// <summary>
/// One row per level within a stage. Besides plain columns, it turns each of the six award columns
/// into a leading number as well as keeping the raw text.
/// </summary>
public class StageLevel : SqlDataBase {
		public int  id;
		public int  level_id;
		public int	chapter_id;
		public int	stage_no;
		public int	is_elite;
		public int	level;
		public int  series_id;
		public string	scene_name;
		public int 	req_stage_level_id;
		public int 	req_lv;
		public int 	req_star;
		public int 	mode_lv;
		public int 	lv_bunker;
		public int 	ep;
		public int 	power;
		public int 	fire;
		public int 	mode_enter;
		public int 	mode_leave;
		public int 	gold_base;
		public int 	gold_base_mk;
		public int 	gold_mk;
		public int 	gold_hs;
		public int 	gold_max;
		public int 	score_base;
		public int 	score_base_mk;
		public int 	score_mk;
		public int 	score_hs;
		public int 	score_time;
		public int 	time_min;
		public int 	time_max;
		public int 	times;
		public int 	reset_diamond;
		public int 	tickets;
		/// <summary>
		/// award1 to award6 hold the number ToString4 takes from the matching award column. They
		/// are 0 when that column is "0" or shorter than four characters.
		/// </summary>
		public int 	award1;
		public int 	award2;
		public int 	award3;
		public int 	award4;
		public int 	award5;
		public int 	award6;
		/// <summary>
		/// award_s1 to award_s6 keep the same award columns as unparsed text, so the parts after
		/// the first ';' stay available here.
		/// </summary>
		public string 	award_s1;
		public string 	award_s2;
		public string 	award_s3;
		public string 	award_s4;
		public string 	award_s5;
		public string 	award_s6;
		/// <summary>
		/// pkg1 to pkg6 are read directly from their own columns; nothing in this class ties them
		/// to the award fields.
		/// </summary>
		public int 	pkg1;
		public int 	pkg2;
		public int 	pkg3;
		public int 	pkg4;
		public int 	pkg5;
		public int 	pkg6;
		
		
		/// <summary>
		/// Fields stay at defaults until filled. In particular, award1 to award6 are 0 and award_s1
		/// to award_s6 are null before InitWithAttributes runs.
		/// </summary>
		public StageLevel()
		{}
		

		/// <summary>
		/// Copies all 51 fields one by one, the derived award ints included. These are copied as
		/// stored, not recomputed from award_s1 to award_s6, so a clone matches its source even if
		/// the source's text fields were changed after loading.
		/// </summary>
		public static StageLevel Copy(StageLevel other)
		{
			StageLevel _clone = new StageLevel();
				_clone.id = other.id ;
				_clone.level_id = other.level_id ;
				_clone.chapter_id = other.chapter_id ;
				_clone.stage_no = other.stage_no ;
				_clone.is_elite = other.is_elite ;
				_clone.level = other.level ;
				_clone.series_id = other.series_id ;
				_clone.scene_name = other.scene_name ;
				_clone.req_stage_level_id = other.req_stage_level_id ;
				_clone.req_lv = other.req_lv ;
				_clone.req_star = other.req_star ;
				_clone.mode_lv = other.mode_lv ;
				_clone.lv_bunker = other.lv_bunker ;
				_clone.ep = other.ep ;
				_clone.power = other.power ;
				_clone.fire = other.fire ;
				_clone.mode_enter = other.mode_enter ;
				_clone.mode_leave = other.mode_leave ;
				_clone.gold_base = other.gold_base ;
				_clone.gold_base_mk = other.gold_base_mk ;
				_clone.gold_mk = other.gold_mk ;
				_clone.gold_hs = other.gold_hs ;
				_clone.gold_max = other.gold_max ;
				_clone.score_base = other.score_base ;
				_clone.score_base_mk = other.score_base_mk ;
				_clone.score_mk = other.score_mk ;
				_clone.score_hs = other.score_hs ;
				_clone.score_time = other.score_time ;
				_clone.time_min = other.time_min ;
				_clone.time_max = other.time_max ;
				_clone.times = other.times ;
				_clone.reset_diamond = other.reset_diamond ;
				_clone.tickets = other.tickets ;
				_clone.award1 = other.award1 ;
				_clone.award2 = other.award2 ;
				_clone.award3 = other.award3 ;
				_clone.award4 = other.award4 ;
				_clone.award5 = other.award5 ;
				_clone.award6 = other.award6 ;
				_clone.award_s1 = other.award_s1 ;
				_clone.award_s2 = other.award_s2 ;
				_clone.award_s3 = other.award_s3 ;
				_clone.award_s4 = other.award_s4 ;
				_clone.award_s5 = other.award_s5 ;
				_clone.award_s6 = other.award_s6 ;
				_clone.pkg1 = other.pkg1 ;
				_clone.pkg2 = other.pkg2 ;
				_clone.pkg3 = other.pkg3 ;
				_clone.pkg4 = other.pkg4 ;
				_clone.pkg5 = other.pkg5 ;
				_clone.pkg6 = other.pkg6 ;
				
				
				
				return _clone;
		}
		
		/// <summary>
		/// Follows the same read-by-key pattern as the other classes. Any missing or unconvertible
		/// column throws partway through and leaves the earlier fields already set.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			
				id = Convert.ToInt32(data["id"]);
				level_id = Convert.ToInt32(data["level_id"]);
				chapter_id = Convert.ToInt32(data["chapter_id"]);
				stage_no = Convert.ToInt32(data["stage_no"]);
				is_elite = Convert.ToInt32(data["is_elite"]);
				level = Convert.ToInt32(data["level"]);
				series_id = Convert.ToInt32(data["series_id"]);
				scene_name = Convert.ToString(data["scene_name"]);
				req_stage_level_id = Convert.ToInt32(data["req_stage_level_id"]);
				req_lv = Convert.ToInt32(data["req_lv"]);
				req_star = Convert.ToInt32(data["req_star"]);
				mode_lv = Convert.ToInt32(data["mode_lv"]);
				lv_bunker = Convert.ToInt32(data["lv_bunker"]);
				ep = Convert.ToInt32(data["ep"]);
				power = Convert.ToInt32(data["power"]);
				fire = Convert.ToInt32(data["fire"]);
				mode_enter = Convert.ToInt32(data["mode_enter"]);
				mode_leave = Convert.ToInt32(data["mode_leave"]);
				gold_base = Convert.ToInt32(data["gold_base"]);
				gold_base_mk = Convert.ToInt32(data["gold_base_mk"]);
				gold_mk = Convert.ToInt32(data["gold_mk"]);
				gold_hs = Convert.ToInt32(data["gold_hs"]);
				gold_max = Convert.ToInt32(data["gold_max"]);
				score_base = Convert.ToInt32(data["score_base"]);
				score_base_mk = Convert.ToInt32(data["score_base_mk"]);
				score_mk = Convert.ToInt32(data["score_mk"]);
				score_hs = Convert.ToInt32(data["score_hs"]);
				score_time = Convert.ToInt32(data["score_time"]);
				time_min = Convert.ToInt32(data["time_min"]);
				time_max = Convert.ToInt32(data["time_max"]);
				times = Convert.ToInt32(data["times"]);
				reset_diamond = Convert.ToInt32(data["reset_diamond"]);
				tickets = Convert.ToInt32(data["tickets"]);
                // Each award column is read twice, here for its leading number and below as text.
                // For example, "2001;3" gives award1 = 2001 and award_s1 = "2001;3". The text is
                // never null because Convert.ToString maps a null value to an empty string.
                award1 = ToString4(Convert.ToString(data["award1"]));
                award2 = ToString4(Convert.ToString(data["award2"]));
                award3 = ToString4(Convert.ToString(data["award3"]));
                award4 = ToString4(Convert.ToString(data["award4"]));
                award5 = ToString4(Convert.ToString(data["award5"]));
                award6 = ToString4(Convert.ToString(data["award6"]));
				// The same keys as the ToString4 calls above are read again, so if an award column
				// is renamed, both lines for that column must change together.
				award_s1 = Convert.ToString(data["award1"]);
				award_s2 = Convert.ToString(data["award2"]);
				award_s3 = Convert.ToString(data["award3"]);
				award_s4 = Convert.ToString(data["award4"]);
				award_s5 = Convert.ToString(data["award5"]);
				award_s6 = Convert.ToString(data["award6"]);
				pkg1 = Convert.ToInt32(data["pkg1"]);
				pkg2 = Convert.ToInt32(data["pkg2"]);
				pkg3 = Convert.ToInt32(data["pkg3"]);
				pkg4 = Convert.ToInt32(data["pkg4"]);
				pkg5 = Convert.ToInt32(data["pkg5"]);
				pkg6 = Convert.ToInt32(data["pkg6"]);
				
				
			return this;
		}
		
		/// <summary>
		/// Returns the first ';'-separated piece of an award string as an int. Traces: "0" returns
		/// 0 at the first check; "123" returns 0 at the length check; "1001;2" splits to "1001" and
		/// "2" and returns 1001; "20000" with no ';' parses the whole string to 20000. It is
		/// private and is called only from InitWithAttributes.
		/// </summary>
		int ToString4(string _awards)
		{			
			// A null argument would throw here. This does not happen through InitWithAttributes,
			// where an empty column arrives as an empty string and returns 0 at the length check.
			if(_awards.Equals("0"))
			{
				return 0;
			}
			
			// Any string of one to three characters returns 0 without parsing. Both "12" and "5;1"
			// give 0, and so does the empty string.
			if(_awards.Length < 4)
			{
				return 0;
			}
			
			// Split keeps empty entries, so a string that starts with ';', such as ";100", gives
			// an empty first piece. Convert.ToInt32 then throws FormatException on it.
			string[] value=_awards.Split(';');
			
			// Parses with the current culture and default integer rules, which allow surrounding
			// whitespace, so " 1001;2" gives 1001. A non-numeric first piece such as "ab;12"
			// throws FormatException, and a number beyond int range throws OverflowException.
			return Convert.ToInt32(value[0]);
		}
}

/// <summary>
/// One result row with its own id and a level_id column. It has nine ints and one string, desc, all
/// read and copied the same way as in Stage.
/// </summary>
public class LevelResult : SqlDataBase {
		public int  id;
		public int  level_id;
		public string desc;
		public int type;
		public int param1;
		public int param2;
		public int score;
		public int exp;
		public int gold;
		public int ctype;
		
		public LevelResult()
		{}
		

		/// <summary>
		/// Copies all ten fields. desc is shared by reference, which is safe because strings are
		/// immutable.
		/// </summary>
		public static LevelResult Copy(LevelResult other)
		{
			LevelResult _clone = new LevelResult();
				_clone.id = other.id ;
				_clone.level_id = other.level_id ;
				_clone.desc = other.desc ;
				_clone.type = other.type ;
				_clone.param1 = other.param1 ;
				_clone.param2 = other.param2 ;
				_clone.score = other.score ;
				_clone.exp = other.exp ;
				_clone.gold = other.gold ;
				_clone.ctype = other.ctype ;
				
				
				
				return _clone;
		}
		
		/// <summary>
		/// Every key here must be present. An exception on any column leaves the fields read before
		/// it already assigned.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			
				id = Convert.ToInt32(data["id"]);
				level_id = Convert.ToInt32(data["level_id"]);
				desc = Convert.ToString(data["desc"]);
				type = Convert.ToInt32(data["type"]);
				param1 = Convert.ToInt32(data["param1"]);
				param2 = Convert.ToInt32(data["param2"]);
				score = Convert.ToInt32(data["score"]);
				exp = Convert.ToInt32(data["exp"]);
				gold = Convert.ToInt32(data["gold"]);
				ctype = Convert.ToInt32(data["ctype"]);
				
				
			return this;
		}
		
}

/// <summary>
/// One row of challenge level settings, all ints apart from scenename. Its column keys mix naming
/// styles, so the exact spelling of each key matters.
/// </summary>
public class ChallengeLevel : SqlDataBase {
		public int  id;
		public int  scene_id;
		public int  lv_bunker;
		/// <summary>
		/// The key read for this field is "levelType" in mixed case. With a default case-sensitive
		/// dictionary, a column spelled level_type or leveltype would not match and would throw
		/// KeyNotFoundException.
		/// </summary>
		public int  levelType;
		public int duration_factor;
		public int min_duration;
		public int max_duration;
		public int pkg1;
		public int pkg2;
		public int pkg3;
		public int pkg4;
		public int pkg5;
		public int pkg6;
		/// <summary>
		/// Read with the key "scenename", which has no underscore. StageLevel reads the key
		/// "scene_name" instead.
		/// </summary>
		public string scenename;
		
		public ChallengeLevel()
		{}
		

		/// <summary>
		/// Assigns all fourteen fields. Nothing checks that min_duration is at most max_duration,
		/// and the clone keeps whatever pair the source had.
		/// </summary>
		public static ChallengeLevel Copy(ChallengeLevel other)
		{
			ChallengeLevel _clone = new ChallengeLevel();
				_clone.id = other.id ;
				_clone.scene_id = other.scene_id ;
				_clone.lv_bunker = other.lv_bunker ;
				_clone.levelType = other.levelType ;
				_clone.duration_factor = other.duration_factor ;
				_clone.min_duration = other.min_duration ;
				_clone.max_duration = other.max_duration ;
				_clone.pkg1 = other.pkg1 ;
				_clone.pkg2 = other.pkg2 ;
				_clone.pkg3 = other.pkg3 ;
				_clone.pkg4 = other.pkg4 ;
				_clone.pkg5 = other.pkg5 ;
				_clone.pkg6 = other.pkg6 ;
				_clone.scenename = other.scenename ;
				
				
				
				return _clone;
		}
		
		/// <summary>
		/// The values are stored as converted. There is no check on duration_factor or the min/max
		/// durations, so zero or negative values pass through unchanged.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			
				id = Convert.ToInt32(data["id"]);
				scene_id = Convert.ToInt32(data["scene_id"]);
				lv_bunker = Convert.ToInt32(data["lv_bunker"]);
				levelType = Convert.ToInt32(data["levelType"]);
				duration_factor = Convert.ToInt32(data["duration_factor"]);
				min_duration = Convert.ToInt32(data["min_duration"]);
				max_duration = Convert.ToInt32(data["max_duration"]);
				pkg1 = Convert.ToInt32(data["pkg1"]);
				pkg2 = Convert.ToInt32(data["pkg2"]);
				pkg3 = Convert.ToInt32(data["pkg3"]);
				pkg4 = Convert.ToInt32(data["pkg4"]);
				pkg5 = Convert.ToInt32(data["pkg5"]);
				pkg6 = Convert.ToInt32(data["pkg6"]);
				scenename = Convert.ToString(data["scenename"]);
				
				
			return this;
		}
		
}

/// <summary>
/// One challenge row with four leading ints followed by seven numbered groups of level, chance and
/// special. These 25 fields are separate members rather than an array, so adding an eighth group
/// means adding a field, a line in Copy and a line in InitWithAttributes.
/// </summary>
public class Challenge : SqlDataBase {
		public int  id;
		public int  chlg_gold;
		public int  gold;
		public int  grade;
		public int  level_1;
		public int  chance_1;
		public int  special_1;
		public int  level_2;
		public int  chance_2;
		public int  special_2;
		public int  level_3;
		public int  chance_3;
		public int  special_3;
		public int  level_4;
		public int  chance_4;
		public int  special_4;
		public int  level_5;
		public int  chance_5;
		public int  special_5;
		public int  level_6;
		public int  chance_6;
		public int  special_6;
		public int  level_7;
		public int  chance_7;
		public int  special_7;
		
		public Challenge()
		{}
		

		/// <summary>
		/// Copies the seven groups in numbered order. A group left out here would stay 0 in the
		/// clone without any error.
		/// </summary>
		public static Challenge Copy(Challenge other)
		{
			Challenge _clone = new Challenge();
				_clone.id = other.id ;
				_clone.chlg_gold = other.chlg_gold ;
				_clone.gold = other.gold ;
				_clone.grade = other.grade ;
				_clone.level_1 = other.level_1 ;
				_clone.chance_1 = other.chance_1 ;
				_clone.special_1 = other.special_1 ;
				_clone.level_2 = other.level_2 ;
				_clone.chance_2 = other.chance_2 ;
				_clone.special_2 = other.special_2 ;
				_clone.level_3 = other.level_3 ;
				_clone.chance_3 = other.chance_3 ;
				_clone.special_3 = other.special_3 ;
				_clone.level_4 = other.level_4 ;
				_clone.chance_4 = other.chance_4 ;
				_clone.special_4 = other.special_4 ;
				_clone.level_5 = other.level_5 ;
				_clone.chance_5 = other.chance_5 ;
				_clone.special_5 = other.special_5 ;
				_clone.level_6 = other.level_6 ;
				_clone.chance_6 = other.chance_6 ;
				_clone.special_6 = other.special_6 ;
				_clone.level_7 = other.level_7 ;
				_clone.chance_7 = other.chance_7 ;
				_clone.special_7 = other.special_7 ;
				
				
				
				return _clone;
		}
		
		/// <summary>
		/// Reads 25 keys. The numbered groups use keys like "level_1" and "chance_1", so their
		/// suffixes must match the column names exactly.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			
				id = Convert.ToInt32(data["id"]);
				chlg_gold = Convert.ToInt32(data["chlg_gold"]);
				gold = Convert.ToInt32(data["gold"]);
				grade = Convert.ToInt32(data["grade"]);
				level_1 = Convert.ToInt32(data["level_1"]);
				chance_1 = Convert.ToInt32(data["chance_1"]);
				special_1 = Convert.ToInt32(data["special_1"]);
				level_2 = Convert.ToInt32(data["level_2"]);
				chance_2 = Convert.ToInt32(data["chance_2"]);
				special_2 = Convert.ToInt32(data["special_2"]);
				level_3 = Convert.ToInt32(data["level_3"]);
				chance_3 = Convert.ToInt32(data["chance_3"]);
				special_3 = Convert.ToInt32(data["special_3"]);
				level_4 = Convert.ToInt32(data["level_4"]);
				chance_4 = Convert.ToInt32(data["chance_4"]);
				special_4 = Convert.ToInt32(data["special_4"]);
				level_5 = Convert.ToInt32(data["level_5"]);
				chance_5 = Convert.ToInt32(data["chance_5"]);
				special_5 = Convert.ToInt32(data["special_5"]);
				level_6 = Convert.ToInt32(data["level_6"]);
				chance_6 = Convert.ToInt32(data["chance_6"]);
				special_6 = Convert.ToInt32(data["special_6"]);
				level_7 = Convert.ToInt32(data["level_7"]);
				chance_7 = Convert.ToInt32(data["chance_7"]);
				special_7 = Convert.ToInt32(data["special_7"]);
				
				
			return this;
		}
		
}

/// <summary>
/// A row of seven ints, id and sl1 to sl6, read directly from columns of the same names.
/// </summary>
public class DropGuide : SqlDataBase {
		public int  id;
		public int 	sl1;
		public int 	sl2;
		public int 	sl3;
		public int 	sl4;
		public int 	sl5;
		public int 	sl6;
		
		public DropGuide()
		{}
		

		public static DropGuide Copy(DropGuide other)
		{
			DropGuide _clone = new DropGuide();
				_clone.id = other.id ;
				_clone.sl1 = other.sl1 ;
				_clone.sl2 = other.sl2 ;
				_clone.sl3 = other.sl3 ;
				_clone.sl4 = other.sl4 ;
				_clone.sl5 = other.sl5 ;
				_clone.sl6 = other.sl6 ;
				
				
				
				return _clone;
		}
		
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			
				id = Convert.ToInt32(data["id"]);
				sl1 = Convert.ToInt32(data["sl1"]);
				sl2 = Convert.ToInt32(data["sl2"]);
				sl3 = Convert.ToInt32(data["sl3"]);
				sl4 = Convert.ToInt32(data["sl4"]);
				sl5 = Convert.ToInt32(data["sl5"]);
				sl6 = Convert.ToInt32(data["sl6"]);
				
				
			return this;
		}
		
}

/// <summary>
/// A row of five ints read directly from same-named columns. No relation between source_id,
/// target_id and rev_id is enforced here.
/// </summary>
public class FragmentCompose : SqlDataBase {
		public int  id;
		public int  source_id;
		public int  target_id;
		public int  rev_id;
		public int count;
		
		public FragmentCompose()
		{}
		

		public static FragmentCompose Copy(FragmentCompose other)
		{
			FragmentCompose _clone = new FragmentCompose();
				_clone.id = other.id ;
				_clone.source_id = other.source_id ;
				_clone.target_id = other.target_id ;
				_clone.rev_id = other.rev_id ;
				_clone.count = other.count ;
				
				
				
				return _clone;
		}
		
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			
				id = Convert.ToInt32(data["id"]);
				source_id = Convert.ToInt32(data["source_id"]);
				target_id = Convert.ToInt32(data["target_id"]);
				rev_id = Convert.ToInt32(data["rev_id"]);
				count = Convert.ToInt32(data["count"]);
				
				
			return this;
		}
		
}

/// <summary>
/// Holds float settings keyed by an int id. Convert.ToSingle narrows a double column to float,
/// keeping about seven significant digits.
/// </summary>
public class BotProp : SqlDataBase {
    public int id;
    public float fBaseHP;
    public float fGrowHP;
    public float fBaseDamage;
    public float fGrowDamage;
    public float fBaseArmor;
    public float fGrowArmor;
    public float fBaseSkillDamage;
    public float fGrowSkillDamage;
    public float fHitPercent;
    public float fDamagePercent;
    public float fEnergyFactor;

    public BotProp()
    { }


    public static BotProp Copy(BotProp other)
    {
        BotProp _clone = new BotProp();
        _clone.id = other.id;
        _clone.fBaseHP = other.fBaseHP;
        _clone.fGrowHP = other.fGrowHP;
        _clone.fBaseDamage = other.fBaseDamage;
        _clone.fGrowDamage = other.fGrowDamage;
        _clone.fBaseArmor = other.fBaseArmor;
        _clone.fGrowArmor = other.fGrowArmor;
        _clone.fBaseSkillDamage = other.fBaseSkillDamage;
        _clone.fGrowSkillDamage = other.fGrowSkillDamage;
        _clone.fHitPercent = other.fHitPercent;
        _clone.fDamagePercent = other.fDamagePercent;
        _clone.fEnergyFactor = other.fEnergyFactor;



        return _clone;
    }


    /// <summary>
    /// If a float column arrives as text, Convert.ToSingle parses it with the current culture.
    /// Under a culture whose decimal separator is a comma, "1.5" may fail or parse to a different
    /// number.
    /// </summary>
    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
    {

        id = Convert.ToInt32(data["id"]);
        fBaseHP = Convert.ToSingle(data["fBaseHP"]);
        fGrowHP = Convert.ToSingle(data["fGrowHP"]);
        fBaseDamage = Convert.ToSingle(data["fBaseDamage"]);
        fGrowDamage = Convert.ToSingle(data["fGrowDamage"]);
        fBaseArmor = Convert.ToSingle(data["fBaseArmor"]);
        fGrowArmor = Convert.ToSingle(data["fGrowArmor"]);
        fBaseSkillDamage = Convert.ToSingle(data["fBaseSkillDamage"]);
        fGrowSkillDamage = Convert.ToSingle(data["fGrowSkillDamage"]);
        fHitPercent = Convert.ToSingle(data["fHitPercent"]);
        fDamagePercent = Convert.ToSingle(data["fDamagePercent"]);
        fEnergyFactor = Convert.ToSingle(data["fEnergyFactor"]);



        return this;
    }

}

/// <summary>
/// Holds float timing and probability settings keyed by id. Nothing here checks that fCrouchTimeMin
/// is at most fCrouchTimeMax or that the probability fields fall in any range; the values are
/// stored as read.
/// </summary>
public class BotAIConfig : SqlDataBase {
    public int id;
    public float fAvoidGrenadeReactionTime;
    public float fAvoidGrenadeProbability;
    public float fAvoidRocketReactionTime;
    public float fAvoidRocketProbability;
    public float fAvoidAimingReactionTime;
    public float fAvoidAimingProbability;
    public float fSeekEnemyTime;
    public float fAvoidShootReactionTime;
    public float fAvoidShootProbability;
    public float fAimmingTime;
    public float fPlayerStandMaxTime;
    public float fPlayerCrouchMaxTime;
    public float fCycleUseSkillInterval;
    public float fFirstUseSkillInterval;
    public float fCrouchTimeMin;
    public float fCrouchTimeMax;
    public float fShootingTime;
    public float fThrowGrenadeInterval;
    public float fLaunchRocketInterval;
    public float fSeekAttackBunkerInterval;
    public float fFireInterval;
    public float fStopFireInterval;

    public BotAIConfig()
    { }


    /// <summary>
    /// Copies all 23 fields. Being value types, the floats in the clone are independent of the
    /// source.
    /// </summary>
    public static BotAIConfig Copy(BotAIConfig other)
    {
        BotAIConfig _clone = new BotAIConfig();
        _clone.id = other.id;
        _clone.fAvoidGrenadeReactionTime = other.fAvoidGrenadeReactionTime;
        _clone.fAvoidGrenadeProbability = other.fAvoidGrenadeProbability;
        _clone.fAvoidRocketReactionTime = other.fAvoidRocketReactionTime;
        _clone.fAvoidRocketProbability = other.fAvoidRocketProbability;
        _clone.fAvoidAimingReactionTime = other.fAvoidAimingReactionTime;
        _clone.fAvoidAimingProbability = other.fAvoidAimingProbability;
        _clone.fSeekEnemyTime = other.fSeekEnemyTime;
        _clone.fAvoidShootReactionTime = other.fAvoidShootReactionTime;
        _clone.fAvoidShootProbability = other.fAvoidShootProbability;
        _clone.fAimmingTime = other.fAimmingTime;
        _clone.fPlayerStandMaxTime = other.fPlayerStandMaxTime;
        _clone.fPlayerCrouchMaxTime = other.fPlayerCrouchMaxTime;
        _clone.fCycleUseSkillInterval = other.fCycleUseSkillInterval;
        _clone.fFirstUseSkillInterval = other.fFirstUseSkillInterval;
        _clone.fCrouchTimeMin = other.fCrouchTimeMin;
        _clone.fCrouchTimeMax = other.fCrouchTimeMax;
        _clone.fShootingTime = other.fShootingTime;
        _clone.fThrowGrenadeInterval = other.fThrowGrenadeInterval;
        _clone.fLaunchRocketInterval = other.fLaunchRocketInterval;
        _clone.fSeekAttackBunkerInterval = other.fSeekAttackBunkerInterval;
        _clone.fFireInterval = other.fFireInterval;
        _clone.fStopFireInterval = other.fStopFireInterval;



        return _clone;
    }


    /// <summary>
    /// Every key is read with Convert.ToSingle apart from "id". The keys include the spelling
    /// "fAimmingTime", which must match the column name as written.
    /// </summary>
    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
    {

        id = Convert.ToInt32(data["id"]);
        fAvoidGrenadeReactionTime = Convert.ToSingle(data["fAvoidGrenadeReactionTime"]);
        fAvoidGrenadeProbability = Convert.ToSingle(data["fAvoidGrenadeProbability"]);
        fAvoidRocketReactionTime = Convert.ToSingle(data["fAvoidRocketReactionTime"]);
        fAvoidRocketProbability = Convert.ToSingle(data["fAvoidRocketProbability"]);
        fAvoidAimingReactionTime = Convert.ToSingle(data["fAvoidAimingReactionTime"]);
        fAvoidAimingProbability = Convert.ToSingle(data["fAvoidAimingProbability"]);
        fSeekEnemyTime = Convert.ToSingle(data["fSeekEnemyTime"]);
        fAvoidShootReactionTime = Convert.ToSingle(data["fAvoidShootReactionTime"]);
        fAvoidShootProbability = Convert.ToSingle(data["fAvoidShootProbability"]);
        fAimmingTime = Convert.ToSingle(data["fAimmingTime"]);
        fPlayerStandMaxTime = Convert.ToSingle(data["fPlayerStandMaxTime"]);
        fPlayerCrouchMaxTime = Convert.ToSingle(data["fPlayerCrouchMaxTime"]);
        fCycleUseSkillInterval = Convert.ToSingle(data["fCycleUseSkillInterval"]);
        fFirstUseSkillInterval = Convert.ToSingle(data["fFirstUseSkillInterval"]);
        fCrouchTimeMin = Convert.ToSingle(data["fCrouchTimeMin"]);
        fCrouchTimeMax = Convert.ToSingle(data["fCrouchTimeMax"]);
        fShootingTime = Convert.ToSingle(data["fShootingTime"]);
        fThrowGrenadeInterval = Convert.ToSingle(data["fThrowGrenadeInterval"]);
        fLaunchRocketInterval = Convert.ToSingle(data["fLaunchRocketInterval"]);
        fSeekAttackBunkerInterval = Convert.ToSingle(data["fSeekAttackBunkerInterval"]);
        fFireInterval = Convert.ToSingle(data["fFireInterval"]);
        fStopFireInterval = Convert.ToSingle(data["fStopFireInterval"]);



        return this;
    }

}

/// <summary>
/// A bot definition row mixing ints, floats and strings. The skill settings come in four groups of
/// type, ID and weight: one without a suffix, then suffixes 1, 2 and 3.
/// </summary>
public class BotBase : SqlDataBase {
    public int id;
    public int iLevel;
    public string szPrefabPath;
    public int iUnitType;
    public string szDisplayName;
    public string szTitle;
    public int iAttrType;
    public int iAIID;
    public float fMoveSpeed;
    public int iMainWeaponResId;
    public float fHealthFactor;
    public float fDamageFactor;
    public float fHitRateFactor;
    public float fSkillPowerFactor;
    public float fRewardScoreFactor;
    public float fRewardGoldFactor;
    public float fRewardDiamondFactor;
    public int iTag;
    public string szRoute;
    public string szActionAttackPos;
    public int iIsShowCamera;
    public float fShowCameraTime;
    public int iPlaySpawnAnim;
    public float fSpawnAnimDuration;
    public string szIconID;
    public string szHeadIconID;
    public int iDropItemTableID;
    public float fHateValue4Mercenary;
    public int iSkillType;
    public int iSkillID;
    public int iSkillWeight;
    public int iSkillType1;
    public int iSkillID1;
    public int iSkillWeight1;
    public int iSkillType2;
    public int iSkillID2;
    public int iSkillWeight2;
    public int iSkillType3;
    public int iSkillID3;
    public int iSkillWeight3;
    public int iStrickType;
    public int iStrickValue;
    /// <summary>
    /// Although their names start with i, iStrickValueFactor, iStrickDamageFactor and
    /// iStrickDuration are floats. They are read with Convert.ToSingle, so any edit must keep their
    /// float type and that converter.
    /// </summary>
    public float iStrickValueFactor;
    public float iStrickDamageFactor;
    public float iStrickDuration;

    public BotBase()
    { }


    /// <summary>
    /// Copies all 45 fields. The string fields are shared by reference, which is safe because
    /// strings are immutable.
    /// </summary>
    public static BotBase Copy(BotBase other)
    {
        BotBase _clone = new BotBase();
        _clone.id = other.id;
        _clone.iLevel = other.iLevel;
        _clone.szPrefabPath = other.szPrefabPath;
        _clone.iUnitType = other.iUnitType;
        _clone.szDisplayName = other.szDisplayName;
        _clone.szTitle = other.szTitle;
        _clone.iAttrType = other.iAttrType;
        _clone.iAIID = other.iAIID;
        _clone.fMoveSpeed = other.fMoveSpeed;
        _clone.iMainWeaponResId = other.iMainWeaponResId;
        _clone.fHealthFactor = other.fHealthFactor;
        _clone.fDamageFactor = other.fDamageFactor;
        _clone.fHitRateFactor = other.fHitRateFactor;
        _clone.fSkillPowerFactor = other.fSkillPowerFactor;
        _clone.fRewardScoreFactor = other.fRewardScoreFactor;
        _clone.fRewardGoldFactor = other.fRewardGoldFactor;
        _clone.fRewardDiamondFactor = other.fRewardDiamondFactor;
        _clone.iTag = other.iTag;
        _clone.szRoute = other.szRoute;
        _clone.szActionAttackPos = other.szActionAttackPos;
        _clone.iIsShowCamera = other.iIsShowCamera;
        _clone.fShowCameraTime = other.fShowCameraTime;
        _clone.iPlaySpawnAnim = other.iPlaySpawnAnim;
        _clone.fSpawnAnimDuration = other.fSpawnAnimDuration;
        _clone.szIconID = other.szIconID;
        _clone.szHeadIconID = other.szHeadIconID;
        _clone.iDropItemTableID = other.iDropItemTableID;
        _clone.fHateValue4Mercenary = other.fHateValue4Mercenary;
        _clone.iSkillType = other.iSkillType;
        _clone.iSkillID = other.iSkillID;
        _clone.iSkillWeight = other.iSkillWeight;
        _clone.iSkillType1 = other.iSkillType1;
        _clone.iSkillID1 = other.iSkillID1;
        _clone.iSkillWeight1 = other.iSkillWeight1;
        _clone.iSkillType2 = other.iSkillType2;
        _clone.iSkillID2 = other.iSkillID2;
        _clone.iSkillWeight2 = other.iSkillWeight2;
        _clone.iSkillType3 = other.iSkillType3;
        _clone.iSkillID3 = other.iSkillID3;
        _clone.iSkillWeight3 = other.iSkillWeight3;
        _clone.iStrickType = other.iStrickType;
        _clone.iStrickValue = other.iStrickValue;
        _clone.iStrickValueFactor = other.iStrickValueFactor;
        _clone.iStrickDamageFactor = other.iStrickDamageFactor;
        _clone.iStrickDuration = other.iStrickDuration;



        return _clone;
    }


    /// <summary>
    /// Reads 45 keys in declaration order. A missing or unconvertible column stops the method there
    /// and leaves the fields read before it already assigned.
    /// </summary>
    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
    {

        id = Convert.ToInt32(data["id"]);
        iLevel = Convert.ToInt32(data["iLevel"]);
        szPrefabPath = Convert.ToString(data["szPrefabPath"]);
        iUnitType = Convert.ToInt32(data["iUnitType"]);
        szDisplayName = Convert.ToString(data["szDisplayName"]);
        szTitle = Convert.ToString(data["szTitle"]);
        iAttrType = Convert.ToInt32(data["iAttrType"]);
        iAIID = Convert.ToInt32(data["iAIID"]);
        fMoveSpeed = Convert.ToSingle(data["fMoveSpeed"]);
        iMainWeaponResId = Convert.ToInt32(data["iMainWeaponResId"]);
        fHealthFactor = Convert.ToSingle(data["fHealthFactor"]);
        fDamageFactor = Convert.ToSingle(data["fDamageFactor"]);
        fHitRateFactor = Convert.ToSingle(data["fHitRateFactor"]);
        fSkillPowerFactor = Convert.ToSingle(data["fSkillPowerFactor"]);
        fRewardScoreFactor = Convert.ToSingle(data["fRewardScoreFactor"]);
        fRewardGoldFactor = Convert.ToSingle(data["fRewardGoldFactor"]);
        fRewardDiamondFactor = Convert.ToSingle(data["fRewardDiamondFactor"]);
        iTag = Convert.ToInt32(data["iTag"]);
        szRoute = Convert.ToString(data["szRoute"]);
        szActionAttackPos = Convert.ToString(data["szActionAttackPos"]);
        iIsShowCamera = Convert.ToInt32(data["iIsShowCamera"]);
        fShowCameraTime = Convert.ToSingle(data["fShowCameraTime"]);
        iPlaySpawnAnim = Convert.ToInt32(data["iPlaySpawnAnim"]);
        fSpawnAnimDuration = Convert.ToSingle(data["fSpawnAnimDuration"]);
        szIconID = Convert.ToString(data["szIconID"]);
        szHeadIconID = Convert.ToString(data["szHeadIconID"]);
        iDropItemTableID = Convert.ToInt32(data["iDropItemTableID"]);
        fHateValue4Mercenary = Convert.ToSingle(data["fHateValue4Mercenary"]);
        iSkillType = Convert.ToInt32(data["iSkillType"]);
        iSkillID = Convert.ToInt32(data["iSkillID"]);
        iSkillWeight = Convert.ToInt32(data["iSkillWeight"]);
        iSkillType1 = Convert.ToInt32(data["iSkillType1"]);
        iSkillID1 = Convert.ToInt32(data["iSkillID1"]);
        iSkillWeight1 = Convert.ToInt32(data["iSkillWeight1"]);
        iSkillType2 = Convert.ToInt32(data["iSkillType2"]);
        iSkillID2 = Convert.ToInt32(data["iSkillID2"]);
        iSkillWeight2 = Convert.ToInt32(data["iSkillWeight2"]);
        iSkillType3 = Convert.ToInt32(data["iSkillType3"]);
        iSkillID3 = Convert.ToInt32(data["iSkillID3"]);
        iSkillWeight3 = Convert.ToInt32(data["iSkillWeight3"]);
        iStrickType = Convert.ToInt32(data["iStrickType"]);
        iStrickValue = Convert.ToInt32(data["iStrickValue"]);
        iStrickValueFactor = Convert.ToSingle(data["iStrickValueFactor"]);
        iStrickDamageFactor = Convert.ToSingle(data["iStrickDamageFactor"]);
        iStrickDuration = Convert.ToSingle(data["iStrickDuration"]);



        return this;
    }

}

}
