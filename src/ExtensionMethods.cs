/*
 * Steps to a neighbour of an item in a list. A null item gives the first element, and stepping
 * past either end gives default(T).
 */
using System.Collections.Generic;
using System.Linq;

public static class ExtensionMethods
{
    public static T Previous<T>(this IList<T> list, T item)
    {
        if (item == null)
            return list.FirstOrDefault();

        var index = list.IndexOf(item);

        index--;

        var count = list.Count;
        if (index < 0 || index == count)
            return default(T);
        else
            return list[index];
    }

    public static T Next<T>(this IList<T> list, T item)
    {
        if (item == null)
            return list.FirstOrDefault();

        var index = list.IndexOf(item);

        index++;

        var count = list.Count;
        // An item that is not in the list has IndexOf -1, so Next returns the first element and
        // Previous returns default.
        if (index == count)
            return default(T);
        else
            return list[index];
    }

}
