/*
 * Collects received bytes and cuts them into packets, each framed by a 2-byte length prefix. After
 * Init, a reader writes into _buffer from _endIndex and reports the count through ReadEnd. It then
 * calls GetPacket until it returns false, with _currIndex marking the next unread packet.
 */
using UnityEngine;
using System;

namespace Ixvovik
{
    public class NetworkBuffer
    {
        public byte[] _buffer;
        public int _currIndex;
        public int _endIndex;

        public NetworkBuffer()
        {

        }

        public void Init(int size)
        {
            _buffer = new byte[size];
            _currIndex = 0;
            _endIndex = 0;
        }

        /// <summary>
        /// Doubles the array once the write end reaches capacity, copying all bytes across; a
        /// 1024-byte buffer filled to 1024 becomes 2048 with 1024 free.
        /// </summary>
        public void ReadEnd(int numOfRead)
        {
            if (numOfRead > 0)
            {
                _endIndex += numOfRead;

                int size = _buffer.Length;
                if(_endIndex >= size)
                {
                    Debug.Log(string.Format("ReadEnd buffer size reset oldsize={0} newSize={1}", size, size * 2));
                    byte[] _buf = new byte[size * 2];
                    Buffer.BlockCopy(_buffer, 0, _buf, 0, size);
                    _buffer = null;
                    _buffer = _buf;
                }
            }

        }

        public int NoUseOfBufferSize()
        {
            return _buffer.Length - _endIndex;
        }

        public bool GetPacket(out byte[] data)
        {
            data = null;
            int length = _endIndex - _currIndex;
            // More than 2 bytes are required, so a zero-length packet is not returned until
            // further bytes arrive.
            if (length <= 2)
            {
                return false;
            }

            // The prefix counts payload bytes only, in the platform's byte order; a prefix of 10
            // needs 12 buffered bytes.
            int packetLength = BitConverter.ToUInt16(_buffer, _currIndex);
            // The length is read as unsigned, so it covers 0 to 65535 and is never negative here.
            if (packetLength < 0)
            {
                return false;
            }

            // 满足一个TCP包
            if (length >= packetLength + 2)
            {
                byte[] tmpBuffer = new byte[packetLength];
                Buffer.BlockCopy(_buffer, _currIndex + 2, tmpBuffer, 0, packetLength);
                
                _currIndex += (packetLength + 2);

                // 移动数据到_buffer前TCPBufferSize / 2
                if (_currIndex > _buffer.Length / 2)
                {
                    // Once the read point passes the middle, the unread tail moves to the front so
                    // later writes keep room.
                    Buffer.BlockCopy(_buffer, _currIndex, _buffer, 0, _endIndex - _currIndex);
                    _endIndex = _endIndex - _currIndex;
                    _currIndex = 0;
                }

                data = tmpBuffer;
                return true;
            }

            return false;
        }
        public void Close()
        {
            _buffer = null;
        }
    }
    
}
