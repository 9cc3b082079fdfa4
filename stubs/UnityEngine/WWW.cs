// Stand-in for UnityEngine.WWW: loads file:// and http:// addresses for real, on a worker thread
// (HttpClient), and reports through isDone (which waits for the request), error, text and bytes.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly Task<byte[]> m_Task;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			m_Task = Task.Run(() => Fetch(url, postData, headers));
		}

		public string url { get; private set; }

		static async Task<byte[]> Fetch(string url, byte[] postData, Hashtable headers)
		{
			Uri uri = new Uri(url);
			if (uri.IsFile)
				return File.ReadAllBytes(uri.LocalPath);
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null)
			{
				foreach (DictionaryEntry h in headers)
				{
					if (!request.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString()) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
				}
			}
			using (HttpResponseMessage response = await client.SendAsync(request))
			{
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		/// <summary>
		/// A request is seen finished the first time it is asked about, as the engine would see it
		/// after enough frames, so a run's result does not depend on the machine's speed.
		/// </summary>
		public bool isDone
		{
			get
			{
				((IAsyncResult)m_Task).AsyncWaitHandle.WaitOne();
				return true;
			}
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		/// <summary>Null on success, else what went wrong.</summary>
		public string error
		{
			get
			{
				if (!m_Task.IsFaulted)
					return null;
				Exception e = m_Task.Exception.GetBaseException();
				return e.Message;
			}
		}

		public byte[] bytes
		{
			get { return isDone && !m_Task.IsFaulted ? m_Task.Result : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public AssetBundle assetBundle
		{
			get { return isDone && !m_Task.IsFaulted ? AssetBundle.CreateFromMemoryImmediate(m_Task.Result) : null; }
		}

		public void Dispose()
		{
		}
	}
}
