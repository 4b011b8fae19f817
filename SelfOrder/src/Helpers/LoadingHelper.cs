/*
 * Shows a LoadingDialog popup only when no popup is open. DialogHide pops whichever popup is on
 * top, if there is one, and both calls animate.
 */
using Rg.Plugins.Popup.Services;

using System.Threading.Tasks;

using Xamarin.Forms;

namespace SelfOrder.Helpers
{
    public class LoadingHelper
    {
        public static async Task DialogShow()
        {
            if (PopupNavigation.Instance.PopupStack.Count == 0)
                await PopupNavigation.Instance.PushAsync(new LoadingDialog(), true);
        }

        public static async Task DialogHide()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
