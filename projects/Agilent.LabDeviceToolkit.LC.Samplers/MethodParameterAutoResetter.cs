using System;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;

#pragma warning disable CS1591
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Class for setting instrument module parameters
    /// The reason a class is used is to assist in setting parameters and automatically have the parameter reset.
    /// e.g.
    ///     using (MethodParameterAutoResetter resetter = new MethodParameterAutoResetter(...)
    ///     {
    ///             requestData = dataInterface.RequestData();
    ///     }
    /// Notice how the request data method is performed in a using block.
    /// This ensures that the reset command is performed even if an exception is thrown.
    /// </summary>
    internal class MethodParameterAutoResetter : IDisposable
    {
        // The device driver used for communicating with the instrument
        private IxteVexDevDrv deviceDriver;
        // Module to specify for the device driver
        private LC1100Module module;
        // Command used to reset module to it's default value.
        private string resetCommand;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceDriver">Device Driver used to communicate with the instrument</param>
        /// <param name="module">Module to specify when sending commands</param>
        /// <param name="setCommand">Command used to set the value on the instrument</param>
        /// <param name="resetCommand">Command to reset the module to it's default value.</param>
        public MethodParameterAutoResetter(IxteVexDevDrv deviceDriver, LC1100Module module, string setCommand, string resetCommand)
        {
            this.deviceDriver = deviceDriver;
            this.module = module;
            this.resetCommand = resetCommand;

            // The set command goes out only after the fields are stored. A failed set sends
            // the reset and rethrows, since Dispose is not reached when construction fails.
            if (deviceDriver != null && module != null && !string.IsNullOrEmpty(setCommand))
            {
                try
                {
                    deviceDriver.Send(module, setCommand);
                }
                catch
                {
                    PerformCommand(resetCommand);
                    throw;
                }
            }
        }

        /// <summary>
        /// Helper method to perform a command
        /// The reason this method also checks for null reference objects is to ensure that no
        /// exceptions are thrown when the Dispose method is performed.
        /// </summary>
        /// <param name="command">Command to send to the instrument</param>
        /// <returns>Results of command</returns>
        private LCReplyData PerformCommand(string command)
        {
            // A null driver or module, or a null or empty command, sends nothing and returns an
            // empty reply.
            if (deviceDriver == null || module == null || string.IsNullOrEmpty(command))
            {
                return new LCReplyData();
            }
            try
            {
                return deviceDriver.Send(module, command);
            }
            catch
            {
                // Every exception is swallowed, so callers cannot tell a failed send from an empty
                // reply. This also keeps Dispose from throwing out of a using block and hiding the
                // exception raised inside it.
                return new LCReplyData();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Each call sends the reset again, because nothing records an earlier dispose.
            PerformCommand(resetCommand);
        }

        #endregion
    }

}
#pragma warning restore CS1591
