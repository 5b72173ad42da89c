/*
 * Serializes a player's actions with protobuf and broadcasts them, tagging each message with the
 * unit id from the owning ActionController's config data. Most senders first check that the owner
 * is the local player or a team offline player. Health sync, score, death and skill-damage
 * collection skip that check. Shots are batched: up to three are buffered and sent together when
 * the third arrives or when the periodic LateUpdate flush fires. Skill damage entries are
 * collected one by one and go out with the next skill-fire message. Init must run first to set the
 * owner.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;
using ProtoBuf;

public class NetAIActionSenderPlayer : AbstractNetAIActionSender {
    /// <summary>
    /// Shot batch size: the third buffered shot triggers an immediate send, so at most three
    /// entries travel in one shoot message.
    /// </summary>
    private static int S_MinShootCountSend = 3;
    /// <summary>
    /// Seconds between periodic flushes of the shot buffer; each flush sends any partial batch, so
    /// one or two shots are not held indefinitely.
    /// </summary>
    private static float S_MinShootTimeSend = 0.3f;
    private float _elapsed = 0f;
    private ActionController _acOwner = null;
    /// <summary>
    /// Shots not yet broadcast; the list is cleared after each send.
    /// </summary>
    private List<MatchShotData> _shootDataList = new List<MatchShotData>();
    /// <summary>
    /// Hit results gathered since the last skill fire; SendPlayerSkillFire sends them and then
    /// clears the list.
    /// </summary>
    private List<MatchSkillData> _curSkillDmgList = new List<MatchSkillData>();

    public override void Init(Pawn pawn) {
        // Every sender reads the owner through GetUnitId or IsLocal, so the pawn passed here must
        // be an ActionController; otherwise the as cast yields null.
        _acOwner = pawn as ActionController;
    }

    public override void SendPlayerCrouch(Vector3 toPos) {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerCrounch info = new GVEPlayerCrounch();
        info.unitId = GetUnitId();
        info.pos = Util.Vector3ToNTVector3(toPos);
        // Truncating to zero discards the previous message's bytes, so ToArray returns only this
        // message; the same reset precedes every serialization below.
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerCrounch>(stream, info);
        stream.Position = 0;
		SendBroadcast((int)BroadcastDataType.GVE_Player_Crounch, stream.ToArray(), false);
    }

    public override void SendPlayerReload() {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerReload info = new GVEPlayerReload();
        info.unitId = GetUnitId();
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerReload>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_Reload, stream.ToArray(), false);
    }

    public override void SendPlayerReloadEnd() {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerReloadEnd info = new GVEPlayerReloadEnd();
        info.unitId = GetUnitId();
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerReloadEnd>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_ReloadEnd, stream.ToArray(), false);
    }

    public override void SendPlayerShoot(Vector3 shotDirection, int hitTargetID, BodyType hitPart, Vector3 hitPos, int finalDamage, float eulerAnglesY) {
        if(!IsLocal()) {
            return;
        }
        // The shot is added while the buffer has room; when this add makes three, the batch is
        // sent at once and cleared. Example: shots one and two only buffer, and shot three sends
        // all three.
        if(_shootDataList.Count < S_MinShootCountSend) {
            MatchShotData data = new MatchShotData();
            data.direction = Util.Vector3ToNTVector3(shotDirection);
            data.hitNetID = hitTargetID;
            data.finalDamage = finalDamage;
            data.hitPart = (int)hitPart;
            data.hitPos = Util.Vector3ToNTVector3(hitPos);
            _shootDataList.Add(data);
        }
        if(_shootDataList.Count == S_MinShootCountSend) {
            SendPlayerShootImmediately();
        }
    }

    public override void SendPlayerStand() {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerStand info = new GVEPlayerStand();
        info.unitId = GetUnitId();
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerStand>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_Stand, stream.ToArray(), false);
    }

    public override void SendPlayerSwitchCover(int leftOrRight, Vector3 pos) {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerSwitchCover info = new GVEPlayerSwitchCover();
        info.unitId = GetUnitId();
        info.direction = leftOrRight;
        info.pos = Util.Vector3ToNTVector3(pos);
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerSwitchCover>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_SwitchCover, stream.ToArray(), false);
    }

    public override void SendPlayerSwitchWeapon(int weaponId) {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerSwitchWeapon info = new GVEPlayerSwitchWeapon();
        info.unitId = GetUnitId();
        info.weaponId = weaponId;
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerSwitchWeapon>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_SwitchWeapon, stream.ToArray(), false);
    }

    public override void SendPlayerUseSkill(int skillId, int targetId, Vector3 targetPos) {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerUseSkill info = new GVEPlayerUseSkill();
        info.unitId = GetUnitId();
        info.skillId = skillId;
        info.targetId = targetId;
        info.targetPos = Util.Vector3ToNTVector3(targetPos);
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerUseSkill>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_UseSkill, stream.ToArray(), false);
    }

    public override void SendPlayerSkillFire(int skillId, Vector3 targetPos) {
        if(!IsLocal()) {
            return;
        }
        // When no damage entries have been collected, nothing is sent, and this skill id and
        // target position are dropped.
        if(_curSkillDmgList.Count == 0) {
            return;
        }
        GVEPlayerSkillFire info = new GVEPlayerSkillFire();
        info.unitId = GetUnitId();
        info.skillId = skillId;
        info.destPos = Util.Vector3ToNTVector3(targetPos);
        // The message carries every hit recorded since the previous fire.
        for(int i = 0; i < _curSkillDmgList.Count; i++) {
            info.skillDatas.Add(_curSkillDmgList[i]);
        }
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerSkillFire>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_SkillFire, stream.ToArray(), false);
        // Clearing after the send starts a fresh collection for the next skill use.
        _curSkillDmgList.Clear();
    }

    /// <summary>
    /// Records one hit of the current skill. Unlike most senders it has no local check, and entries
    /// wait in the list until SendPlayerSkillFire.
    /// </summary>
    public override void CollectCurSkillUsedAllDmg(int targetId, int targetBodyPart, int finalDmg) {
        MatchSkillData newData = new MatchSkillData();
        newData.hitNetID = targetId;
        newData.hitPart = targetBodyPart;
        newData.finalValue = finalDmg;
        _curSkillDmgList.Add(newData);
    }

    // 使用技能后的结算血量通知
    public override void SendPlayerHealthSync(int hp, int damage) {
        // Sends hp and damage together. As with score and death, the final SendBroadcast argument
        // is true here, while the frequent action messages pass false.
        GVEPlayerHealthSync info = new GVEPlayerHealthSync();
        info.unitId = GetUnitId();
        info.hp = hp;
        info.damage = damage;
        stream.SetLength(0);
        stream.Position = 0;
        ProtoBuf.Serializer.Serialize<GVEPlayerHealthSync>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_HealthSync, stream.ToArray(), true);
    }

    public override void SendPlayerScore(int score) {
        GVEPlayerScore info = new GVEPlayerScore();
        // Sets fromHost to false and wraps the score delta in a single UnitScore entry for this
        // unit.
        info.fromHost = false;
        UnitScore unitScore = new UnitScore();
        unitScore.unitId = GetUnitId();
        unitScore.deltaScore = score;
        info.scores.Add(unitScore);
        stream.SetLength(0);
        stream.Position = 0;
        ProtoBuf.Serializer.Serialize<GVEPlayerScore>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_Score, stream.ToArray(), true);
    }

    public override void SendPlayerRotate(float angleY, int rotateNow) {
        if(!IsLocal()) {
            return;
        }
        GVEPlayerRotate info = new GVEPlayerRotate();
        info.unitId = GetUnitId();
        info.angleY = angleY;
        info.rotateNow = rotateNow;
        stream.SetLength(0);
        stream.Position = 0;
        ProtoBuf.Serializer.Serialize<GVEPlayerRotate>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_Rotate, stream.ToArray(), false);
    }

    public override void SendDead(){
        GVEPlayerDead info = new GVEPlayerDead();
        info.unitId = GetUnitId();
        stream.SetLength(0);
        stream.Position = 0;
        ProtoBuf.Serializer.Serialize<GVEPlayerDead>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_Dead, stream.ToArray(), true);
    }

    private void LateUpdate() {
        // Example: with 0.16 s frames, _elapsed reaches 0.32 on the second frame, which flushes
        // and resets it to zero, dropping the extra 0.02 s.
        _elapsed += Time.deltaTime;
        if(_elapsed >= S_MinShootTimeSend) {
            _elapsed = 0f;
            SendPlayerShootImmediately();
        }
    }

    private void SendPlayerShootImmediately() {
        // With an empty buffer nothing is sent, so the periodic flush does nothing between shots.
        if(_shootDataList.Count == 0) {
            return;
        }
        GVEPlayerSendShoot info = new GVEPlayerSendShoot();
        info.unitId = GetUnitId();
        // count mirrors the number of entries copied into shootDatas.
        info.count = _shootDataList.Count;
        for(int i = 0; i < _shootDataList.Count; i++) {
            info.shootDatas.Add(_shootDataList[i]);
        }
        stream.SetLength(0);
        stream.Position = 0;
		Serializer.Serialize<GVEPlayerSendShoot>(stream, info);
        stream.Position = 0;
        SendBroadcast((int)BroadcastDataType.GVE_Player_SendShoot, stream.ToArray(), false);
        // Clearing after the send lets SendPlayerShoot start buffering the next batch.
        _shootDataList.Clear();
    }

    private int GetUnitId() {
        return _acOwner.ConfigData.unitId;
    }

    private bool IsLocal() {
        // Either flag counts as local, which lets the senders that check it broadcast.
        return _acOwner.AIAgent.IsLocalPlayer || _acOwner.AIAgent.IsTeamOfflinePlayer;
    }
}
