// Stands in for Unity's engine: GameObject, Component, Behaviour and MonoBehaviour with their
// component lookups, activation and coroutines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, keep;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            tag = "Untagged";
            Attach(new Transform());
            Engine.gameObjects.Add(this);
        }

        public bool activeSelf { get; internal set; }
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public int layer { get; set; }
        public string tag { get; set; }
        public Transform transform { get; private set; }

        /// <summary>Marks this object and its children as a prefab asset, or as scene objects.</summary>
        internal void MarkAsset(bool value)
        {
            foreach (var t in transform.GetComponentsInChildren<Transform>(true))
                t.gameObject.asset = value;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            var t = c as Transform;
            if (t != null)
            {
                if (transform != null)
                {
                    t.CopyFrom(transform);
                    components.Remove(transform);
                    Engine.components.Remove(transform);
                }
                transform = t;
                components.Insert(0, t);
            }
            else
            {
                components.Add(c);
            }
            Engine.components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            // RequireComponent is not honoured here, unlike Unity, whose AddComponent also adds
            // the components that the type requires.
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            Engine.Enable(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.GetComponentsInChildren<T>();
        }

        public void SetActive(bool value)
        {
            if (activeSelf != value)
                Engine.Change(this, () => activeSelf = value);
        }

        public static GameObject Find(string name)
        {
            return Engine.gameObjects.FirstOrDefault(g => !g.destroyed && !g.asset && g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        internal string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too in this stub, unlike Unity, whose
            // GetComponentInParent skips inactive objects by default.
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children)
                Collect(child, includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (!Engine.Live(this))
                    return;
                if (value)
                    Engine.Enable(this);
                else
                    Engine.Disable(this, true);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && Engine.Live(this); }
        }

        internal virtual void Disabled()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!Engine.Live(this))
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, frame = Time.frameCount };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this))
                c.done = true;
        }

        internal override void Disabled()
        {
            if (!Engine.Live(this))
                StopAllCoroutines();
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
