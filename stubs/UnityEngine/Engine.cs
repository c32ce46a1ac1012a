// Stand-in for the Unity engine's player loop: messages by reflection, Awake/Start/Update/FixedUpdate,
// coroutines, Invoke, Destroy at the end of the frame, Instantiate, scene loading; and Host, the few
// members the host program uses to register scenes, keep prefabs, run frames and feed input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<object, Action> scenes = new Dictionary<object, Action>();
        internal static Scene activeScene;
        internal static object pendingLoad;
        internal static readonly List<(AsyncOperation operation, object scene)> loading = new List<(AsyncOperation, object)>();
        internal static int building, frame;
        internal static bool inFrame;
        static float fixedTime;

        internal static void Register(GameObject gameObject)
        {
            gameObject.inScene = true;
            objects.Add(gameObject);
        }

        /// <summary>The method of that name, whatever its access, declared on the type or the nearest base type.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        /// <summary>
        /// An exception thrown by the message is written with Debug.Log and the call still counts
        /// as found; Unity reports such exceptions as errors.
        /// </summary>
        internal static bool Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method == null) return false;
            try { method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.ToString()); }
            return true;
        }

        static bool Live(GameObject g) => !g.destroyed && g.inScene && g.activeInHierarchy;

        /// <summary>
        /// Only Awake is sent here; Unity also sends OnEnable right after Awake to an active
        /// script.
        /// </summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (building > 0 || !gameObject.inScene) return;
            foreach (GameObject g in gameObject.Hierarchy(false).ToArray())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.awoken && Live(g)) { b.awoken = true; Call(b, "Awake"); }
        }

        internal static void StopCoroutines()
        {
            foreach (Coroutine c in coroutines)
                if (!c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, startedFrame = frame };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return coroutine;
            }
            coroutine.routine.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.routine.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.Log(e.ToString()); more = false; c.routine.Clear(); }
                if (!more)
                {
                    if (c.routine.Count > 0) c.routine.Pop();
                    if (c.routine.Count == 0) c.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.routine.Push(nested); continue; }
                // Any yielded value that is neither an IEnumerator nor WaitForSeconds, such as a
                // Coroutine or an AsyncOperation, resumes on the next frame, whereas Unity waits
                // until that coroutine or operation has finished.
                c.resumeAt = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                return;
            }
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>
        /// Objects are only flagged and unlinked: no OnDisable or OnDestroy is sent, unlike Unity,
        /// which sends OnDestroy to destroyed scripts that had been active; this applies on scene
        /// loads too.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (GameObject child in g.Hierarchy(true).ToArray())
                {
                    child.destroyed = true;
                    objects.Remove(child);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Copies the hierarchy with its components; references inside it point at the copies.</summary>
        internal static GameObject Instantiate(GameObject original, (Vector3 position, Quaternion rotation)? place)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = place?.position ?? original.transform.position;
            copy.transform.localRotation = place?.rotation ?? original.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            Awaken(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
                { tag = original.tag, layer = original.layer, activeSelfValue = original.activeSelfValue };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.gameObject = copy;
                copy.components.Add(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                Transform childCopy = CopyTree(child.gameObject, map).transform;
                childCopy.parent = copy.transform;
                childCopy.localPosition = child.localPosition;
                childCopy.localRotation = child.localRotation;
            }
            return copy;
        }

        /// <summary>Engine components keep all their state; scripts keep their public fields.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (t.Assembly == typeof(Engine).Assembly || f.IsPublic))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(Remap(item, map));
                return result;
            }
            return value;
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool started) =>
            objects.ToArray().Where(Live).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
                .Where(b => b.awoken && b.enabled && !b.destroyed && (!started || b.started));

        static void Send(string message, bool started)
        {
            foreach (MonoBehaviour b in Behaviours(started))
                if (Live(b.gameObject) && b.enabled && !b.destroyed) Call(b, message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours(false).Where(b => !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
        }

        /// <summary>
        /// This loop sends Start, FixedUpdate and Update but no LateUpdate, which Unity sends after
        /// Update.
        /// </summary>
        internal static void Frame(float delta)
        {
            inFrame = true;
            frame++;
            Input.BeginFrame();
            Time.deltaTime = delta * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.unscaledTime += delta;
            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Send("FixedUpdate", true);
                Physics.Step();
                Time.deltaTime = frameDelta;
            }
            RunStarts();
            Send("Update", true);
            foreach (var invoke in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (invokes.Remove(invoke) && invoke.owner) Call(invoke.owner, invoke.method);
            }
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.startedFrame < frame && Time.time >= c.resumeAt && c.owner && c.owner.gameObject.activeInHierarchy) Step(c);
            coroutines.RemoveAll(c => c.done || !c.owner);
            foreach (Object obj in toDestroy.ToList()) DestroyNow(obj);
            toDestroy.Clear();
            invokes.RemoveAll(i => !i.owner);
            foreach (var load in loading.ToList())
            {
                // Progress grows by a fixed 0.3 a frame rather than following real loading, so it
                // reaches 0.9 on the third frame (0.3, 0.6, 0.9), and the scene then loads at the
                // end of the first frame in which activation is allowed.
                load.operation.progress = Math.Min(0.9f, load.operation.progress + 0.3f);
                if (load.operation.progress >= 0.9f && load.operation.allowSceneActivation)
                {
                    loading.Remove(load);
                    load.operation.progress = 1;
                    pendingLoad = load.scene;
                }
            }
            inFrame = false;
            if (pendingLoad != null) Load(pendingLoad);
        }

        internal static void Load(object scene)
        {
            pendingLoad = null;
            if (!scenes.TryGetValue(scene, out Action build))
            {
                Debug.Log("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.transform.root.gameObject.keep).ToList())
                DestroyNow(g);
            coroutines.RemoveAll(c => !c.owner);
            invokes.RemoveAll(i => !i.owner);
            loading.Clear();
            Time.timeSinceLevelLoad = 0;
            var names = scenes.Where(s => s.Value == build).Select(s => s.Key).ToList();
            activeScene = new Scene(names.OfType<string>().FirstOrDefault(), names.OfType<int>().Cast<int?>().FirstOrDefault() ?? -1);
            Host.Build(build);
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); scenes.Clear(); loading.Clear();
            pendingLoad = null; building = 0; fixedTime = 0; activeScene = default;
        }
    }

    /// <summary>The host program's part: what the engine's editor, scene files and player loop would do.</summary>
    public static class Host
    {
        /// <summary>Seconds of one frame; one fixed step a frame at the default fixed step.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>Registers the builder of a scene, by build index (-1 for none) and name.</summary>
        public static void AddScene(int buildIndex, string name, Action build)
        {
            if (buildIndex >= 0) Engine.scenes[buildIndex] = build;
            Engine.scenes[name] = build;
        }

        /// <summary>Creates objects as a scene file would: Awake runs once the whole builder has run.</summary>
        public static void Build(Action build)
        {
            Engine.building++;
            try { build(); }
            finally { Engine.building--; }
            if (Engine.building == 0)
                foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null).ToList()) Engine.Awaken(g);
        }

        /// <summary>Keeps the object out of the scene, as a prefab asset: it gets no messages; its copies are live.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            foreach (GameObject g in gameObject.Hierarchy(true)) { g.inScene = false; Engine.objects.Remove(g); }
            return gameObject;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame(FrameTime);
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds / FrameTime));

        /// <summary>The pointer (mouse or first touch) for the next frames.</summary>
        public static void Pointer(Vector3 position, bool pressed) { Input.mousePosition = position; Input.pressed = pressed; }
        public static void Key(string name, bool pressed) { if (pressed) Input.keys.Add(name); else Input.keys.Remove(name); }
        public static void Gyro(Vector3 rotationRate) => Input.gyro.rotationRate = rotationRate;
        public static void ScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

        /// <summary>Presses a button as a player would: only an active, interactable button does anything.</summary>
        public static bool Press(UI.Button button)
        {
            if (!button.gameObject.activeInHierarchy || !button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>Ends every object, coroutine, scene, saved preference and input, rewinds time and restores the screen's size.</summary>
        public static void Reset()
        {
            Engine.Reset();
            PlayerPrefs.values.Clear();
            Time.time = Time.timeSinceLevelLoad = Time.unscaledTime = 0;
            Time.timeScale = 1;
            Input.keys.Clear();
            Input.pressed = false;
            Input.BeginFrame();
            Random.generator = new System.Random(1);
            Social.Active = null;
            QualitySettings.level = 5;
            ScreenSize(1920, 1080);
        }
    }
}
