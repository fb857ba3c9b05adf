// Stand-in for Unity's Component and Behaviour: a part attached to a GameObject, and one that can be switched off.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject gameObject_;
        public GameObject gameObject { get { return gameObject_; } internal set { gameObject_ = value; } }
        public Transform transform { get { return gameObject_.transform; } }
        public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject_.GetComponent(type); }
        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject_.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject_.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject_.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName, object value = null) { gameObject_.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, null); }
        /// <summary>
        /// A plain string comparison, so a tag that is not defined simply gives false in this stub,
        /// unlike Unity, which reports an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string t) { return gameObject_.tag == t; }

        internal virtual void DestroyNow()
        {
            if (destroyed) return;
            gameObject_.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get { return enabled_; }
            set { if (enabled_ != value) { enabled_ = value; Refresh(); } }
        }
        public bool isActiveAndEnabled { get { return enabled_ && gameObject.activeInHierarchy; } }
        internal virtual void Refresh() { }
    }
}
