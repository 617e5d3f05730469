// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace TortaVia.Utility.HelperClass
{
    /// <summary>
    /// A background job on a real timer: <see cref="Timer"/> runs on a pool thread, either after a span of time or at a
    /// clock time of day, once or again and again. The timer starts when the object is made and lives on by itself.
    /// </summary>
    public abstract class TimeEventBase
    {
        private static readonly HashSet<TimeEventBase> Running = new HashSet<TimeEventBase>();

        private readonly bool _repeat;
        private readonly bool _atTimeOfDay;
        private readonly TimeSpan _time;
        private readonly System.Threading.Timer _timer;

        /// <summary>
        /// Starts the timer.
        /// </summary>
        /// <param name="repeat">true: run again and again; false: run once.</param>
        /// <param name="atTimeOfDay">true: <paramref name="time"/> is a clock time (local), and the job runs each day at
        /// that time; false: <paramref name="time"/> is the span between runs (and before the first).</param>
        /// <param name="time">The clock time or the span.</param>
        protected TimeEventBase(bool repeat, bool atTimeOfDay, TimeSpan time)
        {
            if (atTimeOfDay ? time < TimeSpan.Zero || time >= TimeSpan.FromDays(1) : time <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(time));
            }
            _repeat = repeat;
            _atTimeOfDay = atTimeOfDay;
            _time = time;
            lock (Running)
            {
                Running.Add(this);
            }
            _timer = new System.Threading.Timer(_ => Fire(), null, Timeout.Infinite, Timeout.Infinite);
            _timer.Change(NextDelay(), Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// The job.
        /// </summary>
        public abstract void Timer();

        private void Fire()
        {
            try
            {
                Timer();
            }
            catch (Exception ex)
            {
                Trace.TraceError("{0}.Timer failed: {1}", GetType().FullName, ex);
            }
            if (_repeat)
            {
                _timer.Change(NextDelay(), Timeout.InfiniteTimeSpan);
                return;
            }
            _timer.Dispose();
            lock (Running)
            {
                Running.Remove(this);
            }
        }

        private TimeSpan NextDelay()
        {
            if (!_atTimeOfDay)
            {
                return _time;
            }
            DateTime now = DateTime.Now;
            DateTime next = now.Date + _time;
            if (next <= now)
            {
                next = next.AddDays(1);
            }
            return next - now;
        }
    }
}
