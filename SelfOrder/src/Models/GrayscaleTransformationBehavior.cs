/*
 * Attached bindable property for CachedImage views. When it is set to false, the image gains a
 * grayscale transformation whenever its binding context changes. Setting it back to true unhooks
 * that handler. Views that are not a CachedImage are ignored.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace SelfOrder.Models
{
    public static class GrayscaleTransformationBehavior
    {
        /// <summary>
        /// Defaults to true, so no handler is attached until a view explicitly sets the property to
        /// false. Xamarin.Forms invokes the callback only when the value changes.
        /// </summary>
        public static readonly BindableProperty AttachBehaviorProperty =
            BindableProperty.CreateAttached(
                "AttachBehavior",
                typeof(bool),
                typeof(GrayscaleTransformationBehavior),
                true,
                BindingMode.OneWay,
                propertyChanged: OnAttachBehaviorChanged);

        public static bool GetAttachBehavior(BindableObject view)
        {
            return (bool)view.GetValue(AttachBehaviorProperty);
        }

        public static void SetAttachBehavior(BindableObject view, bool value)
        {
            view.SetValue(AttachBehaviorProperty, value);
        }

        static void OnAttachBehaviorChanged(BindableObject view, object oldValue, object newValue)
        {
            var cachedImage = view as CachedImage;
            if (cachedImage == null)
            {
                return;
            }

            // The handler is one static method, so the -= below removes the one that false added.
            var attachBehavior = (bool)newValue;
            if (!attachBehavior)
            {
                cachedImage.BindingContextChanged += AddGrayscale;
            }
            else
            {
                cachedImage.BindingContextChanged -= AddGrayscale;
            }
        }

        /// <summary>
        /// Each time it fires, this appends a new GrayscaleTransformation to the sender's
        /// Transformations list. The sender is cast directly, relying on it being the CachedImage
        /// the handler was attached to.
        /// </summary>
        static void AddGrayscale(object sender, EventArgs e)
        {
            var grayscaleTransformation = new GrayscaleTransformation();
            ((CachedImage)sender).Transformations.Add(grayscaleTransformation);
        }
    }
}
