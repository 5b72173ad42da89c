/*
 * One battle skill button: Init stores the BattleControl, writes the count, records the skill id
 * and takes the icon from control.IconMap via SkillBase's icon name; UpdateSkillItem refreshes the
 * count and plays the pickup effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillUIItem : MonoBehaviour {
    public int skillId;
	public CoolDownController cooldownController;
    public Text countText;
    public Image icon;
    public ParticleSystem effect;	//道具拾取特效

    Button _button;
    string iconName;


    BattleControl control;

    void Awake()
    {
        _button = gameObject.GetComponent<Button>();
    }

    public void LockButton()
    {
        _button.enabled = false;
    }

    public void UnLockButton()
    {
        _button.enabled = true;
    }

    public void Init(EquipSkill skill, BattleControl ctl)
    {
        control = ctl;

        // A skill with no original count but some picked-up units counts as a pickup, so its
        // effect plays on init.
        if (skill.OriginCount == 0 && skill.PickedCount > 0) {
            UpdateSkillItem(skill, ItemOpType.Pickup);
        } else {
            UpdateSkillItem(skill, ItemOpType.Init);
        }

        skillId = skill.skillId;

        Ixvovik.SkillBase sb = Ixvovik.DAO<Ixvovik.SkillBase>.GetById(skillId);
        iconName = sb.szIconName;

        Sprite sprite = null;
        // If the name is not in IconMap, the icon stays unchanged.
        if (control.IconMap.TryGetValue(iconName, out sprite)) {
            icon.sprite = sprite;
            icon.SetNativeSize();
        }
    }

    public void UpdateSkillItem(EquipSkill skill, ItemOpType type)
    {
        if (skill.PickedCount > 0) {
            // For example, OriginCount 2 and PickedCount 1 show 2 followed by a red +1 in rich
            // text.
            countText.text = string.Format("{0} <color='red'>+{1}</color>", skill.OriginCount, skill.PickedCount);
        } else {
            countText.text = string.Format("{0}", skill.Count);
        }

        if (type == ItemOpType.Pickup) {
            effect.Play();
        }
    }
}
