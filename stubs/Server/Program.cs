// Stand-in for the PrintStand back end (REST service, CDN, MCM push registration): a console program
// serving them all from http://127.0.0.1:<port>/, one request per connection. A plain TCP listener is
// used because Mono's HttpListener refuses (411) the body-less POSTs the client sends without a
// Content-Length (svc/user, svc/logout, mcm/unregister).
// Usage: mono PrintStand.Server.exe --port 8765 --data /tmp/srv [--catalog path/to/catalog.json]
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PrintStand.Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8765;
			string data = "server-data";
			string catalog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.json");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port":
						port = int.Parse(args[i + 1]);
						break;
					case "--data":
						data = args[i + 1];
						break;
					case "--catalog":
						catalog = args[i + 1];
						break;
					default:
						Console.Error.WriteLine("Usage: PrintStand.Server.exe --port <port> --data <folder> [--catalog <file>]");
						return 2;
				}
			}
			var api = new Api(new Store(catalog, data));
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("PrintStand server listening on http://127.0.0.1:{0}/ (data {1})", port, Path.GetFullPath(data));
			while (true)
			{
				var client = listener.AcceptTcpClient();
				ThreadPool.QueueUserWorkItem(_ => Serve(api, client));
			}
		}

		static void Serve(Api api, TcpClient client)
		{
			try
			{
				var stream = client.GetStream();
				stream.ReadTimeout = 30000;
				var received = new MemoryStream();
				var chunk = new byte[8192];
				int headEnd, n;
				while ((headEnd = HeadEnd(received)) < 0)
				{
					if ((n = stream.Read(chunk, 0, chunk.Length)) <= 0)
						return;
					received.Write(chunk, 0, n);
				}
				var all = received.ToArray();
				var lines = Encoding.UTF8.GetString(all, 0, headEnd).Split(new[] { "\r\n" }, StringSplitOptions.None);
				var request = lines[0].Split(' ');
				var headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
				for (int i = 1; i < lines.Length; i++)
				{
					int colon = lines[i].IndexOf(':');
					if (colon > 0)
						headers.Add(lines[i].Substring(0, colon).Trim(), lines[i].Substring(colon + 1).Trim());
				}
				int length;
				int.TryParse(headers["Content-Length"], out length);
				var body = new MemoryStream();
				body.Write(all, headEnd + 4, all.Length - headEnd - 4);
				while (body.Length < length && (n = stream.Read(chunk, 0, chunk.Length)) > 0)
					body.Write(chunk, 0, n);
				string type;
				var bytes = api.Handle(request[0], request.Length > 1 ? request[1] : "/", headers, Encoding.UTF8.GetString(body.ToArray()).TrimStart('\uFEFF'), out type);
				var status = bytes != null ? "200 OK" : "404 Not Found";
				if (bytes == null)
				{
					type = "text/plain";
					bytes = Encoding.ASCII.GetBytes("Not found");
				}
				var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(bytes, 0, bytes.Length);
				client.Client.Shutdown(SocketShutdown.Send);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
			}
			finally
			{
				client.Close();
			}
		}

		static int HeadEnd(MemoryStream received)
		{
			var b = received.GetBuffer();
			for (int i = 0; i + 3 < received.Length; i++)
			{
				if (b[i] == 13 && b[i + 1] == 10 && b[i + 2] == 13 && b[i + 3] == 10)
					return i;
			}
			return -1;
		}
	}
}
