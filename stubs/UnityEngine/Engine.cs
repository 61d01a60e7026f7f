// Stand-in for the engine's player loop, and the one file that offers the start what the engine's player,
// its scene and asset files and the device would: scenes, prefabs, assets, blank art, input and running frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s of unscaled time, unlike the engine, whose frame length
        /// varies.
        /// </summary>
        private const double FrameSeconds = 1d / 60d;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Object> endOfFrameDestroys = new List<Object>();
        private static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        private static readonly Queue<Action> inputFrames = new Queue<Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static List<Action> nextFrame = new List<Action>();
        private static bool building;
        private static int frameDepth;
        private static string pendingLoad;
        private static long timerSequence;

        internal static System.Random random = new System.Random(0);
        internal static Touch[] touches = new Touch[0];
        internal static bool backDown;
        internal static int frameCount;
        internal static int activeSceneIndex = -1;

        /// <summary>Per-frame observers, run after the Update messages.</summary>
        internal static event Action FrameUpdate;

        /// <summary>Raised by Reset, so the services' stand-ins drop their state too.</summary>
        internal static event Action Cleared;

        /// <summary>Exceptions thrown by the game's code during messages, callbacks and coroutines; the engine logs them and goes on.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>True once Application.Quit has run.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Drops every scene, object, timer and input, and starts time again at 0 with the given random seed.</summary>
        public static void Reset(int seed = 0)
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            Cleared?.Invoke();
            objects.Clear();
            scenes.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            timers.Clear();
            endOfFrameDestroys.Clear();
            asyncLoads.Clear();
            inputFrames.Clear();
            contacts.Clear();
            nextFrame.Clear();
            Errors.Clear();
            pendingLoad = null;
            QuitRequested = false;
            frameCount = 0;
            activeSceneIndex = -1;
            touches = new Touch[0];
            backDown = false;
            random = new System.Random(seed);
            Time.Reset();
            Screen.orientation = ScreenOrientation.Portrait;
            Social.Active = null;
        }

        public static void AddScene(string name, int buildIndex, Action build) => scenes[name] = (buildIndex, build);

        /// <summary>An object outside every scene, as a prefab file is: it gets no messages until copied.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isAsset = true };

        /// <summary>An asset as its file loads: fields filled first, then Awake.</summary>
        public static T Asset<T>(Action<T> fill = null) where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = typeof(T).Name;
            fill?.Invoke(asset);
            Send(asset, "Awake");
            return asset;
        }

        public static Sprite Sprite(string name) => new Sprite { name = name };

        public static AudioClip Clip(string name, float seconds) => new AudioClip { name = name, seconds = seconds };

        public static AudioMixer Mixer(string name) => new AudioMixer { name = name };

        public static float MixerValue(AudioMixer mixer, string parameter) => mixer.values.TryGetValue(parameter, out var v) ? v : 0f;

        public static RuntimeAnimatorController AnimatorController(string name) => new RuntimeAnimatorController { name = name };

        /// <summary>When the trigger is set on the animator, its clip ends after clipSeconds and sends the method to the object.</summary>
        public static void AnimationEvent(Animator animator, string trigger, float clipSeconds, string method) =>
            animator.events.Add(new Animator.ClipEvent { trigger = trigger, seconds = clipSeconds, method = method });

        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds * 60 - 1e-4));

        /// <summary>Runs frames until the condition holds, at most maxSeconds of unscaled time.</summary>
        public static bool WaitUntil(Func<bool> condition, float maxSeconds)
        {
            for (var i = 0; i < maxSeconds * 60 && !QuitRequested; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>A finger down at from on the next frame and lifted at to on the frame after; runs both.</summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            inputFrames.Enqueue(() => touches = new[] { new Touch { phase = TouchPhase.Began, position = from } });
            inputFrames.Enqueue(() => touches = new[] { new Touch { phase = TouchPhase.Ended, position = to } });
            Step(2);
        }

        /// <summary>The phone's back key, down for one frame; runs it.</summary>
        public static void Back()
        {
            inputFrames.Enqueue(() => backDown = true);
            Step();
        }

        /// <summary>True for a button or toggle that is active, interactable and under canvas groups that all
        /// block raycasts.</summary>
        public static bool CanTap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) return false;
            }
            var selectable = go.GetComponent<Selectable>();
            return selectable != null && selectable.interactable;
        }

        /// <summary>Clicks the button or flips the toggle at the path, if it can be tapped.</summary>
        public static bool Tap(string path)
        {
            var go = Find(path);
            // Only the object's own state and its canvas groups decide. Unlike a tap through the
            // engine's event system, a graphic lying over the button does not block it.
            if (!CanTap(go)) return false;
            var selectable = go.GetComponent<Selectable>();
            frameDepth++;
            try
            {
                if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn;
                else ((Button)selectable).Click();
            }
            finally
            {
                frameDepth--;
            }
            FinishDestroysAndLoad();
            return true;
        }

        /// <summary>The object at a path of names from a scene root, such as "Canvas/MainMenu/Start".</summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var current = Roots.FirstOrDefault(r => r.name == names[0]);
            foreach (var name in names.Skip(1))
            {
                if (current == null) return null;
                current = current.transform.children.Select(c => c.gameObject).FirstOrDefault(c => c.name == name);
            }
            return current;
        }

        internal static IEnumerable<GameObject> Roots => SceneObjects().Where(go => go.transform.parent == null);

        internal static void Register(GameObject go) => objects.Add(go);

        internal static bool InScene(GameObject go) => !go.destroyed && !go.transform.root.gameObject.isAsset;

        internal static List<GameObject> SceneObjects() => objects.Where(InScene).ToList();

        internal static void Log(Exception e)
        {
            if (e is TargetInvocationException { InnerException: not null } t) e = t.InnerException;
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Log(e); }
        }

        internal static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null) return;
            foreach (var handler in handlers.GetInvocationList())
                Guard(() => handler.DynamicInvoke(args));
        }

        /// <summary>Calls a message by name, whatever its access, first match up the class chain.</summary>
        internal static object Send(Object target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (Exception e) { Log(e); return null; }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed) Send(mb, message, args);
        }

        internal static void WakeCopy(GameObject go)
        {
            if (!building && InScene(go)) Wake(go, false);
        }

        internal static void WakeActivated(GameObject go)
        {
            if (!building && InScene(go) && go.activeInHierarchy) Wake(go, true);
        }

        private static void Wake(GameObject go, bool reenable)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (mb.awoken)
                {
                    if (reenable && mb.enabled) Send(mb, "OnEnable");
                    continue;
                }
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
                pendingStarts.Add(mb);
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject, reenable);
        }

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => !c.done && c.stack.Contains(routine)).ToList())
            {
                while (co.stack.Count > 0 && co.stack.Pop() != routine) { }
                if (co.stack.Count == 0) co.done = true;
                else WaitFrame(co);
            }
        }

        private static void WaitFrame(Coroutine co)
        {
            var frame = frameCount;
            co.wait = () => frameCount > frame;
        }

        private static void Advance(Coroutine co)
        {
            co.wait = null;
            while (!co.done)
            {
                if ((object)co.owner != null && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy))
                {
                    co.done = true;
                    break;
                }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Log(e);
                    co.done = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        var until = Time.timeValue + w.seconds;
                        co.wait = () => Time.timeValue >= until - 1e-6;
                        return;
                    case CustomYieldInstruction c:
                        if (!c.keepWaiting) continue;
                        co.wait = () => !c.keepWaiting;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        co.wait = () => other.done;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.wait = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        WaitFrame(co);
                        return;
                }
            }
        }

        /// <summary>Runs the action after the given seconds of scaled game time.</summary>
        internal static IDisposable Schedule(double seconds, Action action)
        {
            var timer = new Timer { due = Time.timeValue + seconds, action = action, sequence = timerSequence++ };
            timers.Add(timer);
            return timer;
        }

        internal static void NextFrame(Action action) => nextFrame.Add(action);

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) Schedule(t, () => DestroyNow(obj));
            else if (frameDepth > 0) endOfFrameDestroys.Add(obj);
            else DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                    foreach (var c in go.components.ToList())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                    foreach (var c in go.components) c.destroyed = true;
                    go.destroyed = true;
                    go.transform.parent?.children.Remove(go.transform);
                    objects.Remove(go);
                    go.RaiseDestroyed();
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    c.destroyed = true;
                    c.gameObject?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        internal static void LoadScene(string name)
        {
            // Called outside a frame, the scene is built at once; inside one, it is built at that
            // frame's end. The engine instead finishes LoadScene on the next frame.
            if (frameDepth > 0) pendingLoad = name;
            else LoadNow(name);
        }

        internal static void LoadScene(int buildIndex) => LoadScene(scenes.First(s => s.Value.index == buildIndex).Key);

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            asyncLoads.Add(op);
            return op;
        }

        private static void LoadNow(string name)
        {
            var scene = scenes[name];
            foreach (var go in Roots.Where(r => !r.keep).ToList()) DestroyNow(go);
            activeSceneIndex = scene.index;
            building = true;
            try { scene.build(); }
            finally { building = false; }
            foreach (var root in Roots.ToList()) Wake(root, false);
        }

        internal static void Quit()
        {
            Console.WriteLine("Application.Quit");
            foreach (var go in SceneObjects()) SendToObject(go, "OnApplicationQuit");
            // Quitting only stops later Step calls. Objects are not destroyed and get no OnDisable
            // or OnDestroy, as they would in a closing player.
            QuitRequested = true;
        }

        private static void Frame()
        {
            frameDepth++;
            try
            {
                frameCount++;
                Time.Advance(FrameSeconds);
                var actions = nextFrame;
                nextFrame = new List<Action>();
                foreach (var action in actions) Guard(action);
                if (inputFrames.Count > 0) inputFrames.Dequeue()();
                RunStarts();
                RunUpdates();
                Raise(FrameUpdate);
                RunCoroutines();
                RunTimers();
                RunStarts();
                // Movement and trigger messages come last, after Update, coroutines and timers,
                // whereas the engine runs its physics step and trigger callbacks before Update. No
                // FixedUpdate is sent.
                RunPhysics();
            }
            finally
            {
                frameDepth--;
            }
            FinishDestroysAndLoad();
            // Loads run one at a time, as the engine's do: one held at 0.9 keeps the later ones waiting.
            foreach (var op in asyncLoads.Take(1).ToList())
            {
                // Progress rises by a fixed 0.3 at each frame's end, whatever the scene, unlike
                // the engine's real loading progress. It reads 0.3, 0.6, then 0.9, so an activated
                // load builds its scene at its third frame-end.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                asyncLoads.Remove(op);
                LoadNow(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
            touches = new Touch[0];
            backDown = false;
        }

        private static void FinishDestroysAndLoad()
        {
            var destroys = endOfFrameDestroys.ToList();
            endOfFrameDestroys.Clear();
            foreach (var obj in destroys) DestroyNow(obj);
            if (pendingLoad == null) return;
            var name = pendingLoad;
            pendingLoad = null;
            LoadNow(name);
        }

        private static void RunStarts()
        {
            foreach (var mb in pendingStarts.ToList())
            {
                if (mb.destroyed)
                {
                    pendingStarts.Remove(mb);
                    continue;
                }
                if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                pendingStarts.Remove(mb);
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(routine, mb);
            }
        }

        private static void RunUpdates()
        {
            var behaviours = SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => mb.started).ToList();
            foreach (var mb in behaviours)
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "Update");
        }

        private static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
                if (!co.done && (co.wait == null || co.wait())) Advance(co);
            coroutines.RemoveAll(c => c.done);
        }

        private static void RunTimers()
        {
            var due = timers.Where(t => !t.cancelled && t.due <= Time.timeValue + 1e-6).OrderBy(t => t.due).ThenBy(t => t.sequence).ToList();
            timers.RemoveAll(t => t.cancelled || due.Contains(t));
            foreach (var timer in due)
                if (!timer.cancelled) Guard(timer.action);
        }

        private static void RunPhysics()
        {
            var colliders = new List<BoxCollider2D>();
            foreach (var go in SceneObjects().Where(go => go.activeInHierarchy))
                foreach (var c in go.components.ToList())
                {
                    // A body only moves by velocity times deltaTime; no gravity or collision
                    // response is applied, as the engine's dynamic bodies would have.
                    if (c is Rigidbody2D body) go.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                    if (c is BoxCollider2D box && box.enabled) colliders.Add(box);
                }
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            // Any two enabled, overlapping box colliders form a pair, whether or not either is a
            // trigger or has a Rigidbody2D. The engine sends trigger messages only when one
            // collider is a trigger and one object has a rigidbody.
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));
            // A pair that parts because a collider was disabled or deactivated gets no
            // OnTriggerExit2D here, where the engine by default still sends one.
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
                if (Touchable(a) && Touchable(b))
                {
                    SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    SendToObject(b.gameObject, "OnTriggerExit2D", a);
                }
            var kept = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            foreach (var pair in now)
            {
                var (a, b) = pair;
                if (contacts.Contains(pair) || contacts.Contains((b, a)))
                {
                    kept.Add(pair);
                    continue;
                }
                if (!Touchable(a) || !Touchable(b)) continue;
                kept.Add(pair);
                SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                if (Touchable(a) && Touchable(b)) SendToObject(b.gameObject, "OnTriggerEnter2D", a);
            }
            contacts = kept;
        }

        private static bool Touchable(BoxCollider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        private sealed class Timer : IDisposable
        {
            internal double due;
            internal long sequence;
            internal Action action;
            internal bool cancelled;

            public void Dispose() => cancelled = true;
        }
    }
}
