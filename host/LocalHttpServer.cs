using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A small HTTP server on 127.0.0.1 for runs and tests: it answers GETs from the files it is given
/// (404 for the rest) and records each path asked for.
/// </summary>
public sealed class LocalHttpServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	readonly List<string> requested = new List<string>();

	/// <summary>The server's address, ending in a slash.</summary>
	public readonly string url;

	public LocalHttpServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Serve(string path, string text)
	{
		lock (files)
			files[path] = Encoding.UTF8.GetBytes(text);
	}

	/// <summary>The paths asked for since the last call, in order.</summary>
	public string[] Requested()
	{
		lock (files)
		{
			string[] all = requested.ToArray();
			requested.Clear();
			return all;
		}
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string path = context.Request.Url.AbsolutePath.TrimStart('/');
			byte[] body;
			lock (files)
			{
				requested.Add(path);
				files.TryGetValue(path, out body);
			}
			context.Response.StatusCode = body != null ? 200 : 404;
			if (body != null)
				context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
