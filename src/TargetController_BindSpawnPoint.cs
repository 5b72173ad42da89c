/*
 * Spawns a target parented to its configured spawn point with zero local position and rotation. It
 * does not call the base Spawn, so no flip animation plays.
 */
using UnityEngine;
/// <summary>
/// 靶标控制器
/// </summary>
public class TargetController_BindSpawnPoint : TargetController
{
    public override void Spawn()
    {
        _botSndEffect = GetComponent<BotSndEffect>();
        Pawn.AlivedPawns.Add(this);

        transform.SetParent(ConfigData.spawnPoint);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
}
