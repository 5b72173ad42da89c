/*
 * Keeps one TCP session per server ID under a single persistent Unity object, and routes
 * connection events and outgoing data to those sessions. CreateInstance loads the prefab, and Init
 * opens the main connection with auto-reconnect. Later Connect calls add temporary sessions and
 * make the newest one current. Session events arrive through the INetwrokDelegate methods: a
 * failed or closed temporary session is destroyed, while the main one is kept, and in both cases
 * the current ID falls back to the main ID. The send and query helpers look up a session by ID,
 * and their Current variants use whichever ID is current.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class NetworkManager : MonoBehaviour, INetwrokDelegate
	{
		private int _playerID;
		private readonly float _reconnectTime = CommonConstants.ENV_SETTING_TCP_RECONNECT_INTERVAL;
		private readonly float _pingPackTime = CommonConstants.ENV_SETTING_PING_INTERVAL;

		/// <summary>
		/// Sessions keyed by server ID as a decimal string; Connect adds entries and RemoveConnect
		/// destroys and removes them.
		/// </summary>
		Dictionary<string, NetworkTcpSession> _dictTcpSession = new Dictionary<string, NetworkTcpSession>();
		/// <summary>
		/// Optional per-server callbacks stored by Connect, called with 0 on success or -1 on
		/// failure, and dropped together with the session.
		/// </summary>
		Dictionary<string, Action<int>> _dictConnectCallback = new Dictionary<string, Action<int>>();

		private string _token = string.Empty;

		// 正常连接的区服ID
		private string _mainConnectSID = string.Empty;
		// 当前连接的区服ID(区分测试服)
		private string _currentConnectSID = string.Empty;

		/// <summary>
		/// Set by Init, not by CreateInstance, and cleared only by DestroyInstance.
		/// </summary>
		private static NetworkManager _instance = null;

		#region INetwrokDelegate
		void INetwrokDelegate.OnConnectSucc(string sid)
		{
			// The main connection never has an entry here, because Init passes a null callback.
			if( _dictConnectCallback.ContainsKey(sid) )
			{
				_dictConnectCallback[sid](0);
			}
		}

		void INetwrokDelegate.OnConnectFail(string sid)
		{
			// Any failure, the main connection's included, moves the current ID back to the main
			// one.
			_currentConnectSID = _mainConnectSID;

			if( _dictConnectCallback.ContainsKey(sid) )
			{
				_dictConnectCallback[sid](-1);
			}

			// The main session, created with auto-reconnect, stays registered; only temporary
			// sessions are destroyed and forgotten.
			if( sid != _mainConnectSID )
			{
				RemoveConnect(sid);
			}
		}

		void INetwrokDelegate.OnClose(string sid)
		{
			_currentConnectSID = _mainConnectSID;
			
			if( sid != _mainConnectSID )
			{
				RemoveConnect(sid);
			}
		}
		#endregion

		public static NetworkManager Instance { 
			get{
				return _instance;
			}
		}

		public string Token {
			get{
				return _token;
			}
		}

		public string CurrentConnectSID {
			get{
				return _currentConnectSID;
			}
		}

		/// <summary>
		/// Only the first call builds the object; later calls ignore their arguments and return the
		/// existing instance.
		/// </summary>
		public static NetworkManager CreateInstance( int sid, int pid, string token )
		{
			if(Instance == null)
			{
				GameObject obj = Instantiate(Resources.Load("Network/NetworkManager")) as GameObject;
				NetworkManager networkMgr = obj.GetComponent<NetworkManager>();
				networkMgr.Init( sid, pid, token );
			}

			return Instance;
		}
		
		public static void DestroyInstance()
		{
			if(Instance != null)
			{
				// Sessions are removed first; Unity defers Destroy, so the OnDestroy pass that
				// follows finds both dictionaries already empty.
				Instance.RemoveAllConnect();
				UnityEngine.Object.Destroy( Instance.gameObject);
				_instance = null;
			}			
		}
		
		void OnDestroy()
		{
			Debug.Log("NetworkManager onDestroy");
			RemoveAllConnect();
		}

		// 建立主链接( 总是可以用的 )
		private void Init(int sid, int pid, string token)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			_playerID = pid;
			_token = token;

			_mainConnectSID = sid.ToString();

			// The main connection is the only one opened here, with no callback and with
			// auto-reconnect on.
			Connect(sid, null, true);
		}

		/// <summary>
		/// Creates a session child object for a server ID not yet known, using the host and port
		/// LoginManager reports for it; a duplicate ID only logs an error and leaves the existing
		/// session and callback unchanged.
		/// </summary>
		public void Connect(int sid, Action<int> connectCallback, bool autoReconnect = false)
		{
			string serverId = sid.ToString();
			if( !_dictTcpSession.ContainsKey(serverId) )
			{
				RegionPart serverPark = LoginManager.Instance.GetServerRegionPart(sid);
				Assert.Be( serverPark != null, "NetworkManager createInstance error sid={0}", serverId );

				GameObject objSession = Instantiate( Resources.Load("Network/NetworkTcpSession")) as GameObject;
				objSession.transform.SetParent( this.transform, false);
				NetworkTcpSession session = objSession.GetComponent<NetworkTcpSession>();
				session.InitAndConnect( this, serverId, serverPark.host, serverPark.port, _playerID, _token, autoReconnect );

				_dictTcpSession.Add(serverId, session);

				// The newest session becomes current even before it has connected, so Current*
				// calls target it at once.
				_currentConnectSID = serverId;

				if( connectCallback != null )
				{
					if( !_dictConnectCallback.ContainsKey(serverId) )
					{
						_dictConnectCallback.Add(serverId, connectCallback);
					}
					else
					{
						_dictConnectCallback[serverId] = connectCallback;
					}
				}
			}
			else {
				Log.E("NetworkManager Connection error >>>> serverid={0} is exist", serverId);
			}
		}

		public void RemoveTempConnect()
		{
			_currentConnectSID = _mainConnectSID;

			// IDs are gathered first because RemoveConnect changes the dictionary, which would
			// break the foreach enumeration.
			List<string> removeList = new List<string>();
			foreach( KeyValuePair<string, NetworkTcpSession> item in _dictTcpSession)
			{
				if( item.Value.ServerID != _mainConnectSID )
				{
					removeList.Add(item.Value.ServerID);
				}
			}

			for(int i = 0; i < removeList.Count;i++)
			{
				RemoveConnect(removeList[i]);
			}
		}

		public void DisConnect()
		{
			// When the main server is current its session is only disconnected and stays in the
			// dictionary; otherwise all temporary sessions are removed and the main one is left
			// alone.
			if( IsMainConnect(_currentConnectSID) )
			{
				_dictTcpSession[_mainConnectSID].DisconnectSession();
			}
			else
			{
				RemoveTempConnect();
			}
		}

		private void RemoveAllConnect()
		{
			RemoveTempConnect();
			RemoveConnect(_mainConnectSID);
		}

		private void RemoveConnect(string serverId)
		{
			// An unknown ID makes this a no-op for both dictionaries.
			if( _dictTcpSession.ContainsKey(serverId))
			{
				_dictTcpSession[serverId].DestroySession();
				UnityEngine.Object.Destroy( _dictTcpSession[serverId].gameObject);
			}

			_dictTcpSession.Remove(serverId);
			_dictConnectCallback.Remove(serverId);
		}
		
		public double GetCurrentConnectPingValue()
		{
			return GetPingValue( _currentConnectSID );
		}

		public double GetPingValue( string sid )
		{
			// An unknown ID logs and returns 0, so a ping of 0 can also mean there is no session.
			if( _dictTcpSession.ContainsKey(sid) )
			{
				return _dictTcpSession[sid].PingValue;
			}

			Log.D("GetPingValue sid={0} error", sid);
			return 0;
		}

		public bool CurrentConnectIsConnect()
		{
			return IsConnect( _currentConnectSID );
		}

		public bool IsConnect( string sid )
		{
			if( _dictTcpSession.ContainsKey( sid ) )
			{
				return _dictTcpSession[sid].IsConnect;
			}

			Log.D("IsConnect sid={0} error", sid);
			return false;
		}

		public bool IsCurrentConnect( string sid )
		{
			return ( sid == _currentConnectSID ) ? true : false;
		}

		public bool IsMainConnect( string sid )
		{
			return (sid == _mainConnectSID) ? true : false;
		}

		// 重置链接状态
		public void ResetNetworkState()
		{
			// Once temporary sessions are removed, only the main session, if present, is left for
			// the loop to reset.
			RemoveTempConnect();

			foreach (KeyValuePair<string, NetworkTcpSession> item in _dictTcpSession)
			{
				item.Value.ResetNetworkState();
			}
		}

		public bool SendCurrentConnectDataToPvp( NTCommonData ntd )
		{
			return SendDataToPvp(_currentConnectSID, ntd);
		}

		public bool SendCurrentConnectionDataToGVE( NTCommonData ntd )
		{
			return SendDataToGVE(_currentConnectSID, ntd);
		}
		
		/// <summary>
		/// An unknown ID logs and returns false; otherwise the result is the session's own send
		/// result.
		/// </summary>
		public bool SendDataToPvp(string sid, NTCommonData ntd)
		{
			if ( _dictTcpSession.ContainsKey(sid) )
			{
				return _dictTcpSession[sid].SendDataToPvp(ntd);
			}
			
			Log.D("SendDateToPvp sid={0} error", sid);
			return false;
		}

		public bool SendDataToGVE(string sid, NTCommonData ntd)
		{
			if( _dictTcpSession.ContainsKey(sid) )
			{
				return _dictTcpSession[sid].SendDataToGVE( ntd );
			}

			Log.W("[NetworkManager] SendDataToGVE Error!");
			return false;
		}

		public bool SendCurrentConnectDataToRoom( NetworkSendMsgData nsmd )
		{
			return SendDataToRoom(_currentConnectSID, nsmd);
		}

		public bool SendDataToRoom(string sid, NetworkSendMsgData nsmd)
		{
			if( _dictTcpSession.ContainsKey(sid) )
			{
				return _dictTcpSession[sid].SendDataToRoom( nsmd );
			}

			Log.D("SendDataToRoom sid={0} error", sid);
			return false;
		}
	}
}
