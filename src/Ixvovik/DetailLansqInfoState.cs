#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Ixvovik
{
    public enum DetailLansqInfoState 
    {
        /// <summary>
        /// state_lock is 0, so an unset state reads as locked.
        /// </summary>
        state_lock=0,    
        state_null,
        state_exist,                 
    }
}
