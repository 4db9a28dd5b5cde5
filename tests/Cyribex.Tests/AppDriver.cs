using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyribex.Tests
{
    /// <summary>
    /// Starts the backend stand-in once on a free loopback port, then drives the app through the
    /// host's own set-up, screen and commands, as a person would.
    /// </summary>
    public class AppDriver
    {
        /// <summary>
        /// Lazy runs StartBackend once, on the first read of Backend, however many drivers start.
        /// </summary>
        private static readonly Lazy<string> BackendUrl = new Lazy<string>(StartBackend);
        /// <summary>
        /// Entries read "title: message", and a toast's title is empty, so WaitAlert's match on ":
        /// " + message finds both kinds. Start clears the queue, so each test sees only its own
        /// alerts.
        /// </summary>
        public static readonly ConcurrentQueue<string> Alerts = new ConcurrentQueue<string>();

        public HostSession Session { get; private set; }
        public TextScreen Screen { get; private set; }

        public static string Backend => BackendUrl.Value;

        private static string StartBackend()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("cyribex-tests").FullName);
            // Port 0 lets the system choose a free port; the bound address is read from Urls only
            // after StartAsync, and a trailing slash is added.
            var app = global::Backend.BackendServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            app.StartAsync().GetAwaiter().GetResult();
            var url = app.Urls.First() + "/";
            Environment.SetEnvironmentVariable("CYRIBEX_API_URL", url);
            UserDialogs.Instance = new AlertRecorder();
            return url;
        }

        /// <summary>A fresh app on the home page, with location at Casablanca unless gps says otherwise.</summary>
        public static AppDriver Start(string gps = "33.5731,-7.5898")
        {
            // Reading Backend makes sure the server is up before the app is created.
            _ = Backend;
            Environment.SetEnvironmentVariable("CYRIBEX_GPS", gps);
            Alerts.Clear();
            var driver = new AppDriver { Session = HostSession.Start() };
            driver.WaitFor(s => s.Title == "SUIVI DE COLIS");
            return driver;
        }

        public static void Until(Func<bool> condition, Func<string> what, int milliseconds = 15000)
        {
            var clock = Stopwatch.StartNew();
            // Checks every 50 ms, so the default 15000 ms allows about 300 checks. The description
            // is built only on timeout, so it shows the latest state.
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > milliseconds)
                    throw new TimeoutException("waited in vain for " + what());
                Thread.Sleep(50);
            }
        }

        public TextScreen WaitFor(Func<TextScreen, bool> condition)
        {
            // The render is kept in Screen, so a timeout prints the last screen seen. A busy
            // screen never satisfies the wait.
            Until(() => condition(Screen = Session.Render()) && !Screen.IsBusy, () => "the screen:" + Environment.NewLine + Screen);
            return Screen;
        }

        public void WaitShows(params string[] texts) => WaitFor(s => texts.All(t => s.Lines.Any(l => l.Contains(t))));

        /// <summary>Taps the first element whose line holds the caption, or types text into it.</summary>
        public void Act(string caption, string text = null)
        {
            Screen = Session.Render();
            // A result of 0 or less means no line holds the caption. Typing sends "n text", for
            // example "3 Rabat".
            var n = Screen.Find(caption);
            Assert.True(n > 0, $"no \"{caption}\" on the screen:{Environment.NewLine}{Screen}");
            // Execute returns null when it accepts the command, so any returned message, such as
            // the usage text, fails the test.
            Assert.Null(Session.Execute(Screen, text == null ? $"{n}" : $"{n} {text}"));
        }

        /// <summary>For each step, fills its field (if any), taps the button and waits for the step's alert.</summary>
        public void ExpectAlerts(string button, params (string Field, string Value, string Message)[] steps)
        {
            foreach (var (field, value, message) in steps)
            {
                if (field != null)
                    Act(field, value);
                Act(button);
                WaitAlert(message);
            }
        }

        /// <summary>
        /// Acts on the last stored Screen, not a fresh render.
        /// </summary>
        public void Command(string command) => Assert.Null(Session.Execute(Screen, command));

        public void Menu(string entry)
        {
            Command("menu");
            // The row is awaited first because the menu opens only on a later render.
            WaitShows("row: " + entry);
            Act("row: " + entry);
        }

        public static void WaitAlert(string message) =>
            Until(() => Alerts.Any(a => a.EndsWith(": " + message)), () => "the alert " + message + " among " + string.Join(", ", Alerts));

        public T OnUi<T>(Func<T> function) => HeadlessPlatform.Run(function);

        /// <summary>Runs the steps as on a phone whose culture writes decimals with a comma.</summary>
        public static void OnCommaDevice(Action steps)
        {
            // A clone of the invariant culture with only the separator changed, so 1.5 is written
            // "1,5". The finally block resets the default to null even if a step throws.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.DefaultThreadCurrentCulture = comma;
            try
            {
                steps();
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        /// <summary>Runs the steps with the setting pointing at a closed loopback port, then at the servers again.</summary>
        public static async Task ServersDown(Func<Task> steps)
        {
            // Port 0 gets a free port, and stopping the listener leaves it closed, so connections
            // to it are refused. The finally block then restores the real address.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            Environment.SetEnvironmentVariable("CYRIBEX_API_URL", $"http://127.0.0.1:{((IPEndPoint)closed.LocalEndpoint).Port}/");
            closed.Stop();
            try
            {
                await steps();
            }
            finally
            {
                Environment.SetEnvironmentVariable("CYRIBEX_API_URL", Backend);
            }
        }

        private class AlertRecorder : IUserDialogs
        {
            public Task AlertAsync(string message, string title = null, string okText = null)
            {
                Alerts.Enqueue($"{title}: {message}");
                return Task.CompletedTask;
            }

            public void Toast(string message) => Alerts.Enqueue(": " + message);
        }
    }
}
