// Stand-in for Unity's JsonUtility: public and [SerializeField] fields, lists, arrays, nested
// serializable classes and structs, enums as numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			var stream = new System.IO.MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
				Write(w, obj, obj.GetType());
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			// A ScriptableObject type is created through CreateInstance and then filled. Unity's
			// FromJson rejects types derived from UnityEngine.Object, such as ScriptableObject and
			// MonoBehaviour, and only FromJsonOverwrite accepts them.
			object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) Fill(doc.RootElement, objectToOverwrite);
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var list = new List<FieldInfo>();
			// No [Serializable] check is made, so the fields of any nested class or struct are
			// written and read. Unity's JsonUtility serializes only nested types marked
			// [Serializable].
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
				list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !typeof(Object).IsAssignableFrom(f.FieldType)));
			return list;
		}

		static void Fill(JsonElement e, object obj)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				JsonElement v;
				if (e.TryGetProperty(f.Name, out v)) f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
			}
		}

		static object Read(JsonElement v, Type t, object current)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? current : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = v.EnumerateArray().Select(x => Read(x, et, null)).ToList();
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; ++i) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object o in items) list.Add(o);
				return list;
			}
			object obj = current ?? Activator.CreateInstance(t, true);
			Fill(v, obj);
			return obj;
		}

		static void Write(Utf8JsonWriter w, object v, Type t)
		{
			if (v == null) { if (t == typeof(string)) w.WriteStringValue(""); else w.WriteNullValue(); return; }
			if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is float f) w.WriteNumberValue(f);
			else if (v is double d) w.WriteNumberValue(d);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is IList list)
			{
				w.WriteStartArray();
				foreach (object o in list) Write(w, o, o == null ? typeof(object) : o.GetType());
				w.WriteEndArray();
			}
			else
			{
				w.WriteStartObject();
				foreach (FieldInfo fi in Fields(t))
				{
					w.WritePropertyName(fi.Name);
					Write(w, fi.GetValue(v), fi.FieldType);
				}
				w.WriteEndObject();
			}
		}
	}
}
