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
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) {
			files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", "application/octet-stream"));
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

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) {
			HttpContent content = form == null ? null : form.ToContent();
			Task.Run(() => Send(url, content));
		}

		public bool isDone { get { return done; } }
		/// <summary>null after a 2xx answer; else the status ("404 Not Found") or the failure's message.</summary>
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public void Dispose() { }

		static IWebProxy ProxyFor(Uri uri) {
			string proxy = uri.Scheme == "https" ? Env("https_proxy") : Env("http_proxy");
			if (string.IsNullOrEmpty(proxy)) return null;
			string noProxy = Env("no_proxy");
			if (!string.IsNullOrEmpty(noProxy)) {
				foreach (string entry in noProxy.Split(',')) {
					string e = entry.Trim();
					if (e == "*") return null;
					e = e.TrimStart('*').TrimStart('.');
					if ((e.Length > 0 && (uri.Host == e || uri.Host.EndsWith("." + e)))) return null;
				}
			}
			if (!proxy.Contains("://")) proxy = "http://" + proxy;
			return new WebProxy(new Uri(proxy));
		}
		static string Env(string name) { return Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant()); }

		async Task Send(string address, HttpContent content) {
			try {
				Uri uri = new Uri(address);
				IWebProxy proxy = ProxyFor(uri);
				HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy };
				using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) }) {
					HttpRequestMessage req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
					using (HttpResponseMessage resp = await client.SendAsync(req)) {
						data = await resp.Content.ReadAsByteArrayAsync();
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
