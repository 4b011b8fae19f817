/*
 * Keeps a row of chips in step with a data source. Setting ItemsSource rebuilds the chips, and a
 * source that raises CollectionChanged is then followed item by item. Every change of the chips
 * list reaches OnChipsListChanged, which compares it with the last snapshot, moves chip
 * subscriptions and layout children to match, and raises one internal event. An input group's
 * editor is added first and ends up after the chips, because each chip is inserted at its own
 * index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DevExpress.XamarinForms.Editors.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
	internal delegate void InternalChipChangedHandler(object sender, InternalChipChangedEventArgs e);
	internal class InternalChipChangedEventArgs : EventArgs {
		/// <summary>
		/// The index is the list position the change reported; a reset has no index and raises
		/// ChipsReset instead.
		/// </summary>
		public InternalChipChangedEventArgs(int chipIndex) {
			ChipIndex = chipIndex;
		}
		public int ChipIndex { get; }
	}
	partial class ChipsCollection {
		/// <summary>
		/// Every insertion goes through OnAddingNew with the chip, so Add and Insert refuse a chip
		/// that is already in the collection.
		/// </summary>
		protected override void InsertItem(int index, Chip item) {
			// Raised before the base insert, so the chip is not yet in the list when the check
			// runs.
			OnAddingNew(new AddingNewEventArgs(item));
			base.InsertItem(index, item);
		}
	}
	/// <summary>
	/// Shows one chip per item of ItemsSource (the item is the chip's BindingContext) and keeps them
	/// in step with the source. The chips are also this layout's children, followed by any editor
	/// of the group.
	/// </summary>
	public class ChipGroup : StackLayout {
		/// <summary>
		/// Forms calls propertyChanged only for a different value, so assigning the same source
		/// again does not rebuild.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChipGroup), null,
			propertyChanged: (b, o, n) => ((ChipGroup)b).OnItemsSourceChanged((IEnumerable)n));
		public static readonly BindableProperty IsMultilineProperty = BindableProperty.Create(nameof(IsMultiline), typeof(bool), typeof(ChipGroup), true);
		public static readonly BindableProperty HorizontalSpacingProperty = BindableProperty.Create(nameof(HorizontalSpacing), typeof(double), typeof(ChipGroup), 0.0);
		public static readonly BindableProperty VerticalSpacingProperty = BindableProperty.Create(nameof(VerticalSpacing), typeof(double), typeof(ChipGroup), 0.0);
		public static readonly BindableProperty IsScrollBarVisibleProperty = BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(ChipGroup), false);

		readonly ChipsCollection chips = new ChipsCollection();
		/// <summary>
		/// Snapshot of the chips at the last sync; OnChipsListChanged compares the list against it.
		/// </summary>
		List<Chip> knownChips = new List<Chip>();
		/// <summary>
		/// Kept apart from the bindable value so that it can read null during a rebuild.
		/// </summary>
		IEnumerable itemsSource;
		ChipGroupStyle defaultThemeStyle;

		internal event InternalChipChangedHandler ChipAdded;
		internal event InternalChipChangedHandler ChipRemoved;
		internal event InternalChipChangedHandler ChipReplaced;
		internal event EventHandler ChipsReset;

		public ChipGroup() {
			Orientation = StackOrientation.Horizontal;
			chips.ListChanged += OnChipsListChanged;
			chips.BeforeChipWillBeRemoved += (sender, e) => OnChipWillBeRemoved(sender, e);
			if(this is InputChipGroup input)
				Children.Add(input.InnerEditor);
		}
		/// <summary>
		/// Reads as the data whose chips are built: null while the chips are being rebuilt, so that
		/// selection read from the data waits until every chip exists.
		/// </summary>
		public IEnumerable ItemsSource {
			get { return itemsSource; }
			set { SetValue(ItemsSourceProperty, value); }
		}
		public IList<Chip> Chips { get { return chips; } }
		public bool IsMultiline {
			get { return (bool)GetValue(IsMultilineProperty); }
			set { SetValue(IsMultilineProperty, value); }
		}
		public double HorizontalSpacing {
			get { return (double)GetValue(HorizontalSpacingProperty); }
			set { SetValue(HorizontalSpacingProperty, value); }
		}
		public double VerticalSpacing {
			get { return (double)GetValue(VerticalSpacingProperty); }
			set { SetValue(VerticalSpacingProperty, value); }
		}
		public bool IsScrollBarVisible {
			get { return (bool)GetValue(IsScrollBarVisibleProperty); }
			set { SetValue(IsScrollBarVisibleProperty, value); }
		}
		internal ChipGroupStyle DefaultThemeStyle {
			get { return defaultThemeStyle ?? (defaultThemeStyle = CreateDefaultThemeStyle()); }
		}
		protected virtual ChipGroupStyle CreateDefaultThemeStyle() {
			return new ChipGroupStyle(this);
		}
		internal void OnThemeChanged() {
			UpdateAllColors();
		}
		protected virtual void UpdateAllColors() {
		}
		protected virtual void OnItemsSourceChanged(IEnumerable newSource) {
			// Unsubscribing first keeps a rebuild of the same source, from the default case below,
			// from subscribing twice.
			if(itemsSource is INotifyCollectionChanged oldSource)
				oldSource.CollectionChanged -= OnSourceCollectionChanged;
			itemsSource = null;
			// Clearing goes through OnChipsListChanged, so the old chips lose their handlers and
			// leave the layout before any new chip is added.
			chips.Clear();
			if(newSource != null)
				foreach(object item in newSource)
					chips.Add(GenerateChipFromData(item));
			itemsSource = newSource;
			if(newSource is INotifyCollectionChanged source)
				source.CollectionChanged += OnSourceCollectionChanged;
		}
		void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			switch(e.Action) {
				case NotifyCollectionChangedAction.Add:
					// Items are inserted in order from NewStartingIndex: two items at 2 become
					// chips 2 and 3.
					for(int i = 0; i < e.NewItems.Count; i++)
						chips.Insert(e.NewStartingIndex + i, GenerateChipFromData(e.NewItems[i]));
					break;
				case NotifyCollectionChangedAction.Remove:
					// Each removal shifts the later chips down, so the same index is removed again
					// each time. For example, three items from 1 remove the chips at 1, 2 and 3.
					for(int i = 0; i < e.OldItems.Count; i++)
						chips.RemoveAt(e.OldStartingIndex);
					break;
				case NotifyCollectionChangedAction.Replace:
					// Puts a chip built from the first new item in place of the chip at that
					// index.
					chips[e.NewStartingIndex] = GenerateChipFromData(e.NewItems[0]);
					break;
				default:
					// Reset, Move and any other action rebuild every chip from the current source.
					OnItemsSourceChanged(itemsSource);
					break;
			}
		}
		protected virtual Chip GenerateChipFromData(object item) {
			// The item becomes the chip's BindingContext before its text and other properties are
			// applied.
			Chip chip = new Chip { BindingContext = item };
			UpdateChipDataProperties(item, chip);
			ApplyChipProperties(chip);
			return chip;
		}
		protected virtual void UpdateChipDataProperties(object item, Chip chip) {
			// A null item gives a null text.
			chip.Text = item?.ToString();
		}
		protected virtual void ApplyChipProperties(Chip chip) {
		}
		protected void ApplyActualPropertyValue(Chip chip, BindableProperty property, object value) {
			chip.SetValue(property, value);
		}
		protected void ApplyToChips(Action<Chip> action) {
			foreach(Chip chip in chips)
				action(chip);
		}
		protected virtual void ChipTapHandler(object sender, EventArgs e) {
		}
		protected virtual void SubscribeOnChipEvents(Chip chip) {
			chip.Tap += ChipTapHandler;
		}
		protected virtual void UnsubscribeFromChipEvents(Chip chip) {
			chip.Tap -= ChipTapHandler;
		}
		internal virtual void OnChipWillBeRemoved(object sender, InternalChipChangedEventArgs e) {
		}
		protected void ExecuteCommand(ICommand command, object parameter) {
			// A null command, or one whose CanExecute refuses, runs nothing.
			if(command != null && command.CanExecute(parameter))
				command.Execute(parameter);
		}
		/// <summary>
		/// The chips list also reports its chips' own property changes; only a change of the chips
		/// themselves is passed on (event subscriptions, layout children and the wrapper's events).
		/// </summary>
		void OnChipsListChanged(object sender, ListChangedEventArgs e) {
			// The same members in the same order means the change came from inside a chip, so
			// nothing is done.
			if(knownChips.SequenceEqual(chips))
				return;
			// Except compares by reference, so a chip that only moved counts as neither removed
			// nor added and keeps its subscription.
			foreach(Chip chip in knownChips.Except(chips))
				UnsubscribeFromChipEvents(chip);
			foreach(Chip chip in chips.Except(knownChips))
				SubscribeOnChipEvents(chip);
			foreach(Chip chip in knownChips.Except(chips))
				Children.Remove(chip);
			knownChips = chips.ToList();
			// Puts each chip at its own index. For example, children [A, B, editor] with chips [A,
			// C, B] insert C at 1, giving [A, C, B, editor].
			for(int i = 0; i < chips.Count; i++)
				if(i >= Children.Count || Children[i] != chips[i]) {
					Children.Remove(chips[i]);
					Children.Insert(i, chips[i]);
				}
			// For a deletion, the index is the position the removed chip had.
			var args = new InternalChipChangedEventArgs(e.NewIndex);
			switch(e.ListChangedType) {
				case ListChangedType.ItemAdded: ChipAdded?.Invoke(this, args); break;
				case ListChangedType.ItemDeleted: ChipRemoved?.Invoke(this, args); break;
				case ListChangedType.ItemChanged: ChipReplaced?.Invoke(this, args); break;
				default: ChipsReset?.Invoke(this, EventArgs.Empty); break;
			}
		}
	}
}
