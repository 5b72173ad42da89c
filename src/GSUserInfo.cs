/*
 * Bridges a native user-ID request to a C# Action: the action is pinned in a GCHandle, its pointer
 * goes to native code, and the static PostStep callback restores and frees it, then hides the wait
 * view.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using AOT;

public class GSUserInfo {
    static bool isNotAuto = false;  
    [MonoPInvokeCallback(typeof(NativeInterface.NATIVE2CSHARPCALLBACK))]
    static void PostStep(IntPtr data, int ec, string param)
    {
        // Callbacks that arrive while no request is armed are dropped.
        if(!isNotAuto){
            return;
        }
        GCHandle target = GCHandle.FromIntPtr(data);
        Action<int, string> fun = (Action<int, string>)target.Target;
        target.Free();
        fun.Invoke(ec,param);
        isNotAuto = false;
        HudManager.Instance.HideWaitView();
    }

    public static void AddPostStepCallback(Action<int,string> action){
        HudManager.Instance.PopWaitView();
        isNotAuto = true;
        // GCHandle.Alloc keeps the delegate alive while native code holds only the IntPtr;
        // PostStep frees it.
        IntPtr callbackObjPtr = GCHandle.ToIntPtr(GCHandle.Alloc(action));
        NativeInterface.getGSUserIDWithCallback(new NativeInterface.NATIVE2CSHARPCALLBACK(PostStep),callbackObjPtr);
    }

}
