using System;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Instrument Control of Agilent 1290 Infinity II Prep AS combined sampler/FC detector.
    /// This control should not be created directly, instead use one of the factory methods here:
    /// <see cref="ICL_LC1100Series"/>.
    /// </summary>
    [ReflectionModule2ClassMapping("([GK])(7169)")]
    public class ICL_HathiSampler : ICL_Sampler, IHasInjectionValve
    {
        /// <summary>
        /// Gets the special interface IInjectionValve for the sampler of type  ICL_HathiSampler.
        /// </summary>
        public IInjectionValve InjectionValve { get; private set; }

        private HathiSampler.Clustering mClusteringController;

        /// <summary>
        /// Gets the clustering controller.
        /// </summary>
        public HathiSampler.Clustering Clustering
        {
            get
            {
                // The clustering controller is created on first access and then reused. Creating
                // it is not synchronised between threads.
                if (mClusteringController == null)
                {
                    mClusteringController = new HathiSampler.Clustering(this);
                }
                return mClusteringController;
            }
        }
        
        internal ICL_HathiSampler(IIxteVexDevDrv deviceDriver, LC1100Module module) 
            : base(deviceDriver, module)
        {
            InjectionValve = new HathiSampler.InjectionValveHathiCombined(this);
        }

        /// <summary>
        /// Defines the available sampler modes.
        /// </summary>
        public enum SamplerMode
        {
            /// <summary>
            /// The sampler mode is not known.
            /// </summary>
            NotInitialized = 0,
            /// <summary>
            /// The sampler mode is Analytical.
            /// </summary>
            Analytical = 1,
            /// <summary>
            /// The sampler mode is Prep.
            /// </summary>
            Prep = 2
        }

        /// <summary>
        /// Gets the sampler mode.
        /// Command ACT:FLOWPATH:STATE?
        /// </summary>
        public SamplerMode Mode
        {
            get
            {
                // Each read sends ACT:FLOWPATH:STATE? to the module. A value outside 0 to 2 is
                // cast to an undefined SamplerMode without any check.
                int value = SendCommand<int>("ACT:FLOWPATH:STATE?");
                return (SamplerMode)value;
            }
        }
        
        

        /// <summary>
        /// Switches the mechanical valve from bypass to mainpass.
        /// Command VALVE:MAINPASS
        /// </summary>
        /// <returns>
        /// Reply containing response from command.
        /// </returns>
        public override ICL_Reply ValveToMainpass()
        {
            // The base class check must succeed before the valve command goes out. Its failure
            // reply is returned unchanged.
            ICL_Reply reply = base.ValveToMainpass();
            if (reply == false)
                return reply;
            // Waits up to two minutes for the valve-done event before the reply is returned.
            return SendAndWaitForEvent("VALVE:MAINPASS", false, new string[] { INJVALVE_DONE }, new TimeSpan(0, 2, 0));
        }

        /// <summary>
        /// This event code signals that the valve switch has finished. Both ValveToMainpass and
        /// ValveToBypass wait on it.
        /// </summary>
        private static string INJVALVE_DONE = "33005";

        /// <summary>
        /// Switches the mechanical valve from mainpass to bypass.
        /// Command VALVE:BYPASS
        /// </summary>
        /// <returns>
        /// Reply containing response from command.
        /// </returns>
        public override ICL_Reply ValveToBypass()
        {
            ICL_Reply reply = base.ValveToBypass();
            if (reply == false)
                return reply;
            return SendAndWaitForEvent("VALVE:BYPASS", false, new string[] { INJVALVE_DONE }, new TimeSpan(0, 2, 0));
        }

        /// <summary>
        /// Switches to mainpass and sets the sampler to the desired mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// Reply containing response from command.
        /// </returns>
        public ICL_Reply ValveToMainpass(SamplerMode mode)
        {
            // The mode is changed before the valve is switched. If the mode change fails, the
            // valve is not moved.
            ICL_Reply reply = ChangeSamplerMode(mode);
            if (reply == false)
                return reply;
            return ValveToMainpass();
        }

        /// <summary>
        /// Switches to bypass and sets the sampler to the desired mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// Reply containing response from command.
        /// </returns>
        public ICL_Reply ValveToBypass(SamplerMode mode)
        {
            ICL_Reply reply = ChangeSamplerMode(mode);
            if (reply == false)
                return reply;
            return ValveToBypass();
        }

        /// <summary>
        /// Switches to depressurize and sets the sampler to the desired mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// Reply containing response from command.
        /// </returns>
        public ICL_Reply ValveToDepressurize(SamplerMode mode)
        {
            // The mode change is still sent to the module before this method throws.
            ICL_Reply reply = ChangeSamplerMode(mode);
            if (reply == false)
                return reply;
            throw new Exception("FW Command not yet available!");
        }

        /// <summary>
        /// Sets the sampler to the desired mode.
        /// Command SAMPLER:MODE {0}
        /// Does nothing if the requested mode is already the current mode.
        /// </summary>
        /// <param name="mode">The new mode.</param>
        /// <returns>
        /// Reply containing response from command.
        /// </returns>
        public ICL_Reply ChangeSamplerMode(SamplerMode mode)
        {
            ICL_Reply reply = new ICL_Reply();
            // NotInitialized is never sent to the module. A mode that is already active is
            // skipped, and an empty reply is returned. Reading Mode here costs one extra query to
            // the module.
            if (mode != SamplerMode.NotInitialized && Mode != mode)
            {
                // Each target mode has its own completion event, and any mode other than
                // Analytical waits on the Prep event. The wait is capped at two minutes.
                reply = SendAndWaitForEvent(string.Format("SAMPLER:MODE {0}", (int)mode),
                    true, new string[] { mode == SamplerMode.Analytical ? "33311" : "33310" }, 
                    new TimeSpan(0, 2, 0));
            }
            return reply;
        }
        
    }
}
