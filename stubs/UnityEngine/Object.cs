// Stand-in for the Unity engine's objects (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): only the members that the game's scripts and the example call, written from those
// callers. A destroyed object compares equal to null, as in Unity. Transform keeps world positions
// only: moving a parent doesn't move its children.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool m_Destroyed;
        public string name;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Destroys the object at the end of the frame that is t seconds of game time from now.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Player.Destroy(obj, Time.time + t);
        }

        /// <summary>
        /// Copies the GameObject of original, children included, into the scene in its active
        /// state. Public fields of scripts and all the state of engine components are copied, and
        /// references to parts of the original point at the copy's own parts.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Component component = original as Component;
            GameObject source = component ? component.gameObject : original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.Clone(null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                    from.CopyTo((Component)pair.Value, map);
            }

            copy.transform.position = position;
            return (T)map[original];
        }

        /// <summary>
        /// The components of type T on active scene objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Player.s_Scene)
            {
                if (!go.activeInHierarchy)
                    continue;

                foreach (Component c in go.m_Components)
                {
                    if (c is T t)
                        found.Add(t);
                }
            }

            return found.ToArray();
        }
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        internal bool m_Active = true;
        internal bool m_InScene;
        internal readonly List<Component> m_Components = new List<Component>();

        /// <summary>
        /// A new GameObject is a scene object; Player.MakeAsset turns it into a prefab.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            m_Components.Add(transform);
            m_InScene = true;
            Player.s_Scene.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_Active = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                    return t;
            }

            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }

            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            m_Components.Add(c);
            return c;
        }

        /// <summary>
        /// Calls the named method, private or not, on every script of this object that has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour b)
                    Player.Call(b, methodName);
            }
        }

        /// <summary>
        /// Finds an active scene object by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Player.s_Scene.Find(go => go.name == name && go.activeInHierarchy);
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(parent ? name : name + "(Clone)");
            copy.m_Active = m_Active;
            copy.transform.position = transform.position;
            copy.transform.eulerAngles = transform.eulerAngles;
            copy.transform.parent = parent;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in m_Components)
            {
                if (c is Transform)
                    continue;

                Component made = (Component)Activator.CreateInstance(c.GetType());
                made.gameObject = copy;
                copy.m_Components.Add(made);
                map[c] = made;
            }

            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.Clone(copy.transform, map);

            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        /// <summary>
        /// Copies what Unity serialises: every field of an engine component (not the loop's own
        /// state), the public fields of a script. References into the copied hierarchy are pointed
        /// at the copy.
        /// </summary>
        internal void CopyTo(Component target, Dictionary<Object, Object> map)
        {
            if (this is Transform)
                return;

            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour))
                    continue;

                bool engine = type.Assembly == typeof(Component).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !field.IsPublic)
                        continue;

                    field.SetValue(target, Remap(field.GetValue(this), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
                return map.TryGetValue(obj, out Object copy) ? copy : obj;

            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);

                return copy;
            }

            return value;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Transform m_Parent;
        public Vector3 position;
        public Vector3 eulerAngles;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (m_Parent)
                    m_Parent.m_Children.Remove(this);

                m_Parent = value;
                if (value)
                    value.m_Children.Add(this);
            }
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            eulerAngles = eulerAngles + eulers;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        internal bool Live
        {
            get { return !m_Destroyed && enabled && gameObject.m_InScene && gameObject.activeInHierarchy; }
        }
    }

    public enum Space
    {
        Self
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
