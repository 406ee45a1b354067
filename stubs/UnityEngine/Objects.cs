// Stand-in for the Unity engine, so that DungeonDLL builds and runs without it: the scene objects
// and components that DungeonDLL uses, and the little a host needs to set a scene up.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> s_live = new List<Object>();
        private bool m_destroyed;

        public Object()
        {
            s_live.Add(this);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return s_live.FindAll(type.IsInstanceOfType).ToArray();
        }

        // Destroying a GameObject sends OnDestroy to its components and destroys them with it.
        public static void Destroy(Object obj)
        {
            obj.m_destroyed = true;
            s_live.Remove(obj);
            if (obj is GameObject go)
            {
                go.SendMessage("OnDestroy");
                foreach (Component component in go.m_components)
                {
                    Destroy(component);
                }
            }
        }

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        public int layer;
        public Transform transform;

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public T GetComponent<T>() where T : Component
        {
            return m_components.Find(c => c is T) as T;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        // Calls the parameterless method of that name, public or not, on each component that has one.
        public void SendMessage(string methodName)
        {
            foreach (Component component in m_components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(component, null);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public static class LayerMask
    {
        private static readonly string[] s_names = new string[32];

        static LayerMask()
        {
            s_names[0] = "Default";
            s_names[1] = "TransparentFX";
            s_names[2] = "Ignore Raycast";
            s_names[4] = "Water";
            s_names[5] = "UI";
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_names, layerName);
        }

        // The stand-in's own setup member: names a user layer, as a game's Tags and Layers settings do.
        public static void SetUserLayerName(int layer, string layerName)
        {
            s_names[layer] = layerName;
        }
    }
}
