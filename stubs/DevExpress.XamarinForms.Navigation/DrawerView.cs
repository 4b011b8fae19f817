// Stand-in for the DevExpress.XamarinForms.Navigation package (not served here): only the members SelfOrder calls.
using System;
using System.Globalization;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/navigation", "DevExpress.XamarinForms.Navigation")]

namespace DevExpress.XamarinForms.Navigation
{
	public static class Initializer
	{
		/// <summary>
		/// Empty in this stub, unlike the library's Init, which does setup work for its views
		/// before they are used.
		/// </summary>
		public static void Init()
		{
		}
	}

	public enum Position { Left, Bottom, BottomOverContent }

	public class DrawerOpenedEventArgs : EventArgs
	{
	}

	public class DrawerClosedEventArgs : EventArgs
	{
	}

	// A main view with a drawer (header, content, footer) over it. The presenter shows MainContent
	// and, while IsDrawerOpened, the drawer's parts. Heights of -1 are "Auto".
	public class DrawerView : View
	{
		public static readonly BindableProperty MainContentProperty = Part(nameof(MainContent));
		public static readonly BindableProperty DrawerContentProperty = Part(nameof(DrawerContent));
		public static readonly BindableProperty DrawerHeaderContentProperty = Part(nameof(DrawerHeaderContent));
		public static readonly BindableProperty DrawerFooterContentProperty = Part(nameof(DrawerFooterContent));
		public static readonly BindableProperty IsDrawerOpenedProperty = BindableProperty.Create(nameof(IsDrawerOpened), typeof(bool), typeof(DrawerView), false, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((DrawerView)b).OnIsDrawerOpenedChanged((bool)n));
		public static readonly BindableProperty DrawerPositionProperty = Value(nameof(DrawerPosition), Position.Left);
		public static readonly BindableProperty DrawerHeightProperty = Value(nameof(DrawerHeight), -1d);
		public static readonly BindableProperty DrawerContentHeightProperty = Value(nameof(DrawerContentHeight), -1d);
		public static readonly BindableProperty DrawerHeaderHeightProperty = Value(nameof(DrawerHeaderHeight), -1d);
		public static readonly BindableProperty DrawerFooterHeightProperty = Value(nameof(DrawerFooterHeight), -1d);
		public static readonly BindableProperty BackgroundTransparencyProperty = Value(nameof(BackgroundTransparency), 0.5);
		public static readonly BindableProperty DrawerBackgroundColorProperty = Value(nameof(DrawerBackgroundColor), Color.Default);
		public static readonly BindableProperty DrawerShadowColorProperty = Value(nameof(DrawerShadowColor), Color.Default);
		public static readonly BindableProperty DrawerShadowHeightProperty = Value(nameof(DrawerShadowHeight), 0d);
		public static readonly BindableProperty AreGesturesEnabledProperty = Value(nameof(AreGesturesEnabled), true);

		static BindableProperty Value<T>(string name, T defaultValue) => BindableProperty.Create(name, typeof(T), typeof(DrawerView), defaultValue);

		// A part's view becomes this view's child, so it takes its BindingContext and resources.
		static BindableProperty Part(string name) => BindableProperty.Create(name, typeof(View), typeof(DrawerView), null,
			propertyChanged: (b, o, n) =>
			{
				if (o is View oldView)
					oldView.Parent = null;
				if (n is View newView)
					newView.Parent = (DrawerView)b;
			});

		public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
		public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

		public View MainContent { get => (View)GetValue(MainContentProperty); set => SetValue(MainContentProperty, value); }
		public View DrawerContent { get => (View)GetValue(DrawerContentProperty); set => SetValue(DrawerContentProperty, value); }
		public View DrawerHeaderContent { get => (View)GetValue(DrawerHeaderContentProperty); set => SetValue(DrawerHeaderContentProperty, value); }
		public View DrawerFooterContent { get => (View)GetValue(DrawerFooterContentProperty); set => SetValue(DrawerFooterContentProperty, value); }
		public bool IsDrawerOpened { get => (bool)GetValue(IsDrawerOpenedProperty); set => SetValue(IsDrawerOpenedProperty, value); }
		public Position DrawerPosition { get => (Position)GetValue(DrawerPositionProperty); set => SetValue(DrawerPositionProperty, value); }
		public double DrawerHeight { get => (double)GetValue(DrawerHeightProperty); set => SetValue(DrawerHeightProperty, value); }
		public double DrawerContentHeight { get => (double)GetValue(DrawerContentHeightProperty); set => SetValue(DrawerContentHeightProperty, value); }
		public double DrawerHeaderHeight { get => (double)GetValue(DrawerHeaderHeightProperty); set => SetValue(DrawerHeaderHeightProperty, value); }
		public double DrawerFooterHeight { get => (double)GetValue(DrawerFooterHeightProperty); set => SetValue(DrawerFooterHeightProperty, value); }
		public double BackgroundTransparency { get => (double)GetValue(BackgroundTransparencyProperty); set => SetValue(BackgroundTransparencyProperty, value); }
		public Color DrawerBackgroundColor { get => (Color)GetValue(DrawerBackgroundColorProperty); set => SetValue(DrawerBackgroundColorProperty, value); }
		public Color DrawerShadowColor { get => (Color)GetValue(DrawerShadowColorProperty); set => SetValue(DrawerShadowColorProperty, value); }
		public double DrawerShadowHeight { get => (double)GetValue(DrawerShadowHeightProperty); set => SetValue(DrawerShadowHeightProperty, value); }
		public bool AreGesturesEnabled { get => (bool)GetValue(AreGesturesEnabledProperty); set => SetValue(AreGesturesEnabledProperty, value); }

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			foreach (var part in new[] { MainContent, DrawerContent, DrawerHeaderContent, DrawerFooterContent })
				if (part != null)
					SetInheritedBindingContext(part, BindingContext);
		}

		void OnIsDrawerOpenedChanged(bool opened)
		{
			if (opened)
				DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs());
			else
				DrawerClosed?.Invoke(this, new DrawerClosedEventArgs());
		}
	}
}

namespace DevExpress.XamarinForms.Navigation.Internal
{
	// Reads a drawer or tab length: "Auto" (-1) or a number.
	public class TabItemLengthConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
			=> value == "Auto" ? -1d : double.Parse(value, CultureInfo.InvariantCulture);
	}
}
