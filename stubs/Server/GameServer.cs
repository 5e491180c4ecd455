// Stand-in for the game's web servers (bonus, time, version, maintenance and download hosts):
// one small HTTP server on 127.0.0.1 that every host named by the game is sent to. Requests are
// answered from Routes by path; a path with no route answers 404. Requests are handled one at a
// time on the server's own thread, and each request line is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Stubs
{
	public static class GameServer
	{
		/// <summary>A request as a route sees it.</summary>
		public class Request
		{
			public string Method;
			/// <summary>Host header the client sent (the game's host name when the caller keeps it).</summary>
			public string Host;
			/// <summary>Path without the query, e.g. "/api/index.php".</summary>
			public string Path;
			/// <summary>Query without the leading '?', as sent (not decoded); "" when none.</summary>
			public string Query;
			/// <summary>Body decoded as UTF-8; "" when none.</summary>
			public string Body;
		}

		/// <summary>An answer: status code, content type and body.</summary>
		public class Response
		{
			public int Status;
			public string ContentType;
			public byte[] Body;

			public Response(int status, string contentType, byte[] body)
			{
				Status = status;
				ContentType = contentType;
				Body = body;
			}

			public static Response Text(string text, int status = 200)
			{
				return new Response(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
			}
		}

		/// <summary>Routes by path (e.g. "/app/index.php"); fill before requests are made.</summary>
		public static readonly Dictionary<string, Func<Request, Response>> Routes = new Dictionary<string, Func<Request, Response>>();

		static readonly object gate = new object();
		static TcpListener listener;
		static string address;

		/// <summary>
		/// Starts the server once and returns its base address "http://127.0.0.1:&lt;port&gt;".
		/// Settings.ServerAddress is set to it unless it was given.
		/// </summary>
		public static string Start()
		{
			lock (gate)
			{
				if (listener != null)
					return address;
				AppRoutes.Register();
				BonusServer.Register();
				TimeServer.Register();
				WallpaperServer.Register();
				listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
				Thread thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
				thread.Start(listener);
				if (string.IsNullOrEmpty(Settings.ServerAddress))
					Settings.ServerAddress = address;
				return address;
			}
		}

		public static void Stop()
		{
			lock (gate)
			{
				if (listener == null)
					return;
				listener.Stop();
				listener = null;
				if (Settings.ServerAddress == address)
					Settings.ServerAddress = "";
				address = null;
			}
		}

		static void Serve(object state)
		{
			TcpListener own = (TcpListener)state;
			while (true)
			{
				TcpClient client;
				try
				{
					client = own.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				using (client)
				{
					try
					{
						client.ReceiveTimeout = 5000;
						client.SendTimeout = 5000;
						Answer(client.GetStream());
					}
					catch (Exception e)
					{
						Console.WriteLine("[Server] connection dropped: " + e.Message);
					}
				}
			}
		}

		/// <summary>Reads one HTTP/1.x request, answers it and closes the connection.</summary>
		static void Answer(NetworkStream stream)
		{
			string[] head = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
			string[] requestLine = head[0].Split(' ');
			Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 1; i < head.Length; i++)
			{
				int colon = head[i].IndexOf(':');
				if (colon > 0)
					headers[head[i].Substring(0, colon).Trim()] = head[i].Substring(colon + 1).Trim();
			}
			string length;
			byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
			for (int read = 0; read < body.Length; )
			{
				int n = stream.Read(body, read, body.Length - read);
				if (n == 0)
					throw new IOException("body cut short");
				read += n;
			}

			string target = requestLine.Length > 1 ? requestLine[1] : "/";
			int question = target.IndexOf('?');
			string host;
			Request request = new Request
			{
				Method = requestLine[0],
				Host = headers.TryGetValue("Host", out host) ? host : "",
				Path = question < 0 ? target : target.Substring(0, question),
				Query = question < 0 ? "" : target.Substring(question + 1),
				Body = Encoding.UTF8.GetString(body),
			};

			Response response;
			Func<Request, Response> route;
			if (Routes.TryGetValue(request.Path, out route))
			{
				try
				{
					response = route(request);
				}
				catch (Exception e)
				{
					response = Response.Text(e.Message, 500);
				}
			}
			else
			{
				response = Response.Text("Not Found", 404);
			}
			Console.WriteLine("[Server] " + head[0] + " (Host: " + request.Host + ") -> " + response.Status);

			byte[] content = response.Body ?? new byte[0];
			string statusLine = "HTTP/1.1 " + response.Status + " " + ((HttpStatusCode)response.Status);
			byte[] header = Encoding.ASCII.GetBytes(statusLine + "\r\n"
				+ "Content-Type: " + response.ContentType + "\r\n"
				+ "Content-Length: " + content.Length + "\r\n"
				+ "Connection: close\r\n\r\n");
			stream.Write(header, 0, header.Length);
			stream.Write(content, 0, content.Length);
		}

		/// <summary>The request line and headers (UTF-8), up to the blank line that ends them.</summary>
		static string ReadHead(NetworkStream stream)
		{
			List<byte> head = new List<byte>();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
					throw new IOException("request cut short");
				head.Add((byte)b);
				int n = head.Count;
				if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n')
					return Encoding.UTF8.GetString(head.ToArray(), 0, n - 4);
			}
		}
	}
}
