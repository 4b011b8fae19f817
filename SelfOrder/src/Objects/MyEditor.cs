/*
 * Subclass of Editor that adds no members, so it behaves exactly like its base.
 */
using Xamarin.Forms;

namespace SelfOrder.Objects
{
    public class MyEditor : Editor
    {
      

        public MyEditor()
        {

        }
    }
}
