/*
 * Keeps a combo box's chosen item and its position in the items in step, and holds the values the
 * native editor reads. Setting SelectedItem writes the item's index in CollectionWrapper to
 * SelectedIndex. Setting SelectedIndex writes the item at that index back to SelectedItem, so the
 * two stay consistent whichever one a binding changes. Icon sources are watched for inner changes,
 * which are passed on as IconPropertyChanged. During filtering the Android wrapper asks about each
 * item through IComboBoxEditController, which raises FilterItem. ComboBoxEditStyle gives the value
 * to show for several properties: the editor's own when set, otherwise a theme value.
 */
using System;
using System.ComponentModel;
using DevExpress.XamarinForms.Editors.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
	/// <summary>What the Android wrapper asks of a combo box besides setting its values.</summary>
	public interface IComboBoxEditController : IElementController {
		/// <summary>
		/// Returns whether the item stays in the filtered list for the typed text; ComboBoxEdit
		/// answers true when no FilterItem handler is attached.
		/// </summary>
		bool SendFilterItemEvent(object item, string text);
	}
	/// <summary>
	/// A new instance is made for each item checked, so a handler's Accept choice never carries
	/// over to the next item.
	/// </summary>
	public class FilterItemEventArgs : EventArgs {
		public FilterItemEventArgs(object item, string text) {
			Item = item;
			Text = text;
		}
		public object Item { get; }
		public string Text { get; }
		/// <summary>
		/// Starts true, so an item is kept unless some handler sets false; with several handlers,
		/// the last one to write decides.
		/// </summary>
		public bool Accept { get; set; } = true;
	}
	/// <summary>
	/// Picks one item from a drop-down list; with IsFilterEnabled, typed text filters the list
	/// (FilterMode, FilterComparisonType) and shows in SearchText.
	/// </summary>
	public class ComboBoxEdit : ItemsEditBase, IComboBoxEditController {
		/// <summary>
		/// Registers a property owned by ComboBoxEdit through the base helper. defaultValue falls
		/// back to default(T), and a changed callback gets the editor typed as ItemsEditBase.
		/// </summary>
		static BindableProperty Create<T>(string name, T defaultValue = default, Action<ItemsEditBase, object, object> changed = null) {
			return Create(name, defaultValue, changed, typeof(ComboBoxEdit));
		}
		/// <summary>
		/// Trace with items [A, B, C]: setting B makes SelectedIndex 1, whose callback sets
		/// SelectedItem to B again; that is no change, which ends the loop. An item not in the list
		/// gives index -1, and OnSelectedIndexChanged then leaves that item selected because it is
		/// not one of the items.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ComboBoxEdit), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((ComboBoxEdit)b).SelectedIndex = ((ComboBoxEdit)b).CollectionWrapper.IndexOf(n));
		/// <summary>
		/// Defaults to -1, meaning no position; it is two-way so a binding sees the index that
		/// follows a SelectedItem change.
		/// </summary>
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ComboBoxEdit), -1, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((ComboBoxEdit)b).OnSelectedIndexChanged((int)n));
		/// <summary>
		/// The key stays internal so only this assembly and its friend assemblies can write
		/// SearchText; other code can only read it.
		/// </summary>
		internal static readonly BindablePropertyKey SearchTextPropertyKey = BindableProperty.CreateReadOnly(nameof(SearchText), typeof(string), typeof(ComboBoxEdit), null);
		public static readonly BindableProperty SearchTextProperty = SearchTextPropertyKey.BindableProperty;
		public static readonly BindableProperty IsFilterEnabledProperty = Create(nameof(IsFilterEnabled), false);
		public static readonly BindableProperty KeepFocusOnItemSelectionProperty = Create(nameof(KeepFocusOnItemSelection), false);
		public static readonly BindableProperty FilterModeProperty = Create(nameof(FilterMode), FilterMode.StartsWith);
		/// <summary>
		/// Unless this is set, filtering compares text ignoring case under the current culture.
		/// </summary>
		public static readonly BindableProperty FilterComparisonTypeProperty = Create(nameof(FilterComparisonType), StringComparison.CurrentCultureIgnoreCase);
		public static readonly BindableProperty IsDropDownIconVisibleProperty = Create(nameof(IsDropDownIconVisible), true);
		/// <summary>
		/// Both icon properties share OnIconChanged, which moves the PropertyChanged subscription
		/// from the old source to the new one.
		/// </summary>
		public static readonly BindableProperty DropDownIconProperty = Create(nameof(DropDownIcon), (ImageSource)null, OnIconChanged);
		public static readonly BindableProperty DropUpIconProperty = Create(nameof(DropUpIcon), (ImageSource)null, OnIconChanged);
		public static readonly BindableProperty DropDownIconColorProperty = Create(nameof(DropDownIconColor), Color.Default);
		public static readonly BindableProperty DropDownBackgroundColorProperty = Create(nameof(DropDownBackgroundColor), Color.Default);
		public static readonly BindableProperty DropDownSelectedItemBackgroundColorProperty = Create(nameof(DropDownSelectedItemBackgroundColor), Color.Default);
		public static readonly BindableProperty DropDownItemTextColorProperty = Create(nameof(DropDownItemTextColor), Color.Default);
		public static readonly BindableProperty DropDownSelectedItemTextColorProperty = Create(nameof(DropDownSelectedItemTextColor), Color.Default);
		public static readonly BindableProperty DropDownItemFontSizeProperty = Create(nameof(DropDownItemFontSize), 0.0);
		public static readonly BindableProperty DropDownItemFontAttributesProperty = Create(nameof(DropDownItemFontAttributes), FontAttributes.None);
		public static readonly BindableProperty DropDownItemFontFamilyProperty = Create(nameof(DropDownItemFontFamily), (string)null);
		public static readonly BindableProperty DropDownItemPaddingProperty = Create(nameof(DropDownItemPadding), default(Thickness));
		public static readonly BindableProperty PrefixProperty = Create(nameof(Prefix), (string)null);
		public static readonly BindableProperty SuffixProperty = Create(nameof(Suffix), (string)null);
		/// <summary>
		/// DefaultThemeStyle never reports this 0.0 default while the property is unset; it reports
		/// 4.0 then, and 0 only once 0 is set explicitly.
		/// </summary>
		public static readonly BindableProperty AffixIndentProperty = Create(nameof(AffixIndent), 0.0);
		public static readonly BindableProperty AffixFontAttributesProperty = Create(nameof(AffixFontAttributes), FontAttributes.None);
		public static readonly BindableProperty AffixFontSizeProperty = Create(nameof(AffixFontSize), 0.0);
		public static readonly BindableProperty AffixFontFamilyProperty = Create(nameof(AffixFontFamily), (string)null);
		public static readonly BindableProperty AffixColorProperty = Create(nameof(AffixColor), Color.Default);
		public static readonly BindableProperty DisabledAffixColorProperty = Create(nameof(DisabledAffixColor), Color.Default);

		/// <summary>
		/// The style keeps a reference to this editor and reads its values on every get, so it
		/// needs no refresh when properties change.
		/// </summary>
		public ComboBoxEdit() {
			DefaultThemeStyle = new ComboBoxEditStyle(this);
		}
		/// <summary>Asked for each item while the list is filtered; setting Accept to false leaves the item out.</summary>
		public event EventHandler<FilterItemEventArgs> FilterItem;

		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
		public string SearchText => (string)GetValue(SearchTextProperty);
		public bool IsFilterEnabled { get => (bool)GetValue(IsFilterEnabledProperty); set => SetValue(IsFilterEnabledProperty, value); }
		public bool KeepFocusOnItemSelection { get => (bool)GetValue(KeepFocusOnItemSelectionProperty); set => SetValue(KeepFocusOnItemSelectionProperty, value); }
		public FilterMode FilterMode { get => (FilterMode)GetValue(FilterModeProperty); set => SetValue(FilterModeProperty, value); }
		public StringComparison FilterComparisonType { get => (StringComparison)GetValue(FilterComparisonTypeProperty); set => SetValue(FilterComparisonTypeProperty, value); }
		public bool IsDropDownIconVisible { get => (bool)GetValue(IsDropDownIconVisibleProperty); set => SetValue(IsDropDownIconVisibleProperty, value); }
		public ImageSource DropDownIcon { get => (ImageSource)GetValue(DropDownIconProperty); set => SetValue(DropDownIconProperty, value); }
		public ImageSource DropUpIcon { get => (ImageSource)GetValue(DropUpIconProperty); set => SetValue(DropUpIconProperty, value); }
		public Color DropDownIconColor { get => (Color)GetValue(DropDownIconColorProperty); set => SetValue(DropDownIconColorProperty, value); }
		public Color DropDownBackgroundColor { get => (Color)GetValue(DropDownBackgroundColorProperty); set => SetValue(DropDownBackgroundColorProperty, value); }
		public Color DropDownSelectedItemBackgroundColor { get => (Color)GetValue(DropDownSelectedItemBackgroundColorProperty); set => SetValue(DropDownSelectedItemBackgroundColorProperty, value); }
		public Color DropDownItemTextColor { get => (Color)GetValue(DropDownItemTextColorProperty); set => SetValue(DropDownItemTextColorProperty, value); }
		public Color DropDownSelectedItemTextColor { get => (Color)GetValue(DropDownSelectedItemTextColorProperty); set => SetValue(DropDownSelectedItemTextColorProperty, value); }
		public double DropDownItemFontSize { get => (double)GetValue(DropDownItemFontSizeProperty); set => SetValue(DropDownItemFontSizeProperty, value); }
		public FontAttributes DropDownItemFontAttributes { get => (FontAttributes)GetValue(DropDownItemFontAttributesProperty); set => SetValue(DropDownItemFontAttributesProperty, value); }
		public string DropDownItemFontFamily { get => (string)GetValue(DropDownItemFontFamilyProperty); set => SetValue(DropDownItemFontFamilyProperty, value); }
		public Thickness DropDownItemPadding { get => (Thickness)GetValue(DropDownItemPaddingProperty); set => SetValue(DropDownItemPaddingProperty, value); }
		public string Prefix { get => (string)GetValue(PrefixProperty); set => SetValue(PrefixProperty, value); }
		public string Suffix { get => (string)GetValue(SuffixProperty); set => SetValue(SuffixProperty, value); }
		public double AffixIndent { get => (double)GetValue(AffixIndentProperty); set => SetValue(AffixIndentProperty, value); }
		public FontAttributes AffixFontAttributes { get => (FontAttributes)GetValue(AffixFontAttributesProperty); set => SetValue(AffixFontAttributesProperty, value); }
		public double AffixFontSize { get => (double)GetValue(AffixFontSizeProperty); set => SetValue(AffixFontSizeProperty, value); }
		public string AffixFontFamily { get => (string)GetValue(AffixFontFamilyProperty); set => SetValue(AffixFontFamilyProperty, value); }
		public Color AffixColor { get => (Color)GetValue(AffixColorProperty); set => SetValue(AffixColorProperty, value); }
		public Color DisabledAffixColor { get => (Color)GetValue(DisabledAffixColorProperty); set => SetValue(DisabledAffixColorProperty, value); }

		/// <summary>
		/// Made once in the constructor and read through its Actual* values.
		/// </summary>
		internal ComboBoxEditStyle DefaultThemeStyle { get; }
		/// <summary>
		/// The base class marks this item in the drop-down list when the selection is to be shown.
		/// </summary>
		protected override object ListSelection => SelectedItem;

		/// <summary>
		/// Trace with items [A, B] and A selected: SelectedIndex 5 sets SelectedItem to null. That
		/// callback sets SelectedIndex to the index of null, which is -1 when the list holds no
		/// null, so the index does not stay at 5. With a selected item outside the list, 5 stays.
		/// </summary>
		void OnSelectedIndexChanged(int index) {
			// An index outside the items clears only a selection that is one of them.
			if(index >= 0 && index < CollectionWrapper.Count)
				SelectedItem = CollectionWrapper.Collection[index];
			else if(CollectionWrapper.IndexOf(SelectedItem) >= 0)
				SelectedItem = null;
		}
		/// <summary>A change inside an icon's image source (a new file, a font glyph's colour) refreshes that icon.</summary>
		static void OnIconChanged(ItemsEditBase element, object oldValue, object newValue) {
			// The cast holds because this callback is registered only on ComboBoxEdit's own icon
			// properties.
			var edit = (ComboBoxEdit)element;
			// Detaching first stops a replaced source from refreshing an icon it no longer fills;
			// a null on either side is skipped.
			if(oldValue is ImageSource oldSource) oldSource.PropertyChanged -= edit.OnIconSourcePropertyChanged;
			if(newValue is ImageSource newSource) newSource.PropertyChanged += edit.OnIconSourcePropertyChanged;
		}
		void OnIconSourcePropertyChanged(object sender, PropertyChangedEventArgs e) {
			// The sender is compared by reference with the current DropUpIcon; any other source is
			// reported as the drop-down icon.
			RaiseIconPropertyChanged(sender == DropUpIcon ? IconType.DropUpIcon : IconType.DropDownIcon);
		}
		/// <summary>
		/// Implemented explicitly, so it is reached only through the interface. A fresh args object
		/// for each call lets handlers vote on this item alone.
		/// </summary>
		bool IComboBoxEditController.SendFilterItemEvent(object item, string text) {
			var args = new FilterItemEventArgs(item, text);
			FilterItem?.Invoke(this, args);
			return args.Accept;
		}
	}
	/// <summary>An editor that suggests items as the user types; SuggestedItem is the item taken from the list.</summary>
	public class AutoCompleteEdit : ItemsEditBase {
		/// <summary>
		/// Registered with AutoCompleteEdit as owner, a null default and no change callback, so a
		/// new value only changes what ListSelection reports.
		/// </summary>
		public static readonly BindableProperty SuggestedItemProperty = Create(nameof(SuggestedItem), (object)null, owner: typeof(AutoCompleteEdit));
		public object SuggestedItem { get => GetValue(SuggestedItemProperty); set => SetValue(SuggestedItemProperty, value); }
		protected override object ListSelection => SuggestedItem;
	}
}

