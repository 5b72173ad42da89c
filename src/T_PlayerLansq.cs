/*
 * Maps one player lansq row onto eight integer properties and prints it back as a pipe-joined line
 * with Id first.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;


public class T_PlayerLansq : SqlDataBase
{
	public int Id { get; set; }
	public int PlayerId { get; set; }
	public int LansqId { get; set; }
	public int Level { get; set; }
	public int Exp { get; set; }
	public int Star { get; set; }
	public int Locked { get; set; }
	public int RevId { get; set; }

	/// <summary>
	/// Reads each column by its snake_case key. A key that is not present throws
	/// KeyNotFoundException, and a value Convert.ToInt32 cannot convert throws, leaving the
	/// properties before it already set. Returns this so the caller can chain the call.
	/// </summary>
	public override SqlDataBase InitWithAttributes(System.Collections.Generic.Dictionary<string, System.Object> data)
	{
		this.PlayerId = Convert.ToInt32(data["player_id"]);
		this.Id = System.Convert.ToInt32(data["id"]);
		this.LansqId = System.Convert.ToInt32(data["lansq_id"]);
		this.Level = Convert.ToInt32(data["level"]);
		this.Exp = System.Convert.ToInt32(data["exp"]);
		this.Star = System.Convert.ToInt32(data["star"]);
		this.Locked = Convert.ToInt32(data["locked"]);
		this.RevId = System.Convert.ToInt32(data["rev_id"]);
		return this;
	}

	public override string ToString()
	{
		return Id + "|" + PlayerId + "|" + LansqId + "|" + Level + "|" + Exp + "|" + Star + "|" + Locked + "|" + RevId;
	}
}
