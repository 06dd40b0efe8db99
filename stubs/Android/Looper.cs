// Stand-in for Android's main looper: one UI thread with a SynchronizationContext that runs
// lifecycle calls, clicks and every await continuation, and counts outstanding async-void work so
// a driver can wait until the app is idle.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace AndroidDevice
{
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        readonly Action<Exception> onError;
        int pending, outstanding;

        public Looper(Action<Exception> onError)
        {
            this.onError = onError;
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                // An exception from a callback goes to onError and the loop keeps running. On
                // Android, an uncaught exception on the main thread ends the app.
                try { work.callback(work.state); }
                catch (Exception e) { onError(e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            if (!queue.IsAddingCompleted) queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } catch (Exception e) { error = e; } finally { done.Set(); } }, state);
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override void OperationStarted() => Interlocked.Increment(ref outstanding);
        public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Waits until no work is queued or running and no async-void work is outstanding.</summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            int quiet = 0;
            while (DateTime.UtcNow < end)
            {
                quiet = Volatile.Read(ref pending) == 0 && Volatile.Read(ref outstanding) == 0 ? quiet + 1 : 0;
                if (quiet >= 3) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        public void Quit() => queue.CompleteAdding();
    }
}
