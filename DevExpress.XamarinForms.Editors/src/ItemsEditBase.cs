using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XamarinForms.CollectionView;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
	public enum FilterMode { StartsWith, Contains, EndsWith, Custom }
	public enum CheckBoxPosition { Left, Right, Top, Bottom }
	public enum IconType { DropDownIcon, DropUpIcon }
	public class IconPropertyChangedArgs : EventArgs {
		public IconPropertyChangedArgs(IconType iconType) {
			IconType = iconType;
		}
		public IconType IconType { get; }
	}
	/// <summary>
	/// The text an editor shows for an item, and that its filter compares: the item's own text.
	/// </summary>
	public class ItemFormatter {
		public virtual string Format(object item) {
			return item?.ToString();
		}
	}
	/// <summary>
	/// The editor's ItemsSource as a list: the source itself when it is one (so its changes show), else a copy.
	/// </summary>
	public class ItemsCollectionWrapper {
		public IList Collection { get; private set; }
		public int Count => Collection?.Count ?? 0;
		internal void Reset(IEnumerable source) {
			Collection = source as IList ?? source?.Cast<object>().ToList();
		}
		internal int IndexOf(object item) {
			return Collection?.IndexOf(item) ?? -1;
		}
	}
	/// <summary>
	/// Base of the editors that pick from items shown in a drop-down list (a DXCollectionView the
	/// native editor hosts).
	/// </summary>
	public abstract class ItemsEditBase : View {
		public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), (IEnumerable)null, (e, o, n) => e.OnItemsSourceChanged());
		public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), (DataTemplate)null, (e, o, n) => {
			if(e.CollectionView != null) e.CollectionView.ItemTemplate = e.ItemTemplate;
		});
		public static readonly BindableProperty DisplayItemTemplateProperty = Create(nameof(DisplayItemTemplate), (DataTemplate)null, (e, o, n) => {
			e.DisplayItemView = e.DisplayItemTemplate?.CreateContent() as View;
			if(e.DisplayItemView != null) e.DisplayItemView.Parent = e;
		});
		public static readonly BindableProperty ItemFormatterProperty = BindableProperty.Create(nameof(ItemFormatter), typeof(ItemFormatter), typeof(ItemsEditBase),
			defaultValueCreator: b => new ItemFormatter(), propertyChanged: (b, o, n) => ((ItemsEditBase)b).ItemFormatterChanged?.Invoke(b, EventArgs.Empty));
		public static readonly BindableProperty IsDropDownOpenProperty = BindableProperty.Create(nameof(IsDropDownOpen), typeof(bool), typeof(ItemsEditBase), false, BindingMode.TwoWay);
		public static readonly BindableProperty HorizontalTextAlignmentProperty = Create(nameof(HorizontalTextAlignment), TextAlignment.Start);
		public static readonly BindableProperty IconColorProperty = Create(nameof(IconColor), Color.Default);
		public static readonly BindableProperty KeyboardProperty = Create(nameof(Keyboard), Keyboard.Default);
		internal static readonly BindablePropertyKey DisplayTextPropertyKey = BindableProperty.CreateReadOnly(nameof(DisplayText), typeof(string), typeof(ItemsEditBase), string.Empty);
		public static readonly BindableProperty DisplayTextProperty = DisplayTextPropertyKey.BindableProperty;

		protected static BindableProperty Create<T>(string name, T defaultValue, Action<ItemsEditBase, object, object> changed = null, Type owner = null) {
			return BindableProperty.Create(name, typeof(T), owner ?? typeof(ItemsEditBase), defaultValue,
				propertyChanged: changed == null ? null : (BindableProperty.BindingPropertyChangedDelegate)((b, o, n) => changed((ItemsEditBase)b, o, n)));
		}

		public event EventHandler ItemFormatterChanged;
		internal event EventHandler<IconPropertyChangedArgs> IconPropertyChanged;

		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
		/// <summary>A template shown in the edit box in place of the selected item's text; its view's BindingContext is the selection.</summary>
		public DataTemplate DisplayItemTemplate { get => (DataTemplate)GetValue(DisplayItemTemplateProperty); set => SetValue(DisplayItemTemplateProperty, value); }
		public ItemFormatter ItemFormatter { get => (ItemFormatter)GetValue(ItemFormatterProperty); set => SetValue(ItemFormatterProperty, value); }
		public bool IsDropDownOpen { get => (bool)GetValue(IsDropDownOpenProperty); set => SetValue(IsDropDownOpenProperty, value); }
		public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
		public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
		public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
		/// <summary>The text the native editor shows.</summary>
		public string DisplayText => (string)GetValue(DisplayTextProperty);

		internal ItemsCollectionWrapper CollectionWrapper { get; } = new ItemsCollectionWrapper();
		internal DXCollectionView CollectionView { get; private set; }
		internal View DisplayItemView { get; private set; }
		/// <summary>The item the drop-down list marks as chosen.</summary>
		protected abstract object ListSelection { get; }

		protected virtual void OnItemsSourceChanged() {
			CollectionWrapper.Reset(ItemsSource);
			if(CollectionView != null) CollectionView.ItemsSource = CollectionWrapper.Collection;
		}
		/// <summary>The drop-down list is made when the native editor first asks for it.</summary>
		internal void EnsureCollectionView() {
			if(CollectionView == null)
				CollectionView = new DXCollectionView { ItemsSource = CollectionWrapper.Collection, ItemTemplate = ItemTemplate };
		}
		internal void EnsureSelectionVisible() {
			if(CollectionView != null) CollectionView.SelectedItem = ListSelection;
		}
		/// <summary>Shows the filtered items in the drop-down list.</summary>
		internal void UpdateVisualData(IList<object> items) {
			EnsureCollectionView();
			CollectionView.ItemsSource = items;
		}
		internal void NativeSizeChanged() {
			InvalidateMeasure();
		}
		protected void RaiseIconPropertyChanged(IconType iconType) {
			IconPropertyChanged?.Invoke(this, new IconPropertyChangedArgs(iconType));
		}
	}
}
