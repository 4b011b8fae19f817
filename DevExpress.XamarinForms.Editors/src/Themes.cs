/*
 * Resolves the values a chip group is drawn with: each Actual* property returns the group's own
 * value when it was set on the group, else a fixed theme value. ChipGroupStyle covers the layout
 * shared by all groups. SelectableChipGroupStyle adds the selected and disabled chip colours, and
 * InputChipGroupStyle adds the values for an input group's text editor. Values are read from the
 * owner on every get, so nothing needs refreshing after the group changes.
 */
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors.Themes {
	/// <summary>
	/// The values a chip group shows: each Actual* value is the group's own value when it was set,
	/// else the theme's.
	/// </summary>
	public class ChipGroupStyle {
		/// <summary>
		/// Protected so subclasses read their own properties through Value against the same group.
		/// </summary>
		protected readonly ChipGroup Owner;
		public ChipGroupStyle(ChipGroup owner) {
			Owner = owner;
		}
		/// <summary>
		/// A set value wins even when it equals the theme value or the property's default; only an
		/// unset property falls back.
		/// </summary>
		protected T Value<T>(BindableProperty property, T themeValue) {
			return Owner.IsSet(property) ? (T)Owner.GetValue(property) : themeValue;
		}
		public Color ActualBackgroundColor => Value(VisualElement.BackgroundColorProperty, Color.Transparent);
		/// <summary>
		/// The fallback is 8 on the left and right and 4 on the top and bottom.
		/// </summary>
		public Thickness ActualPadding => Value(Layout.PaddingProperty, new Thickness(8, 4));
		public double ActualHorizontalSpacing => Value(ChipGroup.HorizontalSpacingProperty, 8.0);
		public double ActualVerticalSpacing => Value(ChipGroup.VerticalSpacingProperty, 8.0);
		/// <summary>
		/// Unset means chips wrap onto several lines.
		/// </summary>
		public bool ActualIsMultiline => Value(ChipGroup.IsMultilineProperty, true);
	}
	public class SelectableChipGroupStyle : ChipGroupStyle {
		/// <summary>
		/// accent colours the text, border, icon and remove icon of a selected chip; selected is
		/// its background.
		/// </summary>
		static readonly Color accent = Color.FromHex("#1B4DB1"), selected = Color.FromHex("#D6E4FF");
		/// <summary>
		/// disabled colours every part of a selected, disabled chip except the background, which
		/// uses disabledBackground.
		/// </summary>
		static readonly Color disabled = Color.FromHex("#9E9E9E"), disabledBackground = Color.FromHex("#EEEEEE");
		public SelectableChipGroupStyle(SelectableChipGroup owner) : base(owner) {
		}
		public Color ActualChipSelectedBackgroundColor => Value(SelectableChipGroup.ChipSelectedBackgroundColorProperty, selected);
		public Color ActualChipSelectedTextColor => Value(SelectableChipGroup.ChipSelectedTextColorProperty, accent);
		public Color ActualChipSelectedBorderColor => Value(SelectableChipGroup.ChipSelectedBorderColorProperty, accent);
		public Color ActualChipSelectedIconColor => Value(SelectableChipGroup.ChipSelectedIconColorProperty, accent);
		public Color ActualChipSelectedRemoveIconColor => Value(SelectableChipGroup.ChipSelectedRemoveIconColorProperty, accent);
		public Color ActualChipSelectedDisabledBackgroundColor => Value(SelectableChipGroup.ChipSelectedDisabledBackgroundColorProperty, disabledBackground);
		public Color ActualChipSelectedDisabledTextColor => Value(SelectableChipGroup.ChipSelectedDisabledTextColorProperty, disabled);
		public Color ActualChipSelectedDisabledBorderColor => Value(SelectableChipGroup.ChipSelectedDisabledBorderColorProperty, disabled);
		public Color ActualChipSelectedDisabledIconColor => Value(SelectableChipGroup.ChipSelectedDisabledIconColorProperty, disabled);
		public Color ActualChipSelectedDisabledRemoveIconColor => Value(SelectableChipGroup.ChipSelectedDisabledRemoveIconColorProperty, disabled);
	}
	/// <summary>
	/// Adds no values; it gives a choice group a style of its own type that carries the selectable
	/// colours.
	/// </summary>
	public class ChoiceChipGroupStyle : SelectableChipGroupStyle {
		public ChoiceChipGroupStyle(ChoiceChipGroup owner) : base(owner) {
		}
	}
	/// <summary>
	/// Derives from ChipGroupStyle, not SelectableChipGroupStyle, so it carries no selected-chip
	/// colours.
	/// </summary>
	public class InputChipGroupStyle : ChipGroupStyle {
		public InputChipGroupStyle(InputChipGroup owner) : base(owner) {
		}
		public FontAttributes ActualEditorFontAttributes => Value(InputChipGroup.EditorFontAttributesProperty, FontAttributes.None);
		public double ActualEditorFontSize => Value(InputChipGroup.EditorFontSizeProperty, 14.0);
		/// <summary>
		/// Unset gives a null family.
		/// </summary>
		public string ActualEditorFontFamily => Value(InputChipGroup.EditorFontFamilyProperty, (string)null);
		public Color ActualEditorTextColor => Value(InputChipGroup.EditorTextColorProperty, Color.FromHex("#212121"));
		public Color ActualEditorBorderColor => Value(InputChipGroup.EditorBorderColorProperty, Color.FromHex("#9E9E9E"));
		public Color ActualEditorFocusedBorderColor => Value(InputChipGroup.EditorFocusedBorderColorProperty, Color.FromHex("#1B4DB1"));
		/// <summary>
		/// Unset gives a border thickness of 1.0.
		/// </summary>
		public double ActualEditorBorderThickness => Value(InputChipGroup.EditorBorderThicknessProperty, 1.0);
	}
}
