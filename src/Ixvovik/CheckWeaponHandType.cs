/*
 * Names three weapon hand states; None is the zero default.
 */
using UnityEngine;
using Ixvovik;
using BehaviorDesigner.Runtime;

namespace Ixvovik
{    
    public enum CheckWeaponHandType
    {
        None,
        Hiding,
        StartShooting,
    }
}
