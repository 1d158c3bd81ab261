// Stand-in plumbing shared by the game's server stand-ins (AdServer, GameCenterServer): an
// HttpListener on a free port of 127.0.0.1, answering requests one by one on a background thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Servers
{
	public abstract class LocalServer : IDisposable
	{
		protected readonly record struct Reply(int Status, string ContentType, byte[] Body);

		readonly HttpListener listener = new HttpListener();
		protected readonly object gate = new object();

		public int Port { get; private set; }
		public string Address => "127.0.0.1:" + Port;

		public void Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://" + Address + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		public void Dispose()
		{
			Stop();
		}

		// path is the URL path, fields the query and the form-urlencoded body together.
		protected abstract Reply Handle(string method, string path, Dictionary<string, string> fields);

		protected static Reply Text(string text, int status = 200)
		{
			return new Reply(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		protected static Reply Json(object value)
		{
			return new Reply(200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(value));
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; } // stopped
				HttpListenerRequest request = context.Request;
				Reply reply;
				try
				{
					Dictionary<string, string> fields = new Dictionary<string, string>();
					Parse(request.Url.Query.TrimStart('?'), fields);
					using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
						Parse(reader.ReadToEnd(), fields);
					reply = Handle(request.HttpMethod, request.Url.AbsolutePath, fields);
				}
				catch (Exception e) { reply = Text(e.Message, 500); }
				try
				{
					context.Response.StatusCode = reply.Status;
					context.Response.ContentType = reply.ContentType;
					context.Response.ContentLength64 = reply.Body.Length;
					context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
					context.Response.Close();
				}
				catch (Exception) { } // the client went away
			}
		}

		static void Parse(string encoded, Dictionary<string, string> fields)
		{
			foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}
	}
}
