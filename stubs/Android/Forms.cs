// Stands in for part of Xamarin.Forms.Platform.Android: Forms.Init, FormsApplicationActivity and the platform services
// (one main thread with a work queue, timers, the assemblies to scan, named sizes, the renderers' registrar) that
// Xamarin.Forms runs on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            IsInitialized = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new string[0]);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application) => Phone.Load(application);
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// The dictionary comes back empty, while the Android platform fills it with the device
        /// styles, such as TitleStyle and BodyStyle.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// The screen sizes and scaling are fixed here, where Android reads them from the display's
        /// metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainThread.IsCurrent;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here; Android follows the phone's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => MainThread.Post(() => { if (callback()) StartTimer(interval, callback); }));

        public Ticker CreateTicker() => new MainTicker();

        // The app's assemblies, which DependencyService and the renderer registrar scan.
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && !new[] { "System", "Microsoft.", "mscorlib", "netstandard" }.Any(a.GetName().Name.StartsWith))
            .ToArray();

        /// <summary>
        /// The element type and useOldSizes are ignored, and any size outside the table gives 16,
        /// so Default, among others, is 16 here; Android picks its sizes with both arguments.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            new Dictionary<NamedSize, double> { [NamedSize.Micro] = 10, [NamedSize.Small] = 14, [NamedSize.Medium] = 17,
                [NamedSize.Large] = 22, [NamedSize.Title] = 24, [NamedSize.Caption] = 12 }.TryGetValue(size, out var sp) ? sp : 16;

        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// No native view is measured: every view reports an empty size, while Android asks its
        /// renderer to measure it.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Android fetches the URI's content over HTTP here; this stub throws for every URI.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no downloads on this phone");
        public IIsolatedStorageFile GetUserStoreForApplication() => new NoStore();
        /// <summary>
        /// Android starts a view intent for the URI here, instead of throwing.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException("no browser on this phone");
        public void QuitApplication() => throw new NotSupportedException();
    }

    /// <summary>UriImageSource makes its cache folder here on first use; this phone downloads no images to cache.</summary>
    class NoStore : IIsolatedStorageFile
    {
        public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(DateTimeOffset.MinValue);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException();
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException();
    }

    class MainTicker : Ticker
    {
        Timer timer;
        /// <summary>
        /// The ticker fires every 16 ms from a timer thread, posting each signal to the main
        /// thread, while Android ticks with the display's frames.
        /// </summary>
        protected override void EnableTimer() => timer = new Timer(_ => MainThread.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    /// <summary>
    /// The phone's main (UI) thread: one thread running a work queue, with a SynchronizationContext that posts to it.
    /// It also counts the HttpClient requests in flight, so that the phone can tell when the app is idle.
    /// </summary>
    sealed class MainThread : SynchronizationContext
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly MainThread context = new MainThread();
        static readonly Thread thread;
        static int pending, requests, changes;
        internal static Exception Unhandled;

        static MainThread()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        internal static bool IsCurrent => Thread.CurrentThread == thread;
        /// <summary>Counts every change of the busy state; a quiet time needs it unchanged.</summary>
        internal static int Changes => changes;
        internal static bool Busy => pending > 0 || requests > 0;

        internal static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            Interlocked.Increment(ref changes);
            queue.Add(action);
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the function on the main thread and waits for it.</summary>
        internal static T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var task = new TaskCompletionSource<T>();
            Post(() => { try { task.SetResult(func()); } catch (Exception e) { task.SetException(e); } });
            return task.Task.GetAwaiter().GetResult();
        }

        static void Run()
        {
            SetSynchronizationContext(context);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    // The queue is done: Android lays out the screen, making the renderers of the elements shown.
                    if (queue.Count == 0)
                        Phone.Layout();
                }
                catch (Exception e)
                {
                    // An exception nobody catches (an async void handler's) would end the app: the phone reports it.
                    Console.Error.WriteLine("unhandled exception on the main thread: " + e);
                    Unhandled = Unhandled ?? e;
                }
                Interlocked.Increment(ref changes);
                Interlocked.Decrement(ref pending);
            }
        }

        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref requests);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref requests);
                Interlocked.Increment(ref changes);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
