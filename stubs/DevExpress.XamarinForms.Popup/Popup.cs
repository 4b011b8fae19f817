// Stand-in for the DevExpress.XamarinForms.Popup package and its Android part (not served here): only the members the editors call.
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DevExpress.XamarinForms.Popup {
	/// <summary>A view shown over the page while IsOpen.</summary>
	public class DXPopup : ContentView {
		public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(DXPopup), false, BindingMode.TwoWay);
		public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
	}
}

namespace DevExpress.XamarinForms.Popup.Android {
	/// <summary>Hosts a Forms renderer's view as a popup's content; disposing it disposes the renderer.</summary>
	public class PopupContentRendererContainer : global::Android.Views.ViewGroup {
		public PopupContentRendererContainer(global::Android.Content.Context context, IVisualElementRenderer renderer) : base(context) {
			Renderer = renderer;
			AddView(renderer.View);
		}
		public IVisualElementRenderer Renderer { get; private set; }
		protected override void Dispose(bool disposing) {
			if(disposing && Renderer != null) {
				RemoveAllViews();
				Renderer.Dispose();
				Renderer = null;
			}
			base.Dispose(disposing);
		}
	}
}
