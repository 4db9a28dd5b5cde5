// Stand-in for the phone: starts the app on the headless platform and takes a person's commands.
using System;
using System.Diagnostics;
using System.Threading;
using Cyribex.Core;
using Xamarin.Forms;

namespace Host
{
    public class HostSession
    {
        public App App { get; private set; }

        /// <summary>Sets the platform up and creates the app, as a phone's platform head does.</summary>
        public static HostSession Start()
        {
            HeadlessPlatform.Init();
            return new HostSession { App = HeadlessPlatform.Run(() => new App()) };
        }

        public TextScreen Render() => HeadlessPlatform.Run(() => TextScreen.Render(TextScreen.CurrentPage(App.MainPage)));

        /// <summary>
        /// Renders until the screen has stopped changing and nothing is loading, or the time is up.
        /// </summary>
        public TextScreen WaitStable(int maxMilliseconds = 15000)
        {
            var clock = Stopwatch.StartNew();
            var screen = Render();
            var sameCount = 0;
            while (clock.ElapsedMilliseconds < maxMilliseconds && sameCount < 3)
            {
                Thread.Sleep(100);
                var next = Render();
                sameCount = next.ToString() == screen.ToString() && !next.IsBusy && HeadlessPlatform.IsIdle ? sameCount + 1 : 0;
                screen = next;
            }
            return screen;
        }

        /// <summary>
        /// Runs one command: "n" taps element n, "n text" types or picks, "menu", "back", "show".
        /// Returns a message for the person, or null.
        /// </summary>
        public string Execute(TextScreen screen, string command)
        {
            command = command.TrimStart().TrimEnd('\r', '\n');
            var space = command.IndexOf(' ');
            var head = space < 0 ? command : command.Substring(0, space);
            switch (command.Trim())
            {
                case "":
                case "show":
                    return null;
                case "menu":
                    HeadlessPlatform.Run(() => { if (App.MainPage is MasterDetailPage master) master.IsPresented = true; });
                    return null;
                case "back":
                    HeadlessPlatform.Run(() =>
                    {
                        if (!(App.MainPage is MasterDetailPage master))
                            return;
                        if (master.IsPresented)
                            master.IsPresented = false;
                        else if (master.Detail.Navigation.NavigationStack.Count > 1)
                            master.Detail.Navigation.PopAsync();
                    });
                    return null;
            }
            if (!int.TryParse(head, out var n))
                return "commandes : n | n <texte> | menu | back | show | quit";
            return HeadlessPlatform.Run(() => screen.Act(n, space < 0 ? null : command.Substring(space + 1)));
        }
    }
}
