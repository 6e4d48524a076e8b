// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm: real HTTP and HTTPS through HttpClient, with host names mapped by Player.HostMap (env UNITY_WWW_HOSTS)
// and the certificates in Player.TrustedCertificates trusted beside the machine's own.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
				errors == SslPolicyErrors.None || (certificate != null && Player.TrustedCertificates.Contains(certificate.GetCertHashString()))
		}) { Timeout = TimeSpan.FromSeconds(15) };
		static readonly List<WWW> s_Pending = new List<WWW>();

		Task m_Task;
		bool m_Done;
		byte[] m_Bytes = Array.Empty<byte>();
		string m_Error;
		Texture2D m_Texture;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			string target;
			try { target = MapUrl(url); }
			catch (UriFormatException) { target = null; }
			// Any URL that is not http or https, such as a file URL that Unity's WWW can read,
			// ends here as a "Malformed URL" error and no request is sent.
			if (target == null)
			{
				m_Error = "Malformed URL";
				m_Task = Task.CompletedTask;
			}
			else
			{
				HttpRequestMessage request = form == null
					? new HttpRequestMessage(HttpMethod.Get, target)
					: new HttpRequestMessage(HttpMethod.Post, target) { Content = new ByteArrayContent(form.data) };
				if (form != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				m_Task = Send(request);
			}
			lock (s_Pending) s_Pending.Add(this);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				while (e.InnerException != null) e = e.InnerException;
				m_Error = e.Message;
			}
		}

		/// <summary>Replaces the host by its Player.HostMap entry (host → host:port).</summary>
		static string MapUrl(string url)
		{
			if (url == null || !(url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))) return null;
			Uri uri = new Uri(url, UriKind.Absolute);
			if (Player.HostMap.TryGetValue(uri.Host, out string to) || Player.HostMap.TryGetValue(uri.Authority, out to))
				return uri.Scheme + "://" + to + uri.PathAndQuery + uri.Fragment;
			return uri.AbsoluteUri;
		}

		/// <summary>Called by Player at the start of each frame: requests made in earlier frames are finished (they are waited for) and become done.</summary>
		internal static void CompletePending()
		{
			WWW[] pending;
			lock (s_Pending)
			{
				pending = s_Pending.ToArray();
				s_Pending.Clear();
			}
			foreach (WWW w in pending)
			{
				// Unity's WWW downloads in the background and is done once the data arrives. This
				// stub instead blocks the frame for up to 20 seconds per pending request and marks
				// requests done only here, so a request is done one frame after it was made at the
				// earliest.
				try { w.m_Task.Wait(TimeSpan.FromSeconds(20)); }
				catch (Exception) { }
				if (!w.m_Task.IsCompleted && w.m_Error == null) w.m_Error = "Request timeout";
				w.m_Done = true;
			}
		}

		internal static void ClearPending()
		{
			lock (s_Pending) s_Pending.Clear();
		}

		public bool isDone => m_Done;

		public override bool keepWaiting => !m_Done;

		/// <summary>Null when the request succeeded; else e.g. "404 Not Found" or what went wrong.</summary>
		public string error => m_Done ? m_Error : null;

		public string text => m_Done ? Encoding.UTF8.GetString(m_Bytes) : "";

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.LoadImage(m_Done ? m_Bytes : null);
				}
				return m_Texture;
			}
		}

		public static string EscapeURL(string s) => HttpUtility.UrlEncode(s, Encoding.UTF8);

		public static string UnEscapeURL(string s) => HttpUtility.UrlDecode(s, Encoding.UTF8);
	}

	public class WWWForm
	{
		readonly StringBuilder m_Data = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Data.Length > 0) m_Data.Append('&');
			m_Data.Append(HttpUtility.UrlEncode(fieldName, Encoding.UTF8)).Append('=').Append(HttpUtility.UrlEncode(value ?? "", Encoding.UTF8));
		}

		public byte[] data => Encoding.UTF8.GetBytes(m_Data.ToString());
	}
}
