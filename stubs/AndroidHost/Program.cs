/*
 * Stand-in for the Android device and the Xamarin.Forms renderers (see AndroidHost.csproj).
 * Arguments key=value start MainActivity with those intent extras, as a tapped notification does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using Plugin.FirebasePushNotification;
using RenvoVo.Xamarin.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public static class Program
    {
        const string Help = "commands: tap N|text, type N text, answer text, allow, deny, back, push k=v;k=v, token T, notifications, open N, show, quit";

        static readonly List<(string Label, Action<string> Act)> targets = new List<(string, Action<string>)>();
        static MainActivity activity;
        static Page shown;

        public static int Main(string[] args)
        {
            var quiet = int.TryParse(Environment.GetEnvironmentVariable("RENVOVO_HOST_QUIET_MS"), out var ms) ? ms : 400;
            var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
            foreach (var arg in args.Where(a => a.Contains('=')))
                intent.PutExtra(arg[..arg.IndexOf('=')], arg[(arg.IndexOf('=') + 1)..]);
            var messaging = new FirebaseNotificationService();

            activity = new MainActivity();
            HeadlessPlatform.Loop.Post(_ => activity.Launch(intent), null);
            Console.WriteLine(Help);
            while (true)
            {
                HeadlessPlatform.Loop.RunUntilIdle(quiet);
                Show();
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                {
                    HeadlessPlatform.Loop.Post(_ => activity.Stop(), null);
                    HeadlessPlatform.Loop.RunUntilIdle(quiet);
                    return 0;
                }
                try { Run(line.Trim(), messaging); }
                catch (Exception ex) { Console.WriteLine($"[host] {ex.Message}"); }
            }
        }

        static void Run(string line, FirebaseNotificationService messaging)
        {
            var verb = line.Split(' ')[0];
            var rest = line.Length > verb.Length ? line[(verb.Length + 1)..] : "";
            var manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            switch (verb)
            {
                case "tap": Find(rest).Act(null); break;
                case "type":
                    var space = rest.IndexOf(' ');
                    Find(space < 0 ? rest : rest[..space]).Act(space < 0 ? "" : rest[(space + 1)..]);
                    break;
                case "answer": Answer(rest); break;
                case "allow": case "deny": activity.AnswerPermissionRequest(verb == "allow"); break;
                case "back": Back(); break;
                case "push":
                    var data = rest.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)).ToDictionary(p => p[0].Trim(), p => p.Length > 1 ? p[1] : "");
                    FirebasePushNotificationManager.Deliver(messaging, new RemoteMessage(Guid.NewGuid().ToString("N"), data));
                    break;
                case "token": FirebasePushNotificationManager.RefreshToken(messaging, rest); break;
                case "notifications":
                    var shade = manager.GetActiveNotifications();
                    for (int i = 0; i < shade.Length; i++) Console.WriteLine($"  [{i + 1}] {shade[i].Notification.Title}: {shade[i].Notification.Text}");
                    if (shade.Length == 0) Console.WriteLine("  (no notifications)");
                    break;
                case "open": manager.Tap(manager.GetActiveNotifications()[int.Parse(rest) - 1]); break;
                case "show": shown = null; break;
                default: Console.WriteLine(Help); break;
            }
        }

        static (string Label, Action<string> Act) Find(string key)
        {
            if (int.TryParse(key, out var n) && n >= 1 && n <= targets.Count) return targets[n - 1];
            return targets.FirstOrDefault(t => string.Equals(t.Label, key, StringComparison.OrdinalIgnoreCase)) is var exact && exact.Act != null
                ? exact
                : targets.First(t => t.Label.Contains(key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The hardware back button: the page may handle it, else the top modal or pushed page is popped.</summary>
        static void Back()
        {
            var page = CurrentPage();
            if (page.SendBackButtonPressed()) return;
            var navigation = Xamarin.Forms.Application.Current.MainPage.Navigation;
            // At the root a device would finish the activity and close the app; the host only
            // prints a line and keeps running.
            if (navigation.ModalStack.Count > 0) navigation.PopModalAsync();
            else if (navigation.NavigationStack.Count > 1) navigation.PopAsync();
            else Console.WriteLine("[host] back at the root: the app would close");
        }

        static void Answer(string text)
        {
            var pending = HeadlessPlatform.Pending[0];
            HeadlessPlatform.Pending.RemoveAt(0);
            switch (pending)
            {
                // A device alert offers only its buttons. Here, any text other than the accept
                // caption, compared without case, counts as pressing cancel.
                case AlertArguments alert: alert.SetResult(string.Equals(text, alert.Accept, StringComparison.OrdinalIgnoreCase)); break;
                case ActionSheetArguments sheet: sheet.SetResult(text); break;
                // Typing the cancel caption gives null, as the cancel button does; any other text
                // is taken as the entered value.
                case PromptArguments prompt: prompt.SetResult(string.Equals(text, prompt.Cancel, StringComparison.OrdinalIgnoreCase) ? null : text); break;
            }
        }

        static Page CurrentPage()
        {
            var app = Xamarin.Forms.Application.Current;
            var modal = app.MainPage.Navigation.ModalStack;
            var page = modal.Count > 0 ? modal[modal.Count - 1] : app.MainPage;
            while (true)
            {
                if (page is NavigationPage nav) page = nav.CurrentPage;
                else if (page is FlyoutPage flyout) page = flyout.Detail;
                else if (page is TabbedPage tabs) page = tabs.CurrentPage;
                else return page;
            }
        }

        static void Show()
        {
            if (Xamarin.Forms.Application.Current?.MainPage == null) return;
            var page = CurrentPage();
            // On a device the renderers raise Appearing and Disappearing. Here the host raises
            // them itself whenever the innermost page changes, then runs the loop so the page's
            // appearing work can finish.
            if (page != shown)
            {
                shown?.SendDisappearing();
                page.SendAppearing();
                shown = page;
                HeadlessPlatform.Loop.RunUntilIdle(100);
            }
            targets.Clear();
            Console.WriteLine($"=== {page.Title ?? page.GetType().Name} ({page.GetType().Name}) ===");
            foreach (var item in page.ToolbarItems)
                Add($"menu {item.Text}", item.Text, _ => ((IMenuItemController)item).Activate(), 0);
            Walk(page, 0);
            foreach (var pending in HeadlessPlatform.Pending)
                Console.WriteLine(pending switch
                {
                    AlertArguments a => $"ALERT {a.Title}: {a.Message} [{a.Accept}] [{a.Cancel}]  (answer text)",
                    ActionSheetArguments s => $"CHOOSE {s.Title}: [{string.Join("] [", s.Buttons)}] [{s.Cancel}]  (answer text)",
                    PromptArguments p => $"PROMPT {p.Title}: {p.Message} [{p.Accept}] [{p.Cancel}]  (answer text)",
                    _ => pending.ToString(),
                });
            foreach (var (permissions, _) in activity.PendingPermissionRequests)
                Console.WriteLine($"PERMISSION {string.Join(", ", permissions)}  (allow/deny)");
        }

        static void Add(string text, string label, Action<string> act, int depth)
        {
            targets.Add((label ?? "", act));
            Console.WriteLine($"{new string(' ', depth * 2)}[{targets.Count}] {text}");
        }

        static void Print(string text, int depth)
        {
            if (!string.IsNullOrWhiteSpace(text)) Console.WriteLine($"{new string(' ', depth * 2)}{text}");
        }

        static void Walk(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap != null)
            {
                Add("tap:", Describe(element), _ => Tap(tap, (View)element), depth);
                depth++;
            }
            switch (element)
            {
                case Label label: Print(label.Text ?? label.FormattedText?.ToString(), depth); return;
                case Entry entry:
                    var hint = string.IsNullOrEmpty(entry.Placeholder) ? entry.Parent?.GetType().GetProperty("Hint")?.GetValue(entry.Parent) as string : entry.Placeholder;
                    // A device changes Text with each keystroke and fires Completed only on the
                    // return key. Here the whole text is set at once and Completed always follows.
                    Add($"entry \"{hint}\": {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : entry.Text)}", hint,
                        text => { entry.Text = text; entry.SendCompleted(); }, depth);
                    return;
                case Button button:
                    var caption = string.IsNullOrEmpty(button.Text) && button.GetType().GetProperty("Content")?.GetValue(button) is Element content ? Describe(content) : button.Text;
                    Add($"({caption}){(button.IsEnabled ? "" : " disabled")}", caption, _ => button.SendClicked(), depth);
                    return;
                case Switch toggle: Add($"switch {(toggle.IsToggled ? "on" : "off")}", "switch", _ => toggle.IsToggled = !toggle.IsToggled, depth); return;
                case Picker picker:
                    var items = picker.Items.ToList(); // the picker fills these from ItemsSource through ItemDisplayBinding
                    Add($"picker {picker.Title}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "")} <{string.Join("|", items)}>", picker.Title,
                        text => picker.SelectedIndex = items.FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase)), depth);
                    return;
                case Image image: Print($"image {Describe(image)}", depth); return;
                case ActivityIndicator busy: if (busy.IsRunning) Print("(loading…)", depth); return;
                case WebView web: Print($"web: {(web.Source as UrlWebViewSource)?.Url}", depth); return;
                case TableView table:
                    foreach (var section in table.Root)
                        foreach (var cell in section)
                            if (cell is ViewCell viewCell) Walk(viewCell.View, depth);
                            else if (cell is TextCell textCell) Print($"{textCell.Text} {textCell.Detail}", depth);
                    return;
                case ListView list:
                    var cells = list.TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var row = i;
                        Add("row:", Describe(cell), _ => list.NotifyRowTapped(row, cell), depth);
                        if (cell is ViewCell viewCell) Walk(viewCell.View, depth + 1);
                        else if (cell is TextCell textCell) Print($"{textCell.Text} {textCell.Detail}", depth + 1);
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, depth);
        }

        /// <summary>The first text inside an element, to find it by.</summary>
        static string Describe(Element element) => element switch
        {
            Label label => label.Text,
            ViewCell cell => Describe(cell.View),
            Button button => button.Text,
            TextCell cell => cell.Text,
            Image image => (image.Source as FileImageSource)?.File,
            _ => ((IElementController)element).LogicalChildren.Select(Describe).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t)),
        };

        static void Tap(TapGestureRecognizer tap, View view)
        {
            // Calls the recognizer's own tap sending by reflection, as a renderer would on a
            // touch, so its handlers run.
            typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Invoke(tap, new object[] { view });
        }
    }
}
