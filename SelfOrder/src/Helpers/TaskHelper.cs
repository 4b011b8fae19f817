using System.Threading;

namespace SelfOrder.Helpers
{
    class TaskHelper
    {
        /// <summary>
        /// Cancels and disposes the source; the caller's reference is left as it is, so the caller
        /// must not use it afterward.
        /// </summary>
        public static void CancelTask(CancellationTokenSource source)
        {
            if (source != null)
            {
                source.Cancel();
                source.Dispose();
            }
        }
    }
}
