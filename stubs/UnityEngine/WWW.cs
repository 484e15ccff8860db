// Part of the plain stand-in for the Unity engine: WWW and WWWForm over HttpClient (http/https) and file reads (file://).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, AutomaticDecompression = System.Net.DecompressionMethods.All });
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var h = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
			Interlocked.Increment(ref s_InFlight);
			// A file is read at once (no await is reached), so its frames do not hang on the thread pool's timing.
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("/")) Fetch(url, postData, h).Wait();
			else Task.Run(() => Fetch(url, postData, h));
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Done; } }
		public override bool keepWaiting { get { return !m_Done; } }
		/// <summary>
		/// Progress jumps from 0 straight to 1 when the request finishes, unlike Unity, whose WWW
		/// reports fractional progress while the transfer runs; uploadProgress behaves the same
		/// way.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_Done ? m_Bytes.Length : 0; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text
		{
			get
			{
				var b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(); } }
		/// <summary>
		/// The texture is decoded once and then cached in m_Texture, unlike Unity, where each read
		/// of texture allocates a new Texture2D.
		/// </summary>
		public Texture2D texture { get { if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); } return m_Texture; } }
		/// <summary>
		/// Returns the same readable, cached texture as texture, unlike Unity, which gives a
		/// texture that cannot be read back from script.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public AssetBundle assetBundle { get { return m_Bundle ?? (m_Bundle = AssetBundle.LoadFromMemory(bytes)); } }
		/// <summary>
		/// The clip carries only the url as its name and none of the downloaded audio, unlike
		/// Unity, which builds the clip from the downloaded bytes; GetAudioClip ignores threeD and
		/// stream.
		/// </summary>
		public AudioClip audioClip { get { return new AudioClip { name = url }; } }
		public AudioClip GetAudioClip(bool threeD = false, bool stream = false) { return audioClip; }
		public void Dispose() { m_Cancel.Cancel(); }

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("/"))
				{
					string path = url.StartsWith("/") ? url : url.Substring(5);
					if (path.StartsWith("//")) path = path.Substring(2);
					int query = path.IndexOf('?');
					if (query >= 0) path = path.Substring(0, query);	// a file has no query: "?patch=..." is ignored
					path = Uri.UnescapeDataString(path);
					if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
					else m_Error = "Couldn't open file " + path;
					return;
				}
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { m_Error = "<url> malformed"; return; }
				if (uri.Scheme != "http" && uri.Scheme != "https") { m_Error = "<url> unsupported protocol: " + uri.Scheme; return; }
				using (var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
				{
					if (postData != null) req.Content = new ByteArrayContent(postData);
					foreach (var kv in headers)
					{
						if (req.Headers.TryAddWithoutValidation(kv.Key, kv.Value)) continue;
						if (req.Content != null) { req.Content.Headers.Remove(kv.Key); req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value); }
					}
					if (req.Content != null && req.Content.Headers.ContentType == null) req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					using (var res = await s_Client.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
					{
						m_Bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						var rh = new Dictionary<string, string>();
						int code = (int)res.StatusCode;
						rh["STATUS"] = "HTTP/" + res.Version.ToString(2) + " " + code + " " + res.ReasonPhrase;
						foreach (var kv in res.Headers) rh[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
						foreach (var kv in res.Content.Headers) rh[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
						m_ResponseHeaders = rh;
						if (code < 200 || code >= 300) m_Error = code + " " + res.ReasonPhrase;
					}
				}
			}
			catch (OperationCanceledException) { m_Error = "Request aborted"; }
			catch (HttpRequestException e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			catch (Exception e) { m_Error = e.Message; }
			finally
			{
				m_Done = true;
				Interlocked.Decrement(ref s_InFlight);
				lock (s_Lock) Monitor.PulseAll(s_Lock);
			}
		}

		// While requests are in flight a frame lasts up to its real length, so waits measured in game time cover the network's real time.
		static int s_InFlight;
		static readonly object s_Lock = new object();
		internal static void PaceFrame(float seconds)
		{
			if (Volatile.Read(ref s_InFlight) == 0) return;
			lock (s_Lock) if (Volatile.Read(ref s_InFlight) > 0) Monitor.Wait(s_Lock, TimeSpan.FromSeconds(seconds));
		}

		const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (var b in e.GetBytes(s))
			{
				if (b == ' ') sb.Append('+');
				else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			var bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && IsHex(s[i + 1]) && IsHex(s[i + 2])) { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}
		static bool IsHex(char c) { return Uri.IsHexDigit(c); }
		/// <summary>
		/// The version and crc arguments are ignored and nothing is cached, so every call downloads
		/// again, unlike Unity, which keeps the bundle in its cache keyed by version and checks the
		/// CRC.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
	}

	public class WWWForm
	{
		readonly List<string> m_Names = new List<string>(), m_Files = new List<string>(), m_Types = new List<string>();
		readonly List<byte[]> m_Values = new List<byte[]>();
		readonly byte[] m_Boundary;
		bool m_Multipart;
		public WWWForm()
		{
			var r = new System.Random();
			m_Boundary = new byte[40];
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			for (int i = 0; i < m_Boundary.Length; i++) m_Boundary[i] = (byte)chars[r.Next(chars.Length)];
		}
		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e)
		{
			m_Names.Add(fieldName); m_Files.Add(null); m_Types.Add("text/plain; charset=\"" + e.WebName + "\""); m_Values.Add(e.GetBytes(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Names.Add(fieldName); m_Files.Add(fileName ?? fieldName + ".dat"); m_Types.Add(mimeType ?? "application/octet-stream"); m_Values.Add(contents ?? new byte[0]);
		}
		public Dictionary<string, string> headers
		{
			get
			{
				var h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + Encoding.ASCII.GetString(m_Boundary) + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}
		public byte[] data
		{
			get
			{
				var o = new MemoryStream();
				Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); o.Write(b, 0, b.Length); };
				if (!m_Multipart)
				{
					for (int i = 0; i < m_Names.Count; i++)
					{
						if (i > 0) w("&");
						w(WWW.EscapeURL(m_Names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i])));
					}
					return o.ToArray();
				}
				string boundary = Encoding.ASCII.GetString(m_Boundary);
				for (int i = 0; i < m_Names.Count; i++)
				{
					w("--" + boundary + "\r\nContent-Type: " + m_Types[i] + "\r\nContent-disposition: form-data; name=\"" + m_Names[i] + "\"");
					if (m_Files[i] != null) w("; filename=\"" + m_Files[i] + "\"");
					w("\r\n\r\n");
					o.Write(m_Values[i], 0, m_Values[i].Length);
					w("\r\n");
				}
				w("--" + boundary + "--\r\n");
				return o.ToArray();
			}
		}
	}
}
