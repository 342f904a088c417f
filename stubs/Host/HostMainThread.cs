/*
 * Stand-in for Android's UI thread: the thread that runs Run is the main thread; work posted to
 * it, and the continuations of what it awaits, run there one at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace elbero.Host
{
    public class HostMainThread : SynchronizationContext
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static readonly HostMainThread Context = new HostMainThread();
        static Thread _thread;

        public static bool IsCurrent => Thread.CurrentThread == _thread;

        public static void Post(Action action) => Queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
                d(state);
            else
            {
                using (var done = new ManualResetEventSlim())
                {
                    Queue.Add(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
        }

        /// <summary>
        /// Makes this thread the main thread and runs the work posted to it. Each time none has
        /// come for the quiet time, idle runs; the loop ends when idle returns false.
        /// </summary>
        public static void Run(Func<bool> idle, TimeSpan quiet)
        {
            var previous = Current;
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(Context);
            try
            {
                while (true)
                {
                    if (Queue.TryTake(out var action, quiet))
                        action();
                    else if (!idle())
                        return;
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
