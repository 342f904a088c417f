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
        /// Makes this thread the main thread and runs the posted work until done says so, or
        /// until the timeout passes with nothing to run. False when it timed out.
        /// </summary>
        public static bool Run(Func<bool> done, TimeSpan timeout)
        {
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(Context);
            while (!done())
            {
                if (!Queue.TryTake(out var action, timeout))
                    return false;
                action();
            }
            return true;
        }
    }
}
