// Stand-in for Unity's JsonUtility (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>JSON of the serialized fields (public, or [SerializeField]; not [NonSerialized]), as Unity's serializer sees them.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (null == obj)
            {
                return string.Empty;
            }
            return ToNode(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            object obj = Activator.CreateInstance(type);
            return Fill(obj, type, JsonNode.Parse(json));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; null != t && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    yield return f;
                }
            }
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray) { return type.GetElementType(); }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        static JsonNode ToNode(object value, Type type)
        {
            if (type == typeof(string)) { return JsonValue.Create((string)value ?? string.Empty); }
            if (type == typeof(bool)) { return JsonValue.Create((bool)value); }
            if (type.IsEnum) { return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture)); }
            if (type == typeof(float)) { return JsonValue.Create((float)value); }
            if (type == typeof(double)) { return JsonValue.Create((double)value); }
            if (type.IsPrimitive) { return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture)); }
            // An array or List whose elements are themselves arrays or Lists is written here as
            // nested JSON arrays, unlike Unity's serializer, which does not serialize such nested
            // container fields.
            Type element = ElementType(type);
            if (null != element)
            {
                JsonArray array = new JsonArray();
                if (null != value)
                {
                    foreach (object item in (IEnumerable)value) { array.Add(ToNode(item, element)); }
                }
                return array;
            }
            if (null == value)
            {
                value = Activator.CreateInstance(type);
            }
            JsonObject node = new JsonObject();
            // Fields of a nested class or struct are written whatever their type, with no check
            // for [Serializable]; Unity leaves out a field whose custom type lacks that attribute,
            // so such fields appear here but not in Unity's JSON.
            foreach (FieldInfo f in Fields(type))
            {
                node[f.Name] = ToNode(f.GetValue(value), f.FieldType);
            }
            return node;
        }

        static object FromNode(JsonNode node, Type type, object existing)
        {
            if (null == node) { return type.IsValueType ? Activator.CreateInstance(type) : null; }
            if (type == typeof(string)) { return node.GetValue<JsonElement>().ToString(); }
            if (type == typeof(bool)) { return node.GetValue<bool>(); }
            if (type.IsEnum) { return Enum.ToObject(type, node.GetValue<long>()); }
            if (type.IsPrimitive) { return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture); }
            Type element = ElementType(type);
            if (null != element)
            {
                JsonArray array = node.AsArray();
                IList list = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = FromNode(array[i], element, null);
                    if (type.IsArray) { list[i] = item; } else { list.Add(item); }
                }
                return list;
            }
            return Fill(existing ?? Activator.CreateInstance(type), type, node);
        }

        static object Fill(object obj, Type type, JsonNode node)
        {
            JsonObject fields = node.AsObject();
            foreach (FieldInfo f in Fields(type))
            {
                JsonNode value;
                if (fields.TryGetPropertyValue(f.Name, out value))
                {
                    f.SetValue(obj, FromNode(value, f.FieldType, f.GetValue(obj)));
                }
            }
            return obj;
        }
    }
}
