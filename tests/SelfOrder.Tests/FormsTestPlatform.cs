// Test-only Xamarin.Forms platform services, for tests that run without the presenter (timers, main thread).
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SelfOrder.Tests
{
	static class FormsTestPlatform
	{
		// Sets Device.PlatformServices unless a platform (e.g. the stand-in's Forms.Init) already did.
		public static void Init()
		{
			try
			{
				if (Device.PlatformServices != null)
					return;
			}
			catch (InvalidOperationException)
			{
			}
			Device.PlatformServices = new Services();
		}

		// The main thread is whichever thread asks; timers tick on the thread pool.
		class Services : IPlatformServices
		{
			public bool IsInvokeRequired => false;
			public string RuntimePlatform => Device.Android;
			public OSAppTheme RequestedTheme => OSAppTheme.Light;
			public void BeginInvokeOnMainThread(Action action) => action();
			public void StartTimer(TimeSpan interval, Func<bool> callback)
				=> Task.Run(async () => { do await Task.Delay(interval); while (callback()); });
			public Ticker CreateTicker() => throw new NotSupportedException();
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => input.GetHashCode().ToString("x");
			public string GetMD5Hash(string input) => GetHash(input);
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
			public Color GetNamedColor(string name) => Color.Default;
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
			public void OpenUriAction(Uri uri) { }
			public void QuitApplication() { }
		}
	}
}
