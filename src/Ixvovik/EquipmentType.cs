using UnityEngine;


namespace Ixvovik
{ 
    public enum EquipmentType
    {
        /// <summary>
        /// Values start at 1, so zero matches no equipment slot.
        /// </summary>
        Helmet = 1,      // 头盔
        Vest = 2,        // 防弹衣
        Dress = 3,        // 制服
        Boot = 4,         // 靴子
        Glove = 5,         // 手套
    }
}
