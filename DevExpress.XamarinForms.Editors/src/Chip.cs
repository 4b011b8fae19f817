/*
 * Builds a chip as a Forms view: a horizontal layout of a text label and a remove label, redrawn
 * by UpdateLook on every property change. Selection is a bindable property whose change raises
 * SelectionChanged. The four gesture events are raised only through the public Raise* methods,
 * which both the Forms tap recognizers and outside callers use. The selected and selected-disabled
 * colours apply only while IsSelected is true.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
	/// <summary>
	/// One chip: its text with the check icon in front (when shown and selected) and the remove
	/// icon after it. Gestures arrive through the Raise* methods (the native chip calls them); a tap
	/// on the chip or on its remove icon in Forms does the same.
	/// </summary>
	public class Chip : ContentView {
		/// <summary>
		/// Create infers the property type from the default value, so the cast to string is what
		/// makes this a string property.
		/// </summary>
		public static readonly BindableProperty TextProperty = Create(nameof(Text), (string)null);
		/// <summary>
		/// Forms calls propertyChanged only when the new value differs from the old one, so setting
		/// the same selection again raises no SelectionChanged.
		/// </summary>
		public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(Chip), false,
			propertyChanged: (b, o, n) => ((Chip)b).SelectionChanged?.Invoke(b, EventArgs.Empty));
		public static readonly BindableProperty IsCheckIconVisibleProperty = Create(nameof(IsCheckIconVisible), false);
		public static readonly BindableProperty IsRemoveIconVisibleProperty = Create(nameof(IsRemoveIconVisible), false);
		/// <summary>
		/// Color.Default, the default for every colour here, leaves each label with its own default
		/// colour.
		/// </summary>
		public static readonly BindableProperty SelectedBackgroundColorProperty = Create(nameof(SelectedBackgroundColor), Color.Default);
		public static readonly BindableProperty SelectedTextColorProperty = Create(nameof(SelectedTextColor), Color.Default);
		public static readonly BindableProperty SelectedBorderColorProperty = Create(nameof(SelectedBorderColor), Color.Default);
		public static readonly BindableProperty SelectedIconColorProperty = Create(nameof(SelectedIconColor), Color.Default);
		public static readonly BindableProperty SelectedRemoveIconColorProperty = Create(nameof(SelectedRemoveIconColor), Color.Default);
		public static readonly BindableProperty SelectedDisabledBackgroundColorProperty = Create(nameof(SelectedDisabledBackgroundColor), Color.Default);
		public static readonly BindableProperty SelectedDisabledTextColorProperty = Create(nameof(SelectedDisabledTextColor), Color.Default);
		public static readonly BindableProperty SelectedDisabledBorderColorProperty = Create(nameof(SelectedDisabledBorderColor), Color.Default);
		public static readonly BindableProperty SelectedDisabledIconColorProperty = Create(nameof(SelectedDisabledIconColor), Color.Default);
		public static readonly BindableProperty SelectedDisabledRemoveIconColorProperty = Create(nameof(SelectedDisabledRemoveIconColor), Color.Default);
		static BindableProperty Create<T>(string name, T defaultValue) {
			return BindableProperty.Create(name, typeof(T), typeof(Chip), defaultValue);
		}

		/// <summary>
		/// Field initializers run before any constructor body, so both labels exist whenever
		/// UpdateLook is reached.
		/// </summary>
		readonly Label label = new Label();
		readonly Label removeIcon = new Label { Text = "×" };

		public event EventHandler SelectionChanged;
		public event EventHandler Tap;
		public event EventHandler DoubleTap;
		public event EventHandler LongPress;
		public event EventHandler RemoveIconClicked;

		public Chip() {
			// A tap anywhere on the chip goes through RaiseTap, the same path the native chip
			// uses.
			GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(RaiseTap) });
			removeIcon.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(RaiseRemoveIconClicked) });
			Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { label, removeIcon } };
			// Gives the chip the look for its default values before any property is set.
			UpdateLook();
		}
		public string Text {
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public bool IsSelected {
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}
		public bool IsCheckIconVisible {
			get { return (bool)GetValue(IsCheckIconVisibleProperty); }
			set { SetValue(IsCheckIconVisibleProperty, value); }
		}
		public bool IsRemoveIconVisible {
			get { return (bool)GetValue(IsRemoveIconVisibleProperty); }
			set { SetValue(IsRemoveIconVisibleProperty, value); }
		}
		public Color SelectedBackgroundColor {
			get { return (Color)GetValue(SelectedBackgroundColorProperty); }
			set { SetValue(SelectedBackgroundColorProperty, value); }
		}
		public Color SelectedTextColor {
			get { return (Color)GetValue(SelectedTextColorProperty); }
			set { SetValue(SelectedTextColorProperty, value); }
		}
		public Color SelectedBorderColor {
			get { return (Color)GetValue(SelectedBorderColorProperty); }
			set { SetValue(SelectedBorderColorProperty, value); }
		}
		public Color SelectedIconColor {
			get { return (Color)GetValue(SelectedIconColorProperty); }
			set { SetValue(SelectedIconColorProperty, value); }
		}
		public Color SelectedRemoveIconColor {
			get { return (Color)GetValue(SelectedRemoveIconColorProperty); }
			set { SetValue(SelectedRemoveIconColorProperty, value); }
		}
		public Color SelectedDisabledBackgroundColor {
			get { return (Color)GetValue(SelectedDisabledBackgroundColorProperty); }
			set { SetValue(SelectedDisabledBackgroundColorProperty, value); }
		}
		public Color SelectedDisabledTextColor {
			get { return (Color)GetValue(SelectedDisabledTextColorProperty); }
			set { SetValue(SelectedDisabledTextColorProperty, value); }
		}
		public Color SelectedDisabledBorderColor {
			get { return (Color)GetValue(SelectedDisabledBorderColorProperty); }
			set { SetValue(SelectedDisabledBorderColorProperty, value); }
		}
		public Color SelectedDisabledIconColor {
			get { return (Color)GetValue(SelectedDisabledIconColorProperty); }
			set { SetValue(SelectedDisabledIconColorProperty, value); }
		}
		public Color SelectedDisabledRemoveIconColor {
			get { return (Color)GetValue(SelectedDisabledRemoveIconColorProperty); }
			set { SetValue(SelectedDisabledRemoveIconColorProperty, value); }
		}
		/// <summary>
		/// Handlers run at once on the calling thread; with none attached, nothing happens.
		/// </summary>
		public void RaiseTap() {
			Tap?.Invoke(this, EventArgs.Empty);
		}
		public void RaiseDoubleTap() {
			DoubleTap?.Invoke(this, EventArgs.Empty);
		}
		public void RaiseLongPress() {
			LongPress?.Invoke(this, EventArgs.Empty);
		}
		public void RaiseRemoveIconClicked() {
			// Called by the remove label's recognizer; the chip does not remove itself, so removal
			// is left to the handlers.
			RemoveIconClicked?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// The native chip changed its size, so Forms measures the chip again.
		/// </summary>
		public void NativeSizeChanged() {
			// Makes Forms measure the chip again and lay it out anew.
			InvalidateMeasure();
		}
		/// <summary>
		/// Any property change redraws the look, including IsEnabled, Text or an unrelated
		/// property. A change of IsEnabled switches a selected chip between its selected and
		/// selected-disabled colours.
		/// </summary>
		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null) {
			base.OnPropertyChanged(propertyName);
			UpdateLook();
		}
		/// <summary>
		/// A selected chip takes its selected (or selected-disabled) colours; without a check icon,
		/// "● " stands for its selected background where colours are not seen.
		/// </summary>
		void UpdateLook() {
			// Read once so the text and all colours follow the same selection state.
			bool selected = IsSelected;
			// For Text "Tea", a selected chip with the check icon shows "✓ Tea", a selected chip
			// without it shows "● Tea", and an unselected chip shows "Tea". A null Text joins as
			// empty, so an unselected chip with no text shows nothing.
			label.Text = (selected ? (IsCheckIconVisible ? "✓ " : "● ") : "") + Text;
			// Unselected chips always get Color.Default, whatever the selected colours are.
			label.BackgroundColor = !selected ? Color.Default : IsEnabled ? SelectedBackgroundColor : SelectedDisabledBackgroundColor;
			label.TextColor = !selected ? Color.Default : IsEnabled ? SelectedTextColor : SelectedDisabledTextColor;
			removeIcon.TextColor = !selected ? Color.Default : IsEnabled ? SelectedRemoveIconColor : SelectedDisabledRemoveIconColor;
			// Visibility follows only IsRemoveIconVisible, not the selection.
			removeIcon.IsVisible = IsRemoveIconVisible;
		}
	}
}
