/*
 * Converts between the Forms editor enums and the native Android editor enums and gravity flags. A
 * nullable bool maps to a three-state check value and back, and checkbox positions map one to one.
 * The gravity helpers combine one horizontal flag and one vertical flag. Unsupported enum values
 * throw instead of falling back to a default.
 */
using System;
using Xamarin.Forms;
using System.ComponentModel;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace DevExpress.XamarinForms.Editors.Wrappers {

	static class ValueConverters {
		/// <summary>
		/// Null becomes indeterminate, false becomes unchecked and true becomes checked.
		/// </summary>
		public static DevExpress.Xamarin.Android.Editors.CheckEditValue ToCheckEditValue(this bool? value) {
			if(value == null) return Xamarin.Android.Editors.CheckEditValue.CheckEditValueIndeterminate;
			if(value.Value == false) return Xamarin.Android.Editors.CheckEditValue.CheckEditValueUnchecked;
			return Xamarin.Android.Editors.CheckEditValue.CheckEditValueChecked;
		}

		/// <summary>
		/// Every native value other than checked or unchecked, indeterminate included, becomes
		/// null, so all three states survive a round trip through ToCheckEditValue.
		/// </summary>
		public static bool? ToNullableBool(this DevExpress.Xamarin.Android.Editors.CheckEditValue value) {
			switch(value) {
				case Xamarin.Android.Editors.CheckEditValue.CheckEditValueChecked:
					return true;
				case Xamarin.Android.Editors.CheckEditValue.CheckEditValueUnchecked:
					return false;
				default:
					return null;
			}
		}

		public static DevExpress.Xamarin.Android.Editors.CheckBoxPosition ToNative(this Editors.CheckBoxPosition value) {
			switch(value) {
				case Editors.CheckBoxPosition.Left:
					return Xamarin.Android.Editors.CheckBoxPosition.Left;
				case Editors.CheckBoxPosition.Right:
					return Xamarin.Android.Editors.CheckBoxPosition.Right;
				case Editors.CheckBoxPosition.Bottom:
					return Xamarin.Android.Editors.CheckBoxPosition.Bottom;
				case Editors.CheckBoxPosition.Top:
					return Xamarin.Android.Editors.CheckBoxPosition.Top;
			}
			// Reached only for a value outside the four named positions, such as an integer cast
			// to the enum.
			throw new ArgumentOutOfRangeException("value", "The specified value is not supported.");
		}

		/// <summary>
		/// For Left and Right the horizontal flag is always Start and the alignment picks the
		/// vertical flag; for Top and Bottom the vertical flag is always Top and the alignment
		/// picks the horizontal flag. For example, Right with End gives Start | Bottom, and Top
		/// with Center gives Top | CenterHorizontal.
		/// </summary>
		public static global::Android.Views.GravityFlags GetCheckboxGravity(Editors.CheckBoxPosition position, global::Xamarin.Forms.TextAlignment alignment) {
			global::Android.Views.GravityFlags locationGravity;
			switch(position) {
				case Editors.CheckBoxPosition.Left:
				case Editors.CheckBoxPosition.Right:
					locationGravity = global::Android.Views.GravityFlags.Start;
					switch(alignment) {
						case global::Xamarin.Forms.TextAlignment.Start:
							return locationGravity | global::Android.Views.GravityFlags.Top;
						case global::Xamarin.Forms.TextAlignment.Center:
							return locationGravity | global::Android.Views.GravityFlags.CenterVertical;
						case global::Xamarin.Forms.TextAlignment.End:
							return locationGravity | global::Android.Views.GravityFlags.Bottom;
					}
					// Reached only when the alignment is not Start, Center or End.
					throw new InvalidEnumArgumentException("The specified 'alignment' value is not supported.");
				case Editors.CheckBoxPosition.Bottom:
				case Editors.CheckBoxPosition.Top:
					locationGravity = global::Android.Views.GravityFlags.Top;
					switch(alignment) {
						case global::Xamarin.Forms.TextAlignment.Start:
							return locationGravity | global::Android.Views.GravityFlags.Start;
						case global::Xamarin.Forms.TextAlignment.Center:
							return locationGravity | global::Android.Views.GravityFlags.CenterHorizontal;
						case global::Xamarin.Forms.TextAlignment.End:
							return locationGravity | global::Android.Views.GravityFlags.End;
					}
					throw new InvalidEnumArgumentException("The specified 'alignment' value is not supported.");
			}
			throw new InvalidEnumArgumentException("The specified 'position' value is not supported.");
		}

		/// <summary>
		/// Start maps to Start horizontally and Top vertically, Center maps to the matching centre
		/// flag, and End maps to End or Bottom. For example, End horizontally with Center
		/// vertically gives End | CenterVertical.
		/// </summary>
		public static global::Android.Views.GravityFlags GetGravity(global::Xamarin.Forms.TextAlignment horizontalAlignment, global::Xamarin.Forms.TextAlignment verticalAlignment) {
			global::Android.Views.GravityFlags horizontalGravity;
			switch(horizontalAlignment) {
				case global::Xamarin.Forms.TextAlignment.Start:
					horizontalGravity = global::Android.Views.GravityFlags.Start;
					break;
				case global::Xamarin.Forms.TextAlignment.Center:
					horizontalGravity = global::Android.Views.GravityFlags.CenterHorizontal;
					break;
				case global::Xamarin.Forms.TextAlignment.End:
					horizontalGravity = global::Android.Views.GravityFlags.End;
					break;
				default:
					throw new InvalidEnumArgumentException("The specified 'horizontalAlignment' value is not supported.");
			}
			global::Android.Views.GravityFlags verticalGravity;
			switch(verticalAlignment) {
				case global::Xamarin.Forms.TextAlignment.Start:
					verticalGravity = global::Android.Views.GravityFlags.Top;
					break;
				case global::Xamarin.Forms.TextAlignment.Center:
					verticalGravity = global::Android.Views.GravityFlags.CenterVertical;
					break;
				case global::Xamarin.Forms.TextAlignment.End:
					verticalGravity = global::Android.Views.GravityFlags.Bottom;
					break;
				default:
					throw new InvalidEnumArgumentException("The specified 'verticalAlignment' value is not supported.");
			}
			// Both switches have to set a flag before this line; any other input has already
			// thrown.
			return horizontalGravity | verticalGravity;
		}
	}
}
