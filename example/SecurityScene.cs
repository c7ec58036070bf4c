using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

namespace Example
{
	// The BuildSecurity scene (the first scene of an internal build) as Unity loads it: a BuildSecurity with its BuildInfo.
	// Neither of its servers is ever reached: WWW.HostRemap points the internal server's host at a closed port on this
	// machine and the login server's host at the LoginServer stand-in (stubs/LoginServer), which refuses every login.
	public static class SecurityScene
	{
		public static void Build()
		{
			WWW.HostRemap[HostOf("kInternalServerIP")] = "http://127.0.0.1:" + ClosedPort();
			WWW.HostRemap[HostOf("kAppSpotURL")] = LoginServer.Start();
			Host.BeginScene();
			BuildInfo info = new GameObject("BuildInfo").AddComponent<BuildInfo>();
			Assembly build = typeof(SecurityScene).Assembly;
#if DEBUG
			info.Configuration = "Debug";
#else
			info.Configuration = "Release";
#endif
			info.Version = build.GetName().Version.ToString(3);
			info.Date = File.GetLastWriteTime(build.Location).ToString("yyyy-MM-dd HH:mm");
			new GameObject("BuildSecurity").AddComponent<BuildSecurity>().BuildInformation = info;
			Host.EndScene();
		}

		// The host of a server address that BuildSecurity holds as a constant.
		static string HostOf(string constant)
		{
			FieldInfo field = typeof(BuildSecurity).GetField(constant, BindingFlags.NonPublic | BindingFlags.Static);
			return new Uri((string)field.GetRawConstantValue()).Host;
		}

		// A port of 127.0.0.1 where nothing listens.
		static int ClosedPort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
