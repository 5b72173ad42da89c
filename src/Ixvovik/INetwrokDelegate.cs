/*
 * Declares connection callbacks keyed by a string sid, a network state enum, and a callback
 * delegate reporting the state, a success flag and raw bytes.
 */
using UnityEngine;

namespace Ixvovik
{
    public interface INetwrokDelegate
    {
        void OnConnectSucc(string sid);
        void OnConnectFail(string sid);
        void OnClose(string sid);
    }
    public enum NetworkState
    {
        Connect = 0,
        Send,
        Close,
        Receive,
    }
    public delegate void NetWorkCallback(NetworkState state, bool success, byte[] data);
}
