// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts call, plus
// EngineLoop, the frame loop that the example and the tests run to let game time pass.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 back
        {
            get { return new Vector3(0, 0, -1); }
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Unity's operator also gives false for a destroyed object; this stub only checks for
        /// null.
        /// </summary>
        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // No other scene is ever loaded here, so every object stays.
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            name = "New Game Object";
            AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return GetComponent<Transform>(); }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // Unity calls Awake inside AddComponent on an active object, but this stub defers
                // Awake to the next frame of EngineLoop.
                EngineLoop.waking.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Transform : Component
    {
        public Vector3 eulerAngles { get; private set; }

        public void Rotate(Vector3 eulers)
        {
            Vector3 e = eulerAngles;
            // Unity keeps a rotation and derives eulerAngles from it, while this stub adds each
            // axis and wraps it into 0 to 360, so -3 reads as 357.
            eulerAngles = new Vector3(Wrap(e.x + eulers.x), Wrap(e.y + eulers.y), Wrap(e.z + eulers.z));
        }

        static float Wrap(float degrees)
        {
            return (degrees % 360 + 360) % 360;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class MonoBehaviour : Component
    {
        internal readonly List<(string method, float due, float repeatRate)> invokes = new List<(string, float, float)>();

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add((methodName, Time.time + time, repeatRate));
        }
    }

    // The frame loop, as Unity runs it: each frame is one fixed step of 0.02 s of game time.
    public static class EngineLoop
    {
        public const float fixedDeltaTime = 0.02f;
        internal static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static int frames;

        public static void Run(float seconds)
        {
            for (int end = frames + (int)Math.Round(seconds / fixedDeltaTime); frames < end;)
            {
                Frame();
            }
        }

        static void Frame()
        {
            List<MonoBehaviour> woken = new List<MonoBehaviour>(waking);
            waking.Clear();
            behaviours.AddRange(woken);
            woken.ForEach(b => Call(b, "Awake"));
            Time.time = ++frames * fixedDeltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                Call(behaviour, "FixedUpdate");
                Call(behaviour, "Update");
                for (int i = 0; i < behaviour.invokes.Count; i++)
                {
                    var invoke = behaviour.invokes[i];
                    if (Time.time >= invoke.due - fixedDeltaTime / 2)
                    {
                        behaviour.invokes[i] = (invoke.method, invoke.due + invoke.repeatRate, invoke.repeatRate);
                        Call(behaviour, invoke.method);
                    }
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found != null)
            {
                found.Invoke(behaviour, null);
            }
        }
    }
}
