// Stands in for the phone: the host that starts an app from its folder and plays the user's finger,
// one typed command a line (so a run can be scripted), printing the page after each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Caliburn.Micro;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace WindowsPhone.Host
{
    public static class Program
    {
        private const string Usage = @"usage: Phone <app folder> [start uri], then commands, one a line (N counts from 0):
  call <Method>             tap a button: call a method of the page's view model
  set <Prop>[.<Sub>] <text> type into a field (text, number, bool, enum, date or now+1d/now-2h/now+5m)
  pick <Prop> <List> <N>    set Prop to item N of the list property List
  pivot <N>                 switch the pivot to item N
  item <N> <Method>         call Method on item N of the shown list (the pivot's active list, else Items)
  choose <N|text>           tap a button of the open dialog
  back / shutter            back key (closes the app on its first page) / camera shutter key
  gps <lat,lon>|none        GPS position;  picture <jpeg>|none  camera picture
  contacts <file>           the phone's contacts (an app reads them when it starts)
  tiles / tile <N>          list / tap start-screen tiles (the app restarts at the tile's page)
  reminders / reminder <n>  list / tap scheduled reminders (the app restarts at the reminder's page)
  agent                     run the background agent
  deactivate / activate     suspend / resume the app
  close / start [uri]       close the app / start it again (at its first page or uri)
  help / quit (also the input's end; closes the app)";

        private static bool _running;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine(Usage);
                return 1;
            }

            var folder = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
            PhoneHost.PackageFolder = folder;
            PhoneHost.AppName = Path.GetFileName(folder);
            PhoneHost.Echo = true;
            if (!File.Exists(Path.Combine(PhoneHost.PackageFolder, "WMAppManifest.xml")))
            {
                Console.WriteLine("no app in " + folder + " (WMAppManifest.xml is missing)");
                return 1;
            }

            Perform("start", args.Length > 1 ? args[1] : string.Empty);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                line = line.Trim();
                if (line.Length > 0 && !line.StartsWith("#"))
                {
                    Console.WriteLine("> " + line);
                    var parts = line.Split(new[] { ' ' }, 2);
                    Perform(parts[0], parts.Length > 1 ? parts[1].Trim() : string.Empty);
                }
            }

            Console.WriteLine("> quit");
            Close();
            return 0;
        }

        private static void Perform(string command, string rest)
        {
            try
            {
                if (Execute(command, rest))
                {
                    PagePrinter.Print(Frame);
                }
            }
            catch (Exception e)
            {
                // What the app's code throws is shown as a crash report, and the host goes on.
                while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                {
                    e = e.InnerException;
                }

                Console.WriteLine("exception: " + e.GetType().FullName + ": " + e.Message);
                PagePrinter.Print(Frame);
            }
        }

        private static PhoneApplicationFrame Frame
        {
            get { return _running ? Application.Current.RootVisual as PhoneApplicationFrame : null; }
        }

        /// <summary>
        /// Runs one command; returns whether the page is printed after it.
        /// </summary>
        private static bool Execute(string command, string rest)
        {
            var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "help":
                    Console.WriteLine(Usage);
                    return false;
                case "gps":
                    PhoneHost.GpsPosition = rest == "none" ? null : rest;
                    return false;
                case "picture":
                    PhoneHost.CameraPicture = rest == "none" ? null : Path.GetFullPath(rest);
                    return false;
                case "contacts":
                    PhoneHost.ContactsFile = Path.GetFullPath(rest);
                    return false;
                case "tiles":
                    var i = 0;
                    foreach (var tile in ShellTile.ActiveTiles)
                    {
                        Console.WriteLine("[" + i++ + "] " + tile.NavigationUri + " \"" + tile.Title + "\" count " + tile.Count);
                    }
                    return false;
                case "reminders":
                    foreach (var r in ScheduledActionService.GetActions<Reminder>())
                    {
                        Console.WriteLine(r.Name + ": \"" + r.Title + "\" \"" + r.Content + "\" at "
                                          + r.BeginTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " " + r.NavigationUri);
                    }
                    return false;
                case "tile":
                    // The app tile's URI has no query: the app starts at its first page.
                    var uri = ShellTile.ActiveTiles.ElementAt(int.Parse(rest)).NavigationUri.OriginalString;
                    Restart(uri.Contains("?") ? uri : null);
                    return true;
                case "reminder":
                    var reminder = ScheduledActionService.GetActions<Reminder>().FirstOrDefault(x => x.Name == rest);
                    if (reminder == null)
                    {
                        Console.WriteLine("no reminder " + rest);
                        return false;
                    }
                    Restart(reminder.NavigationUri != null ? reminder.NavigationUri.OriginalString : null);
                    return true;
                case "start":
                    Restart(rest.Length > 0 ? rest : null);
                    return true;
                case "close":
                    Close();
                    return false;
                case "agent":
                    AgentHost.Run();
                    return true;
            }

            var frame = Frame;
            if (frame == null)
            {
                Console.WriteLine("no app runs (start starts it; help lists the commands)");
                return false;
            }

            var viewModel = frame.CurrentPage != null ? frame.CurrentPage.DataContext : null;
            switch (command)
            {
                case "call":
                    Call(viewModel, rest);
                    break;
                case "set":
                    var target = Resolve(viewModel, words[0], out var property);
                    property.SetValue(target, ConvertText(words.Length > 1 ? rest.Substring(rest.IndexOf(' ') + 1) : string.Empty, property.PropertyType));
                    break;
                case "pick":
                    var list = Resolve(viewModel, words[1], out var listProperty);
                    var item = ((IEnumerable)listProperty.GetValue(list)).Cast<object>().ElementAt(int.Parse(words[2]));
                    var owner = Resolve(viewModel, words[0], out var picked);
                    picked.SetValue(owner, item);
                    break;
                case "pivot":
                    if (!(viewModel is IConductor conductor))
                    {
                        Console.WriteLine("the page has no pivot");
                        return false;
                    }
                    var child = ((IParent)viewModel).GetChildren().Cast<object>().ElementAt(int.Parse(rest));
                    conductor.ActivateItemAsync(child, CancellationToken.None).GetAwaiter().GetResult();
                    break;
                case "item":
                    var shown = ShownItems(viewModel);
                    if (shown == null)
                    {
                        Console.WriteLine("the page shows no list");
                        return false;
                    }
                    Call(shown.Cast<object>().ElementAt(int.Parse(words[0])), words[1]);
                    break;
                case "choose":
                    Choose(rest);
                    break;
                case "back":
                    if (!frame.PressBackKey())
                    {
                        Close();
                    }
                    break;
                case "shutter":
                    CameraButtons.PressShutterKey();
                    break;
                case "deactivate":
                    PhoneApplicationService.Current.RaiseDeactivated();
                    IsolatedStorageSettings.ApplicationSettings.Save();
                    break;
                case "activate":
                    PhoneApplicationService.Current.RaiseActivated();
                    break;
                default:
                    Console.WriteLine("unknown command (help lists them)");
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Ends the app if it runs and starts it again, its settings in memory dropped as its
        /// process ends: creates the class App.xaml's x:Class names (its assembly is the class's
        /// namespace), raises Launching and navigates to the URI or the manifest's DefaultTask page.
        /// </summary>
        public static void Restart(string uri)
        {
            Close();
            IsolatedStorageSettings.Reset();
            var manifest = XDocument.Load(Path.Combine(PhoneHost.PackageFolder, "WMAppManifest.xml"));
            var app = manifest.Descendants().First(x => x.Name.LocalName == "App");
            var page = uri ?? (string)manifest.Descendants().First(x => x.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
            Console.WriteLine("start: " + (string)app.Attribute("Title") + " " + (string)app.Attribute("Version") + " at " + page);
            var className = (string)XDocument.Load(Path.Combine(PhoneHost.PackageFolder, "App.xaml")).Root
                .Attribute(XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml") + "Class");
            var assembly = Assembly.Load(className.Substring(0, className.LastIndexOf('.')));
            // Each start creates a new App in the same process, and an assembly that is already
            // loaded is reused, so static fields of the app's assemblies keep their values across
            // restarts; on a phone, each launch is a new process.
            Activator.CreateInstance(assembly.GetType(className, true));
            _running = true;
            PhoneApplicationService.Current.RaiseLaunching();
            Frame.Navigate(new Uri(page, UriKind.Relative));
        }

        public static void Close()
        {
            if (_running)
            {
                _running = false;
                Console.WriteLine("app closed");
                PhoneApplicationService.Current.RaiseClosing();
                IsolatedStorageSettings.ApplicationSettings.Save();
            }
        }

        private static void Call(object target, string method)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (info == null)
            {
                Console.WriteLine(target.GetType().Name + " has no method " + method + "()");
            }
            else if (info.Invoke(target, null) is Task task)
            {
                task.GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// The list the user sees: the items of the pivot's active list, else the page's Items;
        /// null when there is none.
        /// </summary>
        private static IEnumerable ShownItems(object viewModel)
        {
            var active = viewModel is IHaveActiveItem haveActive ? haveActive.ActiveItem : null;
            var source = active != null && active.GetType().GetProperty("Items") != null ? active : viewModel;
            var items = source.GetType().GetProperty("Items");
            return items != null ? (IEnumerable)items.GetValue(source) : null;
        }

        private static void Choose(string choice)
        {
            var popup = Popup.OpenPopups.LastOrDefault();
            var buttons = popup != null ? ((Panel)popup.Child).Children.OfType<Button>().ToList() : new List<Button>();
            var button = int.TryParse(choice, out var n) && n >= 0 && n < buttons.Count
                ? buttons[n]
                : buttons.FirstOrDefault(x => string.Equals((string)x.Content, choice, StringComparison.OrdinalIgnoreCase));
            if (button == null)
            {
                Console.WriteLine(popup == null ? "no dialog is open" : "the dialog has no button " + choice);
                return;
            }

            button.PerformClick();
        }

        /// <summary>
        /// Follows "A.B.C" from the view model: returns the object owning C, and C's property.
        /// </summary>
        private static object Resolve(object target, string path, out PropertyInfo property)
        {
            var names = path.Split('.');
            for (var i = 0; ; i++)
            {
                property = target.GetType().GetProperty(names[i], BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    throw new ArgumentException(target.GetType().Name + " has no property " + names[i]);
                }

                if (i == names.Length - 1)
                {
                    return target;
                }

                target = property.GetValue(target);
            }
        }

        private static object ConvertText(string text, Type type)
        {
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            if (plain == typeof(string))
            {
                return text;
            }

            if (plain.IsEnum)
            {
                return Enum.Parse(plain, text, true);
            }

            if (plain != typeof(DateTime))
            {
                return Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
            }

            var offset = Regex.Match(text, @"^now(?:([+-]\d+)([dhm]))?$");
            if (!offset.Success)
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }

            var amount = offset.Groups[1].Success ? int.Parse(offset.Groups[1].Value) : 0;
            var unit = offset.Groups[2].Value;
            return unit == "d" ? DateTime.Now.AddDays(amount) : unit == "h" ? DateTime.Now.AddHours(amount) : DateTime.Now.AddMinutes(amount);
        }
    }
}
