/*
 * Decodes a network protocol message into a typed match message. The numeric code chooses the
 * target type, and DataParser turns the message's data field into it.
 */
using UnityEngine;

public class CommonDataMapping
{

    private DataParser parser;

    public CommonDataMapping()
    {
        parser = new DataParser();
    }

    public object ToObject(int dtype, Ixvovik.Protocol.NTProtocol protocol)
    {
        switch (dtype)
        {
            case 104:
                return parser.ToObject<Ixvovik.Protocol.MatchBroadcastNtf>(protocol.data);

            case 102:
                return parser.ToObject<Ixvovik.Protocol.MatchGveStartNtf>(protocol.data);

            case 108:
                return parser.ToObject<Ixvovik.Protocol.MatchGveReportNtf>(protocol.data);

            case 25:
                return parser.ToObject<Ixvovik.Protocol.MatchEventNtf>(protocol.data);

            // Unlisted codes log a warning and return null, so callers must expect null.
            default:
                Ixvovik.Log.W("[CommonDataMapping] Can't deal with the NTProtocol with dtype value {0}", dtype);
                return null;
        }
    }
}
