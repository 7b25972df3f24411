using System.Threading;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    /// <summary>
    /// A template for working with asynchronous operations using tokens (also known as cancelable operations).
    /// </summary>
    public class TokenSource
    {
        public TokenSource()
        {
            this.cancellationTokenSource = new CancellationTokenSource();
        }


        /// <summary>
        /// Contains the current CancellationTokenSource.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;


        /// <summary>
        /// Gets the current CancellationTokenSource.
        /// </summary>
        public CancellationTokenSource GetCurrentCancellationTokenSource
        {
            // Read this again after CancelTokenSource; a copy taken earlier still points to the
            // cancelled source.
            get { return this.cancellationTokenSource; }
        }


        /// <summary>
        /// Cancels the current CancellationTokenSource and replaces it with a new one.
        /// </summary>
        public void CancelTokenSource()
        {
            if (this.cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }

            this.cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// a wrapper for TASK. Added as we want to be able to check whether our task was complete
        /// </summary>
        public Task Task { get; set; }
    }
}
