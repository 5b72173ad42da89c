/*
 * Enum holding a single member, hp, whose value is fixed at zero.
 */
using UnityEngine;
namespace Ixvovik
{
    public enum EOT_TYPE
    {
        hp = 0,
    }
}
