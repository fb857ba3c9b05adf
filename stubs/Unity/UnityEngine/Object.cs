// Stand-in for Unity's Object: names, null-when-destroyed, Instantiate (deep copy of an object tree), Destroy and scene look-ups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string ownName;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal double destroyAt = -1;   // on the frame loop's clock

        public string name
        {
            get { return this is Component c ? c.gameObject.name : ownName; }
            set { if (this is Component c) c.gameObject.name = value; else ownName = value; }
        }

        public override string ToString() { return name; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && (object)a == b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original) { return Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, (Vector3?)position, rotation); }

        // Copies the whole GameObject tree with its components, field by field; references into the tree point into the copy.
        static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            // An original that is neither a GameObject nor a Component fails this cast and throws,
            // whereas Unity's Instantiate also copies other objects such as materials.
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copyRoot = CopyTree(root.transform, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            copyRoot.name = root.name + "(Clone)";
            copyRoot.transform.localPosition = position ?? root.transform.position;
            copyRoot.transform.localRotation = rotation ?? root.transform.rotation;
            foreach (Transform t in copyRoot.GetComponentsInChildren<Transform>(true)) t.gameObject.AddToScene();
            copyRoot.Refresh();
            return (Object)map[original];
        }

        static GameObject CopyTree(Transform from, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject src = from.gameObject, go = new GameObject(src.name, true);
            go.layer = src.layer; go.tag = src.tag; go.activeSelf = src.activeSelf;
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { n.gameObject = go; go.components.Add(n); }
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            go.transform.parent_ = parent;
            if (parent != null) parent.children.Add(go.transform);
            foreach (Transform child in from.children) CopyTree(child, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            // Every instance field not marked [NonSerialized] is carried over, private ones
            // without [SerializeField] included, while Unity's Instantiate copies only serialized
            // fields.
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !Own(f.GetValue(from)))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // System objects other than strings, arrays and lists (dictionaries, sockets...) are not shared: the copy keeps its own.
        static bool Own(object v)
        {
            return v != null && !(v is string) && !(v is IList) && !v.GetType().IsValueType && v.GetType().Namespace?.StartsWith("System") == true;
        }

        // Objects of the tree are remapped, lists and arrays copied, [Serializable] data classes cloned, the rest kept.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object m;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var c = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) c.Add(CopyValue(e, map));
                return c;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(v is Delegate))
            {
                object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[v] = c;
                CopyFields(v, c, t, map);
                return c;
            }
            return v;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            obj.destroyAt = FrameLoop.time + t;
            FrameLoop.pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Any object, even a child, marks its whole tree's root here; Unity applies
            // DontDestroyOnLoad only to root objects and warns for others.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return FrameLoop.objects.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType).ToArray()).ToArray();
        }
    }
}
