// Stands in for Unity's engine: the player loop. The host starts a scene, sets the input and runs
// frames; each frame runs Start, Update, navigation, coroutines, LateUpdate, trigger events and
// the frame's destroys, in that order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static HashSet<long> touching = new HashSet<long>();
        internal static bool loadScene;

        /// <summary>Builds the scene; LoadScene runs it again.</summary>
        public static Action sceneBuilder;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        /// <summary>Clears every object and resets time, input and the random seed.</summary>
        public static void Reset(int seed)
        {
            foreach (var c in components)
                c.destroyed = c.gameObject.destroyed = true;
            gameObjects.Clear();
            components.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            Resources.assets.Clear();
            Shader.names.Clear();
            Time.Reset();
            Input.held.Clear();
            Input.Next();
            Random.InitState(seed);
            quit = loadScene = false;
        }

        internal static void LoadScene()
        {
            foreach (var go in gameObjects.Where(g => !g.asset && !g.keep && g.transform.parent == null).ToList())
                DestroyNow(go);
            sceneBuilder();
        }

        public static void Frame()
        {
            Time.Advance();
            foreach (var c in Behaviours())
            {
                if (!c.started && c.isActiveAndEnabled)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            Call("Update");
            foreach (var agent in components.OfType<AI.NavMeshAgent>().ToList())
                agent.Move();
            foreach (var c in coroutines.ToList())
            {
                if (!Live(c.owner))
                    c.done = true;
                else if (!c.done && c.frame < Time.frameCount && Time.time >= c.until)
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            Call("LateUpdate");
            // Trigger events come after LateUpdate in this stub, unlike Unity, where physics and
            // its trigger messages run in the fixed step before Update.
            Triggers();
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            if (loadScene)
            {
                loadScene = false;
                LoadScene();
            }
            Input.Next();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return components.OfType<MonoBehaviour>().ToList();
        }

        static void Call(string message)
        {
            foreach (var c in Behaviours())
            {
                if (c.started && c.isActiveAndEnabled)
                    Send(c, message);
            }
        }

        internal static void Step(Coroutine c)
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
            // Any yielded value other than WaitForSeconds resumes on the next frame, a yielded
            // Coroutine included, unlike Unity, which waits for that coroutine to finish.
            var wait = c.routine.Current as WaitForSeconds;
            c.frame = Time.frameCount;
            c.until = wait == null ? 0 : Time.time + wait.seconds;
        }

        internal static bool Live(Component c)
        {
            return !c.destroyed && !c.gameObject.asset && c.gameObject.activeInHierarchy;
        }

        /// <summary>Runs a change to the hierarchy, then sends Awake, OnEnable and OnDisable to
        /// the components whose object it turned on or off.</summary>
        internal static void Change(GameObject root, Action change)
        {
            var subtree = root.transform.GetComponentsInChildren<Component>(true);
            var was = subtree.Select(Live).ToArray();
            change();
            for (int i = 0; i < subtree.Length; i++)
            {
                if (was[i] && !Live(subtree[i]))
                    Disable(subtree[i]);
                else if (!was[i])
                    Enable(subtree[i]);
            }
        }

        internal static void Enable(Component c)
        {
            if (!Live(c))
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.enabled && Live(c))
                Send(c, "OnEnable");
        }

        internal static void Disable(Component c, bool wasEnabled = false)
        {
            var b = c as Behaviour;
            if (b == null || !c.awoken)
                return;
            if (b.enabled || wasEnabled)
                Send(c, "OnDisable");
            b.Disabled();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null)
            {
                var subtree = go.transform.GetComponentsInChildren<Component>(true);
                foreach (var s in subtree.Where(Live).ToList())
                    Disable(s);
                foreach (var s in subtree.Where(s => s.awoken))
                    Send(s, "OnDestroy");
                go.transform.Reparent(null);
                foreach (var s in subtree)
                {
                    s.destroyed = s.gameObject.destroyed = true;
                    components.Remove(s);
                    gameObjects.Remove(s.gameObject);
                }
            }
            else if (c != null)
            {
                if (Live(c))
                    Disable(c);
                if (c.awoken)
                    Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            var key = type.FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void Report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim());
        }

        /// <summary>Sends OnTriggerEnter to both objects when a collider starts to overlap a
        /// trigger and one of the two has a Rigidbody.</summary>
        static void Triggers()
        {
            var colliders = components.OfType<Collider>().Where(c => c.enabled && Live(c)).ToList();
            var now = new HashSet<long>();
            // Only OnTriggerEnter is sent in this stub, unlike Unity, which also sends
            // OnTriggerStay while the pair overlaps and OnTriggerExit when it parts.
            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (var other in colliders)
                {
                    if (other == trigger || (other.isTrigger && other.GetInstanceID() < trigger.GetInstanceID()))
                        continue;
                    if (!trigger.attachedRigidbody && !other.attachedRigidbody)
                        continue;
                    if (!trigger.Overlaps(other.Center, other.Radius))
                        continue;
                    long pair = ((long)trigger.GetInstanceID() << 32) | (uint)other.GetInstanceID();
                    now.Add(pair);
                    if (touching.Contains(pair))
                        continue;
                    foreach (var b in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Send(b, "OnTriggerEnter", other);
                    foreach (var b in other.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Send(b, "OnTriggerEnter", trigger);
                }
            }
            touching = now;
        }
    }
}
