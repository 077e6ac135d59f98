// Stand-in for the Unity engine: the objects, lifecycle and helpers that the project's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.all.Where(go => go.activeSelf).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            all.Add(this);
            foreach (Type type in components.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeSelf)
            {
                component.Wake();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            foreach (Component component in components.ToArray())
            {
                if (value)
                {
                    component.Wake();
                }
                else if (component is Behaviour behaviour && behaviour.enabled)
                {
                    component.Call("OnDisable");
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        bool awake;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Awake once, then OnEnable each time the component comes to life (private methods, found by name).
        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
            if (this is Behaviour behaviour && behaviour.enabled)
            {
                Call("OnEnable");
            }
        }

        /// <summary>
        /// Only Awake, OnEnable and OnDisable ever reach this in the stub; Unity also sends Start,
        /// Update and the other per-frame messages, which never run here.
        /// </summary>
        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (gameObject.activeSelf)
                {
                    Call(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 sizeDelta;
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        // A pinhole looking along +z with Unity's default vertical field of view of 60 degrees.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // The camera's rotation and field of view are not consulted in this stub, unlike
            // Unity, where both change the projection.
            Vector3 d = position - transform.position;
            float focal = Screen.height / 2f / (float)Math.Tan(Math.PI / 6);
            return new Vector3(Screen.width / 2f + focal * d.x / d.z, Screen.height / 2f + focal * d.y / d.z, d.z);
        }
    }

    public static class Screen
    {
        public static int width;
        public static int height;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public static class Resources
    {
        /// <summary>
        /// In this stub, any file matching the path with any extension yields an empty Texture2D
        /// named after the path; Unity loads the asset with its own type and contents.
        /// </summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            bool found = Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length > 0;
            return found ? new Texture2D { name = path } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        /// <summary>
        /// Unity's WaitForSeconds has no public seconds field; this stub exposes one so the delay
        /// can be read back.
        /// </summary>
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
