/*
 * Holds a player's record for one stage level: status, a stars string, and the times, score, day,
 * reset and sc counters. InitWithAttributes fills them from a column dictionary, and ToString
 * joins them with pipes in declaration order.
 */
using System;
using System.Collections.Generic;
using Ixvovik;


public class T_PlayerStageLevel : SqlDataBase
{
	private int player_id;
	public int Player_id
	{
		get { return player_id; }
		set { player_id = value; }
	}


	private int stage_level_id;
	public int Stage_level_id
	{
		get { return stage_level_id; }
		set { stage_level_id = value; }
	}

	private int status;
	public int Status
	{
		get { return status; }
		set { status = value; }
	}

	/// <summary>
	/// This is the only non-integer column. It is kept as text and is not parsed here.
	/// </summary>
	private string stars;
	public string Stars
	{
		get { return stars; }
		set { stars = value; }
	}

	private int times;
	public int Times
	{
		get { return times; }
		set { times = value; }
	}

	private int score;
	public int Score
	{
		get { return score; }
		set { score = value; }
	}

	private int day;
	public int Day
	{
		get { return day; }
		set { day = value; }
	}

	private int reset;
	public int Reset
	{
		get { return reset; }
		set { reset = value; }
	}

	private int sc;
	public int Sc
	{
		get { return sc; }
		set { sc = value; }
	}

	public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	{
		this.Player_id = System.Convert.ToInt32(data["player_id"]);
		this.Stage_level_id = System.Convert.ToInt32(data["stage_level_id"]);
		this.Status = Convert.ToInt32(data["status"]);
		// Convert.ToString turns a null column value into an empty string rather than null.
		this.Stars = System.Convert.ToString(data["stars"]);
		this.Times = Convert.ToInt32(data["times"]);
		this.Score = Convert.ToInt32(data["score"]);
		this.Day = Convert.ToInt32(data["day"]);
		this.Reset = Convert.ToInt32(data["reset"]);
		this.Sc = Convert.ToInt32(data["sc"]);
		return this;
	}

	public override string ToString()
	{
		return Player_id + "|" + Stage_level_id + "|" + Status + "|" + Stars + "|" + Times + "|" + Score + "|" +
		       Day + "|" + Reset + "|" + Sc;
	}
}
