using System;

/// <summary>The game's helper on the weak references that hold its single views and handlers.</summary>
public static class WeakReferenceExtensions
{
    /// <summary>
    /// The referenced object as T; <paramref name="defaultValue"/> when the reference is null, its
    /// object is gone or is not a T.
    /// </summary>
    public static T ToOrigin<T>(this WeakReference wr, T defaultValue = null) where T : class
    {
        if (wr == null)
        {
            return defaultValue;
        }
        T target = wr.Target as T;
        if (target == null)
        {
            return defaultValue;
        }
        return target;
    }
}
