// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android, not available here): Forms.Init and the platform services it installs.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static Context Context { get; private set; }

		/// <summary>Installs the platform services (main thread: the presenter's), registers the renderers and [Dependency] types.</summary>
		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			Device.PlatformServices = new AndroidPlatformServices();
			Device.Info = new AndroidDeviceInfo();
			// Xamarin.Forms on Android reports Tablet on large screens; this stub always reports
			// Phone.
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			Presenter.Hook();
			IsInitialized = true;
		}

		class AndroidDeviceInfo : DeviceInfo
		{
			/// <summary>
			/// Fixed values of one phone, where the platform reads them from the display's metrics.
			/// </summary>
			public override Size PixelScreenSize => new Size(1080, 2152);
			public override Size ScaledScreenSize => Presenter.PhoneSize;
			public override double ScalingFactor => 2.625;
		}

		class ResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		// Animations tick on the main thread about 60 times a second.
		class LoopTicker : Ticker
		{
			int run;

			protected override void EnableTimer() => Tick(++run);

			protected override void DisableTimer() => run++;

			void Tick(int id) => Presenter.Loop.PostAfter(TimeSpan.FromMilliseconds(16), () =>
			{
				if (id != run)
					return;
				SendSignals();
				Tick(id);
			});
		}

		// The app's private files, under the temp folder.
		class Store : IIsolatedStorageFile
		{
			static readonly string root = Path.Combine(Path.GetTempPath(), "SelfOrder.Forms");

			static string Full(string path) => Path.Combine(root, path);

			public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
			public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
			public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
			public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
		}

		class AndroidPlatformServices : IPlatformServices
		{
			static readonly HttpClient http = new HttpClient();

			public bool IsInvokeRequired => Thread.CurrentThread != Presenter.Loop.Thread;
			public string RuntimePlatform => Device.Android;
			/// <summary>
			/// Always Light, where the platform follows the device's dark theme setting.
			/// </summary>
			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public void BeginInvokeOnMainThread(Action action) => Presenter.Loop.Post(action);
			public Ticker CreateTicker() => new LoopTicker();
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => GetMD5Hash(input);
			/// <summary>
			/// Every name gives Color.Default, where the platform looks the name up among Android's
			/// colors.
			/// </summary>
			public Color GetNamedColor(string name) => Color.Default;
			public IIsolatedStorageFile GetUserStoreForApplication() => new Store();
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => Presenter.Measure(view, widthConstraint, heightConstraint);
			public void OpenUriAction(Uri uri) => MessagingCenter.Send<object, string>(Application.Current ?? new object(), "Host.Open", uri.ToString());
			public void QuitApplication() => Presenter.Closed = true;

			public string GetMD5Hash(string input)
			{
				using (var md5 = MD5.Create())
					return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
			}

			// Android's sizes in dp.
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Medium: return 17;
					case NamedSize.Large: return 22;
					case NamedSize.Body: return 16;
					case NamedSize.Caption: return 12;
					case NamedSize.Header: return 96;
					case NamedSize.Title: return 24;
					case NamedSize.Subtitle: return 16;
					default: return 14;
				}
			}

			public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
			{
				var response = await http.GetAsync(uri, cancellationToken);
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsStreamAsync();
			}

			public void StartTimer(TimeSpan interval, Func<bool> callback) => Presenter.Loop.PostAfter(interval, () =>
			{
				if (callback())
					StartTimer(interval, callback);
			});
		}
	}
}
