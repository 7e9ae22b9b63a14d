using System;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.CE.Common.Actions;
using System.Threading;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
	/// <summary>
	/// Represents Move Tray Action in Run Plan.
	/// </summary>
    public class MoveTray : ActionItem, IAction, IInstrumentInfo
    {
        #region Accessors
        public Int32 Vial
        {
            get { return m_Vial; }
            set { m_Vial = value; }
        }
        public Int32 VialTrayTargetPosition
        {
            get { return m_VialTrayTargetPosition; }
            set { m_VialTrayTargetPosition = value; }
        }
        #endregion

        #region Data Members

        private Int32 m_Vial = 1;
        private Int32 m_VialTrayTargetPosition = 1;

        #endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="MoveTray"/> class.
		/// </summary>
        public MoveTray()
		{
			m_ActionName = Resources.Action_MoveTray;
			m_ActionDescription = Resources.Action_MoveTray_Desc;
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

                SendCommandCE(string.Format("TRAY:MOVEVIAL {0}, {1}", VialTrayTargetPosition, m_Vial));

                // Update progress only 100 times while waiting to complete because accessing realtime data can take a long time.
                int milliSecPerPercent = WaitTimeSecondsTrayReady * 10;
                // Leaves early when processing stops, e.g. on abort.
                for (int index = 1; index <= 100 && IsProcessing(); index++)
                {
                    Thread.Sleep(milliSecPerPercent);
                    ReportProgress(string.Empty, index);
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
            // VialHandler Functionality check: inlet/outlet vial handler choosed and check if vial tray door is opened. 
            // Not check the vialposition
            return IsReadyToRunVialHandler(true, out localizedMessage);
		}

        /// <summary>
        /// Seconds the tray is assumed to need per move; Run multiplies it by 10 to get ms per
        /// percent.
        /// </summary>
        private static int WaitTimeSecondsTrayReady = 2; // default Tray Time for vialPosition is 2 seconds
    }
}
