using System.Collections.Generic;

namespace Common.Extensions
{
    public static class CollectionExtensions
    {
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        public static bool IsNotNullOrEmpty<T>(this ICollection<T> collection)
        {
            return !collection.IsNullOrEmpty();
        }
    }
}
