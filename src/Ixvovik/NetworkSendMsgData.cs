/*
 * Pairs a message type number with its payload object for room sends.
 */
namespace Ixvovik
{
    public class NetworkSendMsgData
    {
        public int _type;
        public object _data;
    }
}
