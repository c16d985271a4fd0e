// Stand-in for the handheld the app runs on: boots the app on the Android stand-in (stubs/Android) with its storage in
// --data DIR, then takes the user's actions from standard input, one command a line (touch, keyboard, back key, options
// menu, hardware and camera scanner, the activity manager), each followed by what changed on the screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Stub;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Plugin.Settings;
using ZXing.Mobile;

namespace AndroidHost
{
    public sealed class Host
    {
        const int CommandTimeout = 60000;
        const int WaitTimeout = 600000;
        const string Commands = "screen, tap ID|TEXT, type ID TEXT, key ID enter, back, menu ID|TITLE, scan CODE, camera CODE, start ACTIVITY [key=value ...], wait, quit";

        readonly TextWriter output;
        readonly Assembly app;
        readonly Screen screen;
        Activity shownActivity;
        string shownText;

        public static int Main(string[] args)
        {
            int at = Array.IndexOf(args, "--data");
            if (at < 0 || at + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: AndroidHost --data DIR   (a new folder is a new install)");
                return 2;
            }
            var device = new Host(args[at + 1], Console.Out);
            // Commands from a file or pipe are echoed, so the output reads as a transcript.
            bool echo = Console.IsInputRedirected;
            device.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (echo)
                    Console.WriteLine("> " + line);
                if (!device.Execute(line))
                    break;
            }
            return 0;
        }

        public Host(string dataFolder, TextWriter output)
        {
            this.output = output;
            app = Assembly.Load("Presentation");
            Device.Setup(dataFolder, Path.Combine(AppContext.BaseDirectory, "Resources"), app);
            // Plugin.Settings keeps its values beside the app's shared preferences.
            CrossSettings.FilePath = Path.Combine(new ContextWrapper().FilesDir.AbsolutePath, "..", "shared_prefs", "Plugin.Settings.json");
            screen = new Screen(app);
        }

        // The launch from the home screen: the app's start runs until it waits for the user.
        public void Boot()
        {
            Device.Boot();
            Settle(CommandTimeout);
        }

        // One command; false on quit.
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return true;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "screen":
                    Report(true);
                    return true;
                case "wait":
                    if (!Settle(WaitTimeout))
                        output.WriteLine("(no change)");
                    return true;
                case "quit":
                    return false;
                case "camera":
                    CameraCodes.Put(rest);
                    output.WriteLine("camera: the next scan reads " + rest);
                    return true;
                case "tap":
                    Act(() => Tap(rest));
                    return true;
                case "type":
                    {
                        int split = rest.IndexOf(' ');
                        string target = split < 0 ? rest : rest.Substring(0, split);
                        string text = split < 0 ? "" : rest.Substring(split + 1);
                        Act(() => Type(target, text));
                        return true;
                    }
                case "key":
                    {
                        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Act(() => Key(words.FirstOrDefault(), words.Length > 1 ? words[1] : "enter"));
                        return true;
                    }
                case "back":
                    Act(() =>
                    {
                        Device.Back();
                        return null;
                    });
                    return true;
                case "menu":
                    Act(() => Menu(rest));
                    return true;
                case "scan":
                    Act(() =>
                    {
                        var intent = new Intent("MelriVik.Moto.TC55");
                        // Only the decoded string is put in the broadcast; a real DataWedge intent
                        // also carries extras such as the label type and the source.
                        intent.PutExtra("com.motorolasolutions.emdk.datawedge.data_string", rest);
                        Device.SendBroadcast(intent);
                        return null;
                    });
                    return true;
                case "start":
                    Act(() => Start(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
                    return true;
                default:
                    output.WriteLine("error: unknown command '" + command + "'; commands: " + Commands);
                    return true;
            }
        }

        // The action on the UI thread (it returns an error or null), then what it changed once the app is idle again.
        void Act(Func<string> action)
        {
            string error;
            try
            {
                error = Device.Run(action);
            }
            catch (TargetInvocationException e)
            {
                Exception cause = e.InnerException ?? e;
                Console.Error.WriteLine("FATAL EXCEPTION: main" + Environment.NewLine + cause);
                error = "the app crashed: " + cause.GetType().Name + ": " + cause.Message;
            }
            if (error != null)
                output.WriteLine("error: " + error);
            if (!Settle(CommandTimeout) && error == null)
                output.WriteLine("(no change)");
        }

        string Tap(string target)
        {
            View view = screen.Find(target);
            if (view == null)
            {
                IMenuItem item = Device.Dialog == null ? screen.MenuItem(Device.TopActivity, target) : null;
                if (item == null)
                    return "nothing on the screen is '" + target + "'";
                Device.SelectMenuItem(Device.TopActivity, item.ItemId);
                return null;
            }
            if (Device.Tap(view))
                return null;
            return view.Enabled ? view + " takes no tap" : view + " is disabled";
        }

