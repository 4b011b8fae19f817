/*
 * Connects a Xamarin.Forms ComboBoxEdit element to the native Android ComboBoxEdit view. Setup and
 * Connect attach formatter and event handlers, and Disconnect removes them. UpdateValue and
 * UpdateAll push element properties onto the native view. Native selection, drop-down and
 * filter-text events flow back through Controller.SetValueFromRenderer. Filtering uses a predicate
 * built by FilterExpressionFactory from the element's filter settings, and
 * CollectionViewOwnerWrapper lazily renders the element's CollectionView as the drop-down content,
 * while ItemFormatterWrapper lets the native view format wrapped items.
 */
using System;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using Xamarin.Forms;
using Android.Graphics.Drawables;
using Android.Runtime;
using Java.Lang;
using DevExpress.Xamarin.Android.Editors;
using PopupManagers = DevExpress.Xamarin.Android.Utils.PopupManagers;
using Android.Content.Res;
using Android.Content;
using DevExpress.XamarinForms.CollectionView;
using Android.Widget;
using Android.Views;
using Xamarin.Forms.Internals;
using System.ComponentModel;
using Android.Views.InputMethods;
using System.Collections.Generic;
using Android.Graphics;
using DevExpress.XamarinForms.Editors.Android;
using Android.Text;
using DevExpress.XamarinForms.Popup;
using DevExpress.XamarinForms.Popup.Android;
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Editors.Themes;

