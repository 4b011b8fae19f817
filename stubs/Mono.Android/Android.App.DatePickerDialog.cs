// Stand-in for the Android host's Mono.Android (not available here): the date dialog that Xamarin.Forms' DatePicker renderers open.
using System;
using Android.Content;

namespace Android.Content
{
	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public interface IDialogInterface
	{
		void Dismiss ();
	}
}

namespace Android.App
{
	[Runtime.Register ("android/app/Dialog", DoNotGenerateAcw = true)]
	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog (Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public bool IsShowing { get; private set; }

		/// <summary>
		/// Show and Dismiss only flip IsShowing in this stub, whereas Android's Dialog puts its
		/// window on screen and takes it away.
		/// </summary>
		public virtual void Show () => IsShowing = true;

		public virtual void Dismiss () => IsShowing = false;
	}

	/// <summary>Holds a date (month from 0, as on Android); its positive button raises DateSet.</summary>
	[Runtime.Register ("android/app/DatePickerDialog", DoNotGenerateAcw = true)]
	public partial class DatePickerDialog : Dialog
	{
		int year, month, day;

		public DatePickerDialog (Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base (context)
		{
			DateSet += callBack;
			UpdateDate (year, monthOfYear, dayOfMonth);
		}

		public event EventHandler<DateSetEventArgs> DateSet;

		public void UpdateDate (int year, int month, int dayOfMonth)
		{
			this.year = year;
			this.month = month;
			day = dayOfMonth;
		}

		public virtual void OnClick (IDialogInterface dialog, int which)
		{
			if (which == (int) DialogButtonType.Positive)
				DateSet?.Invoke (this, new DateSetEventArgs (year, month, day));
		}

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs (int year, int monthOfYear, int dayOfMonth)
			{
				Date = new DateTime (year, monthOfYear + 1, dayOfMonth);
			}

			public DateTime Date { get; }
		}
	}
}
