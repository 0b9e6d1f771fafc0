// Stand-in for the phone platform (Android/iOS) that hosts the app: Xamarin.Forms' platform
// services, the answers to alerts and action sheets, and the app's own platform services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Interfaces;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GARVADEX.BrokerApp.Host
{
    public static class HostPlatform
    {
        /// <summary>Every alert and action sheet shown, as printed.</summary>
        public static List<string> Alerts { get; } = new List<string>();

        /// <summary>Answers for the next alerts (true is the accept button); none left answers cancel.</summary>
        public static Queue<bool> AlertAnswers { get; } = new Queue<bool>();

        /// <summary>Buttons to choose in the next action sheets; none left answers cancel.</summary>
        public static Queue<string> ActionSheetAnswers { get; } = new Queue<string>();

        /// <summary>Addresses the app asked the platform to open (mail, web).</summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        /// <summary>What the app shared: subject, message and image.</summary>
        public static List<(string Subject, string Message, ImageSource Image)> Shared { get; } = new List<(string, string, ImageSource)>();

        public static string DataFolder { get; private set; }

        static bool initialised;

        static MainThread main;

        /// <summary>Runs the work on the app's main thread and completes when it has.</summary>
        public static Task OnMainThread(Func<Task> work)
        {
            var done = new TaskCompletionSource<bool>();
            main.Post(async _ =>
            {
                try
                {
                    await work();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        /// <summary>Sets up the platform once; the database lives in the given folder.</summary>
        public static void Init(string dataFolder = null)
        {
            if (initialised) return;
            initialised = true;
            DataFolder = dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrokerApp");
            Directory.CreateDirectory(DataFolder);
            main = new MainThread();
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<ISQLite, HostSQLite>();
            DependencyService.Register<IAndroidMethods, AndroidMethods>();
            DependencyService.Register<IScreenShotService, ScreenShotService>();
            DependencyService.Register<IShare, ShareService>();
            App.ScreenHeight = (int)Device.Info.ScaledScreenSize.Height;
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(HostPlatform), Page.AlertSignalName, (page, args) =>
            {
                Print($"[alert] {args.Title}: {args.Message} [{args.Accept}|{args.Cancel}]");
                // With no queued answer, an alert that has an accept button and no cancel button
                // answers true and any other answers false, where a device waits for the user's
                // tap.
                args.SetResult(AlertAnswers.Count > 0 ? AlertAnswers.Dequeue() : args.Accept != null && args.Cancel == null);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(HostPlatform), Page.ActionSheetSignalName, (page, args) =>
            {
                Print($"[action sheet] {args.Title}: {string.Join(" | ", args.Buttons)} [{args.Cancel}]");
                // With no queued answer the cancel text, possibly null, is returned at once, where
                // a device waits for a tap.
                args.SetResult(ActionSheetAnswers.Count > 0 ? ActionSheetAnswers.Dequeue() : args.Cancel);
            });
        }

        /// <summary>Creates and starts the app on the main thread. As a platform would, it enables
        /// every page that the app shows and tells a page when it appears and disappears.</summary>
        public static App Start()
        {
            App app = null;
            main.Send(_ => app = StartOnMainThread(), null);
            return app;
        }

        static App running;

        static App StartOnMainThread()
        {
            // An app that was started before is closed: its pages disappear.
            if (running != null)
            {
                foreach (var modal in running.MainPage.Navigation.ModalStack) modal.SendDisappearing();
                running.MainPage.SendDisappearing();
            }
            var app = running = new App();
            Application.Current = app;
            app.DescendantAdded += (s, e) => Enable(e.Element);
            app.PropertyChanging += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage)) app.MainPage?.SendDisappearing();
            };
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage)) return;
                EnableTree(app.MainPage);
                app.MainPage?.SendAppearing();
            };
            // A modal page is enabled as a pushed one is, and the page beneath it disappears.
            app.ModalPushed += (s, e) =>
            {
                var modals = app.MainPage.Navigation.ModalStack;
                (modals.Count > 1 ? modals[modals.Count - 2] : app.MainPage).SendDisappearing();
                EnableTree(e.Modal);
                e.Modal.SendAppearing();
            };
            app.ModalPopped += (s, e) =>
            {
                e.Modal.SendDisappearing();
                (app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage).SendAppearing();
            };
            EnableTree(app.MainPage);
            app.SendStart();
            app.MainPage?.SendAppearing();
            return app;
        }

        static readonly HashSet<Page> watched = new HashSet<Page>();

        static void Enable(Element element)
        {
            if (element is Page page) page.IsPlatformEnabled = true;
            if (element is WebView web) Watch(web);
            if (element is MasterDetailPage menu && watched.Add(menu))
            {
                menu.Appearing += (s, e) => { menu.Master.SendAppearing(); menu.Detail.SendAppearing(); };
                menu.Disappearing += (s, e) => { menu.Master.SendDisappearing(); menu.Detail.SendDisappearing(); };
            }
            if (element is NavigationPage navigation && watched.Add(navigation))
            {
                navigation.Pushed += (s, e) =>
                {
                    navigation.Navigation.NavigationStack[navigation.Navigation.NavigationStack.Count - 2].SendDisappearing();
                    e.Page.SendAppearing();
                };
                navigation.Popped += (s, e) =>
                {
                    e.Page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
                navigation.PoppedToRoot += (s, e) =>
                {
                    ((PoppedToRootEventArgs)e).PoppedPages.LastOrDefault()?.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
            }
        }

        static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        /// <summary>The address and page that each web view loaded last.</summary>
        public static Dictionary<WebView, (string Url, string Html)> WebPages { get; } = new Dictionary<WebView, (string, string)>();

        /// <summary>The web view stand-in: an address given to a web view is loaded over HTTP, and the
        /// view reports Navigating and Navigated as the platform's browser would.</summary>
        static void Watch(WebView view)
        {
            view.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName) _ = Load(view);
            };
            _ = Load(view);
        }

        static async Task Load(WebView view, string url = null)
        {
            url = url ?? (view.Source as UrlWebViewSource)?.Url;
            if (string.IsNullOrEmpty(url)) return;
            view.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, view.Source, url));
            var result = WebNavigationResult.Success;
            var html = "";
            try
            {
                // The page is fetched as text with redirects off, so no script runs and a redirect
                // answer is kept as the page; only an HttpRequestException reports Failure, so an
                // error status still reports Success, unlike a browser.
                html = await (await http.GetAsync(url)).Content.ReadAsStringAsync();
            }
            catch (HttpRequestException)
            {
                result = WebNavigationResult.Failure;
            }
            WebPages[view] = (url, html);
            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, url, result));
        }

        /// <summary>Fills the form of the page that the web view shows and submits it, as a user
        /// would; a redirect in the answer is followed.</summary>
        public static async Task SubmitForm(WebView view, Dictionary<string, string> fields)
        {
            var (url, html) = WebPages[view];
            var values = System.Text.RegularExpressions.Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" value=\"([^\"]*)\"")
                .ToDictionary(m => m.Groups[1].Value, m => System.Net.WebUtility.HtmlDecode(m.Groups[2].Value));
            foreach (var field in fields) values[field.Key] = field.Value;
            var action = System.Text.RegularExpressions.Regex.Match(html, "<form method=\"post\" action=\"([^\"]+)\"").Groups[1].Value;
            var response = await http.PostAsync(new Uri(new Uri(url), action), new FormUrlEncodedContent(values));
            if (response.Headers.Location != null)
            {
                await Load(view, response.Headers.Location.ToString());
                return;
            }
            WebPages[view] = (url, await response.Content.ReadAsStringAsync());
        }

        /// <summary>A push notification arrives: the platform hands it to the app as the
        /// "pushnotification" message.</summary>
        public static void ReceivePushNotification(string message)
        {
            MessagingCenter.Send(new GARVADEX.BrokerApp.Models.CommandMessage(message), ConfigurationManager.PushNotificationKey);
        }

        static void EnableTree(Element element)
        {
            if (element == null) return;
            Enable(element);
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                EnableTree(child);
            }
        }

        /// <summary>The page on top: the last modal page, else the current page of the navigation.</summary>
        public static Page CurrentPage(Application app)
        {
            var page = app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation: page = navigation.CurrentPage; break;
                    case MasterDetailPage masterDetail: page = masterDetail.Detail; break;
                    default: return page;
                }
            }
        }

        /// <summary>The texts that the page shows: its title, then each visible label, button and entry.</summary>
        public static List<string> VisibleTexts(Element element)
        {
            var texts = new List<string>();
            if (element is VisualElement visual && !visual.IsVisible) return texts;
            switch (element)
            {
                case Page page when !string.IsNullOrEmpty(page.Title): texts.Add(page.Title); break;
                case Label label when !string.IsNullOrEmpty(label.Text): texts.Add(label.Text); break;
                case Button button when !string.IsNullOrEmpty(button.Text): texts.Add(button.Text); break;
                case Entry entry: texts.Add(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text); break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                texts.AddRange(VisibleTexts(child));
            }
            if (element is ListView list && list.ItemsSource != null)
            {
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                for (var i = 0; i < cells.Count; i++)
                {
                    if (cells[i] is ViewCell cell) texts.AddRange(VisibleTexts(cell.View));
                    if (cells[i] is TextCell text) texts.Add(text.Text);
                }
            }
            return texts;
        }

        static void Print(string line)
        {
            Alerts.Add(line);
            Console.WriteLine(line);
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != main.Thread;

            /// <summary>
            /// The theme is always Light and the platform always Android, whatever the machine,
            /// where a device reports its own.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => main.Post(_ => action(), null);

            public Ticker CreateTicker() => new HostTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(input)));

            public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input)));

            /// <summary>
            /// Named colours are always Color.Default and named sizes come from a fixed table,
            /// where the platforms look both up in their system styles.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, NamedSize.Title => 24, _ => 16 };

            /// <summary>
            /// Every native control measures 100 by 40 whatever its content or constraints, where a
            /// device measures the rendered control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

            public void OpenUriAction(Uri uri)
            {
                // Nothing is opened; the address is only recorded and printed.
                OpenedUris.Add(uri);
                Console.WriteLine($"[open] {uri}");
            }

            public void QuitApplication() => Environment.Exit(0);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                // The callback runs on a thread-pool thread, not on the main thread as on the
                // platforms; returning false disposes the timer, but a slow callback can overlap
                // the next tick.
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
            }
        }

        /// <summary>The app's main thread: work posted to it runs there one piece at a time, and
        /// awaits made there come back to it.</summary>
        class MainThread : SynchronizationContext
        {
            readonly System.Collections.Concurrent.BlockingCollection<(SendOrPostCallback Work, object State)> queue = new System.Collections.Concurrent.BlockingCollection<(SendOrPostCallback, object)>();

            public Thread Thread { get; }

            public MainThread()
            {
                Thread = new Thread(() =>
                {
                    SetSynchronizationContext(this);
                    foreach (var (work, state) in queue.GetConsumingEnumerable())
                    {
                        try
                        {
                            work(state);
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine(e);
                        }
                    }
                }) { IsBackground = true, Name = "main" };
                Thread.Start();
            }

            public override void Post(SendOrPostCallback work, object state) => queue.Add((work, state));

            public override void Send(SendOrPostCallback work, object state)
            {
                if (Thread.CurrentThread == Thread)
                {
                    work(state);
                    return;
                }
                Exception failure = null;
                using (var done = new ManualResetEventSlim())
                {
                    Post(_ =>
                    {
                        try { work(state); }
                        catch (Exception e) { failure = e; }
                        finally { done.Set(); }
                    }, null);
                    done.Wait();
                }
                if (failure != null) throw failure;
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>The app's own storage (image cache): a folder beside the database.</summary>
        class IsolatedStorage : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(DataFolder, "storage", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTime(Full(path)));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class HostTicker : Ticker
        {
            Timer timer;

            /// <summary>
            /// Signals come every 16 ms on thread-pool threads rather than on the main thread.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        class HostDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// The screen is always 360 by 640 at scale 3, whatever the host's display, so Init
            /// always sets App.ScreenHeight to 640.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// No system resources are supplied, so styles the platforms provide, such as those
            /// behind Device.Styles, find nothing here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class HostSQLite : ISQLite
        {
            public SQLiteConnection GetConnection() => new SQLiteConnection(Path.Combine(DataFolder, "BrokerApp.db3"));
        }

        class AndroidMethods : IAndroidMethods
        {
            public void CloseApp() => Environment.Exit(0);
        }

        /// <summary>No screen to capture: the capture is the texts that the current page shows.</summary>
        class ScreenShotService : IScreenShotService
        {
            /// <summary>
            /// The capture is the current page's visible texts as UTF-8 bytes, not an image as a
            /// device returns.
            /// </summary>
            public byte[] Capture() => Encoding.UTF8.GetBytes(string.Join("\n", VisibleTexts(CurrentPage(Application.Current))));
        }

        class ShareService : IShare
        {
            public void Share(string subject, string message, ImageSource imageSource)
            {
                // Nothing is shown to the user; the share is only recorded and printed.
                Shared.Add((subject, message, imageSource));
                Console.WriteLine($"[share] {subject}: {message}");
            }
        }
    }
}
