/*
 * Wraps one TcpClient. Init stores the endpoint and callback, Connect starts an asynchronous
 * connect plus a polling read thread, SendData writes length-prefixed packets asynchronously, and
 * Close tears everything down. Results reach the caller through the callback as Connect, Send,
 * Receive and Close states, on thread-pool or read-thread threads rather than the caller's thread.
 * Close nulls the client, which is also what ends the read loop.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Ixvovik
{
	public class NetworkTcp
	{
		private TcpClient _client = null;
		private NetworkBuffer _readBuffer = null;
		private NetWorkCallback _callback = null;
		/// <summary>
		/// A 64 KiB receive buffer where incoming bytes accumulate until GetPacket can extract
		/// packets from it.
		/// </summary>
		private readonly int _readBufferSize = 65536;
		private string _ip;
		private int _port;
		
		private Thread _readThread = null;

		public NetworkTcp()
		{
		}

		public void Init(string ip, int port, NetWorkCallback callback)
		{
			_callback = callback;
			_ip = ip;
			_port = port;
		}
		
		public bool IsConnected()
		{
			if(_client != null && _client.Connected)
			{
				return true;
			}
			
			return false;
		}
		
		public void Connect()
		{
			try 
			{
				_readBuffer = new NetworkBuffer();
				_readBuffer.Init(_readBufferSize);
			
				_client = new System.Net.Sockets.TcpClient();
				_client.NoDelay = true;
				_client.Client.NoDelay = true;
				_client.BeginConnect( _ip , _port, new AsyncCallback(EndConnectCallback), null );

				// The read thread starts before the connect completes; it idles until the client
				// reports Connected.
				_readThread = new Thread(new ThreadStart(OnReceive));
				_readThread.Start();
			}
			catch( Exception )
			{
				Callback(NetworkState.Connect, false);
				
				// The failure is reported as a Connect result only, because Close(false)
				// suppresses the extra Close notification.
				Close(false);
			}
			
		}

		private void EndConnectCallback(IAsyncResult ar)
		{
			try 
			{
				_client.EndConnect(ar);
				
				if(_client.Connected)
				{
					Callback(NetworkState.Connect, true);
				}
				else
				{
					Callback(NetworkState.Connect, false);
					Close(false);
				}
				
			}
			catch( Exception )
			{
				Callback(NetworkState.Connect, false);
				
				Close(false);
			}
		}
		
		// 发送1个包
		public bool SendData(byte[] data, int dataLen)
		{
			if (_client != null && _client.Connected)
			{
				// Each frame is a two-byte length, in BitConverter's machine byte order, followed
				// by the payload; for a dataLen of 10 the write is 12 bytes.
				byte[] lenTypeBytes = System.BitConverter.GetBytes((Int16)(dataLen)); 
				byte[] dataTemp = new byte[dataLen + 2];
				System.Buffer.BlockCopy( lenTypeBytes, 0, dataTemp, 0, 2);  
				System.Buffer.BlockCopy( data, 0, dataTemp, 2, dataLen);  

				NetworkStream stream = _client.GetStream();
				stream.BeginWrite(dataTemp, 0, (dataLen + 2), new AsyncCallback(EndSendCallback), null);
				stream.Flush();
				// True means the write was started; its outcome arrives later through
				// EndSendCallback.
				return true;
			} else
			{
				return false;
			}
		}
		
		private void EndSendCallback(IAsyncResult ar)
		{
			try 
			{
				NetworkStream stream = _client.GetStream();
				stream.EndWrite(ar);
				Callback(NetworkState.Send, true);
			}catch( Exception ex)
			{
				Callback(NetworkState.Send, false);
				Close(true);
				
				Debug.Log(string.Format("EndSendCallback err msg={0}", ex.ToString()));
			}
		}

		private void OnReceive()
		{
			try 
			{
				while(_client != null)
				{
					if(_client.Connected)
					{
						// A readable socket with no bytes available means the peer has closed the
						// connection.
						if(_client.Client.Poll(0, SelectMode.SelectRead) && _client.Client.Available == 0)
						{
							Close(true);
							break;
						}
						NetworkStream stream = _client.GetStream();
						while(stream.DataAvailable)
						{
							// Each read appends into the buffer's free space after _endIndex, and
							// ReadEnd advances that end by the number of bytes read.
							Int32 dataLen = stream.Read(_readBuffer._buffer, _readBuffer._endIndex, _readBuffer.NoUseOfBufferSize());
							_readBuffer.ReadEnd(dataLen);
						}
						
						byte[] packetData;
						while( _readBuffer.GetPacket(out packetData) )
						{
							Callback(NetworkState.Receive, true, packetData);
						}
					}
					// The 10 ms sleep keeps the loop from spinning between polls.
					Thread.Sleep(10);
				}
			}catch( Exception ex)
			{
				Close(true);
				Debug.Log(string.Format("OnReceive err msg={0}", ex.ToString()));
			}
			Debug.Log("thread end");

		}
		
		private void Callback( NetworkState state, bool success, byte[] data = null)
		{
			if(_callback != null)
			{
				_callback(state, success, data);
			}
		}

		public bool Close(bool bNotify)
		{
			if (_client != null)
			{
				_client.Close();
				_client = null;
			 }
			
			if(_readBuffer != null)
			{
				_readBuffer.Close();
				_readBuffer = null;
			}
			
			// The Close notification fires at most once, since the callback is cleared after it
			// and any later Callback call does nothing.
			if(_callback != null && bNotify)
			{
				_callback(NetworkState.Close, true, null);
				_callback = null;
			}

			return false;
		}
	}
}
