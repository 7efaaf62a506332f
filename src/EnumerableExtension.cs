/*
 * Filters nulls out of sequences. The struct overload also unwraps nullable values, so {1, null,
 * 3} as int? yields {1, 3} as int.
 */
using System.Collections.Generic;
using System.Linq;

public static class EnumerableExtension
{
    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> enumerable)
    {
        return enumerable.Where(x => x != null);
    }

    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> enumerable) where T : struct
    {
        return enumerable.Where(x => x != null).Select(x => x!.Value);
    }
}
