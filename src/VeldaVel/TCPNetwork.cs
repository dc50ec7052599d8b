/*
 * Wraps a ClientSocket that is rebuilt on each Connect: the old socket is closed, a connect
 * counter rises, the stored key sets up a filter, and the new socket connects. Status, sending and
 * PopMsg forward to the current socket. While there is none, they return not connected, closed, an
 * empty error, false or null. SendMsg with an object goes through the protocol provider instead.
 */
using System.Net.Sockets;
using System.Runtime;
using UnityEngine;
using VeldaVel.Struct;

namespace VeldaVel
{
	public class TcpNetwork : ITcpNetwork
	{
		private const uint READ_BUFFER_SIZE = 1024;
		private const uint READ_LENGTH_BUFFER_SIZE = 4;
		private const uint MSG_MAX_LENGTH = 1048576;
		
		private IProtocolProvider m_protocolProvider;  ///<协议提供者
		private INetworkEventHandler m_eventHandler;   ///<事件回调
		private ClientSocket m_socket;             ///<时时连接
		private int _connectSerial;
		private byte[] m_key;
		public TcpNetwork(IProtocolProvider pp, INetworkEventHandler eh = null, byte[] key =null)
		{
			m_protocolProvider = pp;
			m_eventHandler = eh;
			m_key = key;
			_connectSerial = 0;
		}
		
		
		public void InitPacketFilter(byte[] key)
		{
			// A null or empty key leaves both the stored key and any current filter untouched.
			if (key ==null|| key.Length == 0)
			{
				return;
			}
			
			// The key is kept: Connect builds a new socket and sets a fresh filter from it each time.
			m_key = key;
			if (m_socket ==null)
			{
				return ;
			}
			
			m_socket.Filter = new EncryptionFilter(key);
		}
		
		public void CheckConnectState()
		{
			if (m_socket !=null)
				m_socket.CheckConnectState();
		}

		public bool IsConnected{
			get{
				if (m_socket == null)
				{
					return false;
				}
				
				return m_socket.IsConnected;
			}
		}

		public int AliveSerial
		{
			get{
				if(m_socket == null)
				{
					return _connectSerial;
				}
				// Combines this object's connect count with the current socket's own serial; with
				// no socket, it is the connect count alone.
				return _connectSerial+m_socket.aliveSerial;
			}
		}
		
		public bool IsConnecting{
			get{
				if (m_socket == null)
				{
					return false;
				}
				return m_socket.IsConnecting;
			}
		}
		
		public bool IsClosed{
			get{
				if (m_socket == null)
				{
					return true;
				}
				return m_socket.IsClosed;
			}
		}
		
		public string LastError
		{
			get{
				if (m_socket == null)
				{
					return string.Empty;
				}
				return m_socket.LastError;
			}
		}
		
		public bool Connect(string strIP, int nPort, string strPolicyServerIP, int nPolicyServerPort)
		{
			if (m_socket != null)
			{
				m_socket.Close();
			}
			
			// The counter rises on every Connect call, whether or not the connect succeeds, and
			// feeds AliveSerial.
			++_connectSerial;
			m_socket = new ClientSocket(m_protocolProvider, m_eventHandler, null);
			InitPacketFilter(m_key);
			return m_socket.Connect(strIP, nPort, strPolicyServerIP, nPolicyServerPort);
		}
		
		public void Close()
		{
			if (m_socket == null)
			{
				return ;
			}
			m_socket.Close();
			// With the socket cleared, IsClosed reports true and byte sends return false until the
			// next Connect.
			m_socket = null;
		}		
		
		public bool SendMsg(object o)
		{
			// Turning the object into bytes is left to the protocol provider, which receives this
			// network along with the object.
			return m_protocolProvider.SendMsg(this, o);
		}

		public bool SendMsg(byte[] byData, uint uLength)
		{
			if (m_socket == null)
			{
				return false;
			}
			
			return m_socket.SendMsg(byData, uLength);
		}

        public byte[] PopMsg()
        {
			if (m_socket == null)
			{
				return null;
			}

            return m_socket.PopMsg();
        }
        
        /// <summary>
        /// 客户端通信发送前进行的加密
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="uLength"></param>
        /// <returns></returns>
        private bool EnCode(byte[] buf, uint uLength)
       {
           return m_protocolProvider.BytesEnCode(buf, uLength);
       }

        /// <summary>
        /// 客户端通信接受到消息后进行的解密
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="uLength"></param>
        /// <returns></returns>
        private bool DeCode(byte[] buf, uint uLength)
        {
            return m_protocolProvider.BytesDeCode(buf, uLength);
        }
	}
}
