using UnityEngine;

/// <summary>
/// GameObject helpers the game calls as if they were the engine's own.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// The object's component of type T, added when it has none.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject obj) where T : Component
    {
        T comp = obj.GetComponent<T>();
        if (comp == null)
        {
            comp = obj.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>
    /// Sets the layer of the object and of all its children (GetComponentsInChildren includes the object).
    /// </summary>
    public static void ChangeLayer(this GameObject obj, int layer)
    {
        foreach (Transform child in obj.GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = layer;
        }
    }
}
