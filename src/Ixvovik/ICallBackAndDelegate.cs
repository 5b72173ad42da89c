/*
 * Declares a message interface keyed by name, a callback given the dying GameObject, and enums for
 * role kinds and obstacle chunk positions.
 */
using UnityEngine;

namespace Ixvovik {
    /// <summary>
    /// 回调,委托类定义
    /// </summary>
    public interface IMessageable {
        object[] Send(string msgName, params object[] attach);
    }
    public delegate void OnDiedDelegate(GameObject obj);

    public enum RoleType
    {
        Player = 1,
        Lansquenet=2,
    }
    /// <summary>
    /// Two rows of three: the Up members are 0 to 2 and the Bottom members 3 to 5.
    /// </summary>
    public enum ObstacleChunkPosType
    {
        LeftUp,
        MiddleUp,
        RightUp,
        LeftBottom,
        MiddleBottom,
        RightBottom
    }
}
