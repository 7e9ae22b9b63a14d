/*
 * Wraps a CancellationTokenSource so callers can cancel and poll one flag, with explicit casts
 * exposing the underlying token and source.
 */
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    public class ICLCancellationToken
    {
        private CancellationTokenSource tokenSource;

        public bool IsCancellationRequested { get { return tokenSource.IsCancellationRequested; } }

        public ICLCancellationToken()
        {
            tokenSource = new CancellationTokenSource();
        }

        public void Cancel()
        {
            tokenSource.Cancel();
        }

        /// <summary>
        /// Each cast returns a token of the same source, cancelled once Cancel is called.
        /// </summary>
        public static explicit operator CancellationToken(ICLCancellationToken iclToken)
        {
            return iclToken.tokenSource.Token;
        }

        public static explicit operator CancellationTokenSource(ICLCancellationToken iclToken)
        {
            return iclToken.tokenSource;
        }
    }
}
