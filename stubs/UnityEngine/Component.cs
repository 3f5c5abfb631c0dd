// Stand-in for UnityEngine.Component (Unity engine): a part attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool wired;   // placeholder references already set (see GameObject.WireComponent)

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }

        /// <summary>
        /// This goes through GameObject, so on a placeholder layout a missing part is added; Unity
        /// returns null.
        /// </summary>
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        // Removes this component from its object: OnDisable and OnDestroy for scripts, then it reads as null.
        internal void DestroyComponentNow()
        {
            if (destroyed) return;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                if (mb.awoken && mb.enabled && go.activeInHierarchy) mb.SendMessageNow("OnDisable");
                if (mb.awoken) mb.SendMessageNow("OnDestroy");
                mb.StopEverything();
            }
            go.components.Remove(this);
            destroyed = true;
        }
    }
}
