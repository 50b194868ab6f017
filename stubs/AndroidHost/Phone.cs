// The device the start example plays: it starts the loyalty server stand-in and points the app at it,
// launches SplashActivity on the Android stand-in as the launcher does, and gives what a user has of the
// phone: the screen as a numbered list, a tap, typing into a field, the back key, an answer to the dialog
// shown, and the network switch. What the app toasts and hands to other apps is kept for the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using BrideRen.Droid;
using LoyaltyApi;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;
using Maps = Xamarin.Forms.Maps;

namespace AndroidHost
{
    public sealed class Phone : IAsyncDisposable
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        readonly List<string> _notices = new List<string>();
        List<Item> _items = new List<Item>();

        Phone(LoyaltyServer server, string dataDirectory)
        {
            Server = server;
            DataDirectory = dataDirectory;
            FormsUserDialogs.Toasted += OnToasted;
            Platform.UriOpened += OnUriOpened;
        }

        public LoyaltyServer Server { get; }

        /// <summary>The app's data folder on this device (null: the device's default).</summary>
        public string DataDirectory { get; }

        public List<string> Toasts { get; } = new List<string>();
        public List<string> Opened { get; } = new List<string>();

        public Page Page => Screen.Page;
        public Dialog Dialog => Screen.Dialog;

        /// <summary>Starts the server stand-in and the app on it, as the launcher starts it.</summary>
        public static async Task<Phone> StartAsync(string dataDirectory = null)
        {
            var server = await LoyaltyServer.StartAsync();
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            var phone = new Phone(server, dataDirectory);
            phone.Launch();
            return phone;
        }

        /// <summary>The app's settings for its server: the addresses, and this client's keys as Pref.GetKey reads them.</summary>
        public static void PointAppAt(LoyaltyServer server)
        {
            AppDomain.Models.Constants.RestApiUrl = server.RestApiUrl;
            AppDomain.Models.Constants.RestApiTokenUrl = server.TokenUrl;
            AppDomain.Models.AppConfig.ClientId1 = server.ClientId.Substring(0, server.ClientId.Length / 2);
            AppDomain.Models.AppConfig.ClientId2 = server.ClientId.Substring(server.ClientId.Length / 2);
            AppDomain.Models.AppConfig.BasicKey1 = server.BasicKey.Substring(0, server.BasicKey.Length / 2);
            AppDomain.Models.AppConfig.BasicKey2 = server.BasicKey.Substring(server.BasicKey.Length / 2);
            AppDomain.Models.AppConfig.StoreId = Convert.ToBase64String(Encoding.UTF8.GetBytes(server.StoreId.ToString()));
            // A token a server issued before (to this process, in an earlier test) means nothing to this one.
            AppDomain.Models.Constants.AccessToken = "";
        }

        /// <summary>Starts the app from its launcher icon (again, after it was closed), in a new process.</summary>
        public void Launch()
        {
            var before = Screen.Activity;
            StartProcess();
            PointAppAt(Server);
            Application.Start(DataDirectory);
            Application.Context.StartActivity(new Intent(Application.Context, typeof(SplashActivity)));
            if (!UiThread.WaitUntil(() => Screen.Activity != before && Screen.Page != null, Timeout))
                throw new InvalidOperationException("The app did not start.");
            WaitIdle();
        }

        static Dictionary<FieldInfo, object> _newProcess;

