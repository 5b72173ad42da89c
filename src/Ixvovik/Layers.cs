using UnityEngine;
namespace Ixvovik
{
    /// <summary>
    /// 层级。遮罩值是 2 的次幂. 2 ， 4， 8， 16.... , 2^0=1 , 2^1=2 , 2^2=4, 2^3=8, 2^5=32, 2^10=1024
    /// </summary>
    public enum Layers
    {
        /// <summary>
        /// As a mask, layer 8 gives 1 &lt;&lt; 8 = 256, and hostage 16 gives 65536.
        /// </summary>
        player = 8,
        //角色
        obstacle = 9,
        //障碍物
        building = 10,
        //建筑物
        hero = 11,
        trigger = 12,  //触发器
        thrower = 13,  //投郑物
        enemy = 14,
        hostage = 16
    }
}
