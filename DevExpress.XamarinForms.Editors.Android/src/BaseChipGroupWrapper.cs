/*
 * Connects a Xamarin.Forms chip group element to a native Android chip group, and maps native
 * gestures back to chips. Setup creates the view provider and subscribes to its ViewChanged event,
 * so Setup must run before Connect or Disconnect. Connect hooks the provider to the element's chip
 * events, installs it as the native control's Provider, then pushes every handled setting to the
 * control. When chips change, the provider raises ViewChanged and the control reloads its items
 * through ItemCount and GetViewByIndex. Removal, replacement and reset also dispose the cached
 * renderers of chips that have left the collection.
 */
using Android.Content;
using DevExpress.XamarinForms.Editors.Android;
using DevExpress.Xamarin.Android.Editors;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Platform.Android;

namespace DevExpress.XamarinForms.Editors.Wrappers {
	public class BaseChipGroupWrapper<T> : BaseWrapper<T, DevExpress.Xamarin.Android.Editors.ChipGroup> where T : Editors.ChipGroup {
		/// <summary>
		/// Created in Setup; Connect, Disconnect and OnViewProviderViewChanged depend on it, so it
		/// is null until Setup has run.
		/// </summary>
		internal CGViewProvider<T> viewProvider;

		public override void Connect() {
			base.Connect();
			viewProvider.Connect();
			// The provider is assigned only when it differs, so a repeated Connect leaves the
			// control's existing provider in place.
			if(Control.Provider != viewProvider) {
				Control.Provider = viewProvider;
			}
			// Runs after the provider is installed, so every handled property is pushed once on
			// each connect.
			AssignProperties();
		}

		public override void Disconnect() {
			base.Disconnect();
			viewProvider.Disconnect();
		}

		public override DevExpress.Xamarin.Android.Editors.ChipGroup CreateNativeView() {
			return new DevExpress.Xamarin.Android.Editors.ChipGroup(Context);
		}

		public override void Setup() {
			base.Setup();
			viewProvider = CreateViewProvider(Context);
			viewProvider.ViewChanged += OnViewProviderViewChanged;
		}

		public override void UpdateAll() {
			base.UpdateAll();
			// Called before AssignProperties, so the theme-derived values are read after the
			// element has handled the theme change.
			Element.OnThemeChanged();
			AssignProperties();
		}

		internal virtual CGViewProvider<T> CreateViewProvider(global::Android.Content.Context context) {
			return new CGViewProvider<T>(this, context);
		}

