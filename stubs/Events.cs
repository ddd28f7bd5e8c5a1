// Stands in for Unity's engine: UnityEvents with runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        public void Invoke()
        {
            foreach (var call in calls.ToList())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToList())
                call(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get { return 0; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene();
        }

        /// <summary>At the end of the frame, destroys every object not kept through the load and
        /// builds the scene again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The index is ignored and sceneBuilder rebuilds the one scene, unlike Unity, which
            // loads the scene with that build index.
            Engine.loadScene = true;
        }
    }
}
