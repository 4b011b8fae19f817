/*
 * Declares a single call that returns a status bar height as an integer.
 */
namespace SelfOrder.Objects
{
    public interface IStatusBar
    {
        int GetHeight();
    }
}
