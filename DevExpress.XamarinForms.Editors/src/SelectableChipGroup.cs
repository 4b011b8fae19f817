/*
 * Forms the abstract base for chip groups whose chips can be selected. Ten selected and
 * selected-disabled color properties reach the chips through the theme style's Actual* values,
 * both when a chip is first styled and whenever one of those properties changes. A tap toggles a
 * chip's IsSelected, and the chip's SelectionChanged event writes the new state into its bound
 * data item through the member named by IsSelectedMember. The initial state is read from that same
 * member when chip data is updated. A chip that comes out of generation already selected is passed
 * to InsertNewSelectedChip, the hook that subclasses implement. RaiseSelectionChanged raises
 * SelectionChanged and then runs SelectionChangedCommand.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.Core.Utils.Internal;
using DevExpress.XamarinForms.Editors.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
    public abstract class SelectableChipGroup : ChipGroup {
        #region inner
        static readonly BindableRegistrar<SelectableChipGroup> builder =
            BindableRegistrar.New<SelectableChipGroup>();
        #endregion

        #region static properties
        /// <summary>
        /// Each Chip*Color property defaults to DXColor.Default. Chips receive the theme style's
        /// matching Actual* value, never the raw property, both in ApplyChipProperties and in the
        /// Update* helpers.
        /// </summary>
        public static readonly BindableProperty ChipSelectedBackgroundColorProperty =
            builder.Create(it => it.ChipSelectedBackgroundColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedTextColorProperty =
            builder.Create(it => it.ChipSelectedTextColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedBorderColorProperty =
            builder.Create(it => it.ChipSelectedBorderColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedIconColorProperty =
            builder.Create(it => it.ChipSelectedIconColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedRemoveIconColorProperty =
            builder.Create(it => it.ChipSelectedRemoveIconColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedDisabledBackgroundColorProperty =
            builder.Create(it => it.ChipSelectedDisabledBackgroundColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedDisabledTextColorProperty =
            builder.Create(it => it.ChipSelectedDisabledTextColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedDisabledBorderColorProperty =
            builder.Create(it => it.ChipSelectedDisabledBorderColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedDisabledIconColorProperty =
            builder.Create(it => it.ChipSelectedDisabledIconColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty ChipSelectedDisabledRemoveIconColorProperty =
            builder.Create(it => it.ChipSelectedDisabledRemoveIconColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        /// <summary>
        /// Executed by RaiseSelectionChanged right after the SelectionChanged event.
        /// </summary>
        public static readonly BindableProperty SelectionChangedCommandProperty =
            builder.Create(it => it.SelectionChangedCommand)
            .WithDefaultValue(null)
            .AsProperty();

        /// <summary>
        /// Reaches the command only when set on this group; see
        /// GetActualChipSelectionChangedCommandParameter.
        /// </summary>
        public static readonly BindableProperty SelectionChangedCommandParameterProperty =
            builder.Create(it => it.SelectionChangedCommandParameter)
            .WithDefaultValue(null)
            .AsProperty();

        /// <summary>
        /// Names a property on each data item. UpdateChipDataProperties reads it to set a chip's
        /// IsSelected, and ChipSelectionChangedHandler writes the chip's state back to it. When the
        /// name is null or empty, chips start unselected and nothing is written back.
        /// </summary>
        public static readonly BindableProperty IsSelectedMemberProperty =
            builder.Create(it => it.IsSelectedMember)
            .WithDefaultValue(null)
            .AsProperty();
        #endregion static properties

        #region public properties
        /// <summary>
        /// RaiseSelectionChanged is the only raiser of this event here, and this class never calls
        /// that method itself.
        /// </summary>
        public event EventHandler SelectionChanged;
        public Color ChipSelectedBackgroundColor {
            get { return (Color)GetValue(ChipSelectedBackgroundColorProperty); }
            set { SetValue(ChipSelectedBackgroundColorProperty, value); }
        }
        public Color ChipSelectedTextColor {
            get { return (Color)GetValue(ChipSelectedTextColorProperty); }
            set { SetValue(ChipSelectedTextColorProperty, value); }
        }
        public Color ChipSelectedBorderColor {
            get { return (Color)GetValue(ChipSelectedBorderColorProperty); }
            set { SetValue(ChipSelectedBorderColorProperty, value); }
        }
        public Color ChipSelectedIconColor {
            get { return (Color)GetValue(ChipSelectedIconColorProperty); }
            set { SetValue(ChipSelectedIconColorProperty, value); }
        }
        public Color ChipSelectedRemoveIconColor {
            get { return (Color)GetValue(ChipSelectedRemoveIconColorProperty); }
            set { SetValue(ChipSelectedRemoveIconColorProperty, value); }
        }
        public Color ChipSelectedDisabledBackgroundColor {
            get { return (Color)GetValue(ChipSelectedDisabledBackgroundColorProperty); }
            set { SetValue(ChipSelectedDisabledBackgroundColorProperty, value); }
        }
        public Color ChipSelectedDisabledTextColor {
            get { return (Color)GetValue(ChipSelectedDisabledTextColorProperty); }
            set { SetValue(ChipSelectedDisabledTextColorProperty, value); }
        }
        public Color ChipSelectedDisabledBorderColor {
            get { return (Color)GetValue(ChipSelectedDisabledBorderColorProperty); }
            set { SetValue(ChipSelectedDisabledBorderColorProperty, value); }
        }
        public Color ChipSelectedDisabledIconColor {
            get { return (Color)GetValue(ChipSelectedDisabledIconColorProperty); }
            set { SetValue(ChipSelectedDisabledIconColorProperty, value); }
        }
        public Color ChipSelectedDisabledRemoveIconColor {
            get { return (Color)GetValue(ChipSelectedDisabledRemoveIconColorProperty); }
            set { SetValue(ChipSelectedDisabledRemoveIconColorProperty, value); }
        }
        public ICommand SelectionChangedCommand {
            get { return (ICommand)GetValue(SelectionChangedCommandProperty); }
            set { SetValue(SelectionChangedCommandProperty, value); }
        }
        public object SelectionChangedCommandParameter {
            get { return GetValue(SelectionChangedCommandParameterProperty); }
            set { SetValue(SelectionChangedCommandParameterProperty, value); }
        }
        public string IsSelectedMember {
            get { return (string)GetValue(IsSelectedMemberProperty); }
            set { SetValue(IsSelectedMemberProperty, value); }
        }
        /// <summary>
        /// Never assigned in this class; DefaultThemeStyle fills it on first access. The Update*
        /// helpers read this field directly, so they rely on it having been filled, through
        /// DefaultThemeStyle or by a subclass, before they run.
        /// </summary>
        protected SelectableChipGroupStyle defaultThemeStyle;

        /// <summary>
        /// The cast needs base.DefaultThemeStyle to be a SelectableChipGroupStyle, which is the
        /// type CreateDefaultThemeStyle returns.
        /// </summary>
        internal SelectableChipGroupStyle DefaultThemeStyle {
            get { return defaultThemeStyle ?? (defaultThemeStyle = (SelectableChipGroupStyle)base.DefaultThemeStyle); }
        }

        #endregion public properties

        #region public protected methods
        /// <summary>
        /// Base styling is applied first, then all ten selected colors from the theme style. The
        /// last step turns the remove icon off for every chip in a selectable group.
        /// </summary>
        protected override void ApplyChipProperties(Chip chip) {
            base.ApplyChipProperties(chip);
            ApplyActualPropertyValue(chip, Chip.SelectedBackgroundColorProperty, DefaultThemeStyle.ActualChipSelectedBackgroundColor);
            ApplyActualPropertyValue(chip, Chip.SelectedTextColorProperty, DefaultThemeStyle.ActualChipSelectedTextColor);
            ApplyActualPropertyValue(chip, Chip.SelectedBorderColorProperty, DefaultThemeStyle.ActualChipSelectedBorderColor);
            ApplyActualPropertyValue(chip, Chip.SelectedIconColorProperty, DefaultThemeStyle.ActualChipSelectedIconColor);
            ApplyActualPropertyValue(chip, Chip.SelectedRemoveIconColorProperty, DefaultThemeStyle.ActualChipSelectedRemoveIconColor);
            ApplyActualPropertyValue(chip, Chip.SelectedDisabledBackgroundColorProperty, DefaultThemeStyle.ActualChipSelectedDisabledBackgroundColor);
            ApplyActualPropertyValue(chip, Chip.SelectedDisabledTextColorProperty, DefaultThemeStyle.ActualChipSelectedDisabledTextColor);
            ApplyActualPropertyValue(chip, Chip.SelectedDisabledBorderColorProperty, DefaultThemeStyle.ActualChipSelectedDisabledBorderColor);
            ApplyActualPropertyValue(chip, Chip.SelectedDisabledIconColorProperty, DefaultThemeStyle.ActualChipSelectedDisabledIconColor);
            ApplyActualPropertyValue(chip, Chip.SelectedDisabledRemoveIconColorProperty, DefaultThemeStyle.ActualChipSelectedDisabledRemoveIconColor);
            ApplyActualPropertyValue(chip, Chip.IsRemoveIconVisibleProperty, false);
        }
        /// <summary>
        /// Assumes the sender is a Chip. The chip's BindingContext is taken as its data item.
        /// </summary>
        protected virtual void ChipSelectionChangedHandler(object sender, EventArgs e) {
            var chip = sender as Chip;
            var sourceData = chip.BindingContext;
            // Writes back only when all three hold: the chip has a data context, a member name is
            // given, and the group is bound to ItemsSource. The result of TrySetPropertyValue is
            // ignored, so a failed write is not reported.
            if(sourceData != null && !string.IsNullOrEmpty(IsSelectedMember) && ItemsSource != null) {
                ReflectionUtils.TrySetPropertyValue(sourceData, IsSelectedMember, chip.IsSelected);
            }
        }
        /// <summary>
        /// The chip is flipped before base tap handling runs, so base sees the new selection state.
        /// For example, a selected chip becomes unselected, and its SelectionChanged event then
        /// drives ChipSelectionChangedHandler.
        /// </summary>
        protected override void ChipTapHandler(object sender, EventArgs e) {
            (sender as Chip).IsSelected = !(sender as Chip).IsSelected;
            base.ChipTapHandler(sender, e);
        }
        /// <summary>
        /// A chip is selected only when the named member exists and holds a bool true. An empty
        /// member name, a failed lookup or a null value gives false. A value of another type also
        /// gives false: an int 1 or the string "true" fails the bool unboxing and is caught.
        /// </summary>
        protected override void UpdateChipDataProperties(object item, Chip chip) {
            base.UpdateChipDataProperties(item, chip);
            object value;
            if(string.IsNullOrEmpty(IsSelectedMember) ||
               !ReflectionUtils.TryGetPropertyValue(item, IsSelectedMember, out value)) {
                value = false;
            }
            try {
                chip.IsSelected = (bool)(value ?? false);
            } catch(InvalidCastException) {
                chip.IsSelected = false;
            }
        }
        /// <summary>
        /// Base generation runs first, which fixes the chip's IsSelected. Only chips that are
        /// selected at that point are handed to InsertNewSelectedChip.
        /// </summary>
        protected override Chip GenerateChipFromData(object item) {

            Chip newChip = base.GenerateChipFromData(item);
            if(newChip.IsSelected) {
                InsertNewSelectedChip(newChip);
            }
            return newChip;
        }
        /// <summary>
        /// Produces the style type that the cast in DefaultThemeStyle relies on.
        /// </summary>
        protected override ChipGroupStyle CreateDefaultThemeStyle() {
            return new SelectableChipGroupStyle(this);
        }

        /// <summary>
        /// Every name is passed to base first; each selected-color property then restyles all
        /// existing chips.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null) {
            base.OnPropertyChanged(propertyName);
            // Each selected color maps to one helper that restyles all existing chips. Other
            // property names have already been handled by base.
            switch(propertyName) {
                case nameof(ChipSelectedBackgroundColor):
                    UpdateItemsSelectedBackgroundColor();
                    break;
                case nameof(ChipSelectedTextColor):
                    UpdateItemsSelectedTextColor();
                    break;
                case nameof(ChipSelectedBorderColor):
                    UpdateItemsSelectedBorderColor();
                    break;
                case nameof(ChipSelectedIconColor):
                    UpdateItemsSelectedIconColor();
                    break;
                case nameof(ChipSelectedRemoveIconColor):
                    UpdateItemsSelectedRemoveIconColor();
                    break;
                case nameof(ChipSelectedDisabledBackgroundColor):
                    UpdateItemsSelectedDisabledBackgroundColor();
                    break;
                case nameof(ChipSelectedDisabledTextColor):
                    UpdateItemsSelectedDisabledTextColor();
                    break;
                case nameof(ChipSelectedDisabledBorderColor):
                    UpdateChipSelectedDisabledBorderColor();
                    break;
                case nameof(ChipSelectedDisabledIconColor):
                    UpdateChipSelectedDisabledIconColor();
                    break;
                case nameof(ChipSelectedDisabledRemoveIconColor):
                    UpdateChipSelectedDisabledRemoveIconColor();
                    break;
            }
        }

        /// <summary>
        /// The event fires before the command runs. The command receives null as its parameter
        /// unless a parameter was set on this group.
        /// </summary>
        protected void RaiseSelectionChanged() {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            ExecuteCommand(SelectionChangedCommand, GetActualChipSelectionChangedCommandParameter());
        }

        /// <summary>
        /// After base recolors, all ten selected colors are reapplied to every chip. This is the
        /// same set that OnPropertyChanged handles one at a time.
        /// </summary>
        protected override void UpdateAllColors() {
            base.UpdateAllColors();
            UpdateItemsSelectedBackgroundColor();
            UpdateItemsSelectedTextColor();
            UpdateItemsSelectedBorderColor();
            UpdateItemsSelectedIconColor();
            UpdateItemsSelectedRemoveIconColor();
            UpdateItemsSelectedDisabledBackgroundColor();
            UpdateItemsSelectedDisabledTextColor();
            UpdateChipSelectedDisabledBorderColor();
            UpdateChipSelectedDisabledIconColor();
            UpdateChipSelectedDisabledRemoveIconColor();
        }
        #endregion public protected methods

        #region inner methods
        /// <summary>
        /// The selection handler is added after base subscriptions and removed in
        /// UnsubscribeFromChipEvents. Keeping the two in step means a chip that has been
        /// unsubscribed no longer writes its selection into data.
        /// </summary>
        protected override void SubscribeOnChipEvents(Chip chip) {
            base.SubscribeOnChipEvents(chip);
            chip.SelectionChanged += ChipSelectionChangedHandler;
        }
        protected override void UnsubscribeFromChipEvents(Chip chip) {
            base.UnsubscribeFromChipEvents(chip);
            chip.SelectionChanged -= ChipSelectionChangedHandler;
        }
        /// <summary>
        /// Receives each chip that is already selected when it is generated from data.
        /// </summary>
        protected abstract void InsertNewSelectedChip(Chip chip);
        /// <summary>
        /// Each Update* helper below sets one selected-state property on every chip from the
        /// matching Actual* value of the theme style field.
        /// </summary>
        void UpdateItemsSelectedRemoveIconColor() {
            ApplyToChips((chip) => {
                chip.SelectedRemoveIconColor = defaultThemeStyle.ActualChipSelectedRemoveIconColor;
            });
        }
        void UpdateChipSelectedDisabledRemoveIconColor() {
            ApplyToChips((chip) => {
                chip.SelectedDisabledRemoveIconColor = defaultThemeStyle.ActualChipSelectedDisabledRemoveIconColor;
            });
        }
        void UpdateItemsSelectedBackgroundColor() {
            ApplyToChips((chip) => {
                chip.SelectedBackgroundColor = defaultThemeStyle.ActualChipSelectedBackgroundColor;
            });
        }
        void UpdateItemsSelectedTextColor() {
            ApplyToChips((chip) => {
                chip.SelectedTextColor = defaultThemeStyle.ActualChipSelectedTextColor;
            });
        }
        void UpdateItemsSelectedBorderColor() {
            ApplyToChips((chip) => {
                chip.SelectedBorderColor = defaultThemeStyle.ActualChipSelectedBorderColor;
            });
        }
        void UpdateItemsSelectedIconColor() {
            ApplyToChips((chip) => {
                chip.SelectedIconColor = defaultThemeStyle.ActualChipSelectedIconColor;
            });
        }
        void UpdateItemsSelectedDisabledBackgroundColor() {
            ApplyToChips((chip) => {
                chip.SelectedDisabledBackgroundColor = defaultThemeStyle.ActualChipSelectedDisabledBackgroundColor;
            });
        }
        void UpdateItemsSelectedDisabledTextColor() {
            ApplyToChips((chip) => {
                chip.SelectedDisabledTextColor = defaultThemeStyle.ActualChipSelectedDisabledTextColor;
            });
        }
        void UpdateChipSelectedDisabledBorderColor() {
            ApplyToChips((chip) => {
                chip.SelectedDisabledBorderColor = defaultThemeStyle.ActualChipSelectedDisabledBorderColor;
            });
        }
        void UpdateChipSelectedDisabledIconColor() {
            ApplyToChips((chip) => {
                chip.SelectedDisabledIconColor = defaultThemeStyle.ActualChipSelectedDisabledIconColor;
            });
        }
        /// <summary>
        /// IsSet tells an explicitly given value apart from the default. For example, never set
        /// returns null, set to "x" returns "x", and explicitly set to null also returns null.
        /// </summary>
        object GetActualChipSelectionChangedCommandParameter() {
            if(!IsSet(SelectionChangedCommandParameterProperty)) {
                return null;
            }
            return SelectionChangedCommandParameter;
        }
        #endregion
    }
}