        /// <summary>
        /// The app's static state as a new process has it: taken at the first start, put back at each later one
        /// (this host runs every start of the app in its own process).
        /// </summary>
        static void StartProcess()
        {
            // A real launch gives the app a fresh process, but here only the static fields of the
            // app's assemblies are put back: fields that are not readonly and not const. Readonly
            // statics keep what the first start gave them. Static constructors do not run again,
            // since setting a field by reflection does not rerun them. Statics held in other
            // libraries' assemblies also keep their state from earlier starts.
            var fields = new[] { typeof(BrideRen.App), typeof(AppDomain.Models.Constants), typeof(SplashActivity) }
                .SelectMany(type => type.Assembly.GetTypes())
                .Where(type => !type.ContainsGenericParameters)
                .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(field => !field.IsLiteral && !field.IsInitOnly);
            // The snapshot is taken on the first call, before PointAppAt and Application.Start
            // run. Each later call writes back those values, not the ones a real fresh process
            // would compute.
            if (_newProcess == null)
                _newProcess = fields.ToDictionary(field => field, field => field.GetValue(null));
            else
                foreach (var field in _newProcess)
                    field.Key.SetValue(null, field.Value);
        }

        public void WaitIdle()
        {
            if (!UiThread.WaitIdle(Timeout))
                throw new InvalidOperationException("The app did not settle.");
        }

        public ValueTask DisposeAsync()
        {
            FormsUserDialogs.Toasted -= OnToasted;
            Platform.UriOpened -= OnUriOpened;
            return Server.DisposeAsync();
        }

        void OnToasted(ToastConfig toast)
        {
            lock (_notices) { Toasts.Add(toast.Message); _notices.Add("Toast: " + toast.Message); }
        }

        void OnUriOpened(string uri)
        {
            lock (_notices) { Opened.Add(uri); _notices.Add("Opened in another app: " + uri); }
        }

        #region What the user does

        public void Tap(Item item) => Do(item.Tap ?? throw new InvalidOperationException($"'{item.Text}' can't be tapped."));

        public void Type(Item item, string text) => Do(() => (item.Type ?? throw new InvalidOperationException($"'{item.Text}' takes no typing."))(text));

        /// <summary>Taps the first thing on screen whose text is this (or, failing that, holds it).</summary>
        public void Tap(string text) => Tap(Find(text, i => i.Tap != null));

        /// <summary>Types into the field (entry, picker, date) whose placeholder or title is this, or that holds this text.</summary>
        public void Type(string field, string text) => Type(Find(field, i => i.Type != null), text);

        public void Back() => Do(() => Application.Activities.Last().OnBackPressed());

