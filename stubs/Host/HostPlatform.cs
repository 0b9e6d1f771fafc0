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

        /// <summary>Sets up the platform once; the database lives in the given folder.</summary>
        public static void Init(string dataFolder = null)
        {
            if (initialised) return;
            initialised = true;
            DataFolder = dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrokerApp");
            Directory.CreateDirectory(DataFolder);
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
                args.SetResult(AlertAnswers.Count > 0 ? AlertAnswers.Dequeue() : args.Accept != null && args.Cancel == null);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(HostPlatform), Page.ActionSheetSignalName, (page, args) =>
            {
                Print($"[action sheet] {args.Title}: {string.Join(" | ", args.Buttons)} [{args.Cancel}]");
                args.SetResult(ActionSheetAnswers.Count > 0 ? ActionSheetAnswers.Dequeue() : args.Cancel);
            });
        }

        /// <summary>Creates and starts the app. As a platform would, it enables every page that the
        /// app shows and tells a page when it appears and disappears.</summary>
        public static App Start()
        {
            var app = new App();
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
            app.ModalPushed += (s, e) => e.Modal.SendAppearing();
            app.ModalPopped += (s, e) =>
            {
                e.Modal.SendDisappearing();
                CurrentPage(app)?.SendAppearing();
            };
            EnableTree(app.MainPage);
            app.SendStart();
            app.MainPage?.SendAppearing();
            return app;
        }

        static readonly HashSet<NavigationPage> watched = new HashSet<NavigationPage>();

        static void Enable(Element element)
        {
            if (element is Page page) page.IsPlatformEnabled = true;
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
            return texts;
        }

        static void Print(string line)
        {
            Alerts.Add(line);
            Console.WriteLine(line);
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            // The host has one thread of its own; work for the main thread runs at once.
            public void BeginInvokeOnMainThread(Action action) => action();

            public Ticker CreateTicker() => new HostTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(input)));

            public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public Color GetNamedColor(string name) => Color.Default;

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, NamedSize.Title => 24, _ => 16 };

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

            public void OpenUriAction(Uri uri)
            {
                OpenedUris.Add(uri);
                Console.WriteLine($"[open] {uri}");
            }

            public void QuitApplication() => Environment.Exit(0);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
            }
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

            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        class HostDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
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
            public byte[] Capture() => Encoding.UTF8.GetBytes(string.Join("\n", VisibleTexts(CurrentPage(Application.Current))));
        }

        class ShareService : IShare
        {
            public void Share(string subject, string message, ImageSource imageSource)
            {
                Shared.Add((subject, message, imageSource));
                Console.WriteLine($"[share] {subject}: {message}");
            }
        }
    }
}
