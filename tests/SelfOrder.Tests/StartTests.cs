using System;
using System.IO;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SelfOrder.Tests
{
	public class StartTests
	{
		// The phone's start: the launcher creates MainActivity, whose OnCreate runs Forms.Init, sets
		// StatusBar.Activity and loads App; the splash plays its animation, then MainPage2 shows.
		[Fact]
		public void StartShowsMainPage2AfterTheSplash()
		{
			_ = AppHarness.Store; // the stand-in servers and the settings that point the app at them
			var screens = new StringWriter();
			Presenter.Errors.Clear();
			Presenter.Out = screens;
			try
			{
				AndroidHost.Program.Launch();
				Assert.True(System.Threading.SpinWait.SpinUntil(() => screens.ToString().Contains("== MainPage2"), 10000), Presenter.Screen);
			}
			finally
			{
				Presenter.Out = Console.Out;
			}
			var shown = screens.ToString();
			Assert.InRange(shown.IndexOf("== StartingPage =="), 0, shown.IndexOf("== MainPage2"));
			Assert.Contains("[1] Νέα Παραγγελία", Presenter.Screen);
			Assert.Empty(Presenter.Errors);
		}
	}
}
