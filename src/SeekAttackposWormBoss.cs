/*
 * Action that moves the worm boss to a new attack position near the local player's bunker. Each
 * update first cancels any pending bunker occupation, then picks a random position from the
 * spawn's first position set, preferring one that differs from the current point. If the pick is
 * free, it becomes the current point and is marked for occupation, and the local player is
 * targeted.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;


public class SeekAttackposWormBoss : HAction {

    protected AIBoss_Worm bossAI;

    public override void OnAwake()
    {
        base.OnAwake();
        bossAI = _aiAgent as AIBoss_Worm;
    }

    public override TaskStatus OnUpdate()
    {
        if (Ixvovik.ActorManager.Instance.LocalPlayer == null)
            return TaskStatus.Failure;

        // Cancelling before the selection means a failed pick leaves the boss with no pending
        // occupation.
        if (bossAI != null)
            bossAI.OnCancleWillOccupyBunker();

        if (bossAI != null && Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent.CurrentBunker != null)
        {
            AIAttackPosition point = SelectAttackPos();
            if (point != null)
            {
                bossAI.CurrBossAttackPoint = point;
                bossAI.OnWillOccupyBunker(point);
                bossAI.SetTarget(Ixvovik.ActorManager.Instance.LocalPlayer);
                return TaskStatus.Success;
            }
        }
        return TaskStatus.Failure;
    }

    private AIAttackPosition SelectAttackPos()
    {
        AIAttackPosition currPoint = bossAI.CurrBossAttackPoint;
        AIAttackPosition result = null;

        if (result == null)
        {
            if (bossAI.spawnPos.attackPositionSets.Length > 0 && bossAI.spawnPos.attackPositionSets[0].attackPositions.Length > 0)
            {
                GameObject[] attackPositions = bossAI.spawnPos.attackPositionSets[0].attackPositions;
                int selectIndex = Random.Range(0, attackPositions.Length);

                if (currPoint != null && attackPositions.Length > 1)
                {
                    // Example: with three positions and the current one at index 1, the roll
                    // repeats until it gives index 0 or 2, comparing positions rather than
                    // objects.
                    while (attackPositions[selectIndex].GetComponent<AIAttackPosition>().GetPosition() == currPoint.GetPosition())
                    {
                        selectIndex = Random.Range(0, attackPositions.Length);
                    }
                }
                else
                {
                    selectIndex = Random.Range(0, attackPositions.Length);
                }

                // A position already marked WillBeUsed is not retried, so the call returns null
                // and the task fails.
                if (!attackPositions[selectIndex].GetComponent<AIAttackPosition>().WillBeUsed)
                {
                    result = attackPositions[selectIndex].GetComponent<AIAttackPosition>();
                }
            }
        }

        return result;
    }
}
