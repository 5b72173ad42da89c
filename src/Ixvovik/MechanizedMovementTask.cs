/*
 * Two enums, condition kinds (hitTarget, distance) and action kinds (jumpTo, toEnd), each starting
 * at zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Ixvovik
{
    public enum ACTION_CONDITION
    {
        hitTarget,       
        distance,
    }
    public enum ACTION_TODO
    {
        jumpTo,
        toEnd,
    }
}
