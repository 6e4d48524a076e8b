// Stands in for the game's config/ad server (the hosts config.example and 203.0.113.15 that
// Server_Miririo names; the WWW host map points both at this server): an in-process HttpListener on
// 127.0.0.1 that serves the settings XML files, the ad images and the server time from ServerData/www,
// and answers the adv API (access token, ad platform, ad values and callbacks, switch values) and the
// gift-code check from the JSON files in ServerData/api. Its port takes http and https alike: a
// connection that opens with a TLS handshake is served under its own self-signed certificate
// (CertificateHash, which the host trusts). The API, which carries the app's id, secret and token,
// answers over https only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public static class ConfigServer
	{
		private static HttpListener listener;
		private static TcpListener front;
		private static string accessToken;

		private static int runningPort;
		// The listener's own ports, which the public port hands each connection on to.
		private static int plainPort;
		private static int securePort;
		private static readonly X509Certificate2 certificate = CreateCertificate();

		/// <summary>The SHA-1 hash (hex) of the certificate the server answers https with.</summary>
		public static string CertificateHash
		{
			get { return certificate.GetCertHashString(); }
		}

		public static bool Running
		{
			get { return listener != null && listener.IsListening; }
		}

		// www/ (served files) and api/ (API data), copied beside the program.
		private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "ServerData");

		/// <summary>Starts the server (port 0: a free port) and returns its port; when it already runs, returns that port.</summary>
		public static int Start(int port = 0)
		{
			if (Running)
			{
				return runningPort;
			}
			front = new TcpListener(IPAddress.Loopback, port);
			front.Start();
			port = ((IPEndPoint)front.LocalEndpoint).Port;
			plainPort = FreePort();
			securePort = FreePort();
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + plainPort + "/");
			listener.Prefixes.Add("http://127.0.0.1:" + securePort + "/");
			listener.Start();
			runningPort = port;
			accessToken = Guid.NewGuid().ToString("N");
			HttpListener current = listener;
			TcpListener currentFront = front;
			Task.Run(() => Serve(current));
			Task.Run(() => Accept(currentFront));
			return port;
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private static X509Certificate2 CreateCertificate()
		{
			using (RSA key = RSA.Create(2048))
			{
				CertificateRequest request = new CertificateRequest("CN=config server stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				using (X509Certificate2 created = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
				{
					return X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);
				}
			}
		}

		private static async Task Accept(TcpListener f)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await f.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Forward(client));
			}
		}

		// Hands one connection on to the listener: decrypted to its secure port when it opens with a
		// TLS handshake record (0x16), as it is to its plain port otherwise.
		private static async Task Forward(TcpClient client)
		{
			using (client)
			using (TcpClient inner = new TcpClient())
			{
				try
				{
					byte[] first = new byte[1];
					int read = await client.Client.ReceiveAsync(first, SocketFlags.Peek);
					Stream outer = client.GetStream();
					bool secure = read == 1 && first[0] == 0x16;
					if (secure)
					{
						SslStream ssl = new SslStream(outer);
						await ssl.AuthenticateAsServerAsync(certificate);
						outer = ssl;
					}
					await inner.ConnectAsync(IPAddress.Loopback, secure ? securePort : plainPort);
					Stream back = inner.GetStream();
					await Task.WhenAny(outer.CopyToAsync(back), back.CopyToAsync(outer));
				}
				catch (Exception)
				{
				}
			}
		}

		public static void Stop()
		{
			if (listener == null)
			{
				return;
			}
			listener.Close();
			listener = null;
			front.Stop();
			front = null;
		}

		private static async Task Serve(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await l.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		private static void Handle(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				while (path.Contains("//"))
				{
					path = path.Replace("//", "/");
				}
				Dictionary<string, string> form = ReadForm(context.Request);
				if (path.Contains("/index.php/Api/") && context.Request.LocalEndPoint.Port != securePort)
				{
					Json(response, Error("40003", "https required"));
					return;
				}
				switch (path)
				{
					case "/adv/index.php/Api/Adv/getAccesstoken":
						Json(response, GetAccessToken(form));
						break;
					case "/adv/index.php/Api/Adv/getAdvPlatform":
						Json(response, GetAdvPlatform(form));
						break;
					case "/adv/index.php/Api/Adv/getValue":
						Json(response, GetAdValue(form, "value"));
						break;
					case "/adv/index.php/Api/Adv/getCallback":
						Json(response, GetAdValue(form, "callback"));
						break;
					case "/adv/index.php/Api/Set/GetValue":
						Json(response, GetSwitchValue(form));
						break;
					case "/op/index.php/Api/Excode/verify":
						Json(response, VerifyGiftCode(form));
						break;
					case "/time":
						Send(response, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
						break;
					default:
						ServeFile(response, path);
						break;
				}
			}
			catch (Exception e)
			{
				Send(response, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.Message));
			}
		}

		private static JObject Api(string name)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "api", name + ".json")));
		}

		private static JObject Error(string code, string message)
		{
			return new JObject { ["errorcode"] = code, ["errmsg"] = message };
		}

		private static JObject Ok()
		{
			return new JObject { ["errorcode"] = "0", ["errmsg"] = "ok" };
		}

		private static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) ? value : string.Empty;
		}

		private static bool Authorized(Dictionary<string, string> form)
		{
			return Field(form, "accesstoken") == accessToken && Api("adv")["apps"][Field(form, "appid")] != null;
		}

		private static JObject GetAccessToken(Dictionary<string, string> form)
		{
			JToken secret = Api("adv")["apps"][Field(form, "appid")];
			if (secret == null || (string)secret != Field(form, "appsecret"))
			{
				return Error("40001", "invalid appid or appsecret");
			}
			JObject answer = Ok();
			answer["accesstoken"] = accessToken;
			return answer;
		}

		private static JObject GetAdvPlatform(Dictionary<string, string> form)
		{
			if (!Authorized(form))
			{
				return Error("40002", "invalid accesstoken");
			}
			JObject answer = Ok();
			answer["adv_platform"] = (string)Api("adv")["adv_platform"];
			return answer;
		}

		// Ad values and callbacks are kept per "game_event/adv_type"; an unset pair is an error.
		private static JObject GetAdValue(Dictionary<string, string> form, string key)
		{
			if (!Authorized(form))
			{
				return Error("40002", "invalid accesstoken");
			}
			JToken entry = Api("adv")["values"][Field(form, "game_event") + "/" + Field(form, "adv_type")];
			if (entry == null)
			{
				return Error("40004", "no value for this event and ad type");
			}
			JObject answer = Ok();
			answer[key] = (string)entry[key];
			return answer;
		}

		private static JObject GetSwitchValue(Dictionary<string, string> form)
		{
			if (!Authorized(form))
			{
				return Error("40002", "invalid accesstoken");
			}
			JToken value = Api("switches")["switches"][Field(form, "key")];
			if (value == null)
			{
				return Error("40004", "unknown key");
			}
			JObject answer = Ok();
			answer["value"] = (string)value;
			return answer;
		}

		private static JObject VerifyGiftCode(Dictionary<string, string> form)
		{
			if (!Authorized(form))
			{
				return Error("40002", "invalid accesstoken");
			}
			JToken gift = Api("giftcodes")["codes"][Field(form, "code")];
			if (gift == null)
			{
				return Error("40005", "invalid code");
			}
			JObject answer = Ok();
			answer["reward_type"] = (string)gift["reward_type"];
			answer["reward_num"] = (string)gift["reward_num"];
			return answer;
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			if (!request.HasEntityBody)
			{
				return form;
			}
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				form[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
			}
			return form;
		}

		private static void ServeFile(HttpListenerResponse response, string path)
		{
			string file = Path.Combine(DataFolder, "www", path.TrimStart('/'));
			if (!File.Exists(file))
			{
				Send(response, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
				return;
			}
			string type = file.EndsWith(".png") ? "image/png" : file.EndsWith(".xml") ? "text/xml; charset=utf-8" : "application/octet-stream";
			Send(response, 200, type, File.ReadAllBytes(file));
		}

		private static void Json(HttpListenerResponse response, JObject json)
		{
			Send(response, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None)));
		}

		private static void Send(HttpListenerResponse response, int status, string contentType, byte[] body)
		{
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.OutputStream.Close();
		}
	}
}
