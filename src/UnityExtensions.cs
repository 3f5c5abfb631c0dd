using UnityEngine;

/// <summary>
/// Shorthands the scripts call on engine objects as if they were their own members.
/// </summary>
public static class UnityExtensions
{
    /// <summary>
    /// Sets the alpha of every Image and Text under the transform (see UITweenManager.SetFade).
    /// </summary>
    public static void SetFade(this Transform trans, float value)
    {
        UITweenManager.SetFade(trans, value);
    }

    /// <summary>
    /// Destroys the object at the end of the frame.
    /// </summary>
    public static void Destroy(this GameObject go)
    {
        Object.Destroy(go);
    }
}
