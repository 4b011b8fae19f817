/*
 * Wraps a chip group around an embedded TextEdit, InnerEditor, in which the user types. Each
 * Editor* bindable property is pushed to InnerEditor from OnPropertyChanged. Text typed in the
 * editor is copied back into EditorText, so the two stay in step both ways. When the editor
 * reports completion, Completed is raised with arguments seeded from ClearEditorTextOnCompletion,
 * and the editor is emptied if those arguments still ask for it afterwards. Chips created from
 * data show a remove icon and no check icon.
 */
using System;
using System.Runtime.CompilerServices;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.Editors.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
    public class InputChipGroup : ChipGroup {

        #region inner
        static readonly BindableRegistrar<InputChipGroup> builder =
            BindableRegistrar.New<InputChipGroup>();
        #endregion

        #region static properties
        public static readonly BindableProperty EditorPlaceholderTextProperty =
            builder.Create(it => it.EditorPlaceholderText)
            .WithDefaultValue(null)
            .AsProperty();

        public static readonly BindableProperty EditorTextProperty =
            builder.Create(it => it.EditorText)
            .WithDefaultValue(null)
            .AsProperty();

        public static readonly BindableProperty ClearEditorTextOnCompletionProperty =
            builder.Create(it => it.ClearEditorTextOnCompletion)
            .WithDefaultValue(true)
            .AsProperty();

        public static readonly BindableProperty EditorMinimumWidthProperty =
            builder.Create(it => it.EditorMinimumWidth)
            .WithDefaultValue(0.0)
            .AsProperty();

        public static readonly BindableProperty EditorMinimumHeightProperty =
            builder.Create(it => it.EditorMinimumHeight)
            .WithDefaultValue(0.0)
            .AsProperty();

        public static readonly BindableProperty EditorFontAttributesProperty =
            builder.Create(it => it.EditorFontAttributes)
            .WithDefaultValue(FontAttributes.None)
            .AsProperty();

        /// <summary>
        /// The default is double.MinValue, not 0. OnPropertyChanged never hands this value to
        /// InnerEditor directly; it passes the theme style's ActualEditorFontSize instead.
        /// </summary>
        public static readonly BindableProperty EditorFontSizeProperty =
            builder.Create(it => it.EditorFontSize)
            .WithDefaultValue(double.MinValue)
            .AsProperty();

        public static readonly BindableProperty EditorFontFamilyProperty =
            builder.Create(it => it.EditorFontFamily)
            .WithDefaultValue(null)
            .AsProperty();

        public static readonly BindableProperty EditorTextColorProperty =
            builder.Create(it => it.EditorTextColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty EditorBorderColorProperty =
            builder.Create(it => it.EditorBorderColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty EditorFocusedBorderColorProperty =
            builder.Create(it => it.EditorFocusedBorderColor)
            .WithDefaultValue(DevExpress.Utils.DXColor.Default)
            .AsProperty();

        public static readonly BindableProperty EditorBorderThicknessProperty =
            builder.Create(it => it.EditorBorderThickness)
            .WithDefaultValue(0.0)
            .AsProperty();

        #endregion static properties

        /// <summary>
        /// The constructor creates this, and DefaultThemeStyle refills it from
        /// base.DefaultThemeStyle only while it is null. OnPropertyChanged reads this field
        /// directly rather than going through DefaultThemeStyle.
        /// </summary>
        DevExpress.XamarinForms.Editors.Themes.InputChipGroupStyle defaultThemeStyle;

        #region public events
        public event CompletedEventHandler Completed;
        #endregion public events

        #region public properties
        public string EditorPlaceholderText {
            get { return (string)GetValue(EditorPlaceholderTextProperty); }
            set { SetValue(EditorPlaceholderTextProperty, value); }
        }
        public string EditorText {
            get { return (string)GetValue(EditorTextProperty); }
            set { SetValue(EditorTextProperty, value); }
        }
        public bool ClearEditorTextOnCompletion {
            get { return (bool)GetValue(ClearEditorTextOnCompletionProperty); }
            set { SetValue(ClearEditorTextOnCompletionProperty, value); }
        }
        public double EditorMinimumWidth {
            get { return (double)GetValue(EditorMinimumWidthProperty); }
            set { SetValue(EditorMinimumWidthProperty, value); }
        }
        public double EditorMinimumHeight {
            get { return (double)GetValue(EditorMinimumHeightProperty); }
            set { SetValue(EditorMinimumHeightProperty, value); }
        }
        public FontAttributes EditorFontAttributes {
            get { return (FontAttributes)GetValue(EditorFontAttributesProperty); }
            set { SetValue(EditorFontAttributesProperty, value); }
        }
        /// <summary>
        /// FontSizeConverter lets XAML give a named font size as well as a number.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double EditorFontSize {
            get { return (double)GetValue(EditorFontSizeProperty); }
            set { SetValue(EditorFontSizeProperty, value); }
        }
        
        public string EditorFontFamily {
            get { return (string)GetValue(EditorFontFamilyProperty); }
            set { SetValue(EditorFontFamilyProperty, value); }
        }
        public Color EditorTextColor {
            get { return (Color)GetValue(EditorTextColorProperty); }
            set { SetValue(EditorTextColorProperty, value); }
        }
        public Color EditorBorderColor {
            get { return (Color)GetValue(EditorBorderColorProperty); }
            set { SetValue(EditorBorderColorProperty, value); }
        }
        public Color EditorFocusedBorderColor {
            get { return (Color)GetValue(EditorFocusedBorderColorProperty); }
            set { SetValue(EditorFocusedBorderColorProperty, value); }
        }
        public double EditorBorderThickness {
            get { return (double)GetValue(EditorBorderThicknessProperty); }
            set { SetValue(EditorBorderThicknessProperty, value); }
        }

        /// <summary>
        /// The cast needs base.DefaultThemeStyle to be an InputChipGroupStyle, which is the type
        /// CreateDefaultThemeStyle returns.
        /// </summary>
        internal InputChipGroupStyle DefaultThemeStyle {
            get { return defaultThemeStyle ?? (defaultThemeStyle = (InputChipGroupStyle)base.DefaultThemeStyle); }
        }

        /// <summary>
        /// Built by the initializer. Initializers run before any constructor body, including the
        /// base constructor, so the editor exists from the start of construction.
        /// </summary>
        internal TextEdit InnerEditor { get; private set; } = new TextEdit();
        #endregion public properties

        #region constructors

        /// <summary>
        /// The editor is hooked before any Editor* property is set on this instance, so every later
        /// text change and completion reaches this group.
        /// </summary>
        public InputChipGroup() {
            InnerEditor.TextChanged += OnInnerEditorTextChanged;
            InnerEditor.Completed += OnInnerEditorCompleted;
            InnerEditor.BoxMode = BoxMode.Filled;
            ((VisualElement)InnerEditor).BackgroundColor = DevExpress.Utils.DXColor.Transparent;
            InnerEditor.ClearIconVisibility = IconVisibility.Never;
            defaultThemeStyle = new InputChipGroupStyle(this);
        }
        /// <summary>
        /// Returns the same style type that the constructor builds, which the cast in
        /// DefaultThemeStyle relies on.
        /// </summary>
        protected override ChipGroupStyle CreateDefaultThemeStyle() {
            return new InputChipGroupStyle(this);
        }
        /// <summary>
        /// Every chip built from data in this group shows the remove icon and hides the check icon,
        /// whatever base generation set.
        /// </summary>
        protected override Chip GenerateChipFromData(object item) {
            Chip newChip = base.GenerateChipFromData(item);
            newChip.IsRemoveIconVisible = true;
            newChip.IsCheckIconVisible = false;
            return newChip;
        }
        #endregion constructors


        #region public protected methods
        /// <summary>
        /// Every name is passed to base first; each editor property is then pushed to InnerEditor.
        /// Font, color and border values go through the theme style's Actual* values, so an unset
        /// property falls back to the theme.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null) {
            // Base handling runs first for every property name, including names with no case
            // below, which base alone handles.
            base.OnPropertyChanged(propertyName);
            switch(propertyName) {
                case nameof(EditorPlaceholderText):
                    if(InnerEditor == null) return;
                    InnerEditor.PlaceholderText = EditorPlaceholderText;
                    break;
                // Together with OnInnerEditorTextChanged, this forms a two-way sync. Typing sets
                // EditorText, and this case then writes the same string back into the editor. A
                // BindableObject raises no change when a property is set to its current value, so
                // the round trip stops on the EditorText side.
                case nameof(EditorText):
                    if(InnerEditor == null) return;
                    InnerEditor.Text = EditorText;
                    break;
                case nameof(EditorFontAttributes):
                    InnerEditor.TextFontAttributes = defaultThemeStyle.ActualEditorFontAttributes;
                    break;
                case nameof(EditorFontSize):
                    InnerEditor.TextFontSize = defaultThemeStyle.ActualEditorFontSize;
                    break;
                case nameof(EditorFontFamily):
                    InnerEditor.TextFontFamily = defaultThemeStyle.ActualEditorFontFamily;
                    break;
                case nameof(EditorTextColor):
                    InnerEditor.TextColor = defaultThemeStyle.ActualEditorTextColor;
                    break;
                case nameof(EditorBorderColor):
                    InnerEditor.BorderColor = defaultThemeStyle.ActualEditorBorderColor;
                    break;
                case nameof(EditorFocusedBorderColor):
                    InnerEditor.FocusedBorderColor = defaultThemeStyle.ActualEditorFocusedBorderColor;
                    break;
                // The same thickness goes to both the normal and the focused border, so focusing
                // the editor does not change its border width.
                case nameof(EditorBorderThickness):
                    InnerEditor.BorderThickness = defaultThemeStyle.ActualEditorBorderThickness;
                    InnerEditor.FocusedBorderThickness = defaultThemeStyle.ActualEditorBorderThickness;
                    break;
            }
        }

        /// <summary>
        /// Refreshes only the three editor colors; font and thickness settings are left alone. It
        /// reads DefaultThemeStyle, which fills the style field first if that field is null.
        /// </summary>
        protected override void UpdateAllColors() {
            base.UpdateAllColors();
            InnerEditor.TextColor = DefaultThemeStyle.ActualEditorTextColor;
            InnerEditor.BorderColor = DefaultThemeStyle.ActualEditorBorderColor;
            InnerEditor.FocusedBorderColor = DefaultThemeStyle.ActualEditorFocusedBorderColor;
        }
        #endregion public protected methods

        #region inner methods
        /// <summary>
        /// The arguments are built with ClearEditorTextOnCompletion and checked only after every
        /// Completed handler has run. For example, with the default true and no handler changing
        /// the arguments, the editor text becomes an empty string.
        /// </summary>
        void OnInnerEditorCompleted(object sender, EventArgs e) {
            CompletedEventArgs editorCompletedEventArgs = new CompletedEventArgs(ClearEditorTextOnCompletion);
            Completed?.Invoke(this, editorCompletedEventArgs);
            if(editorCompletedEventArgs.ClearEditorText) {
                InnerEditor.Text = "";
            }
        }
        /// <summary>
        /// Copies each editor change into EditorText; see the EditorText case in OnPropertyChanged
        /// for how the round trip ends.
        /// </summary>
        void OnInnerEditorTextChanged(object sender, EventArgs e) {
            EditorText = InnerEditor.Text;
        }
        #endregion
    }
}
