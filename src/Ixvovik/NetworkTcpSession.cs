/*
 * Keeps one TCP session to a game server as a Unity component. It connects, authenticates, pings,
 * decodes incoming protobuf frames and passes them to EventDispatcher from coroutines.
 * InitAndConnect must run first: it stores the server details, creates the three receive queues
 * and the mappers, and starts TcpConnectUpdate, a per-frame state machine. NetCallback records
 * connection states and, under locks, pushes decoded messages into the PvP, notify and GVE queues,
 * which three receive coroutines drain. The fail, close and timeout paths clear the PvP and notify
 * queues and stop their coroutines, and when auto-reconnect is set they retry after the reconnect
 * interval.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

namespace Ixvovik
{
    public class NetworkTcpSession : MonoBehaviour
    {
        /// <summary>
        /// Seconds TcpReConnectUpdate waits after a failed or closed connection before it calls
        /// TcpConnect again.
        /// </summary>
        private readonly float _reconnectTime = CommonConstants.ENV_SETTING_TCP_RECONNECT_INTERVAL;
        /// <summary>
        /// Seconds between pings while the state is Running; elapsed time is summed in
        /// _currPingPackTime.
        /// </summary>
        private readonly float _pingPackTime = CommonConstants.ENV_SETTING_PING_INTERVAL;

        private INetwrokDelegate _delegate;
        private string _serverIp;
        private int _serverPort = 0;
        private string _serverId;
        private int _playerID = 0;
        private System.String _token = string.Empty;
        /// <summary>
        /// When true, both the fail branch and OnCloseSession schedule a new connection through
        /// ReTcpConnect.
        /// </summary>
        private bool _autoReconnect = false;
        private int _reconnectCount = 0;
        private float _currReconnectTime = 0.0f;
        private float _currPingPackTime = 0.0f;

        private NetworkTcp _tcp;
        /// <summary>
        /// Written by NetCallback and the close paths and read once per frame by TcpConnectUpdate;
        /// Success, Fail and Close are each handled once and then replaced.
        /// </summary>
        private ConnectState _tcpConnectState = ConnectState.None;

        /// <summary>
        /// PvP messages (stype 1), used as a FIFO: NetCallback appends and TcpReceiveUpdate removes
        /// from the front.
        /// </summary>
        private List<NTCommonData> _receiveMsgQueuePvp;
        /// <summary>
        /// Room and notify messages (stype 2 or 5), drained by TcpReceiveNotifyUpdata.
        /// </summary>
        private List<NTCommonData> _receiveNotifyMsgQueue;
        /// <summary>
        /// Messages with stype 7, drained one per frame by TcpReceiveGVEUpdata.
        /// </summary>
        private Queue<NTCommonData> _receiveMsgQueueGVE;

        private Coroutine _connectCoroutine;
        private Coroutine _receiveCoroutine;
        private Coroutine _receiveGveCoroutine;
        private Coroutine _receiveNotifyCoroutine;
        /// <summary>
        /// Reused for every received frame; NetCallback reloads it each time.
        /// </summary>
        private MemoryStream _receiveStream = new MemoryStream();
        /// <summary>
        /// Shared by every send method, each of which resets it before serializing.
        /// </summary>
        private MemoryStream _sendStream = new MemoryStream();
        private PvpNetworkDataMapping _pvpDataMapping;
        private NetworkMsgDataMapping _msgDataMapping;

        private CommonDataMapping commonDataMapping;
        private GVEDataMapping gveDataMapping;
        //做超时检测
        private float _pvpCommandTime = 0f;

        /// <summary>
        /// Last measured round trip in milliseconds; it stays 50 until the first ping reply
        /// arrives.
        /// </summary>
        private double _currPingTime = 50;

        /// <summary>
        /// Send time of the oldest unanswered ping, or DateTime.MinValue when no ping is pending.
        /// </summary>
        private DateTime _pingTime = DateTime.MinValue;

        public string Token
        {
            get { return _token; }
        }

        public double PingValue
        {
            get { return _currPingTime; }
        }

        /// <summary>
        /// Only Running counts; Success lasts a single frame before TcpConnectUpdate moves it to
        /// Running.
        /// </summary>
        public bool IsConnect
        {
            get 
            {
                return _tcpConnectState == ConnectState.Running ? true : false;
            }
        }

        public string ServerID
        {
            get { return _serverId; }
        }

        /// <summary>
        /// Closes the socket without OnCloseSession, so neither a reconnect nor a delegate callback
        /// follows.
        /// </summary>
        void OnDestroy()
        {
            if (_tcp != null)
            {
                _tcp.Close(false);
                _tcp = null;
            }

            if (_connectCoroutine != null)
            {
                StopCoroutine(_connectCoroutine);
                _connectCoroutine = null;
            }

            _pvpDataMapping = null;
            _msgDataMapping = null;

        }

        /// <summary>
        /// Unlike DisconnectSession, this skips OnCloseSession: the state, the queues, reconnection
        /// and the delegate are left alone, and the receive loops exit once they see _tcp is null.
        /// </summary>
        public void DestroySession()
        {
            if (_tcp != null)
            {
                _tcp.Close(false);
                _tcp = null;
            }
        }

        /// <summary>
        /// Only acts when a socket exists; OnCloseSession then resets the state and may schedule a
        /// reconnect.
        /// </summary>
        public void DisconnectSession()
        {
            if (_tcp != null)
            {
                _tcp.Close(false);
                _tcp = null;

                OnCloseSession();
            }
        }

        /// <summary>
        /// Reports a reason before closing. If a ping is pending and is under 15 seconds old, the
        /// report is auto_faild outside PvP mode and net_disconnect inside it. An older pending
        /// ping, or none at all, gives net_disconnect. Example: a ping sent 8 s ago with IsPvPMode
        /// false reports auto_faild.
        /// </summary>
        public void DisconnectAndLog()
        {
            if (_tcp != null)
            {
                if(_pingTime != DateTime.MinValue)
                {
                    if((DateTime.Now - _pingTime).TotalSeconds < 15)
                    {
                        if (PvpManager.IsPvPMode == false)
                        {
                            TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.auto_faild);
                        }
                        else
                        {
                            TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.net_disconnect);
                        }
                    }
                    else
                    {
                        TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.net_disconnect);
                    }
                    
                }
                else
                {
                    TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.net_disconnect);
                }
                _tcp.Close(false);
                _tcp = null;

                OnCloseSession();
            }        
        }

        public void ResetNetworkState()
        {
            // A negative value cancels the reply countdown, because TcpReceiveUpdate only counts
            // down while the value is above zero.
            _pvpCommandTime = -1f;
        }

        /// <summary>
        /// Must run before any send, because it creates the queues that Close and NetCallback lock
        /// on.
        /// </summary>
        public void InitAndConnect(INetwrokDelegate dg, string serverId, string ip, int port, 
            int pid, string token, bool autoReconnect)
        {
            this._delegate = dg;
            this._serverId = serverId;
            this._serverIp = ip;
            this._serverPort = port;
            this._playerID = pid;
            this._token = token;
            this._autoReconnect = autoReconnect;
            _receiveMsgQueuePvp = new List<NTCommonData>();
            _receiveNotifyMsgQueue = new List<NTCommonData>();
            _receiveMsgQueueGVE = new Queue<NTCommonData>();
            _connectCoroutine = StartCoroutine(TcpConnectUpdate());

            _pvpDataMapping = new PvpNetworkDataMapping();
            _msgDataMapping = new NetworkMsgDataMapping();

            //gve
            commonDataMapping = new CommonDataMapping();
            gveDataMapping = new GVEDataMapping();


            // Connects at once; TcpConnect does nothing if a socket already exists.
            TcpConnect();
        }

        /// <summary>
        /// The null check keeps repeated calls from opening a second socket. Clearing _pingTime
        /// restarts the 20-second ping timeout. The three receive coroutines run only while _tcp
        /// stays non-null.
        /// </summary>
        public void TcpConnect()
        {
            if (_tcp == null)
            {
                SetCurrState(ConnectState.Connection);
                _pingTime = DateTime.MinValue;
                _tcp = new NetworkTcp();
                // NetCallback receives the connect, send, receive and close notifications from
                // this socket.
                _tcp.Init(_serverIp, _serverPort, new NetWorkCallback(NetCallback));
                Debug.Log(string.Format("connect {0} {1}",_serverIp,_serverPort));
                _tcp.Connect();

                _receiveCoroutine = StartCoroutine(TcpReceiveUpdate());

                _receiveNotifyCoroutine = StartCoroutine(TcpReceiveNotifyUpdata());

                _receiveGveCoroutine = StartCoroutine(TcpReceiveGVEUpdata());
            }
        }

        /// <summary>
        /// Sums frame time from zero and calls TcpConnect once _reconnectTime is reached, then
        /// ends. Example: with a 3-second interval at 60 fps it fires after about 180 frames.
        /// </summary>
        IEnumerator TcpReConnectUpdate()
        {
            while (true)
            {
                _currReconnectTime += Time.deltaTime;
                if (_currReconnectTime >= _reconnectTime)
                {
                    TcpConnect();
                    yield break;
                }
                yield return null;
            }

        }

        private void ReTcpConnect()
        {
            Debug.Log("ReTcpConnect");
            // Clearing _tcp first lets TcpConnect create a new socket and makes the receive loops
            // end.
            _tcp = null;
            _currReconnectTime = 0;
            StartCoroutine(TcpReConnectUpdate());
        }

        private ConnectState GetCurrState()
        {
            ConnectState state = ConnectState.None;
            state = _tcpConnectState;
            return state;
        }

        private void SetCurrState(ConnectState state)
        {
            _tcpConnectState = state;
        }

        /// <summary>
        /// Runs for the life of the session with one check per frame. Success announces the
        /// connection and moves to Running, so it fires once. Fail and Close reset the state to
        /// None, so each is handled once. Running adds frame time and sends a ping every
        /// _pingPackTime seconds.
        /// </summary>
        IEnumerator TcpConnectUpdate()
        {
            while (true)
            {
                ConnectState state = GetCurrState();
                if (state == ConnectState.Success)
                {
                    Debug.Log("connect success ...");

                    // The global event is sent only when NetworkManager reports this server as the
                    // current connection; the delegate is always told.
                    if (NetworkManager.Instance.IsCurrentConnect(_serverId))
                    {
                        EventDispatcher.SendEvent("TcpConnectSuccess", _serverId);   
                    }
                    
                    SetCurrState(ConnectState.Running);
                    if (_delegate != null)
                    {
                        _delegate.OnConnectSucc(_serverId);
                    }
                }
                else if (state == ConnectState.Fail)
                {
                    Debug.Log("connect fail ...");

                    if (NetworkManager.Instance.IsCurrentConnect(_serverId))
                    {
                        EventDispatcher.SendEvent("TcpConnectFail", _serverId);
                    }

                    // Reset before cleanup so this branch does not run again on the next frame.
                    SetCurrState(ConnectState.None);
                    Close();
                    if (_autoReconnect)
                    {
                        ReTcpConnect();
                    }
                    if (_delegate != null)
                    {
                        _delegate.OnConnectFail(_serverId);
                    }
                  
                }
                else if (state == ConnectState.Close)
                {
                    // Shows an alert with the server id and the main-connection flag before the
                    // close is handled.
                    HudManager.Instance.PopSimpleAlertView(string.Format("tcp close sid={0} HasMainConnect={1}", _serverId, NetworkManager.Instance.IsMainConnect(_serverId)), false);
                    Debug.Log("tcp close ...");

                    if (NetworkManager.Instance.IsCurrentConnect(_serverId))
                    {
                        EventDispatcher.SendEvent("TcpConnectClose",_serverId);
                    }
                    OnCloseSession();
                }
                else if (state == ConnectState.Running)
                {
                    // The ping timer only advances in Running, so no ping is sent while connecting
                    // or waiting to reconnect.
                    _currPingPackTime += Time.deltaTime;
                    if (_currPingPackTime >= _pingPackTime)
                    {
                        SendPing();
                        _currPingPackTime = 0;
                    }
                }
                yield return null;
            }
            
        }

        /// <summary>
        /// Shared teardown after a close: it resets the state, clears the PvP and notify queues,
        /// stops their coroutines, may schedule a reconnect and then tells the delegate. It never
        /// calls _tcp.Close itself. The disconnect methods close and null the socket first, and
        /// ReTcpConnect nulls it when auto-reconnect is on.
        /// </summary>
        private void OnCloseSession()
        {
            SetCurrState(ConnectState.None);
            Close();
            if (_autoReconnect)
            {
                ReTcpConnect();
            }
            if (_delegate != null)
            {
                _delegate.OnClose(_serverId);
            }
        }

        /// <summary>
        /// Only records the state here; TcpConnectUpdate reacts on its next frame. On a successful
        /// connect, the auth request and the first ping are sent before the state becomes Success.
        /// </summary>
        void NetCallback(NetworkState state, bool success, byte[] data)
        {
            if (state == NetworkState.Connect)
            {
                if (success)
                {
                    SendTcpAuth();
                    // Stamps _pingTime, so the first round trip is measured from the moment of
                    // connection.
                    SendPing();
                    SetCurrState(ConnectState.Success);
                }
                else
                {
                    SetCurrState(ConnectState.Fail);
                }
            }
            else if (state == NetworkState.Send)
            {

            }
            else if (state == NetworkState.Receive)
            {
                if (success)
                {
                    NTCommonData msgData = null;

                    try
                    {
                        // Reloads the reused stream with only this frame's bytes. It truncates,
                        // writes, trims the length to what was written and rewinds, so that
                        // Deserialize never reads leftover bytes from a longer earlier frame.
                        _receiveStream.Position = 0;
                        _receiveStream.SetLength(0);
                        _receiveStream.Write(data,0,data.Length);
                        _receiveStream.SetLength(_receiveStream.Position);
                        _receiveStream.Position = 0;

                        Ixvovik.Protocol.NTProtocol proto = ProtoBuf.Serializer.Deserialize< Ixvovik.Protocol.NTProtocol>(_receiveStream);
                        // For outer type 0, stype picks the mapper: 1 goes to PvP, 2 or 5 to room
                        // and notify, 7 to the GVE mappers. Any other stype produces no message.
                        if (proto.type == 0)
                        {
                            if (proto.stype == 1)
                            {
                                msgData = _pvpDataMapping.GetCommonDataWithType(proto);
                            }
                            else if (proto.stype == 2 || proto.stype == 5)
                            {
                                msgData = _msgDataMapping.GetNetworkMsgDataWithType(proto);
                            }
                            else if (proto.stype == 7)
                            {
                                // GVE decoding takes two steps: commonDataMapping turns dtype and
                                // the frame into an object, and gveDataMapping wraps that object
                                // as NTCommonData.
                                object obj = commonDataMapping.ToObject(proto.dtype, proto);
                                msgData = gveDataMapping.ToCommonData(proto.dtype, obj);

                            }
                        }
                        else if (proto.type == 99)
                        {
                            // Type 99 is the frame SendPing sends. The time since _pingTime
                            // becomes the ping value in milliseconds, and resetting _pingTime
                            // marks that no ping is pending. A reply that arrives with no ping
                            // pending is ignored.
                            if (_pingTime != DateTime.MinValue)
                            {
                                TimeSpan ts = DateTime.Now - _pingTime;
                                _currPingTime = ts.TotalMilliseconds;
                                _pingTime = DateTime.MinValue;
                            }
                        }

                        // The stype test is repeated so each mapper's result goes to the queue its
                        // own coroutine drains.
                        if (msgData != null && proto.type == 0)
                        {
                            if (proto.stype == 1)
                            {
                                PushPvpMsgToReceiveQueue(msgData);

                                // Logs when more than 10 PvP messages are waiting.
                                if (_receiveMsgQueuePvp.Count > 10)
                                {
                                    Debug.Log(string.Format("TcpReceiveUpdate {0}", _receiveMsgQueuePvp.Count));
                                }
                            }
                            else if (proto.stype == 2 || proto.stype == 5)
                            {
                                PushNetworkMsgToQueue(msgData);
                            }
                            else if (proto.stype == 7)
                            {
                                PushNetworkMsgToGVE(msgData);
                            }
                        }


                    }
                    catch (PVPMsgException e)
                    {
                        // Only PVPMsgException is caught here; any other exception leaves this
                        // method. Code 0 or ResultErr sends TcpConnectFail with true, and every
                        // other code sends it with false. The connection stays open.
                        if (e.ErrCode == (PVPMsgExceptionCode)0
                        || e.ErrCode == PVPMsgExceptionCode.ResultErr)
                        {
                            EventDispatcher.SendEvent("TcpConnectFail", _serverId, true);
                        }
                        else
                        {
                            EventDispatcher.SendEvent("TcpConnectFail", _serverId, false);
                        }
                        
                        Debug.Log(string.Format("pvpmsgexception {0}", e.ToString()));
                    }
                }

            }
            else if (state == NetworkState.Close)
            {
                // Only records the close; TcpConnectUpdate does the teardown on its next frame.
                SetCurrState(ConnectState.Close);
            }

        }

        /// <summary>
        /// Cleanup for this session only: it cancels the PvP reply countdown, empties the PvP and
        /// notify queues and stops their coroutines. The socket is not touched.
        /// </summary>
        private void Close()
        {
            _pvpCommandTime = -1f;

            lock (_receiveMsgQueuePvp)
            {
                _receiveMsgQueuePvp.Clear();
            }

            lock (_receiveNotifyMsgQueue)
            {
                _receiveNotifyMsgQueue.Clear();
            }

            if (_receiveCoroutine != null)
            {
                StopCoroutine(_receiveCoroutine);
                _receiveCoroutine = null;
            }
            if (_receiveNotifyCoroutine != null)
            {
                StopCoroutine(_receiveNotifyCoroutine);
                _receiveNotifyCoroutine = null;
            }
        }

        /// <summary>
        /// Drains every queued PvP message each frame and runs the reply timeout that SendDataToPvp
        /// sets. The countdown uses unscaled time, so a timeScale pause does not stop it, and
        /// reaching zero disconnects with a report. Example: a send at t=0 sets 30; if no PvP
        /// message arrives, DisconnectAndLog runs at about t=30.
        /// </summary>
        IEnumerator TcpReceiveUpdate()
        {
            while (_tcp != null)
            {
                if (_pvpCommandTime > 0)
                {
                    _pvpCommandTime -= Time.unscaledDeltaTime;
                    if (_pvpCommandTime <= 0)
                    {
                        DisconnectAndLog();
                        yield return null;
                    }
                }


                NTCommonData data = PopPvpMsgWithReceiveQueue();
                while (data != null)
                {
                    if (data != null)
                    {
                        // Each message goes to listeners of its own net ID; a message with data ID
                        // 16 is also sent to net ID 0.
                        EventDispatcher.SendNetEvent(data._netID, data);

                        if (data._dataID == 16)
                        {
                            EventDispatcher.SendNetEvent(0, data);
                        }

                        // Any delivered PvP message counts as a reply and cancels the countdown.
                        _pvpCommandTime = -1;
                    }
                    data = PopPvpMsgWithReceiveQueue();
                }

                if (_receiveMsgQueuePvp.Count > 1)
                {
                    Debug.Log(string.Format("TcpReceiveUpdate {0}", _receiveMsgQueuePvp.Count));
                }

                yield return null;
            }
        }

        /// <summary>
        /// Delivers at most 11 messages per frame: count reaches 11 before the break, and the rest
        /// wait for later frames.
        /// </summary>
        IEnumerator TcpReceiveNotifyUpdata()
        {
            while (_tcp != null)
            {
                int count = 0;
                NTCommonData msgData = PopNetworkMsgWithQueue();

                while (msgData != null)
                {
                    if (msgData != null)
                    {
                        EventDispatcher.SendNetEvent(msgData._netID, msgData);
                        count++;
                        if (count > 10)
                        {
                            break;
                        }
                    }
                    msgData = PopNetworkMsgWithQueue();
                }
                yield return null;
            }
        }

        /// <summary>
        /// Delivers at most one GVE message per frame, in arrival order.
        /// </summary>
        IEnumerator TcpReceiveGVEUpdata()
        {
            while (_tcp != null)
            {
                int count = 0;
                NTCommonData msgData = PopNetworkMsgWithGVEQueue();

                if (msgData != null)
                {
                    EventDispatcher.SendNetEvent(msgData._netID, msgData);
                }
               
                yield return null;
            }
        }

        #region Queue

        /// <summary>
        /// Every push and pop locks the list itself, the same object Close locks when it clears the
        /// list.
        /// </summary>
        private void PushPvpMsgToReceiveQueue(NTCommonData ntd)
        {
            lock (_receiveMsgQueuePvp)
            {
                _receiveMsgQueuePvp.Add(ntd);
            }
        }
        /// <summary>
        /// Takes from the front, so messages leave in arrival order; it returns null when the list
        /// is empty, which ends the caller's drain loop.
        /// </summary>
        private NTCommonData PopPvpMsgWithReceiveQueue()
        {
            NTCommonData msg = null;
            lock (_receiveMsgQueuePvp)
            {
                if (_receiveMsgQueuePvp.Count > 0)
                {
                    msg = _receiveMsgQueuePvp[0];
                    _receiveMsgQueuePvp.RemoveAt(0);
                }
            }
            return msg;
        }

        private void PushNetworkMsgToQueue(NTCommonData msg)
        {
            lock (_receiveNotifyMsgQueue)
            {
                _receiveNotifyMsgQueue.Add(msg);
            }
        }

        private void PushNetworkMsgToGVE(NTCommonData msg)
        {
            lock (_receiveMsgQueueGVE)
            {
                _receiveMsgQueueGVE.Enqueue(msg);
            }
        }

        private NTCommonData PopNetworkMsgWithQueue()
        {
            NTCommonData msg = null;
            lock (_receiveNotifyMsgQueue)
            {
                if (_receiveNotifyMsgQueue.Count > 0)
                {
                    msg = _receiveNotifyMsgQueue[0];
                    _receiveNotifyMsgQueue.RemoveAt(0);
                }
            }
            return msg;
        }

        private NTCommonData PopNetworkMsgWithGVEQueue()
        {
            NTCommonData msg = null;
            lock (_receiveMsgQueueGVE)
            {
                if (_receiveMsgQueueGVE.Count>0)
                {
                    msg = _receiveMsgQueueGVE.Dequeue() ;
                }
               
            }
            return msg;
        }

        #endregion

        #region Tcp Command

        /// <summary>
        /// Starts a 30-second wait for any PvP reply, serializes the payload into the shared stream
        /// and sends it as stype 1 with the message's data ID. The timer is set even when there is
        /// no socket and SendData returns false.
        /// </summary>
        public bool SendDataToPvp(NTCommonData ntd)
        {
            _pvpCommandTime = 30f;
            _sendStream.SetLength(0);
            _sendStream.Position = 0;

            // The payload must be a protobuf-net IExtensible message, or the cast throws.
            ProtoBuf.Serializer.Serialize(_sendStream, (ProtoBuf.IExtensible)ntd._data);
            _sendStream.Position = 0;

            // GetBuffer returns the whole backing array, so the length argument limits the send to
            // the serialized bytes.
            return SendData(1, ntd._dataID, _sendStream.GetBuffer(), (int)_sendStream.Length);
        }

        //Tcp Gve
        public bool SendDataToGVE(NTCommonData ntd)
        {

            _sendStream.SetLength(0);
            _sendStream.Position = 0;

            ProtoBuf.Serializer.Serialize(_sendStream, (ProtoBuf.IExtensible)ntd._data);
            _sendStream.Position = 0;

            // Uses stype 7, the same stype NetCallback sends to the GVE queue.
            return SendData(7, ntd._dataID, _sendStream.GetBuffer(), (int)_sendStream.Length);
        }

        public bool SendDataToRoom(NetworkSendMsgData nsmd)
        {
            _sendStream.SetLength(0);
            _sendStream.Position = 0;

            ProtoBuf.Serializer.Serialize(_sendStream, (ProtoBuf.IExtensible)nsmd._data);
            _sendStream.Position = 0;

            // Room messages use stype 2, with the message's own _type as dtype.
            return SendData(2, nsmd._type, _sendStream.GetBuffer(), (int)_sendStream.Length);
        }

        /// <summary>
        /// Sends the player ID and token as an AuthReq under stype 0 and dtype 100 right after
        /// connecting.
        /// </summary>
        private bool SendTcpAuth()
        {
            Debug.Log("SendTcpAuth ");
            Ixvovik.Protocol.AuthReq ar = new Ixvovik.Protocol.AuthReq();
            ar.id = _playerID;
            ar.token = _token;

            _sendStream.SetLength(0);
            _sendStream.Position = 0;

            ProtoBuf.Serializer.Serialize(_sendStream, ar);
            _sendStream.Position = 0;

            return SendData(0, 100, _sendStream.GetBuffer(), (int)_sendStream.Length);
        }

        /// <summary>
        /// If a ping has gone unanswered for more than 20 seconds, this disconnects instead of
        /// sending. Otherwise it sends a bare type 99 frame.
        /// </summary>
        private bool SendPing()
        {
            if (_tcp != null)
            {
                if (_pingTime != DateTime.MinValue && (DateTime.Now - _pingTime).TotalSeconds > 20)
                {
                    Debug.Log("Ping > 20 Disconnect");
                    DisconnectAndLog();
                    return false;
                }
                Ixvovik.Protocol.NTProtocol ntp = new Ixvovik.Protocol.NTProtocol();
                ntp.version = 0;
                ntp.type = 99;

                _sendStream.Position = 0;
                _sendStream.SetLength(0);

                ProtoBuf.Serializer.Serialize(_sendStream, ntp);
                _sendStream.Position = 0;
                // Stamps the time only when no ping is pending, so age counts from the oldest
                // unanswered ping. Example: pings at 0, 5 and 10 s with no reply keep the 0 s
                // stamp, and the first send after 20 s drops the session.
                if (_pingTime == DateTime.MinValue)
                {
                    _pingTime = DateTime.Now;
                }
                return _tcp.SendData(_sendStream.GetBuffer(), (int)_sendStream.Length);
            }
            else
            {
                if (_pingTime != DateTime.MinValue)
                {
                    if ((DateTime.Now - _pingTime).TotalSeconds > 20)
                    {
                        Debug.Log("Ping > 20 Disconnect");
                        DisconnectAndLog();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps a payload in the outer NTProtocol envelope, labelled with stype and dtype, and
        /// sends it. Returns false when there is no socket.
        /// </summary>
        private bool SendData(int st, int dt, byte[] data, int dataLen)
        {
            if (_tcp != null)
            {
                Ixvovik.Protocol.NTProtocol ntp = new Ixvovik.Protocol.NTProtocol();
                ntp.version = 0;
                ntp.stype = st;
                ntp.dtype = dt;

                // The payload is copied out first because data is usually _sendStream's own
                // buffer, which is reset and reused below to serialize the envelope.
                ntp.data = new byte[dataLen];
                Buffer.BlockCopy(data, 0, ntp.data, 0, dataLen);

                _sendStream.Position = 0;
                _sendStream.SetLength(0);

                ProtoBuf.Serializer.Serialize(_sendStream, ntp);
                _sendStream.Position = 0;

                return _tcp.SendData(_sendStream.GetBuffer(), (int)_sendStream.Length);
            }

            return false;
        }

        #endregion
    }
}
