// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android, not available here): the activity, renderer types and helpers the app's heads use.
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(Xamarin.Forms.Platform.Android.DatePickerRenderer))]

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : Activity
	{
		/// <summary>Shows the app: the presenter draws its MainPage from now on.</summary>
		protected void LoadApplication(Application application)
		{
			Presenter.Start();
			Application.Current = application;
			application.SendStart();
		}
	}

	public interface IVisualElementRenderer : IRegisterable, IDisposable
	{
		VisualElement Element { get; }
		AView View { get; }
		void SetElement(VisualElement element);
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		public VisualElementRenderer(Context context) : base(context)
		{
		}

		public TElement Element { get; private set; }

		VisualElement IVisualElementRenderer.Element => Element;

		public AView View => this;

		public void SetElement(VisualElement element)
		{
			var old = Element;
			if (old != null)
				old.FocusChangeRequested -= OnFocusChangeRequested;
			// An element that is not a TElement throws InvalidCastException at this cast in this
			// stub, where Xamarin.Forms throws ArgumentException; the old element is unhooked
			// before the cast fails.
			Element = (TElement)element;
			if (element != null)
				element.FocusChangeRequested += OnFocusChangeRequested;
			OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
		{
		}
	}

	public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		public ViewRenderer(Context context) : base(context)
		{
		}

		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			// A second call in this stub adds another child and keeps the first, unlike
			// Xamarin.Forms, which removes the old control first.
			AddView(control);
		}
	}

	class DefaultRenderer : VisualElementRenderer<View>
	{
		public DefaultRenderer(Context context) : base(context)
		{
		}
	}

	/// <summary>A DatePicker taking focus opens the date dialog; the presenter shows it and its answer confirms it.</summary>
	public class DatePickerRenderer : ViewRenderer<DatePicker, AView>
	{
		DatePickerDialog dialog;

		public DatePickerRenderer(Context context) : base(context)
		{
		}

		internal bool DialogShowing => dialog?.IsShowing == true;

		protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
		{
			if (!e.Focus)
			{
				dialog?.Dismiss();
				return;
			}
			var date = Element.Date;
			// DatePickerDialog months run from 0, so a date in March gives month 2 here; Answer
			// adds the same offset back.
			dialog = CreateDatePickerDialog(date.Year, date.Month - 1, date.Day);
			dialog.Show();
			Presenter.Open(this);
			e.Result = true;
		}

		protected virtual DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
		{
			var view = Element;
			return new DatePickerDialog(Context, (o, e) => view.Date = e.Date, year, month, day);
		}

		// The dialog's OK with that date; null cancels it.
		internal void Answer(DateTime? date)
		{
			if (date is DateTime d)
			{
				dialog.UpdateDate(d.Year, d.Month - 1, d.Day);
				dialog.OnClick(dialog, (int)DialogButtonType.Positive);
			}
			dialog.Dismiss();
		}
	}

	public static class Platform
	{
		static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

		public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
		{
			var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
			renderer.SetElement(element);
			return renderer;
		}

		public static IVisualElementRenderer GetRenderer(VisualElement element) => (IVisualElementRenderer)element.GetValue(RendererProperty);

		public static void SetRenderer(VisualElement element, IVisualElementRenderer renderer) => element.SetValue(RendererProperty, renderer);
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self) =>
			new global::Android.Graphics.Color((byte)(self.R * 255), (byte)(self.G * 255), (byte)(self.B * 255), (byte)(self.A * 255));
	}

	public static class FontExtensions
	{
		public static global::Android.Graphics.Typeface ToTypeface(this Font self) =>
			global::Android.Graphics.Typeface.Create(self.FontFamily, (global::Android.Graphics.TypefaceStyle)(((self.FontAttributes & FontAttributes.Bold) != 0 ? 1 : 0) | ((self.FontAttributes & FontAttributes.Italic) != 0 ? 2 : 0)));
	}
}
