// Stand-in for the Android host (the phone's launcher): starts the app's main launcher activity; the presenter then shows its screens as text.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
	public static class Program
	{
		public static void Main()
		{
			Launch();
			Presenter.ReadCommands(Console.In);
		}

		/// <summary>Creates the [Activity(MainLauncher = true)] activity found beside this program and calls its OnCreate on the main thread.</summary>
		public static void Launch()
		{
			var activity = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll")
				.Select(Assembly.LoadFrom)
				.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android"))
				.SelectMany(a => a.GetTypes())
				.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Presenter.Loop.Invoke(() => new Instrumentation().CallActivityOnCreate((Activity)Activator.CreateInstance(activity), null));
		}
	}
}
