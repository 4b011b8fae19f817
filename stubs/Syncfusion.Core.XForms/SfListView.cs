// Stand-in for the Syncfusion.SfListView.XForms package (not served here): only the members SelfOrder calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
	public enum SelectionMode { None, Single, SingleDeselect, Multiple }

	public enum AutoFitMode { None, Height }

	public class ItemTappedEventArgs : EventArgs
	{
		public object DataItem { get; set; }
	}

	public class ItemSelectionChangedEventArgs : EventArgs
	{
		public IList<object> AddedItems { get; set; }
		public IList<object> RemovedItems { get; set; }
	}

	public class ListViewLoadedEventArgs : EventArgs
	{
	}

	// The presenter shows ItemsSource through ItemTemplate and taps an item with SendItemTapped.
	public class SfListView : View, IElementConfiguration<SfListView>
	{
		internal const double RowHeight = 48;

		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
			propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged());
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null);
		public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);
		public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None);
		public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(ObservableCollection<object>), typeof(SfListView), null,
			defaultValueCreator: b => new ObservableCollection<object>());

		PlatformConfigurationRegistry<SfListView> platformConfiguration;
		bool loaded;

		public event EventHandler<ItemTappedEventArgs> ItemTapped;
		public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;
		public event EventHandler<ListViewLoadedEventArgs> Loaded;

		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
		public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
		public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
		public ObservableCollection<object> SelectedItems { get => (ObservableCollection<object>)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }

		public IPlatformElementConfiguration<T, SfListView> On<T>() where T : IConfigPlatform
			=> (platformConfiguration ?? (platformConfiguration = new PlatformConfigurationRegistry<SfListView>(this))).On<T>();

		// The list loads once, when it first gets items.
		void OnItemsSourceChanged()
		{
			if (loaded || ItemsSource == null)
				return;
			loaded = true;
			Loaded?.Invoke(this, new ListViewLoadedEventArgs());
		}

		// A tap on an item: ItemTapped, then the selection change its SelectionMode makes.
		public void SendItemTapped(object item)
		{
			ItemTapped?.Invoke(this, new ItemTappedEventArgs { DataItem = item });
			if (SelectionMode == SelectionMode.None)
				return;
			var selected = SelectedItems;
			var added = new List<object>();
			var removed = new List<object>();
			if (selected.Contains(item))
			{
				if (SelectionMode == SelectionMode.Single)
					return;
				selected.Remove(item);
				removed.Add(item);
			}
			else
			{
				if (SelectionMode != SelectionMode.Multiple)
				{
					removed.AddRange(selected);
					selected.Clear();
				}
				selected.Add(item);
				added.Add(item);
			}
			SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs { AddedItems = added, RemovedItems = removed });
		}
	}

	// The panel holding the list's rows.
	public class VisualContainer
	{
		readonly SfListView listView;

		internal VisualContainer(SfListView listView) => this.listView = listView;

		// The height the items take: one row each.
		public double TotalExtent
		{
			get
			{
				int count = 0;
				foreach (var item in listView.ItemsSource ?? new object[0])
					count++;
				// Each item counts as one fixed 48-unit row, whatever the AutoFitMode or template,
				// so 3 items give 144; the control measures its laid-out rows instead.
				return count * SfListView.RowHeight;
			}
		}
	}
}

namespace Syncfusion.ListView.XForms.Control.Helpers
{
	public static class ListViewHelper
	{
		public static VisualContainer GetVisualContainer(this SfListView listView) => new VisualContainer(listView);
	}
}

namespace Syncfusion.SfListView.XForms.PlatformConfiguration.iOSSpecific
{
	using Xamarin.Forms;
	using iOS = Xamarin.Forms.PlatformConfiguration.iOS;
	using ListViewControl = global::Syncfusion.ListView.XForms.SfListView;

	public static class SfListViewConfiguration
	{
		public static readonly BindableProperty BouncesProperty = BindableProperty.CreateAttached("Bounces", typeof(bool), typeof(SfListViewConfiguration), true);

		public static IPlatformElementConfiguration<iOS, ListViewControl> SetBounces(this IPlatformElementConfiguration<iOS, ListViewControl> config, bool value)
		{
			// The value is only stored, since nothing scrolls here, whereas on iOS the control
			// uses it to turn the native list's bounce on or off.
			config.Element.SetValue(BouncesProperty, value);
			return config;
		}
	}
}
