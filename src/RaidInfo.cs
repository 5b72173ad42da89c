/*
 * Groups four Label references into one object that Unity can serialize as a single field.
 */
using UnityEngine;

[System.Serializable]
public class RaidInfo
{
    public Label     levelName;
    public Label     spCost;
    public Label     raidCouponCost;
    public Label     attempts;
}
