// Stand-in for Unity's object cloning behind Instantiate (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Copies an object or a whole hierarchy field by field; references to objects inside the copied
    /// hierarchy are pointed at their copies.</summary>
    internal static class Cloner
    {
        const int kMaxDepth = 10;
        const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (null == original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (null == (object)source)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                copy.hideFlags = original.hideFlags;
                return copy;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyStructure(source.transform, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map, 0);

            Transform t = root.transform;
            Transform src = source.transform;
            if (null != (object)parent)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldPositionStays && !position.HasValue)
                {
                    t.localScale = Vector3.Scale(src.lossyScale, Invert(parent.lossyScale));
                    t.rotation = src.rotation;
                    t.position = src.position;
                }
            }
            else if (null != (object)src.m_Parent)
            {
                t.localScale = src.lossyScale;
                t.rotation = src.rotation;
                t.position = src.position;
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }

            foreach (GameObject g in Engine.Subtree(root))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb)
                        Engine.AddClonedBehaviour(mb);
            Engine.ActivateNew(root);
            return (Object)map[original];
        }

        static GameObject CopyStructure(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject s = src.m_GameObject;
            GameObject go = new GameObject(s.name);
            go.m_ActiveSelf = s.m_ActiveSelf;
            go.tag = s.tag;
            go.layer = s.layer;
            go.isStatic = s.isStatic;
            go.hideFlags = s.hideFlags;
            Transform t = go.transform;
            t.localPosition = src.localPosition;
            t.localRotation = src.localRotation;
            t.localScale = src.localScale;
            map[s] = go;
            map[src] = t;
            if (null != (object)parent)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Component c in s.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                if (c is Behaviour b)
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Children)
                CopyStructure(child, t, map, pairs);
            return go;
        }

        static Vector3 Invert(Vector3 s)
        {
            return new Vector3(s.x != 0f ? 1f / s.x : 0f, s.y != 0f ? 1f / s.y : 0f, s.z != 0f ? 1f / s.z : 0f);
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object);
        }

        /// <summary>Copies the fields Unity would serialize (for stand-in types: all data fields).</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); null != t && !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = Engine.IsStandInAssembly(t.Assembly);
                foreach (FieldInfo f in t.GetFields(kFields))
                {
                    if (f.IsStatic || f.IsLiteral)
                        continue;
                    if (standIn ? !(f.FieldType.IsValueType || IsSerializableType(f.FieldType)) : !IsSerialized(f))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null reference stays null in the copy. Unity's serializer instead writes a null
            // array or list as empty and a null [Serializable] class field as a new instance, so
            // the clone has no nulls in those fields.
            if (null == value)
                return null;
            object mapped;
            if (value is Object o)
                return map.TryGetValue(o, out mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string)
                return value;
            if (depth >= kMaxDepth)
                return null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsValueType)
            {
                if (!Engine.IsStandInAssembly(type.Assembly))
                    CopyFields(value, value, map, depth + 1);
                return value;
            }
            if (IsSerializableClass(type))
            {
                // The copy takes the value's runtime type, so a subclass instance in a base-typed
                // field keeps its subclass and extra fields. Without [SerializeReference], Unity's
                // serializer rebuilds such a value as the field's declared type.
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        /// <summary>A field Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                return false;
            if (!f.IsPublic && !HasAttribute(f, "SerializeField"))
                return false;
            return IsSerializableType(f.FieldType);
        }

        static bool HasAttribute(FieldInfo f, string name)
        {
            foreach (object a in f.GetCustomAttributes(false))
                if (a.GetType().Name == name || a.GetType().Name == name + "Attribute")
                    return true;
            return false;
        }

        internal static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            // Nested containers are accepted here: an array of arrays, a List of arrays or a List
            // of Lists counts as serializable and is copied. Unity does not serialize multilevel
            // containers, so its clone would not carry such a field over.
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(type.GetGenericArguments()[0]);
            if (type.IsValueType && Engine.IsStandInAssembly(type.Assembly))
                return true;
            return IsSerializableClass(type);
        }

        /// <summary>A [Serializable] class or struct of the program or the stand-ins (not a system type or a delegate).</summary>
        internal static bool IsSerializableClass(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray || type.IsInterface || type.IsAbstract)
                return false;
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(Object).IsAssignableFrom(type) || type.ContainsGenericParameters)
                return false;
            string asm = type.Assembly.GetName().Name;
            if (asm.StartsWith("System", StringComparison.Ordinal) || asm == "mscorlib" || asm == "netstandard")
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
