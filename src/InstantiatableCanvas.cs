using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The root of a canvas prefab that an InstantiatableUI loads from Resources by the class name.
/// </summary>
public class InstantiatableCanvas : MonoBehaviour
{
    public readonly UnityEvent onDestroyed = new UnityEvent();

    private void OnDestroy()
    {
        onDestroyed.Invoke();
    }
}
