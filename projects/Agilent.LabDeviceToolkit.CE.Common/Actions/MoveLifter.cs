/*
 * Moves one lifter of the vial handler as a run-plan action, taking one of three paths chosen by
 * the requested position: return the lifter to its unloaded position, drive it to a custom height,
 * or load a vial at a preset index. Run and IsReadyToRun switch on the same position, so each path
 * gets its own readiness check. Run reports starting, then progress 0, then either completion or
 * the caught exception through the base class. The two static converters translate between
 * millimetres and the step count that the custom move command takes.
 */
using System;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
	/// <summary>
	/// Represents Move Lifter Action in Run Plan.
	/// </summary>
    public class MoveLifter : VialAction, IAction, IInstrumentInfo
	{
        #region Accessors

        public VialState Lifter
        {
            get { return m_Lifter; }
            set { m_Lifter = value; }
        }
        public LifterPositionIndex Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }
        public Double Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        #endregion
        #region Data Members

        private VialState m_Lifter = VialState.Inlet;
        private LifterPositionIndex m_Position = LifterPositionIndex.Loaded;
        private Double m_Height = 10.0;

        #endregion

		/// <summary>
        /// Initializes a new instance of the <see cref="MoveLifter"/> class.
		/// </summary>
        public MoveLifter()
		{
			m_ActionName = Resources.Action_MoveLifter;
			m_ActionDescription = Resources.Action_MoveLifter_Desc;
			m_RequiredModules = InstrumentModule.CE;
			m_PreOccupyModules = InstrumentModule.CE;
			m_ShowRunCompletionDialog = ActionState.Error;
		}

        public void Run()
        {
            ReportStarting();
            try
            {
                ReportProgress(string.Empty, 0);

                // The Unloaded and preset-position paths wait up to TimeOutVialHandlerReady for
                // the vial handler to report Ready before completion is reported; the Custom move
                // reports completion as soon as its command is sent.
                switch (m_Position)
                {
                    case LifterPositionIndex.Unloaded:
                        // A lifter value other than Inlet, Outlet or Replenish sends no command
                        // here, but the code still waits for the Ready event.
                        switch (m_Lifter)
                        {
                            case VialState.Inlet:
                                SendCommandCE("RINL");
                                break;
                            case VialState.Outlet:
                                SendCommandCE("ROUT");
                                break;
                            case VialState.Replenish:
                                SendCommandCE("RRPL");
                                break;
                        }
                        WaitForEvent((int)VialHandlerState.Ready, TimeOutVialHandlerReady, 100f, string.Empty);
                        break;
                    case LifterPositionIndex.Custom:
                        // The height is converted to steps and truncated toward zero; for example,
                        // the default 10.0 mm gives (int)(-6826.67) = -6826.
                        SendCommandCE(string.Format("LIFTER:MOVETOINDEX {0}, {1}", (int)m_Lifter, CalcMMtoSteps(m_Height)));
                        break;
                    default:
                        // Vial Handler Functionality  
                        SendCommandCE(string.Format("VIALHANDLER:LOADVIAL {0}, {1}, {2}", (int)m_Lifter, (int)m_Position, m_VialPosition));
                        WaitForEvent((int)VialHandlerState.Ready, TimeOutVialHandlerReady, 100f, string.Empty);
                        break;
                }

                ReportCompletion(string.Empty);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// The factor is the reciprocal of the one in CalcMMtoSteps, so -6826 steps gives about
        /// 9.999 mm; a round trip loses the fraction that CalcMMtoSteps truncated.
        /// </summary>
        public static double CalcStepsToMM(int steps)
        {
            return steps * -0.00146484375;
        }

        public static int CalcMMtoSteps(double mm)
        {
            return (int)(mm * -682.6666666666666);
        }

		/// <summary>
		/// Gets whether or not the action is ready to run
		/// </summary>
        /// <param name="localizedMessage">If not ready to run, contains a result or value that provides more information.</param>
        /// <returns>true if is a system is able to run the action, otherwise it returns false</returns>
		public override bool IsReadyToRun(out string localizedMessage)
		{
            // Each branch mirrors the branch Run takes for the same position. Custom only checks
            // the height range. Preset positions need the vial handler check and then the vial
            // check, which runs only if the first passes and overwrites its message.
            switch (m_Position)
            {
                case LifterPositionIndex.Unloaded:
                    return IsReadyToRunVialHandler(true, out localizedMessage);
                case LifterPositionIndex.Custom:
                    return IsApplicableLifterHeight(m_Height, out localizedMessage);
                default:
                    if (IsReadyToRunVialHandler(true, out localizedMessage))
                    {
                        return IsReadyToRunVial(out localizedMessage);
                    }
                    break;
            }
            return false;
		}

        /// <summary>
        /// Both limits are inclusive. On failure the message carries the rejected height and both
        /// limits; on success it is empty.
        /// </summary>
        public static bool IsApplicableLifterHeight(Double height, out string localizedMessage)
        {
            bool ret = Controls.LifterPosition.MinimumHeight <= height && height <= Controls.LifterPosition.MaximumHeightSave;
            if (ret)
            {
                localizedMessage = string.Empty;
            }
            else
            {
                localizedMessage = string.Format(Resources.LifterHeight_OutOfRange, height, Controls.LifterPosition.MinimumHeight, Controls.LifterPosition.MaximumHeightSave);
            }

            return ret;
        }

        /// <summary>
        /// One minute, shared by every instance.
        /// </summary>
        private static TimeSpan TimeOutVialHandlerReady = new TimeSpan(0, 1, 0);
    }
}
