/*
 * Builds a slash-separated path for a transform by recursing up to its root, e.g. "/Root/Child".
 */
using UnityEngine;

public static class TransformExtensions
{
    public static string GetPath(this Transform current)
    {
        if (current.parent == null)
            return "/" + current.name;
        return current.parent.GetPath() + "/" + current.name;
    }

}
