// Stand-in for MiniJSON: plain replacement handing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (var i in e.EnumerateArray()) l.Add(Read(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out var n) ? n : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object v)
		{
			switch (v)
			{
				case null: sb.Append("null"); break;
				case string s: sb.Append(JsonSerializer.Serialize(s, Relaxed)); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				case char c: sb.Append(JsonSerializer.Serialize(c.ToString(), Relaxed)); break;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
				case decimal m: sb.Append(m.ToString(CultureInfo.InvariantCulture)); break;
				case Enum en: sb.Append(Convert.ToInt64(en)); break;
				case IConvertible n: sb.Append(n.ToString(CultureInfo.InvariantCulture)); break;
				case IDictionary dict:
					sb.Append('{');
					bool first = true;
					foreach (DictionaryEntry p in dict)
					{
						if (!first) sb.Append(',');
						first = false;
						Write(sb, p.Key.ToString());
						sb.Append(':');
						Write(sb, p.Value);
					}
					sb.Append('}');
					break;
				case IEnumerable list:
					sb.Append('[');
					bool firstItem = true;
					foreach (var i in list)
					{
						if (!firstItem) sb.Append(',');
						firstItem = false;
						Write(sb, i);
					}
					sb.Append(']');
					break;
				default: Write(sb, v.ToString()); break;
			}
		}
	}
}
