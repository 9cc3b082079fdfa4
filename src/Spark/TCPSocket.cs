using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Spark
{
	/// <summary>
	/// A TCP client read on a background thread. Its SocketEvents (CONNECT_SUCCESS or
	/// CONNECT_FAILED, DATA, then one CLOSE) are queued and dispatched on the main thread, in the
	/// Update of a hidden object.
	/// </summary>
	public class TCPSocket : EventDispatcher
	{
		private readonly object sync = new object();
		private readonly Queue<SocketEvent> events = new Queue<SocketEvent>();
		private TcpClient client;
		private Runner runner;

		private class Runner : MonoBehaviour
		{
			public TCPSocket socket;

			private void Update()
			{
				SocketEvent evt;
				while ((evt = socket.NextEvent()) != null)
				{
					socket.DispatchEvent(evt);
				}
			}
		}

		/// <summary>
		/// Connects in the background; a connection still open is dropped first, without a CLOSE.
		/// </summary>
		public void Connect(string host, int port)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("TCPSocket");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
				runner.socket = this;
			}
			TcpClient old;
			TcpClient c = new TcpClient();
			lock (sync)
			{
				old = client;
				client = c;
			}
			if (old != null)
			{
				old.Close();
			}
			Thread thread = new Thread(() => Read(c, host, port));
			thread.IsBackground = true;
			thread.Name = "TCPSocket " + host + ":" + port;
			thread.Start();
		}

		public void Send(byte[] bytes, int offset, int length)
		{
			TcpClient c = client;
			if (c == null || !c.Connected)
			{
				return;
			}
			try
			{
				c.GetStream().Write(bytes, offset, length);
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				Shut(c);
			}
		}

		/// <summary>
		/// Closes the connection; its CLOSE comes in the next frame.
		/// </summary>
		public void Close()
		{
			TcpClient c = client;
			if (c != null)
			{
				Shut(c);
			}
		}

		private void Read(TcpClient c, string host, int port)
		{
			try
			{
				c.Connect(host, port);
			}
			catch (Exception)
			{
				lock (sync)
				{
					if (client == c)
					{
						client = null;
						events.Enqueue(new SocketEvent(SocketEvent.CONNECT_FAILED));
					}
				}
				c.Close();
				return;
			}
			Queue(c, new SocketEvent(SocketEvent.CONNECT_SUCCESS));
			byte[] chunk = new byte[8192];
			try
			{
				NetworkStream stream = c.GetStream();
				int n;
				while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
				{
					ByteArray data = new ByteArray();
					data.WriteBytes(chunk, 0, n);
					Queue(c, new SocketEvent(SocketEvent.DATA, data));
				}
			}
			catch (Exception)
			{
			}
			Shut(c);
		}

		/// <summary>
		/// Queues the event if c is still this socket's connection.
		/// </summary>
		private void Queue(TcpClient c, SocketEvent evt)
		{
			lock (sync)
			{
				if (client == c)
				{
					events.Enqueue(evt);
				}
			}
		}

		/// <summary>
		/// Ends connection c; the first end of the current connection queues its CLOSE.
		/// </summary>
		private void Shut(TcpClient c)
		{
			lock (sync)
			{
				if (client == c)
				{
					client = null;
					events.Enqueue(new SocketEvent(SocketEvent.CLOSE));
				}
			}
			c.Close();
		}

		private SocketEvent NextEvent()
		{
			lock (sync)
			{
				return events.Count > 0 ? events.Dequeue() : null;
			}
		}
	}
}
