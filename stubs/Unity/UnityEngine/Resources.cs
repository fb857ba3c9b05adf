// Stand-in for Unity's Resources and TextAsset, and for its prefabs: views and data kept as plain files under Assets/Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes { get; }
        public TextAsset() : this("", new byte[0]) { }
        public TextAsset(string text, byte[] bytes) { this.text = text; this.bytes = bytes; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, object> cache = new Dictionary<string, object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // <path>.prefab gives a GameObject (a template out of the scene); <path>.json, .txt or .bytes a TextAsset.
        public static Object Load(string path, Type type)
        {
            object o;
            if (cache.TryGetValue(path + ":" + type.Name, out o)) return (Object)o;
            string file = Path.Combine(Root, path);
            Object result = null;
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
                result = Prefabs.Build(JObject.Parse(File.ReadAllText(file + ".prefab")));
            else if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                    if (File.Exists(file + ext))
                    {
                        byte[] bytes = File.ReadAllBytes(file + ext);
                        result = new TextAsset(Encoding.UTF8.GetString(bytes), bytes) { name = Path.GetFileName(path) };
                        break;
                    }
            cache[path + ":" + type.Name] = result;
            return result;
        }

        // A pool's prefabs: <path>.prefab holding a JSON array of prefabs.
        internal static GameObject[] LoadPrefabs(string path)
        {
            object o;
            if (!cache.TryGetValue(path + "[]", out o))
                cache[path + "[]"] = o = JArray.Parse(File.ReadAllText(Path.Combine(Root, path + ".prefab"))).Select(p => Prefabs.Build((JObject)p)).ToArray();
            return (GameObject[])o;
        }

        /// <summary>
        /// Nothing is freed and the cache is left as it is; Unity's call unloads assets nothing
        /// refers to and runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }

    // The prefab JSON form: {"name","layer","tag","active","components":[{"type":"ClassName","field":value}],"children":[...]};
    // A component whose class has a field named "type" gives its class as "class" instead.
    // "@path/from/root[:ComponentType]" refers to another object of the same prefab ("@" alone is the root).
    public static class Prefabs
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Build(JObject json)
        {
            var fields = new List<KeyValuePair<Component, JObject>>();
            GameObject root = Build(json, null, fields);
            foreach (var f in fields)
                foreach (JProperty p in f.Value.Properties())
                    if (p.Name != (f.Value["class"] != null ? "class" : "type")) Set(f.Key, p.Name, p.Value, root);
            FillReferences(root);
            return root;
        }

        static GameObject Build(JObject json, Transform parent, List<KeyValuePair<Component, JObject>> fields)
        {
            var go = new GameObject((string)json["name"] ?? "GameObject", true);
            go.layer = (int?)json["layer"] ?? 0;
            go.tag = (string)json["tag"] ?? "Untagged";
            go.activeSelf = (bool?)json["active"] ?? true;
            go.transform.parent_ = parent;
            parent?.children.Add(go.transform);
            foreach (JObject c in json["components"] ?? new JArray())
            {
                Type type = FindType((string)(c["class"] ?? c["type"]));
                fields.Add(new KeyValuePair<Component, JObject>(type == typeof(Transform) ? go.transform : go.AddComponent(type), c));
            }
            foreach (JObject child in json["children"] ?? new JArray()) Build(child, go.transform, fields);
            return go;
        }

        static Type FindType(string name)
        {
            Type t;
            if (!types.TryGetValue(name, out t))
                types[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x))
                    ?? throw new ArgumentException("No component class " + name);
            return t;
        }

        /// <summary>
        /// Any field or writable property of that name is set, including private or [NonSerialized]
        /// ones and property setters. Unity's prefab loading writes only serialized fields and runs
        /// no setters.
        /// </summary>
        static void Set(object c, string member, JToken value, GameObject root)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType, root)); return; }
                PropertyInfo p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, root)); return; }
            }
            throw new ArgumentException(c.GetType().Name + " has no field " + member);
        }

        static object Convert(JToken value, Type type, GameObject root)
        {
            string s = value.Type == JTokenType.String ? (string)value : null;
            if (s != null && s.StartsWith("@") && typeof(Object).IsAssignableFrom(type))
            {
                string[] parts = s.Substring(1).Split(':');
                Transform t = parts[0] == "" ? root.transform : root.transform.Find(parts[0]);
                if (t == null) throw new ArgumentException("No object " + s + " in prefab " + root.name);
                if (parts.Length > 1) return t.gameObject.GetComponent(parts[1]);
                return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
            }
            if (value is JObject o && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type))
            {
                object v = Activator.CreateInstance(type, true); // a plain data class (an EventDelegate...), set field by field
                foreach (JProperty p in o.Properties()) Set(v, p.Name, p.Value, root);
                return v;
            }
            if (value is JArray a && type.IsArray)
            {
                Array arr = Array.CreateInstance(type.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(Convert(a[i], type.GetElementType(), root), i);
                return arr;
            }
            if (value is JArray l && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JToken e in l) list.Add(Convert(e, type.GetGenericArguments()[0], root));
                return list;
            }
            return value.ToObject(type);
        }

        static bool IsEngineObject(Type t) { return t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t) && t != typeof(Object); }

        // Gives each still-null public or [SerializeField] field of an engine or plug-in type, on the game's scripts in this tree,
        // the descendant named like the field that carries the type, else a new blank child of that name carrying it.
        // Null elements of such an array field get "<field><index>".
        public static void FillReferences(GameObject root)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
                for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                        Type ft = f.FieldType;
                        if (ft.IsArray && IsEngineObject(ft.GetElementType()) && f.GetValue(c) is Array arr)
                        {
                            for (int i = 0; i < arr.Length; i++)
                                if ((Object)arr.GetValue(i) == null) arr.SetValue(Lookup(c.gameObject, f.Name + i, ft.GetElementType()), i);
                        }
                        else if (IsEngineObject(ft) && (Object)f.GetValue(c) == null) f.SetValue(c, Lookup(c.gameObject, f.Name, ft));
                    }
        }

        static Object Lookup(GameObject owner, string name, Type type)
        {
            foreach (Transform t in owner.GetComponentsInChildren<Transform>(true))
                if (t.name == name && t != owner.transform)
                {
                    Object found = type == typeof(GameObject) ? t.gameObject : t.gameObject.GetComponent(type);
                    if (found != null) return found;
                }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                return (Object)Activator.CreateInstance(type, true);
            var child = new GameObject(name, owner.asset);
            child.transform.parent_ = owner.transform;
            owner.transform.children.Add(child.transform);
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform)) return child.transform;
            if (type.IsAbstract) type = type.Assembly.GetTypes().First(x => type.IsAssignableFrom(x) && !x.IsAbstract);
            return child.AddComponent(type);
        }
    }
}
