/*
 * Two PVP mechanism kinds: health is zero and burning is one.
 */
using UnityEngine;

namespace Ixvovik
{
    public enum PVP_MECH_TYPE
    {
        health = 0,
        burning,
    }
}
