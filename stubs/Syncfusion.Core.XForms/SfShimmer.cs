// Stand-in for the Syncfusion.Core.XForms package (not served here): only the members SelfOrder calls.
using Xamarin.Forms;

namespace Syncfusion.XForms.Shimmer
{
	// Shows its CustomView (the loading placeholder) as its content; no shimmer is drawn.
	public class SfShimmer : ContentView
	{
		public static readonly BindableProperty CustomViewProperty = BindableProperty.Create(nameof(CustomView), typeof(View), typeof(SfShimmer), null,
			propertyChanged: (b, o, n) => ((SfShimmer)b).Content = (View)n);

		public View CustomView { get => (View)GetValue(CustomViewProperty); set => SetValue(CustomViewProperty, value); }
	}

	// A placeholder block inside a shimmer's custom view.
	public class ShimmerView : BoxView
	{
	}
}
