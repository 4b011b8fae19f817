/*
 * Popup page that builds its XAML layout on construction and stays open when its background is
 * tapped.
 */
namespace SelfOrder
{
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class LoadingDialog : global::Rg.Plugins.Popup.Pages.PopupPage
	{
		
		public LoadingDialog ()
		{
			InitializeComponent ();
			CloseWhenBackgroundIsClicked = false;
		}
	}
}
