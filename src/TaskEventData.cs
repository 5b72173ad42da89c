/*
 * Event payload types: a base holding the affected object, with subclasses adding skill, combo,
 * headshot or killer details.
 */
using UnityEngine;
using Ixvovik;

public class TaskEventData
{
    public Object victim;
}

public class TaskEventBarrelData : TaskEventData
{
    
}

public class TaskEventSkillData : TaskEventData
{
    public SkillType skillType;
}

public class TaskEventComboData : TaskEventData
{
    public bool isHeadShot;
    public int comboLevel;
	public ActionController killer;
}
