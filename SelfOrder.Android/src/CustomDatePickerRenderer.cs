using Android.App;
using Android.Content;
using SelfOrder.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(CustomDatePickerRenderer))]

namespace SelfOrder.Droid
{
	// OrderPage waits for "DateRange" to check the picked date; it is sent whenever the dialog is
	// confirmed, even for the date it opened with.
	public class CustomDatePickerRenderer : DatePickerRenderer
	{
		public CustomDatePickerRenderer(Context context) : base(context)
		{
		}

		protected override DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
		{
			return new DatePickerDialog(Context, (o, e) =>
			{
				Element.Date = e.Date;
				MessagingCenter.Send<object>(Element, "DateRange");
			}, year, month, day);
		}
	}
}
