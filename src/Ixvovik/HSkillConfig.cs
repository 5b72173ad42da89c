/*
 * SkillSet describes one selectable skill with a weight and a distance band, and SkillSetList and
 * SkillMap group these sets into serializable lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Ixvovik
{
[System.Serializable]
public class SkillSet
{
    public string _skillName;
    public float _weight;
    public float _skillDisMin;
    public float _skillDisMax = 3;
    
    public HSkillConfig SkillConfig { get; set; }
    /// <summary>
    /// A negative weight disables the skill, while zero still counts as usable.
    /// </summary>
    public bool CanUse
    {
        get { return _weight >= 0; }
    }

    public float SkillDistance { get; set; }

    public float SkillMinSqrt { get; set; }
    public float SkillMaxSqrt { get; set; }
}

[System.Serializable]
public class SkillSetList
{
    public SkillSet[] _skillSet;
}

[Serializable]
public class SkillMap
{
    public List<SkillSetList> _skillList;
}
}