		void OnViewProviderViewChanged(object sender, EventArgs e) {
			// The control may be null when the event fires, and then nothing is updated.
			Control?.UpdateItems();
		}
		public override void UpdateValue(string property) {
			base.UpdateValue(property);
			ApplyPropertyChange(property);
		}
		void AssignProperties() {
			// Every public instance property name of T goes through ApplyPropertyChange; names
			// that no case handles do nothing. Overrides in derived wrappers also receive each
			// name.
			var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
			foreach(var property in properties)
				ApplyPropertyChange(property.Name);
		}
		/// <summary>
		/// Maps a changed property name to the native setter that applies it; names not listed here
		/// are ignored.
		/// </summary>
		protected virtual void ApplyPropertyChange(string propertyName) {
			switch(propertyName) {
				case "BackgroundColor": AssignBackgroundColor(); break;
				case "IsMultiline": AssignLayoutMode(); break;
				case "Padding": AssignPadding(); break;
				case "HorizontalSpacing": AssignHorizontalSpacing(); break;
				case "VerticalSpacing": AssignVerticalSpacing(); break;
				case "IsScrollBarVisible": AssignScrollBarVisible(); break;
			}
		}
		void AssignBackgroundColor() {
			// The colour comes from the theme style's actual value, not from the element's own
			// BackgroundColor.
			Control.SetBackgroundColor(Element.DefaultThemeStyle.ActualBackgroundColor.ToAndroid());
		}
		void AssignVerticalSpacing() {
			// DXToPixels gives a floating-point size and the int cast drops the fraction, so 10.7
			// pixels becomes 10; the same applies to the spacing and padding setters.
			Control.VerticalItemSpacing = (int)Context.DXToPixels(Element.DefaultThemeStyle.ActualVerticalSpacing);
		}
		void AssignHorizontalSpacing() {
			Control.HorizontalItemSpacing = (int)Context.DXToPixels(Element.DefaultThemeStyle.ActualHorizontalSpacing);
		}
		void AssignPadding() {
			var thickness = Element.DefaultThemeStyle.ActualPadding;
			Control.SetPadding(
				(int)Context.DXToPixels(thickness.Left),
				(int)Context.DXToPixels(thickness.Top),
				(int)Context.DXToPixels(thickness.Right),
				(int)Context.DXToPixels(thickness.Bottom)
			);

		}
		void AssignLayoutMode() {
			Control.Multiline= Element.DefaultThemeStyle.ActualIsMultiline;
		}
		void AssignScrollBarVisible() {
			// Unlike the other setters, this reads the element property directly instead of the
			// theme style.
			Control.ScrollBarVisible = Element.IsScrollBarVisible;
		}
	}
	/// <summary>
	/// Supplies chip views to the native control. The control reads ItemCount and asks for views by
	/// index, and each chip gets a Forms renderer that is created once and then reused.
	/// </summary>
	class CGViewProvider<T> : Java.Lang.Object, IChipItemViewProvider where T : ChipGroup {
		protected T ChipGroup;
		/// <summary>
		/// Cache of renderers keyed by chip; entries leave only through RemoveUnusedRenderers,
		/// which disposes them.
		/// </summary>
		readonly System.Collections.Generic.Dictionary<Chip, global::Xamarin.Forms.Platform.Android.IVisualElementRenderer> chipRenderers;
		readonly BaseChipGroupWrapper<T> wrapper;
		protected readonly global::Android.Content.Context context;
		/// <summary>
		/// Null entries are skipped, and the count is 0 before InitView has set ChipGroup.
		/// </summary>
		public virtual int ItemCount => ChipGroup?.Chips.Where((it) => it != null).Count() ?? 0;

		internal event EventHandler ViewChanged;
		public CGViewProvider(BaseChipGroupWrapper<T> wrapper, global::Android.Content.Context context) {
			this.context = context;
			this.wrapper = wrapper;
			chipRenderers = new System.Collections.Generic.Dictionary<Chip, global::Xamarin.Forms.Platform.Android.IVisualElementRenderer>();
		}
		public void Connect() {
			InitView(wrapper.Element);
		}
		public void Disconnect() {
			// Only the event handlers are removed; ChipGroup and the cached renderers stay as they
			// are.
			UnsubscribeFromCGEvents(wrapper.Element);
		}
		internal virtual void InitView(T chipGroup) {
			this.ChipGroup = chipGroup;
			SubscribeOnCGEvents(ChipGroup);
		}
		global::Xamarin.Forms.Platform.Android.IVisualElementRenderer GetRendererForChip(Chip chip) {
			// Creates and registers a Forms renderer for the chip. The casts below throw if the
			// renderer is not a ViewGroup, and turning clipping off lets chip content draw outside
			// its bounds.
			var rendererChip = global::Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(chip, context);
			global::Xamarin.Forms.Platform.Android.Platform.SetRenderer(chip, rendererChip);
			((global::Android.Views.ViewGroup)rendererChip).SetClipChildren(false);
			((global::Android.Views.ViewGroup)rendererChip).SetClipToPadding(false);
			chip.Parent = ChipGroup;
			return rendererChip;
		}
		void OnChipAdded(object sender, InternalChipChangedEventArgs e) {
			// Only notifies the control; the new chip's renderer is created later, when the
			// control asks for its view.
			ViewChanged?.Invoke(this, EventArgs.Empty);
		}
		void SubscribeOnCGEvents(T chipGroup) {
			chipGroup.ChipAdded += OnChipAdded;
			chipGroup.ChipRemoved += OnChipRemoved;
			chipGroup.ChipsReset += OnChipsReset;
			chipGroup.ChipReplaced += OnChipReplaced;
		}

