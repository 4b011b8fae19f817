// Stand-in for the Syncfusion.SfPicker.XForms package (not served here): only the members SelfOrder calls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
	public class SelectionChangedEventArgs : EventArgs
	{
		public object OldValue { get; set; }
		public object NewValue { get; set; }
	}

	// A picker dialog with one column per item of ItemsSource. The presenter shows it while IsOpen,
	// picks a value per column with SendSelection, then confirms (SendOkButtonClicked) or cancels.
	public class SfPicker : View
	{
		/// <summary>
		/// HeaderText, ColumnHeaderText and both button texts are only stored, since nothing is
		/// drawn here, whereas the control shows them in its dialog.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfPicker), null);
		public static readonly BindableProperty ColumnCountProperty = BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(SfPicker), 1);
		public static readonly BindableProperty ColumnHeaderTextProperty = BindableProperty.Create(nameof(ColumnHeaderText), typeof(object), typeof(SfPicker), null);
		public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(SfPicker), null);
		public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPicker), false, BindingMode.TwoWay);
		public static readonly BindableProperty OkButtonTextProperty = BindableProperty.Create(nameof(OkButtonText), typeof(string), typeof(SfPicker), "OK");
		public static readonly BindableProperty NoneButtonTextProperty = BindableProperty.Create(nameof(NoneButtonText), typeof(string), typeof(SfPicker), "Cancel");
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfPicker), null, BindingMode.TwoWay);

		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
		public event EventHandler<SelectionChangedEventArgs> OkButtonClicked;

		public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public int ColumnCount { get => (int)GetValue(ColumnCountProperty); set => SetValue(ColumnCountProperty, value); }
		public object ColumnHeaderText { get => GetValue(ColumnHeaderTextProperty); set => SetValue(ColumnHeaderTextProperty, value); }
		public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
		public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
		public string OkButtonText { get => (string)GetValue(OkButtonTextProperty); set => SetValue(OkButtonTextProperty, value); }
		public string NoneButtonText { get => (string)GetValue(NoneButtonTextProperty); set => SetValue(NoneButtonTextProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

		// One value per column: the selected one, or the column's first item while none is chosen.
		ObservableCollection<object> Selection()
		{
			var columns = (ItemsSource as IEnumerable)?.Cast<object>().ToList();
			var selected = SelectedItem as IList;
			var values = new ObservableCollection<object>();
			for (int i = 0; columns != null && i < columns.Count; i++)
				values.Add(selected != null && i < selected.Count ? selected[i] : (columns[i] as IEnumerable)?.Cast<object>().FirstOrDefault());
			return values;
		}

		public void SendSelection(int column, object value)
		{
			var oldValue = Selection();
			var newValue = new ObservableCollection<object>(oldValue);
			newValue[column] = value;
			SelectedItem = newValue;
			SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { OldValue = oldValue, NewValue = newValue });
		}

		public void SendOkButtonClicked()
		{
			var value = Selection();
			SelectedItem = value;
			IsOpen = false;
			OkButtonClicked?.Invoke(this, new SelectionChangedEventArgs { OldValue = value, NewValue = value });
		}

		public void SendCancelButtonClicked() => IsOpen = false;
	}
}
