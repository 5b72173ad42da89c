/*
 * Holds a single integer id read from the "id" column of a SqlDataBase row.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class T_IDGenerator : SqlDataBase
{
	private int id;

	public int Id
	{
		set { id = value; }
		get { return id; }
	}

	public override SqlDataBase InitWithAttributes (Dictionary<string, object> data)
	{
		id = Convert.ToInt32(data["id"]);

		return this; 
	}
}
