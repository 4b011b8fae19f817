/*
 * Keeps one selected chip and its data item in the two bindable properties SelectedChip and
 * SelectedItem, and keeps them in step in both directions. Each property's change handler runs its
 * sync through SelectionChangedLocker, and RaiseSelectionChanged is called only when the sync
 * returns true. While ItemsSource is null, a selection is held in the pending fields and returns
 * false. OnItemsSourceChanged applies the pending selection once the chips are rebuilt. Chip taps
 * reach ChipSelectionChangedHandler, which clears the previous chip before storing the new one.
 */
using System.Collections;
using System.Linq;
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;
namespace DevExpress.XamarinForms.Editors {
	public class ChoiceChipGroup : SelectableChipGroup {
		static readonly BindableRegistrar<ChoiceChipGroup> builder = BindableRegistrar.New<ChoiceChipGroup>();
		public static readonly BindableProperty SelectedItemProperty = builder.Create(it => it.SelectedItem)
			.WithDefaultValue(null)
			.WhenChanged(e => e.OnSelectedItemChanged())
			.AsProperty();
		public static readonly BindableProperty SelectedChipProperty = builder.Create(it => it.SelectedChip)
		   .WithDefaultValue(null)
		   .WhenChanged(e => e.OnSelectedChipChanged())
		   .AsProperty();
		protected Locker SelectionChangedLocker;
		object pendingSelectedItem;
		Chip pendingSelectedChip;
		internal new Themes.ChoiceChipGroupStyle DefaultThemeStyle { get { return (Themes.ChoiceChipGroupStyle)base.DefaultThemeStyle; } }
		public ChoiceChipGroup() {
			this.defaultThemeStyle = new Themes.ChoiceChipGroupStyle(this);
			SelectionChangedLocker = new Locker();
		}
		protected override Themes.ChipGroupStyle CreateDefaultThemeStyle() {
			return new Themes.ChoiceChipGroupStyle(this);
		}
		public Chip SelectedChip {
			get { return (Chip)GetValue(ChoiceChipGroup.SelectedChipProperty); }
			set { SetValue(ChoiceChipGroup.SelectedChipProperty, value); }
		}
		public object SelectedItem {
			get { return GetValue(ChoiceChipGroup.SelectedItemProperty); }
			set { SetValue(ChoiceChipGroup.SelectedItemProperty, value); }
		}
		/// <summary>
		/// Selection is cleared before the base rebuilds chips, so no chip from the old source
		/// stays selected; any pending selection, which the clearing would drop, is kept aside and
		/// applied only after the new chips exist.
		/// </summary>
		protected override void OnItemsSourceChanged(IEnumerable newSource) {
			object pendingItem = pendingSelectedItem;
			Chip pendingChip = pendingSelectedChip;
			SelectedChip = null;
			SelectedItem = null;
			pendingSelectedItem = pendingItem;
			pendingSelectedChip = pendingChip;
			base.OnItemsSourceChanged(newSource);
			if(ItemsSource == null)
				return;
			if(pendingSelectedChip != null)
				ApplyPendingSelectedChip();
			if(pendingSelectedItem != null)
				ApplyPendingSelectedItem();
		}
		/// <summary>
		/// Runs before the base removes the chip, while Chips[e.ChipIndex] still refers to the chip
		/// being removed; a removed selected chip clears SelectedChip.
		/// </summary>
		internal override void OnChipWillBeRemoved(object sender, InternalChipChangedEventArgs e) {
			if(SelectedChip == Chips[e.ChipIndex])
				SelectedChip = null;
			base.OnChipWillBeRemoved(sender, e);
		}
		/// <summary>
		/// A bindable property fires its change callback only when the value differs, so an equal
		/// value calls the handler directly to still synchronize and raise the event.
		/// </summary>
		void ApplyPendingSelectedItem() {
			if(SelectedItem == pendingSelectedItem)
				OnSelectedItemChanged();
			else
				SelectedItem = pendingSelectedItem;
		}
		void ApplyPendingSelectedChip() {
			if(SelectedChip == pendingSelectedChip)
				OnSelectedChipChanged();
			else
				SelectedChip = pendingSelectedChip;
		}
		protected virtual void OnSelectedChipChanged() {
			bool result = false;
			// The sync sets the paired property, whose own handler reaches this locker while it is
			// locked.
			SelectionChangedLocker.DoLockedActionIfNotLocked(() => {
				result = SynchronizeSelectionFromChip();
			});
			if(result)
				SelectionChangedLocker.DoIfNotLocked(() => RaiseSelectionChanged());
		}
		protected virtual void OnSelectedItemChanged() {
			bool result = false;
			SelectionChangedLocker.DoLockedActionIfNotLocked(() => {
				result = SynchronizeSelectionFromItem();
			});
			if(result)
				SelectionChangedLocker.DoIfNotLocked(() => RaiseSelectionChanged());
		}
		/// <summary>
		/// Example: SelectedItem set before ItemsSource gives a null foundChip and a null
		/// ItemsSource, so the item is stored as pending and false suppresses the event. Once
		/// ItemsSource is set, ApplyPendingSelectedItem sets it again and a matching chip is found.
		/// </summary>
		bool SynchronizeSelectionFromItem() {
			if(SelectedItem == null) {
				SetValueFromRenderer(ChoiceChipGroup.SelectedChipProperty, null);
				pendingSelectedChip = null;
				pendingSelectedItem = null;
				return true;
			}
			// No chip has the item yet when it is set before ItemsSource; then foundChip is null.
			Chip foundChip = Chips.FirstOrDefault(it => it.BindingContext == SelectedItem);
			if(ItemsSource == null) {
				pendingSelectedChip = foundChip;
				pendingSelectedItem = SelectedItem;
				return false;
			}
			SetValueFromRenderer(ChoiceChipGroup.SelectedChipProperty, foundChip);
			pendingSelectedChip = null;
			return true;
		}
		bool SynchronizeSelectionFromChip() {
			if(SelectedChip == null) {
				SetValueFromRenderer(ChoiceChipGroup.SelectedItemProperty, null);
				pendingSelectedChip = null;
				pendingSelectedItem = null;
				return true;
			}
			object selectedItem = SelectedChip.BindingContext;
			if(ItemsSource == null) {
				pendingSelectedChip = SelectedChip;
				pendingSelectedItem = SelectedChip?.BindingContext;
				return false;
			}
			SetValueFromRenderer(ChoiceChipGroup.SelectedItemProperty, selectedItem);
			pendingSelectedItem = null;
			return true;
		}
		protected override Chip GenerateChipFromData(object item) {
			Chip chip = base.GenerateChipFromData(item);
			chip.IsCheckIconVisible = false;
			return chip;
		}
		/// <summary>
		/// Deselects the previous chip first, so at most one chip shows as selected.
		/// </summary>
		protected override void InsertNewSelectedChip(Chip chip) {
			if(SelectedChip != null)
				SelectedChip.IsSelected = false;
			SelectedChip = chip;
		}
		protected override void ChipSelectionChangedHandler(object sender, System.EventArgs e) {
			Chip chip = sender as Chip;
			if(chip.IsSelected) {
				// The old selection is cleared inside DoLockedAction, so the IfNotLocked sync and
				// event in OnSelectedChipChanged are skipped for the step through null.
				if(SelectedChip != null || SelectedItem != null) {
					SelectionChangedLocker.DoLockedAction(() => {
						InsertNewSelectedChip(null);
					});
				}
				InsertNewSelectedChip(chip);
			}
			else {
				if(SelectedChip == chip)
					InsertNewSelectedChip(null);
			}
			base.ChipSelectionChangedHandler(sender, e);
		}
	}
}
