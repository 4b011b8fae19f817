/*
 * Android launcher activity: starts Xamarin.Forms, hands itself to StatusBar, then loads App,
 * which needs Forms.Init to have run first.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace SelfOrder.Droid
{
	[Activity(Label = "SelfOrder", MainLauncher = true)]
	public class MainActivity : FormsAppCompatActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Xamarin.Forms.Forms.Init(this, savedInstanceState);
			StatusBar.Activity = this;
			LoadApplication(new App());
		}
	}
}
