// Stand-in for the phone's UI thread (Android's main looper): one thread that runs what is posted
// to it, one item at a time, in order, with itself as the SynchronizationContext. Used by FormsHost.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DeviceStub
{
    internal sealed class MainLoop : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> _queue = new Queue<(SendOrPostCallback, object)>();
        readonly object _lock = new object();
        bool _running;
        // Ticks of the moment the loop last finished an item (or started, if nothing ran yet).
        long _lastBusyTicks = Stopwatch.GetTimestamp();

        public Thread Thread { get; }

        public MainLoop()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "Main" };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_lock)
            {
                _queue.Enqueue((d, state));
                Monitor.PulseAll(_lock);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(s =>
                {
                    try { d(s); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, state);
                done.Wait();
                if (error != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback d, object state) item;
                lock (_lock)
                {
                    while (_queue.Count == 0)
                        Monitor.Wait(_lock);
                    item = _queue.Dequeue();
                    _running = true;
                }
                try
                {
                    item.d(item.state);
                }
                catch (Exception ex)
                {
                    // An exception escaping to the UI thread would crash the app on a phone; here it
                    // is shown and the loop goes on, so one fault does not freeze the host.
                    Console.Error.WriteLine("[main thread] unhandled: " + ex);
                }
                finally
                {
                    lock (_lock)
                    {
                        _running = false;
                        _lastBusyTicks = Stopwatch.GetTimestamp();
                        Monitor.PulseAll(_lock);
                    }
                }
            }
        }

        public bool WaitIdle(int quietMs, int timeoutMs)
        {
            var start = Stopwatch.GetTimestamp();
            lock (_lock)
            {
                while (true)
                {
                    var now = Stopwatch.GetTimestamp();
                    var elapsedMs = (now - start) * 1000 / Stopwatch.Frequency;
                    if (elapsedMs >= timeoutMs)
                        return false;
                    if (_queue.Count == 0 && !_running)
                    {
                        var quiet = (now - _lastBusyTicks) * 1000 / Stopwatch.Frequency;
                        if (quiet >= quietMs)
                            return true;
                        Monitor.Wait(_lock, (int)Math.Max(1, Math.Min(quietMs - quiet, timeoutMs - elapsedMs)));
                    }
                    else
                    {
                        Monitor.Wait(_lock, (int)Math.Max(1, timeoutMs - elapsedMs));
                    }
                }
            }
        }
    }
}
