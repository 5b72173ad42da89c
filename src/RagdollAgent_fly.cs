/*
 * Turns off every ragdoll behaviour of the base class with empty overrides.
 */
using UnityEngine;

/// <summary>
/// 飞机不要针对个体死亡使用布娃娃，而是通过游戏整体win或lose来使用布娃娃AI死亡，如果使用布娃娃AI死亡估计会有问题！
/// FlyPlane_Win-B FlyPlane_Lose-B (死掉的正常飞机） 
/// </summary>
public class RagdollAgent_Fly : RagdollAgent {

    /// <summary>
    /// Base Awake is not called, so no bones are found or frozen.
    /// </summary>
    protected override void Awake(){

    }


    public override void ShowDead(GameObject hitPart, Vector3 direction, float hitForce, Vector3 hitPoint) {
        
    }

    public override void ResetRagdoll() {
        
    }

    public override void ShowDeadWithoutHit() {

    }
}
