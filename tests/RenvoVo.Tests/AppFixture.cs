using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using RenvoVo.Xamarin;
using RenvoVo.Xamarin.Droid;
using RenvoVo.Xamarin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace RenvoVo.Tests
{
    /// <summary>
    /// Starts the stub API on its own port and MainActivity on the headless platform, as the start
    /// command does, and signs in the seeded employee 1001.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public const string ApiUrl = "http://127.0.0.1:5097/";
        readonly Process api;
        public readonly MainActivity Activity = new MainActivity();
        public readonly HttpClient Http = new HttpClient { BaseAddress = new Uri(ApiUrl) };

        public AppFixture()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "RenvoVo.slnx"))) root = Path.GetDirectoryName(root);
            var config = AppContext.BaseDirectory.Contains("Release") ? "Release" : "Debug";
            var dll = Path.Combine(root, "stubs", "Api", "bin", config, "net10.0", "Api.dll");
            api = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {ApiUrl}") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("RENVOVO_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("RENVOVO_HOST_DATA", Path.Combine(Path.GetTempPath(), "renvovo-tests-" + Guid.NewGuid().ToString("N")));
            for (int i = 0; i < 100; i++)
            {
                try { Http.GetStringAsync("api/avisos").Wait(); break; }
                catch (AggregateException) { Thread.Sleep(200); }
            }

            HeadlessPlatform.Loop.Post(_ => Activity.Launch(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity))), null);
            Pump();
            Activity.AnswerPermissionRequest(true);
            var acceso = (AccesarViewModel)Singleton.Menu.CurrentView.BindingContext;
            acceso.LlaveAcceso = "RV-ANA-2026";
            acceso.NIP = "1234";
            Execute(acceso.AccesarCommand);
            Execute(acceso.OkCommand);
        }

        /// <summary>Runs the main loop until it is quiet and the shown screen is no longer busy with a request or waits on the user.</summary>
        public void Pump()
        {
            for (int i = 0; i < 40; i++)
            {
                HeadlessPlatform.Loop.RunUntilIdle(300);
                var screens = new[] { Singleton.Menu.CurrentView?.BindingContext, Application.Current?.MainPage?.Navigation.NavigationStack.Last().BindingContext };
                if (HeadlessPlatform.Pending.Count > 0 || Activity.PendingPermissionRequests.Count > 0 // waiting on the user
                    || !screens.Any(s => s?.GetType().GetProperty("ShowActivityIndicator")?.GetValue(s) is true)) return;
            }
        }

        /// <summary>Runs a command on the app's main loop, as a tap does, and lets it finish.</summary>
        public void Execute(System.Windows.Input.ICommand command, object parameter = null)
        {
            HeadlessPlatform.Loop.Post(_ => command.Execute(parameter), null);
            Pump();
        }

        /// <summary>Opens a menu entry and gives the view model of the screen it shows.</summary>
        public T Open<T>(System.Windows.Input.ICommand command)
        {
            Singleton.Menu.BackToMainMenu();
            Execute(command);
            var pushed = Application.Current.MainPage.Navigation.NavigationStack.Last();
            return pushed.BindingContext is T onPage ? onPage : (T)Singleton.Menu.CurrentView.BindingContext;
        }

        /// <summary>What the stub API answers on a route, read directly as the server holds it.</summary>
        public System.Text.Json.JsonElement ApiResponse(string path) =>
            System.Text.Json.JsonDocument.Parse(Http.GetStringAsync(path).Result).RootElement.GetProperty("Response");

        /// <summary>The alerts shown since the last call, each answered with its accept or cancel button.</summary>
        public List<string> Alerts(bool accept = false)
        {
            var shown = HeadlessPlatform.Pending.OfType<AlertArguments>().ToList();
            HeadlessPlatform.Pending.Clear();
            shown.ForEach(a => a.SetResult(accept));
            Pump();
            return shown.Select(a => $"{a.Title}: {a.Message}").ToList();
        }

        public void Dispose()
        {
            api.Kill();
            api.Dispose();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
