// Stand-in for the TouchEffect package (not served here): only the members SelfOrder calls.
using System.Linq;
using System.Windows.Input;
using TouchEffect.Delegates;
using TouchEffect.EventArgs;
using Xamarin.Forms;

namespace TouchEffect
{
	public class TouchEff : RoutingEffect
	{
		/// <summary>
		/// NativeAnimation is only stored and no touch feedback appears here, whereas the package
		/// plays the platform's native tap animation when it is true.
		/// </summary>
		public static readonly BindableProperty NativeAnimationProperty = BindableProperty.CreateAttached("NativeAnimation", typeof(bool), typeof(TouchEff), false);
		public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEff), null, propertyChanged: AddEffect);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEff), null);

		public TouchEff() : base("TouchEffect.TouchEff") { }

		public event TouchCompletedEventHandler Completed;

		public static bool GetNativeAnimation(BindableObject view) => (bool)view.GetValue(NativeAnimationProperty);
		public static void SetNativeAnimation(BindableObject view, bool value) => view.SetValue(NativeAnimationProperty, value);
		public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
		public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
		public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
		public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);

		// A Command set on a view without a TouchEff still makes it tappable, as on the phone.
		static void AddEffect(BindableObject view, object oldValue, object newValue)
		{
			if (view is VisualElement element && !element.Effects.OfType<TouchEff>().Any())
				element.Effects.Add(new TouchEff());
		}

		// The presenter's tap: the touch on the element completed.
		public void SendCompleted(VisualElement element)
		{
			var parameter = GetCommandParameter(element);
			Completed?.Invoke(element, new TouchCompletedEventArgs(parameter));
			var command = GetCommand(element);
			if (command != null && command.CanExecute(parameter))
				command.Execute(parameter);
		}
	}

	// The base of the touch event arguments.
	public class TouchEffectEventArgs : System.EventArgs { }
}

namespace TouchEffect.EventArgs
{
	public class TouchCompletedEventArgs : TouchEffectEventArgs
	{
		public TouchCompletedEventArgs(object parameter) => Parameter = parameter;

		public object Parameter { get; }
	}
}

namespace TouchEffect.Delegates
{
	public delegate void TouchCompletedEventHandler(VisualElement sender, TouchCompletedEventArgs args);
}
