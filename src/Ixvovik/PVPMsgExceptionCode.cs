/*
 * Nine PVP message error codes, DeadErr fixed at zero and the rest counting up to PickupErr at
 * eight.
 */
namespace Ixvovik
{    
    public enum PVPMsgExceptionCode
    {
        DeadErr=0,
        ShootErr,
        InitErr,
        ResultErr,
        CommandErr,
        SkillErr,
        MovetoErr,
        PropUseErr,
        PickupErr,
    }
}
