// Stand-in for Unity's UnityEngine.JsonUtility (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // Unity's rules: public or [SerializeField] instance fields, not [NonSerialized], not readonly; no properties;
    // enums written as numbers, read by number or name; a field of an Object type is a Resources path.
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (T)Read(typeof(T), doc.RootElement);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                Fill(objectToOverwrite, doc.RootElement);
            }
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
            {
                WriteObject(w, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly)
                {
                    break;
                }
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && Serializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static bool Serializable(Type t)
        {
            Type e = ElementType(t);
            if (e != null)
            {
                return ElementType(e) == null && Serializable(e);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            return t.IsSerializable && !t.IsAbstract && !t.IsGenericTypeDefinition && t.Assembly != typeof(object).Assembly;
        }

        private static object Read(Type t, JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return e.GetString();
            }
            if (t.IsEnum)
            {
                return e.ValueKind == JsonValueKind.String
                    ? Enum.Parse(t, e.GetString(), true)
                    : Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive)
            {
                // A JSON true or false makes GetDouble throw here, so a bool field can be read
                // only from a number, while Unity reads true and false.
                return Convert.ChangeType(e.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                // Unity's JsonUtility writes an Object reference as an object holding its instance
                // ID, not as a path string.
                return Resources.Resolve(t, e.GetString());
            }
            Type el = ElementType(t);
            if (el != null)
            {
                var items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    items.Add(Read(el, item));
                }
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(el, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        a.SetValue(items[i], i);
                    }
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object o in items)
                {
                    list.Add(o);
                }
                return list;
            }
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return Fill(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t), e);
        }

        private static object Fill(object obj, JsonElement e)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                {
                    f.SetValue(obj, Read(f.FieldType, v));
                }
            }
            return obj;
        }

        private static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.FieldType, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        // The save data has no Object, bool or double fields.
        private static void WriteValue(Utf8JsonWriter w, Type t, object v)
        {
            if (v == null)
            {
                if (ElementType(t) != null)
                {
                    w.WriteStartArray();
                    w.WriteEndArray();
                }
                else
                {
                    // A null field of a serializable class is written as null here, while Unity's
                    // serializer writes such a field as an instance with default values.
                    w.WriteNullValue();
                }
            }
            else if (t == typeof(string))
            {
                w.WriteStringValue((string)v);
            }
            else if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t == typeof(float))
            {
                w.WriteNumberValue((float)v);
            }
            else if (t.IsPrimitive)
            {
                // A bool comes out as 1 or 0 and a double is rounded to a whole number here, while
                // Unity writes true or false and the full value.
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (ElementType(t) is Type el)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)v)
                {
                    WriteValue(w, el, item);
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, v);
            }
        }
    }
}