namespace DevExpress.XamarinForms.Editors.Themes {
	/// <summary>The values a combo box shows: the editor's own value when set, else the theme's.</summary>
	public class ComboBoxEditStyle {
		/// <summary>
		/// Fallback colours: icon is used when IconColor is unset, and disabled for disabled icons
		/// and disabled affix text. Both are black with partial alpha.
		/// </summary>
		static readonly Color icon = Color.FromRgba(0, 0, 0, 0.54), disabled = Color.FromRgba(0, 0, 0, 0.38);
		readonly ComboBoxEdit owner;
		public ComboBoxEditStyle(ComboBoxEdit owner) {
			this.owner = owner;
		}
		/// <summary>
		/// IsSet tells an explicitly set value, even one equal to the property's default, from an
		/// unset one; the cast assumes T matches the property's type.
		/// </summary>
		T Value<T>(BindableProperty property, T themeValue) {
			return owner.IsSet(property) ? (T)owner.GetValue(property) : themeValue;
		}
		public Color ActualIconColor => Value(ItemsEditBase.IconColorProperty, icon);
		/// <summary>
		/// Always the theme colour; no editor property overrides it.
		/// </summary>
		public Color ActualDisabledIconColor => disabled;
		/// <summary>
		/// An unset DropDownBackgroundColor shows white, not Color.Default.
		/// </summary>
		public Color ActualDropDownBackgroundColor => Value(ComboBoxEdit.DropDownBackgroundColorProperty, Color.White);
		/// <summary>0 keeps the native editor's own affix size.</summary>
		public double ActualAffixFontSize => Value(ComboBoxEdit.AffixFontSizeProperty, 0.0);
		/// <summary>
		/// Unset gives 4.0, even though the property's own default is 0.0.
		/// </summary>
		public double ActualAffixIndent => Value(ComboBoxEdit.AffixIndentProperty, 4.0);
		/// <summary>
		/// Unset affix text is black at 0.6 alpha.
		/// </summary>
		public Color ActualAffixColor => Value(ComboBoxEdit.AffixColorProperty, Color.FromRgba(0, 0, 0, 0.6));
		/// <summary>
		/// Unset falls back to the same colour as disabled icons.
		/// </summary>
		public Color ActualDisabledAffixColor => Value(ComboBoxEdit.DisabledAffixColorProperty, disabled);
	}
}
