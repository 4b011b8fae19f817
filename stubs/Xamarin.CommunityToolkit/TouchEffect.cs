// Stand-in for the Xamarin.CommunityToolkit package (not served here): only the members SelfOrder calls.
using System;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Extensions")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.Effects
{
	public class TouchEffect : RoutingEffect
	{
		public static readonly BindableProperty NativeAnimationProperty = BindableProperty.CreateAttached("NativeAnimation", typeof(bool), typeof(TouchEffect), false);

		public TouchEffect() : base("Xamarin.CommunityToolkit.TouchEffect") { }

		/// <summary>
		/// Here Completed is raised only through SendCompleted, and always with a null Parameter,
		/// where the toolkit raises it from native touch handling with the effect's
		/// CommandParameter.
		/// </summary>
		public event EventHandler<TouchCompletedEventArgs> Completed;

		public static bool GetNativeAnimation(BindableObject view) => (bool)view.GetValue(NativeAnimationProperty);
		public static void SetNativeAnimation(BindableObject view, bool value) => view.SetValue(NativeAnimationProperty, value);

		// The presenter's tap: the touch on the element completed.
		public void SendCompleted(VisualElement element) => Completed?.Invoke(element, new TouchCompletedEventArgs(null));
	}

	public class TouchCompletedEventArgs : EventArgs
	{
		public TouchCompletedEventArgs(object parameter) => Parameter = parameter;

		public object Parameter { get; }
	}
}

// Namespaces the app's pages import without calling into them.
namespace Xamarin.CommunityToolkit.Helpers
{
	public static class XCT { }
}

namespace Xamarin.CommunityToolkit.Extensions
{
	static class NavigationExtensions { }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
	static class Popup { }
}
