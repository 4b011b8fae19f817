// Stand-in for the DevExpress.XamarinForms.CollectionView package (not served here): only the members the editors call.
using System.Collections;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.CollectionView {
	/// <summary>A list of items, each shown from ItemTemplate with the item as BindingContext; SelectedItem is the marked one.</summary>
	public class DXCollectionView : View {
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DXCollectionView));
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DXCollectionView));
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DXCollectionView), null, BindingMode.TwoWay);
		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
	}
}
