/*
 * Plain holder pairing an upgrade item type with an id and a count.
 */
using UnityEngine;
using Ixvovik;

public class UpgradeItemData
{
    public UpgradeItemType _type;
    public int _id;
    public int _count;

    public UpgradeItemData(UpgradeItemType type, int id, int cnt)
    {
        _type = type;
        _id = id;
        _count = cnt;
    }
}
