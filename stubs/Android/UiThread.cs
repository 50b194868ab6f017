// Stand-in for the Android main thread and its looper: one thread runs, in order, the work posted to it,
// with a SynchronizationContext so that the app's awaits come back to it. The host (a console app or a
// test) starts it, hands it work and waits for it to settle.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.App
{
    public static class UiThread
    {
        static readonly object Gate = new object();
        static readonly Queue<Action> Work = new Queue<Action>();
        static Thread _thread;
        static bool _running;
        static UiContext _context = new UiContext();

        /// <summary>What the app threw on the UI thread and nobody caught (on a phone: the app crashes).</summary>
        public static readonly List<Exception> Crashes = new List<Exception>();

        /// <summary>True while the app waits on the user (a dialog is open), so that idle does not wait for it.</summary>
        internal static Func<bool> WaitsOnUser = () => false;

        public static bool IsCurrent => Thread.CurrentThread == _thread;

        public static void Start()
        {
            lock (Gate)
            {
                if (_thread != null) return;
                _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                _thread.Start();
            }
        }

        /// <summary>
        /// A new process of the app: the async work the last one left waiting (on a dialog nobody answered) died
        /// with it; it never resumes, and idle counts only this one's.
        /// </summary>
        public static void NewProcess()
        {
            var context = new UiContext();
            lock (Gate)
            {
                _context.Ended = true;
                _context = context;
            }
            Post(() => SynchronizationContext.SetSynchronizationContext(context));
        }

        /// <summary>Queues work for the UI thread.</summary>
        public static void Post(Action action)
        {
            Start();
            lock (Gate)
            {
                Work.Enqueue(action);
                Monitor.PulseAll(Gate);
            }
        }

        /// <summary>Runs work on the UI thread and waits for it; what it throws is thrown here.</summary>
        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public static T Invoke<T>(Func<T> func)
        {
            if (IsCurrent) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until nothing is queued or running and the async work started on the UI thread (async void
        /// methods and lambdas) has ended, or waits on an open dialog. False if the timeout passed first.
        /// </summary>
        public static bool WaitIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            lock (Gate)
            {
                while (true)
                {
                    if (Work.Count == 0 && !_running && (_context.AsyncWork == 0 || WaitsOnUser()))
                        return true;
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(Gate, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
                }
            }
        }

        /// <summary>Checks the condition on the UI thread until it holds; false if the timeout passed first.</summary>
        public static bool WaitUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!Invoke(condition))
            {
                if (DateTime.UtcNow >= end) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            while (true)
            {
                Action next;
                lock (Gate)
                {
                    while (Work.Count == 0)
                    {
                        _running = false;
                        Monitor.PulseAll(Gate);
                        Monitor.Wait(Gate);
                    }
                    next = Work.Dequeue();
                    _running = true;
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    lock (Crashes) Crashes.Add(e);
                    Console.Error.WriteLine(e);
                }
            }
        }

        sealed class UiContext : SynchronizationContext
        {
            internal int AsyncWork;
            internal bool Ended;

            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => { if (!Ended) d(state); });
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;

            public override void OperationStarted()
            {
                lock (Gate) AsyncWork++;
            }

            public override void OperationCompleted()
            {
                lock (Gate)
                {
                    AsyncWork--;
                    Monitor.PulseAll(Gate);
                }
            }
        }
    }
}
