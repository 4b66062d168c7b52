/*
 * Small helpers for any object, array or collection: As casts, IsTypeOf tests the type, and the
 * others treat null like an empty array or collection.
 */
using System.Collections.Generic;

public static class ExtensionMethods
{
    public static T As<T>(this object o)
    {
        // A failed cast throws InvalidCastException rather than returning null.
        return (T)o;
    }

    public static bool IsTypeOf<T>(this object o)
    {
        return o is T;
    }

    public static bool IsNullOrEmpty<T>(this T[] a)
    {
        return a == null || a.Length == 0;
    }

    public static bool IsCollectionNullOrEmpty<T>(this ICollection<T> c)
    {
        return c == null || c.Count == 0;
    }
}
