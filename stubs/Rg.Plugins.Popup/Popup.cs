// Stand-in for the Rg.Plugins.Popup package (not served here): only the members SelfOrder calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Animations")]

namespace Rg.Plugins.Popup.Animations
{
	public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

	public interface IPopupAnimation
	{
	}

	// How a popup scales and moves in and out; kept, not played.
	public class ScaleAnimation : IPopupAnimation
	{
		public MoveAnimationOptions PositionIn { get; set; }
		public MoveAnimationOptions PositionOut { get; set; }
		public uint DurationIn { get; set; }
		public uint DurationOut { get; set; }
		public Easing EasingIn { get; set; }
		public Easing EasingOut { get; set; }
		public bool HasBackgroundAnimation { get; set; }
	}
}

namespace Rg.Plugins.Popup.Pages
{
	// A page shown over the current page through PopupNavigation.
	public class PopupPage : ContentPage
	{
		public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
		public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), null);

		public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }
		public IPopupAnimation Animation { get => (IPopupAnimation)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
	}
}

namespace Rg.Plugins.Popup.Contracts
{
	public interface IPopupNavigation
	{
		IReadOnlyList<PopupPage> PopupStack { get; }
		Task PushAsync(PopupPage page, bool animate = true);
		Task PopAsync(bool animate = true);
		Task PopAllAsync(bool animate = true);
	}
}

namespace Rg.Plugins.Popup.Services
{
	public static class PopupNavigation
	{
		public static IPopupNavigation Instance { get; } = new PopupStackNavigation();
	}

	// The popups shown, last on top. Only the popup itself appears and disappears; the page under it
	// stays as it is.
	class PopupStackNavigation : IPopupNavigation
	{
		readonly List<PopupPage> stack = new List<PopupPage>();

		public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

		/// <summary>
		/// The animate flag is ignored and no Animation plays here: the page is only added and sent
		/// Appearing, whereas the package animates the push when animate is true.
		/// </summary>
		public async Task PushAsync(PopupPage page, bool animate = true)
		{
			// A page that is already on the stack is added a second time here, whereas the package
			// refuses a second push of the same page with an InvalidOperationException.
			stack.Add(page);
			page.SendAppearing();
		}

		public async Task PopAsync(bool animate = true)
		{
			if (stack.Count == 0)
				throw new InvalidOperationException("No Page in PopupStack");
			Remove(stack[stack.Count - 1]);
		}

		public async Task PopAllAsync(bool animate = true)
		{
			while (stack.Count > 0)
				Remove(stack[stack.Count - 1]);
		}

		void Remove(PopupPage page)
		{
			stack.Remove(page);
			page.SendDisappearing();
		}
	}
}

namespace Rg.Plugins.Popup.Extensions
{
	public static class NavigationExtension
	{
		public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true) => PopupNavigation.Instance.PushAsync(page, animate);
		public static Task PopPopupAsync(this INavigation navigation, bool animate = true) => PopupNavigation.Instance.PopAsync(animate);
	}
}
