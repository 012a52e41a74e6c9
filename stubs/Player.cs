// Stand-in for the Unity engine (not the real engine): Player is the stand-in's own hook for the example
// and the tests (it is not a Unity class). It registers scene builders, prefabs and Resources, sets the
// screen, platform, paths and seed, runs the frame loop (Start, FixedUpdate at each fixed step, Update, coroutines, OnGUI,
// deferred Destroy, pending LoadLevel), feeds input and reports what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>(); // scene and kept, creation order
        private static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<GuiItem> guiButtons = new List<GuiItem>();
        internal static readonly List<GuiItem> guiLabels = new List<GuiItem>();
        internal static string pendingScene;
        internal static int screenWidth = 480;
        internal static int screenHeight = 700;
        private static int _prefabDepth;
        private static double _fixedTime; // game time the fixed steps have reached
        private static List<MonoBehaviour> _pendingWake; // not null while a scene is being built

        static Player()
        {
            Platform = RuntimePlatform.WindowsEditor;
            DataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        public static RuntimePlatform Platform { get; set; }
        public static string DataPath { get; set; }
        public static bool IsQuitRequested { get; internal set; }
        public static string LoadedScene { get; private set; }

        public static int Seed
        {
            set { Random.seed = value; }
        }

        public static IList<GuiItem> GuiButtons
        {
            get { return guiButtons; }
        }

        public static IList<GuiItem> GuiLabels
        {
            get { return guiLabels; }
        }

        /// <summary>Active objects of the loaded scene and the kept ones, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.FindAll(go => !go.destroyed && go.activeInHierarchy); }
        }

        /// <summary>Destroys every object and clears scenes, resources, input, GUI, time and the log
        /// callback; screen 480x700, platform WindowsEditor. Seed and DataPath are kept.</summary>
        public static void Reset()
        {
            Application.logCallback = null;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            foreach (var go in prefabs.ToArray())
                DestroyNow(go);
            objects.Clear();
            prefabs.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            resources.Clear();
            guiButtons.Clear();
            guiLabels.Clear();
            pendingScene = null;
            _pendingWake = null;
            _prefabDepth = 0;
            Input.Reset();
            Time.frames = 0;
            _fixedTime = 0;
            Time.fixedDeltaTime = 0.02f;
            Application.targetFrameRate = 0;
            SetScreen(480, 700);
            Platform = RuntimePlatform.WindowsEditor;
            IsQuitRequested = false;
            LoadedScene = null;
        }

        /// <summary>build() makes the scene's objects; their Awake/OnEnable run after it returns.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        /// <summary>Objects made inside are prefabs: out of the scene, never found, updated or woken.</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            _prefabDepth++;
            try
            {
                return build();
            }
            finally
            {
                _prefabDepth--;
            }
        }

        public static void SetScreen(int width, int height)
        {
            screenWidth = width;
            screenHeight = height;
        }

        /// <summary>As Application.LoadLevel, applied at once.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Application.LoadLevel(name);
                return;
            }
            pendingScene = null;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.kept)
                    DestroyNow(go);
            LoadedScene = name;
            _pendingWake = new List<MonoBehaviour>();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            var wake = _pendingWake;
            _pendingWake = null;
            foreach (var behaviour in wake)
                Wake(behaviour);
            FlushDestroyed();
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void RunFrame()
        {
            Time.frames++;
            bool started;
            do
            {
                started = false;
                foreach (var behaviour in AllBehaviours())
                {
                    if (behaviour.started || !behaviour.awoken || !behaviour.enabledFlag || !IsLive(behaviour))
                        continue;
                    behaviour.started = started = true;
                    Messages.Send(behaviour, "Start");
                }
            } while (started);

            for (; _fixedTime + Time.fixedDeltaTime <= Time.now + 1e-6; _fixedTime += Time.fixedDeltaTime)
                SendToRunning("FixedUpdate");
            SendToRunning("Update");

            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.owner.destroyed)
                    coroutine.done = true;
                else if (!coroutine.done && IsLive(coroutine.owner) && coroutine.IsReady)
                    coroutine.Step();
            }
            coroutines.RemoveAll(c => c.done);

            guiButtons.Clear();
            guiLabels.Clear();
            // OnGUI goes out once per frame here, after Update and the coroutines; Unity can call
            // OnGUI several times in one frame, once for each GUI event.
            SendToRunning("OnGUI");

            FlushDestroyed();
            if (pendingScene != null)
                LoadScene(pendingScene);
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++)
                RunFrame();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Wait(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds * 60 - 1e-3));
        }

        /// <summary>Runs two frames: the press at the point, then the release (screen pixels, origin bottom left).</summary>
        public static void Tap(Vector2 screenPoint)
        {
            Input.position = screenPoint;
            Input.mouseHeld = true;
            RunFrame();
            Input.mouseHeld = false;
            RunFrame();
        }

        public static void TapWorld(Vector3 worldPoint)
        {
            Tap(Camera.main.WorldToScreenPoint(worldPoint));
        }

        /// <summary>Runs one frame with the key down.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.keys.Add(key);
            RunFrame();
            Input.keys.Remove(key);
        }

        /// <summary>A native message: GameObject.Find(objectName).SendMessage(method, arg).</summary>
        public static void SendMessage(string objectName, string method, string arg)
        {
            var go = GameObject.Find(objectName);
            if (go == null)
                Debug.LogError(string.Format("SendMessage: no active object named {0}", objectName));
            else
                go.SendMessage(method, arg);
        }

        /// <summary>Pausing sends OnApplicationFocus(false) and OnApplicationPause(true); resuming the reverse.</summary>
        public static void Pause(bool paused)
        {
            if (paused)
                SendToAwake("OnApplicationFocus", false);
            SendToAwake("OnApplicationPause", paused);
            if (!paused)
                SendToAwake("OnApplicationFocus", true);
        }

        public static void Quit()
        {
            // Only OnApplicationQuit goes out, and every object stays in place. A Unity player
            // that quits goes on to disable and destroy its objects after this message.
            SendToAwake("OnApplicationQuit");
        }

        /// <summary>One line an active object: name (x, y), then where it has them "sprite=FRAME alpha=A"
        /// (visible exSprite), "rot=Z" (non-zero rotation), "text=\"...\"" (visible TextMesh); then one line
        /// a GUI button / label of the last frame: button "TEXT" (x, y, w, h).</summary>
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var go in SceneObjects)
            {
                var p = go.transform.position;
                sb.AppendFormat("{0} ({1}, {2})", go.name, Num(p.x), Num(p.y));
                var visible = go.renderer != null && go.renderer.enabled;
                var sprite = go.GetComponent<exSprite>();
                if (sprite != null && visible)
                {
                    var element = sprite.GetCurrentElement();
                    sb.AppendFormat(" sprite={0} alpha={1}", element != null ? element.name : "(none)", Num(sprite.color.a));
                }
                var rotation = go.transform.eulerAngles.z;
                if (rotation != 0)
                    sb.AppendFormat(" rot={0}", Num(rotation));
                var text = go.GetComponent<TextMesh>();
                if (text != null && visible)
                    sb.AppendFormat(" text=\"{0}\"", Escape(text.text));
                sb.AppendLine();
            }
            foreach (var item in guiButtons)
                sb.AppendLine(GuiLine("button", item));
            foreach (var item in guiLabels)
                sb.AppendLine(GuiLine("label", item));
            return sb.ToString();
        }

        private static string GuiLine(string kind, GuiItem item)
        {
            var r = item.Rect;
            return string.Format("{0} \"{1}\" ({2}, {3}, {4}, {5})", kind, Escape(item.Text), Num(r.x), Num(r.y), Num(r.width), Num(r.height));
        }

        private static string Num(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static string Escape(string text)
        {
            return (text ?? "").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        // ---- engine internals ----

        internal static void Register(GameObject go)
        {
            go.isPrefab = _prefabDepth > 0;
            (go.isPrefab ? prefabs : objects).Add(go);
        }

        internal static bool IsLive(Behaviour behaviour)
        {
            return !behaviour.destroyed && !behaviour.gameObject.isPrefab && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>Awake then OnEnable - deferred while a scene is built, and until the object is active.</summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.destroyed || behaviour.gameObject.isPrefab)
                return;
            if (_pendingWake != null)
            {
                _pendingWake.Add(behaviour);
                return;
            }
            if (!behaviour.gameObject.activeInHierarchy)
                return;
            behaviour.awoken = true;
            Messages.Send(behaviour, "Awake");
            if (behaviour.enabledFlag && IsLive(behaviour))
                Messages.Send(behaviour, "OnEnable");
        }

        // Objects that become active wake (or get OnEnable); those that become inactive get OnDisable and
        // lose their coroutines.
        internal static void ChangeActive(GameObject go, bool value, bool recursive)
        {
            var tree = go.Subtree();
            var before = tree.ConvertAll(o => o.activeInHierarchy);
            go.activeFlag = value;
            if (recursive)
                foreach (var o in tree)
                    o.activeFlag = value;
            if (go.isPrefab || go.destroyed || _pendingWake != null)
                return;
            for (var i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == before[i])
                    continue;
                foreach (var behaviour in tree[i].Behaviours())
                {
                    if (before[i])
                    {
                        if (behaviour.awoken && behaviour.enabledFlag)
                            Messages.Send(behaviour, "OnDisable");
                        behaviour.StopAllCoroutines();
                    }
                    else if (!behaviour.awoken)
                        Wake(behaviour);
                    else if (behaviour.enabledFlag)
                        Messages.Send(behaviour, "OnEnable");
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go == null)
            {
                var component = obj as Component;
                if (component != null)
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.awoken && behaviour.enabledFlag && IsLive(behaviour))
                        Messages.Send(behaviour, "OnDisable");
                    component.gameObject.components.Remove(component);
                }
                obj.destroyed = true;
                return;
            }
            // Destroying an object here sends OnDisable but never OnDestroy, either to a removed
            // component or to the behaviours of a removed tree. Unity calls OnDestroy on destroyed
            // scripts.
            var tree = go.Subtree();
            foreach (var o in tree)
                foreach (var behaviour in o.Behaviours())
                    if (behaviour.awoken && behaviour.enabledFlag && IsLive(behaviour))
                        Messages.Send(behaviour, "OnDisable");
            foreach (var o in tree)
            {
                o.destroyed = true;
                foreach (var c in o.components)
                    c.destroyed = true;
                objects.Remove(o);
                prefabs.Remove(o);
            }
            go.transform.Attach(null);
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in queue)
                    DestroyNow(obj);
            }
        }

        private static List<MonoBehaviour> AllBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                list.AddRange(go.Behaviours());
            return list;
        }

        private static void SendToRunning(string message)
        {
            foreach (var behaviour in AllBehaviours())
                if (behaviour.started && behaviour.enabledFlag && IsLive(behaviour))
                    Messages.Send(behaviour, message);
        }

        private static void SendToAwake(string message, params object[] args)
        {
            foreach (var behaviour in AllBehaviours())
                if (behaviour.awoken && IsLive(behaviour))
                    Messages.Send(behaviour, message, args);
        }
    }
}
