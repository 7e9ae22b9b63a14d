#region Using directives

using System.Collections.Generic;

using Agilent.LabDeviceToolkit.IO;

#endregion

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// Base class for all rich LC reply types.
    /// It expose all information included in one or multiple lower level Agilent.LabDeviceToolkit.IO.LCReplyData objects.
    public class ICL_Reply
    {
        public enum MethodResult { Succeeded, Error, Timeout }

        private MethodResult _Result;
        private string _ErrorMessage;
        /// <summary>
        /// Created on the first AddReply. It stays null while no reply has been added.
        /// </summary>
        private List<LCReplyData> _DevDrvReplies;


        /// Constructor of Agilent.LabDeviceToolkit.LC.InstrumentControl. ICL_Reply class.
        public ICL_Reply()
        {
            _Result = MethodResult.Succeeded;
            _ErrorMessage = "";
        }

        /// Returns the result of the operation associated with this ICL_Reply object.
        public MethodResult Result
        {
            get
            {
                return _Result;
            }
        }

        public static implicit operator bool(ICL_Reply reply) => reply.Succeeded;

        /// Returns true if the result of the operation associated with this ICL_Reply object has been succesful.
        public bool Succeeded
        {
            get
            {
                return _Result == MethodResult.Succeeded;
            }
        }

        /// Returns the current error message associated with this ICL_Reply. This property can be empty depending on the nature of the reply.
        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
        }

        /// Returns the code number associated with the last message received from the Instrument Control layer.
        public int ErrorCode
        {
            // Returns 0 when no reply has been accumulated, so 0 does not always come from the
            // instrument.
            get
            {
                return _DevDrvReplies != null && _DevDrvReplies.Count > 0 ? _DevDrvReplies[_DevDrvReplies.Count - 1].CodeNumber : 0;
            }

        }

        /// Returns the last receivedLCReplyData reply that has been accumulated in this ICL_Reply instance.
        public LCReplyData LCReply
        {
            get
            {
                return _DevDrvReplies != null && _DevDrvReplies.Count > 0 ? _DevDrvReplies[_DevDrvReplies.Count - 1] : null;
            }
        }

        internal void AddReply(LCReplyData repData)
        {
            if (_DevDrvReplies == null)
            {
                _DevDrvReplies = new List<LCReplyData>();
            }

            _DevDrvReplies.Add(repData);

            // Other reply types leave Result and ErrorMessage as they are. An earlier Error or
            // Timeout is therefore kept.
            switch (repData.Type)
            {
                case LCReplyData.ReplyType.ReplyError:
                    _Result = MethodResult.Error;
                    // The message is replaced, not appended. If the localized description is
                    // empty, the code number is used instead, e.g. "31006".
                    _ErrorMessage = repData.CodeDescriptionLocalized;
                    if (string.IsNullOrEmpty(_ErrorMessage))
                        _ErrorMessage = repData.CodeNumber.ToString();
                    break;
                case LCReplyData.ReplyType.ReplyTimeout:
                    _Result = MethodResult.Timeout;
                    _ErrorMessage = Strings.ErrTimeout;
                    break;
                case LCReplyData.ReplyType.ReplyImpossible:
                    _Result = MethodResult.Error;
                    _ErrorMessage = Strings.ErrSendImpossible;
                    break;
            }

        }

        // Adds an error to this reply if Succeeded is still true
        public void AddError(string errorMsg, bool onlyOnSuccessState = true)
        {
            // Passing false overrides an existing Timeout or Error and still appends the message.
            if (Succeeded || !onlyOnSuccessState)
            {
                _Result = MethodResult.Error;
                AddDelimitedErrorMessage(errorMsg);
            }
        }

        private void AddDelimitedErrorMessage(string errorMsg)
        {
            // Messages are joined with "; ", e.g. "A" then "B" gives "A; B".
            if (string.IsNullOrEmpty(ErrorMessage))
                _ErrorMessage = errorMsg;
            else
                _ErrorMessage = _ErrorMessage + "; " + errorMsg;
        }

        /// <summary>
        /// Replaces the whole message without touching Result.
        /// </summary>
        public void SetErrorMessage(string errorMsg)
        {
            _ErrorMessage = errorMsg;
        }

        /// Adds a timeout to this reply if Succeeded is still true
        public void AddTimeout(string errorMsg, bool onlyOnSuccessState = true)
        {
            // Same gating as AddError, but the state is set to Timeout.
            if (Succeeded || !onlyOnSuccessState)
            {
                _Result = MethodResult.Timeout;
                AddDelimitedErrorMessage(errorMsg);
            }
        }

        /// Returns the current error message associated with this ICL_Reply object.
        public override string ToString()
        {
            return _ErrorMessage;
        }

        /// Override of the true operator provided for convenience. Can be used to test if the method was successful (and therefore replace the usage of the property Succeeded).
        public static bool operator true(ICL_Reply reply)
        {
            return reply.Succeeded;
        }

        /// Override of the false operator provided for convenience.
        public static bool operator false(ICL_Reply reply)
        {
            return reply.Succeeded;
        }

        /// Override of the ! operator provided for convenience. Can be used to test if the method was not successful.
        public static bool operator !(ICL_Reply reply)
        {
            return !reply.Succeeded;
        }

    }
}
