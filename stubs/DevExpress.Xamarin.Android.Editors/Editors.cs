// Stand-in for DevExpress's native Android editors (DevExpress.Xamarin.Android.Editors, not served here): only the members the Forms wrappers call, plus Send* methods that act as the user's touches.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace DevExpress.Xamarin.Android.Editors {
	public enum CheckEditValue { CheckEditValueUnchecked, CheckEditValueChecked, CheckEditValueIndeterminate }
	public enum CheckBoxPosition { Left, Right, Top, Bottom }

	/// <summary>Supplies the chip group's views by index.</summary>
	public interface IChipItemViewProvider : global::Android.Runtime.IJavaObject {
		int ItemCount { get; }
		View GetViewByIndex(int index);
		int GetViewTypeByIndex(int index);
		void CheckView(View view, int index);
		void RecycleView(View view, int index, int viewType);
		void UpdateView(View view, int index);
	}
	/// <summary>A chip's gestures; true marks a gesture handled.</summary>
	public interface IChipAction : global::Android.Runtime.IJavaObject {
		bool OnCloseIconTap();
		bool OnSingleTapConfirmed();
		bool OnDoubleTap();
		bool OnLongPress();
		bool OnSingleTapUp();
		void OnSizeChanged();
	}
	/// <summary>A chip view in the group that takes gestures.</summary>
	public interface IChipView {
		IChipAction ChipAction { get; }
	}

	/// <summary>Lays out the provider's views as chips (in rows when Multiline, else one scrolling row) and passes touches on to each chip's action.</summary>
	public class ChipGroup : ViewGroup {
		IChipItemViewProvider provider;
		public ChipGroup(Context context) : base(context) {
		}
		public IChipItemViewProvider Provider {
			get => provider;
			set {
				provider = value;
				UpdateItems();
			}
		}
		public int HorizontalItemSpacing { get; set; }
		public int VerticalItemSpacing { get; set; }
		public bool Multiline { get; set; }
		public bool ScrollBarVisible { get; set; }
		/// <summary>Asks the provider again for every view.</summary>
		public void UpdateItems() {
			RemoveAllViews();
			for(int i = 0; i < (provider?.ItemCount ?? 0); i++) {
				var view = provider.GetViewByIndex(i);
				AddView(view);
				provider.UpdateView(view, i);
			}
		}
		IChipAction Action(int index) => (GetChildAt(index) as IChipView)?.ChipAction;
		/// <summary>A tap as Android's gesture detector reports it: tap up, then, with no second tap, the confirmed single tap.</summary>
		public void SendTap(int index) {
			Action(index)?.OnSingleTapUp();
			Action(index)?.OnSingleTapConfirmed();
		}
		public void SendDoubleTap(int index) {
			Action(index)?.OnSingleTapUp();
			Action(index)?.OnDoubleTap();
		}
		public void SendLongPress(int index) => Action(index)?.OnLongPress();
		public void SendRemoveIconTap(int index) => Action(index)?.OnCloseIconTap();
	}

	public class DropDownStateChangedEventArgs : EventArgs {
		public DropDownStateChangedEventArgs(bool isDropDownOpened) {
			IsDropDownOpened = isDropDownOpened;
		}
		public bool IsDropDownOpened { get; }
	}

	/// <summary>
	/// An edit box with prefix/suffix (affixes) and a drop-down icon; the drop-down shows the
	/// owner's collection view. With FilterEnabled, typed text is reported as filter text.
	/// </summary>
	public class ComboBoxEdit : TextView {
		public interface IFormatter : global::Android.Runtime.IJavaObject {
			string Format(Java.Lang.Object item);
		}
		public class SelectedItemChangedEventArgs : EventArgs {
			public SelectedItemChangedEventArgs(int selectedIndex) {
				SelectedIndex = selectedIndex;
			}
			public int SelectedIndex { get; }
		}
		public class FilterTextChangedEventArgs : EventArgs {
			public FilterTextChangedEventArgs(ICharSequence filterText) {
				FilterText = filterText;
			}
			public ICharSequence FilterText { get; }
		}
		public ComboBoxEdit(Context context) : base(context) {
			AffixTextSize = ToPixels(ComplexUnitType.Sp, 14);
		}
		public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;
		public event EventHandler<DropDownStateChangedEventArgs> DropDownStateChange;
		public event EventHandler<FilterTextChangedEventArgs> FilterTextChanged;

		public IFormatter Formatter { get; set; }
		public DevExpress.Xamarin.Android.Utils.PopupManagers.ICollectionViewOwner CollectionViewOwner { get; set; }
		public bool FilterEnabled { get; set; }
		public bool KeepFocusOnItemSelection { get; set; }
		public bool DropDownIconVisible { get; set; } = true;
		public Drawable DropDownIcon { get; set; }
		public int DropDownIconColor { get; set; }
		public int DisabledDropDownIconColor { get; set; }
		public int DropDownBackgroundColor { get; set; }
		public string Prefix { get; set; }
		public string Suffix { get; set; }
		public int AffixColor { get; set; }
		public int DisabledAffixColor { get; set; }
		public Typeface AffixTypeface { get; set; } = Typeface.Default;
		/// <summary>In pixels.</summary>
		public float AffixTextSize { get; private set; }
		/// <summary>In pixels.</summary>
		public float AffixIndent { get; private set; }
		public bool IsDropDownOpened { get; private set; }
		/// <summary>What the open drop-down shows (the owner's collection view), null when closed.</summary>
		public View DropDownView { get; private set; }

		float ToPixels(ComplexUnitType unit, float value) {
			// Sp scales with the user's font size, which is 1 here, so it converts like Dip.
			return unit == ComplexUnitType.Px ? value : value * Context.Resources.DisplayMetrics.Density;
		}
		public void SetAffixTextSize(ComplexUnitType unit, float size) => AffixTextSize = ToPixels(unit, size);
		public void SetAffixIndent(float indent, ComplexUnitType unit) => AffixIndent = ToPixels(unit, indent);
		/// <summary>Shows the owner's selection as the text.</summary>
		public void RefreshDisplayText() {
			RefreshDisplayText(CollectionViewOwner != null && CollectionViewOwner.HasValue ? CollectionViewOwner.SelectedItemTextFormatted?.ToString() : string.Empty);
		}
		public void RefreshDisplayText(string text) {
			Text = text;
		}
		public void ShowDropDown() {
			if(IsDropDownOpened) return;
			IsDropDownOpened = true;
			DropDownView = CollectionViewOwner?.CollectionView;
			CollectionViewOwner?.EnsureSelectionVisible();
			DropDownStateChange?.Invoke(this, new DropDownStateChangedEventArgs(true));
		}
		public void DismissDropDown() {
			if(!IsDropDownOpened) return;
			IsDropDownOpened = false;
			DropDownView = null;
			DropDownStateChange?.Invoke(this, new DropDownStateChangedEventArgs(false));
		}
		/// <summary>The user types: with filtering on, the text is reported as filter text and the drop-down opens.</summary>
		public void SendText(string text) {
			Text = text;
			if(!FilterEnabled) return;
			FilterTextChanged?.Invoke(this, new FilterTextChangedEventArgs(new Java.Lang.String(text)));
			ShowDropDown();
		}
		/// <summary>The user picks the drop-down's item at index: the text shows it formatted, the list closes.</summary>
		public void SendSelection(int index, Java.Lang.Object item) {
			Text = Formatter?.Format(item) ?? string.Empty;
			SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(index));
			DismissDropDown();
		}
	}
}

namespace DevExpress.Xamarin.Android.Utils.PopupManagers {
	/// <summary>What a drop-down asks of the editor that owns its list.</summary>
	public interface ICollectionViewOwner : global::Android.Runtime.IJavaObject {
		View CollectionView { get; }
		ICharSequence SelectedItemTextFormatted { get; }
		bool HasValue { get; }
		void ClearValue();
		void EnsureSelectionVisible();
		bool IsDataSourceEmpty { get; }
	}
}
