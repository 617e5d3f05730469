// A small working replacement of the maker's TortaVia.Cache library, written from its callers in src/.
using System;

namespace TortaVia.Cache
{
    /// <summary>
    /// Shorthand ways of storing into an <see cref="InProcessCache"/>; called as extensions or as static methods.
    /// </summary>
    public static class ICacheExtend
    {
        /// <summary>
        /// Stores the value with no expiry.
        /// </summary>
        public static void Insert(this InProcessCache cache, string key, object value)
        {
            cache.Insert(key, value, DateTime.MaxValue);
        }

        /// <summary>
        /// Stores the value while it is read at least once every <paramref name="minutes"/> minutes.
        /// </summary>
        public static void InsertSlider(this InProcessCache cache, string key, object value, int minutes)
        {
            cache.Insert(key, value, TimeSpan.FromMinutes(minutes));
        }

        /// <summary>
        /// Stores the value for <paramref name="seconds"/> seconds from now.
        /// </summary>
        public static void InsertAbsolute(this InProcessCache cache, string key, object value, int seconds)
        {
            cache.Insert(key, value, DateTime.Now.AddSeconds(seconds));
        }

        /// <summary>
        /// Returns the cached value of type <typeparamref name="T"/>; otherwise makes it with the factory and stores it
        /// with no expiry (a null result is returned but not stored).
        /// </summary>
        public static T GetOrAddCache<T>(this InProcessCache cache, string key, Func<string, T> factory)
        {
            if (cache.Get(key) is T cached)
            {
                return cached;
            }
            T value = factory(key);
            if (value != null)
            {
                cache.Insert(key, value);
            }
            return value;
        }
    }
}
