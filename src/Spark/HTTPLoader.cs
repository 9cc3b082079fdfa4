using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace Spark
{
	/// <summary>
	/// Downloads the URLs given to Load on background threads, at most threadCount at a time, once
	/// Start is called. Each request sends LoaderEvents: PROGRESS while its bytes come, then
	/// REQUEST_COMPLETE with the data, or ERROR. The events are queued and dispatched on the main
	/// thread, in the Update of a hidden object.
	/// </summary>
	public class HTTPLoader : EventDispatcher
	{
		private static readonly HttpClient client = new HttpClient();

		private readonly object sync = new object();
		private readonly Queue<KeyValuePair<string, int>> urls = new Queue<KeyValuePair<string, int>>();
		private readonly Queue<LoaderEvent> events = new Queue<LoaderEvent>();
		private CancellationTokenSource cancel;
		private Runner runner;
		private int workers;

		public int threadCount;
		public int errorCount { get; private set; }
		public int requestLoaded { get; private set; }
		public int requestTotal { get; private set; }
		public long bytesLoaded { get; private set; }
		/// <summary>The sizes given to Load; a response that tells its length counts that instead.</summary>
		public long bytesTotal { get; private set; }
		public bool running { get; private set; }

		private class Runner : MonoBehaviour
		{
			public HTTPLoader loader;

			private void Update()
			{
				LoaderEvent evt;
				while ((evt = loader.NextEvent()) != null)
				{
					loader.DispatchEvent(evt);
				}
			}
		}

		public HTTPLoader(int threadCount = 2)
		{
			this.threadCount = threadCount;
		}

		/// <summary>
		/// Queues a URL; size is its expected length in bytes, 0 when unknown. A loader that is
		/// running takes it up when a thread is free.
		/// </summary>
		public void Load(string url, int size = 0)
		{
			lock (sync)
			{
				urls.Enqueue(new KeyValuePair<string, int>(url, size));
				requestTotal++;
				bytesTotal += size;
				if (running && workers < Math.Max(1, threadCount))
				{
					StartWorker();
				}
			}
		}

		public void Start()
		{
			if (runner == null)
			{
				GameObject go = new GameObject("HTTPLoader");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
				runner.loader = this;
			}
			lock (sync)
			{
				if (running)
				{
					return;
				}
				running = true;
				cancel = new CancellationTokenSource();
				while (workers < Math.Max(1, threadCount) && workers < urls.Count)
				{
					StartWorker();
				}
				running = workers > 0;
			}
		}

		/// <summary>
		/// Cancels the requests under way; their events are not sent. Queued URLs stay for the
		/// next Start.
		/// </summary>
		public void Stop()
		{
			lock (sync)
			{
				running = false;
				if (cancel != null)
				{
					cancel.Cancel();
					cancel = null;
				}
			}
		}

		private void StartWorker()
		{
			workers++;
			CancellationToken token = cancel.Token;
			Thread thread = new Thread(() => Work(token));
			thread.IsBackground = true;
			thread.Name = "HTTPLoader";
			thread.Start();
		}

		private void Work(CancellationToken token)
		{
			while (true)
			{
				KeyValuePair<string, int> next;
				lock (sync)
				{
					if (token.IsCancellationRequested || urls.Count == 0)
					{
						workers--;
						if (workers == 0 && !token.IsCancellationRequested)
						{
							running = false;
						}
						return;
					}
					next = urls.Dequeue();
				}
				string url = next.Key;
				try
				{
					Queue(token, Fetch(url, next.Value, token));
				}
				catch (OperationCanceledException)
				{
				}
				catch (Exception e)
				{
					Debug.Log("HTTPLoader " + url + ": " + e.Message);
					lock (sync)
					{
						errorCount++;
					}
					Queue(token, new LoaderEvent(LoaderEvent.ERROR, url));
				}
			}
		}

		private LoaderEvent Fetch(string url, int size, CancellationToken token)
		{
			using (HttpResponseMessage response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).Result)
			{
				response.EnsureSuccessStatusCode();
				long length = response.Content.Headers.ContentLength ?? 0;
				if (length > 0)
				{
					lock (sync)
					{
						bytesTotal += length - size;
					}
				}
				MemoryStream data = new MemoryStream();
				using (Stream stream = response.Content.ReadAsStream(token))
				{
					byte[] chunk = new byte[8192];
					int n;
					while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
					{
						token.ThrowIfCancellationRequested();
						data.Write(chunk, 0, n);
						lock (sync)
						{
							bytesLoaded += n;
						}
						float progress = length > 0 ? (float)data.Length / length : 0f;
						Queue(token, new LoaderEvent(ProgressEvent.PROGRESS, url, progress, (int)length));
					}
				}
				lock (sync)
				{
					requestLoaded++;
				}
				return new LoaderEvent(LoaderEvent.REQUEST_COMPLETE, url, data.ToArray());
			}
		}

		private void Queue(CancellationToken token, LoaderEvent evt)
		{
			lock (sync)
			{
				if (!token.IsCancellationRequested)
				{
					events.Enqueue(evt);
				}
			}
		}

		private LoaderEvent NextEvent()
		{
			lock (sync)
			{
				return events.Count > 0 ? events.Dequeue() : null;
			}
		}
	}
}
