/*
 * Xunit tests for the TCP client TcpNetwork and its ClientSocket, run against a local EchoServer
 * or a raw TcpListener. Messages of the WF and H300 protocols are built from Msg subclasses and
 * sent with SendMsg. They are read back by polling: WaitFor calls CheckConnectState and a
 * condition until it holds or 5 s pass, because connect and break events arrive on socket threads.
 * Popped byte arrays are typed with the provider's GetMsgType and routed through MsgDispatchers.
 * Other tests pin down the wire encoding, the link failure events and the header byte layouts.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServer;
using VeldaVel;
using VeldaVel.God;
using VeldaVel.H300;
using Xunit;

namespace Game.Tests
{
	public class NetworkTests
	{
		/// <summary>
		/// The caller's event handler: the client calls it from socket threads.
		/// </summary>
		class Events : INetworkEventHandler
		{
			/// <summary>
			/// Guarded by a lock because socket threads add to it while the test thread reads it
			/// through Has.
			/// </summary>
			private List<string> m_seen = new List<string>();

			public bool Has(string name)
			{
				lock (m_seen)
				{
					return m_seen.Contains(name);
				}
			}

			private void Add(string name)
			{
				lock (m_seen)
				{
					m_seen.Add(name);
				}
			}

			public void OnConnectFailed() { Add("failed"); }
			public void OnConnectionBroken() { Add("broken"); }
			public void OnConnectted() { Add("connected"); }
			public void OnDataSent() { Add("sent"); }
		}

		/// <summary>
		/// Caller message classes: a header and one uint.
		/// </summary>
		class WFValue : VeldaVel.God.Msg
		{
			public uint value;
			/// <summary>
			/// The value is written after the header. A WF message is 6 header bytes plus 4, and an
			/// H300 one is 11 plus 4.
			/// </summary>
			protected override void Serialize(MsgStream s) { base.Serialize(s); s.Write(value); }
			protected override void Deserialize(MsgStream s) { base.Deserialize(s); value = s.ReadUInt32(); }
		}

		class H300Value : VeldaVel.H300.Msg
		{
			public uint value;
			protected override void Serialize(MsgStream s) { base.Serialize(s); s.Write(value); }
			protected override void Deserialize(MsgStream s) { base.Deserialize(s); value = s.ReadUInt32(); }
		}

		/// <summary>
		/// Polls the client (as a frame would) until cond holds, for at most 5 s.
		/// </summary>
		static bool WaitFor(TcpNetwork net, Func<bool> cond)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(5);
			while (DateTime.UtcNow < end)
			{
				net.CheckConnectState();
				if (cond())
				{
					return true;
				}
				Thread.Sleep(5);
			}
			return false;
		}

		static TcpNetwork ConnectTo(int port, IProtocolProvider pp, Events ev, byte[] key)
		{
			TcpNetwork net = new TcpNetwork(pp, ev, key);
			// True here means the connect was started. The link itself is awaited on the next
			// line.
			Assert.True(net.Connect("127.0.0.1", port, "127.0.0.1", 843));
			// The connect event comes on a socket thread, possibly just after IsConnected.
			Assert.True(WaitFor(net, delegate { return net.IsConnected && (ev == null || ev.Has("connected")); }));
			return net;
		}

		[Theory]
		[InlineData(false, null)]
		[InlineData(false, "rc4-key")]
		[InlineData(true, null)]
		[InlineData(true, "rc4-key")]
		public void MessagesComeBackFromTheServerToTheirHandler(bool h300, string key)
		{
			// Port 0 lets the system pick a free port, which is read back from server.Port.
			EchoServer server = new EchoServer(0);
			server.Start();
			IProtocolProvider pp = h300 ? (IProtocolProvider)new ProtocolProviderH300() : new ProtocolProviderWF();
			TcpNetwork net = ConnectTo(server.Port, pp, new Events(), key == null ? null : Encoding.ASCII.GetBytes(key));
			try
			{
				MsgDispatchers dispatchers = new MsgDispatchers();
				List<uint> got = new List<uint>();
				for (uint v = 1; v <= 2; v++)
				{
					if (h300)
					{
						H300Value m = new H300Value();
						// An H300 message's type is its uID. A WF message's type joins category
						// and protocol, so 3 and 7 give 0x0307.
						m.header.uID = 0x1234;
						m.value = 0xCAFE0000 + v;
						Assert.True(net.SendMsg(m));
					}
					else
					{
						WFValue m = new WFValue();
						m.header.ucCategory = 3;
						m.header.ucProtocol = 7;
						m.value = 0xCAFE0000 + v;
						Assert.True(net.SendMsg(m));
					}
				}
				// Binding after sending is fine: messages are only popped and handled inside the
				// WaitFor below.
				dispatchers.Bind(h300 ? 0x1234u : 0x0307u, delegate(byte[] b)
				{
					got.Add(h300 ? BaseMsg.Create<H300Value>(b).value : BaseMsg.Create<WFValue>(b).value);
				});
				Assert.True(WaitFor(net, delegate
				{
					// PopMsg gives null when nothing is queued, so each poll handles at most one
					// message.
					byte[] b = net.PopMsg();
					if (b != null)
					{
						Assert.True(dispatchers.HandleMsg(pp.GetMsgType(b), b));
					}
					return got.Count == 2;
				}));
				// The echoed values must arrive in the order they were sent.
				Assert.Equal(new uint[] { 0xCAFE0001, 0xCAFE0002 }, got.ToArray());
			}
			finally
			{
				net.Close();
				server.Stop();
			}
		}

		[Fact]
		public void WireBytesAreFilteredThenStreamEncoded()
		{
			// The raw listener receives the client's bytes as they are on the wire, with no server
			// decoding them.
			TcpListener capture = new TcpListener(IPAddress.Loopback, 0);
			capture.Start();
			byte[] key = Encoding.ASCII.GetBytes("rc4-key");
			TcpNetwork net = ConnectTo(((IPEndPoint)capture.LocalEndpoint).Port, new ProtocolProviderH300(), null, key);
			Socket peer = capture.AcceptSocket();
			try
			{
				H300Value m = new H300Value();
				m.header.uID = 0x1234;
				m.value = 0xCAFE0001;
				// The plain bytes are taken before sending. The wire read is sized by their
				// length, so the encoding must keep the length.
				byte[] plain = m.GetBytes();
				Assert.True(net.SendMsg(m));

				peer.ReceiveTimeout = 5000;
				byte[] wire = new byte[plain.Length];
				int n = 0;
				// Receive can return fewer bytes than asked for, so the read loops until the
				// buffer is full.
				while (n < wire.Length)
				{
					n += peer.Receive(wire, n, wire.Length - n, SocketFlags.None);
				}
				// The server's side undoes the H300 stream cipher, then the RC4 filter.
				ProtocolProviderH300 serverSide = new ProtocolProviderH300();
				serverSide.Init();
				serverSide.BytesDeCode(wire, (uint)wire.Length);
				// After only the cipher is undone, the bytes still differ from the plain ones.
				// That shows the RC4 filter ran on the client before the cipher.
				Assert.NotEqual(plain, wire);
				new EncryptionFilter(key).onRecv(wire);
				Assert.Equal(plain, wire);
			}
			finally
			{
				peer.Close();
				net.Close();
				capture.Stop();
			}
		}

		[Fact]
		public void StoppedServerReportsTheBrokenLink()
		{
			EchoServer server = new EchoServer(0);
			server.Start();
			Events ev = new Events();
			TcpNetwork net = ConnectTo(server.Port, new ProtocolProviderWF(), ev, null);
			// Stopping the server should raise the broken event and close the client, never the
			// failed event.
			server.Stop();
			Assert.True(WaitFor(net, delegate { return ev.Has("broken") && net.IsClosed; }));
			Assert.False(ev.Has("failed"));
		}

		[Fact]
		public void RefusedConnectionReportsTheFailure()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			// The listener is stopped so that a connect to the port it held is refused.
			l.Stop();
			Events ev = new Events();
			TcpNetwork net = new TcpNetwork(new ProtocolProviderWF(), ev);
			Assert.True(net.Connect("127.0.0.1", port, "127.0.0.1", 843));
			Assert.True(WaitFor(net, delegate { return ev.Has("failed") && net.IsClosed; }));
			Assert.False(ev.Has("connected") || ev.Has("broken"));
			// The refused connect should leave a non-empty LastError.
			Assert.False(string.IsNullOrEmpty(net.LastError));
		}

		/// <summary>
		/// A connect to a listener with a full backlog stays pending (its SYN is dropped and sent
		/// again a second later). The socket then connects again, to the echo server, and the
		/// first attempt is let in or refused: the new link must stay as it is.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AStaleConnectAttemptLeavesTheNewLinkAlone(bool letIn)
		{
			TcpListener busy = new TcpListener(IPAddress.Loopback, 0);
			// A backlog of 1 filled by two clients leaves the client's first connect pending.
			busy.Start(1);
			int busyPort = ((IPEndPoint)busy.LocalEndpoint).Port;
			TcpClient fill1 = new TcpClient("127.0.0.1", busyPort), fill2 = new TcpClient("127.0.0.1", busyPort);
			EchoServer server = new EchoServer(0);
			server.Start();
			Events ev = new Events();
			ClientSocket cs = new ClientSocket(new ProtocolProviderWF(), ev);
			try
			{
				Assert.True(cs.Connect("127.0.0.1", busyPort, "127.0.0.1", 843));
				Assert.True(cs.IsConnecting);
				Assert.True(cs.Connect("127.0.0.1", server.Port, "127.0.0.1", 843));
				// Accepting both fillers makes room for the pending attempt, while stopping the
				// listener refuses it.
				if (letIn) { busy.AcceptSocket().Close(); busy.AcceptSocket().Close(); } else busy.Stop();
				// 400 polls of 5 ms last about 2 s, long enough for the pending attempt to be sent
				// again and settled.
				for (int i = 0; i < 400; i++)
				{
					cs.CheckConnectState();
					Thread.Sleep(5);
				}
				Assert.True(cs.IsConnected);
				Assert.False(ev.Has("failed") || ev.Has("broken"));
				Assert.False(letIn && busy.Pending());
			}
			finally
			{
				cs.Close();
				fill1.Close();
				fill2.Close();
				busy.Stop();
				server.Stop();
			}
		}

		[Fact]
		public void LengthShorterThanItsFieldClosesTheLink()
		{
			EchoServer server = new EchoServer(0);
			server.Start();
			Events ev = new Events();
			TcpNetwork net = ConnectTo(server.Port, new ProtocolProviderWF(), ev, null);
			try
			{
				// The length field is 0, less than the 6-byte header, so the echoed message is
				// malformed. The client should break the link and queue nothing.
				Assert.True(net.SendMsg(new byte[] { 0, 0, 0, 0, 3, 7 }, 6));
				Assert.True(WaitFor(net, delegate { return ev.Has("broken") && net.IsClosed; }));
				Assert.Null(net.PopMsg());
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void MsgHeadersAreSixAndElevenBytesAndAShortBufferFails()
		{
			VeldaVel.God.Msg wf = new VeldaVel.God.Msg();
			wf.header.ucCategory = 3;
			wf.header.ucProtocol = 7;
			byte[] b = wf.GetBytes();
			// A WF header is a 4-byte little-endian length, here 6, then category and protocol.
			Assert.Equal(new byte[] { 6, 0, 0, 0, 3, 7 }, b);
			Assert.Equal(0x0307u, new ProtocolProviderWF().GetMsgType(b));
			// WF lengths are 24 bits: the top byte is not part of it.
			Assert.Equal(6u, new ProtocolProviderWF().GetML(new byte[] { 6, 0, 0, 0xFF }));

			VeldaVel.H300.Msg h = new VeldaVel.H300.Msg();
			h.header.uID = 0x01020304;
			h.header.uType = 0x0506;
			h.header.uLine = 7;
			// An H300 header is an 11-byte layout: the length, uID in 4 bytes, uType in 2 bytes
			// and uLine in 1 byte, with the multi-byte fields little-endian.
			Assert.Equal(new byte[] { 11, 0, 0, 0, 4, 3, 2, 1, 6, 5, 7 }, h.GetBytes());

			// A read past the end makes SetBytes fail, so Create gives null.
			Assert.Null(BaseMsg.Create<VeldaVel.H300.Msg>(new byte[] { 11, 0, 0, 0, 4, 3, 2, 1, 6, 5 }));
			Assert.Null(BaseMsg.Create<VeldaVel.God.Msg>(new byte[] { 6, 0, 0, 0, 3 }));
		}
	}
}
