/*
 * Exception for a failed channel write, carrying a WriteError code next to ChannelException's
 * message, identifier and name; the shorter constructor uses the default write-error message.
 */
using System;

namespace Agilent.Licop
{
    [Serializable]
    public class WriteException : ChannelException
    {
        private WriteError mError;

        public WriteException(WriteError error, string identifier, string name) : base(Messages.WriteError, identifier, name)
        {
            mError = error;
        }

        public WriteException(WriteError error, string message, string identifier, string name) : base(message, identifier, name)
        {
            mError = error;
        }

        public WriteError Error { get { return mError; } }
    }
}
