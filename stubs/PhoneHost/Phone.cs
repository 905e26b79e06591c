// A stand-in phone for the Songbook app, which is a Xamarin.Forms app made for a phone. It sets
// up what a phone's platform project gives Xamarin.Forms (platform services, system resources, a
// main thread), the loading indicator and toasts of Acr.UserDialogs, and starts `new App()` as a
// platform project does. Its screen and touch are text: Render() writes the page on top, Do()
// carries out one action a person would take. Nothing of the app is copied here.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Songbook.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public class Phone : SynchronizationContext, IPlatformServices, ISystemResourcesProvider, IUserDialogs
    {
        /// <summary>
        /// How long the main thread has to stay without work before the app counts as idle.
        /// </summary>
        private static readonly TimeSpan QuietTime = TimeSpan.FromMilliseconds(500);

        private static readonly Dictionary<Color, string> ColorNames = typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(Color)).GroupBy(f => (Color)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly StringBuilder transcript = new StringBuilder();
        private readonly Thread mainThread;
        private DateTime lastWork = DateTime.UtcNow;
        private int working;

        public bool Running { get; private set; } = true;

        public Phone()
        {
            mainThread = new Thread(RunMainThread) { IsBackground = true, Name = "main" };
            mainThread.Start();
        }

        /// <summary>
        /// Starts the app on the main thread and returns the first screen once the app is idle.
        /// </summary>
        public string Start()
        {
            return Run(() =>
            {
                Device.PlatformServices = this;
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
                UserDialogs.Instance = this;
                // A phone starts an app with no popups open.
                PopupNavigation.Instance.PopAllAsync();
                var app = new Songbook.App();
                app.SendStart();
            });
        }

        /// <summary>
        /// One action, as the README lists them; returns what the phone showed meanwhile and the
        /// screen once the app is idle.
        /// </summary>
        public string Do(string action)
        {
            string[] words = action.Trim().Split(new[] { ' ' }, 2);
            string verb = words[0].ToLowerInvariant();
            string argument = words.Length > 1 ? words[1].Trim() : "";
            return Run(() =>
            {
                switch (verb)
                {
                    case "tap": Tap(argument); break;
                    case "type": Type(argument); break;
                    case "select": Select(int.Parse(argument)); break;
                    case "swipe": Swipe(int.Parse(argument)); break;
                    case "pick": Pick(argument); break;
                    case "toggle": Find<Switch>(TopPage).First().IsToggled ^= true; break;
                    case "back": Back(); break;
                    case "quit": Running = false; break;
                    default: throw new ArgumentException("unknown action: " + verb);
                }
            });
        }

        private string Run(Action action)
        {
            lock (transcript)
                transcript.Clear();
            Post(_ => action(), null);
            WaitUntilIdle();
            if (Running)
                Write(Render());
            lock (transcript)
                return transcript.ToString();
        }

        private void Write(string line)
        {
            lock (transcript)
                transcript.AppendLine(line);
        }

        private void WaitUntilIdle()
        {
            do
                Thread.Sleep(50);
            while (working > 0 || queue.Count > 0 || DateTime.UtcNow - lastWork < QuietTime);
        }

        // The main thread: runs what is posted to it, one thing at a time; what fails is shown.
        private void RunMainThread()
        {
            SetSynchronizationContext(this);
            foreach (Action work in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref working);
                try { work(); }
                catch (Exception e) { Write("! " + e.Message); }
                lastWork = DateTime.UtcNow;
                Interlocked.Decrement(ref working);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lastWork = DateTime.UtcNow;
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == mainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        #region The screen

        private static Application App => Application.Current;

        private static NavigationPage Navigation => (NavigationPage)App.MainPage;

        /// <summary>
        /// The open popup on top, or else the navigation page's current page.
        /// </summary>
        private static Page TopPage => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Navigation.CurrentPage;

        /// <summary>
        /// The screen as it is now, read on the main thread.
        /// </summary>
        public string Render()
        {
            string screen = null;
            Send(_ => screen = RenderScreen(), null);
            return screen;
        }

        private string RenderScreen()
        {
            var screen = new StringBuilder();
            Page page = TopPage;
            if (page is PopupPage)
            {
                screen.AppendLine("== popup ==");
            }
            else
            {
                string title = string.Join(" ", new[] { page.Title }.Concat(Texts(NavigationPage.GetTitleView(page))).Where(t => !string.IsNullOrEmpty(t)));
                screen.AppendLine("== " + title + " ==");
            }
            foreach (string line in Lines(page))
                screen.AppendLine(line);
            if (!(page is PopupPage) && page.ToolbarItems.Count > 0)
                screen.AppendLine("menu: " + string.Join(" ", page.ToolbarItems.OrderBy(i => i.Priority).Select(i => "[" + i.Text + "]")));
            return screen.ToString().TrimEnd();
        }

        private IEnumerable<string> Lines(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible && !(element is Page))
                yield break;

            switch (element)
            {
                case Label label:
                    string text = LabelText(label);
                    if (!string.IsNullOrEmpty(text))
                        yield return label.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? "[" + text + "]" : text;
                    yield break;
                case Button button:
                    yield return "[" + button.Text + "]";
                    yield break;
                case ImageButton imageButton:
                    yield return "[" + IconName((imageButton.Source as FontImageSource)?.Glyph) + "]";
                    yield break;
                case InputView input:
                    yield return InputText(input);
                    yield break;
                case Switch toggle:
                    yield return "(" + (toggle.IsToggled ? "on" : "off") + ")";
                    yield break;
                case Dropdown dropdown:
                    // A phone's drop-down always shows one item chosen: the first until another is picked.
                    if (dropdown.SelectedIndex < 0 && dropdown.ItemsSource?.Count > 0)
                    {
                        dropdown.SelectedIndex = 0;
                        dropdown.OnItemSelected(0);
                    }
                    yield return "drop-down: " + string.Join(" ", (dropdown.ItemsSource ?? new List<string>()).Select((t, i) => i == dropdown.SelectedIndex ? "<" + t + ">" : t));
                    yield break;
                case ListView list:
                    int number = 0;
                    foreach (object item in Items(list.ItemsSource))
                        yield return ++number + ". " + string.Join(" | ", Texts(ItemView(list.ItemTemplate, item, list)));
                    yield break;
                case CarouselView carousel:
                    int position = 0;
                    foreach (object item in Items(carousel.ItemsSource))
                        yield return (position == carousel.Position ? "> " : "  ") + ++position + ". " + string.Join(" | ", Texts(ItemView(carousel.ItemTemplate, item, carousel)));
                    yield break;
                case SwipeView swipe:
                    // Its swipe items show only while it is swiped.
                    foreach (string line in Lines(swipe.Content))
                        yield return line;
                    yield break;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
                foreach (string line in Lines(child))
                    yield return line;
        }

        private IEnumerable<string> Texts(Element element)
        {
            return element == null ? Enumerable.Empty<string>() : Lines(element);
        }

        private string LabelText(Label label)
        {
            if (label.FontFamily == null && !(label.Text ?? "").Any(c => c >= '\uE000' && c <= '\uF8FF'))
                return label.Text;
            // An icon font glyph: its resource name or code, and its colour.
            return "<" + IconName(label.Text) + " " + ColorName(label.TextColor) + ">";
        }

        private static string IconName(string glyph)
        {
            string key = App.Resources.Keys.FirstOrDefault(k => App.Resources[k] as string == glyph);
            return key ?? string.Join("", (glyph ?? "").Select(c => ((int)c).ToString("X4")));
        }

        private static string ColorName(Color color)
        {
            return ColorNames.TryGetValue(color, out string name) ? name : color.ToHex();
        }

        private static string InputText(InputView input)
        {
            string text = string.IsNullOrEmpty(input.Text) ? "(" + input.Placeholder + ")" : input.Text;
            string line = "{" + input.Placeholder + ": " + text + "}";
            bool error = input is CustomEntry entry ? entry.IsBorderErrorVisible : input is CustomEditor editor && editor.IsBorderErrorVisible;
            string errorText = input is CustomEntry e ? e.ErrorText : (input as CustomEditor)?.ErrorText;
            return error ? line + " ! " + errorText : line;
        }

        private static IEnumerable<object> Items(IEnumerable source)
        {
            return source == null ? Enumerable.Empty<object>() : source.Cast<object>();
        }

        /// <summary>
        /// The view that the item template makes for one item, bound to it.
        /// </summary>
        private static View ItemView(DataTemplate template, object item, Element container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);
            object content = template.CreateContent();
            View view = content is ViewCell cell ? cell.View : (View)content;
            view.BindingContext = item;
            return view;
        }

        #endregion

        #region Touch

        private void Tap(string text)
        {
            Page page = TopPage;
            foreach (Element element in Find<Element>(page))
            {
                switch (element)
                {
                    case Button button when Same(button.Text, text):
                        ((IButtonController)button).SendClicked();
                        return;
                    case ImageButton imageButton when Same(IconName((imageButton.Source as FontImageSource)?.Glyph), text):
                        ((IButtonController)imageButton).SendClicked();
                        return;
                    case Label label when Same(label.Text, text) && label.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        foreach (TapGestureRecognizer tap in label.GestureRecognizers.OfType<TapGestureRecognizer>())
                            tap.Command?.Execute(tap.CommandParameter);
                        return;
                }
            }
            ToolbarItem toolbarItem = page is PopupPage ? null : page.ToolbarItems.FirstOrDefault(i => Same(i.Text, text));
            if (toolbarItem == null)
                throw new ArgumentException("nothing to tap: " + text);
            ((IMenuItemController)toolbarItem).Activate();
        }

        /// <summary>
        /// "type FIELD = TEXT": FIELD is the start of the field's placeholder.
        /// </summary>
        private void Type(string argument)
        {
            int equals = argument.IndexOf('=');
            if (equals < 0)
                throw new ArgumentException("type FIELD = TEXT");
            string field = argument.Substring(0, equals).Trim();
            InputView input = Find<InputView>(TopPage).FirstOrDefault(i => (i.Placeholder ?? "").StartsWith(field, StringComparison.OrdinalIgnoreCase));
            if (input == null)
                throw new ArgumentException("no field " + field);
            input.Text = argument.Substring(equals + 1).Trim();
        }

        private void Select(int number)
        {
            ListView list = Find<ListView>(TopPage).FirstOrDefault();
            if (list != null)
            {
                list.SelectedItem = Items(list.ItemsSource).ElementAt(number - 1);
                return;
            }
            CarouselView carousel = Find<CarouselView>(TopPage).First();
            carousel.Position = number - 1;
        }

        private void Swipe(int number)
        {
            ListView list = Find<ListView>(TopPage).First();
            View view = ItemView(list.ItemTemplate, Items(list.ItemsSource).ElementAt(number - 1), list);
            SwipeView swipe = Find<SwipeView>(view).First();
            // The cell lives in the list, so its bindings by reference reach the page.
            view.Parent = list;
            foreach (SwipeItemView item in swipe.RightItems.OfType<SwipeItemView>())
                item.Command?.Execute(item.CommandParameter);
        }

        private void Pick(string text)
        {
            Dropdown dropdown = Find<Dropdown>(TopPage).First();
            int index = dropdown.ItemsSource.FindIndex(t => Same(t, text));
            if (index < 0)
                throw new ArgumentException("no item " + text);
            dropdown.SelectedIndex = index;
            dropdown.OnItemSelected(index);
        }

        /// <summary>
        /// Back closes the popup on top unless it refuses; on the pages it goes back, and from the
        /// first page it leaves the app.
        /// </summary>
        private void Back()
        {
            if (TopPage is PopupPage popup)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }
            if (!Navigation.SendBackButtonPressed())
                Running = false;
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a?.Trim(), b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The visible elements of a kind under an element, in screen order.
        /// </summary>
        private static IEnumerable<T> Find<T>(Element element) where T : Element
        {
            if (element is VisualElement visual && !visual.IsVisible && !(element is Page))
                yield break;
            if (element is T found)
                yield return found;
            IEnumerable<Element> children = element is SwipeView swipe ? new Element[] { swipe.Content, swipe.RightItems.FirstOrDefault() as Element }.Where(e => e != null) : ((IElementController)element).LogicalChildren;
            foreach (Element child in children)
                foreach (T item in Find<T>(child))
                    yield return item;
        }

        #endregion

        #region What a phone's platform gives Xamarin.Forms

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Dark in this stub, while Xamarin.Forms on a device reports the theme the system
        /// is set to.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Dark;

        public void BeginInvokeOnMainThread(Action action) => Post(_ => action(), null);

        public Ticker CreateTicker() => new MainThreadTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, while a real platform returns the named colours it
        /// knows.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Always throws here, where a real platform fetches the URI over the network.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("This phone has no network.");

        /// <summary>
        /// Always throws here, where a real platform gives the app its own isolated store.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("This phone has no isolated storage.");

        /// <summary>
        /// Only writes the URI to the transcript; a real platform hands it to another app to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Write("open: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication() => Running = false;

        /// <summary>
        /// Every view measures as the full width constraint and 20 high here, whatever its content.
        /// A real platform measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(widthConstraint, 20));

        /// <summary>
        /// Gives an empty dictionary, while a real platform fills it with its system styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        private class MainThreadTicker : Ticker
        {
            private readonly Phone phone;
            private Timer timer;

            public MainThreadTicker(Phone phone)
            {
                this.phone = phone;
            }

            protected override void EnableTimer()
            {
                timer = new Timer(_ => phone.Post(__ => SendSignals(), null), null, 0, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
            }
        }

        #endregion

        #region Acr.UserDialogs on a text screen

        public void ShowLoading(string title) => Write("loading: " + title);

        /// <summary>
        /// Does nothing in this stub, while Acr.UserDialogs hides the loading dialog that
        /// ShowLoading opened. Here ShowLoading only writes a line.
        /// </summary>
        public void HideLoading()
        {
        }

        /// <summary>
        /// Writes the message to the transcript instead of showing it on screen for a while.
        /// </summary>
        public void Toast(string message) => Write("toast: " + message);

        #endregion
    }
}
