/*
 * Runs a TCP client over asynchronous Begin/End socket calls, passing received bytes through the
 * protocol provider's decoder and length-prefix framing into a queue that the caller drains with
 * PopMsg. Each outgoing packet is filtered and encoded, then either sent at once or queued while
 * another send is in flight, and each send completion starts the next queued one. Every async call
 * carries a SocketAsyncData token, and Close swaps in a fresh token so callbacks from an older
 * socket see a mismatch and return. Errors on callback threads only raise a close flag, which the
 * owner acts on by polling CheckConnectState.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using System.Collections.Generic;
using VeldaVel.Manager;
using WSocket = System.Net.Sockets.Socket;

namespace VeldaVel
{
	public class ClientSocket
	{
		/// <summary>
		/// Each BeginReceive reads at most 1024 bytes, so a larger frame builds up over several
		/// reads in m_ltReadBuffer.
		/// </summary>
		private const uint READ_BUFFER_SIZE = 1024;
		private const uint READ_LENGTH_BUFFER_SIZE = 4;
		private const uint MSG_MAX_LENGTH = 4 * 1024 * 1024;

		IProtocolProvider m_protocolProvider;
		INetworkEventHandler m_eventHandler;

		WSocket m_socket;
		/// <summary>
		/// Static, so it is shared by every instance; the first token gets 1, and the closed
		/// token's -1 never matches an issued ID.
		/// </summary>
		private static int m_nSocketAllocID = 1;

		/// <summary>
		/// The token of the current socket, passed as state to every async call and compared with
		/// IsEqual in every callback.
		/// </summary>
		SocketAsyncData m_asyncData;

		string m_strServerIP;
		int m_nServerPort = 0;

		byte[] m_byReadBuffer = new byte[READ_BUFFER_SIZE];
		/// <summary>
		/// Decoded bytes that do not yet form a whole frame; they carry over from one read to the
		/// next.
		/// </summary>
		private List<byte> m_ltReadBuffer = new List<byte>();
		/// <summary>
		/// Complete frames are enqueued on a socket callback thread and dequeued by PopMsg on the
		/// caller's thread, so both sides lock it.
		/// </summary>
		private Queue<byte[]> m_quMsg = new Queue<byte[]>();

		/// <summary>
		/// True while a BeginSend is outstanding; implSendMsg queues instead of sending while it is
		/// set, which keeps packets in order.
		/// </summary>
		bool m_bSending = false;

		object m_sendLock = new object();

		private Queue<byte[]> m_quMsgWaitSend = new Queue<byte[]>();
		string m_strLastError;

		/// <summary>
		/// Raised on each completed send and receive, so a caller can compare two readings to see
		/// whether any traffic happened in between.
		/// </summary>
		int _nAliveSerial;

		private enum EStatus
		{
			eClosed,
			eConnecting,
			eConnected,
		}
		
		EStatus m_eStatus = EStatus.eClosed;

		PacketFilter m_filter = null;

		public ClientSocket(IProtocolProvider pp, INetworkEventHandler eh = null, PacketFilter filter = null)
		{
			m_filter = filter;
			m_protocolProvider = pp;
			m_eventHandler = eh;
			_nAliveSerial = 0;
		}

		public PacketFilter Filter 
		{
			get{ return m_filter; }
			set{ m_filter = value; }
		}

		public int aliveSerial
		{
			get{ return _nAliveSerial; }
		}
		
		private static int AllocID()
		{
			return m_nSocketAllocID++;
		}

		/// <summary>
		/// Callback threads set this instead of closing directly; CheckConnectState consumes it on
		/// the polling thread.
		/// </summary>
		private bool m_bToClose = false;

		private void SetToClose()
		{
			Log("SetToClose");
			m_bToClose = true;
		}

		public string LastError
		{
			get
			{
				return m_strLastError;
			}
		}
		
		private void IncAliveSerial()
		{
			_nAliveSerial++;
		}

		/// <summary>
		/// Must be polled by the owner. OnConnectionBroken fires only from eConnected, so a failed
		/// connect, which stays eConnecting and is already reported through OnConnectFailed, is not
		/// reported twice.
		/// </summary>
		public void CheckConnectState()
		{
			if( m_bToClose )
			{
				if( m_eStatus == EStatus.eConnected 
				   && m_eventHandler != null )
				{
					m_eventHandler.OnConnectionBroken();
				}
				
				Close();
				
				m_bToClose = false;
			}
		}
		
		public bool IsConnected
		{
			get
			{
				return m_eStatus == EStatus.eConnected;
			}
		}
		
		public bool IsConnecting
		{
			get
			{
				return m_eStatus == EStatus.eConnecting;
			}
		}
		
		public bool IsClosed
		{
			get
			{
				return m_eStatus == EStatus.eClosed;
			}
		}

		/// <summary>
		/// Returns true once the attempt has started; the result arrives later through OnConnectted
		/// or OnConnectFailed, usually on a socket thread.
		/// </summary>
		public bool Connect(string strIP, int nPort, string strPolicyServerIP, int nPolicyServerPort)
		{
		    return rawConnect( strIP, nPort, strPolicyServerIP, nPolicyServerPort );
		}

		/// <summary>
		/// The plugin returns the address string to connect to and its address family, so the
		/// socket is created as IPv4 or IPv6 to match.
		/// </summary>
		private void GetIPType(string serverIp, string serverPorts, out string newServerIp, out AddressFamily mIPType)
		{
			Engine.Engine.It.Plugin.GetIPType(serverIp, serverPorts, out newServerIp, out mIPType);
		}

		private WSocket CreateSocket(AddressFamily  mIPType)
		{
			return new WSocket(mIPType, SocketType.Stream, ProtocolType.Tcp);
		}
		
		private bool rawConnect(string strIP, int nPort, string strPolicyServerIP, int nPolicyServerPort)
		{
			Log( "ClientSocket.Connect to:" + strIP + ":" + nPort);

			// Tearing down first also swaps the token, so callbacks still pending on a previous
			// socket are ignored.
			Close();
			if( strIP.Length <= 0 || strIP.Length <= 0 || nPort <= 0 )
			{
				return false;
			}

			if( m_socket != null )
			{
				return false;
			}

			Init();
			m_strLastError = null;
			m_eStatus = EStatus.eConnecting;
			m_strServerIP = strIP;
			m_nServerPort = nPort;

			// Web player builds must fetch the socket policy first; 3000 is the timeout in
			// milliseconds.
			if ( Application.isWebPlayer )
				Security.PrefetchSocketPolicy(strPolicyServerIP, nPolicyServerPort, 3000);

			Log("ClientSocket.BeginConnect");
			try
			{
				string vNewServerIp;
				AddressFamily mIPType;
				GetIPType(strIP, string.Format("{0}", nPort), out vNewServerIp, out mIPType);

				WSocket socket;
				socket = CreateSocket(mIPType);
				// Kept from the start, so a Close while connecting closes it and cancels its callback.
				m_socket = socket;

				// IPAddress.Parse needs a literal address; anything else throws, and the catch
				// reports OnConnectFailed and closes.
				IPEndPoint iep = new IPEndPoint(IPAddress.Parse(vNewServerIp), nPort);

				m_asyncData = new SocketAsyncData(socket, AllocID());
				Log("m_asyncData:" + m_asyncData.nID);
				Log("new socket:" + socket.Handle);

				socket.BeginConnect( iep, ConnectCallBack, m_asyncData );
			}
			catch(System.Exception e)
			{
				// A failure here is reported on the caller's thread before Connect returns true.
				m_strLastError = e.Message.ToString();
				if( m_eventHandler != null )
				{
				    m_eventHandler.OnConnectFailed();
				}
				Close();
			}

			Log("ClientSocket.Connect over");
			return true;
		}

		private void ConnectCallBack( System.IAsyncResult ar )
		{
		    rawConnectCallBack( ar );
		}
		
		private void rawConnectCallBack( System.IAsyncResult ar )
		{
			SocketAsyncData d = (SocketAsyncData)ar.AsyncState;
			WSocket s = d.s;
			try
        	{
				Log( "ConnectCallBack Thread:" + Thread.CurrentThread.ManagedThreadId );
				Log( "ConnectCallBack id:" + d.nID );
				// A mismatch means Close or a later Connect replaced the token, so this stale
				// callback leaves without touching shared state.
				if( !m_asyncData.IsEqual(d) )
				{
				    Log( "Another socket ConnectCallBack" );
				    return;
				}

				Log( "ConnectCallBack seg:1" );

				Log( "socket:" + s.Handle );
				Log("Begin EndConnect!");

				// Throws when the connection failed, which sends control to the catch below.
				s.EndConnect(ar);

				Log( "ConnectCallBack seg:2" );

				// m_socket already holds this socket, set by Connect.
				m_socket = s;
				m_eStatus = EStatus.eConnected;
				
				if( m_eventHandler != null )
				{
					Log("m_eventHandler.OnConnectted()");
				    m_eventHandler.OnConnectted();
				}

				Log( "ConnectCallBack seg:3" );

				// Receiving starts only once connected, and each receive callback starts the next,
				// so at most one receive is outstanding.
				BeginRecv();

				Log("ConnectCallBack over");
			}
			catch(System.Exception e)
			{
				if( e is System.Net.Sockets.SocketException )
				{
					System.Net.Sockets.SocketException sockEx = e as System.Net.Sockets.SocketException;
					m_strLastError = "连接失败: " + e.Message + "(" +sockEx.ErrorCode + ")";
				}
				else
				{
					m_strLastError = "连接失败: "+e.Message;
				}
				Log("Can`t connect! Error:"+m_strLastError);
				
				// Failure is reported only while the status is still eConnecting.
				if( IsConnecting && m_eventHandler != null )
				{
					m_eventHandler.OnConnectFailed();
				}

				// A mismatched token means a Close or a later Connect came while this callback ran,
				// so its socket is closed here.
				if( !m_asyncData.IsEqual(d) )
				{
					Log("close socket:" + s.Handle);
					s.Close();
				}
				
				// Only flagged here, because this runs on a socket thread; the polling thread
				// performs the real Close.
				SetToClose();
			}
		}
		
		/// <summary>
		/// Exceptions are swallowed, and calling it when already closed just clears the queues and
		/// status. It also drops any pending close request.
		/// </summary>
		public void Close()
		{	
			m_bToClose = false;
			Log( "ClientSocket.Close" );

		    try
		    {
		        rawClose();
		    }
		    catch( System.Exception e )
		    {
				Log("Close() Exception: " + e.ToString());
			}
			Log("Close over");
		}

		private void rawClose()
		{
			if( m_socket != null )
			{
				Log("close socket:" + m_socket.Handle);
				// The token is replaced before the socket closes, so callbacks that run after
				// closing fail IsEqual and do not act on the new state.
				m_asyncData = new SocketAsyncData(null, -1);
				try
				{
					if( m_socket.Connected )
					{
						m_socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
					}
				}
				catch(System.Exception e)
				{
					Log( "Shutdown() Exception: " + e.ToString() );
				}
				m_socket.Close();
				m_socket = null;
			}
			
			// A partial frame, undelivered messages and unsent packets are all discarded;
			// resetting m_bSending lets the next connection's first send go out at once.
			m_ltReadBuffer.Clear();
			m_quMsg.Clear();
			m_quMsgWaitSend.Clear();
			m_eStatus = EStatus.eClosed;
			m_bSending = false;
		}

		/// <summary>
		/// Writes each byte as "0x1F " style hex; it runs on every sent and received frame.
		/// </summary>
		void DumpBuffer( string strPrefix, byte[] data )
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder( 255 );
			sb.Append( strPrefix );
			foreach( byte b in data )
			{
				sb.AppendFormat( "0x{0:X2} ", b );
			}
			Log( sb.ToString() );
		}
		
		/// <summary>
		/// Returns null when the queue is empty. Each call returns one whole frame, length header
		/// included, after the filter has seen it.
		/// </summary>
		public byte[] PopMsg()
		{
			if( m_quMsg.Count <= 0 )
			{
			    return null;
			}

			lock( m_quMsg )
			{
	            byte[] by = m_quMsg.Dequeue();
	            if( Filter != null )
	                Filter.onRecv(by);
	            return by;
			}
		}

        private void Init()
        {
            m_protocolProvider.Init();
        }

		public bool SendMsg( byte[] byData, uint uLength )
		{
            if( !IsConnected )
            {
                Log("Not Connected!Send Msg failed!");
                return false;
            }

            lock( m_sendLock )
			{
	            return implSendMsg( byData, uLength );
			}
		}

	    /// <summary>
	    /// Expects the caller to hold m_sendLock. The filter sees each packet before it is encoded.
	    /// </summary>
	    public bool implSendMsg( byte[] byData, uint uLength )
		{
            Log("Send Msg:"+byData.Length);
            DumpBuffer( "send:", byData );

            if( Filter != null )
    	        Filter.onSend( byData );

            // The stream cipher runs last, in send order, as the receive path decodes each read first.
            EnCode( byData, (uint)byData.Length );

            // Queued packets are already encoded, and ContinueSend sends them in FIFO order.
            if( m_bSending )
            {
                lock( m_quMsgWaitSend )
                {
				    m_quMsgWaitSend.Enqueue( byData );
                }

                return true;
            }

            BeginSend( byData );
            return true;
		}
		
		/// <summary>
		/// OnDataSent fires when the send starts, not when it completes.
		/// </summary>
		private void BeginSend( byte[] byData )
		{
			m_bSending = true;
            try
            {
				m_socket.BeginSend( byData, 0, byData.Length,
				                   0, SendMsgCallBack, m_asyncData );

				if( m_eventHandler != null )
				{
				    m_eventHandler.OnDataSent();
				}
			}
			catch(System.Exception e)
			{
				Log( "BeginSend() Exception: " + e.ToString() );
				SetToClose();
			}
		}

		private void SendMsgCallBack( System.IAsyncResult ar )
		{
			lock( m_sendLock )
			{
	            implSendMsgCallBack( ar );
			}
		}

	    /// <summary>
	    /// Runs under m_sendLock, held by SendMsgCallBack.
	    /// </summary>
	    private void implSendMsgCallBack( System.IAsyncResult ar )
		{
			SocketAsyncData data = (SocketAsyncData)ar.AsyncState;

			Log( "SendMsgCallBack id:" + data.nID );
			
			Socket socket = data.s;
			try
        	{
				if( !m_asyncData.IsEqual(data) )
				{
				    Log( "Another socket SendMsgCallBack" );
				    return;
				}

                socket.EndSend( ar );

				IncAliveSerial();
				
                // This is cleared under m_sendLock, the same lock SendMsg holds, so a new
                // packet cannot slip in between this and ContinueSend.
                m_bSending = false;
                ContinueSend();
            }
			catch(System.Exception e)
			{
				Log( "SendMsgCallBack() Exception: " + e.ToString() );
				// Only a failure on the current socket requests a close; one from a replaced
				// socket is just logged.
				if( m_asyncData.IsEqual(data) )
				{
				    SetToClose();
				}
			}
		}

		/// <summary>
		/// Sends one queued packet, whose own completion sends the next; the chain ends with
		/// m_bSending false once the queue is empty.
		/// </summary>
		private void ContinueSend()
		{
			if( m_quMsgWaitSend.Count == 0 )
				return;

			Log( "ContinueSend: " );

			byte[] by = null;
			lock( m_quMsgWaitSend )
			{
				by = m_quMsgWaitSend.Dequeue();
			}

			BeginSend( by );
		}

		private void BeginRecv()
		{
			try
        	{
        		m_socket.BeginReceive( m_byReadBuffer, 0, (int)READ_BUFFER_SIZE,
        		                      0, ReceiveMsgCallBack, m_asyncData );
			}
			catch(System.Exception e)
			{
				Log( "BeginRecv() Exception: " + e.ToString() );
				SetToClose();
			}
		}

		private void ReceiveMsgCallBack( System.IAsyncResult ar )
		{
			SocketAsyncData data = (SocketAsyncData)ar.AsyncState;
			Socket socket = data.s;

			Log( "ReceiveMsgCallBack id:" + data.nID );
			try
        	{
				if( !m_asyncData.IsEqual(data) )
				{
				    Log( "another socket receivecallback!" );
				    return;
				}

				// Zero means the peer closed the connection, which leads to the else branch.
				int readBytes = socket.EndReceive( ar );
				IncAliveSerial();
				
				Log( "Recved size:" + readBytes );

        		if( readBytes > 0 )
				{
		            // Each raw read is decoded in arrival order, before it is appended, so framing
		            // reads the decoded length.
		            DeCode( m_byReadBuffer, (uint)readBytes );

	        		for( int i=0; i<readBytes; i++ )
	        		{
	        			m_ltReadBuffer.Add( m_byReadBuffer[i] );
	        		}

			        // False means an invalid length; receiving stops here and is not restarted.
			        if( !MakeMsg() )
	        		{
						if( m_asyncData.IsEqual(data) )
						{
						    SetToClose();
						}
	        			return;
	        		}

	        		BeginRecv();
	        	}
				else
				{
				    SetToClose();
				}
        	}
			catch(System.Exception e)
			{
				Log( "ReceiveMsgCallBack() Exception: " + e.ToString() );
				if( m_asyncData.IsEqual(data) )
				{
				    SetToClose();
				}
			}
		}

		/// <summary>
		/// Extracts every complete frame, recursing once per frame. For example, with a 4-byte
		/// length field, 10 buffered bytes and a length of 6, six bytes are queued and four are
		/// kept. If those four give a length of 8, it returns true and waits for more data.
		/// </summary>
		private bool MakeMsg()
		{
			if( m_ltReadBuffer.Count < m_protocolProvider.GetMLSize() )
			    return true;

			// The length is read from the start of the buffer and counts the header itself, since
			// it is compared with the length-field size and then copied from index 0.
			uint msgLen = m_protocolProvider.GetML( m_ltReadBuffer.ToArray() );
			// A length above MSG_MAX_LENGTH (4,194,304 bytes) or shorter than the length field
			// returns false, and the receive callback then closes the connection.
			if( msgLen > MSG_MAX_LENGTH || msgLen < m_protocolProvider.GetMLSize() )
			{
				Log( "MakeMsg error: MsgLen=" + msgLen );
				Debug.LogWarning( "MakeMsg error: MsgLen=" + msgLen );
				return false;
			}

			// The header is complete but the body is not, so the bytes stay buffered for the next
			// read.
			if( m_ltReadBuffer.Count < msgLen )
			    return true;

			byte[] msg = new byte[msgLen];
			if( msg == null )
			{
				Debug.LogWarning("Msg alloc Error!");
				return false;
			}

			m_ltReadBuffer.CopyTo( 0, msg, 0, (int)msgLen );
			m_ltReadBuffer.RemoveRange( 0, (int)msgLen );

			DumpBuffer( "recved:", msg );

			lock( m_quMsg )
			{
			    m_quMsg.Enqueue( msg );
			}

			return MakeMsg();
		}

		private bool EnCode(byte[] buf, uint uLength)
		{
			
			return m_protocolProvider.BytesEnCode( buf, uLength );
		}

		private bool DeCode(byte[] buf, uint uLength)
		{
			return m_protocolProvider.BytesDeCode( buf, uLength );
		}

		/// <summary>
		/// Every log line in this class goes through the async log manager.
		/// </summary>
		void Log( string s )
		{
			AsyncLogManager.It.Log( s );
		}
	}
}
