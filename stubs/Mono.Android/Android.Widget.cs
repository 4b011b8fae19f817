// Stand-in for Mono.Android (the phone's Android, not available here): the text view, input, unit and drawable members the DevExpress editor wrappers call.
using System;
using System.Collections.Generic;

namespace Android.Widget
{
	/// <summary>A native text view: its text, gravity and keyboard settings.</summary>
	public partial class TextView : Android.Views.View
	{
		public TextView(Android.Content.Context context) : base(context) { }
		public string Text { get; set; } = string.Empty;
		public Android.Views.GravityFlags Gravity { get; set; } = Android.Views.GravityFlags.Top | Android.Views.GravityFlags.Start;
		public Android.Text.InputTypes InputType { get; set; } = Android.Text.InputTypes.ClassText;
		public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
	}
}

namespace Android.Text
{
	[Flags]
	public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationUri = 16, TextVariationEmailAddress = 32, NumberFlagDecimal = 8192 }
}

namespace Android.Views.InputMethods
{
	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
}

namespace Android.Util
{
	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
}

namespace Android.Graphics.Drawables
{
	/// <summary>An image from a file (the stand-in keeps its path; it decodes nothing).</summary>
	public partial class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Android.Content.Res.Resources res, string filepath) { FilePath = filepath; }
		public string FilePath { get; }
	}

	/// <summary>Shows the first drawable whose state set the view's state matches.</summary>
	public partial class StateListDrawable : Drawable
	{
		readonly List<(int[] states, Drawable drawable)> states = new List<(int[], Drawable)>();
		public void AddState(int[] stateSet, Drawable drawable) => states.Add((stateSet, drawable));
		public int StateCount => states.Count;
		public int[] GetStateSet(int index) => states[index].states;
		public Drawable GetStateDrawable(int index) => states[index].drawable;
	}
}

namespace Android
{
	public sealed partial class Resource
	{
		public sealed partial class Attribute
		{
			public const int StateChecked = 16842912;
		}
	}
}

namespace Java.Lang
{
	public sealed partial class String
	{
		// What a CharSequence's text is when Forms stores it in a string property.
		public static implicit operator string(String value) => value?.ToString();
	}
}
