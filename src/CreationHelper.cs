/*
 * Creates GameObjects: either an empty one carrying a new component, or a prefab instance. A
 * prefab is given directly or loaded from a Resources path, then placed locally under an anchor or
 * at a world position.
 */
using UnityEngine;

public static class CreationHelper
{
    #region Instantiate methods

    public static T SpawnScriptInstance<T>(Transform anchor) where T : Component
    {
        // Named after the type's full name, the object keeps its world position when parented.
        GameObject go = new GameObject(typeof(T).ToString());
        go.transform.parent = anchor;
        return go.AddComponent<T>();
    }

    public static GameObject SpawnLocal(Object prefab, Transform anchor, Vector3 pos)
    {
        // as yields null when the prefab is not a GameObject.
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (anchor != null)
            go.transform.parent = anchor;
        // With no anchor this sets the world position.
        go.transform.localPosition = pos;

        return go;
    }

    public static GameObject SpawnLocal(string prefabPath, Transform anchor, Vector3 pos)
    {
        Object prefab = Resources.Load(prefabPath);
        return SpawnLocal(prefab, anchor, pos);
    }

    public static T SpawnLocal<T>(Object prefab, Transform anchor, Vector3 pos) where T : Component
    {
        // GetComponent returns null when the spawned object lacks T.
        return SpawnLocal(prefab, anchor, pos).GetComponent<T>();
    }

    public static T SpawnLocal<T>(string prefabPath, Transform anchor, Vector3 pos) where T : Component
    {
        return SpawnLocal(prefabPath, anchor, pos).GetComponent<T>();
    }


    public static T Spawn<T>(string prefabPath, Vector3 pos) where T : Component
    {
        Object prefab = Resources.Load(prefabPath);
        return Spawn<T>(prefab, pos);
    }

    public static T Spawn<T>(Object prefab, Vector3 pos) where T : Component
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.transform.position = pos;

        return go.GetComponent<T>();
    }    

    #endregion
}
