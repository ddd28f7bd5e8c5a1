using UnityEngine;

/// <summary>
/// Instance is the live instance of T. When there is none, one is made from the Resources prefab
/// named after the class if it is marked [ResourceSingleton], else on a new GameObject.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance)
                return instance;
            var found = FindObjectsOfType<T>();
            if (found.Length > 0)
                return instance = found[0];
            if (typeof(T).IsDefined(typeof(ResourceSingletonAttribute), false))
                return instance = Instantiate((GameObject)Resources.Load(typeof(T).Name)).GetComponent<T>();
            return instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
