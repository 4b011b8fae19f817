/*
 * Holds a single-line editor's text and enforces MaxCharacterCount on it in one of two ways. In
 * Limit mode, the Text property's coerce step cuts any over-long value before it is stored, so the
 * stored text is cut to the limit in force when it is set. In Temporary mode the value is stored
 * whole, and the change callback starts a one-shot timer that cuts it later; the cut stores a new
 * value and runs the callback again. The other members are plain bindable values plus the
 * clear-icon and done-key entry points. These raise events that handlers can use or, for the clear
 * icon, veto.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
	/// <summary>
	/// Single-line text editor with a floating label, error state, clear icon and character limit.
	/// The native editor (or the presenter) sets Text as the user types and calls SendCompleted for
	/// the done key.
	/// </summary>
	public class TextEdit : View {
		/// <summary>How long OverflowMode.Temporary shows the characters over the limit.</summary>
		internal static readonly TimeSpan OverflowShowTime = TimeSpan.FromMilliseconds(500);

		/// <summary>
		/// Coercion runs before the value is stored, then the change callback runs. Example with
		/// MaxCharacterCount 5 in Limit mode: setting "abcdefg" stores "abcde", and TextChanged
		/// sees only that. Changing MaxCharacterCount or the mode alone does not re-run the
		/// coercion, so existing text keeps its length until Text is set again.
		/// </summary>
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextEdit), null, BindingMode.TwoWay,
			coerceValue: (b, v) => ((TextEdit)b).LimitInput((string)v),
			propertyChanged: (b, o, n) => ((TextEdit)b).OnTextChanged());
		public static readonly BindableProperty PlaceholderTextProperty = Create(nameof(PlaceholderText), (string)null);
		public static readonly BindableProperty LabelTextProperty = Create(nameof(LabelText), (string)null);
		public static readonly BindableProperty HasErrorProperty = Create(nameof(HasError), false);
		/// <summary>
		/// Any value of 0 or below turns the limit off, since CutToLimit cuts only when the limit
		/// is above 0.
		/// </summary>
		public static readonly BindableProperty MaxCharacterCountProperty = Create(nameof(MaxCharacterCount), 0);
		/// <summary>
		/// Read at each coercion and each change of Text, not when this property itself changes.
		/// </summary>
		public static readonly BindableProperty MaxCharacterCountOverflowModeProperty = Create(nameof(MaxCharacterCountOverflowMode), OverflowMode.Limit);
		public static readonly BindableProperty ClearIconVisibilityProperty = Create(nameof(ClearIconVisibility), IconVisibility.Auto);
		public static readonly BindableProperty KeyboardProperty = Create(nameof(Keyboard), Keyboard.Default);
		public static readonly BindableProperty BoxModeProperty = Create(nameof(BoxMode), BoxMode.Outlined);
		public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), Color.Default);
		/// <summary>
		/// Unlike the colours, the font size and border thicknesses have concrete numeric defaults.
		/// </summary>
		public static readonly BindableProperty TextFontSizeProperty = Create(nameof(TextFontSize), 14.0);
		public static readonly BindableProperty TextFontFamilyProperty = Create(nameof(TextFontFamily), (string)null);
		public static readonly BindableProperty TextFontAttributesProperty = Create(nameof(TextFontAttributes), FontAttributes.None);
		public static readonly BindableProperty ErrorColorProperty = Create(nameof(ErrorColor), Color.Default);
		public static readonly BindableProperty BorderColorProperty = Create(nameof(BorderColor), Color.Default);
		public static readonly BindableProperty FocusedBorderColorProperty = Create(nameof(FocusedBorderColor), Color.Default);
		public static readonly BindableProperty BorderThicknessProperty = Create(nameof(BorderThickness), 1.0);
		public static readonly BindableProperty FocusedBorderThicknessProperty = Create(nameof(FocusedBorderThickness), 2.0);
		public static readonly BindableProperty LabelColorProperty = Create(nameof(LabelColor), Color.Default);
		public static readonly BindableProperty FocusedLabelColorProperty = Create(nameof(FocusedLabelColor), Color.Default);
		/// <summary>
		/// Registers a property owned by TextEdit with no callbacks, so changing one of these runs
		/// no code in this class.
		/// </summary>
		static BindableProperty Create<T>(string name, T defaultValue) {
			return BindableProperty.Create(name, typeof(T), typeof(TextEdit), defaultValue);
		}

		/// <summary>
		/// Raised after every stored change of Text, including the delayed cut in Temporary mode,
		/// so a handler may see the over-long text and then the cut one.
		/// </summary>
		public event EventHandler TextChanged;
		public event EventHandler Completed;
		public event EventHandler<HandledEventArgs> ClearIconClicked;

		public string Text {
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public string PlaceholderText {
			get { return (string)GetValue(PlaceholderTextProperty); }
			set { SetValue(PlaceholderTextProperty, value); }
		}
		public string LabelText {
			get { return (string)GetValue(LabelTextProperty); }
			set { SetValue(LabelTextProperty, value); }
		}
		public bool HasError {
			get { return (bool)GetValue(HasErrorProperty); }
			set { SetValue(HasErrorProperty, value); }
		}
		/// <summary>0 means no limit.</summary>
		public int MaxCharacterCount {
			get { return (int)GetValue(MaxCharacterCountProperty); }
			set { SetValue(MaxCharacterCountProperty, value); }
		}
		public OverflowMode MaxCharacterCountOverflowMode {
			get { return (OverflowMode)GetValue(MaxCharacterCountOverflowModeProperty); }
			set { SetValue(MaxCharacterCountOverflowModeProperty, value); }
		}
		public IconVisibility ClearIconVisibility {
			get { return (IconVisibility)GetValue(ClearIconVisibilityProperty); }
			set { SetValue(ClearIconVisibilityProperty, value); }
		}
		public Keyboard Keyboard {
			get { return (Keyboard)GetValue(KeyboardProperty); }
			set { SetValue(KeyboardProperty, value); }
		}
		public BoxMode BoxMode {
			get { return (BoxMode)GetValue(BoxModeProperty); }
			set { SetValue(BoxModeProperty, value); }
		}
		public Color TextColor {
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}
		public double TextFontSize {
			get { return (double)GetValue(TextFontSizeProperty); }
			set { SetValue(TextFontSizeProperty, value); }
		}
		public string TextFontFamily {
			get { return (string)GetValue(TextFontFamilyProperty); }
			set { SetValue(TextFontFamilyProperty, value); }
		}
		public FontAttributes TextFontAttributes {
			get { return (FontAttributes)GetValue(TextFontAttributesProperty); }
			set { SetValue(TextFontAttributesProperty, value); }
		}
		public Color ErrorColor {
			get { return (Color)GetValue(ErrorColorProperty); }
			set { SetValue(ErrorColorProperty, value); }
		}
		public Color BorderColor {
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}
		public Color FocusedBorderColor {
			get { return (Color)GetValue(FocusedBorderColorProperty); }
			set { SetValue(FocusedBorderColorProperty, value); }
		}
		public double BorderThickness {
			get { return (double)GetValue(BorderThicknessProperty); }
			set { SetValue(BorderThicknessProperty, value); }
		}
		public double FocusedBorderThickness {
			get { return (double)GetValue(FocusedBorderThicknessProperty); }
			set { SetValue(FocusedBorderThicknessProperty, value); }
		}
		public Color LabelColor {
			get { return (Color)GetValue(LabelColorProperty); }
			set { SetValue(LabelColorProperty, value); }
		}
		public Color FocusedLabelColor {
			get { return (Color)GetValue(FocusedLabelColorProperty); }
			set { SetValue(FocusedLabelColorProperty, value); }
		}
		/// <summary>
		/// The done key of the keyboard.
		/// </summary>
		public void SendCompleted() {
			// Raises Completed on the caller's thread and leaves Text as it is.
			Completed?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// A click on the clear icon, which shows unless ClearIconVisibility is Never and there is
		/// text to clear. The text is cleared unless a handler sets Handled.
		/// </summary>
		public void RaiseClearIconClicked() {
			// When there is nothing to clear or the icon is turned off, no event is raised.
			if(ClearIconVisibility == IconVisibility.Never || string.IsNullOrEmpty(Text))
				return;
			var args = new HandledEventArgs();
			// All handlers share one args object, so any of them setting Handled keeps the text.
			ClearIconClicked?.Invoke(this, args);
			// Clearing goes through Text, so coercion and OnTextChanged run and TextChanged fires.
			if(!args.Handled)
				Text = "";
		}
		/// <summary>
		/// In Temporary mode the over-long value is stored as it is and left for OnTextChanged to
		/// cut later.
		/// </summary>
		string LimitInput(string text) {
			if(MaxCharacterCountOverflowMode == OverflowMode.Temporary)
				return text;
			return CutToLimit(text);
		}
		/// <summary>
		/// Example: a limit of 3 turns "hello" into "hel". Null, text at or under the limit, and a
		/// limit of 0 or below come back unchanged.
		/// </summary>
		string CutToLimit(string text) {
			int max = MaxCharacterCount;
			return max > 0 && text != null && text.Length > max ? text.Substring(0, max) : text;
		}
		/// <summary>
		/// In Temporary mode the extra characters stay for OverflowShowTime, then the text is cut to
		/// the limit in force at that moment.
		/// </summary>
		void OnTextChanged() {
			// Raised before any cut is scheduled, so in Temporary mode handlers first see the text
			// over the limit.
			TextChanged?.Invoke(this, EventArgs.Empty);
			// In Limit mode coercion has already cut the text, so this differs only in Temporary
			// mode. Each over-long change schedules its own timer, so several may be pending.
			if(CutToLimit(Text) != Text)
				Device.StartTimer(OverflowShowTime, () => {
					// Cuts to the limit in force when the timer fires; if the text is short enough
					// by then, the same value is set and no change is raised. Example with limit
					// 5: "abcdefg" shows for 500 ms, then becomes "abcde". That change's callback
					// finds the text within the limit and starts no timer.
					Text = CutToLimit(Text);
					// Returning false makes Device.StartTimer run the callback only once.
					return false;
				});
		}
	}
}
