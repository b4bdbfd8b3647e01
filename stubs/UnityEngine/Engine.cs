// Stand-in for Unity's player loop: the scene's objects, the lifecycle messages, the frame loop
// (fixed frames of 0.02 s of game time), coroutines, Invoke, deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s and runs FixedUpdate once when timeScale is above zero,
        /// whereas Unity's frame length varies and FixedUpdate may run zero or several times in one
        /// frame.
        /// </summary>
        public const float frame = 0.02f;
        public static float timeScale = 1;
        public static float deltaTime => frame * timeScale;
        internal static float time { get; set; }
        internal static float unscaledTime { get; set; }
        internal static int frameCount { get; set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static bool buildingAsset;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string name, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static AsyncOperation pendingOp;

        internal static void Register(GameObject go)
        {
            if (buildingAsset) go.isAsset = true;
            else Objects.Add(go);
        }

        internal static void Reset()
        {
            foreach (var go in Objects.ToList()) DestroyNow(go);
            Objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
            scenes.Clear(); pendingScene = null; pendingOp = null;
            Time.timeScale = 1; Time.time = 0; Time.unscaledTime = 0; Time.frameCount = 0;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Host.Error(e); }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Guard(() => Messages.Call(mb, "Awake"));
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var t in go.transform.Walk(false).ToList())
                foreach (var c in t.gameObject.components.ToList())
                    if (!c.destroyed && t.gameObject.activeInHierarchy) Awake(c);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Objects.ToList().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static void Send(string message, bool startedOnly = true)
        {
            foreach (var mb in Live().ToList())
                if (!mb.destroyed && mb.awoken && mb.enabled && (mb.started || !startedOnly) && mb.gameObject.activeInHierarchy)
                    Guard(() => Messages.Call(mb, message));
        }

        internal static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.frame;
            Time.frameCount++;
            foreach (var mb in Live().ToList())
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Guard(() => Messages.Call(mb, "Start"));
                }
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
                Guard(() => Physics.Step(Time.deltaTime));
            }
            // No LateUpdate is sent in this loop, unlike Unity, which calls it after Update each
            // frame.
            Send("Update");
            TickCoroutines();
            TickInvokes();
            Guard(() => DG.Tweening.DOTween.Tick(Time.deltaTime));
            FlushDestroys();
            TickScene();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && c.root == routine)) c.done = true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && c == routine)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Host.Error(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = top.Current;
                if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        static void TickCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.until - 1e-4f,
                    AsyncOperation op => op.isDone,
                    _ => c.frame < Time.frameCount,
                };
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour mb, string name, float time, float repeat) =>
            invokes.Add((mb, name, Time.time + time, repeat));

        internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Any(i => i.mb == mb && i.name == name);

        /// <summary>Cancelled invokes lose their owner, so a tick walking the list skips and drops them.</summary>
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            for (int i = 0; i < invokes.Count; i++)
                if (invokes[i].mb == mb && invokes[i].name == name) invokes[i] = (null, name, 0, 0);
        }

        static void TickInvokes()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (inv.mb == null) { invokes.RemoveAt(i--); continue; }
                if (Time.time < inv.due - 1e-4f) continue;
                if (inv.repeat > 0) invokes[i] = (inv.mb, inv.name, inv.due + inv.repeat, inv.repeat);
                else invokes.RemoveAt(i--);
                Guard(() => Messages.Call(inv.mb, inv.name));
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                var obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && c != null && !(c is Transform)) DestroyComponent(c);
                else obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken) Guard(() => Messages.Call(mb, "OnDestroy"));
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            var all = go.transform.Walk(true).ToList();
            foreach (var t in all)
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken && !mb.destroyed) Guard(() => Messages.Call(mb, "OnDestroy"));
            go.transform.m_Parent?.children.Remove(go.transform);
            go.transform.m_Parent = null;
            foreach (var t in all)
            {
                foreach (var c in t.gameObject.components) c.destroyed = true;
                t.gameObject.destroyed = true;
                Objects.Remove(t.gameObject);
            }
        }

        internal static AsyncOperation LoadScene(string name, bool async)
        {
            pendingScene = name;
            pendingOp = async ? new AsyncOperation() : null;
            return pendingOp;
        }

        static void TickScene()
        {
            if (pendingScene == null) return;
            // An async load shows progress 0.9 for one frame and then loads, whereas Unity's
            // progress rises with the actual loading.
            if (pendingOp != null && pendingOp.progress < 0.9f) { pendingOp.progress = 0.9f; return; }
            string name = pendingScene;
            var op = pendingOp;
            pendingScene = null; pendingOp = null;
            DoLoad(name);
            if (op != null) { op.progress = 1; op.isDone = true; }
        }

        internal static void DoLoad(string name)
        {
            foreach (var go in Objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
            // By this point the old scene's objects are already gone even when the name is
            // unknown, unlike Unity, which logs the error and keeps the current scene.
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Host.Print("[scene] " + name);
            Guard(build);
            FlushDestroys();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadScene(sceneName, true);
    }
}
