using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;

namespace DevExpress.XamarinForms.Editors.Wrappers {
	/// <summary>
	/// Ties a Forms element to the native view that shows it: Setup creates the native view,
	/// Connect/Disconnect follow the element's property changes, UpdateAll pushes every value and
	/// UpdateValue one property.
	/// </summary>
	public abstract class BaseWrapper<TElement, TNative> where TElement : VisualElement where TNative : global::Android.Views.View {
		public TElement Element { get; set; }
		public TNative Control { get; private set; }
		public global::Android.Content.Context Context { get; set; }
		public abstract TNative CreateNativeView();
		public virtual void Setup() {
			Control = CreateNativeView();
		}
		public virtual void Connect() {
			Element.PropertyChanged += OnElementPropertyChanged;
		}
		public virtual void Disconnect() {
			if(Element != null) Element.PropertyChanged -= OnElementPropertyChanged;
		}
		public virtual void UpdateAll() {
			Control.Enabled = Element.IsEnabled;
		}
		public virtual void UpdateValue(string property) {
			if(property == nameof(VisualElement.IsEnabled)) Control.Enabled = Element.IsEnabled;
		}
		void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			UpdateValue(e.PropertyName);
		}
	}
	/// <summary>
	/// The wrapper of an editor that picks from items (ItemsEditBase) and shows its text in a
	/// native text view; TController is what the wrapper asks of the element besides its values.
	/// </summary>
	abstract class ItemsEditBaseWrapper<TElement, TNative, TController> : BaseWrapper<TElement, TNative>
		where TElement : ItemsEditBase where TNative : global::Android.Widget.TextView where TController : class {
		protected TController Controller => Element as TController;
		/// <summary>True when the soft keyboard's action key should close the keyboard (Done) rather than move on.</summary>
		protected virtual bool RequiresInputModeChange => false;
		public override void Connect() {
			base.Connect();
			Element.IconPropertyChanged += OnIconPropertyChanged;
		}
		public override void Disconnect() {
			base.Disconnect();
			if(Element != null) Element.IconPropertyChanged -= OnIconPropertyChanged;
		}
		public override void UpdateAll() {
			base.UpdateAll();
			if(RequiresInputModeChange) Control.ImeOptions = ImeAction.Done;
			UpdateHorizontalTextAlignment();
			UpdateIconsColors();
			UpdateDisabledIconsColor();
			UpdateCustomInternalEditorBindingContext();
		}
		public override void UpdateValue(string property) {
			switch(property) {
				case nameof(ItemsEditBase.HorizontalTextAlignment): UpdateHorizontalTextAlignment(); return;
				case nameof(ItemsEditBase.IconColor): UpdateIconsColors(); return;
				case nameof(ItemsEditBase.ItemTemplate): OnItemTemplateChanged(); return;
				case nameof(ItemsEditBase.DisplayItemTemplate): UpdateCustomInternalEditorBindingContext(); return;
			}
			base.UpdateValue(property);
		}
		protected virtual void OnIconPropertyChanged(object sender, IconPropertyChangedArgs e) {
		}
		protected virtual void UpdateIconsColors() {
		}
		protected virtual void UpdateDisabledIconsColor() {
		}
		protected virtual void OnItemTemplateChanged() {
		}
		protected virtual void UpdateHorizontalTextAlignment() {
			Control.Gravity = ValueConverters.GetGravity(Element.HorizontalTextAlignment, TextAlignment.Center);
		}
		protected virtual object GetBindingContextForCustomEditor() {
			return null;
		}
		protected void UpdateCustomInternalEditorBindingContext() {
			if(Element.DisplayItemView != null) Element.DisplayItemView.BindingContext = GetBindingContextForCustomEditor();
		}
		/// <summary>The element's own value of the property when it was set, else the theme's colour.</summary>
		protected AColor GetNativeColor(Color themeColor, BindableProperty property) {
			return (property != null && Element.IsSet(property) ? (Color)Element.GetValue(property) : themeColor).ToAndroid();
		}
		protected void SetDisplayTextFromNative() {
			((IElementController)Element).SetValueFromRenderer(ItemsEditBase.DisplayTextPropertyKey, Control.Text);
		}
		/// <summary>Loads both icons and hands them on; a file image loads from its path, and any other source gives no drawable here.</summary>
		protected void UpdateIconCore(ImageSource first, ImageSource second, Action<Drawable, Drawable> apply) {
			apply(GetDrawable(first), GetDrawable(second));
		}
		Drawable GetDrawable(ImageSource source) {
			return source is FileImageSource file ? new BitmapDrawable(Context.Resources, file.File) : null;
		}
		internal static class ItemSourceAdapter {
			internal static class ItemsSourceFilter {
				/// <summary>The items the filter keeps for the typed text; no text keeps them all.</summary>
				public static IList<object> PerformFiltering(ItemsCollectionWrapper items, ICharSequence constraint, Func<object, string, bool> filter) {
					var all = items.Collection.Cast<object>();
					var text = constraint?.ToString();
					return (string.IsNullOrEmpty(text) ? all : all.Where(it => filter(it, text))).ToList();
				}
			}
		}
	}
}
