/*
 * Lets subclasses written against the Ldt1 method set implement Initialize, Activate, Release,
 * StartTest and StopTest as abstract methods instead of subscribing to events. The constructor
 * hooks the automation and test events, so each raised event calls the matching abstract method on
 * the same instance. When the Procedure property changes while IsProcedure is true, the
 * procedure's step events are relayed to this class's own simpler events. The logging and
 * data-handler helpers pass straight through to AddLogLine and DataEngine.
 */
using System;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit
{
    internal class GlobalToolStrip
    {
        private ToolStrip _globalToolStrip;

        #region Delegate Members
        internal delegate void ToolStripItemMethodCall(ToolStripItem item);
        #endregion

        private ToolStripItemMethodCall _addItem;
        private ToolStripItemMethodCall _removeItem;

        public GlobalToolStrip(ToolStrip globalToolStrip) { }

        public void AddItem(ToolStripItem item) { }

        public void RemoveItem(ToolStripItem item) { }
    }

    public abstract class Ldt1LegacyInstrumentBase : LdtInstrumentBase
    {
        public delegate void VoidEventHandler();
        public delegate void Procedure_ConfirmStepEventHandler(string userInput);

        public event VoidEventHandler Procedure_AllDone;
        public event Procedure_ConfirmStepEventHandler Procedure_ConfirmStep;
        public event VoidEventHandler Procedure_NextStep;

        /// <summary>
        /// Wiring these handlers here means a subclass receives its lifecycle calls with no setup
        /// of its own, while every event argument is dropped.
        /// </summary>
        protected Ldt1LegacyInstrumentBase()
        {
            Automation.Initializing += InitializingEventHandler;
            Automation.Activating += ActivatingEventHandler;
            Automation.Releasing += ReleasingEventHandler;

            TestAutomation.Starting += TestStartingEventHandler;
            TestAutomation.Finishing += TestFinishingEventHandler;

            PropertyChanged += PropertyChangedEventHandler;
        }

        public bool IsActice => Active;

        public bool IsActicivating => IsActivating;

        /// <summary>
        /// True only when IsTest holds and the test automation reports that it is running; because
        /// &amp;&amp; short-circuits, TestAutomation.IsRunning is not read for a non-test instance.
        /// </summary>
        public bool IsRunning => IsTest && TestAutomation.IsRunning;

        /// <summary>
        /// Maps the LogCategory value to LOG_CATEGORY by member name, ignoring case, and then logs
        /// through the other overload; for example, a member named Warning would match one named
        /// WARNING.
        /// </summary>
        public void LogLine(string message, LogCategory category)
        {
            LOG_CATEGORY c;

            try
            {
                // This approach relies on the enum values named identically in both enum classes.
                // see http://msdn.microsoft.com/en-us/library/essfb559.aspx
                c = (LOG_CATEGORY)Enum.Parse(typeof(LOG_CATEGORY), category.ToString(), true);
            }
            catch (ArgumentException)
            {
                // A name with no counterpart makes Enum.Parse throw ArgumentException, which is
                // reported here as out of range for category; an undefined numeric value prints as
                // digits, and Enum.Parse accepts those instead of throwing.
                throw new ArgumentOutOfRangeException("category");
            }

            LogLine(message, c);
        }

        public void LogLine(string message, LOG_CATEGORY category)
        {
            AddLogLine(message, category);
        }

        protected void SignalNewInstrumentEnvironemt(CONNECTED_INSTRUMENT[] instrConf)
        {
            Automation.ChangeInstrumentEnvironment(instrConf);
        }

        protected object CreateDataHandler(String uniqueName, String handlerType)
        {
            return DataEngine.CreateDataHandler(uniqueName, handlerType);
        }

        protected void DisposeDataHandler(String uniqueName)
        {
            DataEngine.DisposeDataHandler(uniqueName);
        }

        protected void DisposeAllDataHandler()
        {
            DataEngine.DisposeAllDataHandlers();
        }

        #region Event Handling for Ldt1Instrument

        private void InitializingEventHandler(object sender, EventArgs e)
        {
            Initialize();
        }

        private void ActivatingEventHandler(object sender, EventArgs e)
        {
            Activate();
        }

        private void ReleasingEventHandler(object sender, EventArgs e)
        {
            Release();
        }
        private void TestStartingEventHandler(object sender, TestStartEventArgs e)
        {
            StartTest();
        }

        private void TestFinishingEventHandler(object sender, TestFinishEventArgs e)
        {
            StopTest();
        }

        /// <summary>
        /// The hooks are attached only for the "Procedure" property name and only while IsProcedure
        /// holds, and they go to whatever Procedure refers to at that moment.
        /// </summary>
        private void PropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Procedure" && IsProcedure)
            {
                Procedure.Procedure_AllStepsDone += AllDoneEventHandler;
                Procedure.Procedure_ApproveStep += ConfirmStepEventHandler;
                Procedure.Procedure_NextStep += NextStepEventHandler;
            }
        }

        private void AllDoneEventHandler()
        {
            // The null check skips the call when no one has subscribed.
            if (Procedure_AllDone != null)
                Procedure_AllDone.Invoke();
        }

        /// <summary>
        /// needInputVerify is dropped, so subscribers receive only the user input.
        /// </summary>
        private void ConfirmStepEventHandler(Boolean needInputVerify, string userInput)
        {
            if (Procedure_ConfirmStep != null)
                Procedure_ConfirmStep.Invoke(userInput);
        }

        private void NextStepEventHandler()
        {
            if (Procedure_NextStep != null)
                Procedure_NextStep.Invoke();
        }

        #endregion

        // Events which need to be handle by an Automation application
        public abstract void Initialize();
        /// <summary>
        /// Called from the Automation.Activating handler, with the event arguments not passed on.
        /// </summary>
        public abstract void Activate();
        public abstract void Release();

        /// <summary>
        /// Called when TestAutomation raises Starting; the TestStartEventArgs is discarded.
        /// </summary>
        public abstract void StartTest();
        /// <summary>
        /// Called when TestAutomation raises Finishing; the TestFinishEventArgs is discarded.
        /// </summary>
        public abstract void StopTest();

        // User Interface Integration
        public abstract System.Windows.Forms.UserControl UserInterface();
    }
}
