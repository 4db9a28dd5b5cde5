// Stand-in for the phone's platform head: a headless Xamarin.Forms platform whose single UI
// thread runs the app, as the phone's main thread would.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class HeadlessPlatform
    {
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static Thread _uiThread;
        private static volatile bool _running;

        /// <summary>
        /// Starts the UI thread and gives Xamarin.Forms its platform services. Safe to call again.
        /// </summary>
        public static void Init()
        {
            if (_uiThread != null)
                return;
            _uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _uiThread.Start();
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Device.SetIdiom(TargetIdiom.Phone);
        }

        /// <summary>True when no work waits for the UI thread.</summary>
        public static bool IsIdle => _queue.Count == 0 && !_running;

        public static void Post(Action action) => _queue.Add(action);

        /// <summary>Runs the function on the UI thread and waits for its result.</summary>
        public static T Run<T>(Func<T> function)
        {
            if (Thread.CurrentThread == _uiThread)
                return function();
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { result.SetResult(function()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() => { action(); return true; });

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                _running = true;
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine(e); }
                finally { _running = _queue.Count > 0; }
            }
        }

        private class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => HeadlessPlatform.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        private class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != _uiThread;
            /// <summary>
            /// This stub always reports Light, whereas a real platform reports the device's current
            /// theme.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => "Headless";

            public void BeginInvokeOnMainThread(Action action) => Post(action);
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                    case NamedSize.Large: case NamedSize.Header: return 20;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }

            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// This stub returns null, whereas a real platform returns a ticker that drives
            /// animations.
            /// </summary>
            public Ticker CreateTicker() => null;
            /// <summary>
            /// Every URI yields an empty stream in this stub, whereas real platforms fetch the
            /// URI's content.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(Stream.Null);
            public IIsolatedStorageFile GetUserStoreForApplication() => null;
            public void OpenUriAction(Uri uri) => Console.WriteLine($"(lien) {uri}");
            public void QuitApplication() { }
            /// <summary>
            /// Every view measures 100 by 20 in this stub, whatever it holds or is constrained to,
            /// whereas real platforms measure the native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }
    }
}
