/*
 * Turns the payload of a PvP NTProtocol frame into an NTCommonData. The frame's dtype selects the
 * protobuf message type to decode. A net ID is then either read from the message's common block or
 * fixed for that type. CheckError validates the result and throws PVPMsgException for unknown
 * types, missing payloads and several malformed messages, so a caller gets either a checked
 * message or an exception. One reused MemoryStream holds the payload, so an instance decodes one
 * frame at a time.
 */
using ProtoBuf;
using Ixvovik.Protocol;
using System.IO;
using UnityEngine;

namespace Ixvovik
{
    public class PvpNetworkDataMapping
    {
        /// <summary>
        /// Reloaded at the start of each decode and shared with GetEventMapping.
        /// </summary>
        private MemoryStream _stream = new MemoryStream();

        public PvpNetworkDataMapping()
        {

        }

        public NTCommonData GetCommonDataWithType(Ixvovik.Protocol.NTProtocol proto)
        {
            // Writes exactly the payload, trims the length to it and rewinds, so bytes from a
            // longer earlier frame are never decoded.
            _stream.SetLength(0);
            _stream.Position = 0;
            _stream.Write(proto.data, 0, proto.data.Length);
            _stream.SetLength(_stream.Position);
            _stream.Position = 0;

            // Types that set no other value keep net ID 0.
            int netId = 0;

            object obj = null;

            // Most types take their net ID from the decoded message's common.netId; the others use
            // the fixed IDs set in their own cases.
            switch ((DataMapping)proto.dtype)
            {
                case DataMapping.CMatchRandomNtf:
                    obj = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchRandomNtf>(_stream);
                    netId = 2;
                    break;
                case DataMapping.CMatchStartNtf:
                    obj = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchStartNtf>(_stream);
                    netId = 0;
                    break;
                case DataMapping.CMatchInitNtf:
                    {
                        Ixvovik.Protocol.MatchInitNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchInitNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchInitRsp:
                    {
                        Ixvovik.Protocol.MatchInitRsp info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchInitRsp>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchCrouchNtf:
                    {
                        Ixvovik.Protocol.MatchCrouchNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchCrouchNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchDieNtf:
                    {
                        Ixvovik.Protocol.MatchDieNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchDieNtf>(_stream);
                        netId = info.common.netId;
                        Debug.Log("MatchDieNtf :" + netId);
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchMoveToNtf:
                    {
                        Ixvovik.Protocol.MatchMoveToNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchMoveToNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchItemsUseNtf:
                    {
                        Ixvovik.Protocol.MatchItemsUseNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchItemsUseNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchShotNtf:
                    {
                        Ixvovik.Protocol.MatchShotNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchShotNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchSyncPosNtf:
                    {
                        Ixvovik.Protocol.MatchSyncPosNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchSyncPosNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchAIStateNtf:
                    {
                        Ixvovik.Protocol.MatchAIStateNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchAIStateNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchAIRotateNtf:
                    {
                        Ixvovik.Protocol.MatchAIRotateNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchAIRotateNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchSwitchWeaponNtf:
                    {
                        Ixvovik.Protocol.MatchSwitchWeaponNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchSwitchWeaponNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchEventNtf:
                    {
                        // The boolean result is ignored; an unknown event leaves obj null, and
                        // CheckError then rejects it with CommandErr.
                        GetEventMapping(_stream, out netId, out obj);
                        break;
                    }
                case DataMapping.CMatchPropStartNtf:
                    {
                        Ixvovik.Protocol.MatchPropStartNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchPropStartNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchPropUseNtf:
                    {
                        Ixvovik.Protocol.MatchPropUseNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchPropUseNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchEotAttributeNtf:
                    {
                        Ixvovik.Protocol.MatchEotAttributeNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchEotAttributeNtf>(_stream);
                        netId = 1;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchItemsSpawnNtf:
                    {
                        Ixvovik.Protocol.MatchItemsSpawnNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchItemsSpawnNtf>(_stream);
                        netId = 150;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchItemsPickupNtf:
                    {
                        Ixvovik.Protocol.MatchItemsPickupNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchItemsPickupNtf>(_stream);
                        netId = 150;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchResultNtf:
                    {
                        Ixvovik.Protocol.MatchResultNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchResultNtf>(_stream);
                        netId = 0;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchSkillUseNtf:
                    {
                        Ixvovik.Protocol.MatchSkillUseNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchSkillUseNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                case DataMapping.CMatchSkillFireNtf:
                    {
                        Ixvovik.Protocol.MatchSkillFireNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchSkillFireNtf>(_stream);
                        netId = info.common.netId;
                        obj = info;
                        break;
                    }
                default:
                    Debug.Log(string.Format("GetObjectWithType type={0} error", proto.dtype));
                    // Unknown types are logged and their dtype becomes -1, which is then passed to
                    // CheckError as the data ID with a null payload.
                    proto.dtype = -1;
                    break;
            }

            // The data ID is the frame's dtype, or -1 if the type was unknown.
            NTCommonData ntd = new NTCommonData();
            ntd._dataID = proto.dtype;
            ntd._netID = netId;
            ntd._data = obj;
            CheckError((DataMapping)proto.dtype, ntd);

            return ntd;
        }

        /// <summary>
        /// A general rule comes first: the Error type, or a null payload for any type other than
        /// the start, die and result notifications, throws CommandErr. Per-type checks follow: a
        /// null die or result payload throws DeadErr, and a shot with no shot data, a result with
        /// no players, a move to obstacle -1, a prop use with a null entry or a pickup with net ID
        /// -1 each throw their own code. In NetCallback, ResultErr leads to TcpConnectFail with
        /// true.
        /// </summary>
        private void CheckError(DataMapping dmi, NTCommonData ntd)
        {
            if (dmi == DataMapping.Error || (ntd._data == null && dmi != DataMapping.CMatchStartNtf && dmi != DataMapping.CMatchDieNtf
                && dmi != DataMapping.CMatchResultNtf))
            {
                throw new PVPMsgException(PVPMsgExceptionCode.CommandErr, "command error,can ignore!+" + dmi.ToString());
            }

            switch (dmi)
            {
                case DataMapping.CMatchDieNtf:
                    if (ntd._data == null)
                    {
                        throw new PVPMsgException(PVPMsgExceptionCode.DeadErr, "command error,can not ignore!+" + dmi.ToString());
                    }
                    break;
                case DataMapping.CMatchShotNtf:
                    {
                        Ixvovik.Protocol.MatchShotNtf info = (Ixvovik.Protocol.MatchShotNtf)ntd._data;
                        bool hasError = false;
                        if (info.shotData == null || info.shotData.Count == 0)
                        {
                            hasError = true;
                        }
                        // If shotData is null, this loop is skipped and PVPMsgException is thrown
                        // below.
                        for (int i = 0; info.shotData != null && i < info.shotData.Count; i++)
                        {
                            if (info.shotData == null)
                            {
                                hasError = true;
                            }
                        }

                        if (hasError)
                        {
                            throw new PVPMsgException(PVPMsgExceptionCode.ShootErr, "command error,can ignore!+" + dmi.ToString());
                        }
                        break;
                    }
                case DataMapping.CMatchResultNtf:
                    {
                        if (ntd._data == null)
                        {
                            throw new PVPMsgException(PVPMsgExceptionCode.DeadErr, "command error,can not ignore!+" + dmi.ToString());
                        }
                        Ixvovik.Protocol.MatchResultNtf info = (Ixvovik.Protocol.MatchResultNtf)ntd._data;
                        bool hasError = false;
                        if (info.players == null || info.players.Count == 0) 
                        {
                            hasError = true;
                        }
                        for (int i = 0; info.players != null && i < info.players.Count; i++)
                        {
                            if (info.players == null)
                            {
                                hasError = true;
                            }
                        }

                        if (hasError)
                        {
                           throw new PVPMsgException(PVPMsgExceptionCode.ResultErr, "command error,can not ignore!+" + dmi.ToString());
                        }
                        break;
                    }
                case DataMapping.CMatchMoveToNtf:
                    {
                        Ixvovik.Protocol.MatchMoveToNtf info = (Ixvovik.Protocol.MatchMoveToNtf)ntd._data;
                        bool hasError = false;
                        if (info.obstacleId == -1) 
                        {
                            hasError = true;
                        }
                        if (hasError)
                        {
                            throw new PVPMsgException(PVPMsgExceptionCode.MovetoErr, "command error,can ignore!+" + dmi.ToString());
                        }
                        break;
                    }
                case DataMapping.CMatchPropUseNtf:
                    {
                        Ixvovik.Protocol.MatchPropUseNtf info = (Ixvovik.Protocol.MatchPropUseNtf)ntd._data;
                        bool hasError = false;
                        // Stops at the first null entry, since one is enough to reject the
                        // message.
                        for (int i = 0; i < info.propDatas.Count; i++)
                        {
                            if (info.propDatas[i] == null)
                            {
                                hasError = true;
                                break;
                            }
                        }

                        if (hasError)
                        {
                            throw new PVPMsgException(PVPMsgExceptionCode.PropUseErr, "command error,can ignore!+" + dmi.ToString());
                        }
                        break;
                    }
                case DataMapping.CMatchItemsPickupNtf:
                    {
                        Ixvovik.Protocol.MatchItemsPickupNtf info = (Ixvovik.Protocol.MatchItemsPickupNtf)ntd._data;
                        if (info.netID == -1) 
                        {
                            throw new PVPMsgException(PVPMsgExceptionCode.PickupErr, "command error,can ignore!+" + dmi.ToString());
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Decodes a MatchEventNtf from the stream and picks the net ID from eventId: quit, reborn
        /// and game-over use 0, and timeout uses 2. Any other event gets net ID -1 and a null
        /// object and returns false.
        /// </summary>
        private bool GetEventMapping(MemoryStream stream, out int netID, out object obj)
        {
            Ixvovik.Protocol.MatchEventNtf info = ProtoBuf.Serializer.Deserialize<Ixvovik.Protocol.MatchEventNtf>(stream);
            switch ((EventMapping)info.eventId)
            {
                case EventMapping.CEventMatchQuit:
                    netID = 0;
                    obj = info;
                    break;
                case EventMapping.CEventReborn:
                    netID = 0;
                    obj = info;
                    Debug.Log("EventMapping.CEventReborn");
                    break;
                case EventMapping.CEventGameover:
                    netID = 0;
                    obj = info;
                    break;
                case EventMapping.CEventTimeout:
                    netID = 2;
                    obj = info;
                    break;
                default:
                    Debug.Log(string.Format("GetEventMapping eventId={0} error", info.eventId));
                    netID = -1;
                    obj = null;
                    return false;
            }

            return true;
        }
    }
}
