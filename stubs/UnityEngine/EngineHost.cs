// Stand-in for the Unity engine's player loop, the part a host program drives: scenes, frames,
// lifecycle messages, copies, destroys, coroutines, taps and IMGUI clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        static readonly List<(Object obj, float at)> PendingDestroys = new List<(Object, float)>();
        static readonly List<(float at, Action action)> Timers = new List<(float, Action)>();
        static readonly List<Routine> Routines = new List<Routine>();
        static bool _building;
        static int? _asyncScene;
        static float _fixedTime;
        internal static bool tapped;
        internal static string clickedLabel;
        /// <summary>What the IMGUI pass of the last frame drew: button labels and label texts.</summary>
        public static readonly List<string> Gui = new List<string>();
        static int frameCount;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        public static void RegisterScene(int buildIndex, Action build) => Scenes[buildIndex] = build;

        /// <summary>The current scene's objects go; the builder of the index makes the new ones, which then wake.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (var root in Roots().ToList()) DestroyNow(root);
            PendingDestroys.Clear();
            Timers.Clear();
            Routines.Clear();
            Physics.Reset();
            _building = true;
            try { Scenes[buildIndex](); }
            finally { _building = false; }
            foreach (var root in Roots().Where(r => r.activeSelf).ToList()) ActivationChanged(root);
        }

        internal static void LoadSceneAsync(int buildIndex) => _asyncScene = buildIndex;

        /// <summary>The live objects of type T in the scene, in hierarchy order (inactive ones too).</summary>
        public static IEnumerable<T> FindAll<T>() where T : Component =>
            Roots().SelectMany(Tree).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();

        static IEnumerable<GameObject> Roots() => objects.Where(g => g.transform.parent == null);
        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        static List<MonoBehaviour> Running() => FindAll<MonoBehaviour>().Where(IsRunning).ToList();
        static bool IsRunning(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (var b in Running())
                if (IsRunning(b) && b.started) b.Send(message);
        }

        /// <summary>One frame: Start, fixed steps with physics, Update, coroutines, timers, IMGUI, then destroys.</summary>
        public static void Frame()
        {
            frameCount++;
            // Every frame lasts exactly 1/targetFrameRate seconds, or 1/60 when that is not
            // positive; Unity measures the real time between frames.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            foreach (var b in Running())
            {
                if (b.started || !IsRunning(b)) continue;
                b.started = true;
                b.Send("Start");
            }
            while (_fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                _fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            Broadcast("Update");
            foreach (var r in Routines.ToList())
            {
                // A disabled but still active behaviour keeps its coroutines here without resuming
                // them. Unity keeps running a disabled behaviour's coroutines and stops them only
                // when its GameObject is deactivated or destroyed.
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) Routines.Remove(r);
                else if (r.owner.enabled && r.frame < frameCount && Time.time >= r.resumeAt) Resume(r);
            }
            foreach (var t in Timers.Where(t => t.at <= Time.time).ToList())
            {
                Timers.Remove(t);
                t.action();
            }
            Gui.Clear();
            Broadcast("OnGUI");
            foreach (var d in PendingDestroys.Where(d => d.at <= Time.time).ToList())
            {
                PendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            tapped = false;
            clickedLabel = null;
            if (_asyncScene is int scene)
            {
                _asyncScene = null;
                LoadScene(scene);
            }
        }

        public static void Run(float seconds, Action afterEachFrame = null)
        {
            for (float end = Time.time + seconds - 1e-4f; Time.time < end;)
            {
                Frame();
                afterEachFrame?.Invoke();
            }
        }

        /// <summary>The player touches the screen: Input.GetMouseButtonDown(0) is true for one frame.</summary>
        public static void Tap()
        {
            tapped = true;
            Frame();
        }

        /// <summary>The player clicks the IMGUI button with this label in the next frame.</summary>
        public static void Click(string label)
        {
            clickedLabel = label;
            Frame();
        }

        internal static void After(float seconds, Action action) => Timers.Add((Time.time + seconds, action));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Resume(new Routine { owner = owner, body = body });
            return new Coroutine();
        }

        static void Resume(Routine r)
        {
            if (!r.body.MoveNext())
            {
                Routines.Remove(r);
                return;
            }
            // Only WaitForSeconds is recognised. Any other yielded value, including a nested
            // IEnumerator or WaitForEndOfFrame, waits one frame, whereas Unity runs a yielded
            // IEnumerator as a nested coroutine.
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            r.frame = frameCount;
            if (!Routines.Contains(r)) Routines.Add(r);
        }

        /// <summary>Awake the first time, then OnEnable when the behaviour is enabled.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (_building) return;
            if (!b.awoken)
            {
                b.awoken = true;
                b.Send("Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) b.Send("OnEnable");
        }

        internal static void ActivationChanged(GameObject g)
        {
            if (_building) return;
            bool active = g.activeInHierarchy;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (active) Wake(b);
                else if (b.awoken && b.enabled) b.Send("OnDisable");
            }
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) PendingDestroys.Add((obj, Time.time + t));
        }

        /// <summary>A GameObject sends OnDestroy to its behaviours, then destroys the children still under it.</summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (b.awoken) b.Send("OnDestroy");
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                g.transform.SetParent(null, false);
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken) b.Send("OnDestroy");
                c.owner.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Copies the whole hierarchy of the original: public and [SerializeField] fields, references into the
        /// copied hierarchy pointed at the copies; then Awake and OnEnable on what is active.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var copy = Clone(source, copies);
            copy.name = source.name + "(Clone)";
            foreach (var pair in copies)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, copies);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            if (copy.activeInHierarchy) ActivationChanged(copy);
            return (T)copies[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag, layer = source.layer, activeSelf = source.activeSelf,
            };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                copies[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in source.transform.children)
                Clone(child.gameObject, copies).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute)) : field.IsDefined(typeof(SerializeField));
                    if (!serialized || field.IsInitOnly) continue;
                    var value = field.GetValue(from);
                    if (value is Object o && copies.TryGetValue(o, out var mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && copies.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        value = copy;
                    }
                    // Non-array values that are not engine objects, such as Lists and plain
                    // serializable classes, are shared with the original, and List elements are
                    // not remapped. Unity's serialization gives the copy its own deep copy of such
                    // fields.
                    field.SetValue(to, value);
                }
            }
        }
    }
}
