/*
 * Stand-in for Unity's WWW and WWWForm: not Unity. The request really goes out, with
 * System.Net.Http on a worker task; the http_proxy (and no_proxy) environment variables are read at
 * each request, so a run can point plain http requests at a local server. isDone turns true when the
 * answer (or the failure) is in; a coroutine that yields the WWW waits for it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
		public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
			files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
		/// <summary>multipart/form-data when files were added, else url-encoded.</summary>
		internal HttpContent ToContent() {
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) {
				StringContent s = new StringContent(f.Value, Encoding.UTF8);
				s.Headers.ContentType = null;
				s.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + f.Key + "\"" };
				m.Add(s);
			}
			foreach (Tuple<string, byte[], string, string> f in files) {
				ByteArrayContent b = new ByteArrayContent(f.Item2);
				b.Headers.ContentType = MediaTypeHeaderValue.Parse(f.Item4);
				b.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + f.Item1 + "\"", FileName = "\"" + f.Item3 + "\"" };
				m.Add(b);
			}
			return m;
		}
	}

	public class WWW : IDisposable {
		volatile bool done;
		string err;
		byte[] data = new byte[0];
		Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, (HttpContent)null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.ToContent(), null) { }
		public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData ?? new byte[0]), null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData ?? new byte[0]), headers) { }
		WWW(string url, HttpContent content, Dictionary<string, string> requestHeaders) {
			this.url = url;
			Task.Run(() => Send(url, content, requestHeaders));
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		/// <summary>null after a 2xx answer; else the status ("404 Not Found") or the failure's message.</summary>
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public float progress { get { return done ? 1f : 0f; } }
		public float uploadProgress { get { return done ? 1f : 0f; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

		static IWebProxy ProxyFor(Uri uri) {
			string proxy = uri.Scheme == "https" ? Env("https_proxy") : Env("http_proxy");
			if (string.IsNullOrEmpty(proxy)) return null;
			string noProxy = Env("no_proxy");
			if (!string.IsNullOrEmpty(noProxy)) {
				foreach (string entry in noProxy.Split(',')) {
					string e = entry.Trim().TrimStart('*').TrimStart('.');
					if (e == "*" || (e.Length > 0 && (uri.Host == e || uri.Host.EndsWith("." + e)))) return null;
				}
			}
			if (!proxy.Contains("://")) proxy = "http://" + proxy;
			return new WebProxy(new Uri(proxy));
		}
		static string Env(string name) { return Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant()); }

		async Task Send(string address, HttpContent content, Dictionary<string, string> requestHeaders) {
			try {
				Uri uri = new Uri(address);
				IWebProxy proxy = ProxyFor(uri);
				HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy };
				using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) }) {
					HttpRequestMessage req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
					if (requestHeaders != null)
						foreach (KeyValuePair<string, string> h in requestHeaders)
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && content != null) content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (HttpResponseMessage resp = await client.SendAsync(req)) {
						data = await resp.Content.ReadAsByteArrayAsync();
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				err = e.Message;
			} finally {
				done = true;
			}
		}
	}
}
