namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>Codes of the module state machines.</summary>
    public static class IxteVexSM
    {
        /// <summary>States of the error state machine; 0 means no error is active (any more).</summary>
        public enum ErrorCode
        {
            lcseNotActive = 0
        }
    }
}
