// Stand-in for the build-security login server that BuildSecurity posts its login form to (plain stand-in, not the
// real server). A small HTTP server on the loopback address that knows no users, so it refuses every login: empty
// details (no username or no password) answer INVALID, any other username INVALID_USERNAME. Nothing answers VALID.
// The host starts it and points the login server's host at it with WWW.HostRemap.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class LoginServer
{
	private static TcpListener sListener;

	// Host side: starts listening on a free port of 127.0.0.1 (once); returns its address, "http://127.0.0.1:PORT".
	public static string Start()
	{
		if (sListener == null)
		{
			sListener = new TcpListener(IPAddress.Loopback, 0);
			sListener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}
		return "http://127.0.0.1:" + ((IPEndPoint)sListener.LocalEndpoint).Port;
	}

	private static void Serve()
	{
		while (true)
		{
			using (TcpClient client = sListener.AcceptTcpClient())
			{
				try
				{
					NetworkStream stream = client.GetStream();
					byte[] answer = Encoding.UTF8.GetBytes(Answer(ReadBody(stream)));
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(answer, 0, answer.Length);
				}
				catch (IOException)
				{
				}
			}
		}
	}

	// The request's body (the form), read after its headers as far as Content-Length says.
	private static string ReadBody(NetworkStream stream)
	{
		MemoryStream request = new MemoryStream();
		byte[] buffer = new byte[4096];
		int headEnd = -1;
		int length = 0;
		while (true)
		{
			if (headEnd < 0)
			{
				string sofar = Encoding.ASCII.GetString(request.GetBuffer(), 0, (int)request.Length);
				headEnd = sofar.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (headEnd >= 0)
				{
					foreach (string line in sofar.Substring(0, headEnd).Split("\r\n"))
					{
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
					}
					headEnd += 4;
				}
			}
			if (headEnd >= 0 && request.Length >= headEnd + length) break;
			int read = stream.Read(buffer, 0, buffer.Length);
			if (read <= 0) break;
			request.Write(buffer, 0, read);
		}
		if (headEnd < 0) return "";
		return Encoding.UTF8.GetString(request.GetBuffer(), headEnd, Math.Min(length, (int)request.Length - headEnd));
	}

	private static string Answer(string form)
	{
		string username = "";
		string password = "";
		foreach (string pair in form.Split('&'))
		{
			string[] parts = pair.Split('=', 2);
			string value = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
			if (parts[0] == "username") username = value;
			if (parts[0] == "password") password = value;
		}
		Console.WriteLine("LoginServer: login attempt by '" + username + "' refused");
		if (username.Length == 0 || password.Length == 0) return "INVALID";
		return "INVALID_USERNAME";
	}
}
