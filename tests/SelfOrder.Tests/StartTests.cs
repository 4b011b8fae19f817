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
			Presenter.Errors.Clear(); Presenter.Out = new System.IO.StreamWriter("/tmp/scratch/testout.txt") { AutoFlush = true };
			AndroidHost.Program.Launch();
			Assert.StartsWith("== StartingPage ==", Presenter.Run("show"));
			Assert.True(Presenter.WaitFor("== MainPage2"), Presenter.Screen);
			Assert.Contains("[1] Νέα Παραγγελία", Presenter.Screen);
			Assert.Empty(Presenter.Errors);
		}
	}
}
