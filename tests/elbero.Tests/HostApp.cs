using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using elbero.Host;
using GalaSoft.MvvmLight.Ioc;

namespace elbero.Tests
{
    /// <summary>
    /// Starts the app as stubs/Host does, in a folder of its own, and drives it through the
    /// Host's screen on this thread.
    /// </summary>
    public sealed class HostApp
    {
        public HostApp(string home = null)
        {
            Home = home ?? Path.Combine(Path.GetTempPath(), "elbero-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("ELBERO_HOME", Home);
            SimpleIoc.Default.Reset();
            HostMainThread.Post(() => Screen = Program.Start(Output));
            Settle();
        }

        /// <summary>
        /// A new user's app at the menu, the cookie notice accepted.
        /// </summary>
        public static HostApp AtTheMenu()
        {
            var app = new HostApp();
            app.Settle(() => app.Screen.Current is Core.Pages.MenuPage);
            app.Tap("Aceptar");
            return app;
        }

        public string Home { get; }

        /// <summary>
        /// All that the screen has shown.
        /// </summary>
        public StringWriter Output { get; } = new StringWriter();

        public HostScreen Screen { get; private set; }

        /// <summary>
        /// Runs the app until its screen has settled, no loading is shown and the condition holds,
        /// 20 seconds at most.
        /// </summary>
        public void Settle(Func<bool> until = null)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            bool Waiting() => (until?.Invoke() == false || ((HostUserDialogs)UserDialogs.Instance).LoadingTitle != null) && DateTime.Now < deadline;
            HostMainThread.Run(() => Screen == null || Screen.Update() || Waiting(), TimeSpan.FromMilliseconds(300));
        }

        /// <summary>
        /// Types the number of the first entry of the screen with that text.
        /// </summary>
        public void Tap(string text)
        {
            var entry = Regex.Matches(Screen.Text, @"^\[(\d+)\] (.*)$", RegexOptions.Multiline)
                             .First(m => m.Groups[2].Value == text);
            Type(entry.Groups[1].Value);
        }

        /// <summary>
        /// Does the action and gives what the device printed meanwhile (an address it opened).
        /// </summary>
        public static string Printed(Action action)
        {
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        public void Type(string line)
        {
            HostMainThread.Post(() => Screen.Input(line));
            Settle();
        }
    }
}