        string Type(string target, string text)
        {
            View view = screen.Find(target);
            if (view is SearchView search)
            {
                // A disabled search view still takes the query here, while on a device a disabled
                // view cannot be focused or typed into.
                search.RequestFocus();
                search.SetQuery(text, false);
                return null;
            }
            var edit = view as EditText;
            if (edit == null)
                return "no edit text '" + target + "' on the screen";
            if (!edit.Enabled)
                return edit + " is disabled";
            edit.RequestFocus();
            edit.Text = text;
            return null;
        }

        // The soft keyboard's action key on an edit text (enter is Done), or a search view's submit.
        string Key(string target, string key)
        {
            View view = screen.Find(target ?? "");
            if (view is SearchView search)
            {
                search.SetQuery(search.Query, true);
                return null;
            }
            var text = view as TextView;
            if (text == null)
                return "no edit text '" + target + "' on the screen";
            ImeAction action;
            // Here enter always sends Done, whatever ImeOptions the view sets, while a device's
            // soft keyboard action key sends the action the view sets.
            if (key == "enter")
                action = ImeAction.Done;
            else if (!Enum.TryParse(key, true, out action))
                return "unknown key '" + key + "' (enter, done, next, go, search, send)";
            text.OnEditorAction(action);
            return null;
        }

        string Menu(string target)
        {
            Activity top = Device.TopActivity;
            if (target == "home" || target == "up")
                return Device.SelectMenuItem(top, Android.Resource.Id.Home) ? null : "the up button is not handled";
            IMenuItem item = screen.MenuItem(top, target);
            if (item == null)
                return "no menu item '" + target + "'";
            Device.SelectMenuItem(top, item.ItemId);
            return null;
        }

        // start ACTIVITY [key=value ...]: true and false are booleans, key:int=N an integer, anything else text.
        string Start(string[] words)
        {
            if (words.Length == 0)
                return "start ACTIVITY [key=value ...]";
            Type type = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract
                && (string.Equals(t.Name, words[0], StringComparison.OrdinalIgnoreCase) || t.FullName == words[0]));
            if (type == null)
                return "the app has no activity " + words[0];
            var intent = new Intent(Application.Context, type);
            intent.AddFlags(ActivityFlags.NewTask);
            // Unlike adb's am start, which names each extra's type (--es, --ez, --ei), the type
            // here follows from the value, so the text true or false can only be sent as a
            // boolean.
            foreach (string pair in words.Skip(1))
            {
                int equals = pair.IndexOf('=');
                if (equals < 0)
                    return "not key=value: " + pair;
                string key = pair.Substring(0, equals);
                string value = pair.Substring(equals + 1);
                if (key.EndsWith(":int"))
                    intent.PutExtra(key.Substring(0, key.Length - 4), int.Parse(value));
                else if (value == "true" || value == "false")
                    intent.PutExtra(key, value == "true");
                else
                    intent.PutExtra(key, value);
            }
            Application.Context.StartActivity(intent);
            return null;
        }

        // Waits until the app is idle, showing the changes as they come (progress, screens opening on the way); true when any showed.
        bool Settle(int timeout)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            bool changed = false;
            while (true)
            {
                bool idle = Device.WaitForIdle(50);
                changed |= Report(false);
                if (idle)
                    return changed;
                if (clock.ElapsedMilliseconds > timeout)
                {
                    output.WriteLine("(still busy after " + timeout / 1000 + " s: `wait` for more)");
                    return true;
                }
            }
        }

        // Another activity on top is shown whole; on the same one only the lines that changed (a dialog opening among them).
        bool Report(bool whole)
        {
            Activity top = null;
            string text;
            try
            {
                text = Device.Look(() =>
                {
                    top = Device.TopActivity;
                    return screen.Render();
                });
            }
            catch (TargetInvocationException e)
            {
                output.WriteLine("error: the screen could not be read: " + (e.InnerException ?? e).Message);
                return true;
            }
            bool changed = top != shownActivity || text != shownText;
            if (whole || shownActivity == null || top != shownActivity)
                output.Write(text);
            else if (text != shownText)
                output.Write(Screen.Diff(shownText, text));
            shownActivity = top;
            shownText = text;
            foreach (string toast in Device.TakeToasts())
            {
                output.WriteLine("toast: " + toast);
                changed = true;
            }
            return changed;
        }
    }
}
