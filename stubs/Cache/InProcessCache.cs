// A small working replacement of the maker's TortaVia.Cache library, written from its callers in src/.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace TortaVia.Cache
{
    /// <summary>
    /// An in-process object cache: values by key, kept forever, until an absolute time, or while read within a sliding span.
    /// </summary>
    public class InProcessCache
    {
        private static readonly TimeSpan SweepInterval = TimeSpan.FromMinutes(1);

        private readonly ConcurrentDictionary<string, Entry> _entries = new ConcurrentDictionary<string, Entry>();
        private long _nextSweepTicks = DateTime.UtcNow.Add(SweepInterval).Ticks;

        /// <summary>
        /// Returns the value stored under the key, or null when there is none or it has expired.
        /// </summary>
        public object Get(string key)
        {
            if (key == null || !_entries.TryGetValue(key, out Entry entry))
            {
                return null;
            }
            DateTime now = DateTime.UtcNow;
            if (entry.IsExpired(now))
            {
                _entries.TryRemove(new KeyValuePair<string, Entry>(key, entry));
                return null;
            }
            entry.Touch(now);
            return entry.Value;
        }

        /// <summary>
        /// Stores the value until the given time (DateTime.MaxValue: no expiry). A null value removes the key.
        /// </summary>
        public void Insert(string key, object value, DateTime absoluteExpiration)
        {
            DateTime expiresUtc = absoluteExpiration == DateTime.MaxValue ? DateTime.MaxValue : absoluteExpiration.ToUniversalTime();
            Store(key, value, new Entry(value, expiresUtc, TimeSpan.Zero));
        }

        /// <summary>
        /// Stores the value while it is read at least once per the given span (sliding expiry). A null value removes the key.
        /// </summary>
        public void Insert(string key, object value, TimeSpan slidingExpiration)
        {
            Store(key, value, new Entry(value, DateTime.MaxValue, slidingExpiration));
        }

        /// <summary>
        /// Removes the value stored under the key, if any.
        /// </summary>
        public void Remove(string key)
        {
            ArgumentNullException.ThrowIfNull(key);
            _entries.TryRemove(key, out _);
        }

        private void Store(string key, object value, Entry entry)
        {
            ArgumentNullException.ThrowIfNull(key);
            if (value == null)
            {
                _entries.TryRemove(key, out _);
                return;
            }
            _entries[key] = entry;
            SweepIfDue();
        }

        private void SweepIfDue()
        {
            DateTime now = DateTime.UtcNow;
            long due = Interlocked.Read(ref _nextSweepTicks);
            if (now.Ticks < due || Interlocked.CompareExchange(ref _nextSweepTicks, now.Add(SweepInterval).Ticks, due) != due)
            {
                return;
            }
            foreach (KeyValuePair<string, Entry> pair in _entries)
            {
                if (pair.Value.IsExpired(now))
                {
                    _entries.TryRemove(pair);
                }
            }
        }

        private sealed class Entry
        {
            private readonly DateTime _expiresUtc;
            private readonly TimeSpan _sliding;
            private long _lastAccessTicks;

            public Entry(object value, DateTime expiresUtc, TimeSpan sliding)
            {
                Value = value;
                _expiresUtc = expiresUtc;
                _sliding = sliding;
                _lastAccessTicks = DateTime.UtcNow.Ticks;
            }

            public object Value { get; }

            public bool IsExpired(DateTime nowUtc)
            {
                if (nowUtc >= _expiresUtc)
                {
                    return true;
                }
                return _sliding > TimeSpan.Zero && nowUtc.Ticks - Interlocked.Read(ref _lastAccessTicks) >= _sliding.Ticks;
            }

            public void Touch(DateTime nowUtc)
            {
                Interlocked.Exchange(ref _lastAccessTicks, nowUtc.Ticks);
            }
        }
    }
}
