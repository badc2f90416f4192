// Stands in for part of Xamarin.Forms.Platform.Android: the platform that shows the app's pages (sending Appearing and
// Disappearing as Android does, making the renderers) and the phone's screen and touch, as text, for the tests and the
// console host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The phone's screen. Each action runs on the main thread, then waits until the app is idle; an action
    /// whose target is not on the screen throws.</summary>
    public static partial class Phone
    {
        static Application app;
        static readonly HashSet<Page> hooked = new HashSet<Page>();
        static readonly Dictionary<Page, Page> shownTab = new Dictionary<Page, Page>();
        static readonly ConditionalWeakTable<Element, AView> renderers = new ConditionalWeakTable<Element, AView>();

        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Installs the platform (if Forms.Init has not), builds the app on the main thread, loads it, waits until idle.</summary>
        public static async Task<T> StartAsync<T>(Func<T> create) where T : Application
        {
            if (!Forms.IsInitialized)
                Forms.Init(null, null);
            MainThread.Unhandled = null;
            return await RunAsync(() => { var created = create(); Load(created); return created; });
        }

        internal static void Load(Application application)
        {
            app = application;
            Application.Current = application;
            application.PropertyChanging += (s, e) => { if (s == app && e.PropertyName == "MainPage") app.MainPage?.SendDisappearing(); };
            application.PropertyChanged += (s, e) => { if (s == app && e.PropertyName == "MainPage") Show(app.MainPage); };
            application.ModalPushing += (s, e) => { if (s == app) Top()?.SendDisappearing(); };
            application.ModalPushed += (s, e) => { if (s == app) Show(e.Modal); };
            application.ModalPopping += (s, e) => { if (s == app) e.Modal.SendDisappearing(); };
            application.ModalPopped += (s, e) => { if (s == app) Show(Top()); };
            // As on Android, the app starts and its page appears after the activity's OnCreate returns.
            MainThread.Post(() => { application.SendStart(); Show(application.MainPage); });
        }

        // Xamarin.Forms passes Appearing and Disappearing on from a container to its current page, and sends each once.
        static void Show(Page page)
        {
            if (page == null) return;
            Hook(page);
            page.SendAppearing();
        }

        static void Hook(Page page)
        {
            if (!hooked.Add(page)) return;
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (s, e) =>
                {
                    if (!OnScreen(navigation)) return;
                    navigation.Pages.Reverse().Skip(1).FirstOrDefault()?.SendDisappearing();
                    Show(e.Page);
                };
                navigation.Popped += (s, e) => { if (OnScreen(navigation)) { e.Page.SendDisappearing(); Show(navigation.CurrentPage); } };
                navigation.PoppedToRoot += (s, e) =>
                {
                    if (!OnScreen(navigation)) return;
                    foreach (var popped in ((PoppedToRootEventArgs)e).PoppedPages) popped.SendDisappearing();
                    Show(navigation.CurrentPage);
                };
                foreach (var child in navigation.Pages) Hook(child);
            }
            else if (page is MultiPage<Page> tabs)
            {
                shownTab[tabs] = tabs.CurrentPage;
                tabs.CurrentPageChanged += (s, e) =>
                {
                    var old = shownTab[tabs];
                    shownTab[tabs] = tabs.CurrentPage;
                    if (!OnScreen(tabs)) return;
                    old?.SendDisappearing();
                    Show(tabs.CurrentPage);
                };
                foreach (var child in tabs.Children) Hook(child);
            }
        }

        /// <summary>The pages shown, from the top modal or the main page down to the visible one.</summary>
        static List<Page> Chain()
        {
            var chain = new List<Page>();
            for (var page = Top(); page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            return chain;
        }

        /// <summary>Makes, once, the exported renderer of each element the app shows, as Android does when the element
        /// comes on the screen.</summary>
        internal static void Layout()
        {
            if (Top() is Page top)
                foreach (var element in All(top).OfType<VisualElement>().ToList())
                    if (!renderers.TryGetValue(element, out _) && Registrar.Registered.GetHandlerTypeForObject(element) is Type type)
                    {
                        var renderer = (AView)Activator.CreateInstance(type);
                        renderers.Add(element, renderer);
                        ((IVisualElementRenderer)renderer).SetElement(element);
                    }
        }

        static IEnumerable<Element> All(Element root) => new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        static Page Top() => app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage;
        static bool OnScreen(Page page) => Chain().Contains(page);

        /// <summary>The visible page: the navigation stack's top, a tabbed page's current tab, a modal on top.</summary>
        public static Page CurrentPage => MainThread.Invoke(() => Chain().LastOrDefault());

        public static Task RunAsync(Action action) => RunAsync(() => { action(); return 0; });

        /// <summary>Runs the function on the main thread, then waits until the app is idle.</summary>
        public static async Task<T> RunAsync<T>(Func<T> func)
        {
            var result = await Task.Run(() => MainThread.Invoke(func));
            await IdleAsync();
            return result;
        }

        /// <summary>Waits until the main thread has nothing queued or running and no HttpClient request is in flight,
        /// for 80 ms; then throws what the app left uncaught meanwhile (an async void handler's exception).</summary>
        public static async Task IdleAsync()
        {
            if (MainThread.IsCurrent)
                throw new InvalidOperationException("IdleAsync waits for the main thread, so it cannot run on it");
            var deadline = DateTime.UtcNow + IdleTimeout;
            for (int quiet = 0, changes = -1; quiet < 8; changes = MainThread.Changes)
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException($"the app was still busy after {IdleTimeout.TotalSeconds} s");
                await Task.Delay(10);
                quiet = !MainThread.Busy && MainThread.Changes == changes ? quiet + 1 : 0;
            }
            var unhandled = MainThread.Unhandled;
            MainThread.Unhandled = null;
            if (unhandled != null)
                throw new InvalidOperationException("the app threw: " + unhandled.Message, unhandled);
        }

        /// <summary>The screen as text, one element a line: title, tabs, toolbar, then the page's visible elements.</summary>
        public static string Render() => MainThread.Invoke(() =>
        {
            var chain = Chain();
            if (chain.Count == 0) return "(no app)";
            var titled = chain.LastOrDefault(p => p.Parent is NavigationPage && !string.IsNullOrEmpty(p.Title)) ?? chain.Last();
            var lines = new List<string> { "# " + titled.Title };
            lines.AddRange(chain.OfType<MultiPage<Page>>().Select(tabs =>
                "tabs: " + string.Join(" | ", tabs.Children.Select((c, i) => c == tabs.CurrentPage ? $"<{TabTitle(tabs, i)}>" : TabTitle(tabs, i)))));
            lines.AddRange(chain.SelectMany(p => p.ToolbarItems).Select(t => $"toolbar: [{t.Text}]"));
            foreach (var element in Visible(chain.Last(), false))
            {
                if (Describe(element) is string line) lines.Add(line);
                if (!(element is ListView list)) continue;
                if (list.HeaderElement != null) lines.AddRange(Texts(list.HeaderElement).Select(t => "  " + t));
                lines.AddRange(Rows(list).Select(row => "  - " + string.Join(" | ", Texts(row))));
            }
            return string.Join(Environment.NewLine, lines);
        });

        /// <summary>The tab's custom view, when its renderer gave it one: its text and its icon's drawable name; else the page's title.</summary>
        static string TabTitle(MultiPage<Page> tabs, int index)
        {
            var view = renderers.TryGetValue(tabs, out var renderer) ? ((global::Android.App.Activity)renderer.Context).ActionBar.Tabs[index].CustomView : null;
            if (view == null) return tabs.Children[index].Title;
            var text = Tree(view).OfType<global::Android.Widget.TextView>().First().Text;
            var icon = Tree(view).OfType<global::Android.Widget.ImageView>().First().ImageResource;
            return $"{text} ({view.Context.Resources.GetResourceEntryName(icon)})";
        }

        static IEnumerable<AView> Tree(AView view) => new[] { view }.Concat((view as global::Android.Views.ViewGroup)?.Children.SelectMany(Tree) ?? new AView[0]);

        /// <summary>The GoogleMap the map's renderer draws on, or null when it has none.</summary>
        static GoogleMap NativeMap(Element map) => renderers.TryGetValue(map, out var renderer) ? (renderer as Maps.Android.MapRenderer)?.Control.Map : null;

        static IEnumerable<string> Texts(Element root) => Visible(root, true).Select(Describe).Where(d => d != null);

        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return string.IsNullOrWhiteSpace(Text(label)) ? null : Text(label);
                case Button button:
                    return string.IsNullOrEmpty(button.Text) ? null : $"[{button.Text}]";
                case InputView input:
                    var typed = (input as Entry)?.IsPassword == true ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    return $"{(input is Editor ? "editor" : "entry")}: {input.Placeholder} = \"{typed}\"";
                case Picker picker:
                    return $"picker: {picker.Title} = {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}";
                case TextCell cell:
                    return string.Join(" | ", new[] { cell.Text, cell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                case ListView _:
                    return "list:";
                case WebView web:
                    var html = (web.Source as HtmlWebViewSource)?.Html ?? (web.Source as UrlWebViewSource)?.Url ?? "";
                    return "web: " + Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")), @"\s+", " ").Trim();
                case Maps.Map map when NativeMap(map) is GoogleMap native:
                    return native.Markers.Count == 0 ? null : string.Join(Environment.NewLine, native.Markers.Select(m =>
                        FormattableString.Invariant($"marker: {m.Title}, {m.Snippet} ({m.Position.Latitude}, {m.Position.Longitude})")));
                case Maps.Map map:
                    // Without a renderer: the Forms pins, their Label and Address.
                    return string.Join(Environment.NewLine, map.Pins.Select(pin => $"pin: {pin.Label}, {pin.Address}"));
                default:
                    return null;
            }
        }

        static string Text(Label label) => label.FormattedText?.ToString() ?? label.Text;

        /// <summary>The visible elements under root in screen order; into lists (header and rows) only when rows is set.</summary>
        static IEnumerable<Element> Visible(Element root, bool rows)
        {
            if (root == null || root is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return root;
            var children = root is ListView list ? (rows ? new Element[] { list.HeaderElement }.Concat(Rows(list)) : new Element[0])
                : root is ViewCell cell ? new Element[] { cell.View }
                : ((IElementController)root).LogicalChildren;
            foreach (var child in children.ToList())
                foreach (var element in Visible(child, rows))
                    yield return element;
        }

        // A list's cells, made from its ItemTemplate with each item as BindingContext.
        static IEnumerable<Cell> Rows(ListView list) => Enumerable.Range(0, list.TemplatedItems.Count).Select(i => list.TemplatedItems[i]);

        static IEnumerable<Element> OnPage() => Visible(Chain().Last(), true);

        static Exception Missing(string what) => new InvalidOperationException($"no {what} on the screen:{Environment.NewLine}{Render()}");

        static T Find<T>(Func<T, bool> match, string what) where T : Element => OnPage().OfType<T>().FirstOrDefault(match) ?? throw Missing(what);

        static Task ActAsync(Action action) => RunAsync(() => { if (app == null) throw new InvalidOperationException("no app loaded"); action(); });

        /// <summary>Taps the button with that text, else the view with a TapGestureRecognizer holding (or being) a label with
        /// that text, else the toolbar item with that text.</summary>
        public static Task TapAsync(string text) => ActAsync(() =>
        {
            var button = OnPage().OfType<Button>().FirstOrDefault(b => b.Text == text);
            if (button != null && !button.IsEnabled) throw new InvalidOperationException($"the button \"{text}\" is disabled");
            if (button != null) { button.SendClicked(); return; }
            foreach (var label in OnPage().OfType<Label>().Where(l => Text(l) == text))
                for (Element e = label; e != null && !(e is Page); e = e.Parent)
                    if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                    {
                        tap.SendTapped(view);
                        return;
                    }
            var item = Chain().SelectMany(p => p.ToolbarItems).FirstOrDefault(t => t.Text == text) ?? throw Missing($"\"{text}\" to tap");
            ((IMenuItemController)item).Activate();
        });

        /// <summary>Taps the list row holding a label (or a TextCell text) equal to text: it gets selected and tapped.</summary>
        public static Task SelectAsync(string text) => ActAsync(() =>
        {
            foreach (var list in OnPage().OfType<ListView>())
            {
                var rows = Rows(list).ToList();
                var index = rows.FindIndex(row => Visible(row, true).Any(e => e is Label l && Text(l) == text || (e as TextCell)?.Text == text));
                if (index >= 0) { list.NotifyRowTapped(index, rows[index]); return; }
            }
            throw Missing($"list row \"{text}\"");
        });

        /// <summary>Types the text into the entry or editor showing that placeholder.</summary>
        public static Task TypeAsync(string placeholder, string text) =>
            ActAsync(() => Find<InputView>(i => i.Placeholder == placeholder, $"entry \"{placeholder}\"").Text = text);

        /// <summary>Picks the item, by its display text, in the picker with that title.</summary>
        public static Task PickAsync(string title, string item) => ActAsync(() =>
        {
            var picker = Find<Picker>(p => p.Title == title, $"picker \"{title}\"");
            var index = picker.Items.IndexOf(item);
            if (index < 0) throw new InvalidOperationException($"the picker \"{title}\" has no \"{item}\", only: {string.Join(", ", picker.Items)}");
            picker.SelectedIndex = index;
        });

        /// <summary>Makes the tab with that title the current one.</summary>
        public static Task TabAsync(string title) => ActAsync(() =>
        {
            var tabs = Chain().OfType<MultiPage<Page>>().FirstOrDefault(t => t.Children.Any(c => c.Title == title)) ?? throw Missing($"tab \"{title}\"");
            tabs.CurrentPage = tabs.Children.First(c => c.Title == title);
        });

        /// <summary>Taps the info window of the marker with that title, on a map on the screen.</summary>
        public static Task InfoAsync(string title) => ActAsync(() =>
        {
            foreach (var native in OnPage().OfType<Maps.Map>().Select(NativeMap).Where(n => n != null))
                if (native.Markers.FirstOrDefault(m => m.Title == title) is Marker marker)
                {
                    native.ClickInfoWindow(marker);
                    return;
                }
            throw Missing($"marker \"{title}\"");
        });

        /// <summary>Presses back: the pages may handle it (a NavigationPage pops), else the top modal is popped.</summary>
        public static Task BackAsync() => ActAsync(() =>
        {
            if (Top().SendBackButtonPressed()) return;
            if (app.NavigationProxy.ModalStack.Count == 0) throw new InvalidOperationException("back on the first page would close the app");
            app.NavigationProxy.PopModalAsync();
        });

        /// <summary>Pulls the visible list down: IsRefreshing, Refreshing and RefreshCommand, as the finger would.</summary>
        public static Task RefreshAsync() => ActAsync(() => Find<ListView>(l => l.IsPullToRefreshEnabled, "list that refreshes").BeginRefresh());

        /// <summary>Scrolls the visible list to its end: its last row appears (ItemAppearing).</summary>
        public static Task MoreAsync() => ActAsync(() =>
        {
            var list = Find<ListView>(l => l.TemplatedItems.Count > 0, "list with rows");
            list.SendCellAppearing(list.TemplatedItems[list.TemplatedItems.Count - 1]);
        });
    }
}
