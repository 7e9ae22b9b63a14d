/*
 * Exception for a failed channel open, carrying an OpenError code next to ChannelException's
 * message, identifier and name; the shorter constructor uses the default open-error message.
 */
using System;

namespace Agilent.Licop
{
    [Serializable]
    public class OpenException : ChannelException
    {
        private OpenError mError;

        public OpenException(OpenError error, string identifier, string name) : base(Messages.OpenError, identifier, name)
        {
            mError = error;
        }

        public OpenException(OpenError error, string message, string identifier, string name) : base(message, identifier, name)
        {
            mError = error;
        }

        public OpenError Error { get { return mError; } }
    }
}
