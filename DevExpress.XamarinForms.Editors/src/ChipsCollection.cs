/*
 * Stores chips as a BindingList that rejects a chip already present by reference, and raises
 * BeforeChipWillBeRemoved before a chip is removed or overwritten. SwapItems exchanges two chips
 * without that event and without list-change notifications.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XamarinForms.Editors {
    partial class ChipsCollection : BindingList<Chip> {
        #region Events
        internal event InternalChipChangedHandler BeforeChipWillBeRemoved;
        #endregion
        #region Methods
        internal void SwapItems(int first, int second) {
            // Notifications are switched off for the swap, so SetItem skips
            // BeforeChipWillBeRemoved. The earlier setting is restored in finally, so an exception
            // cannot leave them off.
            var listChangedEvents = RaiseListChangedEvents;
            try {
                RaiseListChangedEvents = false;
                var firstValue = base[first];
                base[first] = base[second];
                base[second] = firstValue;
            }
            finally {
                RaiseListChangedEvents = listChangedEvents;
            }
        }
        protected override void SetItem(int index, Chip item) {
            if(RaiseListChangedEvents) {
                BeforeChipWillBeRemoved?.Invoke(this, new InternalChipChangedEventArgs(index));
            }
            base.SetItem(index, item);
        }
        protected override void RemoveItem(int index) {
            BeforeChipWillBeRemoved?.Invoke(this, new InternalChipChangedEventArgs(index));
            base.RemoveItem(index);
        }
        protected override void OnAddingNew(AddingNewEventArgs e) {
            // Only reference equality counts as a duplicate; Equals is not used.
            if(this.Any((it) => ReferenceEquals(it, e.NewObject))) {
                throw new InvalidOperationException("You are trying to add an item that is already present " +
                    "in the collection. This collection can only contain unique items.");
            }
            base.OnAddingNew(e);
        }
        #endregion
    }
}
