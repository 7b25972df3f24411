// The device's command part: starts an app's launcher activity on stubs/Android, shows the current page as text and runs typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace AndroidDevice
{
    /// <summary>
    /// Drives a launched app as text. Start launches the app, Run executes one typed command and
    /// returns the screen, and Screen renders the current page, dialogs, toasts, opened URIs and
    /// errors. The session keeps its own idea of the focused control, and key input from scans goes
    /// to that control.
    /// </summary>
    public class DeviceSession
    {
        /// <summary>
        /// Returned for "help" and appended to the reply for any unknown verb.
        /// </summary>
        public const string Help = "commands: tap NAME|TEXT, type NAME TEXT, select LIST ROW, hold LIST ROW, drag LIST FROM TO, sign NAME X,Y X,Y.. [/ X,Y..], back, answer TEXT, menu, scan CODE, photo [PATH], location LAT LON, network on|off, quit; a blank line shows the page";
        /// <summary>
        /// The android: attribute namespace, used to read android:name from manifest elements.
        /// </summary>
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        /// <summary>
        /// The key of VisualElement's read-only IsFocused property, found by reflection. If the
        /// field is not found this is null, and then Focus does nothing and Unfocus only forgets
        /// the focused element.
        /// </summary>
        static readonly FieldInfo focusedKey = typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// The element this session treats as focused. Key types into it, and Focus and Unfocus
        /// keep its IsFocused value in step.
        /// </summary>
        VisualElement focused;
        /// <summary>
        /// How many entries of DeviceHost.OpenedUris Screen has already printed, so each URI is
        /// reported once. It falls back to 0 if that list becomes shorter.
        /// </summary>
        int shownUris;
        /// <summary>
        /// Time pickers that already have a focus handler, so each picker is hooked only once
        /// across many Screen calls.
        /// </summary>
        readonly HashSet<Xamarin.Forms.TimePicker> timePickers = new HashSet<Xamarin.Forms.TimePicker>();

        public Android.App.Activity Activity => DeviceHost.Activity;

        /// <summary>Reads the app's AndroidManifest.xml, creates its launcher activity and starts it; returns the first screen.</summary>
        public string Start(string appFolder, string deviceFolder = null)
        {
            // A relative app folder is looked up beside Brironix.sln, as ResolveFolder describes.
            var folder = ResolveFolder(appFolder);
            DeviceHost.AppFolder = folder;
            // With no device folder given, the temp directory is used. For example, app folder
            // ".../Picking" gives "<temp>/android-device/Picking".
            DeviceHost.Folder = Path.GetFullPath(deviceFolder ?? Path.Combine(Path.GetTempPath(), "android-device", Path.GetFileName(folder)));
            var files = Path.Combine(DeviceHost.Folder, "files");
            Directory.CreateDirectory(files);
            // On Unix, .NET builds the personal and documents special folders from HOME and
            // XDG_DOCUMENTS_DIR, so pointing both at files/ keeps the app's saved files inside the
            // device folder.
            Environment.SetEnvironmentVariable("HOME", files);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
            var manifest = XDocument.Load(Path.Combine(folder, "AndroidManifest.xml"));
            // A manifest without a package attribute keeps the package name DeviceHost already
            // had.
            DeviceHost.PackageName = (string)manifest.Root.Attribute("package") ?? DeviceHost.PackageName;
            // The launcher is the first activity that declares both the MAIN action and the
            // LAUNCHER category. A manifest with no such activity throws.
            var name = manifest.Descendants("activity").FirstOrDefault(a =>
                    a.Descendants("action").Any(x => (string)x.Attribute(A + "name") == "android.intent.action.MAIN") &&
                    a.Descendants("category").Any(x => (string)x.Attribute(A + "name") == "android.intent.category.LAUNCHER"))
                ?.Attribute(A + "name")?.Value ?? throw new InvalidOperationException("AndroidManifest.xml has no MAIN/LAUNCHER activity");
            // Android's short form is expanded with the package name. For example, package "com.b"
            // with ".MainActivity" gives "com.b.MainActivity".
            if (name.StartsWith(".")) name = DeviceHost.PackageName + name;
            var type = FindActivity(name) ?? throw new InvalidOperationException("no activity type named " + name);
            // The app's focus requests are routed into this session. A request to unfocus clears
            // the focus only when it names the element that is focused now.
            DeviceHost.FocusRequested = (e, on) => { if (on) Focus(e); else if (focused == e) Unfocus(); };
            // The activity is built with its parameterless constructor and then handed to
            // DeviceHost to run its lifecycle.
            DeviceHost.Launch((Android.App.Activity)Activator.CreateInstance(type));
            return Screen();
        }

        /// <summary>
        /// A rooted path is returned as it is. Otherwise the method walks up from the current
        /// directory, and then from the base directory, to the first directory that holds
        /// Brironix.sln and the named folder. If there is none, the path is taken relative to the
        /// current directory.
        /// </summary>
        static string ResolveFolder(string folder)
        {
            if (Path.IsPathRooted(folder)) return folder;
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Brironix.sln")) && Directory.Exists(Path.Combine(d.FullName, folder)))
                        return Path.Combine(d.FullName, folder);
            return Path.GetFullPath(folder);
        }

        static Type FindActivity(string name)
        {
            // Loads every DLL in the base directory whose name matches no loaded assembly. Files
            // that are not .NET assemblies are skipped when they throw BadImageFormatException.
            foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                try { if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => !a.IsDynamic && a.GetName().Name == Path.GetFileNameWithoutExtension(dll))) Assembly.LoadFrom(dll); }
                catch (BadImageFormatException) { }
            // A non-abstract Activity type matches by full name, by its Activity attribute's Name,
            // or by its lowercased namespace, a dot and its name, compared ignoring case. For
            // example, Foo.Bar.MainActivity matches "foo.bar.MainActivity".
            return AppTypes().FirstOrDefault(t => typeof(Android.App.Activity).IsAssignableFrom(t) && !t.IsAbstract &&
                    (t.FullName == name || t.GetCustomAttribute<Android.App.ActivityAttribute>()?.Name == name ||
                     string.Equals(t.Namespace?.ToLowerInvariant() + "." + t.Name, name, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// An assembly whose types fail to load partly still gives the types that did load, and
        /// dynamic assemblies are skipped.
        /// </summary>
        static IEnumerable<Type> AppTypes() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } });

        /// <summary>Delivers a system broadcast to each receiver the app declares for its action, as Android does for the receivers in its manifest.</summary>
        void Broadcast(Android.Content.Intent intent)
        {
            // A new receiver instance is created for each delivery, with the activity as its
            // context. A type receives the broadcast only if one of its IntentFilter attributes
            // lists the intent's action.
            foreach (var t in AppTypes().Where(t => typeof(Android.Content.BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttributes<Android.App.IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
                ((Android.Content.BroadcastReceiver)Activator.CreateInstance(t)).OnReceive(Activity, intent);
        }

        /// <summary>Runs one command on the device's main thread, waits until the app is idle, and returns the screen.</summary>
        public string Run(string command)
        {
            // A null or blank command still runs an empty action on the main thread, so queued
            // work can finish before the screen is read.
            command = command?.Trim() ?? "";
            if (command.Length == 0) { DeviceHost.RunOnMain(() => { }); return Screen(); }
            // The verb is the first word, lowercased, and the rest is the remainder trimmed. For
            // example, "Type Qty 12" gives the verb "type" and the rest "Qty 12".
            var sp = command.IndexOf(' ');
            var verb = (sp < 0 ? command : command.Substring(0, sp)).ToLowerInvariant();
            var rest = sp < 0 ? "" : command.Substring(sp + 1).Trim();
            string msg = null;
            // Cleared before each command, so "(the app went to the background)" shows only when
            // this command sent the app there.
            DeviceHost.InBackground = false;
            DeviceHost.RunOnMain(() => msg = Execute(verb, rest));
            // A message from the command, such as an error or usage hint, comes first with a "! "
            // prefix, followed by the screen.
            return (msg != null ? "! " + msg + "\n" : "") + Screen();
        }

        /// <summary>
        /// Each branch returns null on success or a message for the user; Run shows that message
        /// above the screen.
        /// </summary>
        string Execute(string verb, string rest)
        {
            switch (verb)
            {
                case "tap": return Tap(rest);
                case "type":
                    {
                        // The first word names the field and everything after it is the text,
                        // spaces included. For example, "Notes two boards" types "two boards" into
                        // Notes.
                        var sp = rest.IndexOf(' ');
                        return Type(sp < 0 ? rest : rest.Substring(0, sp), sp < 0 ? "" : rest.Substring(sp + 1));
                    }
                case "select":
                    {
                        var parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                        // One word is a row in the page's first list. With two words, the first
                        // names the list.
                        return parts.Length == 0 ? "select LIST ROW" : parts.Length == 1 ? Select(null, parts[0]) : Select(parts[0], parts[1]);
                    }
                case "hold": // a long press on a row shows its context actions
                    {
                        var parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                        // The row is matched by its Index when the word is a number, or else by
                        // the first row whose text contains the word, ignoring case.
                        var lv = parts.Length == 2 ? All().OfType<Xamarin.Forms.ListView>().FirstOrDefault(l => Is(Name(l), parts[0])) : null;
                        var row = lv == null ? null : Rows(lv).FirstOrDefault(x => int.TryParse(parts[1], out var i) ? x.Index == i : x.Text?.IndexOf(parts[1], StringComparison.OrdinalIgnoreCase) >= 0);
                        if (row == null) return "hold LIST ROW";
                        var actions = row.Cell.ContextActions.ToList();
                        if (actions.Count == 0) return "the row has no actions";
                        // Opens a dialog that lists the cell's context actions. Answering with an
                        // action's text closes the dialog and activates that action, and
                        // cancelling only closes it.
                        DeviceHost.Open(row.Cell, () => string.Concat(actions.Select(m => $"\n  [{m.Text.Trim()}]")),
                            t => { var m = actions.FirstOrDefault(x => Is(x.Text, t)); if (m == null) return false; DeviceHost.Close(row.Cell); ((IMenuItemController)m).Activate(); return true; }, () => DeviceHost.Close(row.Cell));
                        return null;
                    }
                case "back":
                    // Back cancels the topmost dialog first and reaches the activity only when no
                    // dialog is open. A dialog without a cancel action refuses.
                    if (DeviceHost.Dialogs.Count > 0) { var d = DeviceHost.Dialogs.Last(); if (d.Cancel == null) return "the dialog can't be cancelled"; d.Cancel(); return null; }
                    Activity.OnBackPressed();
                    return null;
                case "answer":
                    if (DeviceHost.Dialogs.Count == 0) return "no dialog is open";
                    // The answer goes to the most recently opened dialog.
                    return DeviceHost.Dialogs.Last().Answer(rest) ? null : $"the dialog has no choice '{rest}'";
                case "menu":
                    {
                        // Toggles the side menu of the first visible MasterDetailPage or
                        // FlyoutPage. CurrentPage then shows the menu page while it is presented.
                        var md = XPlatform.VisiblePages().FirstOrDefault(p => p is MasterDetailPage || p is FlyoutPage);
                        if (md is MasterDetailPage m) m.IsPresented = !m.IsPresented;
                        else if (md is FlyoutPage f) f.IsPresented = !f.IsPresented;
                        else return "this page has no side menu";
                        return null;
                    }
                case "scan": return Scan(rest);
                case "drag": return Drag(rest);
                case "sign": return Sign(rest);
                case "photo": // the camera or gallery returns this image file; no path cancels
                    // Answers a pending activity result. A path gives Ok with a file URI of its
                    // full path, and no path gives Canceled. The message is returned when no
                    // result was waiting.
                    return DeviceHost.DeliverResult(rest == "" ? Android.App.Result.Canceled : Android.App.Result.Ok,
                        new Android.Content.Intent().SetDataAndType(Android.Net.Uri.Parse("file://" + Path.GetFullPath(rest == "" ? "." : rest)), "image/*")) ? null : "no picture was asked for";
                case "location":
                    {
                        var ll = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        // Both numbers are parsed with the invariant culture, so "location 45.5
                        // -73.6" works in any locale.
                        if (ll.Length != 2 || !double.TryParse(ll[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lat)
                            || !double.TryParse(ll[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lon)) return "location LAT LON";
                        // The fix is set both for Xamarin.Essentials and for LocationManager
                        // listeners, so the app sees it through either API.
                        Xamarin.Essentials.Geolocation.DeviceLocation = new Xamarin.Essentials.Location(lat, lon) { Altitude = 0 };
                        Android.Locations.LocationManager.Report(lat, lon);
                        return null;
                    }
                case "network": // the phone's network goes or comes back
                    if (rest != "on" && rest != "off") return "network on|off";
                    // Switching the network flips DeviceHost.Online, raises Essentials'
                    // connectivity event and broadcasts CONNECTIVITY_CHANGE to the receivers the
                    // app declares.
                    DeviceHost.Online = rest == "on";
                    Xamarin.Essentials.Connectivity.OnConnectivityChanged();
                    Broadcast(new Android.Content.Intent("android.net.conn.CONNECTIVITY_CHANGE"));
                    return null;
                case "help": return Help;
                default: return "unknown command; " + Help;
            }
        }

        string Scan(string code)
        {
            // When an activity is waiting for a result, as a started scanner would be, the code is
            // returned in the SCAN_RESULT extra, and no keys are sent.
            if (DeviceHost.DeliverResult(Android.App.Result.Ok, new Android.Content.Intent().PutExtra("SCAN_RESULT", code))) return null;
            // No scan was asked for: the hardware scanner types the code as keys, then Enter.
            foreach (var c in code)
            {
                // Relies on Keycode numbering digits and letters in order. For example, '7' gives
                // Num0 + 7 and 'B' gives A + 1. Other characters are sent as Unknown but still
                // carry their character.
                var k = char.IsDigit(c) ? Android.Views.Keycode.Num0 + (c - '0') : char.IsLetter(c) ? Android.Views.Keycode.A + (char.ToLowerInvariant(c) - 'a') : Android.Views.Keycode.Unknown;
                Key(k, c);
            }
            // The final Enter completes an Entry, in the way a hardware scanner's suffix does.
            Key(Android.Views.Keycode.Enter, '\n');
            return null;
        }
        // The focused text box takes a key first: a character goes into it on key down, Enter completes it; the keys it leaves reach the activity.
        void Key(Android.Views.Keycode k, char c)
        {
            var box = focused as InputView;
            // A box counts only if it is enabled, not read-only and still shown on the current
            // page. Otherwise the keys go to the activity.
            if (box == null || !box.IsEnabled || box.IsReadOnly || !All().Contains(box)) box = null;
            if (box != null && k == Android.Views.Keycode.Enter)
            {
                // Enter unfocuses and completes an Entry, and presses search on a SearchBar. An
                // Editor gets a newline instead.
                if (box is Entry en) { Unfocus(); ((IEntryController)en).SendCompleted(); }
                else if (box is SearchBar sb) ((ISearchBarController)sb).OnSearchButtonPressed();
                else box.Text += c;
                return;
            }
            // A key that a box takes never reaches the activity as key-down, but its key-up is
            // always dispatched.
            if (box != null) box.Text += c;
            else Activity.DispatchKeyEvent(new Android.Views.KeyEvent(Android.Views.KeyEventActions.Down, k));
            Activity.DispatchKeyEvent(new Android.Views.KeyEvent(Android.Views.KeyEventActions.Up, k));
        }

        // ---- what is on screen
        Page CurrentPage()
        {
            var pages = XPlatform.VisiblePages();
            // An open side menu's master or flyout is treated as the current page. Without one,
            // the last visible page is current.
            var menu = pages.Select(p => p is MasterDetailPage m && m.IsPresented ? m.Master : p is FlyoutPage f && f.IsPresented ? f.Flyout : null).FirstOrDefault(p => p != null);
            return menu ?? pages.LastOrDefault();
        }
        /// <summary>
        /// Toolbar items of every visible page, each once.
        /// </summary>
        IEnumerable<ToolbarItem> Toolbar() => XPlatform.VisiblePages().SelectMany(p => p.ToolbarItems).Distinct();

        /// <summary>
        /// Yields the shown elements in tree order. Hidden elements and anything in a zero-size
        /// grid row or column are pruned with all their children. Nested pages are skipped, and
        /// lists, pickers, text inputs and buttons are yielded without their insides.
        /// </summary>
        static IEnumerable<Element> Visible(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            // A row or column index past the definitions gives null and counts as not collapsed.
            // For example, rows [Auto, 0] hide a view at Grid.Row 1.
            if (e is View gv && gv.Parent is Grid g && (Collapsed(g.RowDefinitions.Select(r => (GridLength?)r.Height).ElementAtOrDefault(Grid.GetRow(gv))) || Collapsed(g.ColumnDefinitions.Select(c => (GridLength?)c.Width).ElementAtOrDefault(Grid.GetColumn(gv))))) yield break;
            yield return e;
            if (e is Xamarin.Forms.ListView || e is Picker || e is Entry || e is Editor || e is SearchBar || e is Xamarin.Forms.Button) yield break;
            foreach (var c in ((IElementController)e).LogicalChildren.ToList())
                if (!(c is Page)) foreach (var x in Visible(c)) yield return x;
        }
        // A grid row or column of no size shows nothing of what it holds.
        static bool Collapsed(GridLength? l) => l is GridLength x && x.IsAbsolute && x.Value == 0;
        /// <summary>
        /// Every logical descendant except nested pages, whether visible or not.
        /// </summary>
        static IEnumerable<Element> Tree(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.Where(c => !(c is Page)).SelectMany(Tree));
        static void OpenTime(Xamarin.Forms.TimePicker tp)
        {
            // Calls SendTimeChange or SendCancellation only if the picker's type has such a public
            // parameterless method.
            void Send(string m) => tp.GetType().GetMethod(m, System.Type.EmptyTypes)?.Invoke(tp, null);
            // The dialog shows AlertTitle when the picker has that property, or "Time" otherwise.
            // An answer that TimeSpan cannot parse leaves the dialog open.
            DeviceHost.Open(tp, () => $"{tp.GetType().GetProperty("AlertTitle")?.GetValue(tp) ?? "Time"}: {DateTime.Today.Add(tp.Time):HH:mm} (answer HH:mm)",
                t => { if (!TimeSpan.TryParse(t, out var time)) return false; DeviceHost.Close(tp); tp.Time = time; Send("SendTimeChange"); return true; },
                () => { DeviceHost.Close(tp); Send("SendCancellation"); });
        }
        /// <summary>
        /// StyleId, which XAML's x:Name sets, wins over AutomationId.
        /// </summary>
        static string Name(Element e) => e.StyleId ?? e.AutomationId;
        // A disabled layout takes no touches for its children, as on a phone.
        static bool Disabled(Element e) => e is VisualElement v && !v.IsEnabled || e?.Parent != null && Disabled(e.Parent);
        /// <summary>
        /// Compares trimmed text, ignoring case. A null on either side never matches, not even
        /// another null.
        /// </summary>
        static bool Is(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Formatted text is the concatenation of its spans' text.
        /// </summary>
        static string LabelText(Label l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;

        public string Screen()
        {
            var sb = new StringBuilder();
            var page = CurrentPage();
            if (page == null) sb.AppendLine("(no page)");
            else
            {
                // The header is the page title followed by the page type in parentheses.
                sb.AppendLine($"== {page.Title} ({page.GetType().Name}) ==");
                // A time picker the app opens itself (hidden ones too) opens the device's time dialog.
                foreach (var tp in Tree(page).OfType<Xamarin.Forms.TimePicker>().Where(timePickers.Add).ToList())
                    tp.FocusChangeRequested += (s, a) => { if (a.Focus) { a.Result = true; OpenTime(tp); } };
                var tb = Toolbar().ToList();
                // Disabled toolbar items are marked "(disabled)".
                if (tb.Count > 0) sb.AppendLine("toolbar: " + string.Join(" ", tb.Select(t => $"[{t.Text}]" + (t.IsEnabled ? "" : "(disabled)"))));
                foreach (var e in Visible(page)) Describe(e, sb);
            }
            // Open dialogs are listed in the order they were opened, so the last one is the one
            // that answer and back act on.
            foreach (var d in DeviceHost.Dialogs) sb.AppendLine("-- dialog: " + d.Describe());
            if (DeviceHost.InBackground || DeviceHost.Finished) sb.AppendLine(DeviceHost.Finished ? "(the app has finished)" : "(the app went to the background)");
            foreach (var t in DeviceHost.Toasts) sb.AppendLine("toast: " + t);
            // Only URIs opened since the previous screen are printed.
            if (shownUris > DeviceHost.OpenedUris.Count) shownUris = 0;
            foreach (var u in DeviceHost.OpenedUris.Skip(shownUris)) sb.AppendLine("opened: " + u);
            shownUris = DeviceHost.OpenedUris.Count;
            // Toasts and errors are shown once and then cleared, so the next screen lists only new
            // ones.
            DeviceHost.Toasts.Clear();
            foreach (var e in DeviceHost.Errors) sb.AppendLine($"error: {e.GetType().Name}: {e.Message}");
            DeviceHost.Errors.Clear();
            return sb.ToString().TrimEnd();
        }

        void Describe(Element e, StringBuilder sb)
        {
            // The element's name, when it has one, follows its type name, as in "Entry
            // ReceiptNum".
            var n = Name(e);
            var head = e.GetType().Name + (n != null ? " " + n : "");
            string line = e switch
            {
                Label l => string.IsNullOrEmpty(LabelText(l)) && n == null ? null : $"{head}: {LabelText(l)}",
                Xamarin.Forms.Button b => $"{head} [{b.Text}]" + (b.IsEnabled ? "" : " (disabled)"),
                ImageButton ib => $"{head} [image]" + (ib.IsEnabled ? "" : " (disabled)"),
                Entry en => $"{head}: \"{(en.IsPassword && !string.IsNullOrEmpty(en.Text) ? new string('*', en.Text.Length) : en.Text)}\"" + (string.IsNullOrEmpty(en.Text) && en.Placeholder != null ? $" ({en.Placeholder})" : "") + (en.IsEnabled ? "" : " (disabled)"),
                Editor ed => $"{head}: \"{ed.Text}\"",
                SearchBar s => $"{head}: \"{s.Text}\"" + (string.IsNullOrEmpty(s.Text) && s.Placeholder != null ? $" ({s.Placeholder})" : ""),
                Xamarin.Forms.Switch sw => $"{head}: {(sw.IsToggled ? "on" : "off")}",
                CheckBox cb => $"{head}: {(cb.IsChecked ? "[x]" : "[ ]")}",
                Picker p => $"{head}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "(" + p.Title + ")")}",
                Xamarin.Forms.DatePicker dp => $"{head}: {dp.Date.ToString(dp.Format)}",
                Xamarin.Forms.TimePicker tp => $"{head}: {DateTime.Today.Add(tp.Time).ToString(tp.Format)}",
                WebView w => $"{head}: {(w.Source as UrlWebViewSource)?.Url ?? Loaded(w)}",
                Xamarin.Forms.ListView lv => $"{head}:" + string.Concat(Rows(lv).Select(r => $"\n    [{r.Index}] {r.Text}")),
                View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && n != null => $"{head} (tap)",
                _ => null
            };
            // Element kinds not matched above, and unnamed empty labels, add no line. A password
            // Entry shows one asterisk per character.
            if (line != null) sb.AppendLine("  " + line);
        }

        // The page a web view's renderer loaded; a file it can't find (an app asset lives under Assets/) shows Android's error for it.
        string Loaded(WebView w)
        {
            // A web view that has no renderer yet gets one, so the URL it loads can be read.
            var r = XPlatform.GetRenderer(w);
            if (r == null) XPlatform.SetRenderer(w, r = XPlatform.CreateRendererWithContext(w, Activity));
            // The native WebView is the renderer's first child when the renderer is a ViewGroup,
            // or the renderer's own view otherwise.
            var url = ((r?.View is Android.Views.ViewGroup g && g.ChildCount > 0 ? g.GetChildAt(0) : r?.View) as Android.Webkit.WebView)?.Url;
            if (url == null || !url.StartsWith("file://")) return url;
            var path = new Uri(url).LocalPath;
            if (path.StartsWith("/android_asset/")) path = Path.Combine(DeviceHost.AssetsFolder, path.Substring("/android_asset/".Length));
            return File.Exists(path) ? url : url + " (net::ERR_FILE_NOT_FOUND)";
        }

        /// <summary>
        /// Index counts rows across the whole list, while Group and InGroup place the row within
        /// its group, which TapRow needs for grouped lists.
        /// </summary>
        record Row(int Index, int Group, int InGroup, Cell Cell, string Text);
        /// <summary>
        /// Grouped lists are flattened in group order. For example, groups of 2 and 3 rows give
        /// Index 0 to 4, and the last row is Group 1, InGroup 2, Index 4.
        /// </summary>
        static List<Row> Rows(Xamarin.Forms.ListView lv)
        {
            var rows = new List<Row>();
            var items = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            if (!lv.IsGroupingEnabled)
            {
                // RowCell gives the cell the list's renderer shows for each templated item.
                var cells = items.Cast<Cell>().Select(c => XPlatform.RowCell(lv, c)).ToList();
                for (int i = 0; i < cells.Count; i++) rows.Add(new Row(rows.Count, 0, i, cells[i], CellText(cells[i])));
            }
            else
                for (int g = 0; g < ((System.Collections.IList)items).Count; g++)
                {
                    var group = items.GetGroup(g);
                    var cells = group.Cast<Cell>().Select(c => XPlatform.RowCell(lv, c)).ToList();
                    for (int i = 0; i < cells.Count; i++) rows.Add(new Row(rows.Count, g, i, cells[i], CellText(cells[i])));
                }
            return rows;
        }
        /// <summary>
        /// A ViewCell's text joins its visible labels, button texts, entry texts, switch states and
        /// checkbox states with " | ", dropping blanks. Any other cell falls back to its binding
        /// context's ToString.
        /// </summary>
        static string CellText(Cell c) => c switch
        {
            TextCell t => t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " | " + t.Detail),
            EntryCell en => en.Label + ": " + en.Text,
            SwitchCell s => s.Text + ": " + (s.On ? "on" : "off"),
            ViewCell v when v.View != null => string.Join(" | ", Visible(v.View).Select(x => x switch
            {
                Label l => LabelText(l), Xamarin.Forms.Button b => "[" + b.Text + "]", Entry en => en.Text, Xamarin.Forms.Switch sw => sw.IsToggled ? "on" : "off",
                CheckBox cb => cb.IsChecked ? "[x]" : "[ ]", _ => null
            }).Where(s => !string.IsNullOrWhiteSpace(s))),
            _ => c?.BindingContext?.ToString()
        };

        // ---- commands
        List<Element> All() { var p = CurrentPage(); return p == null ? new List<Element>() : Visible(p).ToList(); }

        /// <summary>
        /// Looks up the target in this order: a visible element by name, a toolbar item by text or
        /// name, a button or label by text, a named button inside a list row's view, and last a row
        /// whose whole text, or one " | " part of it, matches.
        /// </summary>
        string Tap(string what)
        {
            var all = All();
            var target = all.FirstOrDefault(e => Is(Name(e), what)) as Element
                ?? Toolbar().FirstOrDefault(t => Is(t.Text, what) || Is(Name(t), what))
                ?? all.FirstOrDefault(e => e is Xamarin.Forms.Button b && Is(b.Text, what) || e is Label l && Is(LabelText(l), what));
            // A named button shown in a list row (e.g. those of an opened row).
            target ??= all.OfType<Xamarin.Forms.ListView>().SelectMany(lv => Rows(lv)).Select(r => (r.Cell as ViewCell)?.View).Where(v => v != null).SelectMany(Visible).FirstOrDefault(e => e is IButtonController && Is(Name(e), what));
            if (target == null)
            {
                foreach (var lv in all.OfType<Xamarin.Forms.ListView>())
                {
                    var row = Rows(lv).FirstOrDefault(r => Is(r.Text, what) || r.Text?.Split(" | ").Any(x => Is(x, what)) == true);
                    if (row != null) return TapRow(lv, row);
                }
                return $"nothing to tap named '{what}'";
            }
            // A named layout around a button (icon buttons with text) is tapped through its button.
            if (target is Layout lay && lay.IsEnabled && !lay.GestureRecognizers.Any() && Visible(lay).OfType<Xamarin.Forms.Button>().FirstOrDefault() is Xamarin.Forms.Button inner) target = inner;
            // A menu item is checked only for its own IsEnabled. Any visual element is refused
            // when it or any ancestor is disabled.
            switch (target)
            {
                case MenuItem mi:
                    if (!mi.IsEnabled) return $"'{what}' is disabled";
                    ((IMenuItemController)mi).Activate(); return null;
                case VisualElement ve when Disabled(ve): return $"'{what}' is disabled";
                // Buttons receive pressed, released and clicked in that order, as a real tap
                // raises them.
                case IButtonController b: b.SendPressed(); b.SendReleased(); b.SendClicked(); return null;
                case Xamarin.Forms.Switch sw: sw.IsToggled = !sw.IsToggled; return null;
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; return null;
                case Picker p:
                    // The picker is focused before its dialog opens. Answering with an item's text
                    // sets SelectedIndex, and an unknown text keeps the dialog open.
                    Focus(p);
                    DeviceHost.Open(p, () => p.Title + string.Concat(p.Items.Select(i => $"\n  [{i}]")),
                        t => { var i = p.Items.IndexOf(p.Items.FirstOrDefault(x => Is(x, t))); if (i < 0) return false; DeviceHost.Close(p); p.SelectedIndex = i; return true; },
                        () => DeviceHost.Close(p));
                    return null;
                case Xamarin.Forms.TimePicker tp: OpenTime(tp); return null;
                case Xamarin.Forms.DatePicker dp:
                    // The date dialog accepts any text that DateTime.TryParse reads, and the
                    // prompt suggests yyyy-MM-dd.
                    DeviceHost.Open(dp, () => $"date {dp.Date:yyyy-MM-dd} (answer yyyy-MM-dd)",
                        t => { if (!DateTime.TryParse(t, out var d)) return false; DeviceHost.Close(dp); dp.Date = d; return true; }, () => DeviceHost.Close(dp));
                    return null;
                case Entry _: case Editor _: Focus((VisualElement)target); return null;
            }
            // Any other target hands the tap to itself or its nearest ancestor with tap gestures,
            // and every tap recognizer there fires. A label inside a tappable frame therefore taps
            // the frame.
            for (var e = target; e != null; e = e.Parent)
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    return null;
                }
            return $"'{what}' does not react to taps";
        }

        static string TapRow(Xamarin.Forms.ListView lv, Row row)
        {
            if (!lv.IsEnabled) return "the list is disabled";
            // Grouped lists take the group and in-group position, and flat lists take the row's
            // position.
            if (lv.IsGroupingEnabled) lv.NotifyRowTapped(row.Group, row.InGroup, row.Cell);
            else lv.NotifyRowTapped(row.InGroup, row.Cell);
            return null;
        }

        string Select(string list, string row)
        {
            var lists = All().OfType<Xamarin.Forms.ListView>().ToList();
            // A list is found by name first, or else by its position among the visible lists. For
            // example, "select 1 Smith" uses the second list.
            var lv = list == null ? lists.FirstOrDefault() : lists.FirstOrDefault(l => Is(Name(l), list)) ?? (int.TryParse(list, out var li) && li < lists.Count ? lists[li] : null);
            if (lv == null) return list == null ? "no list on this page" : $"no list named '{list}'";
            var rows = Rows(lv);
            // A numeric row is matched by Index, or else by the first row whose text contains the
            // word, ignoring case.
            var r = int.TryParse(row, out var i) ? rows.FirstOrDefault(x => x.Index == i) : rows.FirstOrDefault(x => x.Text?.IndexOf(row, StringComparison.OrdinalIgnoreCase) >= 0);
            return r == null ? $"no row '{row}'" : TapRow(lv, r);
        }

        // A finger drag on the list's native view (its renderer's): press row FROM, move it past the top edge of row TO (upward) or its bottom edge (downward), lift.
        string Drag(string rest)
        {
            var p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var lv = p.Length == 3 ? All().OfType<Xamarin.Forms.ListView>().FirstOrDefault(l => Is(Name(l), p[0])) : null;
            if (lv == null || !int.TryParse(p[1], out var from) || !int.TryParse(p[2], out var to)) return "drag LIST FROM TO";
            // The native list is the first child of the renderer's view group, and the renderer is
            // created if the list has none yet.
            var list = ((XPlatform.GetRenderer(lv) ?? XPlatform.CreateRendererWithContext(lv, Activity))?.View as Android.Views.ViewGroup)?.GetChildAt(0) as Android.Widget.ListView;
            if (list == null) return $"'{p[0]}' can't be dragged";
            const int h = Xamarin.Forms.Platform.Android.ListViewRenderer.RowHeight;
            // For example, dragging row 3 to row 1 ends at y = h + 1, just below the top of row 1.
            // Dragging row 1 to row 3 ends at y = 4h - 1, just above the bottom of row 3.
            var y = to <= from ? to * h + 1 : to * h + h - 1;
            // The press lands at the centre of row FROM, and every event uses the list's
            // horizontal middle.
            list.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Down, list.Width / 2, from * h + h / 2));
            list.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Move, list.Width / 2, y));
            list.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Up, list.Width / 2, y));
            return null;
        }

        // A finger draws strokes (separated by "/") on a pad: touches handed to the native view its renderer shows.
        string Sign(string rest)
        {
            // The first word names the pad. The rest is strokes split by "/", and each stroke
            // holds "X,Y" points split by spaces.
            var sp = rest.IndexOf(' ');
            var ve = sp < 0 ? null : All().FirstOrDefault(e => Is(Name(e), rest.Substring(0, sp))) as VisualElement;
            if (ve == null) return "sign NAME X,Y X,Y.. [/ X,Y..]";
            var r = XPlatform.GetRenderer(ve) ?? XPlatform.CreateRendererWithContext(ve, Activity);
            // Touches go to the renderer's first child when it is a ViewGroup, or else to its own
            // view.
            var view = r?.View is Android.Views.ViewGroup g && g.ChildCount > 0 ? g.GetChildAt(0) : r?.View;
            if (view == null) return $"'{Name(ve)}' can't be drawn on";
            foreach (var stroke in rest.Substring(sp + 1).Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                // Coordinates are parsed with the invariant culture, and a malformed number throws
                // from float.Parse.
                var pts = stroke.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToList();
                // The first point presses, the last lifts and those between move. A one-point
                // stroke therefore sends only a press.
                for (int i = 0; i < pts.Count; i++)
                    view.DispatchTouchEvent(new Android.Views.MotionEvent(i == 0 ? Android.Views.MotionEventActions.Down : i == pts.Count - 1 ? Android.Views.MotionEventActions.Up : Android.Views.MotionEventActions.Move, pts[i][0], pts[i][1]));
            }
            return null;
        }

        string Type(string name, string text)
        {
            var all = All();
            // A field is found by name first, or else by an Entry's or SearchBar's placeholder.
            var target = all.FirstOrDefault(e => Is(Name(e), name))
                ?? all.FirstOrDefault(e => e is Entry en && Is(en.Placeholder, name) || e is SearchBar s && Is(s.Placeholder, name));
            // A control whose own XAML named it first (a wrapped entry) goes by the name the page's XAML gives it.
            target ??= CurrentPage() is Page page && NameScope.GetNameScope(page)?.FindByName(name) is Element named && all.Contains(named) ? named : null;
            // A named control around a text box or picker (entry with icon, scan entry, picker frame) takes the text in it.
            if (target is Layout lay && Visible(lay).Skip(1).FirstOrDefault(e => e is Entry en && !en.IsReadOnly || e is Editor || e is Picker || e is Xamarin.Forms.DatePicker) is Element inner) target = inner;
            // Entries, editors and search bars are focused, get the whole text and then raise
            // their completion or search event. Pickers take an item by text, and date pickers
            // take a date that DateTime.TryParse reads.
            switch (target)
            {
                case null: return $"no field named '{name}'";
                case VisualElement ve when Disabled(ve): return $"'{name}' is disabled";
                case Entry en: Focus(en); en.Text = text; ((IEntryController)en).SendCompleted(); return null;
                case Editor ed: Focus(ed); ed.Text = text; ((IEditorController)ed).SendCompleted(); return null;
                case SearchBar sb: Focus(sb); sb.Text = text; ((ISearchBarController)sb).OnSearchButtonPressed(); return null;
                case Picker p: { var i = p.Items.IndexOf(p.Items.FirstOrDefault(x => Is(x, text))); if (i < 0) return $"'{name}' has no item '{text}'"; p.SelectedIndex = i; return null; }
                case Xamarin.Forms.DatePicker dp: if (!DateTime.TryParse(text, out var d)) return "not a date: " + text; dp.Date = d; return null;
                default: return $"'{name}' takes no text";
            }
        }

        void Unfocus()
        {
            // IsFocused is read-only to the app, so it is cleared through the renderer-side setter
            // with its key.
            if (focused != null && focusedKey != null) ((IVisualElementController)focused).SetValueFromRenderer((BindablePropertyKey)focusedKey.GetValue(null), false);
            focused = null;
        }

        void Focus(VisualElement e)
        {
            // Refocusing the same element does nothing. Otherwise the previous element loses
            // IsFocused before the new one gains it, so at most one element is focused at a time.
            if (focused == e || focusedKey == null) return;
            var key = (BindablePropertyKey)focusedKey.GetValue(null);
            if (focused != null) ((IVisualElementController)focused).SetValueFromRenderer(key, false);
            focused = e;
            ((IVisualElementController)e).SetValueFromRenderer(key, true);
        }
    }
}
