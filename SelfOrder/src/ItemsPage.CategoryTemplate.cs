/*
 * Builds the visual for one category entry: a rounded, borderless frame holding a touch-enabled
 * stack with a single centered label showing the item's MainGroupItemName. Data triggers on the
 * bound item's Selected value darken the frame and turn the label white, and taps on the stack go
 * to the owning page's CategoryTapped_Event.
 */
using TouchEffect;
using Xamarin.Forms;

namespace SelfOrder
{
	public partial class ItemsPage : ContentPage
	{
		private sealed class CategoryTemplate
		{
			internal ItemsPage page;

			internal object LoadDataTemplate()
			{
				var frame = new Frame
				{
					CornerRadius = 10,
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					HasShadow = false,
					Visual = Device.RuntimePlatform == Device.iOS ? VisualMarker.Material : VisualMarker.Default
				};

				var frameSelectedTrigger = new DataTrigger(typeof(Frame))
				{
					Binding = new Binding("Selected"),
					Value = "True"
				};
				// When Selected no longer matches, the trigger's setter is undone and the frame's
				// own background returns.
				frameSelectedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#3b3b3b") });
				frame.Triggers.Add(frameSelectedTrigger);

				var stack = new StackLayout { Spacing = 0 };
				// Turns on the effect's native touch animation for the stack that receives the
				// taps.
				stack.SetValue(TouchEff.NativeAnimationProperty, true);
				var touch = new TouchEff();
				// page must be assigned before this runs, or subscribing the handler throws. Every
				// generated cell adds its own handler to the page.
				touch.Completed += page.CategoryTapped_Event;
				stack.Effects.Add(touch);

				var lblCategory = new Label
				{
					StyleId = "lblCategory",
					Margin = new Thickness(5),
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = 16,
					TextColor = Color.Gray
				};
				lblCategory.SetBinding(Label.TextProperty, new Binding("MainGroupItemName"));

				var labelSelectedTrigger = new DataTrigger(typeof(Label))
				{
					Binding = new Binding("Selected"),
					Value = "True"
				};
				labelSelectedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
				lblCategory.Triggers.Add(labelSelectedTrigger);

				stack.Children.Add(lblCategory);
				frame.Content = stack;
				return frame;
			}
		}
	}
}
