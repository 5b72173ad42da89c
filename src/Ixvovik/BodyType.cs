using UnityEngine;

namespace Ixvovik
{
    public enum BodyType
    {
        /// <summary>
        /// None is -1 so Head can be 0; a default BodyType means Head.
        /// </summary>
        None = -1,
        Head = 0,
        Limb = 1,//手臂 和 腿
        Chest=2,//胸
        Shield = 3,//盾牌
        Barrel=4,//砲台
        Bunker=5,//堡垒
    }
}
