/*
 * Declares an empty public helper class that has no members.
 */
namespace SelfOrder.Helpers
{
    public class ThemeHelper
    {

    }
}
