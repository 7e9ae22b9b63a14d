using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Xml;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System.Globalization;
using DataEngine = Agilent.LabDeviceToolkit.Data.DataEngine; // 028 has an internal class of that name
/// <summary>
/// The Agilent.LabDeviceToolkit namespace contains the interface of Agilent LabDeviceToolkit, the TestBase class and all other necessary base components for implementing new tests.
/// </summary>
namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Abstract base class for all tests. This class provides the interface between the Agilent LabDeviceToolkit framework
    /// and all derived tests.
    /// </summary>
    public abstract class LdtBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor of a test. Automatically called by the Agilent LabDeviceToolkit framework.
        /// </summary>
        protected LdtBase()
        {
            this.Automation = new AutomationControl(this);
            this.TestAutomation = new TestAutomationControl(this);
            // The base subscribes in its constructor, which runs before the body of a derived
            // constructor. This handler is therefore first in the Finished invocation list and
            // stops the procedure before later subscribers are called.
            this.TestAutomation.Finished += testAutomation_Finished;
            // Subscribing here, before TestXML is assigned, is what hooks up the events of every
            // procedure the TestXML setter creates.
            this.PropertyChanged += PropertyChangedEventHandler;
        }

        #region public properties

        /// <summary>
        /// The trace level for this plugin.
        /// </summary>
        public TraceLevel TraceLevel
        {
            // The level is kept per message source, not per test, so setting it on one test
            // changes it for every plugin.
            get { return Tracer.Level; }
            set { Tracer.Level = value; }
        }


        /// <summary>
        /// ID of this test.
        /// </summary>
        public int ID { get; internal set; }

        /// <summary>
        /// Name of this test.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            internal set
            {
                name = value;
                // Tracer is created only here, so TraceLevel and Tracer can be used only after
                // Name has been assigned. Each rename replaces the trace object.
                this.Tracer = new PluginTrace(value);
            }
        }

        /// <summary>
        /// Description of the test (set at runtime).
        /// </summary>
        public string Description { get; internal set; } = Strings.EmptyDescription;
        /// <summary>
        /// enables or disables automation of the test by the framework
        /// </summary>
        public bool IsTest
        {
            // IsTest is stored on TestAutomation, so derived tests switch automation on by setting
            // it.
            get { return TestAutomation.Enabled; }
            protected set { TestAutomation.Enabled = value; }
        }

		/// <summary>
		/// Whether this test has been checked for execution or not.
		/// </summary>
		public bool IsCheckedToBeExecuted
		{
			// MethodInvoker must be assigned; the checked state is read from the UI test tree.
			get { return this.MethodInvoker.Tree_IsTestChecked(this.ID); }
		}

        /// <summary>
        /// Indicates whether this test has a procedure.
        /// </summary>
        public bool IsProcedure
        {
            get { return this.testProcedure != null; }
        }

        /// <summary>
        /// The visibility level configured for the application.
        /// </summary>
        public int VisibilityLevel
        {
            get { return Globals.gAppConf.VisibilityLevel; }
        }

		/// <summary>
		/// The <see cref="Agilent.LabDeviceToolkit.Xml.TESTSET"/> this test belongs to.
		/// </summary>
		public TESTSET TestSetXML { get; internal set; }
        /// <summary>
        /// The <see cref="Agilent.LabDeviceToolkit.Xml.TEST">XML-TestObject</see> for this test.
        /// </summary>       
        public TEST TestXML
        {
            get
            {
                return this.testXml;
            }
            internal set
            {
                this.testXml = value;

				if (value != null)
				{
					// When the new TEST has no VALUES, testValues is left as it was.
					if (this.testXml.VALUES != null)
					{
						this.testValues = new VALUES();
						this.testValues.VALUE = this.testXml.VALUES;
					}

					// Assigned through the property so that the change notification subscribes to
					// the new procedure's events. A TEST without PROCEDURE sets the procedure to
					// null.
					this.Procedure = this.testXml.PROCEDURE == null ? null : new TestProcedure(this.testXml.PROCEDURE);

					if (this.Procedure != null)
					{
					this.Procedure.ShowUnhandledExceptions = Globals.ShowUnhandledExceptions;
					}
				}
			}
        }

        /// <summary>
        /// Indicates whether this test is active, i.e. whether it has been
        /// initialized but not yet deinitialized (released).
        /// </summary>
        public bool Active { get; internal set; }

        /// <summary>
        /// Indicates whether this test has been initialized during the current
        /// initialization step, i.e. whether it has been initialized again because
        /// another test has been deactivated and activated again, possibly with
        /// changed instrument environment.
        /// </summary>
        public bool IsActivating { get; internal set; }

        /// <summary>
        /// Number of warnings for the current test run.
        /// </summary>
        public int WarningCount { get; internal set; }

        /// <summary>
        /// The result of the current test run.
        /// </summary>
        public TESTRESULT TestResult { get; internal set; }

        /// <summary>
        /// <see cref="Agilent.LabDeviceToolkit.Xml.Automation">XML-Object</see> for controlling methods of this class.
        /// </summary>
        public AutomationControl Automation { get; private set; }

        /// <summary>
        /// <see cref="Agilent.LabDeviceToolkit.Xml.TestAutomation">XML-Object</see> for automating the test procedure.
        /// </summary>
        public TestAutomationControl TestAutomation { get; internal set; }

        /// <summary>
        /// Interface to automate the view given by <see cref="Agilent.LabDeviceToolkit.Automation.TestProcedurePluginUI"/>.
        /// </summary>	
        public TestProcedure Procedure
        {
            get
            {
                return this.testProcedure;
            }
            protected set
            {
                // PropertyChanged is raised only when the reference changes, so assigning the same
                // procedure again does not subscribe its events a second time.
                if (this.testProcedure != value)
                {
                    this.testProcedure = value;
                    // This name must match the one checked in PropertyChangedEventHandler;
                    // otherwise the procedure's events are never hooked up.
                    this.OnPropertyChanged("Procedure");
                }
            }
        }

        /// <summary>
        /// Limits of this test (read-only).
        /// </summary>
        public LIMITS Limits
        {
            // This reads testXml directly, so TestXML must have been assigned first.
            get { return testXml.LIMITS; }
        }
        /// <summary>
        /// Initialization values of this test (read-only).
        /// </summary>
        public VALUES Values
        {
            get
            {
                // The values are built lazily and retried on every call while the field is null;
                // the result stays null for a TEST without VALUES.
                if (this.testValues == null)
                {
                    if (TestXML?.VALUES != null)
                    {
                        this.testValues = new VALUES();
                        this.testValues.VALUE = TestXML.VALUES;
                    }
                }

                return this.testValues;
            }
        }

        /// <summary>
        /// Plugin Trace.
        /// </summary>
        public PluginTrace Tracer { get; private set; }

        #endregion public properties

        #region protected properties

        /// <summary>
        /// Tells if this test is valid.
        /// </summary>
        protected internal bool Valid
        {
            get
            {
                return isValid;
            }
            set
            {
                this.isValid = value;

                // Setting Valid to true clears InvalidDescription, while setting it to false
                // leaves it untouched. A description must therefore be set after Valid, as
                // CheckResources does.
                if (this.isValid)
                {
                    this.InvalidDescription = string.Empty;
                }
            }
        }

        /// <summary>
        /// Provides a description for why a test is marked as invalid.
        /// </summary>
        protected internal string InvalidDescription { get; set; }

        /// <summary>
        /// Provides a reference to an object that is able to invoke methods on the main UI thread.
        /// </summary>
        protected internal UIMethodInvoker MethodInvoker { get; set; }

		/// <summary>
		/// Provides a reference to the automation engine providing the instance of this plugin.
		/// </summary>
		protected internal Automation AutomationEngine { get; set; }

		/// <summary>
		/// Provides a reference to the instrument manager for the instance of this plugin.
		/// </summary>
		protected internal LabDeviceMgr InstrumentMgr { get; set; }

		/// <summary>
		/// Provides a reference to the data engine for the instance of this plugin.
		/// </summary>
		protected internal DataEngine DataEngine { get; set; }

		/// <summary>
		/// Sets or gets the global information hashtable.
		/// </summary>
		internal Hashtable GlobalInformation
		{
			// The table is held by AutomationControl and assigned by the framework. Until then it
			// is null, and AddGlobalInformation, RemoveGlobalInformation and GetGlobalInformation
			// throw NullReferenceException.
			get
			{
				return this.Automation.GlobalInformation;
			}

			set
			{
				this.Automation.GlobalInformation = value;
			}
		}
		#endregion protected properties

		#region fields

		private string name;
		private Xml.TEST testXml;
        private TestProcedure testProcedure;
		private VALUES testValues;

		/// <summary>
		/// Whether this instance is valid.
		/// </summary>
		private bool isValid = true;

		/// <summary>
		/// The caller ID that activated this test.
		/// </summary>
		internal int InternalCallerID { get; set; } = -1;

		/// <summary>
		/// The ID of the test that activated this test.
		/// </summary>
		internal int InternalActivatorID { get; set; } = -1;

		/// <summary>
		/// The mode controlling the returning to the initial caller test after a test has finished automatically.
		/// </summary>
		internal AutomationControl.ReturnModes InternalAutomaticMode { get; set; } = AutomationControl.ReturnModes.Automatic;

        #endregion fields

        #region events

        /// <summary>
        /// Notifies observer that a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion events

        #region public methods

        /// <summary>
        /// Add an external UI class to the collection of external UIs (debug windows or similar). 
		/// Duplicates will not be added.
        /// </summary>
        /// <param name="debugUI">The debug UI.</param>
        protected void AddExternalDebugWindow(ExternalUIBase debugUI)
        {
            this.AutomationEngine.AddExternalDebugUI(debugUI);
        }

        /// <summary>
        /// Remove an external UI class to the collection of external UIs (debug windows or similar).
        /// </summary>
        /// <param name="debugUI">The debug UI.</param>
        protected void RemoveExternalDebugWindow(ExternalUIBase debugUI)
        {
            this.AutomationEngine.RemoveExternalDebugUI(debugUI);
        }

        /// <summary>
        /// Adds an item into the log panel.
        /// </summary>
        /// <param name="message">The <see cref="System.String">String</see> to display.</param>
        /// <param name="category">The <see cref="Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY">Category</see> of this log entry.</param>
        public void AddLogLine(string message, LOG_CATEGORY category = LOG_CATEGORY.LogMessage)
        {
			this.AutomationEngine.AddLogLine(message, category);
        }

		/// <summary>
		/// Displays a message box with specified text, caption, buttons, and icon.
		/// </summary>
		/// <param name="prompt">The text to display in the message box.</param>
		/// <param name="iconToDisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <returns>One of the DialogResult values.</returns>
		public DialogResult ShowMessageBox(string prompt, Windows.Forms.UIMessageDialog.Icons iconToDisplay, Windows.Forms.UIMessageDialog.Buttons buttonsToShow)
		{
			// The caption is always the test's localized name, so TestXML must be set. The
			// overloads without a size pass -1 for width and height, and the sized overloads
			// forward the caller's values.
			return this.MethodInvoker.ShowMessageBoxIcon(this.TestXML.NameForLocalizedUI,
															prompt,
															iconToDisplay,
															buttonsToShow, -1, -1);
		}

		/// <summary>
		/// Displays a message box with specified text, caption, buttons, and icon.
		/// </summary>
		/// <param name="prompt">The text to display in the message box.</param>
		/// <param name="iconToDisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="dialogWidth">The width of the dialog.</param>
		/// <param name="dialogHeight">The height of the dialog.</param>
		/// <returns>One of the DialogResult values.</returns>
		public DialogResult ShowMessageBox(string prompt, Windows.Forms.UIMessageDialog.Icons iconToDisplay, Windows.Forms.UIMessageDialog.Buttons buttonsToShow, int dialogWidth, int dialogHeight)
		{
			return this.MethodInvoker.ShowMessageBoxIcon(this.TestXML.NameForLocalizedUI,
															 prompt,
															 iconToDisplay,
															 buttonsToShow, dialogWidth, dialogHeight);
		}

		/// <summary>
		/// Displays a message box with specified text, caption, buttons, and icon.
		/// </summary>
		/// <param name="prompt">The text to display in the message box.</param>
		/// <param name="iconToDisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <returns>One of the DialogResult values.</returns>
		public DialogResult ShowMessageBox(string prompt, System.Drawing.Image iconToDisplay, Windows.Forms.UIMessageDialog.Buttons buttonsToShow)
		{
			return this.MethodInvoker.ShowMessageBoxImage(this.TestXML.NameForLocalizedUI,
															prompt,
															iconToDisplay,
															buttonsToShow, -1, -1);
		}

		/// <summary>
		/// Displays a message box with specified text, caption, buttons, and icon.
		/// </summary>
		/// <param name="prompt">The text to display in the message box.</param>
		/// <param name="iconToDisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="dialogWidth">The width of the dialog.</param>
		/// <param name="dialogHeight">The height of the dialog.</param>
		/// <returns>One of the DialogResult values.</returns>
		public DialogResult ShowMessageBox(string prompt, System.Drawing.Image iconToDisplay, Windows.Forms.UIMessageDialog.Buttons buttonsToShow, int dialogWidth, int dialogHeight)
		{
			return this.MethodInvoker.ShowMessageBoxImage(this.TestXML.NameForLocalizedUI,
															 prompt,
															 iconToDisplay,
															 buttonsToShow, dialogWidth, dialogHeight);
		}

		/// <summary>
		/// Shows a message box with prompt, cancel button if wished and a combo box with predefined string items.
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="icontodisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="comboListItems">A list of strings to display in the combobox.</param>
		/// <returns>The String selected or null if Cancel was chosen.</returns>
		public string ShowMessageBoxComboInput(string prompt,
			Windows.Forms.UIMessageDialog.Icons icontodisplay,
			Windows.Forms.UIMessageDialog.Buttons buttonsToShow,
			List<string> comboListItems)
		{
			return this.MethodInvoker.ShowMessageBoxComboInput(this.TestXML.NameForLocalizedUI,
															   prompt,
															   icontodisplay,
															   buttonsToShow,
															   comboListItems
															   , -1, -1);
		}

		/// <summary>
		/// Shows a message box with prompt, cancel button if wished and a combo box with predefined string items.
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="icontodisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="comboListItems">A list of strings to display in the combobox.</param>
		/// <param name="dialogWidth">The width of the dialog.</param>
		/// <param name="dialogHeight">The height of the dialog.</param>
		/// <returns>The String selected or null if Cancel was chosen.</returns>
		public string ShowMessageBoxComboInput(string prompt,
			Windows.Forms.UIMessageDialog.Icons icontodisplay,
			Windows.Forms.UIMessageDialog.Buttons buttonsToShow,
			List<string> comboListItems, int dialogWidth, int dialogHeight)
		{
			return this.MethodInvoker.ShowMessageBoxComboInput(this.TestXML.NameForLocalizedUI,
															   prompt,
															   icontodisplay,
															   buttonsToShow,
															   comboListItems
															   , dialogWidth, dialogHeight);
		}

		/// <summary>
		/// Shows a message box with prompt, cancel button if wished and a list of labels and input fields
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="icontodisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="valueInputs">A list of <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> objects defining the labels and input fields.</param>
		/// <returns>A list of <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> objects containing the values entered in the input fields and the passed labels, or null if Cancel was chosen.</returns>
		public List<InputValueDescription> ShowMessageBoxValueInput(string prompt,
				   Windows.Forms.UIMessageDialog.Icons icontodisplay,
				   Windows.Forms.UIMessageDialog.Buttons buttonsToShow,
				   List<InputValueDescription> valueInputs)
		{
			return this.MethodInvoker.ShowMessageBoxValueInput(this.TestXML.NameForLocalizedUI,
															   prompt,
															   icontodisplay,
															   buttonsToShow,
															   valueInputs
															   , -1, -1);
		}

		/// <summary>
		/// Shows a message box with prompt, cancel button if wished and a list of labels and input fields
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="icontodisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="valueInputs">A list of <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> objects defining the labels and input fields.</param>
		/// <param name="dialogWidth">The width of the dialog.</param>
		/// <param name="dialogHeight">The height of the dialog.</param>
		/// <returns>A list of <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> objects containing the values entered in the input fields and the passed labels, or null if Cancel was chosen.</returns>
		public List<InputValueDescription> ShowMessageBoxValueInput(string prompt,
			Windows.Forms.UIMessageDialog.Icons icontodisplay,
			Windows.Forms.UIMessageDialog.Buttons buttonsToShow,
			List<InputValueDescription> valueInputs, int dialogWidth, int dialogHeight)
		{
			return this.MethodInvoker.ShowMessageBoxValueInput(this.TestXML.NameForLocalizedUI,
														   prompt,
														   icontodisplay,
														   buttonsToShow,
														   valueInputs
														   , dialogWidth, dialogHeight);
		}

		/// <summary>
		/// Shows a message box with prompt, cancel button if wished and a single input field consisting of label and input field
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="icontodisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="valueInput"> A <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> object defining the label and input field.</param>
		/// <returns> A <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> object containing the value entered into the input field and the passed label, or null if Cancel was chosen.</returns>
		public InputValueDescription ShowMessageBoxValueInput(string prompt,
			Windows.Forms.UIMessageDialog.Icons icontodisplay,
			Windows.Forms.UIMessageDialog.Buttons buttonsToShow,
			InputValueDescription valueInput)
		{
			return this.MethodInvoker.ShowMessageBoxSingleValueInput(this.TestXML.NameForLocalizedUI,
														  prompt,
														  icontodisplay,
														  buttonsToShow,
														  valueInput
														  , -1, -1);
		}

		/// <summary>
		/// Shows a message box with prompt, cancel button if wished and a single input field consisting of label and input field
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="icontodisplay">One of the UIMessageDialog.Icons.</param>
		/// <param name="buttonsToShow">One of the UIMessageDialog.Buttons.</param>
		/// <param name="valueInput"> A <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> object defining the label and input field.</param>
		/// <param name="dialogWidth">The width of the dialog.</param>
		/// <param name="dialogHeight">The height of the dialog.</param>
		/// <returns> A <see cref="Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription">InputValueDescription</see> object containing the value entered into the input field and the passed label, or null if Cancel was chosen.</returns>
		public InputValueDescription ShowMessageBoxValueInput(string prompt,
			Windows.Forms.UIMessageDialog.Icons icontodisplay,
			Windows.Forms.UIMessageDialog.Buttons buttonsToShow,
			InputValueDescription valueInput, int dialogWidth, int dialogHeight)
		{
			return this.MethodInvoker.ShowMessageBoxSingleValueInput(this.TestXML.NameForLocalizedUI,
														  prompt,
														  icontodisplay,
														  buttonsToShow,
														  valueInput
														  , dialogWidth, dialogHeight);
		}

		/// <summary>
		/// Performs a thread-save call of the <see cref="Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog">Message dialog box</see> 
		/// to display an exception.
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="ex">The exception.</param>
		/// <returns>Input variables in case of UserVariableInputRequired and MissingStepValueException.</returns>
		public object ShowExceptionMessageBox(string prompt, Exception ex)
		{
			return this.MethodInvoker.ShowUnhandledExceptionBox(prompt, ex, -1, -1);
		}

		/// <summary>
		/// Performs a thread-save call of the <see cref="Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog">Message dialog box</see> 
		/// to display an exception.
		/// </summary>
		/// <param name="prompt">The prompt.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="dialogWidth">The width of the dialog.</param>
		/// <param name="dialogHeight">The height of the dialog.</param>
		/// <returns>Input variables in case of UserVariableInputRequired and MissingStepValueException.</returns>
		public object ShowExceptionMessageBox(string prompt, Exception ex, int dialogWidth, int dialogHeight)
		{
			return this.MethodInvoker.ShowUnhandledExceptionBox(prompt, ex, dialogWidth, dialogHeight);
		}

		/// <summary>
		/// Closes a currently visible message box.
		/// </summary>
		public void CloseCurrentVisibleMessageBox()
		{
			this.MethodInvoker.HideCurrentMessageBox();
		}

		/// <summary>
		/// This method is called after the test had been initialized.
		/// </summary>
		/// <remarks>This method makes sure that there is an instance of an object
		/// used to automate the view defined in the XML file and checks the
		/// test to run on error.
		/// </remarks>
		protected internal virtual void CheckResources()
		{
			AUTOMATION automationXml = null;

			// A TEST without AUTOMATION is checked against a fresh object that is not stored back,
			// so the ONERROR default below persists only when AUTOMATION exists.
			if (this.TestXML.AUTOMATION == null)
			{
				automationXml = new AUTOMATION();
			}
			else
			{
				automationXml = this.TestXML.AUTOMATION;
			}

			if (automationXml.ONERROR == null)
			{
				automationXml.ONERROR = new ONERROR();
			}

			// Only the RunTest action names a target to validate; other actions pass unchanged.
			if (automationXml.ONERROR.ONERRORACTION == ONERRORACTION.ONERRORACTION_RUNTEST)
			{
				if (automationXml.ONERROR.RUNTEST == string.Empty)
				{
					this.Valid = false;
					this.InvalidDescription = Strings.OnErrorRunTestIDNotDefined;
					return;
				}

				// The target has the form of an IDREF: an underscore followed by an integer, such
				// as "_12". A value of "12" fails here, and "_x" fails the parse below.
				if (!automationXml.ONERROR.RUNTEST.StartsWith("_"))
				{
					this.Valid = false;
					this.InvalidDescription = Strings.OnErrorRunTestIDNoIDREF;
					return;
				}

				try
				{
					// The parsed value is discarded; the call only proves that the rest is an int.
					// Parsing accepts a sign and surrounding white space, so "_-3" passes, while
					// "_99999999999" overflows and is rejected.
					Convert.ToInt32(automationXml.ONERROR.RUNTEST.Remove(0, 1), CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					this.Valid = false;
					this.InvalidDescription = Strings.OnErrorRunTestIDNoIDREF;
				}
			}
		}
        #endregion

        #region private methods

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Subscribes to the events of a newly assigned procedure.
        /// </summary>
        private void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // A null procedure still raises the event, but nothing is subscribed.
            if (e.PropertyName == "Procedure" && this.Procedure != null)
            {
                this.Procedure.Procedure_AllStepsDone += Procedure_AllStepsDoneEventHandler;
                this.Procedure.Procedure_StoppedExtended += Procedure_StoppedEventHandlerExtended;
            }
        }

        /// <summary>
        /// Stops a running procedure when the test has been finished.
        /// </summary>
        private void testAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Acts only while a step is being processed. CurrentStepIndex is checked first because
            // CurrentStep cannot be read at -1, so a procedure that has finished or been aborted
            // is left alone.
            if (this.Procedure != null && this.Procedure.CurrentStepIndex >= 0
                && this.Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Running)
            {
                // The flags in the finish arguments take precedence over TestResult, and a user
                // abort is checked before a general abort.
                if (e.AbortedByUser)
                {
                    this.Procedure.AbortProcedureByUser();
                    return;
                }

                if (e.Aborted)
                {
                    this.Procedure.AbortProcedureByError();
                    return;
                }

                // TestResult must be set here. Error stops the procedure with the step marked
                // Aborted, while Aborted and AbortedByUser go through the abort paths.
                switch (this.TestResult.TESTSTATUS)
                {
                    case TESTSTATUS.Failed:
                        this.Procedure.StopProcedure(STEPSTATUS.Aborted);
                        return;
                    case TESTSTATUS.AbortedbySystem:
                        this.Procedure.AbortProcedureByError();
                        return;
                    case TESTSTATUS.AbortedbyUser:
                        this.Procedure.AbortProcedureByUser();
                        return;
                    default:
                        break;
                }

                // Any other status, such as Passed or PassedWithWarnings, stops the procedure with
                // the current step Passed.
                this.Procedure.StopProcedure(STEPSTATUS.Done);
            }
        }

        /// <summary>
        /// Stores the procedure steps and finishes the test when all steps are done.
        /// </summary>
        private void Procedure_AllStepsDoneEventHandler()
        {
            // The last RESULT entry belongs to the current run, so RESULTS must hold at least one
            // entry when the procedure completes. The step array itself is stored, not a copy.
            this.TestXML.RESULTS[this.TestXML.RESULTS.Length - 1].PROCEDURE = this.Procedure.Steps;

            if (this.TestAutomation.IsRunning)
            {
                // The test is finished only while it is running; otherwise only the steps are
                // recorded. Completion of all steps is reported as PassedWithWarnings, not Passed.
                this.TestAutomation.Finish(TESTSTATUS.Done);
            }
        }

        /// <summary>
        /// Stores the procedure steps and the abort reason and aborts the test when the procedure was stopped.
        /// </summary>
        /// <param name="ex">The exception describing why the procedure was stopped.</param>
        private void Procedure_StoppedEventHandlerExtended(TestAbortedException ex)
        {
            // The same precondition holds here: the last RESULT entry must exist.
            RESULT testResult = this.TestXML.RESULTS[this.TestXML.RESULTS.Length - 1];
            testResult.PROCEDURE = this.Procedure.Steps;
            testResult.ABORT_REASON_CODE = ex.ReasonCode;
            testResult.ABORT_REASON = ex.Reason;
            testResult.ABORT_REASON_LOCALIZED = ex.ReasonLocalized;

            if (this.TestResult != null)
            {
                if ((ex.ReasonLocalized != null) || (ex.Reason != null))
                {
                    // The localized reason is preferred. When both reasons are null, the existing
                    // comment is kept.
                    this.TestResult.SET_COMMENT = ex.ReasonLocalized ?? ex.Reason;
                }
            }

            if (this.TestAutomation.IsRunning)
            {
                // A user abort ends the test as AbortedByUser; every other stop reason ends it as
                // Aborted.
                if (ex is AbortedByUserException)
                {
                    this.TestAutomation.AbortByUser();
                    return;
                }

                this.TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        #endregion private methods

        #region class AutomationControl

        /// <summary>
        /// Class that provides automation methods for plugins.
        /// </summary>
        public sealed class AutomationControl
        {
            #region fields

            /// <summary>
            /// Trace source object used to write trace messages.
            /// </summary>
            private static EnhancedTraceSource ts = global::Agilent.LabDeviceToolkit.Automation.TraceSource;
            /// <summary>
            /// Provides access to the test using to this.
            /// </summary>
            private LdtBase parentTest;

            /// <summary>
            /// Until it was decided to keep this object in the main automation, it will be kept local.
            /// </summary>
            private Hashtable globalInformation;

            #endregion fields

            #region public declarations

            /// <summary>
            /// Attributes that control the navigation buttons during automation.
            /// </summary>
            public enum AutomationControlButtons
            {
                /// <summary>
                /// Back button will be shown.
                /// </summary>
                /// <remarks>Back means to return to the test that was running last.</remarks>
                Back,
                /// <summary>
                /// Abort button will be shown.
                /// </summary>
                /// <remarks>Abort means to abort the current test run.</remarks>
                Abort
            }

            /// <summary>
            /// Indicates whether to return automatically to the initial caller after the test has been finished.
            /// </summary>
            public enum ReturnModes
            {
                /// <summary>
                /// Does not automatically return to the initial caller test, but waits
                /// for the user to explicitly return. Useful especially for the Service Support
                /// test.
                /// </summary>
                Manual,
                /// <summary>
                /// Automatically returns to the initial caller test.
                /// </summary>
                Automatic
            }
            #endregion public declarations

            #region constructors

            /// <summary>
            /// Constructor for the test automation control.
            /// </summary>
            /// <param name="parentTest">The instance of the parent test.</param>
            /// <exception cref="System.ArgumentNullException">
            /// Parent test <paramref name="parentTest" /> is null.
            /// </exception>
            public AutomationControl(LdtBase parentTest)
            {
                ts.TraceMethodCall(parentTest);

                if (parentTest == null)
                {
                    throw new ArgumentNullException("parentTest");
                }

                this.parentTest = parentTest;

                ts.TraceMethodEnd(parentTest);
            }

            #endregion constructors

            #region properties

            /// <summary>
            /// The global information hashtable.
            /// </summary>
            internal Hashtable GlobalInformation
            {
                get
                {
                    return this.globalInformation;
                }

                set
                {
                    this.globalInformation = value;
                }
            }

            /// <summary>
            /// The directory that contains the XML test description files.
            /// </summary>
            public static DirectoryInfo DefaultTestsDirectory
            {
                get
                {
                    ts.TraceMethodCall((LdtBase)null);

                    var directory = new DirectoryInfo(Globals.gApplicationPath +
                                                      "\\" + Globals.gAppConf.TestsDirectory);

                    ts.TraceMethodEnd(null, directory);

                    return directory;
                }
            }

			/// <summary>
			/// The directory that contains the measurement data files.
			/// </summary>
			public static DirectoryInfo DataDirectory
			{
				get
				{
					ts.TraceMethodCall((LdtBase)null);

					DirectoryInfo directory = Globals.gDataDirectory;

					ts.TraceMethodEnd(null, directory);

					return directory;
				}
			}

			/// <summary>
			/// The directory that contains the export data files.
			/// </summary>
			public static DirectoryInfo ExportDirectory
			{
				get
				{
					ts.TraceMethodCall((LdtBase)null);

					DirectoryInfo directory = Globals.gExportDirectory;

					ts.TraceMethodEnd(null, directory);

					return directory;
				}
			}

			/// <summary>
			/// The directory that contains the log files.
			/// </summary>
			public static DirectoryInfo LogDirectory
			{
				get
				{
					ts.TraceMethodCall((LdtBase)null);

					DirectoryInfo directory = Globals.gLogDirectory;

					ts.TraceMethodEnd(null, directory);

					return directory;
				}
			}

			/// <summary>
			/// Provides access to the automation class that controls the initialization process.
			/// </summary>
			public AutomationInitializationFSM InitFSM
			{
				get
				{
					ts.TraceMethodCall(this);

					AutomationInitializationFSM initFSM = this.parentTest.AutomationEngine.InitFSM;

					ts.TraceMethodEnd(this, initFSM);
					return initFSM;
				}
			}

			/// <summary>
			/// Get whether all tests passed.
			/// </summary>
			public bool AllTestsPassed
			{
				get
				{
					ts.TraceMethodCall(this);

					int testIndex = 0;
					int testInGroupIndex = 0;
					TEST testInSet;
					TESTGROUP test;

					// Top-level items are either TEST or TESTGROUP, told apart by type name, and
					// groups are searched one level deep. Any test that is not passed fails the
					// whole set unless it is a tool, and an empty set counts as passed. Example: A
					// Passed plus group {B PassedWithWarnings, C Error with ISTOOL} gives true; if
					// C were not a tool, the result is false.
					for (testIndex = 0; testIndex < this.parentTest.TestSetXML.Items.Length; testIndex++)
					{
						if (((Array)this.parentTest.TestSetXML.Items)
							.GetValue(testIndex).GetType().Name == "TEST")
						{
							testInSet = (TEST)((Array)this.parentTest.TestSetXML.Items)
												.GetValue(testIndex);

							// All tests not passed or aborted is a fail - except tools!!! 
							if (!Convert.ToBoolean(this.IsTestPassed(testInSet), CultureInfo.InvariantCulture)
								&& (testInSet.AUTOMATION.ISTOOL == false))
							{
								ts.TraceMethodEnd(this, false);
								return false;
							}
						}
						else if (((Array)this.parentTest.TestSetXML.Items)
							.GetValue(testIndex).GetType().Name == "TESTGROUP")
						{
							test = (TESTGROUP)((Array)this.parentTest.TestSetXML.Items)
												.GetValue(testIndex);
							for (testInGroupIndex = 0; testInGroupIndex < test.TEST.Length; testInGroupIndex++)
							{
								if (!Convert.ToBoolean(this.IsTestPassed(test.TEST[testInGroupIndex]), CultureInfo.InvariantCulture)
									&& (test.TEST[testInGroupIndex].AUTOMATION.ISTOOL == false))
								{
									ts.TraceMethodEnd(this, false);
									return false;
								}
							}
						}
					}

					ts.TraceMethodEnd(this, true);

					return true;
				}
			}

			/// <summary>
			/// Get the set of selected tests. Only Tests in the tree are considered, but not 
			/// Tests that have been settings disabled - because these are not in the tree.
			/// </summary>
			/// <returns>Array containing all IDs of the selected tests</returns>
			public int[] SelectedTests
			{
				get
				{
					return this.parentTest.AutomationEngine.GetSelectedTests();
				}
			}
			#endregion properties

			#region methods 

			#region public methods

			/// <summary>
			/// Checks if test is checked.
			/// </summary>
			/// <param name="testID">ID of test.</param>
			/// <returns>Indicates whether the test is checked</returns>
			public bool IsTestCheckedForExecution(int testID)
			{
				return this.parentTest.MethodInvoker.Tree_IsTestChecked(testID);
			}

			/// <summary>
			/// Sets the checked state of a test.
			/// </summary>
			/// <param name="testID">ID of the test.</param>
			/// <param name="state">State to set the test to.</param>
			public void SetTestCheckedState(int testID, CheckState state)
			{
				this.parentTest.MethodInvoker.Tree_SetCheckedStateTestNode(testID, state);
			}

			/// <summary>
			/// Adds a warning for the current test run.
			/// </summary>
			public void AddWarning()
			{
				ts.TraceMethodCall(this);
				// The count belongs to the parent test, which exposes it as WarningCount.
				this.parentTest.WarningCount++;
				ts.TraceMethodEnd(this);
			}

			/// <summary>
			/// Updates the test UI state.
			/// </summary>
			/// <param name="testID">The test ID.</param>
			public void UpdateTestUIState(int testID)
			{
				ts.TraceMethodCall(this, " (testID={0})", testID);
				this.parentTest.AutomationEngine.UpdatedTestUIState(testID);
				ts.TraceMethodEnd(this);
			}

			/// <summary>
			/// Adds an object that is globally valid for all plugins during a
			/// test run.
			/// </summary>
			/// <param name="infoKey">Key that is the identifier for all plugins. Field must not be null (databinding)</param>
			/// <param name="infoObject">Object to be transmitted. (May be null)</param>
			public void AddGlobalInformation(object infoKey, object infoObject)
			{
				ts.TraceMethodCall(this.parentTest,
					" (infoKey={0}, infoObject={1})", infoKey, infoObject);

				// Replaces the value of an existing key and adds new keys. Hashtable rejects a
				// null key with ArgumentNullException, while a null value is stored.
				if (this.globalInformation.Contains(infoKey))
				{
					this.globalInformation[infoKey] = infoObject;
				}
				else
				{
					this.globalInformation.Add(infoKey, infoObject);
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Removes an object from the global plugin data area.
			/// </summary>
			/// <param name="infoKey">Key that is the identifier for all plugins.</param>
			public void RemoveGlobalInformation(object infoKey)
			{
				ts.TraceMethodCall(this.parentTest,
					" (infoKey={0})", infoKey);

				// Removing a key that is not present does nothing.
				this.globalInformation.Remove(infoKey);

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Gets data (an object reference) from the global plugin
			/// data area.
			/// </summary>
			/// <param name="infoKey">Key that is the identifier for all plugins.</param>
			/// <returns>Object reference that holds whatever data.</returns>
			public object GetGlobalInformation(object infoKey)
			{
				ts.TraceMethodCall(this.parentTest,
									" (infoKey={0})",
									infoKey);

				object returnInfo = null;
				// An absent key and a key stored with null both yield null.
				if (!this.globalInformation.ContainsKey(infoKey))
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}
				else
				{
					returnInfo = this.globalInformation[infoKey];
				}

				ts.TraceMethodEnd(this.parentTest);
				return returnInfo;
			}

			/// <summary>
			/// Sets an images and a text into the header of all plugins.
			/// </summary>
			/// <param name="icon">Icon with special size.</param>
			/// <param name="text">Text to be shown in bold next to the icon.</param>
			public void SetGlobalUIHeader(Image icon, string text)
			{
				ts.TraceMethodCall(this.parentTest);

				// Icon and text are stored under fixed keys so that GetGlobalUIHeaderIcon and
				// GetGlobalUIHeaderText can return them. The gradient colors of the other overload
				// are not stored.
				this.AddGlobalInformation("Internal_GlobalUIHeaderIcon", icon);
				this.AddGlobalInformation("Internal_GlobalUIHeaderText", text);

				this.parentTest.MethodInvoker.SetGlobalUIHeader(icon, text);


				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Sets an images and a text into the header of all plugins.
			/// </summary>
			/// <param name="icon">Icon with special size.</param>
			/// <param name="text">Text to be shown in bold next to the icon.</param>
			/// <param name="gradientBeginColor">The color of the left side of the color gradient.</param>
			/// <param name="gradientEndColor">The color of the right side of the color gradient.</param>
			public void SetGlobalUIHeader(Image icon, string text, Color gradientBeginColor, Color gradientEndColor)
			{
				ts.TraceMethodCall(this.parentTest);

				this.AddGlobalInformation("Internal_GlobalUIHeaderIcon", icon);
				this.AddGlobalInformation("Internal_GlobalUIHeaderText", text);

				this.parentTest.MethodInvoker.SetGlobalUIHeaderWithColor(icon, text, gradientBeginColor, gradientEndColor);


				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Gets the icon of the dialog. 
			/// </summary>
			/// <returns>The <see cref="Image"/> for the icon.</returns>
			public Image GetGlobalUIHeaderIcon()
			{
				ts.TraceMethodCall(this.parentTest);

				// Null when no header was set; the cast accepts null.
				Image returnImage = (Image)this.GetGlobalInformation("Internal_GlobalUIHeaderIcon");

				ts.TraceMethodEnd(this.parentTest);

				return returnImage;
			}

			/// <summary>
			/// Gets the current text in the dialog.
			/// </summary>
			/// <returns>A <see cref="string"/> containing the global user interface header text.</returns>
			public string GetGlobalUIHeaderText()
			{
				ts.TraceMethodCall(this.parentTest);

				// Convert.ToString turns a missing text into an empty string, not null.
				string returnText = Convert.ToString(this.GetGlobalInformation("Internal_GlobalUIHeaderText"), CultureInfo.CurrentUICulture);

				ts.TraceMethodEnd(this.parentTest);

				return returnText;
			}

			/// <summary>
			/// Hides the global UI header.
			/// </summary>
			public void HideGlobalUIHeader()
			{
				ts.TraceMethodCall(this.parentTest);

				// The stored icon and text are kept, so the getters still return the last header
				// after it has been hidden.
				this.parentTest.MethodInvoker.HideGlobalUIHeader();

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Send any object as data to the currently active data consumer.
			/// </summary>
			/// <param name="data">The data object to send.</param>
			public void SendData(object data)
			{
				ts.TraceMethodCall(this.parentTest);

				// The engine receives the data first; the DataSent event of this test is raised
				// afterwards.
				this.parentTest.AutomationEngine.SendDataFromTest(this.parentTest.ID, data);
				this.OnDataSent(data);

				ts.TraceMethodEnd(this.parentTest);
			}
			/// <summary>
			/// Activates another test with IDREF testID.
			/// </summary>
			/// <param name="testID">ID of the test that is to be started.</param>
			/// <param name="returnPanelText">Specifies the header text of the target test.</param>
			public void ActivateAnotherTest(int testID, string returnPanelText)
			{
				ts.TraceMethodCall(this.parentTest,
					" (testID={0}, returnPanelText={1})", testID, returnPanelText);

				// Only an active test may activate another. Otherwise the call is skipped with a
				// trace line and no error.
				if (this.parentTest.Active)
				{
					this.parentTest.AutomationEngine.ActivateAnotherTest(testID, returnPanelText);
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...test not active. Activation of another test skipped.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Activates another test with IDREF testID.
			/// </summary>
			/// <param name="testID">ID of test that is to be started.</param>
			public void ActivateAnotherTest(int testID)
			{
				ts.TraceMethodCall(this.parentTest,
					" (testID={0})", testID);

				this.ActivateAnotherTest(testID, Strings.EmptyString);

				ts.TraceMethodEnd(this.parentTest);
			}

            /// <summary>
            /// Initiates the reinitialization of the instrument environment with the transmitted list of instruments.
            /// </summary>
            /// <param name="instrConf">The array of connected instruments.</param>
			public void ChangeInstrumentEnvironment(CONNECTED_INSTRUMENT[] instrConf)
			{
				ts.TraceMethodCall(this.parentTest);

				this.parentTest.AutomationEngine.ChangeInstrumentEnvironment(instrConf);

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Perform a start for a plugin with IDREF testID
			/// </summary>
			/// <param name="testID">ID of test that is to be started.</param>
			/// <param name="returnMode">The mode controlling the returning to the initial caller test after a test has finished automatically.</param>
			/// <param name="panelText">Specifies the header text of the target test.</param>
			public void StartAnotherTest(int testID, ReturnModes returnMode, string panelText)
			{
				ts.TraceMethodCall(this.parentTest,
					" (testID={0})", testID);

				// Same rule as ActivateAnotherTest: only an active test may start another.
				if (this.parentTest.Active)
				{
					this.parentTest.AutomationEngine.StartTest(testID, returnMode, panelText);
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...test not active. Start of another test skipped.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Starts another test run, consisting of the passed tests.
			/// </summary>
			/// <param name="testsToRun">An area of test IDs identifying the tests to run.</param>
			public void StartTestRun(int[] testsToRun)
			{
				ts.TraceMethodCall(this.parentTest);

				// Starting a run from a test that is running throws BeforeStartFailedException.
				if (this.parentTest.TestAutomation.IsRunning)
				{
					throw new BeforeStartFailedException();
				}

				List<int> tests = new List<int>();
				// A null array starts a run with an empty list. The engine receives a new list,
				// not the caller's array.
				if (testsToRun != null)
				{
					tests.AddRange(testsToRun);
				}

				this.parentTest.AutomationEngine.StartTestRunUserInitiated(tests);

				ts.TraceMethodEnd(this.parentTest);
			}
			/// <summary>
			/// Restarts the test run.
			/// </summary>
			public void StartTestRun()
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.parentTest.TestAutomation.IsRunning)
				{
					throw new BeforeStartFailedException();
				}

				this.parentTest.AutomationEngine.StartSelectedTestSet();

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Perform a start for a plugin with IDREF testID
			/// </summary>
			/// <param name="testID">ID of test that is to be started.</param>
			/// <param name="returnMode">The mode controlling the returning to the initial caller test 
			/// after a test has finished automatically.</param>
			public void StartAnotherTest(int testID, ReturnModes returnMode)
			{
				ts.TraceMethodCall(this.parentTest,
					" (testID={0}, returnMode={1})", testID, returnMode);

				this.StartAnotherTest(testID, returnMode, Strings.EmptyString);

				ts.TraceMethodEnd(this.parentTest);
			}
			/// <summary>
			/// Stores the current run data to disk.
			/// </summary>
			/// <param name="overwriteExistingFile">Indicates whether the storage should be forced by automatically overwriting an existing file.</param>
			public void StoreRunData(bool overwriteExistingFile)
			{
				// Without a parent test or an engine, nothing is stored and no error is raised.
				if (this.parentTest != null && parentTest.AutomationEngine != null)
				{
					this.parentTest.AutomationEngine.StoreRunData(overwriteExistingFile);
				}
			}

			#endregion public methods

			#region private methods

			/// <summary>
			/// Returns a boxed bool, which callers turn back into a bool with Convert.ToBoolean.
			/// </summary>
			private object IsTestPassed(TEST test)
			{
				// A test that does not count for passed is always reported as passed. Only the
				// last run counts, so a run with Error followed by a Passed run is passed. A test
				// with RESULTS null is not passed.
				if (!test.AUTOMATION.COUNTFORPASSED)
				{
					return true;
				}
				if (test.RESULTS != null)
				{
					if (((test.RESULTS[test.RESULTS.Length - 1].TESTSTATUS == TESTSTATUS.Passed))
						|| ((test.RESULTS[test.RESULTS.Length - 1].TESTSTATUS == TESTSTATUS.Done)))
					{
						return true;
					}

					return false;
				}

				return false;
			}

			#endregion private methods

			#endregion methods

			#region event invoke methods

			/// <summary>
			/// This method is called after the test has been initialized.
			/// </summary>
			internal void OnInitialized()
			{
				ts.TraceMethodCall(this.parentTest);

				// Each of these methods raises its event with the parent test as sender; with no
				// subscriber, only a trace line is written.
				if (this.Initializing != null)
				{
					this.Initializing(this.parentTest, new EventArgs());
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

            /// <summary>
            /// Called by the framework right before activating the test.
            /// </summary>
			internal void OnActivating()
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Activating != null)
				{
					this.Activating(this.parentTest, new EventArgs());
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}
            /// <summary>
            /// Called by the framework after the test has been activated.
            /// </summary>
			internal void OnActivated()
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Activated != null)
				{
					this.Activated(this.parentTest, new EventArgs());
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}
            /// <summary>
            /// Called by the framework right before deactivating the test.
            /// </summary>
			internal void OnReleasing()
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Releasing != null)
				{
					this.Releasing(this.parentTest, new EventArgs());
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

            /// <summary>
            /// Called by the framework right after the test has been deactivated.
            /// </summary>
			internal void OnReleased()
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Released != null)
				{
					this.Released(this.parentTest, new EventArgs());
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method will be called by the framework if another test has changed its state,
			/// e.g. by starting or stopping one of its automation activities.
			/// </summary>
			/// <param name="e">Event argument information.</param>
			internal void OnAnotherTestStateChanged(AnotherTestStatusEventArgs e)
			{
				// A null argument is tolerated for tracing, but handlers receive it unchanged.
				ts.TraceMethodCall(this.parentTest,
					" (TestName={0}, TestAutomationState={1})",
					e == null || e.Test == null ? null : e.Test.Name,
					e == null ? "null" : e.TestAutomationState.ToString());

				if (this.AnotherTestStateChanged != null)
				{
					this.AnotherTestStateChanged(this.parentTest, e);
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method is called after the instrument environment has changed.
			/// </summary>
			/// <param name="connectedInstruments">The new array of connected instruments.</param>
			internal void OnInstrumentEnvironmentChanged(CONNECTED_INSTRUMENT[] connectedInstruments)
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.InstrumentEnvironmentChanged != null)
				{
					this.InstrumentEnvironmentChanged(this.parentTest,
						 new InstrumentEnvironmentEventArgs(connectedInstruments));
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method will be called if data was sent to the target test.
			/// </summary>
			/// <param name="data">The data object.</param>
			internal void OnDataSent(object data)
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.DataSent != null)
				{
					this.DataSent(this.parentTest,
						new TestDataEventArgs(this.parentTest.ID, data));
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method will be called if data was sent to the consumer test.
			/// </summary>
			/// <param name="data">The data object.</param>
			internal void OnDataReceived(object data)
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.DataReceived != null)
				{
					this.DataReceived(this.parentTest, new DataEventArgs(data));
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			#endregion event invoke methods
			# region events

			/// <summary>
			/// This event signifies that the test has been initialized.
			/// </summary>
			public event EventHandler Initializing;

			/// <summary>
			/// Called by the framework right before activating the test.
			/// </summary>
			public event EventHandler Activating;

			/// <summary>
			/// Called by the framework after the test has been activated.
			/// </summary>
			public event EventHandler Activated;

			/// <summary>
			/// Called by the framework right before deactivating the test.
			/// </summary>
			public event EventHandler Releasing;

			/// <summary>
			/// Called by the framework right after the test has been deactivated.
			/// </summary>
			public event EventHandler Released;

			/// <summary>
			/// This event will be raised if another test has changed its state,
			/// e.g. by starting or stopping one of its automation activities.
			/// </summary>
			/// <remarks>
			/// Fires another event passing a reference to the other test and its status.
			/// </remarks>
			public event EventHandler<AnotherTestStatusEventArgs> AnotherTestStateChanged;

			/// <summary>
			/// This event signifies that the instrument environment has changed.
			/// </summary>
			public event EventHandler<InstrumentEnvironmentEventArgs> InstrumentEnvironmentChanged;

			/// <summary>
			/// This event signifies that data was sent to the target test.
			/// </summary>
			public event EventHandler<TestDataEventArgs> DataSent;

			/// <summary>
			/// This event signifies that data was received by the consumer test.
			/// </summary>
			public event EventHandler<DataEventArgs> DataReceived;

			#endregion
		}

        #endregion class AutomationControl

        #region internal classes

        #region PluginTrace

        /// <summary>
        /// Provides trace output for a plugin.
        /// </summary>
        public class PluginTrace
        {
            /// <summary>
            /// Instantiates the object with a name.
            /// </summary>
            /// <param name="testName">Name of the test that writes the trace output.</param>
            public PluginTrace(string testName)
            {
                this.mTestName = testName;
            }

            /// <summary>
            /// Writes a line of trace output with a specified <see cref="System.Diagnostics"></see> trace level.
            /// </summary>
            /// <param name="level">Level.</param>
            /// <param name="message">Message.</param>
            public void WriteLine(TraceLevel level, string message)
            {
                // Each line is prefixed with the test name: test "Pump" with message "ready" gives
                // "Pump: ready".
                Globals.gTracer.WriteLine(Diagnostics.TracerMessageSource.Plugins, level, $"{mTestName}: {message}");
            }

            /// <summary>
            /// Sets or gets the Trace Level for this plugin trace instance.
            /// </summary>
            public TraceLevel Level
            {
                // The level belongs to the plugin message source as a whole, not to this
                // instance's test name.
                get { return Globals.gTracer.GetTraceLevel(Diagnostics.TracerMessageSource.Plugins); }
                set { Globals.gTracer.SetTraceLevel(Diagnostics.TracerMessageSource.Plugins, value); }
            }

            #region fields

            private string mTestName;

            #endregion fields
        }

        #endregion PluginTrace class
        #endregion internal classes

        #region class TestAutomationControl

        /// <summary>
        /// Class that provides test automation methods for plugins.
        /// </summary>
        public sealed class TestAutomationControl
        {
            #region fields

            /// <summary>
            /// Trace source object used to write trace messages.
            /// </summary>
            private static EnhancedTraceSource ts = global::Agilent.LabDeviceToolkit.Automation.TraceSource;
            /// <summary>
            /// Provides access to the test using to this.
            /// </summary>
            private LdtBase parentTest;

            private bool enabled;
            private bool running;
            private bool aborting;
            #endregion fields

            #region constructors

            /// <summary>
            /// Constructor for the test automation control.
            /// </summary>
            /// <param name="parentTest">The instance of the parent test.</param>
            /// <param name="enabled">Indicates whether automation is enabled for the test.</param>
            /// <exception cref="System.ArgumentNullException">
            /// Parent test <paramref name="parentTest" /> is null.
            /// </exception>
            internal TestAutomationControl(LdtBase parentTest, bool enabled)
            {
                ts.TraceMethodCall(parentTest);

                if (parentTest == null)
                {
                    throw new ArgumentNullException("parentTest");
                }

                this.parentTest = parentTest;
                // Automation stays disabled unless it is enabled explicitly. LdtBase uses the
                // one-argument constructor, so IsTest starts out false.
                this.enabled = enabled;

                ts.TraceMethodEnd(parentTest);
            }

            /// <summary>
            /// Constructor for the test automation control. Automation will be disabled by default.
            /// </summary>
            /// <param name="parentTest">The instance of the parent test.</param>
            /// <exception cref="System.ArgumentNullException">
            /// Parent test <paramref name="parentTest" /> is null.
            /// </exception>
            internal TestAutomationControl(LdtBase parentTest) : this(parentTest, false)
            {
            }

            #endregion constructors

            #region properties

            /// <summary>
            /// Indicates whether the test is subject to automation.
            /// </summary>
            public bool Enabled
            {
                get
                {
                    return this.enabled;
                }

                internal set
                {
                    this.enabled = value;
                }
            }

            /// <summary>
            /// Gets or sets a <see cref="System.Boolean"/> value indicating whether the test is running.
            /// </summary>
            public bool IsRunning
            {
                get
                {
                    return this.running;
                }

                internal set
                {
                    this.running = value;
                }
            }

			/// <summary>
			/// Gets or sets a <see cref="System.Boolean"/> value indicating whether the test is aborting.
			/// </summary>
			/// <remarks>
			/// <para>True means "Abort was initiated". It means that Abort was selected 
			/// by the user before the test was finished.</para>
			/// <para>False means "Test was not aborted". Either no request was made until 
			/// now, or no Abort was requested. This flag will be set to false when
			/// the test has been finished.</para>
			/// </remarks>
            public bool IsAborting
            {
                get
                {
                    return this.aborting;
                }

                internal set
                {
                    this.aborting = value;
                }
            }
            #endregion properties

            #region methods

            #region public methods

            /// <summary>
            /// Starts the test run.
            /// </summary>
            public void Start()
            {
                ts.TraceMethodCall(this.parentTest);

                // The test starts itself through the engine, with Automatic return mode and the
                // default panel text.
                this.parentTest.AutomationEngine.StartTest(this.parentTest.ID, AutomationControl.ReturnModes.Automatic, Strings.EmptyString);

                ts.TraceMethodEnd(this.parentTest);
            }

			/// <summary>
			/// Finishes the test run successfully.
			/// </summary>
			/// <param name="testStatusToSet">The status the test is to be set.</param>
			public void Finish(TESTSTATUS testStatusToSet)
			{
				ts.TraceMethodCall(this.parentTest,
									" (testStatusToSet={0})", testStatusToSet);

				this.parentTest.AutomationEngine.FinishTest(testStatusToSet);

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Finishes the test run successfully.
			/// </summary>
			/// <remarks>This is an overload that also causes the test status to be set to Passed.</remarks>
			public void Finish()
			{
				ts.TraceMethodCall(this.parentTest);

				this.Finish(TESTSTATUS.Passed);

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Aborts the test run with the specified test status.
			/// </summary>
			/// <param name="testStatusToSet">The status the test is to be set before automation is aborted.</param>
			public void Abort(TESTSTATUS testStatusToSet)
			{
				ts.TraceMethodCall(this.parentTest,
									" (testStatusToSet={0})", testStatusToSet);

				this.parentTest.AutomationEngine.AbortTest(testStatusToSet);

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Aborts the test run.
			/// </summary>
			/// <remarks>This overload passes the test status "Error" to the framework.</remarks>
			public void Abort()
			{
				ts.TraceMethodCall(this.parentTest);

				// A plain abort records Error, not Aborted.
				this.Abort(TESTSTATUS.Failed);

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// Aborts the test as initiated by the user.
			/// </summary>
			public void AbortByUser()
			{
				ts.TraceMethodCall(this.parentTest);

				this.Abort(TESTSTATUS.AbortedbyUser);

				ts.TraceMethodEnd(this.parentTest);
			}

			#endregion public methods

			#region event invoke methods

			/// <summary>
			/// This method will be called right before the automation performs the start
			/// of the test.
			/// </summary>
			internal void OnStarting(TestStartEventArgs e)
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Starting != null)
				{
					this.Starting(this.parentTest, e);
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method will be called right before the automation performs the start
			/// of the test.
			/// </summary>
			internal void OnStarting()
			{
				this.OnStarting(new TestStartEventArgs(this.parentTest.ID, Strings.EmptyString, AutomationControl.ReturnModes.Automatic));
			}

			/// <summary>
			/// This method will be called after the automation performed the start
			/// of the test.
			/// </summary>
			internal void OnStarted(TestStartEventArgs e)
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Started != null)
				{
					// Only TestAbortedException is caught, and any other exception propagates. A
					// throwing handler ends the invocation of the event, so Started subscribers
					// after it are not called.
					try
					{
						this.Started(this.parentTest, e);
					}
					catch (TestAbortedException ex)
					{
						RESULT testResult = this.parentTest?.TestXML?.RESULTS?.LastOrDefault();

						if (testResult != null)
						{
							if (this.parentTest.TestResult != null)
							{
								if ((ex.ReasonLocalized != null) || (ex.Reason != null))
								{
									// The localized reason is preferred, and the comment is kept
									// when both reasons are null.
									this.parentTest.TestResult.SET_COMMENT = ex.ReasonLocalized ?? ex.Reason;
								}
							}
							testResult.ABORT_REASON_CODE = ex.ReasonCode;
							testResult.ABORT_REASON = ex.Reason;
							testResult.ABORT_REASON_LOCALIZED = ex.ReasonLocalized;

							if (ex is AbortedByUserException)
							{
								this.parentTest.TestAutomation.AbortByUser();
							}
							else
							{
								// A non-user abort here ends the test as Error, whereas a stopped
								// procedure ends it as Aborted.
								this.parentTest.TestAutomation.Abort();
							}
						}

					}
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method will be called after the automation performed the start
			/// of the test.
			/// </summary>
			internal void OnStarted()
			{
				this.OnStarted(new TestStartEventArgs(this.parentTest.ID, Strings.EmptyString, AutomationControl.ReturnModes.Automatic));
			}

			/// <summary>
			/// This method will be called right before the automation performs the stop
			/// of the test.
			/// </summary>
			internal void OnFinishing(TestFinishEventArgs e)
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Finishing != null)
				{
					this.Finishing(this.parentTest, e);
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method will be called right before the automation performs the stop
			/// of the test.
			/// </summary>
			internal void OnFinishing()
			{
				// TestResult must be set. The aborted flag comes from IsAborting, while the
				// user-abort flag is derived from the status alone.
				this.OnFinishing(new TestFinishEventArgs(this.parentTest.TestResult.TESTSTATUS, this.IsAborting,
					this.parentTest.TestResult.TESTSTATUS == TESTSTATUS.AbortedbyUser));
			}

			/// <summary>
			/// This method will be called after the automation performed the stop
			/// of the test.
			/// </summary>
			internal void OnFinished(TestFinishEventArgs e)
			{
				ts.TraceMethodCall(this.parentTest);

				if (this.Finished != null)
				{
					this.Finished(this.parentTest, e);
				}
				else
				{
					ts.TraceInformation(this.parentTest,
						"  ...no subscriber, event not fired.");
				}

				// The stop time is stamped after the Finished handlers have run, so they cannot
				// read it from the current RESULT. It is local time, and RESULTS must hold the
				// entry for the current run.
				int lastRunIndex = this.parentTest.TestXML.RESULTS.Length;
				this.parentTest.TestXML.RESULTS[lastRunIndex - 1].TESTSTOPTIME = System.DateTime.Now;

				ts.TraceMethodEnd(this.parentTest);
			}

			/// <summary>
			/// This method will be called after the automation performed the stop
			/// of the test.
			/// </summary>
			internal void OnFinished()
			{
				this.OnFinished(new TestFinishEventArgs(this.parentTest.TestResult.TESTSTATUS, this.IsAborting,
					this.parentTest.TestResult.TESTSTATUS == TESTSTATUS.AbortedbyUser));
			}

			#endregion event invoke methods

			#endregion methods

			#region events

			/// <summary>
			/// Raised right before the automation performs the start of the test.
			/// </summary>
			public event EventHandler<TestStartEventArgs> Starting;

			/// <summary>
			/// Raised after the automation performed the start of the test.
			/// </summary>
			public event EventHandler<TestStartEventArgs> Started;

			/// <summary>
			/// Raised right before the automation performs the stop of the test.
			/// </summary>
			public event EventHandler<TestFinishEventArgs> Finishing;

			/// <summary>
			/// Raised after the automation performed the stop of the test.
			/// </summary>
			public event EventHandler<TestFinishEventArgs> Finished;

			#endregion events
		}

        #endregion class TestAutomationControl

        #region TestProcedureEngine

        /// <summary>
        /// Provides base functionality for the TestProcedureEngine class.
        /// </summary>
        public class TestProcedureEngine
        {
            /// <summary>
            /// Instantiates a new instance of the test procedure backend
            /// </summary>
            /// <param name="xmlTestProcedure">Test procedure to control.</param>
            public TestProcedureEngine(STEP[] xmlTestProcedure)
            {
                // The step array is wrapped, not copied. Steps returns the same array, so status
                // changes made here are seen by every holder of that array, including a RESULT
                // that receives it.
                this.xmlTestProcedure = new PROCEDURE();
                this.xmlTestProcedure.STEP = xmlTestProcedure;
            }

            #region properties

            /// <summary>
            /// Provides access to the test procedure steps.
            /// </summary>
            public STEP[] Steps
            {
                get
                {
                    return this.xmlTestProcedure.STEP;
                }
            }

            /// <summary>
            /// Provides access to the current step.
            /// </summary>
            public STEP CurrentStep
            {
                get
                {
                    // Valid only while CurrentStepIndex is 0 or more. At -1 (not started, or
                    // aborted) the array access throws IndexOutOfRangeException.
                    return this.xmlTestProcedure.STEP[this.CurrentStepIndex];
                }
            }

            /// <summary>
            /// Gets or sets the index of the current step within the procedure.
            /// </summary>
            public int CurrentStepIndex { get; private set; } = -1;


            /// <summary>
            /// Gets the value of the last vlaue entered by the user.
            /// </summary>
            public string LastUserInput { get; private set; }

            #endregion properties

            #region methods

            #region public methods

            /// <summary>
            /// Starts the procedure.
            /// </summary>
            public void StartProcedure()
            {
                // The procedure runs on a background thread, so StartProcedure returns at once and
                // this thread does not keep the process alive. Started, StartingStep, StepStarted
                // and StepInteractionStarted for the first step are raised on this thread.
                // Handlers that touch Windows Forms controls have to marshal to the UI thread.
                Thread startThread = new Thread(new ThreadStart(this.StartProcedureAsync));
                // The UI culture is copied so that culture-dependent text produced by handlers on
                // this thread matches the caller's language.
                startThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                startThread.Name = "StartProcedureStepThread";
                startThread.IsBackground = true;
                startThread.Start();
            }

            /// <summary>
            /// Starts the next step in the procedure.
            /// </summary>
            public void PerformNextStep()
            {
                if (this.CurrentStepIndex > -1)
                {
                    // Only a Processing step becomes Passed. A step that is already Skipped or
                    // Aborted keeps its status when the procedure moves on.
                    if (this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS ==
                        STEPSTATUS.Running)
                    {
                        this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Done;
                    }

                    // Steps advance through nested calls. If a handler raised for the next step
                    // calls PerformNextStep again, the call stack grows by one chain per step
                    // until a step waits for interaction.
                    this.TryToStartNextStep();
                }
            }

            /// <summary>
            /// Starts the next step pointing to the specified index in the procedure.
            /// </summary>
            /// <param name="nextStepIndex">Index of the next step to start.</param>
            public void PerformNextStep(int nextStepIndex)
            {
                if (this.CurrentStepIndex > -1)
                {
                    if (this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS ==
                        STEPSTATUS.Running)
                    {
                        this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Done;
                    }

                    this.TryToStartNextStep(nextStepIndex);
                }
            }

            /// <summary>
            /// Skips the current step.
            /// </summary>
            public void SkipStep()
            {
                // CurrentStepIndex must be 0 or more. This only marks the step and raises
                // StepSkipped; it does not advance, so a StepSkipped handler or a later
                // PerformNextStep has to move on.
                this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                this.StepSkipped?.Invoke(this, new EventArgs());
            }

            /// <summary>
            /// Rejects the current step.
            /// </summary>
            public void RejectStep()
            {
                // The status of the current step is left unchanged; what a rejection means is
                // decided by the StepRejected handlers.
                this.StepRejected?.Invoke(this, new EventArgs());
            }

            /// <summary>
            /// Aborts the procedure because of some error.
            /// </summary>
            public void Abort()
            {
                if (this.CurrentStepIndex > -1)
                {
                    this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Aborted;
                    // Finished is raised before CurrentStepIndex is reset, so handlers can still
                    // reach the aborted step through CurrentStep. The arguments mark the end as
                    // aborted but not by the user; AbortByUser passes true for both.
                    this.Finished?.Invoke(this, new ProcedureFinishEventArgs(true, false));
                    // At -1, later calls to Abort, AbortByUser and PerformNextStep do nothing
                    // until the procedure is started again.
                    this.CurrentStepIndex = -1;
                }
            }

            /// <summary>
            /// Aborts the procedure because the user chose to.
            /// </summary>
            public void AbortByUser()
            {
                if (this.CurrentStepIndex > -1)
                {
                    this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Aborted;
                    this.Finished?.Invoke(this, new ProcedureFinishEventArgs(true, true));
                    this.CurrentStepIndex = -1;
                }
            }

            /// <summary>
            /// Requests hiding the currently shown message box.
            /// </summary>
            public void HideCurrentMessageBox()
            {
                if (this.HideCurrentMessageBoxes != null)
                {
                    this.HideCurrentMessageBoxes(this, new EventArgs());
                }
            }
            #endregion public methods

            #region private methods

            private void StartProcedureAsync()
            {
                // Every status is reset so that a restarted procedure does not carry the step
                // results of a previous start.
                foreach (STEP step in this.xmlTestProcedure.STEP)
                {
                    step.STEPSTATUS = STEPSTATUS.Open;
                }

                this.LastUserInput = null;
                this.CurrentStepIndex = 0;
                this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Running;
                // STEPSTATUSSpecified follows the XmlSerializer convention for optional values.
                // Without it, the Processing status would not be written when the steps are
                // serialized.
                this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUSSpecified = true;

                if (this.Started != null)
                {
                    this.Started(this, new EventArgs());
                }

                this.RunProcedureStep();
            }

            private void RunProcedureStep()
            {
                // The index is captured before any handler runs, because a StartingStep or
                // StepStarted handler may advance, skip or abort the procedure and so change
                // CurrentStepIndex. The check below reads the step that was started, not whichever
                // step is current afterwards.
                int indexOfCurrentStepAtStart = this.CurrentStepIndex;

                if (this.StartingStep != null)
                {
                    this.StartingStep(this, new EventArgs());
                }

                this.StepStarted?.Invoke(this, new EventArgs());

                // Interaction is requested only if the started step is still Processing after the
                // handlers above. A handler that passed, skipped or aborted the step prevents
                // StepInteractionStarted from being raised.
                if (this.xmlTestProcedure.STEP[indexOfCurrentStepAtStart].STEPSTATUS ==
                    STEPSTATUS.Running)
                {
                    if (this.StepInteractionStarted != null)
                    {
                        this.StepInteractionStarted(this, new EventArgs());
                    }
                }
            }

            /// <summary>
            /// Invokes the confirmation of a step.
            /// </summary>
            /// <param name="UserInput">An optional user value (e.g. spinner value).</param>
            internal void ConfirmStep(string UserInput = null)
            {
                // LastUserInput is stored only for Confirmation steps. For any other interaction
                // the event reports false, and the input is passed along but not kept.
                if (this.CurrentStep.STEPINTERACTION == STEPINTERACTION.UserConfirmation)
                {
                    this.LastUserInput = UserInput;
                    this.StepConfirmed?.Invoke(this, new ProcedureStepConfirmationEventArgs(true, UserInput));
                }
                else
                {
                    this.StepConfirmed?.Invoke(this, new ProcedureStepConfirmationEventArgs(false, UserInput));
                }
            }

            private void TryToStartNextStep()
            {
                // StepFinished is raised for the step being left, before the index moves.
                this.StepFinished?.Invoke(this, new EventArgs());

                // With 3 steps, index 0 and index 1 advance to the next step; at index 2 the
                // procedure raises Finished with both flags false.
                if (this.CurrentStepIndex < this.xmlTestProcedure.STEP.Length - 1)
                {
                    // The input belongs to the step it was entered for, so it is cleared on every
                    // move.
                    this.LastUserInput = null;
                    this.CurrentStepIndex++;
                    this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Running;
                    this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUSSpecified = true;
                    this.RunProcedureStep();
                }
                else
                {
                    this.Finished?.Invoke(this, new ProcedureFinishEventArgs(false, false));
                }
            }

            private void TryToStartNextStep(int nextStepIndex)
            {
                int skippedStepIndex = 0;

                this.StepFinished?.Invoke(this, new EventArgs());

                // The target must be a step of the procedure. A target beyond the last index
                // raises Finished instead of running a step. With 5 steps and current step 0, a
                // target of 3 marks steps 1 and 2 Skipped and runs step 3, while a target of 5
                // finishes the procedure.
                if (nextStepIndex < this.xmlTestProcedure.STEP.Length)
                {
                    // A target at or before the current step leaves the loop empty. Nothing is
                    // marked Skipped, and the target step runs again with status Processing.
                    skippedStepIndex = this.CurrentStepIndex + 1;

                    // set all steps on the way to Skipped
                    for (; skippedStepIndex <= nextStepIndex - 1; skippedStepIndex++)
                    {
                        this.xmlTestProcedure.STEP[skippedStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                    }

                    this.LastUserInput = null;
                    this.CurrentStepIndex = nextStepIndex;
                    this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Running;
                    this.xmlTestProcedure.STEP[this.CurrentStepIndex].STEPSTATUSSpecified = true;
                    this.RunProcedureStep();
                }
                else
                {
                    this.Finished?.Invoke(this, new ProcedureFinishEventArgs(false, false));
                }
            }

            #endregion private methods

            #region fields

            private PROCEDURE xmlTestProcedure;
            #endregion fields

            #endregion methods

            #region events

            /// <summary>
            /// Indicates whether a step is skipped.
            /// </summary>
            public event EventHandler StepSkipped;

            /// <summary>
            /// Indication whether a step is confirmed.
            /// </summary>
            public event EventHandler<ProcedureStepConfirmationEventArgs> StepConfirmed;

            /// <summary>
            /// Signals that a step has been started.
            /// </summary>
            public event EventHandler StepStarted;

            /// <summary>
            /// Signifies that the procedure has started.
            /// </summary>
            internal event EventHandler Started;

            /// <summary>
            /// Indicates that the step to be run has been determined.
            /// </summary>
            internal event EventHandler StartingStep;

            /// <summary>
            /// Indicates that interaction by the user to be performed.
            /// </summary>
            internal event EventHandler StepInteractionStarted;

            /// <summary>
            /// Indicates that the current step was rejected by the user.
            /// </summary>
            internal event EventHandler StepRejected;

            /// <summary>
            /// Indicates that the current step is finished.
            /// </summary>
            internal event EventHandler StepFinished;

            /// <summary>
            /// Indicates that all procedures have finished.
            /// </summary>
            public event EventHandler Finished;

            /// <summary>
            /// Indicates that the current messagebox should be hidden.
            /// </summary>
            internal event EventHandler HideCurrentMessageBoxes;

            #endregion events
        }
        #endregion TestProcedureEngine class
    }
}