		void OnChipReplaced(object sender, InternalChipChangedEventArgs e) {
			ViewChanged?.Invoke(this, EventArgs.Empty);
			RemoveUnusedRenderers();
		}

		void UnsubscribeFromCGEvents(T chipGroup) {
			chipGroup.ChipAdded -= OnChipAdded;
			chipGroup.ChipRemoved -= OnChipRemoved;
			chipGroup.ChipsReset -= OnChipsReset;
			chipGroup.ChipReplaced -= OnChipReplaced;
		}

		void OnChipsReset(object sender, EventArgs e) {
			ViewChanged?.Invoke(this, EventArgs.Empty);
			// After a reset, as after a removal, the renderers of the old chips are disposed.
			RemoveUnusedRenderers();
		}

		void OnChipRemoved(object sender, InternalChipChangedEventArgs e) {
			ViewChanged?.Invoke(this, EventArgs.Empty);
			RemoveUnusedRenderers();
		}

		void RemoveUnusedRenderers() {
			// The keys are copied with ToList because removing from a dictionary while enumerating
			// its Keys throws. For example, with cached chips A, B and C and a collection now
			// holding A and C, only B's renderer is removed and disposed.
			var unusedRenderers = chipRenderers.Keys.Where((it) => !ChipGroup.Chips.Contains(it)).ToList();
			foreach(var item in unusedRenderers) {
				global::Xamarin.Forms.Platform.Android.IVisualElementRenderer chipRenderer = chipRenderers[item];
				chipRenderers.Remove(item);
				chipRenderer?.Dispose();
			}
		}

		/// <summary>
		/// Does nothing; each view is bound to its chip through the renderer cache, so no rebinding
		/// is needed here, and the same holds for RecycleView and UpdateView.
		/// </summary>
		public void CheckView(global::Android.Views.View view, int index) {
		}

		public virtual global::Android.Views.View GetViewByIndex(int index) {
			// The index counts the chips without null entries, as ItemCount does, and must be in range.
			var chip = ChipGroup.Chips.Where((it) => it != null).ElementAt(index);
			// A cached renderer is reused; otherwise one is created and stored under the chip.
			if(!chipRenderers.TryGetValue(chip, out var renderer)) {
				renderer = GetRendererForChip(chip);
				chipRenderers.Add(chip, renderer);
			}
			return renderer.View;
		}

		public virtual int GetViewTypeByIndex(int index) {
			// Every chip uses the same view type, 0.
			return 0;
		}

		public void RecycleView(global::Android.Views.View view, int index, int viewType) {
		}

		public void UpdateView(global::Android.Views.View view, int index) {
		}
	}
	/// <summary>
	/// Forwards native gesture callbacks to the chip's own events. Returning true marks a gesture
	/// as handled. OnSingleTapConfirmed returns false and raises nothing, because taps are raised
	/// from OnSingleTapUp.
	/// </summary>
	class ChipActionImplementation : Java.Lang.Object, IChipAction {
		readonly Chip chip;
		public ChipActionImplementation(Chip chip) {
			this.chip = chip;
		}
		public bool OnCloseIconTap() {
			chip.RaiseRemoveIconClicked();
			return true;
		}

		public bool OnSingleTapConfirmed() {
			return false;
		}

		public bool OnDoubleTap() {
			chip.RaiseDoubleTap();
			return true;
		}

		public bool OnLongPress() {
			chip.RaiseLongPress();
			return true;
		}

		public bool OnSingleTapUp() {
			chip.RaiseTap();
			return true;
		}
		public void OnSizeChanged() {
			chip.NativeSizeChanged();
		}
	}
}
