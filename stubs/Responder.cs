// Stand-in for the web: a small HTTP proxy on this machine, on the port that the http_proxy setting names.
// It answers the site that GPGSController's connection check asks (google.com) with 200 and every other site
// with 502, so the check passes while no request leaves the machine. Stopped, the check fails as offline.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class Responder
{
	const string Site = "google.com";
	static TcpListener listener;

	// Points the http_proxy setting at this machine where nothing set it, so no request can leave it.
	public static void UseThisMachine()
	{
		if (Environment.GetEnvironmentVariable("http_proxy") == null)
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:38642");
		}
	}

	// Listens on the port of the http_proxy setting.
	public static void Start()
	{
		if (listener != null)
		{
			return;
		}
		listener = new TcpListener(IPAddress.Loopback, new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port);
		listener.Start();
		TcpListener serving = listener;
		new Thread(() => Serve(serving)) { IsBackground = true }.Start();
	}

	public static void Stop()
	{
		listener?.Stop();
		listener = null;
	}

	static void Serve(TcpListener serving)
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = serving.AcceptTcpClient();
			}
			catch (SocketException)
			{
				return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream);
				string[] request = (reader.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine()))
				{
				}
				string host = request.Length > 1 && Uri.TryCreate(request[1], UriKind.Absolute, out Uri target) ? target.Host : "";
				string status = host == Site || host.EndsWith("." + Site) ? "200 OK" : "502 Bad Gateway";
				StreamWriter writer = new StreamWriter(stream);
				writer.Write("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
				writer.Flush();
			}
		}
	}
}
