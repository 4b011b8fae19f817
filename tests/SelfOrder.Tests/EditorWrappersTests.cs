/*
 * These tests check the DevExpress editor wrappers on Android. Each test registers the exported
 * renderers, builds a Forms element, and has the platform create its renderer. Show then takes the
 * native editor from the first child of the renderer's view. After that the tests change either
 * side. They set Forms properties and check the native control, or they send native text,
 * selection, taps and drop-down events and check the Forms element. Sizes are checked in device
 * pixels at a scale of 2.625 per unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Editors.Android;
using DevExpress.XamarinForms.Editors.Wrappers;
using DevExpress.XamarinForms.Popup.Android;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Gravity = Android.Views.GravityFlags;
using Native = DevExpress.Xamarin.Android.Editors;

namespace SelfOrder.Tests
{
	// The editor wrappers on the Android stand-in, each made by its registered renderer as the platform makes it.
	public class EditorWrappersTests
	{
		/// <summary>
		/// All tests in the class share this one context, because the field is static.
		/// </summary>
		static readonly global::Android.Content.Context context = new global::Android.App.Activity();

		public EditorWrappersTests()
		{
			// xUnit builds a new instance for each test, so this setup and the renderer
			// registration below run before every test.
			FormsTestPlatform.Init();
			// The wrappers' assembly is loaded (this names its renderer), so its [assembly: ExportRenderer] attributes register.
			Assert.NotNull(typeof(ComboBoxEditRenderer));
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}

		/// <summary>
		/// The renderer's view is a ViewGroup that holds the native control as child 0, so this
		/// cast only works for renderers that have set their control.
		/// </summary>
		static T Show<T>(VisualElement element) where T : global::Android.Views.View
			=> (T)((global::Android.Views.ViewGroup)Platform.CreateRendererWithContext(element, context).View).GetChildAt(0);

		class Dish
		{
			public string Name { get; set; }
			public override string ToString() => "dish " + Name;
		}

		class NameFormatter : ItemFormatter
		{
			/// <summary>
			/// The prefix changes the combo's display text and, as the later asserts show, the text
			/// the filter compares against.
			/// </summary>
			public string Prefix = "";
			public override string Format(object item) => Prefix + ((Dish)item).Name;
		}

		static (ComboBoxEdit, Native.ComboBoxEdit) Combo(params string[] names)
		{
			var combo = new ComboBoxEdit { ItemsSource = names.Select(n => new Dish { Name = n }).ToList(), ItemFormatter = new NameFormatter() };
			return (combo, Show<Native.ComboBoxEdit>(combo));
		}

		/// <summary>
		/// This reads the CollectionView's ItemsSource, which holds the filtered list, rather than
		/// the combo's own ItemsSource.
		/// </summary>
		static string Shown(ComboBoxEdit combo) => string.Join(",", combo.CollectionView.ItemsSource.Cast<Dish>().Select(d => d.Name));

		[Fact]
		public void ChipGroupGetsThemeInPixelsAndOneViewPerChipAsChipsChange()
		{
			var items = new ObservableCollection<string> { "Beef", "Pork", "Chicken" };
			var group = new FilterChipGroup { ItemsSource = items, HorizontalSpacing = 10, Padding = new Thickness(4, 8), IsMultiline = false, IsScrollBarVisible = true, BackgroundColor = Color.Red };
			var native = Show<Native.ChipGroup>(group);

			// dp * 2.625, whole pixels; vertical spacing is the theme's 8.
			Assert.Equal((26, 21, 10, 21), (native.HorizontalItemSpacing, native.VerticalItemSpacing, native.PaddingLeft, native.PaddingTop));
			Assert.Equal((false, true), (native.Multiline, native.ScrollBarVisible));
			// Color.Red packs to ARGB 0xFFFF0000, and the unchecked cast gives the negative int
			// that Android colours use.
			Assert.Equal(unchecked((int)0xFFFF0000), (int)native.BackgroundColor);
			// 4 × 2.625 = 10.5, which gives 10 pixels.
			group.HorizontalSpacing = 4;
			Assert.Equal(10, native.HorizontalItemSpacing);

			// Each native child is a renderer whose Element is the chip at the same position, in
			// the same order as group.Chips.
			Assert.Equal<object>(group.Chips, Enumerable.Range(0, native.ChildCount).Select(i => ((IVisualElementRenderer)native.GetChildAt(i)).Element));
			var first = native.GetChildAt(0);
			items.Add("Lamb");
			Assert.Equal(4, native.ChildCount);
			items.RemoveAt(0);
			Assert.Equal(3, native.ChildCount);
			// Removing an item disposes that chip's native view, which clears its Handle.
			Assert.Equal(IntPtr.Zero, first.Handle);
			var pork = native.GetChildAt(0);
			// Replacing an item disposes the old view and puts a new one in its slot for the new
			// chip.
			items[0] = "Veal";
			Assert.Equal(IntPtr.Zero, pork.Handle);
			Assert.Equal("Veal", ((Chip)((IVisualElementRenderer)native.GetChildAt(0)).Element).Text);
			var veal = native.GetChildAt(0);
			items.Clear();
			Assert.Equal(0, native.ChildCount);
			Assert.Equal(IntPtr.Zero, veal.Handle);
		}

		[Fact]
		public void NativeGesturesReachTheChipButAConfirmedSingleTapIsNotHandled()
		{
			var group = new FilterChipGroup { ItemsSource = new[] { "Beef", "Pork" } };
			var native = Show<Native.ChipGroup>(group);
			var chip = group.Chips[1];
			var log = new List<string>();
			chip.Tap += (s, e) => log.Add("tap");
			chip.DoubleTap += (s, e) => log.Add("double");
			chip.LongPress += (s, e) => log.Add("long");
			chip.RemoveIconClicked += (s, e) => log.Add("remove");

			// Index 1 is Pork; tapping it selects the chip, and SelectedItems holds the source
			// item.
			native.SendTap(1);
			Assert.True(chip.IsSelected);
			Assert.Equal(new object[] { "Pork" }, group.SelectedItems);
			native.SendDoubleTap(1);
			native.SendLongPress(1);
			native.SendRemoveIconTap(1);
			Assert.Equal(new[] { "tap", "tap", "double", "long", "remove" }, log);
			// A confirmed single tap returns false and raises no chip event, so the log keeps its
			// 5 entries.
			Assert.False(((Native.IChipView)native.GetChildAt(1)).ChipAction.OnSingleTapConfirmed());
			Assert.Equal(5, log.Count);
		}

		[Fact]
		public void ComboBoxShowsTheSelectionThroughItemFormatterAndWritesANativeSelectionBack()
		{
			var (combo, native) = Combo("Souvlaki", "Gyros", "Salad");
			var items = (List<Dish>)combo.ItemsSource;
			combo.SelectedItem = items[1];
			// NameFormatter turns the selected Dish into its plain name, so the native text and
			// DisplayText agree on Gyros.
			Assert.Equal(("Gyros", "Gyros", 1), (native.Text, combo.DisplayText, combo.SelectedIndex));

			native.ShowDropDown();
			// A native pick writes the index and item back to the combo and closes the drop-down.
			native.SendSelection(2, new CSObjectWrapper(items[2]));
			Assert.Equal((2, "Salad", "Salad"), (combo.SelectedIndex, native.Text, combo.DisplayText));
			Assert.Same(items[2], combo.SelectedItem);
			Assert.False(combo.IsDropDownOpen);

			combo.ItemFormatter = new NameFormatter { Prefix = "1 x " };
			Assert.Equal(("1 x Salad", "1 x Salad"), (native.Text, combo.DisplayText));
			combo.SelectedItem = null;
			// With no selection the native text is empty rather than a formatted string.
			Assert.Equal("", native.Text);
			// The new formatter reaches the native editor and the filter too.
			Assert.Equal("1 x Gyros", native.Formatter.Format(new CSObjectWrapper(items[1])));
			combo.IsFilterEnabled = true;
			// The filter matches against formatted text such as "1 x Souvlaki", so typing "1 x S"
			// keeps Souvlaki and Salad and drops Gyros.
			native.SendText("1 x S");
			Assert.Equal("Souvlaki,Salad", Shown(combo));
		}

		[Fact]
		public void DropDownAndIsDropDownOpenFollowEachOtherAndClosingClearsTheFilter()
		{
			var (combo, native) = Combo("Souvlaki", "Gyros", "Salad");
			combo.IsDropDownOpen = true;
			Assert.True(native.IsDropDownOpened);
			// The drop-down view hosts a renderer for the combo's CollectionView, so the filtered
			// list is the one shown.
			Assert.Same(combo.CollectionView, ((PopupContentRendererContainer)native.DropDownView).Renderer.Element);

			combo.IsFilterEnabled = true;
			native.SendText("s");
			Assert.Equal("Souvlaki,Salad", Shown(combo));
			combo.IsDropDownOpen = false;
			Assert.False(native.IsDropDownOpened);
			// Closing the drop-down clears the search, which restores all three items.
			Assert.Equal("Souvlaki,Gyros,Salad", Shown(combo));

			native.ShowDropDown();
			Assert.True(combo.IsDropDownOpen);
			native.DismissDropDown();
			Assert.False(combo.IsDropDownOpen);
		}

		/// <summary>
		/// An ordinal "s" matches no capitalised name, and an ordinal "LA" matches nothing.
		/// Ignoring case, "la" is found in both Souvlaki and Salad. Only Gyros ends with "os".
		/// </summary>
		[Theory]
		[InlineData(FilterMode.StartsWith, StringComparison.CurrentCultureIgnoreCase, "s", "Souvlaki,Salad")]
		[InlineData(FilterMode.StartsWith, StringComparison.Ordinal, "s", "")]
		[InlineData(FilterMode.Contains, StringComparison.OrdinalIgnoreCase, "LA", "Souvlaki,Salad")]
		[InlineData(FilterMode.Contains, StringComparison.Ordinal, "LA", "")]
		[InlineData(FilterMode.EndsWith, StringComparison.Ordinal, "os", "Gyros")]
		public void TypedTextFiltersByModeAndComparisonAndTurningFilteringOffRestores(FilterMode mode, StringComparison comparison, string text, string expected)
		{
			var (combo, native) = Combo("Souvlaki", "Gyros", "Salad");
			combo.FilterMode = mode;
			combo.FilterComparisonType = comparison;
			combo.IsFilterEnabled = true;
			native.SendText(text);
			Assert.Equal((text, expected), (combo.SearchText, Shown(combo)));

			combo.IsFilterEnabled = false;
			// Turning filtering off sets SearchText to null, restores every item and switches the
			// native filter off.
			Assert.Equal(((string)null, "Souvlaki,Gyros,Salad", false), (combo.SearchText, Shown(combo), native.FilterEnabled));
		}

		[Fact]
		public void CustomFilterModeKeepsTheItemsTheFilterItemEventAccepts()
		{
			var (combo, native) = Combo("Souvlaki", "Gyros", "Salad");
			// e.Text is the typed text, so typing "5" keeps names of five letters: Gyros and Salad
			// stay, and Souvlaki (8) goes.
			combo.FilterItem += (s, e) => e.Accept = ((Dish)e.Item).Name.Length == int.Parse(e.Text);
			combo.FilterMode = FilterMode.Custom;
			combo.IsFilterEnabled = true;
			native.SendText("5");
			Assert.Equal("Gyros,Salad", Shown(combo));
		}

		[Fact]
		public void AnUnsupportedFilterModeThrows()
		{
			var (combo, native) = Combo("Gyros");
			// 7 is not a FilterMode member, so setting it throws when the property is set.
			Assert.Throws<InvalidEnumArgumentException>(() => combo.FilterMode = (FilterMode)7);
		}

		[Fact]
		public void AffixesTheirFontAndColoursAndTheDropDownIconsReachTheNativeEditor()
		{
			var (combo, native) = Combo("Gyros");
			var (defaultSize, defaultFace) = (native.AffixTextSize, native.AffixTypeface);
			combo.Prefix = "€";
			combo.Suffix = "pcs";
			combo.AffixColor = Color.Blue;
			combo.AffixIndent = 2;
			combo.AffixFontSize = 20;
			combo.AffixFontAttributes = FontAttributes.Bold;
			// Indent 2 gives 5.25 and font size 20 gives 52.5; both are scaled by 2.625 and kept
			// as floats.
			Assert.Equal(("€", "pcs", (int)Color.Blue.ToAndroid(), 5.25f), (native.Prefix, native.Suffix, native.AffixColor, native.AffixIndent));
			Assert.Equal((52.5f, global::Android.Graphics.TypefaceStyle.Bold), (native.AffixTextSize, native.AffixTypeface.Style));
			// Clearing both values puts back the native defaults read before any affix was set,
			// down to the same Typeface instance.
			combo.ClearValue(ComboBoxEdit.AffixFontAttributesProperty);
			combo.ClearValue(ComboBoxEdit.AffixFontSizeProperty);
			Assert.Equal(defaultSize, native.AffixTextSize);
			Assert.Same(defaultFace, native.AffixTypeface);

			combo.DropDownIconColor = Color.Green;
			Assert.Equal((int)Color.Green.ToAndroid(), native.DropDownIconColor);
			combo.DropDownIcon = "down.png";
			Assert.Equal("down.png", ((global::Android.Graphics.Drawables.BitmapDrawable)native.DropDownIcon).FilePath);
			combo.DropUpIcon = "up.png";
			((FileImageSource)combo.DropUpIcon).File = "up2.png";
			var states = (global::Android.Graphics.Drawables.StateListDrawable)native.DropDownIcon;
			// With a drop-up icon the native icon becomes a state list. The checked state shows
			// the up icon, and the second entry shows the down icon.
			Assert.Equal((Constants.CheckedState, "up2.png"), (states.GetStateSet(0), ((global::Android.Graphics.Drawables.BitmapDrawable)states.GetStateDrawable(0)).FilePath));
			Assert.Equal("down.png", ((global::Android.Graphics.Drawables.BitmapDrawable)states.GetStateDrawable(1)).FilePath);
		}

		[Fact]
		public void ValueConvertersMapCheckStatesPositionsAndGravityAndRefuseUnsupportedValues()
		{
			// Each of true, false and null survives the round trip to the native check value and
			// back.
			foreach (var value in new bool?[] { true, false, null })
				Assert.Equal(value, value.ToCheckEditValue().ToNullableBool());
			Assert.Equal(Native.CheckEditValue.CheckEditValueIndeterminate, ((bool?)null).ToCheckEditValue());
			Assert.Equal(Native.CheckBoxPosition.Bottom, CheckBoxPosition.Bottom.ToNative());
			Assert.Equal(Gravity.Top | Gravity.CenterHorizontal, ValueConverters.GetCheckboxGravity(CheckBoxPosition.Top, TextAlignment.Center));
			Assert.Equal(Gravity.Start | Gravity.Bottom, ValueConverters.GetCheckboxGravity(CheckBoxPosition.Right, TextAlignment.End));
			Assert.Equal(Gravity.CenterHorizontal | Gravity.Bottom, ValueConverters.GetGravity(TextAlignment.Center, TextAlignment.End));
			var (combo, native) = Combo("Gyros");
			combo.HorizontalTextAlignment = TextAlignment.End;
			// A combo with End alignment gets End horizontally and is centred vertically.
			Assert.Equal(Gravity.End | Gravity.CenterVertical, native.Gravity);

			// The converters fail in different ways: ToNative throws ArgumentOutOfRangeException,
			// and both gravity helpers throw InvalidEnumArgumentException.
			Assert.Throws<ArgumentOutOfRangeException>(() => ((CheckBoxPosition)9).ToNative());
			Assert.Throws<InvalidEnumArgumentException>(() => ValueConverters.GetCheckboxGravity(CheckBoxPosition.Left, (TextAlignment)9));
			Assert.Throws<InvalidEnumArgumentException>(() => ValueConverters.GetGravity((TextAlignment)9, TextAlignment.Start));
		}
	}
}
