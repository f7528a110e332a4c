// The game server's stand-in: the HTTP listener on 127.0.0.1, the routes and the secret_key check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Talrora.Net;

namespace GameServer
{
	/// <summary>
	/// The running stand-in. <c>Server.Start(port, dataDir)</c> (port 0: a free one) listens on 127.0.0.1 and serves
	/// GET /version.json, the asset bundles, blank web pages and POST /game/api/&lt;ApiName&gt;.php.
	/// </summary>
	public sealed class Server : IDisposable
	{
		/// <summary>The commands signed with session id 0 (ReqApiBase.ToPostDataWithHash).</summary>
		private static readonly HashSet<string> SignedWithoutSession = new HashSet<string>
		{
			"login_player_gid_uuid", "login_player_udid", "get_maintenance_gid_uuid",
		};

		/// <summary>AssetBundles.TryServe (stubs/GameServer/AssetBundles.cs, written by the asset bundles' helper) once it exists.</summary>
		private static readonly Func<HttpListenerContext, string, bool> ServeAssetBundle =
			typeof(Server).Assembly.GetType("GameServer.AssetBundles")?.GetMethod("TryServe")?.CreateDelegate<Func<HttpListenerContext, string, bool>>()
			?? ((ctx, dir) => false);

		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, Func<Call, Reply>> handlers;

		public string BaseUrl { get; private set; }
		public string DataDir { get; private set; }
		public GameState State { get; private set; }
		public Master Master { get; private set; }

		/// <summary>Maintenance switch; starts from TALRORA_MAINTENANCE=1.</summary>
		public bool Maintenance { get; set; }

		private Server(int port, string dataDir)
		{
			DataDir = Path.GetFullPath(dataDir);
			BaseUrl = "http://127.0.0.1:" + port;
			State = GameState.Load(Path.Combine(DataDir, "server", "seed.json"));
			Master = new Master(Path.Combine(DataDir, "master"));
			Maintenance = Environment.GetEnvironmentVariable("TALRORA_MAINTENANCE") == "1";
			handlers = Handlers.All();
			listener.Prefixes.Add(BaseUrl + "/");
		}

		public static Server Start(int port, string dataDir)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var server = new Server(port, dataDir);
			server.listener.Start();
			Task.Run(server.Loop);
			return server;
		}

		/// <summary>Reads a player's state under the state's lock (null: unknown player).</summary>
		public T Read<T>(uint playerId, Func<PlayerState, T> read)
		{
			lock (State.Lock)
			{
				return read(State.Find(playerId));
			}
		}

		/// <summary>Down: the listener stops and connections are refused; back up, it listens again on the same address with the same state.</summary>
		public bool Down
		{
			get { return !listener.IsListening; }
			set
			{
				if (value == Down)
				{
					return;
				}
				if (value)
				{
					listener.Stop();
				}
				else
				{
					listener.Start();
					Task.Run(Loop);
				}
			}
		}

		/// <summary>The access log: every API call that reached a handler, oldest first, as "apiName postdata" (without secret_key).</summary>
		public string[] Calls
		{
			get
			{
				lock (State.Lock)
				{
					return calls.ToArray();
				}
			}
		}

		private readonly List<string> calls = new List<string>();

		/// <summary>The ApiNames answered.</summary>
		public IEnumerable<string> ApiNames
		{
			get { return handlers.Keys; }
		}

		public void Dispose()
		{
			if (listener.IsListening)
			{
				listener.Stop();
			}
			listener.Close();
		}

		private async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(ctx));
			}
		}

		private void Serve(HttpListenerContext ctx)
		{
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				if (ctx.Request.HttpMethod == "POST" && path.StartsWith("/game/api/") && path.EndsWith(".php"))
				{
					string apiName = path.Substring("/game/api/".Length, path.Length - "/game/api/".Length - ".php".Length);
					string body;
					using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					{
						body = reader.ReadToEnd();
					}
					Send(ctx, 200, "application/x-msgpack", Api(apiName, body));
				}
				else if (ctx.Request.HttpMethod == "GET" && path == "/version.json")
				{
					Send(ctx, 200, "application/json", VersionFile());
				}
				else if (ctx.Request.HttpMethod == "GET")
				{
					if (!ServeAssetBundle(ctx, DataDir))
					{
						Send(ctx, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"></head><body></body></html>"));
					}
				}
				else
				{
					Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
				try
				{
					Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
				}
				catch (Exception)
				{
				}
			}
		}

		private static void Send(HttpListenerContext ctx, int status, string contentType, byte[] body)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}

		/// <summary>data/version.json with the API server (and an empty asset server) set to this server.</summary>
		private byte[] VersionFile()
		{
			string path = Path.Combine(DataDir, "version.json");
			var json = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject : null;
			json ??= new JsonObject();
			json["api_server"] = BaseUrl;
			if (string.IsNullOrEmpty((string)json["asset_server"]))
			{
				json["asset_server"] = BaseUrl;
			}
			return Encoding.UTF8.GetBytes(json.ToJsonString());
		}

		/// <summary>One API call: signature, player, handler, answer.</summary>
		public byte[] Api(string apiName, string body)
		{
			var form = ParseForm(body, out string signed, out string secretKey);
			lock (State.Lock)
			{
				form.TryGetValue("player_id", out var idText);
				uint.TryParse(idText, out uint playerId);
				var player = State.Find(playerId);
				string session = player != null ? player.session_id : "0";

				if (!handlers.TryGetValue(apiName, out var handler))
				{
					return WireFormat.Answer(Results.BadParameter, "0", playerId, null);
				}
				if (!SignatureMatches(apiName, signed, secretKey, session))
				{
					// A refused signature gets no session id ("0": the client keeps its own).
					return WireFormat.Answer(Results.WrongSecretKey, "0", playerId, null);
				}
				var call = new Call { ApiName = apiName, Form = form, Player = player, State = State, Master = Master, Server = this };
				calls.Add(apiName + " " + signed);
				Reply reply = handler(call);
				var answered = reply.Player ?? player;
				return WireFormat.Answer(reply.Result, answered != null ? answered.session_id : "0", answered != null ? answered.player_id : playerId, reply.Blocks);
			}
		}

		/// <summary>secret_key = md5hex(lower(postdata) + "&amp;session_id=" + sid + "YOUR_SECRET_KEY") (TEAM.md contract 4).</summary>
		private static bool SignatureMatches(string apiName, string signed, string secretKey, string session)
		{
			if (secretKey == null)
			{
				return false;
			}
			// sid 0: the login/maintenance commands, and any command the client sends before it holds an answer.
			if (secretKey == SecretKey(signed, "0"))
			{
				return true;
			}
			return !SignedWithoutSession.Contains(apiName) && secretKey == SecretKey(signed, session);
		}

		public static string SecretKey(string postData, string sessionId)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(postData.ToLower() + "&session_id=" + sessionId + "YOUR_SECRET_KEY"));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		/// <summary>The form's fields (url-decoded), the part that was signed and the secret_key.</summary>
		private static Dictionary<string, string> ParseForm(string body, out string signed, out string secretKey)
		{
			secretKey = null;
			signed = body;
			int at = body.LastIndexOf("&secret_key=", StringComparison.Ordinal);
			if (at >= 0)
			{
				signed = body.Substring(0, at);
				secretKey = body.Substring(at + "&secret_key=".Length);
			}
			var form = new Dictionary<string, string>();
			foreach (var pair in signed.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? "" : pair.Substring(eq + 1);
				form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
			}
			return form;
		}
	}
}
