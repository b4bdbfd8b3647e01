// Stand-in for what the Unity player and the device do around the game: the scene list, the frame
// loop, and the touch screen and text screen, driven by one command a line (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static TextWriter Out = Console.Out;
        public static readonly List<Exception> Errors = new List<Exception>();
        internal static bool quit;
        public static bool HasQuit => quit;

        public static void Print(string line) => Out.WriteLine(line);

        internal static void Error(Exception e)
        {
            Errors.Add(e);
            Print("[exception] " + e);
        }

        /// <summary>Forgets every object, scene and timer, as a fresh start of the player.</summary>
        public static void Reset()
        {
            Engine.Reset();
            DG.Tweening.DOTween.KillAll();
            Resources.cache.Clear();
            Physics.Reset();
            Debug.unityLogger.logEnabled = true;
            Errors.Clear();
            quit = false;
        }

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

        /// <summary>Loads the first scene at once, as the player does at launch.</summary>
        public static void LoadFirstScene(string name) => Engine.DoLoad(name);

        /// <summary>Places a prefab into the scene under its own name, as a scene object.</summary>
        public static GameObject Spawn(string path)
        {
            var prefab = Resources.Load(path) as GameObject ?? throw new FileNotFoundException("no prefab at Resources/" + path);
            var go = Object.Instantiate(prefab);
            go.name = prefab.name;
            return go;
        }

        public static void Frame() => Engine.Frame();

        public static void Wait(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.frame); n > 0 && !quit; n--) Engine.Frame();
        }

        public static void Run(TextReader input)
        {
            string line;
            while (!quit && (line = input.ReadLine()) != null) Command(line);
        }

        public static void Command(string line)
        {
            int hash = line.IndexOf('#');
            string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            Print("> " + string.Join(" ", w));
            float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            switch (w[0])
            {
                case "quit": quit = true; return;
                case "wait": Wait(F(1)); return;
                case "show": Show(w.Length > 1 ? w[1] : null); return;
                case "tap":
                    if (Pick<Button>(w[1]) is Button b)
                    {
                        string why = Blocked(b);
                        if (why != null) { Print(w[1] + ": can't tap, " + why); return; }
                        // Calls onClick directly after the checks above, where Unity's EventSystem
                        // would raycast the touch and send pointer events first.
                        b.onClick.Invoke();
                    }
                    break;
                case "type":
                    if (Pick<InputField>(w[1]) is InputField input) input.text = string.Join(" ", w.Skip(2));
                    break;
                case "slide":
                    if (Pick<Slider>(w[1]) is Slider s) s.value = F(2);
                    break;
                case "press": case "drag": case "release":
                    if (Pick<Transform>(w[1]) is Transform t)
                    {
                        // The events go straight to the named object's own handlers, with no
                        // raycast and no passing up to parents as Unity's EventSystem does.
                        var e = new PointerEventData { position = new Vector2(F(2), F(3)) };
                        foreach (var c in t.gameObject.components.ToList())
                        {
                            if (w[0] == "press" && c is IPointerDownHandler d) d.OnPointerDown(e);
                            if (w[0] == "drag" && c is IDragHandler g) g.OnDrag(e);
                            if (w[0] == "release" && c is IPointerUpHandler u) u.OnPointerUp(e);
                        }
                    }
                    break;
                default: Print("unknown command: " + w[0]); return;
            }
            Engine.Frame();
        }

        static T Pick<T>(string path) where T : Component
        {
            var found = Engine.Objects.Where(g => g.activeInHierarchy && (g.transform.Path == path || g.transform.Path.EndsWith("/" + path)))
                .Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
            if (found.Count == 1) return found[0];
            Print(found.Count == 0 ? path + ": no active " + typeof(T).Name + " there"
                : path + ": several match: " + string.Join(", ", found.Select(c => c.transform.Path)));
            return null;
        }

        static bool OffScreen(Transform t)
        {
            if (!(t is RectTransform) || t.GetComponentInParentCanvas() == null) return false;
            Vector3 p = t.position;
            return p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height;
        }

        static bool Hidden(Transform t)
        {
            for (var x = t; x != null; x = x.parent)
                if (x.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha <= 0) return true;
            return OffScreen(t);
        }

        static string Blocked(Selectable s)
        {
            if (!s.interactable) return "not interactable";
            for (var x = s.transform; x != null; x = x.parent)
                if (x.GetComponent<CanvasGroup>() is CanvasGroup g && (!g.interactable || !g.blocksRaycasts))
                    return "blocked by the CanvasGroup on " + x.Path;
            return Hidden(s.transform) ? "not on the screen" : null;
        }

        static void Show(string path)
        {
            IEnumerable<Transform> roots = Engine.Objects.Where(g => g.transform.parent == null && g.activeSelf).Select(g => g.transform);
            if (path != null) roots = Engine.Objects.Where(g => g.activeInHierarchy && (g.transform.Path == path || g.transform.Path.EndsWith("/" + path))).Select(g => g.transform);
            foreach (var root in roots.ToList())
                foreach (var t in root.Walk(false))
                {
                    if (path == null && (t.GetComponentInParentCanvas() == null || Hidden(t))) continue;
                    var go = t.gameObject;
                    var parts = new List<string>();
                    if (go.GetComponent<Text>() is Text text) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
                    if (go.GetComponent<Image>() is Image img && img.sprite != null) parts.Add("[" + img.sprite.name + "]");
                    if (go.GetComponent<Button>() is Button b) parts.Add(Blocked(b) is string why ? "(button: " + why + ")" : "(button)");
                    if (go.GetComponent<Slider>() is Slider s) parts.Add("slider=" + s.value.ToString("0.###", CultureInfo.InvariantCulture));
                    if (go.GetComponent<InputField>() is InputField f) parts.Add("input=\"" + f.text + "\"");
                    if (path != null)
                    {
                        if (go.GetComponent<MeshFilter>()?.mesh is Mesh m) parts.Add("mesh=" + m.name);
                        if (!(t is RectTransform)) parts.Add("pos=" + t.position);
                    }
                    if (parts.Count > 0 || path != null) Print((t.Path + " " + string.Join(" ", parts)).TrimEnd());
                }
            if (path == null)
                foreach (var a in Engine.Objects.SelectMany(g => g.components.OfType<AudioSource>()).Where(a => a.isPlaying))
                    Print("sound: " + a.clip.name + (a.loop ? " (loop)" : ""));
        }

        static Canvas GetComponentInParentCanvas(this Transform t)
        {
            for (var x = t; x != null; x = x.parent)
                if (x.GetComponent<Canvas>() is Canvas c) return c;
            return null;
        }
    }
}
