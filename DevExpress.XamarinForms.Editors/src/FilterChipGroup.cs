/*
 * Keeps a multi-selection as two parallel lists, selectedChips and selectedItems, where index i of
 * one matches index i of the other, ordered as the chips appear in Chips. Chip taps, ItemsSource
 * rebuilds and chip removal each update both lists together and raise SelectionChanged when they
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;
namespace DevExpress.XamarinForms.Editors {
	public class FilterChipGroup : SelectableChipGroup {
		protected List<Chip> selectedChips;
		protected readonly BindingList<object> selectedItems;
		public IReadOnlyList<Chip> SelectedChips {
			get { return selectedChips; }
		}
		public IList<object> SelectedItems {
			get { return selectedItems; }
		}
		public FilterChipGroup() {
			selectedItems = new BindingList<object>();
			selectedChips = new List<Chip>(1);
		}
		protected override Themes.ChipGroupStyle CreateDefaultThemeStyle() {
			return new Themes.SelectableChipGroupStyle(this);
		}
		protected override Chip GenerateChipFromData(object item) {
			Chip chip = base.GenerateChipFromData(item);
			chip.IsCheckIconVisible = true;
			return chip;
		}
		protected override void OnItemsSourceChanged(IEnumerable newSource) {
			base.OnItemsSourceChanged(newSource);
			// Records whether a selection existed, so clearing it alone still raises
			// SelectionChanged even if no rebuilt chip is selected.
			bool emptyGroupChanged = selectedItems.Count > 0;
			selectedChips.Clear();
			selectedItems.Clear();
			if(UpdateSelectedItems() || emptyGroupChanged) RaiseSelectionChanged();
		}
		protected bool UpdateSelectedItems() {
			bool changed = false;
			foreach(Chip chip in Chips) {
				if(chip.IsSelected && !selectedItems.Contains(chip.BindingContext)) {
					InsertNewSelectedChip(chip);
					changed = true;
				}
				if(!chip.IsSelected && selectedItems.Contains(chip.BindingContext)) {
					selectedItems.Remove(chip.BindingContext);
					selectedChips.Remove(chip);
					changed = true;
				}
			}
			// Drops chips that are no longer in the group with their items, from the last index
			// down, so each removal leaves the indices still to remove in place.
			List<int> indicesToRemove = new List<int>();
			for(int i = selectedChips.Count - 1; i >= 0; i--)
				if(!Chips.Contains(selectedChips[i]))
					indicesToRemove.Add(i);
			indicesToRemove.ForEach(it => {
				selectedChips.RemoveAt(it);
				selectedItems.RemoveAt(it);
			});
			return (changed || indicesToRemove.Count > 0);
		}
		protected override void ChipSelectionChangedHandler(object sender, System.EventArgs e) {
			Chip chip = sender as Chip;
			if(chip.IsSelected) {
				InsertNewSelectedChip(chip);
				RaiseSelectionChanged();
			}
			else {
				// Raises the event only when the chip was actually in the selection.
				if(selectedChips.Remove(chip)) {
					selectedItems.Remove(chip.BindingContext);
					RaiseSelectionChanged();
				}
			}
			base.ChipSelectionChangedHandler(sender, e);
		}
		/// <summary>
		/// Inserts right after the last already-selected item that comes before the new chip in
		/// Chips. Example: chips A,B,C,D with selection [A,C]; selecting B sees A (lastIndex 0),
		/// stops at B and inserts at 1, giving [A,B,C]; selecting D instead reaches lastIndex 1 and
		/// gives [A,C,D].
		/// </summary>
		protected override void InsertNewSelectedChip(Chip selectedChip) {
			object selectedItem = selectedChip?.BindingContext;
			int lastIndex = -1;
			foreach(Chip chip in Chips) {
				if(Equals(chip.BindingContext, selectedItem))
					break;
				if(selectedItems.Contains(chip.BindingContext))
					lastIndex = selectedItems.IndexOf(chip.BindingContext);
			}
			if(lastIndex < selectedItems.Count) {
				selectedItems.Insert(lastIndex + 1, selectedItem);
				selectedChips.Insert(lastIndex + 1, selectedChip);
			}
			else {
				selectedItems.Add(selectedItem);
				selectedChips.Add(selectedChip);
			}
		}
		/// <summary>
		/// Runs before the base removes the chip, while Chips[e.ChipIndex] still refers to it.
		/// </summary>
		internal override void OnChipWillBeRemoved(object sender, InternalChipChangedEventArgs e) {
			if(SelectedChips.Contains(Chips[e.ChipIndex])) {
				selectedChips.Remove(Chips[e.ChipIndex]);
				selectedItems.Remove(Chips[e.ChipIndex].BindingContext);
				RaiseSelectionChanged();
			}
			base.OnChipWillBeRemoved(sender, e);
		}
	}
}
