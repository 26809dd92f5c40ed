// Stands in for Unity's engine type UnityEngine.GameObject: a named list of components, live in
// EngineHost's world unless it is an asset's inactive prefab object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_dontDestroyOnLoad;
        internal bool m_prefab;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            m_prefab = prefab;
            transform = (Transform)Attach(typeof(Transform));
            if (!prefab)
            {
                EngineHost.AddObject(this);
            }
        }

        internal Transform transform { get; private set; }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public static GameObject Find(string name)
        {
            return EngineHost.FindObject(name);
        }

        // The serializer fills the new component's fields, then Awake runs at once (not on prefabs).
        public T AddComponent<T>() where T : Component
        {
            Component c = Attach(typeof(T));
            Serializer.Fill(c);
            EngineHost.Awaken(c);
            return (T)c;
        }

        internal Component Attach(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            EngineHost.AddComponent(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        // Calls the named method on every component that has it; one argument is passed when the
        // method takes one.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                received |= Messages.Send(c, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
