using System.Collections.Generic;
using System;
using Ixvovik;

/// <summary>
/// One level of a co-op stage, played in order of no: the scene it loads and up to ten award
/// props (0 for an empty slot), which CoopAwardPopPage reads by field name.
/// </summary>
public class GveStageLevel : SqlDataBase
{
	public int id;
	public int stage_id;
	public int no;
	public string scene;
	public int award1;
	public int award2;
	public int award3;
	public int award4;
	public int award5;
	public int award6;
	public int award7;
	public int award8;
	public int award9;
	public int award10;

	public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	{
		this.id = Convert.ToInt32(data["id"]);
		this.stage_id = Convert.ToInt32(data["stage_id"]);
		this.no = Convert.ToInt32(data["no"]);
		this.scene = Convert.ToString(data["scene"]);
		this.award1 = Convert.ToInt32(data["award1"]);
		this.award2 = Convert.ToInt32(data["award2"]);
		this.award3 = Convert.ToInt32(data["award3"]);
		this.award4 = Convert.ToInt32(data["award4"]);
		this.award5 = Convert.ToInt32(data["award5"]);
		this.award6 = Convert.ToInt32(data["award6"]);
		this.award7 = Convert.ToInt32(data["award7"]);
		this.award8 = Convert.ToInt32(data["award8"]);
		this.award9 = Convert.ToInt32(data["award9"]);
		this.award10 = Convert.ToInt32(data["award10"]);
		return this;
	}
}
