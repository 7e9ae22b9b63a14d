namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;

    /// <summary>
    /// Single-channel leak tests take no channel argument. Both return a leak rate as a double
    /// inside the reply.
    /// </summary>
    public interface ISingleChannelLeakTests
    {
        /// <summary>
        /// Peforms a secondary piston pump leak test to known pressure and then watches the pressure drop over time.  Uses secondary head.
        /// </summary>
        /// <param name="maxPressure">Sets the pressure to which the piston will be pushed.</param>
        /// <returns>ReplyLoad containing found leakrate.</returns>
        ICL_ReplyLoad<double> LeakSecondaryPiston(double maxPressure);

        /// <summary>
        /// Peforms a primary piston pump leak test to known pressure and then watches the pressure drop over time.  Uses primary head.
        /// </summary>
        /// <param name="maxPressure">Sets the pressure to which the piston will be pushed.</param>
        /// <returns>ReplyLoad containing found leakrate.</returns>
        ICL_ReplyLoad<double> LeakPrimaryPiston(double maxPressure);
    }

    /// <summary>
    /// The channel is a plain string, not PumpChannel, so callers must pass the text the device
    /// expects, A or B. The parameter lists differ from the single-channel ones, so one class can
    /// implement both interfaces without clashing overloads.
    /// </summary>
    public interface IBinaryChannelLeakTests
    {
        /// <summary>
        /// Peforms a secondary piston pump leak test to known pressure and then watches the
        ///  pressure drop over time.  Uses secondary head and A/B selection depending on 'channel'.
        /// </summary>
        /// <param name="channel">Which head this test runs against: A or B.</param>
        /// <param name="maxPressure">Sets the pressure to which the piston will be pushed.</param>
        /// <returns>ReplyLoad containing found leakrate.</returns>
        ICL_ReplyLoad<double> LeakSecondaryPiston(string channel, double maxPressure);

        /// <summary>
        /// Peforms a primary (sampling) piston pump leak test to known pressure and then watches the
        ///  pressure drop over time.  Uses primary head and A/B selection depending on 'channel'.
        /// </summary>
        /// <param name="channel">Which head this test runs against: A or B.</param>
        /// <param name="maxPressure">Sets the pressure to which the piston will be pushed.</param>
        /// <returns>ReplyLoad containing found leakrate.</returns>
        ICL_ReplyLoad<double> LeakPrimaryPiston(string channel, double maxPressure);
    }

    /// <summary>
    /// Same as the binary tests plus a damper flag. The third parameter keeps these overloads
    /// distinct from the two-argument ones, so a class can implement all three leak interfaces
    /// together.
    /// </summary>
    public interface IBinaryChannelLeakTestsWithDamper
    {
        /// <summary>
        /// Peforms a secondary piston pump leak test to known pressure and then watches the
        ///  pressure drop over time.  Uses secondary head and A/B selection depending on 'channel'.
        /// </summary>
        /// <param name="channel">Which head this test runs against: A or B.</param>
        /// <param name="maxPressure">Sets the pressure to which the piston will be pushed.</param>
        /// <param name="damperInstalled">Determines if the installed pump head has a damper.</param>
        /// <returns>ReplyLoad containing found leakrate.</returns>
        ICL_ReplyLoad<double> LeakSecondaryPiston(string channel, double maxPressure, bool damperInstalled);

        /// <summary>
        /// Peforms a primary (sampling) piston pump leak test to known pressure and then watches the
        ///  pressure drop over time.  Uses primary head and A/B selection depending on 'channel'.
        /// </summary>
        /// <param name="channel">Which head this test runs against: A or B.</param>
        /// <param name="maxPressure">Sets the pressure to which the piston will be pushed.</param>
        /// <param name="damperInstalled">Determines if the installed pump head has a damper.</param>
        /// <returns>ReplyLoad containing found leakrate.</returns>
        ICL_ReplyLoad<double> LeakPrimaryPiston(string channel, double maxPressure, bool damperInstalled);
    }
}
