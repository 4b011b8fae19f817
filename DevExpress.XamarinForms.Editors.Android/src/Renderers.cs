using System.Runtime.CompilerServices;
using Android.Content;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Editors.Android;
using DevExpress.XamarinForms.Editors.Wrappers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: InternalsVisibleTo("SelfOrder.Tests")]
[assembly: ExportRenderer(typeof(ChipGroup), typeof(ChipGroupRenderer))]
[assembly: ExportRenderer(typeof(Chip), typeof(ChipRenderer))]
[assembly: ExportRenderer(typeof(ComboBoxEdit), typeof(ComboBoxEditRenderer))]

namespace DevExpress.XamarinForms.Editors.Android {
	/// <summary>
	/// Shows an element through its wrapper: when the element is set, the wrapper gets the element
	/// and context, creates the native view, follows the element and pushes every value.
	/// </summary>
	public abstract class WrapperRenderer<TElement, TNative> : ViewRenderer<TElement, TNative> where TElement : View where TNative : global::Android.Views.View {
		BaseWrapper<TElement, TNative> wrapper;
		protected WrapperRenderer(Context context) : base(context) {
		}
		internal abstract BaseWrapper<TElement, TNative> CreateWrapper();
		protected override void OnElementChanged(ElementChangedEventArgs<TElement> e) {
			base.OnElementChanged(e);
			// A new element gets a new wrapper and native view (Setup's subscriptions end with Disconnect).
			if(wrapper != null) {
				wrapper.Disconnect();
				RemoveView(wrapper.Control);
				wrapper = null;
			}
			if(e.NewElement == null) return;
			wrapper = CreateWrapper();
			wrapper.Context = Context;
			wrapper.Element = e.NewElement;
			wrapper.Setup();
			SetNativeControl(wrapper.Control);
			wrapper.Connect();
			wrapper.UpdateAll();
		}
		protected override void Dispose(bool disposing) {
			if(disposing && wrapper != null) {
				wrapper.Disconnect();
				wrapper = null;
			}
			base.Dispose(disposing);
		}
	}
	public class ChipGroupRenderer : WrapperRenderer<ChipGroup, DevExpress.Xamarin.Android.Editors.ChipGroup> {
		public ChipGroupRenderer(Context context) : base(context) {
		}
		internal override BaseWrapper<ChipGroup, DevExpress.Xamarin.Android.Editors.ChipGroup> CreateWrapper() {
			return new BaseChipGroupWrapper<ChipGroup>();
		}
	}
	public class ComboBoxEditRenderer : WrapperRenderer<ComboBoxEdit, DevExpress.Xamarin.Android.Editors.ComboBoxEdit> {
		public ComboBoxEditRenderer(Context context) : base(context) {
		}
		internal override BaseWrapper<ComboBoxEdit, DevExpress.Xamarin.Android.Editors.ComboBoxEdit> CreateWrapper() {
			return new ComboBoxEditWrapper();
		}
	}
	/// <summary>A chip in the native group: its gestures reach the Forms chip through ChipActionImplementation.</summary>
	public class ChipRenderer : VisualElementRenderer<Chip>, DevExpress.Xamarin.Android.Editors.IChipView {
		public ChipRenderer(Context context) : base(context) {
		}
		public DevExpress.Xamarin.Android.Editors.IChipAction ChipAction { get; private set; }
		protected override void OnElementChanged(ElementChangedEventArgs<Chip> e) {
			base.OnElementChanged(e);
			ChipAction?.Dispose();
			ChipAction = e.NewElement == null ? null : new ChipActionImplementation(e.NewElement);
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				ChipAction?.Dispose();
				ChipAction = null;
			}
			base.Dispose(disposing);
		}
	}
}
