// Stand-in for UnityEngine.WWW (real HTTP with System.Net.Http on a background task; file:// reads the file).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A download (GET) or post (POST with a body and headers), done on a background task; a coroutine that yields it waits until isDone.</summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
		const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly object sync = new object();
		volatile bool done;
		byte[] result = new byte[0];
		string failure;

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, Pairs(headers))
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, (IEnumerable<KeyValuePair<string, string>>)headers)
		{
		}

		WWW(string url, byte[] postData, IEnumerable<KeyValuePair<string, string>> headers)
		{
			List<KeyValuePair<string, string>> h = headers != null ? new List<KeyValuePair<string, string>>(headers) : new List<KeyValuePair<string, string>>();
			Interlocked.Increment(ref pending);
			Task.Run(() => Run(url, postData, h));
		}

		/// <summary>How many downloads are under way (the player lets real time pass while any is).</summary>
		internal static int pending;

		/// <summary>True once the answer (or the failure) is in.</summary>
		public bool isDone
		{
			get { return done; }
		}

		/// <summary>Null when all went well; else what went wrong (for an HTTP error: "404 Not Found").</summary>
		public string error
		{
			get { lock (sync) { return failure; } }
		}

		/// <summary>The body received (empty until done).</summary>
		public byte[] bytes
		{
			get { lock (sync) { return done ? result : new byte[0]; } }
		}

		/// <summary>Cancels the transfer if it still runs.</summary>
		public void Dispose()
		{
			if (!done)
			{
				cancel.Cancel();
			}
		}

		async Task Run(string address, byte[] postData, List<KeyValuePair<string, string>> headers)
		{
			try
			{
				Uri uri = new Uri(address);
				if (uri.IsFile)
				{
					Finish(File.ReadAllBytes(uri.LocalPath), null);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
					{
						request.Headers.Remove(h.Key);
						request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token).ConfigureAwait(false))
				{
					MemoryStream body = new MemoryStream();
					using (Stream s = await response.Content.ReadAsStreamAsync(cancel.Token).ConfigureAwait(false))
					{
						byte[] buffer = new byte[81920];
						int n;
						while ((n = await s.ReadAsync(buffer, 0, buffer.Length, cancel.Token).ConfigureAwait(false)) > 0)
						{
							body.Write(buffer, 0, n);
						}
					}
					string err = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					Finish(body.ToArray(), err);
				}
			}
			catch (OperationCanceledException)
			{
				Finish(new byte[0], "Aborted");
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null)
				{
					inner = inner.InnerException;
				}
				Finish(new byte[0], inner.Message);
			}
		}

		void Finish(byte[] body, string err)
		{
			lock (sync)
			{
				result = body;
				failure = err;
			}
			if (!done)
			{
				Interlocked.Decrement(ref pending);
			}
			done = true;
		}

		static IEnumerable<KeyValuePair<string, string>> Pairs(Hashtable table)
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			if (table != null)
			{
				foreach (DictionaryEntry e in table)
				{
					list.Add(new KeyValuePair<string, string>(e.Key.ToString(), e.Value != null ? e.Value.ToString() : ""));
				}
			}
			return list;
		}

		/// <summary>Escapes a string for a URL as Unity does: UTF-8, space as '+', reserved and non-ASCII bytes as %XX.</summary>
		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				if (b == (byte)' ')
				{
					sb.Append('+');
				}
				else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0)
				{
					sb.Append('%').Append(b.ToString("X2"));
				}
				else
				{
					sb.Append((char)b);
				}
			}
			return sb.ToString();
		}

		/// <summary>Undoes EscapeURL: '+' is a space, %XX a byte, the bytes read as UTF-8.</summary>
		public static string UnEscapeURL(string s)
		{
			return UnEscapeURL(s, Encoding.UTF8);
		}

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			List<byte> bytes = new List<byte>();
			byte[] raw = e.GetBytes(s);
			for (int i = 0; i < raw.Length; i++)
			{
				if (raw[i] == (byte)'+')
				{
					bytes.Add((byte)' ');
				}
				else if (raw[i] == (byte)'%' && i + 2 < raw.Length && IsHex(raw[i + 1]) && IsHex(raw[i + 2]))
				{
					bytes.Add(Convert.ToByte(((char)raw[i + 1]).ToString() + (char)raw[i + 2], 16));
					i += 2;
				}
				else
				{
					bytes.Add(raw[i]);
				}
			}
			return e.GetString(bytes.ToArray());
		}

		static bool IsHex(byte b)
		{
			return (b >= '0' && b <= '9') || (b >= 'a' && b <= 'f') || (b >= 'A' && b <= 'F');
		}
	}
}
