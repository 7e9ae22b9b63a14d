/*
 * Exception for a failed channel read, carrying a ReadError code next to ChannelException's
 * message, identifier and name; the shorter constructor uses the default read-error message.
 */
using System;

namespace Agilent.Licop
{
    [Serializable]
    public class ReadException : ChannelException
    {
        private ReadError mError;

        public ReadException(ReadError error, string identifier, string name) : base(Messages.ReadError, identifier, name)
        {
            mError = error;
        }

        public ReadException(ReadError error, string message, string identifier, string name) : base(message, identifier, name)
        {
            mError = error;
        }

        public ReadError Error { get { return mError; } }
    }
}
