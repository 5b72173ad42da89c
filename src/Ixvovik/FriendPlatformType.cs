/*
 * Friend source choices: gamefriend is zero and the default, and facebook is one.
 */
using UnityEngine;

namespace Ixvovik
{
    public enum FriendPlatformType
    {
        gamefriend = 0,
        facebook
    }
}
