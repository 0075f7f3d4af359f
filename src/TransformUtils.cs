using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform helpers, also used as extensions: the hierarchy path of a transform, and finding
/// objects back by such a path.
/// </summary>
public static class TransformUtils
{
    /// <summary>
    /// The names from the root down to this transform, e.g. "UI Root/Menu/Button".
    /// </summary>
    public static string GetPath(this Transform transform, char separator = '/')
    {
        if (transform == null)
        {
            return string.Empty;
        }

        List<string> names = new List<string>();
        for (Transform t = transform; t != null; t = t.parent)
        {
            names.Insert(0, t.name);
        }
        return string.Join(separator.ToString(), names.ToArray());
    }

    /// <summary>
    /// The first segment is an active root (or any active object) found by name, the others its
    /// children in turn. Null when any part is missing.
    /// </summary>
    public static Transform GetTransformByPath(string path, char separator = '/')
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        string[] names = path.Trim(separator).Split(separator);
        GameObject rootGO = GameObject.Find(names[0]);
        Transform transform = rootGO == null ? null : rootGO.transform;
        for (int i = 1; i < names.Length && transform != null; i++)
        {
            transform = transform.Find(names[i]);
        }
        return transform;
    }

    public static T GetComponentByPath<T>(string path, char separator = '/') where T : Component
    {
        Transform transform = GetTransformByPath(path, separator);
        return transform == null ? null : transform.GetComponent<T>();
    }

    /// <summary>
    /// Every T on this transform and below, inactive ones included.
    /// </summary>
    public static T[] GetAllComponentsInChildren<T>(this Transform transform) where T : Component
    {
        return transform.GetComponentsInChildren<T>(true);
    }
}
