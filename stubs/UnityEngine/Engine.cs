// Stand-in for the Unity engine (UnityEngine): not the real engine; only the members the game's scripts call, plus the host calls of Engine.
// This file: Engine, the engine side that Unity would be (the scene, the messages, the frame) with the calls a host program makes
// (RegisterScene, Reset, Frame, Run, Click, Pick, Screen, IsQuit, Objects, Exceptions), and Application.
// A recorded GUI control is the nested class Engine.Control.
//
// A frame (Engine.Frame), in order:
//   1. game time advances by FrameTime; the queued click (if any) becomes this frame's input (mouse moved to it, GetMouseButtonUp);
//   2. queued picks: OnMouseUpAsButton to the scene object of that name;
//   3. Start for components not yet started;
//   4. Update on every live component;
//   5. coroutines whose wait is over advance; iTween drivers tick;
//   6. OnGUI on every live component, topmost (lowest GUI.depth of the previous frame) first; a pending left click goes to the
//      first enabled Button/Toggle/Slider/SelectionGrid cell that holds its point;
//   7. pending Destroys (OnDestroy), then pending level loads; the recorded controls become Screen; the click is cleared.
// Exceptions thrown by the scripts' messages are logged to standard error and kept in Exceptions, as Unity logs and goes on.

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.1f;

        // A control drawn by a GUI call. Rect is on the screen (after the offsets of groups and windows).
        public class Control
        {
            public string Kind { get; set; }
            public string Text { get; set; }
            public string Tooltip { get; set; }
            public Rect Rect { get; set; }
            public bool Enabled { get; set; }
        }

        private struct PendingClick
        {
            public Vector2 Point;
            public int Button;
        }

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>(); // name, additive
        private static readonly Queue<PendingClick> clicks = new Queue<PendingClick>();
        private static readonly List<string> picks = new List<string>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        private static readonly Dictionary<Component, int> depths = new Dictionary<Component, int>();
        private static readonly List<Exception> exceptions = new List<Exception>();
        private static List<Control> screen = new List<Control>();
        private static long seq;

        // This frame's input.
        private static bool hasClick;
        private static int clickButton;
        private static bool clickConsumed;
        internal static Vector2 ClickPoint { get; private set; }

        // The controls of the behaviour whose OnGUI is running, else null.
        private static List<Control> drawing;

        internal static long FrameCount { get; private set; }
        internal static double GameTime { get { return FrameCount * (double)FrameTime; } }

        // The controls of the last completed frame, in drawing order: behaviours from the highest GUI.depth (bottom) to the lowest
        // (topmost), ties in creation order; each behaviour's controls in the order it drew them.
        public static IReadOnlyList<Control> Screen { get { return screen; } }

        public static bool IsQuit { get; private set; }

        // The live scene objects (a snapshot).
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        // Exceptions thrown by the scripts' messages, coroutines and iTween updates since Reset (each also written to standard error).
        public static IReadOnlyList<Exception> Exceptions { get { return exceptions; } }

        // Application.LoadLevel(name) and LoadLevelAdditive(name) run this builder at the end of the frame.
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Forgets every scene object without sending messages and clears everything pending; time 0, mouse at (0,0).
        // Registered scenes are kept.
        public static void Reset()
        {
            foreach (GameObject gameObject in objects)
            {
                gameObject.destroyed = true;
                foreach (Component component in gameObject.components) component.destroyed = true;
            }
            objects.Clear();
            pendingDestroys.Clear();
            pendingLoads.Clear();
            clicks.Clear();
            picks.Clear();
            foreach (Coroutine coroutine in coroutines) coroutine.done = true;
            coroutines.Clear();
            tickers.Clear();
            depths.Clear();
            exceptions.Clear();
            screen = new List<Control>();
            drawing = null;
            hasClick = false;
            clickConsumed = false;
            ClickPoint = new Vector2(0, 0);
            FrameCount = 0;
            IsQuit = false;
            Event.current.mousePosition = new Vector2(0, 0);
            GUI.ResetState(0);
        }

        // Queues a click for the next frame (one click per frame; further clicks wait for the frames after).
        public static void Click(float x, float y, int button = 0)
        {
            clicks.Enqueue(new PendingClick { Point = new Vector2(x, y), Button = button });
        }

        // Queues OnMouseUpAsButton for the scene object of that name, sent in the next frame.
        public static void Pick(string objectName)
        {
            picks.Add(objectName);
        }

        // Runs ceil(seconds / FrameTime) frames, at least 1, stopping early once IsQuit.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / (double)FrameTime - 1e-4));
            for (int i = 0; i < frames && !IsQuit; i++) Frame();
        }

        // One frame (see the top of this file). Does nothing once IsQuit.
        public static void Frame()
        {
            if (IsQuit) return;
            List<Control> frameScreen = null;
            try
            {
                // 1. time and input
                FrameCount++;
                if (clicks.Count > 0)
                {
                    PendingClick click = clicks.Dequeue();
                    hasClick = true;
                    clickButton = click.Button;
                    clickConsumed = click.Button != 0; // only a left click goes to the controls
                    ClickPoint = click.Point;
                    Event.current.mousePosition = click.Point;
                }

                // 2. picks
                string[] picked = picks.ToArray();
                picks.Clear();
                foreach (string name in picked)
                {
                    GameObject target = FindObject(name);
                    if (target != null) target.SendMessage("OnMouseUpAsButton");
                }

                // 3. Start
                foreach (Component component in LiveComponents()) EnsureStarted(component);

                // 4. Update
                foreach (Component component in LiveComponents())
                {
                    if (!IsAlive(component) || !IsEnabled(component)) continue;
                    MethodInfo update = FindMessage(component.GetType(), "Update", false, null);
                    if (update == null) continue;
                    EnsureStarted(component);
                    if (IsAlive(component)) InvokeMessage(component, update, false, null);
                }

                // 5. coroutines and iTween drivers
                foreach (Coroutine coroutine in coroutines.ToArray())
                {
                    if (coroutine.done) continue;
                    if (!IsAlive(coroutine.owner)) coroutine.done = true;
                    else if (coroutine.Ready()) coroutine.Advance();
                }
                coroutines.RemoveAll(c => c.done);
                foreach (Func<bool> ticker in tickers.ToArray())
                {
                    bool more;
                    try
                    {
                        more = ticker();
                    }
                    catch (Exception e)
                    {
                        Report(e, null, "iTween");
                        more = false;
                    }
                    if (!more) tickers.Remove(ticker);
                }

                // 6. OnGUI
                frameScreen = RunOnGUI();

                // 7. end of frame
                ProcessDestroys();
                ProcessLoads();
            }
            finally
            {
                drawing = null;
                if (frameScreen != null) screen = frameScreen;
                hasClick = false;
                clickConsumed = false;
            }
        }

        private static List<Control> RunOnGUI()
        {
            var visits = new List<Component>();
            foreach (Component component in LiveComponents())
            {
                if (IsEnabled(component) && FindMessage(component.GetType(), "OnGUI", false, null) != null) visits.Add(component);
            }
            // Topmost first: the lowest depth set in the previous frame; OrderBy is stable, so ties keep creation order.
            visits = visits.OrderBy(PreviousDepth).ToList();

            var drawn = new List<Tuple<Component, int, List<Control>>>();
            foreach (Component component in visits)
            {
                if (!IsAlive(component)) continue;
                EnsureStarted(component);
                if (!IsAlive(component)) continue;
                GUI.ResetState(PreviousDepth(component));
                var controls = new List<Control>();
                drawing = controls;
                try
                {
                    InvokeMessage(component, FindMessage(component.GetType(), "OnGUI", false, null), false, null);
                }
                finally
                {
                    drawing = null;
                }
                depths[component] = GUI.depth;
                drawn.Add(Tuple.Create(component, GUI.depth, controls));
            }
            return drawn.OrderByDescending(d => d.Item2).ThenBy(d => d.Item1.seq).SelectMany(d => d.Item3).ToList();
        }

        private static int PreviousDepth(Component component)
        {
            int depth;
            return depths.TryGetValue(component, out depth) ? depth : 0;
        }

        // ---- the scene ----

        internal static long NextSeq()
        {
            return ++seq;
        }

        internal static void AddObject(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        internal static GameObject FindObject(string name)
        {
            foreach (GameObject gameObject in objects)
            {
                if (gameObject.name == name) return gameObject;
            }
            return null;
        }

        internal static T FindFirstComponent<T>() where T : Component
        {
            foreach (Component component in LiveComponents())
            {
                if (component is T found) return found;
            }
            return null;
        }

        // Every component of the live scene objects, in creation order.
        private static List<Component> LiveComponents()
        {
            var result = new List<Component>();
            foreach (GameObject gameObject in objects)
            {
                foreach (Component component in gameObject.components)
                {
                    if (!component.destroyed) result.Add(component);
                }
            }
            result.Sort((a, b) => a.seq.CompareTo(b.seq));
            return result;
        }

        private static bool IsAlive(Component component)
        {
            return component != null && !component.destroyed && component.gameObject != null
                && component.gameObject.inScene && !component.gameObject.destroyed;
        }

        private static bool IsEnabled(Component component)
        {
            return !(component is Behaviour behaviour) || behaviour.enabled;
        }

        private static void EnsureStarted(Component component)
        {
            if (component.started || !IsAlive(component) || !IsEnabled(component)) return;
            component.started = true;
            MethodInfo start = FindMessage(component.GetType(), "Start", false, null);
            if (start == null) return;
            object result = InvokeMessage(component, start, false, null);
            if (result is IEnumerator routine && component is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj == null || obj.destroyed || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            pendingDestroys.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            obj.pendingDestroy = true;
            if (obj is GameObject gameObject)
            {
                if (gameObject.inScene)
                {
                    foreach (Component component in gameObject.components.ToArray())
                    {
                        if (!component.destroyed) SendEngineMessage(component, "OnDestroy");
                    }
                }
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                    depths.Remove(component);
                }
                gameObject.destroyed = true;
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    obj.pendingDestroy = false; // a GameObject keeps its Transform
                    return;
                }
                if (IsAlive(component)) SendEngineMessage(component, "OnDestroy");
                component.destroyed = true;
                depths.Remove(component);
                if (component.gameObject != null) component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static void QueueLoad(string name, bool additive)
        {
            pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
        }

        // Loads queued by builders or by OnDestroy wait for the next frame.
        private static void ProcessLoads()
        {
            KeyValuePair<string, bool>[] loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (KeyValuePair<string, bool> load in loads)
            {
                Action build;
                if (load.Key == null || !scenes.TryGetValue(load.Key, out build))
                    throw new InvalidOperationException("Application.LoadLevel: no scene registered under the name '" + load.Key + "'");
                if (!load.Value)
                {
                    // Objects created by these OnDestroy callbacks belong to the new scene.
                    foreach (GameObject gameObject in objects.ToArray()) DestroyNow(gameObject);
                }
                build();
            }
        }

        internal static void Quit()
        {
            if (IsQuit) return;
            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (!component.destroyed) SendEngineMessage(component, "OnApplicationQuit");
                }
            }
            IsQuit = true;
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            coroutines.Add(coroutine);
        }

        // A driver ticked once a frame (step 5) until it returns false; used by iTween.
        internal static void AddTicker(Func<bool> ticker)
        {
            tickers.Add(ticker);
        }

        internal static bool IsAlive(GameObject gameObject)
        {
            return gameObject != null && gameObject.inScene && !gameObject.destroyed;
        }

        // ---- input and GUI ----

        internal static bool MouseButtonUp(int button)
        {
            return hasClick && clickButton == button;
        }

        internal static void UseClick()
        {
            if (hasClick) clickConsumed = true;
        }

        // The pending left click, if its point is in rect and nothing took it yet, during OnGUI.
        internal static bool TakeClick(Rect rect)
        {
            if (drawing == null || !hasClick || clickConsumed || !rect.Contains(ClickPoint)) return false;
            clickConsumed = true;
            return true;
        }

        internal static void RecordControl(Control control)
        {
            if (drawing != null) drawing.Add(control);
        }

        // ---- messages ----

        private static readonly Dictionary<Tuple<Type, string, bool, Type>, MethodInfo> messageCache =
            new Dictionary<Tuple<Type, string, bool, Type>, MethodInfo>();

        // Looked up from the most derived class upwards (public or not, instance, declared there); the engine's own classes are
        // not searched. With a value: a one-parameter method that accepts it first, else a parameterless one; without: the reverse.
        internal static MethodInfo FindMessage(Type type, string name, bool withValue, object value)
        {
            Type valueType = value == null ? null : value.GetType();
            var key = Tuple.Create(type, name, withValue, valueType);
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && t != typeof(object); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition) continue;
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0) none = none ?? method;
                    else if (parameters.Length == 1 && Accepts(parameters[0].ParameterType, withValue ? valueType : null)) one = one ?? method;
                }
                found = withValue ? (one ?? none) : (none ?? one);
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        private static bool Accepts(Type parameterType, Type valueType)
        {
            if (valueType == null) return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
            return parameterType.IsAssignableFrom(valueType);
        }

        // Calls the message; an exception inside is reported (standard error and Exceptions) and null returned, as Unity logs it.
        internal static object InvokeMessage(Component component, MethodInfo method, bool withValue, object value)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = null;
            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;
                arguments = new[] { withValue ? value : (type.IsValueType ? Activator.CreateInstance(type) : null) };
            }
            try
            {
                return method.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e, component, method.Name);
                return null;
            }
        }

        internal static void SendEngineMessage(Component component, string name)
        {
            MethodInfo method = FindMessage(component.GetType(), name, false, null);
            if (method != null) InvokeMessage(component, method, false, null);
        }

        // To each component of a live scene object that has the method; no receiver is silently nothing.
        internal static void SendMessage(GameObject gameObject, string name, bool withValue, object value)
        {
            if (!IsAlive(gameObject) || name == null) return;
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component.destroyed) continue;
                MethodInfo method = FindMessage(component.GetType(), name, withValue, value);
                if (method != null) InvokeMessage(component, method, withValue, value);
            }
        }

        internal static void Report(Exception exception, Object where, string what)
        {
            exceptions.Add(exception);
            string place = where == null ? what : where.GetType().Name + "." + what + " on '" + where.name + "'";
            Console.Error.WriteLine("Exception in " + place + ": " + exception);
        }
    }

    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        // At the end of the frame every scene object is destroyed (OnDestroy), then the scene registered under that name is built.
        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }

        // At the end of the frame the scene registered under that name is built beside the existing objects.
        public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }

        // OnApplicationQuit to every component of every live object, then Engine.IsQuit.
        public static void Quit() { Engine.Quit(); }
    }
}
