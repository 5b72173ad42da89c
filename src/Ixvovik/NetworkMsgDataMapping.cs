/*
 * Turns a received NTProtocol packet into an NTCommonData by deserializing its payload with
 * protobuf-net according to its dtype. One MemoryStream is reused by every call, so calls on one
 * instance must not overlap. Unknown types and unhandled match events log a message and return an
 * NTCommonData left at its defaults.
 */
using System.IO;
using Ixvovik.Protocol;
using UnityEngine;

namespace Ixvovik
{
	public class NetworkMsgDataMapping
	{
		private MemoryStream _stream = new MemoryStream();
		
		public NetworkMsgDataMapping()
		{ 
		}

		public NTCommonData GetNetworkMsgDataWithType( NTProtocol proto )
		{
			// Emptying, refilling and rewinding the shared stream keeps bytes from a longer
			// earlier payload out of this decode, and lets the deserializer start at offset 0.
			_stream.SetLength(0);
			_stream.Position = 0;
			_stream.Write (proto.data, 0, proto.data.Length);
			_stream.SetLength(_stream.Position);
			_stream.Position = 0;
			
			NTCommonData msgData = new NTCommonData();
			
			switch( (DataMapping)proto.dtype )
			{ 
			case DataMapping.CMessageNtf:
				{
					MessageNtf ntf= ProtoBuf.Serializer.Deserialize<MessageNtf>(_stream);
					msgData._netID = 3;
					// Unlike the match cases, which use dtype as the data ID, this case takes the
					// ID from the message's own type field.
					msgData._dataID = ntf.type;
					msgData._data = ntf;
				}
				break;
			case DataMapping.CMatchEventNtf:
				// The returned success flag is ignored; on an unknown event msgData keeps its
				// defaults.
				GetEventMapping(_stream, proto.dtype, ref msgData);
				break;

			case DataMapping.CMatchJoinRoomNtf:
				{
					MatchJoinRoomNtf ntf = ProtoBuf.Serializer.Deserialize<MatchJoinRoomNtf>(_stream);
					msgData._netID = 2;
					msgData._dataID = proto.dtype;
					msgData._data = ntf;
				}
				break;
				
			case DataMapping.CMatchLeaveRoomNtf:
				{
					MatchLeaveRoomNtf ntf =  ProtoBuf.Serializer.Deserialize<MatchLeaveRoomNtf>(_stream);
					msgData._netID = 2;
					msgData._dataID =proto.dtype;
					msgData._data = ntf;
				}
				break;
				
			case DataMapping.CMatchRoomChangeStateNtf:
				{
					MatchRoomChangeStateNtf ntf = ProtoBuf.Serializer.Deserialize<MatchRoomChangeStateNtf>(_stream);
					msgData._netID = 2;
					msgData._dataID = proto.dtype;
					msgData._data = ntf;
				}
				break;
				
			case DataMapping.CMatchRoomStartNtf:
				{
					MatchRoomStartNtf ntf =  ProtoBuf.Serializer.Deserialize<MatchRoomStartNtf>(_stream);
					msgData._netID = 2;
					msgData._dataID = proto.dtype;
					msgData._data = ntf;
				}
				break;
				
			case DataMapping.CMatchGveStartNtf:
				{
					MatchGveStartNtf ntf = ProtoBuf.Serializer.Deserialize<MatchGveStartNtf>(_stream);
					msgData._netID = 2;
					msgData._dataID = proto.dtype;
					msgData._data = ntf;
				}
				break;
				
			case DataMapping.CMatchRoomKickNtf:
				{
					MatchRoomKickNtf ntf = ProtoBuf.Serializer.Deserialize<MatchRoomKickNtf>(_stream);
					msgData._netID = 2;
					msgData._dataID = proto.dtype;
					msgData._data = ntf;
				}
				break;
				
			default:
				UnityEngine.Debug.LogError(string.Format("GetNotifyDataWithType type={0} error", proto.dtype)); 
				break;
			}
			return msgData;
		}

		/// <summary>
		/// Deserializes a MatchEventNtf and fills msgData only for the three room-join outcomes,
		/// returning true; any other event ID logs and returns false with msgData untouched.
		/// </summary>
		bool GetEventMapping(MemoryStream stream, int type, ref NTCommonData msgData)
		{
			MatchEventNtf ntf = ProtoBuf.Serializer.Deserialize<MatchEventNtf>(stream);
			switch( (EventMapping)ntf.eventId )
			{
				case EventMapping.CEventRoomFull:
			    case EventMapping.CEventRoomJoinFailed:
			    case EventMapping.CEventRoomNotFound:
				{
					msgData._netID = 2;
					msgData._data = ntf;
					msgData._dataID = type;
				}
				break;
				
				default:
				Debug.Log(string.Format("GetEventMapping 22 eventId={0} error", ntf.eventId));
				return false;
			}
			
			return true;
		}
	}
}
