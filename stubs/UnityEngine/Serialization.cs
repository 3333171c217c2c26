// Stand-in for Unity's serialization: which fields a script keeps (public or [SerializeField]), copying
// them for Instantiate (references inside the copied tree point to the copies), and filling them from the
// JSON assets in Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public partial class Object
    {
        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }

    public static partial class Engine
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> s_StopTypes = new HashSet<Type>
        {
            typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject)
        };

        internal static FieldInfo[] SerializedFields(Type t)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(t, out FieldInfo[] fs)) return fs;
                var list = new List<FieldInfo>();
                for (Type k = t; k != null && !s_StopTypes.Contains(k); k = k.BaseType)
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                        list.Add(f);
                    }
                fs = list.ToArray();
                s_Fields[t] = fs;
                return fs;
            }
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t == typeof(object)) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object NewPlain(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, null);
            if (original is Component c)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CloneTree(c.m_GameObject, null, map);
                return (Object)map[c];
            }
            Object copy;
            if (original is ScriptableObject)
            {
                copy = CreateInstanceRaw(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            }
            else copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>NGUITools.AddChild: a copy under parent at its origin (placed before Awake runs).</summary>
        internal static GameObject InstantiateUnder(GameObject prefab, Transform parent)
        {
            return CloneTree(prefab, parent, null, true);
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map = null, bool atOrigin = false)
        {
            map = map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyNode(src, map, pairs);
            root.name = src.name + "(Clone)";
            if (!ReferenceEquals(parent, null))
            {
                root.transform.m_Parent = parent;
                parent.m_Children.Add(root.transform);
                if (atOrigin)
                {
                    root.transform.localPosition = Vector3.zero;
                    root.transform.localRotation = Quaternion.identity;
                    root.transform.localScale = Vector3.one;
                }
            }
            else
            {
                root.transform.localPosition = src.transform.position;
                root.transform.localRotation = src.transform.rotation;
            }
            foreach ((Component s, Component d) in pairs) CopyFields(s, d, map);
            if (root.activeInHierarchy)
            {
                var all = new List<GameObject>();
                Subtree(root, all);
                foreach (GameObject g in all) if (g.activeInHierarchy) g.SendAwakeEnable();
            }
            return root;
        }

        static GameObject CopyNode(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name);
            d.m_Active = s.m_Active;
            d.transform.localPosition = s.transform.localPosition;
            d.transform.localRotation = s.transform.localRotation;
            d.transform.localScale = s.transform.localScale;
            map[s] = d;
            map[s.transform] = d.transform;
            foreach (Component c in s.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                d.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform ct in s.transform.m_Children)
            {
                GameObject dc = CopyNode(ct.m_GameObject, map, pairs);
                dc.transform.m_Parent = d.transform;
                d.transform.m_Children.Add(dc.transform);
            }
            return d;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        // Plain [Serializable] objects nest at most 10 deep, as in Unity.
        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a plain [Serializable] class stays null in the copy here. Unity
            // serializes such a field as a new default instance, so its copy is never null.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list) n.Add(CloneValue(e, map, depth));
                return n;
            }
            if (t.IsValueType || depth >= 10) return t.IsValueType ? v : null;
            object copy = NewPlain(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---- JSON assets ----
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out Type t)) return t;
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
                    if (t != null) break;
                }
                if (t == null) throw new Exception("Resources: no type named '" + name + "'");
                s_Types[name] = t;
                return t;
            }
        }

        /// <summary>A prefab asset from {"name","active","components":[{"type","enabled","fields"}],"children"}.</summary>
        internal static GameObject BuildPrefab(JsonElement json, string defaultName)
        {
            var fills = new List<(object, JsonElement)>();
            GameObject root;
            s_BuildingAsset = true;
            try { root = BuildNode(json, null, fills, defaultName); }
            finally { s_BuildingAsset = false; }
            foreach ((object target, JsonElement fields) in fills) SetFields(target, fields, root);
            return root;
        }

        static GameObject BuildNode(JsonElement e, Transform parent, List<(object, JsonElement)> fills, string defaultName)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName);
            if (e.TryGetProperty("active", out JsonElement act)) go.m_Active = act.GetBoolean();
            if (!ReferenceEquals(parent, null))
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            var claimed = new HashSet<Component>();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement ce in comps.EnumerateArray())
                {
                    Type t = FindType(ce.GetProperty("type").GetString());
                    Component c = t == typeof(Transform) ? go.transform : go.GetComponent(t);
                    if (c == null || c.GetType() != t || claimed.Contains(c)) c = go.AddComponent(t);
                    claimed.Add(c);
                    if (ce.TryGetProperty("enabled", out JsonElement en) && c is Behaviour b) b.m_Enabled = en.GetBoolean();
                    if (ce.TryGetProperty("fields", out JsonElement fs)) fills.Add((c, fs));
                }
            if (e.TryGetProperty("children", out JsonElement kids))
                foreach (JsonElement k in kids.EnumerateArray()) BuildNode(k, go.transform, fills, "GameObject");
            return go;
        }

        /// <summary>Sets the serialized fields named in the JSON object; an unknown name is an error.</summary>
        internal static void SetFields(object target, JsonElement fields, GameObject root)
        {
            Type t = target.GetType();
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo f = Array.Find(SerializedFields(t), x => x.Name == p.Name);
                if (f == null) throw new Exception("Resources: " + t.Name + " has no serialized field '" + p.Name + "'");
                f.SetValue(target, ReadValue(p.Value, f.FieldType, root));
            }
        }

        static object ReadValue(JsonElement e, Type t, GameObject root)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
            if (typeof(Object).IsAssignableFrom(t)) return ReadReference(e.GetString(), t, root);
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array a = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray()) a.SetValue(ReadValue(x, et, root), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                IList l = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in e.EnumerateArray()) l.Add(ReadValue(x, et, root));
                return l;
            }
            object obj = NewPlain(t);
            if (e.ValueKind == JsonValueKind.Array)
            {
                // [x, y, z] fills the fields in order (Vector3, Color, ...).
                FieldInfo[] fs = SerializedFields(t);
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray()) { fs[i].SetValue(obj, ReadValue(x, fs[i].FieldType, root)); i++; }
                return obj;
            }
            SetFields(obj, e, root);
            return obj;
        }

        // "@a/b" names an object of the prefab (by path under its root; "@" is the root); any other string
        // is a Resources path.
        static object ReadReference(string s, Type t, GameObject root)
        {
            GameObject go;
            if (s.StartsWith("@"))
            {
                if (root == null) throw new Exception("Resources: '" + s + "' outside a prefab");
                Transform tr = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
                if (tr == null) throw new Exception("Resources: no object '" + s + "' in prefab " + root.name);
                go = tr.gameObject;
            }
            else
            {
                if (!typeof(Component).IsAssignableFrom(t)) return Resources.Load(s, t);
                go = Resources.Load<GameObject>(s);
                if (go == null) return null;
            }
            if (t.IsAssignableFrom(typeof(GameObject))) return go;
            if (typeof(Component).IsAssignableFrom(t))
            {
                Component c = go.GetComponent(t);
                if (c == null) throw new Exception("Resources: '" + s + "' has no " + t.Name);
                return c;
            }
            throw new Exception("Resources: '" + s + "' cannot be a " + t.Name);
        }
    }
}
