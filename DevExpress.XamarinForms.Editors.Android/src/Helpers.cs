using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors.Android {
	static class Constants {
		// A state list's drawable for the checked state; an empty set matches any state.
		public static readonly int[] CheckedState = { global::Android.Resource.Attribute.StateChecked };
		public static readonly int[] DefaultState = new int[0];
	}
	/// <summary>A managed item handed to the native side.</summary>
	class CSObjectWrapper : Java.Lang.Object {
		public CSObjectWrapper(object item) {
			Item = item;
		}
		public object Item { get; }
	}
}

namespace DevExpress.XamarinForms.Editors.Wrappers {
	static class DXContextExtensions {
		/// <summary>Device-independent units to pixels at the screen's density.</summary>
		public static float DXToPixels(this global::Android.Content.Context context, double value) {
			return (float)(value * context.Resources.DisplayMetrics.Density);
		}
	}
	static class FontBuilder {
		/// <summary>Font.Default when nothing differs from the native font (no attributes, family or size).</summary>
		public static Font CreateFont(FontAttributes attributes, string family, double size) {
			if(attributes == FontAttributes.None && string.IsNullOrEmpty(family) && size <= 0) return Font.Default;
			return Font.OfSize(family, size).WithAttributes(attributes);
		}
		/// <summary>The font's size; a font with attributes or family only has the default text size.</summary>
		public static float GetSize(this Font font) {
			return (float)(font.FontSize > 0 ? font.FontSize : Device.GetNamedSize(NamedSize.Default, typeof(Label)));
		}
	}
	static class StringExtensions {
		// The phone's runtime has string.Contains(string, StringComparison); the net48 profile built here lacks it.
		public static bool Contains(this string text, string value, System.StringComparison comparisonType) {
			return text.IndexOf(value, comparisonType) >= 0;
		}
	}
	static class KeyboardExtensions {
		public static global::Android.Text.InputTypes ToInputType(this Keyboard keyboard) {
			if(keyboard == Keyboard.Numeric) return global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
			if(keyboard == Keyboard.Telephone) return global::Android.Text.InputTypes.ClassPhone;
			if(keyboard == Keyboard.Email) return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationEmailAddress;
			if(keyboard == Keyboard.Url) return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationUri;
			return global::Android.Text.InputTypes.ClassText;
		}
	}
}
