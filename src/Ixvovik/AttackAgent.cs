/*
 * Chooses which skill an AI-controlled character uses. Awake links each skill entry to its config
 * and each config action to an AttackBase component under _attackRoot, matching both by name. Init
 * binds the owner and selects the first skill list. BeginSelcetor arms the selector, and each
 * UpdateSkill call then picks one usable, in-range skill at random by weight, pauses, and hands
 * the skill's config to the callback. The selector stays paused until BeginSelcetor is called
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixvovik
{
    [Serializable]
    public class AttackAgent : HObject, HLAgent
    {
        public delegate void Function_CallBack(HSkillConfig hsc);


        protected ActionController _acOwner;
        protected Transform _cacheTranform;
        protected SkillSetList _currentSkillList;
        protected bool _pause;
        protected bool _inState;
        protected AttackBase[] _attackBases;
        private Function_CallBack _callBack;
        public HSkillConfig[] _skillConfigs;
        public SkillMap _skillMap;
        public GameObject _attackRoot;

        public int SkillLevel { get; set; }

        /// <summary>
        /// Linear search of the current list, so Init must run first. It returns the first match,
        /// or null when the name is absent.
        /// </summary>
        public HSkillConfig GetSkillByName(string sname)
        {
            for (int i = 0; i < _currentSkillList._skillSet.Length; i++)
            {
                if (_currentSkillList._skillSet[i]._skillName == sname)
                {
                    return _currentSkillList._skillSet[i].SkillConfig;
                }
            }
            return null;
        }

        // 装配数据
        public void LoadConfig(Dictionary<string, SkillData> skillConfig)
        {
            // Copies damage scale and cooldown by skill name into configs of the current list, so
            // it must run after Init.
            for (int i = 0; i < _currentSkillList._skillSet.Length; i++)
            {
                string skillName = _currentSkillList._skillSet[i]._skillName;
                HSkillConfig skillConfigIns = _currentSkillList._skillSet[i].SkillConfig;
                SkillData sdata;
                skillConfig.TryGetValue(skillName, out sdata);

                skillConfigIns._damageScale = sdata.damageScale;
                skillConfigIns._cdTime = sdata.cdTime;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _attackBases = _attackRoot.GetComponentsInChildren<AttackBase>();
            for (int s = 0; s < _skillMap._skillList.Count; s++)
            {
                SkillSetList ssl = _skillMap._skillList[s];
                for (int i = 0; i < ssl._skillSet.Length; i++)
                {

                    SkillSet ss = ssl._skillSet[i];

                    // Squared limits let UpdateSkill compare squared distances without a square
                    // root. For example, a range of 2 to 5 becomes 4 to 25.
                    ss.SkillMinSqrt = ss._skillDisMin * ss._skillDisMin;
                    ss.SkillMaxSqrt = ss._skillDisMax * ss._skillDisMax;

                    for (int j = 0; j < _skillConfigs.Length; ++j)
                    {
                        // When several configs share a name, the last one wins, although InitSkill
                        // runs for each of them.
                        if (_skillConfigs[j]._name == ss._skillName)
                        {
                            ss.SkillConfig = _skillConfigs[j];
                            InitSkill(ss.SkillConfig);
                        }
                    }
                }
            }
        }

        protected void InitSkill(HSkillConfig hsc)
        {
            for (int k = 0; k < hsc._actions.Length; k++)
            {
                for (int l = 0; l < _attackBases.Length; l++)
                {
                    // Action names are matched against AttackBase names. If names repeat, the last
                    // matching component is the one kept.
                    if (hsc._actions[k]._name == _attackBases[l]._name)
                    {
                        hsc._actions[k]._action = _attackBases[l];
                    }
                }
            }
        }

        public void Init(HObject owner)
        {
            _acOwner = owner as ActionController;
            // Only the first list in the skill map is used as the current list.
            _currentSkillList = _skillMap._skillList[0];
            for (int i = 0; i < _attackBases.Length; ++i)
            {
                _attackBases[i].Init(_acOwner._aiAgent);
            }
        }

        public void BeginSelcetor(Function_CallBack callback)
        {

            _pause = false;
            _callBack = callback;
            _inState = true;

        }

        public void UpdateSkill()
        {
            if (!_pause && _inState)
            {
                // Squared distance to the AI target. The target must be set while the selector is
                // active.
                float dis = (_acOwner.cachedTr.position - _acOwner._aiAgent.Target.cachedTr.position).sqrMagnitude;
                // Starting below 0 lets any usable skill in range win, even one that draws exactly
                // 0.
                float maxWeight = -0.1f;
                int usedIndex = -1;
                for (int i = 0; i < _currentSkillList._skillSet.Length; i++)
                {

                    //check skill ready
                    if (!_currentSkillList._skillSet[i].CanUse)
                    {
                        continue;
                    }

                    // if skill in range
                    if (dis >= _currentSkillList._skillSet[i].SkillMinSqrt && dis <= _currentSkillList._skillSet[i].SkillMaxSqrt)
                    {

                        // Each candidate draws a random number up to its weight, and the highest
                        // draw wins. For weights 5 and 2, a draw of 4.1 beats 1.8, and the second
                        // skill can win only when the first draws below the second's draw.
                        float weight = UnityEngine.Random.Range(0f, _currentSkillList._skillSet[i]._weight);
                        // if skill weight > max weight
                        if (weight > maxWeight)
                        {
                            usedIndex = i;
                            maxWeight = weight;
                        }
                    }
                }
                if (usedIndex != -1)
                {
                    // Pausing stops further picks until BeginSelcetor clears the flag. The chosen
                    // config's Index is reset to 0 before the callback.
                    _pause = true;
                    _currentSkillList._skillSet[usedIndex].SkillConfig.Index = 0;
                    _callBack(_currentSkillList._skillSet[usedIndex].SkillConfig);
                }
            }
        }
    }
}
