/*
 * Picks a free loopback port, accepts requests on a background thread and answers each one on a
 * thread-pool task. It counts hits per path and signals when /slow starts, so a test can act
 * mid-transfer. Disposing closes the listener, which ends the accept loop.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Tests
{
	/// <summary>
	/// A small HTTP server on 127.0.0.1 for download tests: /file/{name} answers "content of
	/// {name}", /slow trickles bytes until the client goes away, anything else is 404.
	/// </summary>
	public sealed class LocalHttpServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();

		/// <summary>
		/// Ends with a slash, so callers append paths that have no leading slash.
		/// </summary>
		public string BaseUrl { get; private set; }

		/// <summary>
		/// Request count per absolute path, updated from concurrent answer tasks.
		/// </summary>
		public ConcurrentDictionary<string, int> Hits { get; private set; }

		public ManualResetEventSlim SlowStarted { get; private set; }

		public LocalHttpServer()
		{
			Hits = new ConcurrentDictionary<string, int>();
			SlowStarted = new ManualResetEventSlim();
			// Binding to port 0 lets the OS pick a free port, which is read back and released
			// before HttpListener takes it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		public static string ContentOf(string name)
		{
			return "content of " + name;
		}

		void Listen()
		{
			// GetContext throws once the listener is closed, and that return ends the background
			// thread.
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				// Each request is answered on its own task, so an endless /slow response does not
				// block other requests.
				Task.Run(() => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			var path = context.Request.Url.AbsolutePath;
			// Counted before answering, so 404s and interrupted /slow requests are counted too.
			Hits.AddOrUpdate(path, 1, (k, n) => n + 1);
			var response = context.Response;
			try
			{
				if (path.StartsWith("/file/"))
				{
					// Substring(6) strips "/file/", so /file/cover.jpg answers "content of
					// cover.jpg".
					var body = Encoding.UTF8.GetBytes(ContentOf(path.Substring(6)));
					response.ContentLength64 = body.Length;
					response.OutputStream.Write(body, 0, body.Length);
				}
				else if (path == "/slow")
				{
					// Announces 10 MiB but sends 1 KiB every 50 ms, about 20 KiB a second, so the
					// whole body would take over eight minutes; a test's cancel comes long before
					// the end.
					response.ContentLength64 = 10 * 1024 * 1024;
					SlowStarted.Set();
					var chunk = new byte[1024];
					for (var i = 0; i < 10 * 1024; i++)
					{
						response.OutputStream.Write(chunk, 0, chunk.Length);
						response.OutputStream.Flush();
						Thread.Sleep(50);
					}
				}
				else
				{
					response.StatusCode = 404;
				}
				// Close sits inside the try, so when a write fails because the client left, the
				// exception skips it and is dropped.
				response.Close();
			}
			catch (Exception)
			{
				// The client went away (a cancelled download).
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
