// Stand-in for the Unity player's loop and its engine services (Time, Input, Application, Debug).
// Player is this stand-in's own: the example calls it to run frames, to keep prefabs out of the
// scene and to start a new launch. Physics is not simulated; see Physics.cs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Player
    {
        public const float k_FrameTime = 0.02f;
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static int s_Frames;

        /// <summary>
        /// Empties the scene and sets the clock, the mouse and the quit flag back, as a new launch
        /// of the program would find them.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in s_Scene.ToArray())
                DestroyNow(go);

            s_Destroys.Clear();
            s_Frames = 0;
            Time.time = 0f;
            Input.Release();
            Application.hasQuit = false;
        }

        /// <summary>
        /// Takes the object and its children out of the scene: a prefab, which gets no messages.
        /// </summary>
        public static void MakeAsset(GameObject go)
        {
            go.m_InScene = false;
            s_Scene.Remove(go);
            foreach (Transform child in go.transform.m_Children)
                MakeAsset(child.gameObject);
        }

        /// <summary>
        /// One frame: the clock moves on by k_FrameTime; enabled scripts of active scene objects get
        /// Start once before anything else, then FixedUpdate, OnMouseOver on the collider under the
        /// mouse, Update and LateUpdate; then the Destroys that are due are carried out.
        /// </summary>
        public static void Frame()
        {
            s_Frames++;
            Time.time = s_Frames * k_FrameTime;
            foreach (MonoBehaviour b in Scripts())
            {
                if (!b.m_Started && b.Live)
                {
                    b.m_Started = true;
                    Call(b, "Start");
                }
            }

            Send("FixedUpdate");
            Collider over = UnderMouse();
            if (over)
            {
                foreach (Component c in over.gameObject.m_Components.ToArray())
                {
                    if (c is MonoBehaviour b && b.m_Started && b.Live)
                        Call(b, "OnMouseOver");
                }
            }

            Send("Update");
            Send("LateUpdate");
            foreach (KeyValuePair<Object, float> due in s_Destroys.ToArray())
            {
                if (due.Value <= Time.time)
                {
                    s_Destroys.Remove(due);
                    DestroyNow(due.Key);
                }
            }
        }

        /// <summary>
        /// Calls a method without parameters by name, private or not, as Unity sends its messages.
        /// </summary>
        internal static void Call(MonoBehaviour b, string method)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(b.GetType(), method);
            if (!s_Methods.TryGetValue(key, out MethodInfo info))
            {
                info = key.Key.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                s_Methods[key] = info;
            }

            if (info == null)
                return;

            try
            {
                info.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Destroy(Object obj, float time)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static List<SphereCollider> Colliders()
        {
            List<SphereCollider> found = new List<SphereCollider>();
            foreach (GameObject go in s_Scene)
            {
                if (!go.activeInHierarchy)
                    continue;

                SphereCollider c = go.GetComponent<SphereCollider>();
                if (c)
                    found.Add(c);
            }

            return found;
        }

        private static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in s_Scene)
            {
                if (!go.activeInHierarchy)
                    continue;

                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour b)
                        found.Add(b);
                }
            }

            return found;
        }

        private static void Send(string method)
        {
            foreach (MonoBehaviour b in Scripts())
            {
                if (b.m_Started && b.Live)
                    Call(b, method);
            }
        }

        /// <summary>
        /// The camera looks down on the board (x and z), so the collider under the mouse is the
        /// highest one whose circle in x and z holds the mouse's point.
        /// </summary>
        private static Collider UnderMouse()
        {
            Vector3 mouse = Input.mousePosition;
            SphereCollider best = null;
            foreach (SphereCollider c in Colliders())
            {
                Vector3 d = c.transform.position - mouse;
                if (d.x * d.x + d.z * d.z > c.radius * c.radius)
                    continue;

                if (!best || c.transform.position.y > best.transform.position.y)
                    best = c;
            }

            return best;
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj)
                return;

            obj.m_Destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray())
                    DestroyNow(child.gameObject);

                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;

                go.transform.parent = null;
                s_Scene.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.m_Components.Remove(c);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The mouse, or the finger on a phone. Press and Release are the stand-in's own: the player
    /// stand-in sets the state with them, in board coordinates.
    /// </summary>
    public static class Input
    {
        private static bool s_Held;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_Held;
        }

        public static void Press(Vector3 boardPoint)
        {
            mousePosition = boardPoint;
            s_Held = true;
        }

        public static void Release()
        {
            s_Held = false;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The stand-in's own: set by Quit, read by the player stand-in, which then ends.
        /// </summary>
        public static bool hasQuit { get; internal set; }

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
