using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfOrder.Resources
{
    /// <summary>
    /// {ext:Translate Key} in XAML: the AppResources text for Key.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return AppResources.ResourceManager.GetString(Text, AppResources.Culture);
        }
    }
}
