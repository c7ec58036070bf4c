// Stand-in for Unity's UnityEngine.Debug and UnityEngine.Gizmos (engine stand-in; not the real engine).
// A log call prints one line through Host.Log (standard output by default); Gizmos draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(message); }
		public static void Log(object message, Object context) { Write(message); }
		public static void LogWarning(object message) { Write(message); }
		public static void LogWarning(object message, Object context) { Write(message); }
		public static void LogError(object message) { Write(message); }
		public static void LogError(object message, Object context) { Write(message); }
		public static void LogException(Exception exception) { Write(Describe(exception)); }
		public static void LogException(Exception exception, Object context) { Write(Describe(exception)); }

		// The exception and its stack down to where the engine called the script (the reflection frames are left out).
		private static string Describe(Exception e)
		{
			if (e == null) return "Null";
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (string line in e.ToString().Split('\n'))
			{
				if (line.Contains("InvokeStub_") || line.Contains("System.Reflection.")) break;
				if (sb.Length > 0) sb.Append('\n');
				sb.Append(line.TrimEnd('\r'));
			}
			return sb.ToString();
		}

		private static void Write(object message)
		{
			Action<string> log = Host.Log;
			if (log != null) log(message == null ? "Null" : message.ToString());
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
