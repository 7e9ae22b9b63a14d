using System;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls;
using System.Threading;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.Xml;
using ZedGraph;
using System.Diagnostics.CodeAnalysis;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    /// <summary>
    /// Represents Apply High Voltage Action in Run Plan.
    /// </summary>
    public class ApplyHighVoltage : ActionItem, IAction, IInstrumentInfo
    {
        /// <summary>
        /// Id of the instrument command list this action builds; Run and Abort both stop and delete
        /// the list under this id, so any other use of the same id is overwritten.
        /// </summary>
        public const Int32 CosyListId = 42;

        #region Accessors

        public Int32 InletVial
        {
            get { return m_InletVial; }
            set { m_InletVial = value; }
        }
        public Int32 OutletVial
        {
            get { return m_OutletVial; }
            set { m_OutletVial = value; }
        }
        public Int32 TimeSeconds
        {
            get { return m_TimeSeconds; }
            set { m_TimeSeconds = value; }
        }
        public Single Current
        {
            get { return m_Current; }
            set { m_Current = value; }
        }
        public Single Power
        {
            get { return m_Power; }
            set { m_Power = value; }
        }
        public Single Voltage
        {
            get { return m_Voltage; }
            set { m_Voltage = value; }
        }

        #endregion

        #region Data Members

        private Int32 m_InletVial = 1;
        private Int32 m_OutletVial = 2;
        private Single m_Voltage = 30;
        private Single m_Power = 10;
        private Single m_Current = 10;
        private Int32 m_TimeSeconds = 10; // seconds

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyHighVoltage"/> class.
        /// </summary>
        public ApplyHighVoltage()
        {
            // From base class
            m_ActionName = Resources.Action_HighVoltage;
            m_ActionDescription = Resources.Action_HighVoltage_Desc;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = InstrumentModule.CE;    // Apply high voltage blocks all module actions till its completion.
            m_ShowRunCompletionDialog = ActionState.Error;
        }

        public void Run()
        {
            ReportStarting();
            try
            {
                ReportProgress(string.Empty, 0);

                // Check CE Status
                string reply = SendCommandWithReplyParamCE("COSY:STAT?", 0);
                // A reply other than "0" means a list is still executing; it is stopped before the
                // delete below, so the old sequence cannot keep running.
                if (! reply.Equals("0"))
                {
                    SendCommandCE( string.Format("COSY:STOP {0}", CosyListId ));
                }

                // Always delete the Cosy list to start safe and clean
                SendCommandCE(string.Format("COSY:DEL {0}", CosyListId));
                // Order matters: the list is recreated empty, then ENGY 1, the electricity
                // condition, ENGY 0 are queued, and only then started, so high voltage is switched
                // off again at the end of the sequence.
                SendCommandCE(string.Format("COSY:NEW {0}", CosyListId));
                SendCommandCE( string.Format("COSY:ISEQ {0}, ENGY 1", CosyListId));
                // Parameters are sent in the fixed order voltage, current, power, time, inlet
                // vial, outlet vial; the vial numbers are the ones read back from the lifters in
                // IsReadyToRun, not the values set earlier.
                SendCommandCE( string.Format(System.Globalization.CultureInfo.InvariantCulture, "COSY:ISEQ {0},\"COND:ELECTRICITY {1},{2},{3},{4},{5},{6}\"", CosyListId, m_Voltage, m_Current, m_Power, m_TimeSeconds,  m_InletVial, m_OutletVial));
                SendCommandCE( string.Format("COSY:ISEQ {0}, ENGY 0", CosyListId));
                SendCommandCE( string.Format("COSY:STRT {0}", CosyListId));

                // Update progress only 100 times while waiting to complete because accessing realtime data can take a long time.
                if (m_TimeSeconds > 0)
                {
                    // Time spread over 100 progress steps: seconds * 1000 / 100 = seconds * 10 ms,
                    // e.g. 10 s gives 100 ms per percent. Zero seconds skips the wait entirely.
                    Int32 milliSecPerPercent = m_TimeSeconds * 10;
                    // The loop stops early once processing ends, so an abort does not wait out the
                    // full time.
                    for (Int32 index = 1; index <= 100 && IsProcessing(); index++)
                    {
                        Thread.Sleep(milliSecPerPercent);
                        ReportProgress(string.Empty, index);
                    }
                }

                ReportCompletion(string.Empty);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Gets whether or not the action is ready to run
        /// </summary>
        /// <param name="localizedMessage">If not ready to run, contains a result or value that provides more information.</param>
        /// <returns>true if is a system is able to run the action, otherwise it returns false</returns>
        public override bool IsReadyToRun(out string localizedMessage)
        {
            // Vial Handler functionality: check inlet and outlet vial positions
            localizedMessage = string.Empty;

            // Default state to Starting if we are ready.  Otherwise, the main form will try to update this action, fail to find
            // an action state, and cause an internal exception.
            m_ProgressingState = ActionState.Starting;

            // Parameter checks run only when the vial handler is ready; otherwise its message is
            // returned unchanged.
            if (IsReadyToRunVialHandler(true, out localizedMessage))
            {   
                bool ret = true;
                // Each failed check appends its own line after this heading, so several problems
                // are reported together.
                localizedMessage = Resources.Voltage_CannotBeApplied;           // default error message if the system is NG.

                // Check if inlet vial is the range
                string inletVial = SendCommandWithReplyParamCE( string.Format( "LIFTER:OCCUPIED? {0}", (int)VialState.Inlet ), 1 );
                // TryParse writes straight into m_InletVial, so the stored inlet vial is replaced
                // by the lifter's reply, or set to 0 when the reply is not a number.
                if (! Int32.TryParse( inletVial, out m_InletVial ))
                {
                    ret = false;
                    localizedMessage = localizedMessage + Environment.NewLine + string.Format( Resources.Error_NoVialInLifter, Resources.Lifter_inlet );
                }
                else
                {
                    // Valid vial numbers are 1 to 50 inclusive.
                    if (m_InletVial < 1 || m_InletVial > 50)
                    {
                        ret = false;
                        localizedMessage = localizedMessage + Environment.NewLine + string.Format(Resources.Error_NoVialInLifter, Resources.Lifter_inlet);
                    }
                }

                // Check if outlet vial is in the range
                string outletVial = SendCommandWithReplyParamCE( string.Format( "LIFTER:OCCUPIED? {0}", (int)VialState.Outlet ), 1 );
                // Same as the inlet: m_OutletVial is overwritten by the lifter's reply, or 0 when
                // unparsable.
                if (!Int32.TryParse(outletVial, out m_OutletVial))
                {
                    ret = false;
                    localizedMessage = localizedMessage + Environment.NewLine + string.Format(Resources.Error_NoVialInLifter, Resources.Lifter_outlet);
                }
                else
                {
                    if (m_OutletVial < 1 || m_OutletVial > 50)
                    {
                        ret = false;
                        localizedMessage = localizedMessage + Environment.NewLine + string.Format(Resources.Error_NoVialInLifter, Resources.Lifter_outlet);
                    }
                }

                // High voltage parameters
                if (m_Voltage < -30f || m_Voltage > 30f)
                {
                    ret = false;
                    localizedMessage = localizedMessage + Environment.NewLine + string.Format(Resources.Voltage_OutOfRange, m_Voltage);
                }
                if (m_Current < 0f || m_Current > 300f)
                {
                    ret = false;
                    localizedMessage = localizedMessage + Environment.NewLine + string.Format(Resources.Current_OutOfRange, m_Current);
                }
                if (m_Power < 0f || m_Power > 300f)
                {
                    ret = false;
                    localizedMessage = localizedMessage + Environment.NewLine + string.Format(Resources.Power_OutOfRange, m_Power);
                }
                // Time may be 0 (no waiting in Run) up to 10000 seconds.
                if (m_TimeSeconds < 0 || m_TimeSeconds > 10000)
                {
                    ret = false;
                    localizedMessage = localizedMessage + Environment.NewLine + string.Format(Resources.Time_OutOfRange, m_TimeSeconds);
                }

                // On failure the message still starts with the generic heading; on success it is
                // returned but not shown as an error by this method.
                return ret;
            }
            
            return false;
        }

        public override void Abort()
        {
            // Stop the list first, then force ENGY 0 in case the list was stopped between its ENGY
            // 1 and ENGY 0 steps.
            SendCommandCE(string.Format("COSY:STOP {0}", CosyListId));
            SendCommandCE("ENGY 0");
            SendCommandCE(string.Format("COSY:DEL {0}", CosyListId));   // Always delete the Cosy list to start safe and clean
            SendCommandCE("ABRT");

            base.Abort();
        }
    }
}
