using System.Threading;

namespace SelfOrder.Helpers
{
    class TaskHelper
    {
        /// <summary>
        /// Cancels and disposes the source; setting the parameter to null does not clear the
        /// caller's reference, so the caller must not use it afterward.
        /// </summary>
        public static void CancelTask(CancellationTokenSource source)
        {
            if (source != null)
            {
                source.Cancel();
                source.Dispose();
                source = null;
            }
        }
    }
}