namespace DevExpress.XamarinForms.Editors.Wrappers {
    class ComboBoxEditWrapper : ItemsEditBaseWrapper<ComboBoxEdit, DevExpress.Xamarin.Android.Editors.ComboBoxEdit, IComboBoxEditController> {
        /// <summary>
        /// OnDropDownStateChange and UpdateDropDownOpen both run their action through
        /// DoLockedActionIfNotLocked on this one locker, which ties the native-to-element and
        /// element-to-native drop-down paths together so a change raised while the other path is
        /// running is meant to be skipped rather than echoed back.
        /// </summary>
        Locker dropDownPropertyLocker = new Locker();
        Locker DropDownPropertyLocker => dropDownPropertyLocker;
        public override DevExpress.Xamarin.Android.Editors.ComboBoxEdit CreateNativeView() {
            return new DevExpress.Xamarin.Android.Editors.ComboBoxEdit(Context);
        }
        protected override bool RequiresInputModeChange {
            get { return true; }
        }
        /// <summary>
        /// Runs base setup first, then gives the native view the element's formatter, subscribes
        /// the three native events that Disconnect later removes, and hands the native view a
        /// collection-view owner bound to this element.
        /// </summary>
        public override void Setup() {
            base.Setup();
            Control.Formatter = new ItemFormatterWrapper(Element.ItemFormatter);
            Control.SelectedItemChanged += OnSelectedItemChanged;
            Control.DropDownStateChange += OnDropDownStateChange;
            Control.FilterTextChanged += OnFilterTextChanged;
            Control.CollectionViewOwner = new ComboBoxCollectionViewOwnerWrapper(this.Element, Context);
        }
        public override void Connect() {
            base.Connect();  
            Element.ItemFormatterChanged += OnElementItemFormatterChanged;
        }
        /// <summary>
        /// Control and Element are checked separately because either may already be gone when
        /// disconnecting; the collection-view owner reference is cleared along with the native
        /// handlers.
        /// </summary>
        public override void Disconnect() {
            base.Disconnect();
            if (Control != null) {
                Control.SelectedItemChanged -= OnSelectedItemChanged;
                Control.DropDownStateChange -= OnDropDownStateChange;
                Control.FilterTextChanged -= OnFilterTextChanged;
                Control.CollectionViewOwner = null;
            }
            if (Element != null) {
                Element.ItemFormatterChanged -= OnElementItemFormatterChanged;
            }
        }
        /// <summary>
        /// Properties handled here return early; any property not matched falls through to the base
        /// wrapper.
        /// </summary>
        public override void UpdateValue(string property) {
            switch(property) {
                case nameof(Element.Keyboard):
                UpdateKeyboard();
                return;
                case nameof(Element.SelectedItem):
                // The custom editor's binding context is refreshed before the display text, so
                // both reflect the new SelectedItem.
                UpdateCustomInternalEditorBindingContext();
                UpdateDisplayText();
                return;
                case nameof(ComboBoxEdit.IsFilterEnabled):
                UpdateFilterEnabled();
                return;
                case nameof(ComboBoxEdit.KeepFocusOnItemSelection):
                UpdateKeepFocusOnItemSelection();
                return;
                // Both settings are captured inside the filter predicate, so either change
                // requires rebuilding it.
                case nameof(ComboBoxEdit.FilterMode):
                case nameof(ComboBoxEdit.FilterComparisonType):
                UpdateFilterExpression();
                return;
                case nameof(ComboBoxEdit.IsDropDownOpen):
                UpdateDropDownOpen();
                return;
                case nameof(Element.IsDropDownIconVisible):
                UpdateIsDropDownIconVisible();
                return;
                case nameof(Element.DropDownIcon):
                case nameof(Element.DropUpIcon):
                UpdateDropDownIcon();
                return;
                case nameof(Element.DropDownIconColor):
                UpdateDropDownIconColor();
                return;
                case nameof(Element.DropDownBackgroundColor):
                UpdateDropDownBackgroundColor();
                return;
                case nameof(Element.DropDownSelectedItemBackgroundColor):
                UpdateDropDownSelectedItemBackgroundColor();
                return;
                case nameof(Element.DropDownItemTextColor):
                case nameof(Element.DropDownSelectedItemTextColor):
                UpdateItemTextTint();
                return;
                case nameof(Element.DropDownItemFontSize):
                case nameof(Element.DropDownItemFontAttributes):
                case nameof(Element.DropDownItemFontFamily):
                UpdateDropDownItemFont();
                return;
                case nameof(Element.DropDownItemPadding):
                UpdateDropDownItemPadding();
                return;
                case nameof(Element.Prefix):
                UpdatePrefix();
                return;
                case nameof(Element.Suffix):
                UpdateSuffix();
                return;
                case nameof(Element.AffixIndent):
                UpdateAffixIndent();
                return;
                case nameof(Element.AffixFontAttributes):
                case nameof(Element.AffixFontSize):
                case nameof(Element.AffixFontFamily):
                UpdateAffixFont();
                return;
                case nameof(Element.AffixColor):
                UpdateAffixColor();
                return;
                case nameof(Element.DisabledAffixColor):
                UpdateDisabledAffixColor();
                return;
            }
            base.UpdateValue(property);
        }
        protected override void OnIconPropertyChanged(object sender, IconPropertyChangedArgs e) {
            switch(e.IconType) {
                case IconType.DropDownIcon:
                case IconType.DropUpIcon:
                UpdateDropDownIcon();
                return;
            }
            base.OnIconPropertyChanged(sender, e);
        }
        public override void UpdateAll() {
            // UpdateAdapter builds FilterExpression first, so the PerformFiltering(null) that
            // UpdateFilterEnabled may trigger already has a predicate to use.
            UpdateAdapter();
            base.UpdateAll();
            UpdateKeyboard();
            UpdateDisplayText();
            UpdateFilterEnabled();
            UpdateKeepFocusOnItemSelection();
            UpdateFilterExpression();
            // With a custom DropDownIcon the native icon is hidden here; the UpdateDropDownIcon
            // callback below sets visibility again once it assigns a drawable.
            if(Element.DropDownIcon != null) {
                Control.DropDownIconVisible = false;
            } else {
                UpdateIsDropDownIconVisible();
            }
            UpdateDropDownIcon();
            UpdateDropDownBackgroundColor();
            UpdateDropDownSelectedItemBackgroundColor();
            UpdateItemTextTint();
            this.UpdatePrefix();
            this.UpdateSuffix();
            this.UpdateAffixIndent();
            this.UpdateAffixFont();
            this.UpdateAffixColor();
            this.UpdateDisabledAffixColor();
            // The drop-down state is applied only when IsDropDownOpen was explicitly set, so the
            // default value does not dismiss the drop-down or reset the filter during the initial
            // sync.
            if(Element.IsSet(DevExpress.XamarinForms.Editors.ComboBoxEdit.IsDropDownOpenProperty)) {
                UpdateDropDownOpen();
            }
        }
        protected override void UpdateHorizontalTextAlignment() {
            base.UpdateHorizontalTextAlignment();
        }
        protected override void UpdateIconsColors() {
            base.UpdateIconsColors();
            UpdateDropDownIconColor();
        }
        protected override void UpdateDisabledIconsColor() {
            base.UpdateDisabledIconsColor();
            // Unlike the enabled drop-down icon colour, no element property is passed here, only
            // the theme's disabled icon colour.
            Control.DisabledDropDownIconColor = (int)this.GetNativeColor(Element.DefaultThemeStyle.ActualDisabledIconColor, null);
        }
        /// <summary>
        /// Captured lazily by UpdateAffixFont the first time a non-default affix font is applied; a
        /// size of zero means nothing has been captured yet.
        /// </summary>
        float defaultAffixFontTextSize;
        Typeface defaultAffixTextTypeface;
        protected override object GetBindingContextForCustomEditor() {
            return Element.SelectedItem;
        }
        void OnFilterTextChanged(object sender, DevExpress.Xamarin.Android.Editors.ComboBoxEdit.FilterTextChangedEventArgs e) {
            PerformFiltering(e.FilterText);
        }
        /// <summary>
        /// When the element has a collection, the predicate filters it and the result becomes the
        /// element's visual data; SearchText is set to the constraint in every case, including a
        /// null constraint and a missing collection.
        /// </summary>
        void PerformFiltering(ICharSequence constraint) {
            if(this.Element.CollectionWrapper.Collection != null) {
                // FilterExpression is rebuilt on every FilterMode, FilterComparisonType, item
                // formatter or item template change, so this always filters with the current settings.
                IList<object> filteredResults = ItemSourceAdapter.ItemsSourceFilter.PerformFiltering(Element.CollectionWrapper, constraint, FilterExpression);
                Element.UpdateVisualData(filteredResults);
            }
            Controller.SetValueFromRenderer(DevExpress.XamarinForms.Editors.ComboBoxEdit.SearchTextPropertyKey, constraint);
        }
        /// <summary>
        /// Reports the native open/close state back to the element's IsDropDownOpen through the
        /// shared locker.
        /// </summary>
        private void OnDropDownStateChange(object sender, DropDownStateChangedEventArgs e) {
            DropDownPropertyLocker.DoLockedActionIfNotLocked(()=> Controller.SetValueFromRenderer(ItemsEditBase.IsDropDownOpenProperty, e.IsDropDownOpened));   
        }
        /// <summary>
        /// Display text is refreshed first, then the native index is written to SelectedIndex, then
        /// the custom editor's binding context is updated.
        /// </summary>
        void OnSelectedItemChanged(object sender, DevExpress.Xamarin.Android.Editors.ComboBoxEdit.SelectedItemChangedEventArgs e) {
            UpdateDisplayText();
            Controller.SetValueFromRenderer(DevExpress.XamarinForms.Editors.ComboBoxEdit.SelectedIndexProperty, e.SelectedIndex);
            UpdateCustomInternalEditorBindingContext();
        } 
        /// <summary>
        /// Rebuilding the adapter amounts to rebuilding the filter predicate; OnItemTemplateChanged
        /// routes here too.
        /// </summary>
        void UpdateAdapter() {
            UpdateFilterExpression();
        }
        void UpdateFilterEnabled() {
            // Turning filtering off first runs PerformFiltering(null), which resets the filtered
            // list and SearchText, before the native filter is disabled.
            if(!Element.IsFilterEnabled) PerformFiltering(null); 
            Control.FilterEnabled = Element.IsFilterEnabled;
        }
        void UpdateKeepFocusOnItemSelection() {
            Control.KeepFocusOnItemSelection = Element.KeepFocusOnItemSelection;
        }
        /// <summary>
        /// Predicate taking an item and the typed filter text; true keeps the item in the
        /// drop-down.
        /// </summary>
        Func<object, string, bool> FilterExpression { get; set; }
        void UpdateFilterExpression() {
            // The controller is copied into a local so the Custom-mode lambda calls
            // SendFilterItemEvent on the controller present when the predicate was built.
            var controller = Controller;
            FilterExpression = FilterExpressionFactory.Create(Element.FilterMode, Element.ItemFormatter, Element.FilterComparisonType, (item, constraint) => {
                return controller.SendFilterItemEvent(item, constraint);
            });
        }
        void UpdateDropDownOpen() {
            DropDownPropertyLocker.DoLockedActionIfNotLocked(() => {
                if(Element.IsDropDownOpen)
                    Control.ShowDropDown();
                else {
                    // The text filter is cleared before dismissing, so the next opening starts
                    // from the full, unfiltered collection.
                    ClearTextFilter();
                    Control.DismissDropDown();
                }
            });
        }
        void ClearTextFilter() {
            var cv = Element.CollectionView;
            // Nothing to reset until the element has created its collection view.
            if(cv == null) return;
            cv.ItemsSource = Element.CollectionWrapper.Collection;
        }
        void UpdateIsDropDownIconVisible() {
            Control.DropDownIconVisible = Element.IsDropDownIconVisible;
            // Showing or hiding the icon changes the control's measured size, so the element is
            // told to remeasure.
            Element.NativeSizeChanged();
        }
        void UpdateDropDownIcon() {
            // Both icons null leaves no icon; if only one is set it is used for both states; if
            // both are set, DropUpIcon is shown in the checked state and DropDownIcon otherwise.
            UpdateIconCore(Element.DropDownIcon, Element.DropUpIcon, (d1, d2) => {
                if(d1 == null && d2 == null) {
                    Control.DropDownIcon = null;
                    UpdateIsDropDownIconVisible();
                    return;
                }
                if(d2 == null) {
                    Control.DropDownIcon = d1;
                    UpdateIsDropDownIconVisible();
                    return;
                }
                if(d1 == null) {
                    Control.DropDownIcon = d2;
                    UpdateIsDropDownIconVisible();
                    return;
                }
                StateListDrawable dl = new StateListDrawable();
                // The checked entry is added before the default one because StateListDrawable uses
                // the first entry whose state set matches the current state.
                dl.AddState(DevExpress.XamarinForms.Editors.Android.Constants.CheckedState, d2);
                dl.AddState(DevExpress.XamarinForms.Editors.Android.Constants.DefaultState, d1);
                Control.DropDownIcon = dl;
                UpdateIsDropDownIconVisible();
            });
        }
        void UpdateDropDownBackgroundColor() {
            // Uses the theme's resolved colour converted to an Android ARGB int.
            Control.DropDownBackgroundColor = (int)this.Element.DefaultThemeStyle.ActualDropDownBackgroundColor.ToAndroid();
        }
        void UpdateDropDownSelectedItemBackgroundColor() {
        }
        void UpdateItemTextTint() {
        }
        void UpdateDropDownItemFont() {
        }
        void UpdateDropDownItemPadding() {
        }
        void UpdateKeyboard() {
            // Maps the Forms Keyboard onto the Android input type of the native editor.
            Control.InputType = Element.Keyboard.ToInputType();
        }
        void OnElementItemFormatterChanged(object sender, EventArgs e) {
            // The native control and the filter take the new formatter, the native control
            // reformats its current item with it, and the element's display text is synced from it.
            Control.Formatter = new ItemFormatterWrapper(Element.ItemFormatter);
            UpdateFilterExpression();
            Control.RefreshDisplayText();
            SetDisplayTextFromNative();
        }
        void UpdateDropDownIconColor() {
            // Passes the element's DropDownIconColorProperty along with the theme's icon colour;
            // the disabled variant above passes null.
            Control.DropDownIconColor = (int)this.GetNativeColor(Element.DefaultThemeStyle.ActualIconColor, DevExpress.XamarinForms.Editors.ComboBoxEdit.DropDownIconColorProperty);
        }
        void UpdateAffixFont() {
            var font = FontBuilder.CreateFont(Element.AffixFontAttributes, Element.AffixFontFamily, Element.DefaultThemeStyle.ActualAffixFontSize);
            // While the affix font has never left the default, the native affix font is left
            // untouched. For example, a default font with a zero captured size returns here with
            // no change.
            if(font == Font.Default && defaultAffixFontTextSize == 0) return;
            // The native typeface and size are saved once, before the first custom font overwrites
            // them, so they can be restored later.
            if(defaultAffixFontTextSize == 0) {
                defaultAffixTextTypeface = Control.AffixTypeface;
                defaultAffixFontTextSize = Control.AffixTextSize;
            }
            if(font == Font.Default) {
                Control.AffixTypeface = defaultAffixTextTypeface;
                // Restoring uses the saved size as pixels, while a custom font's size is applied
                // in scaled pixels. For example, a font of size 14 calls SetAffixTextSize(Sp, 14).
                Control.SetAffixTextSize(global::Android.Util.ComplexUnitType.Px, defaultAffixFontTextSize);
            } else {
                Control.AffixTypeface =  global::Xamarin.Forms.Platform.Android.FontExtensions.ToTypeface(font);
                Control.SetAffixTextSize(global::Android.Util.ComplexUnitType.Sp, font.GetSize());
            }
            // Affix font size changes the text's measured size, so the element remeasures; the
            // indent, prefix and suffix updates below do the same.
            Element.NativeSizeChanged();
        }
        void UpdateAffixIndent() {
            // The theme's affix indent is applied in density-independent pixels.
            Control.SetAffixIndent((float)Element.DefaultThemeStyle.ActualAffixIndent, global::Android.Util.ComplexUnitType.Dip);
            Element.NativeSizeChanged();
        }
        void UpdatePrefix() {
            Control.Prefix = Element.Prefix;
            Element.NativeSizeChanged();
        }
        void UpdateSuffix() {
            Control.Suffix = Element.Suffix;
            Element.NativeSizeChanged();
        }
        void UpdateAffixColor() {
            Control.AffixColor = (int)Element.DefaultThemeStyle.ActualAffixColor.ToAndroid();
        }
        void UpdateDisabledAffixColor() {
            Control.DisabledAffixColor = (int)Element.DefaultThemeStyle.ActualDisabledAffixColor.ToAndroid();
        }
        void UpdateDisplayText() {
            var selectedItem = Element.SelectedItem;
            // A null selection shows an empty string; otherwise the element's formatter produces
            // the text. The native view is refreshed with it, and the element's display text is
            // then read back from the native view.
            var displayText = selectedItem == null? string.Empty : Element.ItemFormatter.Format(selectedItem);
            Control.RefreshDisplayText(displayText);
            SetDisplayTextFromNative();
        }
        protected override void OnItemTemplateChanged() {
            UpdateAdapter();
        }
    }
    /// <summary>
    /// Exposes the combo box's SelectedItem to the native popup manager.
    /// </summary>
    class ComboBoxCollectionViewOwnerWrapper : CollectionViewOwnerWrapper {
        public ComboBoxCollectionViewOwnerWrapper(ComboBoxEdit element, Context context) : base(element, context) {
        }
        ComboBoxEdit ComboBoxEditElement {
            get { return (ComboBoxEdit)Element; }
        }
        protected override object SelectedItem {
            get { return ComboBoxEditElement.SelectedItem; }
            set { ComboBoxEditElement.SelectedItem = value; }
        }
    }
    /// <summary>
    /// Same owner behaviour, but selection maps to AutoCompleteEdit.SuggestedItem instead of
    /// SelectedItem.
    /// </summary>
    class AutoCompleteCollectionViewOwnerWrapper : CollectionViewOwnerWrapper {
        public AutoCompleteCollectionViewOwnerWrapper(AutoCompleteEdit element, Context context) : base(element, context) {
        }
        AutoCompleteEdit AutoCompleteEditElement {
            get { return (AutoCompleteEdit)Element; }
        }
        protected override object SelectedItem {
            get { return AutoCompleteEditElement.SuggestedItem; }
            set { AutoCompleteEditElement.SuggestedItem = value; }
        }
    }
    /// <summary>
    /// Java-side owner through which the native popup manager reaches the element's collection
    /// view, selection text, value state and data-source emptiness.
    /// </summary>
    class CollectionViewOwnerWrapper : Java.Lang.Object, PopupManagers.ICollectionViewOwner {
        PopupContentRendererContainer contentContainer;
        public CollectionViewOwnerWrapper(ItemsEditBase element, Context context) {
            this.Element = element;
            this.Context = context;
        }
        protected ItemsEditBase Element { get; }
        protected virtual object SelectedItem { get; set; }
        public global::Android.Views.View CollectionView {
            get {
                // EnsureCollectionView runs on every access, but the renderer and its container
                // are created only once and the cached container is returned afterwards.
                Element.EnsureCollectionView();
                if(contentContainer != null)
                    return contentContainer;
                var renderer = Platform.CreateRendererWithContext(Element.CollectionView, Context);
                // The new renderer is registered on the Forms CollectionView before being wrapped
                // for the popup.
                Platform.SetRenderer(Element.CollectionView, renderer);
                contentContainer = new PopupContentRendererContainer(Context, renderer);
                return contentContainer;
            }
        }
        Context Context { get; }
        public Java.Lang.ICharSequence SelectedItemTextFormatted { 
            get {
                // Formats the subclass's selected item with the element's current formatter and
                // wraps it as a Java string.
                var text = Element.ItemFormatter.Format(SelectedItem);
                return new Java.Lang.String(text);
            }
        }
        /// <summary>
        /// HasValue and ClearValue both go through the subclass's SelectedItem, so clearing sets
        /// the element's selected or suggested item to null.
        /// </summary>
        public bool HasValue => SelectedItem != null;
        public void ClearValue() {
            SelectedItem = null;
        }
        public void EnsureSelectionVisible() {
            Element.EnsureSelectionVisible();
        }
        /// <summary>
        /// Empty means the element's collection wrapper has zero items, regardless of any
        /// filtering.
        /// </summary>
        public bool IsDataSourceEmpty => Element.CollectionWrapper.Count == 0;
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            // The cached content container is released only on an explicit dispose, after the base
            // Java object is disposed.
            if(!disposing) return;
            contentContainer?.Dispose();
            contentContainer = null;
        }
    }
    class ItemFormatterWrapper: Java.Lang.Object, DevExpress.Xamarin.Android.Editors.ComboBoxEdit.IFormatter {
        ItemFormatter formatter;
        public ItemFormatterWrapper(ItemFormatter formatter) {
            this.formatter = formatter;
        }
        /// <summary>
        /// Native items reach the formatter as CSObjectWrapper instances; any other Java object
        /// yields null, and a wrapped item is formatted by the Forms ItemFormatter.
        /// </summary>
        public string Format(Java.Lang.Object jitem) {
            var wrapper = jitem as DevExpress.XamarinForms.Editors.Android.CSObjectWrapper;
            if (wrapper == null) return null;
            return formatter.Format(wrapper.Item);
        }
    }
    static class FilterExpressionFactory {
        /// <summary>
        /// Built-in modes compare each item's formatted text with the constraint using the given
        /// StringComparison. For example, StartsWith with OrdinalIgnoreCase keeps an item formatted
        /// "Apple" for constraint "ap".
        /// </summary>
        public static Func<object, string, bool> Create(FilterMode mode, ItemFormatter formatter, StringComparison comparisonType, Func<object, string, bool> customFilter) {
            switch (mode) {
            case FilterMode.StartsWith:
                return (item, constraint) => { 
                        var text = formatter.Format(item);
                        return text.StartsWith(constraint, comparisonType);
                    };
            case FilterMode.EndsWith:
                return (item, constraint) => {
                    var text = formatter.Format(item);
                    return text.EndsWith(constraint, comparisonType);
                };
            case FilterMode.Contains:
                return (item, constraint) => {
                    var text = formatter.Format(item);
                    return text.Contains(constraint, comparisonType);
                };
            case FilterMode.Custom:
                // The custom predicate is returned unchanged; for the combo box it forwards each
                // item and constraint to the controller's filter event.
                return customFilter;
            default:
                // Any other FilterMode is rejected here, when the expression is built, rather
                // than later during filtering.
                throw new System.ComponentModel.InvalidEnumArgumentException("The specified FilterMode is not supported");
            }
        }
    }
}
