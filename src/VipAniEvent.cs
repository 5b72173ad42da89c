/*
 * Turns left and right move-out calls into dispatcher events, which VipWidget handles by stepping
 * its shown VIP level.
 */
using UnityEngine;

public class VipAniEvent : MonoBehaviour {

    public void OnLeftMoveOut()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_VipMoveLeftOut_Event);
    }

    public void OnRightMoveOut()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_VipMoveRightOut_Event);
    }

}
