using System;
using System.Collections.Generic;

public static class Extensions
{
    /// <summary>
    /// Runs action on each element in order, as List.ForEach does for any sequence.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }
}
