/*
 * Stand-in for the game's statistics web server (not that server): a small HTTP/1.1 server on the
 * loopback address that accepts DataGathering's upload, a multipart/form-data POST to
 * /uploadHeatmap.php with the fields deviceID and uploadFile. Each file is stored as
 * <folder>/<deviceID>/<yyyyMMdd-HHmmss-fff>-<file name> and answered 200. The request line may carry
 * an absolute URI, as a proxy receives it, so a game run with http_proxy=http://127.0.0.1:<port>
 * reaches it without changing the game's URL. Bad requests get 400, 404, 405, 411 or 413.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace StatsServer {
	public class Server {
		const string uploadPath = "/uploadHeatmap.php";
		const int maxHeader = 64 * 1024, maxBody = 16 * 1024 * 1024;

		readonly TextWriter log;
		readonly object fileLock = new object();
		TcpListener listener;
		CancellationTokenSource cancel;
		Task acceptLoop;

		/// <summary>The port listened on (the one chosen when Start was given 0).</summary>
		public int Port { get; private set; }

		/// <summary>The full path of the folder uploads are stored in.</summary>
		public string Folder { get; private set; }

		/// <param name="log">Where each request is reported, one line each; null for silence.</param>
		public Server(TextWriter log = null) {
			this.log = log;
		}

		/// <summary>Listens on 127.0.0.1:port (0 picks a free port) and stores uploads under folder.</summary>
		public void Start(int port, string folder) {
			Folder = Path.GetFullPath(folder);
			Directory.CreateDirectory(Folder);
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			cancel = new CancellationTokenSource();
			acceptLoop = Task.Run(() => AcceptLoop(cancel.Token));
		}

		public void Stop() {
			if (listener == null) {
				return;
			}
			cancel.Cancel();
			listener.Stop();
			try {
				acceptLoop.Wait(2000);
			} catch (AggregateException) {
			}
			listener = null;
		}

		async Task AcceptLoop(CancellationToken token) {
			while (!token.IsCancellationRequested) {
				TcpClient client;
				try {
					client = await listener.AcceptTcpClientAsync(token);
				} catch (Exception) {
					return;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		void Serve(TcpClient client) {
			using (client) {
				try {
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 10000;
					Respond(stream, Handle(stream));
					// Lingering close: read what the client still sends (a body not read after an
					// error) so that closing does not reset the connection before it reads the answer.
					client.Client.Shutdown(SocketShutdown.Send);
					stream.ReadTimeout = 1000;
					byte[] drain = new byte[8192];
					for (int total = 0; total < maxBody; total += drain.Length) {
						if (stream.Read(drain, 0, drain.Length) <= 0) {
							break;
						}
					}
				} catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) {
				}
			}
		}

		/// <summary>Reads one request and gives the status and text to answer.</summary>
		(int status, string text) Handle(NetworkStream stream) {
			byte[] head = ReadHead(stream);
			if (head == null) {
				return (400, "Bad request: no header end");
			}
			string[] lines = Encoding.ASCII.GetString(head).Split("\r\n");
			string[] requestLine = lines[0].Split(' ');
			if (requestLine.Length != 3 || !requestLine[2].StartsWith("HTTP/1.")) {
				return (400, "Bad request line");
			}
			Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 1; i < lines.Length; i++) {
				int colon = lines[i].IndexOf(':');
				if (colon > 0) {
					headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
				}
			}
			string method = requestLine[0], target = requestLine[1];
			Uri absolute;
			string path = Uri.TryCreate(target, UriKind.Absolute, out absolute) && absolute.Scheme == "http" ? absolute.AbsolutePath : target.Split('?')[0];
			Log(method + " " + target);
			if (path != uploadPath) {
				return (404, "Not found: " + path);
			}
			if (method != "POST") {
				return (405, "Method not allowed: " + method);
			}
			string contentType;
			headers.TryGetValue("Content-Type", out contentType);
			Match boundary = Regex.Match(contentType ?? "", "^multipart/form-data;.*boundary=(\"?)([^\";]+)\\1", RegexOptions.IgnoreCase);
			if (!boundary.Success) {
				return (400, "Bad request: not multipart/form-data");
			}
			string lengthText;
			long length;
			if (!headers.TryGetValue("Content-Length", out lengthText) || !long.TryParse(lengthText, out length) || length < 0) {
				return (411, "Content-Length required");
			}
			if (length > maxBody) {
				return (413, "Upload too large");
			}
			string expect;
			if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase)) {
				byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
				stream.Write(go, 0, go.Length);
			}
			byte[] body = new byte[length];
			stream.ReadExactly(body, 0, body.Length);

			string deviceId = null, fileName = null;
			byte[] file = null;
			foreach (Part part in ParseMultipart(body, boundary.Groups[2].Value)) {
				if (part.Name == "deviceID") {
					deviceId = Encoding.UTF8.GetString(part.Data);
				} else if (part.Name == "uploadFile") {
					fileName = part.FileName;
					file = part.Data;
				}
			}
			if (string.IsNullOrEmpty(deviceId) || file == null) {
				return (400, "Bad request: the fields deviceID and uploadFile are required");
			}
			string stored = Store(deviceId, string.IsNullOrEmpty(fileName) ? "upload" : fileName, file);
			Log("stored " + stored + " (" + file.Length + " bytes)");
			return (200, "Upload stored: " + Path.GetRelativePath(Folder, stored));
		}

		string Store(string deviceId, string fileName, byte[] data) {
			string dir = Path.Combine(Folder, Safe(deviceId));
			string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
			lock (fileLock) {
				Directory.CreateDirectory(dir);
				string name = Path.Combine(dir, stamp + "-" + Safe(Path.GetFileName(fileName)));
				for (int n = 2; File.Exists(name); n++) {
					name = Path.Combine(dir, stamp + "-" + n + "-" + Safe(Path.GetFileName(fileName)));
				}
				File.WriteAllBytes(name, data);
				return name;
			}
		}

		/// <summary>A name safe as one path segment: letters, digits, '.', '_' and '-', not starting with '.'.</summary>
		static string Safe(string name) {
			string safe = Regex.Replace(name, "[^A-Za-z0-9._-]", "_").TrimStart('.');
			return safe.Length == 0 ? "_" : safe;
		}

		/// <summary>Reads up to and including the blank line that ends the header; null if there is none.</summary>
		static byte[] ReadHead(Stream stream) {
			MemoryStream head = new MemoryStream();
			int matched = 0, b;
			while (head.Length < maxHeader && (b = stream.ReadByte()) >= 0) {
				head.WriteByte((byte)b);
				matched = b == (matched % 2 == 0 ? '\r' : '\n') ? matched + 1 : (b == '\r' ? 1 : 0);
				if (matched == 4) {
					return head.ToArray();
				}
			}
			return null;
		}

		class Part {
			public string Name, FileName;
			public byte[] Data;
		}

		/// <summary>The parts of a multipart body; stops at the closing delimiter or at a malformed part.</summary>
		static List<Part> ParseMultipart(byte[] body, string boundary) {
			List<Part> parts = new List<Part>();
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			byte[] next = Encoding.ASCII.GetBytes("\r\n--" + boundary);
			int pos = IndexOf(body, delimiter, 0);
			while (pos >= 0) {
				pos += delimiter.Length;
				if (pos + 2 > body.Length || (body[pos] == '-' && body[pos + 1] == '-')) {
					break;
				}
				int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), pos);
				int end = headEnd < 0 ? -1 : IndexOf(body, next, headEnd + 4);
				if (end < 0) {
					break;
				}
				string partHead = Encoding.UTF8.GetString(body, pos, headEnd - pos);
				Match disposition = Regex.Match(partHead, "Content-Disposition:\\s*form-data(.*)", RegexOptions.IgnoreCase);
				Part part = new Part();
				part.Name = Parameter(disposition.Groups[1].Value, "name");
				part.FileName = Parameter(disposition.Groups[1].Value, "filename");
				part.Data = new byte[end - headEnd - 4];
				Array.Copy(body, headEnd + 4, part.Data, 0, part.Data.Length);
				parts.Add(part);
				pos = end + 2;
			}
			return parts;
		}

		static string Parameter(string parameters, string name) {
			Match m = Regex.Match(parameters, ";\\s*" + name + "=(\"([^\"]*)\"|([^;\\s]*))", RegexOptions.IgnoreCase);
			return !m.Success ? null : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
		}

		static int IndexOf(byte[] data, byte[] pattern, int start) {
			int found = data.AsSpan(start).IndexOf(pattern);
			return found < 0 ? -1 : start + found;
		}

		static void Respond(Stream stream, (int status, string text) answer) {
			byte[] body = Encoding.UTF8.GetBytes(answer.text + "\n");
			string head = "HTTP/1.1 " + answer.status + " " + Reason(answer.status) + "\r\n"
				+ (answer.status == 405 ? "Allow: POST\r\n" : "")
				+ "Content-Type: text/plain; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
			byte[] headBytes = Encoding.ASCII.GetBytes(head);
			stream.Write(headBytes, 0, headBytes.Length);
			stream.Write(body, 0, body.Length);
		}

		static string Reason(int status) {
			switch (status) {
			case 200: return "OK";
			case 404: return "Not Found";
			case 405: return "Method Not Allowed";
			case 411: return "Length Required";
			case 413: return "Payload Too Large";
			default: return "Bad Request";
			}
		}

		void Log(string line) {
			if (log != null) {
				lock (log) {
					log.WriteLine("StatsServer: " + line);
				}
			}
		}
	}
}
