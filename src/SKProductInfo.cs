/*
 * Bridges a native product-info query to a managed callback. AddPostStepCallback pins the action
 * in a GCHandle passed as native user data, and PostStep recovers it, frees the handle, then
 * invokes it, so each registration supports exactly one callback.
 */
using System;
using System.Runtime.InteropServices;
using AOT;

public class SKProductInfo
{

    [MonoPInvokeCallback(typeof(NativeInterface.NATIVE2CSHARPCALLBACK))]
    static void PostStep(IntPtr data, int ec, string param)
    {
        GCHandle handler = GCHandle.FromIntPtr(data);
        Action<int, string> action = (Action<int, string>)handler.Target;
        handler.Free();
        action(ec, param);
    }

    public static void AddPostStepCallback(string param, Action<int, string> action)
    {
        IntPtr handler = GCHandle.ToIntPtr(GCHandle.Alloc(action));
        NativeInterface.getSKProductInfoWithCallback(param, PostStep, handler);
    }
}
