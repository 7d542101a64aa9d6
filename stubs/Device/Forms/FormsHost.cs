// Stand-in for the platform half of Xamarin.Forms (what Forms.Init on Android sets up), so pages,
// bindings, styles, OnPlatform, Device.BeginInvokeOnMainThread, Device.StartTimer and
// MessagingCenter work on this host. The device and the tests use it the same way:
//
//   FormsHost.Init()                 once per process (later calls do nothing): sets
//                                    Device.PlatformServices (RuntimePlatform "Android"), Device.Info,
//                                    Device.Idiom (Phone) and the ISystemResourcesProvider, and starts
//                                    the one main thread (awaits in app code resume there).
//   FormsHost.Run(action) / Run(func)             runs on the main thread and waits for it.
//   FormsHost.RunAsync(func) / RunAsync<T>(func)  starts async work on the main thread; the task ends
//                                    when that work ends (exceptions come back through it).
//   FormsHost.WaitIdle(quietMs, timeoutMs)   returns once the main thread has had nothing to do for
//                                    quietMs in a row (work on other threads that posts back later is
//                                    caught as long as it posts within quietMs); false on timeout.
//                                    Call it (and AdvanceTime) from another thread than the main one.
//   FormsHost.AdvanceTime(span)      lets time pass on the virtual clock that Device.StartTimer runs
//                                    on: runs on the main thread every timer callback that falls due,
//                                    in time order (a callback returning true is called again one
//                                    interval later).
//
// Animations finish at once (the ticker reports the system's animations as off), as on a phone in
// power-save mode: awaited ScaleTo/FadeTo end at once and looping ones don't repeat.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStub
{
    public static class FormsHost
    {
        static readonly object _initLock = new object();
        static MainLoop _loop;

        // Timers of Device.StartTimer on the virtual clock.
        static readonly object _timersLock = new object();
        static readonly List<HostTimer> _timers = new List<HostTimer>();
        static TimeSpan _now = TimeSpan.Zero;

        class HostTimer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        public static void Init()
        {
            lock (_initLock)
            {
                if (_loop != null)
                    return;

                _loop = new MainLoop();
                Xamarin.Forms.Device.PlatformServices = new HostPlatformServices(_loop);
                Xamarin.Forms.Device.Info = new HostDeviceInfo();
                Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, HostSystemResourcesProvider>();
            }
        }

        #region Hilo principal

        public static void Run(Action action)
        {
            Run<object>(() => { action(); return null; });
        }

        public static T Run<T>(Func<T> func)
        {
            if (Thread.CurrentThread == _loop.Thread)
                return func();

            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _loop.Post(_ =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static Task RunAsync(Func<Task> work)
        {
            return RunAsync<object>(async () => { await work(); return null; });
        }

        public static Task<T> RunAsync<T>(Func<Task<T>> work)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            _loop.Post(async _ =>
            {
                try { tcs.SetResult(await work()); }
                catch (Exception ex) { tcs.SetException(ex); }
            }, null);
            return tcs.Task;
        }

        public static bool WaitIdle(int quietMs = 100, int timeoutMs = 10000) => _loop.WaitIdle(quietMs, timeoutMs);

        #endregion

        #region Temporizadores

        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_timersLock)
            {
                _timers.Add(new HostTimer { Due = _now + interval, Interval = interval, Callback = callback });
            }
        }

        public static void AdvanceTime(TimeSpan span)
        {
            TimeSpan end;
            lock (_timersLock)
                end = _now + span;

            while (true)
            {
                HostTimer next = null;
                lock (_timersLock)
                {
                    // The list keeps the order timers were (re)started in: the first one wins a tie.
                    foreach (var t in _timers)
                    {
                        if (t.Due <= end && (next == null || t.Due < next.Due))
                            next = t;
                    }
                    if (next == null)
                    {
                        _now = end;
                        break;
                    }
                    _now = next.Due;
                    _timers.Remove(next);
                }

                bool again = Run(next.Callback);
                WaitIdle(10, 5000);

                if (again)
                {
                    lock (_timersLock)
                    {
                        next.Due = _now + next.Interval;
                        _timers.Add(next);
                    }
                }
            }
        }

        #endregion
    }
}
