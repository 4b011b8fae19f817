using Xunit;

// The app's tests share Xamarin.Forms' static state (Application.Current, Device), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelfOrder.Tests
{
	static class TestAssembly
	{
		// Xamarin.Forms scans for [assembly: Dependency] once per process: the app's head is loaded before any
		// test, as on the phone, so the scan finds its StatusBar whichever test starts Forms first.
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void LoadTheHead() => typeof(SelfOrder.Droid.MainActivity).Assembly.GetName();
	}
}

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method)]
	sealed class ModuleInitializerAttribute : Attribute { }
}
