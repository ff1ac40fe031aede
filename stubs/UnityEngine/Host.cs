// The stand-in's host loop (no engine class): runs frames of 1/60 s with FixedUpdate every 0.02 s,
// coroutines, Invoke timers, physics messages and end-of-frame destruction; presses keys, holds axes,
// clicks buttons, drags sliders, prints the screen as text and clears everything between two runs.
// Also the engine's Time, Screen, Input and KeyCode, and CnControls' CnInputManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int stamp;
        static bool quitSent;
        internal static bool inFixed;
        internal static float fixedTime;

        /// <summary>Where the stand-in prints: the console unless the caller points it elsewhere.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Exceptions thrown by the scripts, logged as the engine would log them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; private set; }

        public static void Log(string line) { Output(line); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>One frame: Start, fixed steps with physics, Update, coroutines and timers, gizmos, end of frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixed = true;
                Broadcast("FixedUpdate");
                Guard(Physics.Step);
                Resume(c => c.wait is WaitForFixedUpdate);
                inFixed = false;
            }
            RunStarts();
            // No LateUpdate message is ever broadcast in this loop, whereas Unity calls LateUpdate
            // on active behaviours each frame after Update and the animators.
            Broadcast("Update");
            foreach (var a in components.OfType<Animator>().ToList())
                if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy) Guard(a.Update);
            SceneManager.Step();
            // A yielded IEnumerator is treated like yield null here: the parent resumes next frame
            // and the yielded enumerator is never run, whereas Unity runs it as a nested coroutine
            // and waits for it to finish.
            Resume(c => c.wait == null || (c.wait is WaitForSeconds && Time.time >= c.resumeAt) || (c.wait is Coroutine w && w.done)
                || (c.wait is AsyncOperation op && op.isDone) || c.wait is IEnumerator);
            foreach (var inv in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method, null);
            }
            Gizmos.BeginFrame();
            // OnDrawGizmos is broadcast every frame here; in Unity it is an editor drawing
            // callback that a built player never calls.
            Broadcast("OnDrawGizmos");
            // As in the engine, destruction comes before the end-of-frame coroutines.
            foreach (var d in destroys.Where(d => Time.time >= d.at).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Resume(c => c.wait is WaitForEndOfFrame);
            if (QuitRequested) ApplicationQuit();
        }

        public static void PressKey(KeyCode key)
        {
            Input.down.Add(key);
            Step();
            Input.down.Remove(key);
        }

        /// <summary>Holds a CnControls axis (Horizontal, Vertical, Pitch, Yaw) or button (Jump) at a value.</summary>
        public static void Hold(string name, float value) { CnControls.CnInputManager.values[name] = value; }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        static IEnumerable<GameObject> Ordered(bool includeInactive)
        {
            return objects.Where(o => o.transform.parent == null).SelectMany(o => Tree(o, includeInactive));
        }

        static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var x in Tree(child.gameObject, includeInactive)) yield return x;
        }

        static string OwnText(Component c)
        {
            var t = c.GetComponentInChildren<Text>();
            return t == null ? null : t.text;
        }

        /// <summary>Clicks the Nth (from 1) active, interactable button whose object name or own text is label.</summary>
        public static bool Tap(string label, int n = 1)
        {
            var button = Ordered(false).SelectMany(o => o.GetComponents<Button>())
                .Where(b => b.enabled && b.interactable && (b.name == label || OwnText(b) == label)).Skip(n - 1).FirstOrDefault();
            if (button == null) return false;
            Guard(button.onClick.Invoke);
            return true;
        }

        /// <summary>Drags the Nth active slider named label to value; its onValueChanged fires.</summary>
        public static bool Slide(string label, float value, int n = 1)
        {
            var slider = Ordered(false).SelectMany(o => o.GetComponents<Slider>()).Where(s => s.name == label).Skip(n - 1).FirstOrDefault();
            if (slider == null) return false;
            Guard(() => slider.value = value);
            return true;
        }

        public static GameObject Find(string name) { return Ordered(false).FirstOrDefault(o => o.name == name); }

        /// <summary>The active UI's texts, slider values and images in hierarchy order, then the world objects.</summary>
        public static string Screenshot()
        {
            var sb = new StringBuilder();
            var all = Ordered(false).ToList();
            foreach (var go in all.Where(o => o.transform is RectTransform))
                foreach (var c in go.components)
                {
                    string depth = new string(' ', Depth(go) * 2);
                    if (c is Text t && t.enabled) sb.AppendLine(depth + "text " + go.name + ": " + t.text);
                    else if (c is Slider s) sb.AppendLine(depth + "slider " + go.name + ": " + s.value.ToString("0.###", CultureInfo.InvariantCulture));
                    else if (c is Image i && i.enabled) sb.AppendLine(depth + "image " + go.name + ": " + (i.sprite != null ? i.sprite.name : "-"));
                }
            sb.AppendLine("-- world --");
            foreach (var go in all.Where(o => !(o.transform is RectTransform) && !(o.transform.root is RectTransform)))
                sb.AppendLine(new string(' ', Depth(go) * 2) + go.name + " " + go.transform.position);
            return sb.ToString();
        }

        static int Depth(GameObject go)
        {
            int d = 0;
            for (var t = go.transform.parent; t != null; t = t.parent) d++;
            return d;
        }

        public static void Quit() { QuitRequested = true; }

        /// <summary>Sends OnApplicationQuit once to every behaviour, as the engine does when the game quits.</summary>
        public static void ApplicationQuit()
        {
            if (quitSent) return;
            quitSent = true;
            QuitRequested = true;
            Broadcast("OnApplicationQuit", false);
        }

        /// <summary>Destroys every object and resets the stand-in's static state.</summary>
        public static void Clear()
        {
            foreach (var go in objects.ToList()) DestroyNow(go, false);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Errors.Clear();
            Input.down.Clear();
            CnControls.CnInputManager.values.Clear();
            Time.time = fixedTime = 0f;
            Time.frameCount = 0;
            QuitRequested = quitSent = false;
            Physics.Reset();
            SceneManager.Reset();
            RenderSettings.Reset();
            Advertisement.Reset();
            Gizmos.BeginFrame();
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name, whatever its access; exceptions are logged.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns an enumerator starts a coroutine here, Update included;
                // Unity turns only some messages, such as Start, into coroutines and refuses
                // others, such as Update.
                if (result is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
            }
            catch (Exception e) { Report(e); }
        }

        static void Broadcast(string message, bool activeOnly = true)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().Where(c => Method(c.GetType(), message) != null).ToList())
                if (!mb.destroyed && (!activeOnly || (mb.started && mb.enabled && mb.gameObject.activeInHierarchy)))
                    Call(mb, message, null);
        }

        static void RunStarts()
        {
            foreach (var mb in components.OfType<MonoBehaviour>().Where(c => c.awoken && !c.started).ToList())
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        /// <summary>The object's activeInHierarchy changed: Awake/OnEnable or OnDisable down its active subtree.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed || go.activeInHierarchy != active) continue;
                if (active) Awaken(mb);
                else if (mb.enabled && mb.awoken)
                {
                    Call(mb, "OnDisable", null);
                    StopCoroutines(mb, null);
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e);
                return;
            }
            c.wait = c.routine.Current;
            c.stamp = stamp;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds - 1e-5f;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            int now = ++stamp;
            coroutines.RemoveAll(c => c.done);
            foreach (var c in coroutines.ToList())
                if (!c.done && c.stamp < now && ready(c))
                {
                    if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                    else Advance(c);
                }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines)
                if (c.owner == owner && (routine == null || c.routine == routine)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, Time.time + delay)); }
        internal static void CancelInvoke(MonoBehaviour owner) { invokes.RemoveAll(i => i.owner == owner); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj) destroys.Add((obj, Time.time + delay));
        }

        /// <summary>
        /// Destruction here sends OnDisable but never OnDestroy, and a Transform passed in is
        /// silently ignored; Unity calls OnDestroy on each behaviour of a destroyed object and
        /// refuses to destroy a Transform, logging an error.
        /// </summary>
        static void DestroyNow(Object obj, bool messages = true)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (messages && go.activeInHierarchy) ActivationChanged(go, false);
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject, false);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (var c in go.components) Forget(c);
                go.components.Clear();
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (messages && c is MonoBehaviour mb && mb.enabled && mb.awoken && c.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                CancelInvoke(mb);
            }
            components.Remove(c);
            c.destroyed = true;
        }
    }

    public static class Time
    {
        static float frameTime;
        /// <summary>
        /// Time.time reads the frame clock even inside FixedUpdate, where it is already ahead of
        /// fixedTime; Unity returns Time.fixedTime when it is read from FixedUpdate.
        /// </summary>
        public static float time { get { return frameTime; } internal set { frameTime = value; } }
        /// <summary>
        /// Outside fixed steps this is always exactly 1/60 s, not the measured length of the last
        /// frame as in Unity.
        /// </summary>
        public static float deltaTime { get { return Host.inFixed ? fixedDeltaTime : Host.FrameTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return Host.fixedTime; } }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height start at a fixed 1024 by 768 and change only through Host.SetScreen,
        /// rather than following the real window as in Unity.
        /// </summary>
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
    }

    public enum KeyCode
    {
        None = 0, Space = 32, Escape = 27, Return = 13,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }
}

namespace CnControls
{
    /// <summary>Stand-in for CnControls' input manager: the axis and button values that the host holds.</summary>
    public static class CnInputManager
    {
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public static float GetAxis(string axisName) { return values.TryGetValue(axisName, out var v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }
    }
}