        /// <summary>Presses the dialog's button of this name; "BUTTON TEXT" types TEXT into a prompt first.</summary>
        public void Answer(string answer)
        {
            var dialog = Screen.Dialog ?? throw new InvalidOperationException("No dialog is shown.");
            var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
            if (button != null)
            {
                Answer(button, null);
                return;
            }
            button = dialog.Buttons.FirstOrDefault(b => answer.StartsWith(b + " ", StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException($"The dialog has no button '{answer}'.");
            Answer(button, answer.Substring(button.Length + 1));
        }

        public void Answer(string button, string text)
        {
            var dialog = Screen.Dialog ?? throw new InvalidOperationException("No dialog is shown.");
            dialog.Answer(button, text);
            WaitIdle();
        }

        public void Network(bool on)
        {
            Connectivity.SetNetworkAccess(on ? NetworkAccess.Internet : NetworkAccess.None);
            WaitIdle();
        }

        void Do(Action action)
        {
            UiThread.Invoke(action);
            WaitIdle();
        }

        #endregion

        #region The screen

        /// <summary>Something on screen: its kind, its text, and what tapping or typing does to it.</summary>
        public sealed class Item
        {
            public Element Element { get; internal set; }
            public string Kind { get; internal set; }
            public string Text { get; internal set; }
            internal Action Tap { get; set; }
            internal Action<string> Type { get; set; }

            public override string ToString() => (Tap != null || Type != null ? $"[{Kind}] " : "") + Text;
        }

        /// <summary>The things on screen now, in the order they are shown.</summary>
        public IReadOnlyList<Item> Items => _items = UiThread.Invoke(Scan);

        /// <summary>The Nth item (from 1) of the screen as last described.</summary>
        public Item ItemAt(int number)
            => number >= 1 && number <= _items.Count ? _items[number - 1] : throw new ArgumentException($"There is no item {number}.");

        Item Find(string text, Func<Item, bool> usable)
        {
            var items = Items.Where(usable).ToList();
            return items.FirstOrDefault(i => string.Equals(i.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => i.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => i.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? throw new ArgumentException($"Nothing on screen reads '{text}'.\n{Describe()}");
        }

        /// <summary>The screen as text: the page title, what the app toasted or opened, the dialog shown and each item, numbered.</summary>
        public string Describe()
        {
            var items = Items;
            var text = new StringBuilder();
            text.AppendLine($"== {UiThread.Invoke(() => Title(Screen.Page))} ==");
            lock (_notices)
            {
                foreach (var notice in _notices) text.AppendLine(notice);
                _notices.Clear();
            }
            var dialog = Screen.Dialog;
            if (dialog != null)
                text.AppendLine($"Dialog: {dialog.Title} {dialog.Message}".TrimEnd() + "  answer: " + string.Join(" | ", dialog.Buttons));
            for (var i = 0; i < items.Count; i++)
                text.AppendLine($"{i + 1,3}. {items[i]}");
            return text.ToString();
        }

        static string Title(Page page) => string.IsNullOrEmpty(page?.Title) ? page?.GetType().Name : page.Title;

        List<Item> Scan()
        {
            var items = new List<Item>();
            var top = Screen.TopPage;
            if (top is MasterDetailPage menu)
            {
                items.Add(new Item { Element = menu, Kind = "menu", Text = menu.IsPresented ? "close the menu" : "open the menu", Tap = () => menu.IsPresented = !menu.IsPresented });
                Walk(menu.IsPresented ? menu.Master : menu.Detail, items, null);
            }
            else if (top != null)
                Walk(top, items, null);
            return items;
        }

        void Walk(Element element, List<Item> items, Action tap)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible) return;
            // A view in grid cells of no width or height (0 or 0*) takes no room on screen.
            if (element is View inCell && inCell.Parent is Grid grid
                && (NoRoom(grid.ColumnDefinitions.Select(c => c.Width), Grid.GetColumn(inCell), Grid.GetColumnSpan(inCell))
                    || NoRoom(grid.RowDefinitions.Select(r => r.Height), Grid.GetRow(inCell), Grid.GetRowSpan(inCell)))) return;

            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer recognizer)
                tap = () => recognizer.SendTapped(view);

            switch (element)
            {
                case NavigationPage navigation:
                    Walk(navigation.CurrentPage, items, null);
                    return;
                case Page page:
                    foreach (var toolbarItem in page.ToolbarItems)
                        items.Add(new Item { Element = toolbarItem, Kind = "toolbar", Text = toolbarItem.Text, Tap = ((IMenuItemController)toolbarItem).Activate });
                    break;
                case Label label:
                    var shown = (Screen.RendererOf(label) as LabelRenderer)?.Control?.Text
                        ?? label.Text ?? string.Concat(label.FormattedText?.Spans.Select(s => s.Text) ?? new string[0]);
                    // An empty label in a tappable box (a picker field with nothing chosen yet) is still there to tap.
                    if (!string.IsNullOrWhiteSpace(shown) || tap != null)
                        items.Add(new Item { Element = label, Kind = "tap", Text = shown?.Trim() ?? "", Tap = tap });
                    return;
                case InputView input:
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
                    var value = input is Entry entry && entry.IsPassword ? new string('•', input.Text?.Length ?? 0) : input.Text;
                    // Typing here sets the whole Text in one step, so the app sees one text change
                    // with the final value. A real keyboard changes the text once per keystroke
                    // and can also send the editor action.
                    items.Add(new Item { Element = input, Kind = "field", Text = $"{placeholder}: {value}", Tap = () => input.Focus(), Type = t => input.Text = t });
                    return;
                case Button button:
                    items.Add(new Item { Element = button, Kind = "button", Text = button.Text, Tap = () => { if (button.IsEnabled) ((IButtonController)button).SendClicked(); } });
                    return;
                case ImageButton imageButton:
                    // Unlike the Button case above, the tap fires even when the ImageButton is
                    // disabled. On a device, a disabled ImageButton does not react to taps.
                    items.Add(new Item { Element = imageButton, Kind = "button", Text = Source(imageButton.Source), Tap = ((IButtonController)imageButton).SendClicked });
                    return;
                case Picker picker:
                    items.Add(new Item
                    {
                        Element = picker, Kind = "pick", Text = $"{picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}  (one of: {string.Join(" | ", picker.Items)})",
                        Type = t => picker.SelectedIndex = picker.Items.ToList().FindIndex(i => string.Equals(i, t, StringComparison.OrdinalIgnoreCase)) is int index && index >= 0
                            ? index : throw new ArgumentException($"'{t}' is not one of the choices."),
                    });
                    return;
                case DatePicker datePicker:
                    items.Add(new Item { Element = datePicker, Kind = "date", Text = datePicker.Date.ToString(datePicker.Format), Type = t => datePicker.Date = DateTime.Parse(t) });
                    return;
                case Switch toggle:
                    items.Add(new Item { Element = toggle, Kind = "switch", Text = toggle.IsToggled ? "on" : "off", Tap = () => toggle.IsToggled = !toggle.IsToggled });
                    return;
                case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode:
                    items.Add(new Item { Element = barcode, Text = $"{barcode.BarcodeFormat} code of {barcode.BarcodeValue}" });
                    return;
                case Image image:
                    if (tap != null)
                        items.Add(new Item { Element = image, Kind = "tap", Text = "image " + Source(image.Source), Tap = tap });
                    return;
                case WebView web:
                    var source = web.Source is UrlWebViewSource url ? url.Url : (web.Source as HtmlWebViewSource)?.Html;
                    items.Add(new Item { Element = web, Text = "web page " + Shorten(source) });
                    return;
                case Maps.Map map:
                    items.Add(new Item { Element = map, Text = $"map around {map.VisibleRegion?.Center.Latitude:0.####}, {map.VisibleRegion?.Center.Longitude:0.####}" });
                    foreach (var pin in map.Pins)
                        items.Add(new Item { Element = pin, Kind = "pin", Text = pin.Label, Tap = pin.SendMarkerClick });
                    return;
                case ListView list:
                    Walk(list.HeaderElement, items, tap);
                    var index = 0;
                    foreach (Cell cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
                    {
                        var row = index++;
                        Action tapRow = () => list.NotifyRowTapped(row, cell);
                        if (cell is ViewCell viewCell) Walk(viewCell.View, items, tapRow);
                        else if (cell is TextCell textCell) items.Add(new Item { Element = cell, Kind = "tap", Text = $"{textCell.Text} {textCell.Detail}".Trim(), Tap = tapRow });
                    }
                    Walk(list.FooterElement, items, tap);
                    return;
                case ItemsView itemsView when itemsView.ItemsSource != null:
                    var position = 0;
                    foreach (var item in itemsView.ItemsSource)
                    {
                        var content = (itemsView.ItemTemplate?.CreateContent() as View) ?? new Label { Text = item?.ToString() };
                        content.BindingContext = item;
                        var at = position++;
                        Walk(content, items, () => { if (itemsView is CarouselView carousel) carousel.Position = at; else if (itemsView is SelectableItemsView selectable) selectable.SelectedItem = item; });
                    }
                    return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, items, tap);
        }

        static bool NoRoom(IEnumerable<GridLength> lengths, int at, int span)
        {
            var spanned = lengths.Skip(at).Take(span).ToList();
            return spanned.Count > 0 && spanned.All(l => l.Value == 0 && !l.IsAuto);
        }

        static string Source(ImageSource source) => (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.ToString() ?? "";

        static string Shorten(string text) => text == null ? "" : text.Length > 80 ? text.Substring(0, 80) + "…" : text;

        #endregion
    }
}
