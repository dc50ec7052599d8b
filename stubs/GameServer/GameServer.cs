// Stand-in for the game server (not the real one): a small loopback TCP program.
// It listens on 127.0.0.1 on the port given on its command line and sends back every byte each client
// sends it, unchanged, until that client closes. Start: dotnet run --project stubs/GameServer -- <port>
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public class EchoServer
	{
		private TcpListener m_listener;
		private List<Socket> m_clients = new List<Socket>();

		/// <summary>
		/// Port 0 takes a free port; Port tells which once started.
		/// </summary>
		public EchoServer(int port)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			m_listener.Start();
			Thread t = new Thread(AcceptLoop);
			t.IsBackground = true;
			t.Start();
		}

		/// <summary>
		/// Stops listening and closes every client link.
		/// </summary>
		public void Stop()
		{
			m_listener.Stop();
			lock (m_clients)
			{
				foreach (Socket c in m_clients)
				{
					c.Close();
				}
				m_clients.Clear();
			}
		}

		private void AcceptLoop()
		{
			try
			{
				while (true)
				{
					Socket client = m_listener.AcceptSocket();
					lock (m_clients)
					{
						m_clients.Add(client);
					}
					Thread t = new Thread(Echo);
					t.IsBackground = true;
					t.Start(client);
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
				// Stopped before the next accept.
			}
		}

		private void Echo(object o)
		{
			Socket client = (Socket)o;
			byte[] buf = new byte[4096];
			try
			{
				int n = client.Receive(buf);
				while (n > 0)
				{
					int sent = 0;
					while (sent < n)
					{
						sent += client.Send(buf, sent, n - sent, SocketFlags.None);
					}
					n = client.Receive(buf);
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			lock (m_clients)
			{
				m_clients.Remove(client);
			}
			client.Close();
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length != 1 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
			{
				Console.Error.WriteLine("usage: GameServer <port>");
				return 1;
			}
			EchoServer server = new EchoServer(port);
			server.Start();
			Console.WriteLine("GameServer (stand-in) echoing on 127.0.0.1:" + server.Port + "; Ctrl+C stops it");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
