// Stand-in for Prime31's Prime31.Utils (plain stand-in, not the vendor's code): logObject prints an object as
// JSON-like text (lists, dictionaries, and the public fields of other objects) through Debug.Log.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			StringBuilder text = new StringBuilder();
			Append(text, obj, 0);
			UnityEngine.Debug.Log(text.ToString());
		}

		private static void Append(StringBuilder text, object obj, int depth)
		{
			if (obj == null)
			{
				text.Append("null");
			}
			else if (obj is string)
			{
				text.Append('"').Append((string)obj).Append('"');
			}
			else if (obj is bool)
			{
				text.Append((bool)obj ? "true" : "false");
			}
			else if (obj.GetType().IsPrimitive || obj is decimal || obj is Enum)
			{
				text.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
			}
			else if (depth > 8)
			{
				text.Append("...");
			}
			else if (obj is IDictionary)
			{
				text.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)obj)
				{
					text.Append(first ? " " : ", ").Append(e.Key).Append(": ");
					Append(text, e.Value, depth + 1);
					first = false;
				}
				text.Append(first ? "}" : " }");
			}
			else if (obj is IEnumerable)
			{
				text.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)obj)
				{
					text.Append(first ? " " : ", ");
					Append(text, item, depth + 1);
					first = false;
				}
				text.Append(first ? "]" : " ]");
			}
			else
			{
				FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
				text.Append('{');
				for (int i = 0; i < fields.Length; i++)
				{
					text.Append(i == 0 ? " " : ", ").Append(fields[i].Name).Append(": ");
					Append(text, fields[i].GetValue(obj), depth + 1);
				}
				text.Append(fields.Length == 0 ? "}" : " }");
			}
		}
	}
}
