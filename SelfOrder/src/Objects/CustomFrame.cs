/*
 * Subclass of Frame that adds no members, so it behaves exactly like its base.
 */
using Xamarin.Forms;

namespace SelfOrder.Objects
{
    public class CustomFrame : Frame
    {
        public CustomFrame()
        {

        }
    }
}
