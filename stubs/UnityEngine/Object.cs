// Stand-in for the Unity engine (UnityEngine): not the real engine; only the members the game's scripts call, plus the host calls of Engine.
// This file: the scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, Camera, Renderer, AudioSource).
// The scene itself, the messages and the frame live in Engine.cs.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // No operator overloads: a destroyed object is not "== null" here, unlike Unity (plain C# reference semantics).
    public class Object
    {
        internal bool destroyed;       // gone for good
        internal bool pendingDestroy;  // Destroy was called; it takes effect at the end of the frame

        public virtual string name { get; set; }

        // Deferred to the end of the frame (see Engine.Frame); a no-op on null, destroyed or already pending objects.
        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        // A GameObject (the only kind the scripts instantiate): a new scene object named NAME(Clone) at the original's
        // position (components are not copied).
        public static Object Instantiate(Object original)
        {
            var gameObject = (GameObject)original;
            var copy = new GameObject(gameObject.name + "(Clone)");
            copy.transform.position = gameObject.transform.position;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;

        public Transform transform { get; }

        public GameObject() : this(true, "New Game Object") { }

        public GameObject(string name) : this(true, name) { }

        public GameObject(string name, params Type[] components) : this(true, name)
        {
            if (components == null) return;
            foreach (Type type in components) AddComponent(type);
        }

        // inScene false: a prefab placeholder (Resources.Load(path, typeof(GameObject))), outside the scene.
        internal GameObject(bool inScene, string name)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform();
            Attach(transform);
            if (inScene) Engine.AddObject(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Creates the component and sends it Awake at once.
        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (inScene && !destroyed) Engine.SendEngineMessage(component, "Awake");
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            component.seq = Engine.NextSeq();
            components.Add(component);
        }

        // The first component assignable to T, or null.
        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T found) return found;
            }
            return default(T);
        }

        // The first live scene object of that name (still found while its Destroy is pending), or null.
        public static GameObject Find(string name)
        {
            return Engine.FindObject(name);
        }

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, false, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, true, value);
        }
    }

    public class Component : Object
    {
        internal long seq;      // creation order
        internal bool started;  // Start was sent

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }

        public override string name
        {
            get { return gameObject == null ? null : gameObject.name; }
            set { if (gameObject != null) gameObject.name = value; }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>()
        {
            return gameObject == null ? default(T) : gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName)
        {
            if (gameObject != null) gameObject.SendMessage(methodName);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // The method is looked up like a message (most derived class first, private included) and must return IEnumerator.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMessage(GetType(), methodName, false, null);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Engine.Report(new MissingMethodException(GetType().Name, methodName), this, "StartCoroutine");
                return null;
            }
            object routine = Engine.InvokeMessage(this, method, false, null);
            return StartCoroutine(routine as IEnumerator);
        }

        // Runs the routine at once up to its first yield; Engine.Frame advances it after Update.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            var coroutine = new Coroutine(this, routine);
            coroutine.Advance();
            if (!coroutine.done) Engine.AddCoroutine(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }

        // Kept, never drawn.
        public Vector3 eulerAngles { get; set; }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = eulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return position - this.position;
        }
    }

    public class Camera : Behaviour
    {
        // The first live scene Camera, or null.
        public static Camera mainCamera { get { return Engine.FindFirstComponent<Camera>(); } }
    }

    public class Renderer : Component
    {
        private Material material_;

        public Material material
        {
            get
            {
                if (material_ == null) material_ = new Material { name = (name ?? "") + " (Instance)" };
                return material_;
            }
            set { material_ = value; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { if (value != null && value.Length > 0) material = value[0]; }
        }
    }

    // There is no sound device: Play plays nothing.
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }
}
