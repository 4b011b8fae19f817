// Stand-in for Mono.Android (the phone's Android, not available here): the view and graphics core that the platform stand-in and the editor wrappers share.
using System;
using System.Collections.Generic;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags { NoGravity = 0, Top = 48, Bottom = 80, Left = 3, Right = 5, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613, FillVertical = 112, FillHorizontal = 7 }

	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	/// <summary>A native view: its context, visibility, background and padding.</summary>
	public partial class View : Java.Lang.Object
	{
		public View(Android.Content.Context context) { Context = context; }
		public Android.Content.Context Context { get; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public Android.Graphics.Color BackgroundColor { get; private set; }
		public Android.Graphics.Drawables.Drawable Background { get; set; }
		public ViewGroup Parent { get; internal set; }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		/// <summary>
		/// Only records the color and leaves Background as it was, whereas Android makes the
		/// background a color drawable.
		/// </summary>
		public virtual void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;
		public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
	}

	/// <summary>A native view holding child views in order.</summary>
	public partial class ViewGroup : View
	{
		readonly List<View> children = new List<View>();
		public ViewGroup(Android.Content.Context context) : base(context) { }
		public int ChildCount => children.Count;
		public bool ClipChildren { get; private set; } = true;
		public bool ClipToPadding { get; private set; } = true;
		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
		/// <summary>
		/// There is no check for an existing parent, so a child still in another group is added and
		/// its Parent moved; Android throws an IllegalStateException instead.
		/// </summary>
		public virtual void AddView(View child) { children.Add(child); child.Parent = this; }
		public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
		public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
		public void SetClipChildren(bool value) => ClipChildren = value;
		public void SetClipToPadding(bool value) => ClipToPadding = value;
	}
}

namespace Android.Graphics
{
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public struct Color
	{
		public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
		public Color(int argb) : this((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24)) { }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
		public byte A { get; }
		public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
		public static implicit operator int(Color c) => c.ToArgb();
		public static readonly Color Transparent = new Color(0, 0, 0, 0);
		public override string ToString() => $"#{ToArgb():X8}";
	}

	public partial class Typeface : Java.Lang.Object
	{
		public string FamilyName { get; private set; }
		public TypefaceStyle Style { get; private set; }
		public static readonly Typeface Default = new Typeface { FamilyName = "sans-serif" };
		public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface { FamilyName = familyName ?? Default.FamilyName, Style = style };
	}
}

namespace Android.Graphics.Drawables
{
	public partial class Drawable : Java.Lang.Object { }
}

namespace Java.Lang
{
	public interface ICharSequence : Android.Runtime.IJavaObject { }

	public sealed partial class String : Object, ICharSequence
	{
		readonly string value;
		public String(string value) { this.value = value; }
		public override string ToString() => value;
	}
}
