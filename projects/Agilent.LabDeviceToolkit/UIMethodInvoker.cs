using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Globalization;
using Agilent.LabDeviceToolkit.Diagnostics;
using Agilent.LabDeviceToolkit.Globalization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Marshals calls from tests and background work onto the interface thread. It loads test
    /// libraries, shows the modal dialogs, and updates the tree, run, header, log and result views.
    /// Any call that cannot be marshalled because the form is gone returns a default value instead
    /// of throwing.
    /// </summary>
    public class UIMethodInvoker : UserControl
    {
        /// <summary>
        /// Chooses what PrintResults prints: the last result of the current test, all of its
        /// results, or the whole test set.
        /// </summary>
        public enum PrintResultsType
        {
            LastResultOfCurrentTest,
            AllResultsOfCurrentTest,
            CompleteTestset
        }

        UIResultControl _resultControl;

        public UILog LogControl
        {
            set
            {
                logControl = value;
            }
        }
        internal UITree TreeControl
        {
            set
            {
                treeControl = value;
            }
        }
        public UIRunControl RunControl
        {
            set
            {
                runControl = value;
            }
        }
        public UIApplication AppUI 
        {
            internal get
            {
                return appUI;
            }
            set
            {
                // The field is assigned before the null check, so setting null also detaches the
                // application UI.
                appUI = value;

                // If appUI is null clear out the global informaiton
                if (value == null)
                {
                    if (m_globalInformation.ContainsKey("Internal_GlobalUIHeaderIcon"))
                    {
                        m_globalInformation.Remove("Internal_GlobalUIHeaderIcon");
                    }

                    if (m_globalInformation.ContainsKey("Internal_GlobalUIHeaderText"))
                    {
                        m_globalInformation.Remove("Internal_GlobalUIHeaderText");
                    }

                    return;
                }

                // Set the application header icon and text as global informaiton
                if (!m_globalInformation.ContainsKey("Internal_GlobalUIHeaderIcon"))
                {
                    m_globalInformation.Add("Internal_GlobalUIHeaderIcon", appUI.VisualStyle.Header.Image);
                }

                if (!m_globalInformation.ContainsKey("Internal_GlobalUIHeaderText"))
                {
                    m_globalInformation.Add("Internal_GlobalUIHeaderText", "todo");
                }
            }
        }
        public NotifyingList<LdtUIAction> UIActions
        {
            get
            {
                return uiActions;
            }
        }
        private DISPLAYLEVEL m_displayMode = DISPLAYLEVEL.Standard;

        /// <summary>
        /// This one table is handed by reference to every test that is instantiated, so every test
        /// shares the same global information.
        /// </summary>
        internal Hashtable m_globalInformation;
        private LdtBase m_currentTest;
        private UIMessageDialog m_currentVisibleDialog;
        private bool m_isDialogClosedBySystem = false;
        private bool m_initialized;
        private UILog logControl;
        private UITree treeControl;
        private UIRunControl runControl;
        private UIApplication appUI;

        private NotifyingList<LdtUIAction> uiActions;

        private System.ComponentModel.IContainer components = null;

        public UIMethodInvoker()
        {
            InitializeComponent();
            m_globalInformation = new Hashtable();

        }

        public void Initialize(UIApplication appUI, UIRunControl runControl, UILog logControl)
        {
            // No tree control is passed here, so every Tree_ method becomes a no-op.
            // Tree_IsTestChecked then returns false.
            Initialize(appUI, runControl, null, logControl);
        }

        /// <summary>
        /// The reference to uiMethodInvoker object at app side can only be assigned after all controls are loaded,
        /// This method is added to be called after the assignment.
        /// </summary>
        /// <param name="appUI"></param>
        /// <param name="treeControl"></param>
        /// <param name="runControl"></param>
        /// <param name="logControl"></param>
        internal void Initialize(UIApplication appUI, UIRunControl runControl, UITree treeControl, UILog logControl)
        {
            this.appUI = appUI;
            this.runControl = runControl;
            this.treeControl = treeControl;
            this.logControl = logControl;
            // Only the Initialize overloads set this flag, and only Reset clears it.
            m_initialized = true;
        }

        /// <summary>
        /// Resets the UIMethodInvoker as if it was not initialized and contained no instantiated test objects.
        /// </summary>
        public void Reset()
        {
            // Reset clears the control references and the current test. It leaves the global
            // information table and the action item list as they are.
            m_initialized = false;

            if (_resultControl != null)
            {
                _resultControl.Reset();
                _resultControl = null;
            }

            if (m_currentVisibleDialog != null)
            {
                m_currentVisibleDialog = null;
            }

            m_currentTest = null;

            appUI = null;
            runControl = null;
            treeControl = null;
            logControl = null;

            _resultControl = null;
        }

        /// <summary>
        /// Invisible ancestors are skipped, so a dialog is owned by the form of the first visible
        /// parent. When no visible parent is found, the control's own form is used.
        /// </summary>
        public Form FindForm()
        {
            Form foundForm = null;
            Control parent = Parent;
            while (parent != null && parent.Visible == false)
            {
                parent = parent.Parent;
            }
            if (parent != null)
            {
                foundForm = parent.FindForm();
            }
            else
            {
                // try to find something
                foundForm = base.FindForm();
            }

            return foundForm;
        }

        public DialogResult ShowMessageBoxIcon(string title, string prompt, UIMessageDialog.Icons iconToDisplay, UIMessageDialog.Buttons buttonsToShow, int dialogWidth, int dialogHeight)
        {
            UIMessageDialog messageDialog = null;

            // Invoke blocks the calling worker thread until the user closes the dialog, so the
            // worker gets the real answer back.
            if (this.InvokeRequired)
            {
                try
                {
                    return (DialogResult)this.Invoke(new ShowMessageBoxIconCall(this.ShowMessageBoxIcon), new object[] { title, prompt, iconToDisplay, buttonsToShow, dialogWidth, dialogHeight });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                // When the call cannot be marshalled, Ignore is returned and no dialog was shown.
                return DialogResult.Ignore;
            }

            messageDialog = new UIMessageDialog();

            messageDialog.Text = title;
            messageDialog.SetIcon(iconToDisplay);
            messageDialog.SetText(prompt);
            messageDialog.SetButtons(buttonsToShow);
            messageDialog.ShowInTaskbar = false;

            // A width or height of zero or less keeps the dialog's own size.
            if (dialogWidth > 0)
            {
                messageDialog.Width = dialogWidth;
            }
            if (dialogHeight > 0)
            {
                messageDialog.Height = dialogHeight;
            }
            
            messageDialog.StartPosition = FormStartPosition.CenterParent;

            // Keep a reference for the whole modal call so that HideCurrentMessageBox, sent from
            // another thread through Invoke, can close this dialog.
            m_currentVisibleDialog = messageDialog;
            ShowDialog(messageDialog);
            m_currentVisibleDialog = null;
            DialogResult dialogResult = messageDialog.DialogResult;
            messageDialog.Dispose();
            return dialogResult;
        }

        public DialogResult ShowMessageBoxImage(string title, string prompt, Image iconToDisplay, UIMessageDialog.Buttons buttonsToShow, int dialogWidth, int dialogHeight)
        {
            UIMessageDialog messageDialog = null;

            if (this.InvokeRequired)
            {
                try
                {
                    return (DialogResult)this.Invoke(new ShowMessageBoxImageCall(this.ShowMessageBoxImage), new object[] { title, prompt, iconToDisplay, buttonsToShow, dialogWidth, dialogHeight });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return DialogResult.Ignore;
            }

            messageDialog = new UIMessageDialog();

            messageDialog.Text = title;
            messageDialog.SetIcon(iconToDisplay);
            messageDialog.SetText(prompt);
            messageDialog.SetButtons(buttonsToShow);
            messageDialog.ShowInTaskbar = false;

            if (dialogWidth > 0)
            {
                messageDialog.Width = dialogWidth;
            }
            if (dialogHeight > 0)
            {
                messageDialog.Height = dialogHeight;
            }

            messageDialog.StartPosition = FormStartPosition.CenterParent;
            m_currentVisibleDialog = messageDialog;
            ShowDialog(messageDialog);
            m_currentVisibleDialog = null;
            DialogResult dialogResult = messageDialog.DialogResult;
            messageDialog.Dispose();
            return dialogResult;
        }

        public string ShowMessageBoxComboInput(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, List<string> comboListItems, int dialogWidth, int dialogHeight)
        {
            UIMessageDialog messageDialog = null;

            if (this.InvokeRequired)
            {
                try
                {
                    return Convert.ToString(this.Invoke(new ShowMessageBoxComboInputCall(this.ShowMessageBoxComboInput), new object[] { title, prompt, icontodisplay, buttonsToShow, comboListItems, dialogWidth, dialogHeight }), CultureInfo.CurrentUICulture);
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return null;
            }

            messageDialog = new UIMessageDialog();

            messageDialog.Text = title;
            messageDialog.SetIcon(icontodisplay);
            messageDialog.SetText(prompt);
            messageDialog.SetButtons(buttonsToShow);
            messageDialog.ShowInTaskbar = false;
            // With no control box there is no close button, so the dialog can end only through its
            // buttons or through HideCurrentMessageBox.
            messageDialog.ControlBox = false;

            if (dialogWidth > 0)
            {
                messageDialog.Width = dialogWidth;
            }
            if (dialogHeight > 0)
            {
                messageDialog.Height = dialogHeight;
            }
            messageDialog.ShowSelectBox(comboListItems);

            messageDialog.StartPosition = FormStartPosition.CenterParent;

            m_currentVisibleDialog = messageDialog;
            ShowDialog(messageDialog);
            // Read the result before the reference is cleared. Callers below treat only OK and Yes
            // as acceptance.
            DialogResult result = messageDialog.DialogResult;
            m_currentVisibleDialog = null;

            // Any other result, including None after a system close, gives an empty string. The
            // Invoke failure path above returns null instead.
            string selectedItem = "";
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                selectedItem = messageDialog.GetSelectedBoxItem();
            }

            messageDialog.Dispose();
            return selectedItem;
        }

        public List<InputValueDescription> ShowMessageBoxValueInput(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, List<InputValueDescription> valueInputs, int dialogWidth, int dialogHeight)
        {
            UIMessageDialog messageDialog = null;

            if (this.InvokeRequired)
            {
                try
                {
                    return (List<InputValueDescription>)this.Invoke(new ShowMessageBoxValueInputCall(this.ShowMessageBoxValueInput), new object[] { title, prompt, icontodisplay, buttonsToShow, valueInputs, dialogWidth, dialogHeight });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return null;
            }

            messageDialog = new UIMessageDialog();

            messageDialog.Text = title;
            messageDialog.SetIcon(icontodisplay);
            messageDialog.SetText(prompt);
            messageDialog.SetButtons(buttonsToShow);
            messageDialog.ShowInTaskbar = false;
            messageDialog.ControlBox = false;

            if (dialogWidth > 0)
            {
                messageDialog.Width = dialogWidth;
            }
            if (dialogHeight > 0)
            {
                messageDialog.Height = dialogHeight;
            }
            foreach (InputValueDescription a in valueInputs)
            {
                messageDialog.AddInputBox(a);
            }

            messageDialog.StartPosition = FormStartPosition.CenterParent;

            m_currentVisibleDialog = messageDialog;
            ShowDialog(messageDialog);
            DialogResult result = messageDialog.DialogResult;
            m_currentVisibleDialog = null;

            // Values are returned only on OK or Yes. Cancel, None and a failed Invoke all give
            // null.
            List<InputValueDescription> inputValues = null;
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                inputValues = messageDialog.GetInputValues();
            }

            messageDialog.Dispose();
            return inputValues;
        }

        public InputValueDescription ShowMessageBoxSingleValueInput(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, InputValueDescription valueInput, int dialogWidth, int dialogHeight)
        {
            UIMessageDialog messageDialog = null;
            // Starts as Cancel, but it is overwritten with the dialog's result before it is read.
            DialogResult result = DialogResult.Cancel;

            if (this.InvokeRequired)
            {
                try
                {
                    return (InputValueDescription)this.Invoke(new ShowMessageBoxSingleValueInputCall(this.ShowMessageBoxSingleValueInput), new object[] { title, prompt, icontodisplay, buttonsToShow, valueInput, dialogWidth, dialogHeight });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return null;
            }

            messageDialog = new UIMessageDialog();

            messageDialog.Text = title;
            messageDialog.SetIcon(icontodisplay);
            messageDialog.SetText(prompt);
            messageDialog.SetButtons(buttonsToShow);
            messageDialog.ShowInTaskbar = false;
            messageDialog.ControlBox = false;

            if (dialogWidth > 0)
            {
                messageDialog.Width = dialogWidth;
            }
            if (dialogHeight > 0)
            {
                messageDialog.Height = dialogHeight;
            }
            messageDialog.AddInputBox(valueInput);

            messageDialog.StartPosition = FormStartPosition.CenterParent;

            m_currentVisibleDialog = messageDialog;
            ShowDialog(messageDialog);
            result = messageDialog.DialogResult;
            m_currentVisibleDialog = null;

            // Values are returned only on OK or Yes. Any other result gives null.
            InputValueDescription inputValue = null;
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                inputValue = messageDialog.GetInputValue();
            }

            messageDialog.Dispose();
            return inputValue;
        }

        public object ShowUnhandledExceptionBox(string prompt, Exception ex, int dialogWidth, int dialogHeight)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    return this.Invoke(new ShowErrorBoxCall(this.ShowUnhandledExceptionBox), new object[] { prompt, ex, dialogWidth, dialogHeight });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return null;
            }

            UIErrorBox messageDialog = null;

            messageDialog = new UIErrorBox();

            // The caption string is formatted with the application name as its argument.
            messageDialog.Text = string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.CaptionUnhandledException), Globals.gApplicationName);
            messageDialog.SetIcon(UIMessageDialog.Icons.ErrorIcon);
 
            messageDialog.SetText(prompt);

            messageDialog.ExceptionToDisplay = ex;

            if (dialogWidth > 0)
            {
                messageDialog.Width = dialogWidth;
            }
            if (dialogHeight > 0)
            {
                messageDialog.Height = dialogHeight;
            }
            messageDialog.StartPosition = FormStartPosition.CenterParent;

            m_currentVisibleDialog = messageDialog;
            ShowDialog(messageDialog);
            m_currentVisibleDialog = null;
            DialogResult dialogResult = messageDialog.DialogResult;
            messageDialog.Dispose();
            return dialogResult;

        }


        public void HideCurrentMessageBox()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new HideCurrentMessageBoxCall(this.HideCurrentMessageBox));
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
            }
            else
            {
                // m_currentVisibleDialog is set only while a modal dialog is open. Outside that
                // window this call does nothing.
                if (m_currentVisibleDialog != null)
                {
                    // Set the flag before Close. ShowDialog returns only after Close, and it reads
                    // the flag then to tell a system close from a user choice.
                    m_isDialogClosedBySystem = true;
                    m_currentVisibleDialog.Close();
                }
            }
        }
        public void SetGlobalUIHeader(Image icon, string text)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetGlobalUIHeaderCall(this.SetGlobalUIHeader), new object[] { icon, text });

                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
            }
            else
            {
                // appUI must be set, or this line throws on the interface thread.
                appUI.uxHeader.Image = icon;
                appUI.uxHeader.Text = text;
                appUI.uxHeader.HeaderEnabled = true;
                appUI.uxHeader.Refresh();
            }
        }

        public void SetGlobalUIHeaderWithColor(Image icon, string text, Color gradientBeginColor, Color gradientEndColor)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetGlobalUIHeaderWithColorCall(SetGlobalUIHeaderWithColor), new object[] { icon, text, gradientBeginColor, gradientEndColor });

                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
            }
            else
            {
                appUI.uxHeader.Image = icon;
                appUI.uxHeader.Text = text;
                appUI.uxHeader.TintBeginColor = gradientBeginColor;
                appUI.uxHeader.TintEndColor = gradientEndColor;
                appUI.uxHeader.TintEnabled = true;
                appUI.uxHeader.HeaderEnabled = true;
                appUI.uxHeader.Refresh();
            }
        }
        public void HideGlobalUIHeader()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new HideGlobalUIHeaderCall(this.HideGlobalUIHeader));
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
            }
            else
            {
                appUI.uxHeader.HeaderEnabled = false;
            }
        }

        public void ChangeDisplayMode(DISPLAYLEVEL mode)
        {
               m_displayMode = mode;

                // Debug mode is applied as it is. Any other mode is overridden by the current
                // test's UI_TO_USE: StandardUI1 forces Normal and StandardUI2 forces Minimal. For
                // other UI types the view's mode is left unchanged.
                if (_resultControl != null)
                {
                    // force displayMode back to the mode defined in testxml if not in debug mode
                    if (mode == DISPLAYLEVEL.Advanced )
                    {
                        _resultControl.resultView.DisplayMode = mode;
                    }
                    else if (m_currentTest.TestXML.AUTOMATION.UI_TO_USE == UI_TO_USE.StandardUI1)
                    {
                        _resultControl.resultView.DisplayMode = DISPLAYLEVEL.Standard;
                    }
                    else if (m_currentTest.TestXML.AUTOMATION.UI_TO_USE == UI_TO_USE.StandardUI2)
                    {
                        _resultControl.resultView.DisplayMode = DISPLAYLEVEL.Light;
                    }
            
                    // The result control is initialized again so that the new display mode takes
                    // effect.
                    _resultControl.Initialize(m_currentTest);
                }
        }

        /// <summary>
        /// Instantiates a LDT1 test with the current UIMethodInvoker context.
        /// </summary>
        /// <param name="testset"></param>
        /// <param name="test"></param>
        /// <param name="groupName">The name of the group the test will be displayed in.</param>
        /// <returns></returns>
        public LdtBase InstantiateTest(TESTSET testset, Agilent.LabDeviceToolkit.Xml.TEST test, string groupName)
        {
            // This method always runs on the interface thread. If the call cannot be marshalled,
            // null is returned with no message shown.
            if (this.InvokeRequired)
            {
                try
                {
                    return (LdtBase)this.Invoke(new Func<TESTSET, TEST, string, LdtBase>(this.InstantiateTest), new object[] { testset, test, groupName });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return null;
            }


            LdtBase newInstance = null;
            Assembly asm = null;
            Type[] types = null;
            string id;
            string localFilePath = null;
            int num;

            // load library
            try
            {
                // A relative library name is resolved under the application path and the
                // configured tests directory. A rooted path is used as it is.
                if (!Path.IsPathRooted(test.LIB.LIBNAME))
                {
                    localFilePath = Globals.gApplicationPath + "\\" + Globals.gAppConf.TestsDirectory + "\\" + test.LIB.LIBNAME;
                }
                else
                {
                    localFilePath = test.LIB.LIBNAME;
                }
                asm = Assembly.LoadFrom(localFilePath);
            }
            catch (FileNotFoundException fnfEx)
            {
                appUI.LogException(fnfEx);
                Globals.ShowMessageBox(this.FindForm(), string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorCouldNotFindFileDefinedForObject), localFilePath, test.LIB.OBJECTNAME), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);

                // Tell the UI to exit
                if (Globals.IsAllowedToCallApplicationExit)
                    System.Windows.Forms.Application.Exit();
                return null;
            }
            catch (FileLoadException flEx)
            {
                appUI.LogException(flEx);
                Globals.ShowMessageBox(this.FindForm(), "FileLoadException occured.. Could not load file " + localFilePath + ". Did you set the Execute flag?: " + flEx.ToString(), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                if (Globals.IsAllowedToCallApplicationExit)
                    System.Windows.Forms.Application.Exit();
                return null;
            }

            // load object
            try
            {
                types = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException rtlEx)
            {
                appUI.LogException(rtlEx);
                // Only the first loader exception is shown. Every loader exception is still in the
                // logged exception.
                Globals.ShowMessageBox(this.FindForm(), string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorParsingDll), localFilePath, rtlEx.LoaderExceptions[0].Message), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                if (Globals.IsAllowedToCallApplicationExit)
                    System.Windows.Forms.Application.Exit();
                return null;
            }

            // The first type whose simple name matches OBJECTNAME wins, in a case-sensitive
            // compare with the namespace ignored. The break stops the search after that match.
            for (num = 0; num < types.Length; num++)
                if (types[num].Name == test.LIB.OBJECTNAME)
                {
                    try
                    {
                        // We do not use asm.CreateInstance(test.LIB.OBJECTNAME), because Visual Studio 2003 XML support and Visual
                        // Studio 2005 XML does not work with that.
                        newInstance = (LdtBase)asm.CreateInstance(types[num].UnderlyingSystemType.ToString());
                    }
                    catch (Exception e)
                    {
                        appUI.LogException(e);
                        // Reflection wraps constructor exceptions, so the inner exception carries
                        // the real message and stack trace when there is one.
                        if (e.InnerException == null)
                        {
                            Globals.ShowMessageBox(this.FindForm(), string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorCallingConstructor), new object[] { test.LIB.OBJECTNAME, test.LIB.LIBNAME, e.Message, e.StackTrace }), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                        }
                        else
                        {
                            Globals.ShowMessageBox(this.FindForm(), string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorCallingConstructor), new object[] { test.LIB.OBJECTNAME, test.LIB.LIBNAME, e.InnerException.Message, e.InnerException.StackTrace }), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                        }

                        // Tell the UI to exit
                        if (Globals.IsAllowedToCallApplicationExit)
                            System.Windows.Forms.Application.Exit();
                        return null;
                    }
                    break;
                }

            // Null here means no type matched, or the creation call returned nothing.
            if (newInstance == null)
            {
                Globals.ShowMessageBox(this.FindForm(), string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorCouldNotFindTest), test.NAME, test.LIB.LIBNAME), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                if (Globals.IsAllowedToCallApplicationExit)
                    System.Windows.Forms.Application.Exit();
                return null;
            }

            // set identifier
            id = test.ID;
            // Every underscore is removed, not only a leading one: "_12" becomes 12, and "1_2"
            // also becomes 12. Any text that is not numeric after this makes the conversion throw
            // a FormatException, which is not caught here.
            id = id.Replace("_", "");

            // load testset xml object into new instance
            newInstance.TestSetXML = testset;

            // load xml into new instance
            newInstance.TestXML = test;

            // copy ID
            newInstance.ID = Convert.ToInt32(id, CultureInfo.InvariantCulture);

            // copy NAME
            newInstance.Name = test.NAME;

            // copy DISCRIPTION
            newInstance.Description = test.DESCRIPTION;

            // test is valid
            newInstance.Valid = true;

            // Set global informaiton hashtable
            newInstance.GlobalInformation = m_globalInformation;

            // Check against duplicated test names and add node to test tree
            try
            {
                // Tool tests get a node without a check box.
                bool isToolTest = test.AUTOMATION.ISTOOL;
                if (newInstance.TestXML.AUTOMATION.REQUIREDTESTS != null)
                {

                    int[] requiredTests = new int[newInstance.TestXML.AUTOMATION.REQUIREDTESTS.Length];
                    for (int i = 0; i < requiredTests.Length; i++)
                    {
                        // Only leading underscores are trimmed here: "_007" becomes 7. A
                        // required-test entry that still holds another underscore throws a
                        // FormatException.
                        requiredTests[i] = Convert.ToInt32(newInstance.TestXML.AUTOMATION.REQUIREDTESTS[i].TrimStart((char.Parse("_"))), CultureInfo.InvariantCulture);
                    }

                    Tree_AddTestNode(newInstance.ID, newInstance.Name, !isToolTest, groupName, test.AUTOMATION.ISDEFAULTTEST, requiredTests, newInstance.TestXML.NameForLocalizedUI);
                }
                else
                {
                    Tree_AddTestNode(newInstance.ID, newInstance.Name, !isToolTest, groupName, test.AUTOMATION.ISDEFAULTTEST, newInstance.TestXML.NameForLocalizedUI);
                }
            }
            catch (ArgumentException e)
            {
                appUI.LogException(e);
                Globals.ShowMessageBox(this.FindForm(), string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorTwoTestsSameName), newInstance.Name), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                if (Globals.IsAllowedToCallApplicationExit)
                    System.Windows.Forms.Application.Exit();
                return null;
            }

            // call initialized method
            try
            {
                // OnInitialized runs after the tree node is added. If it throws, the node stays in
                // the tree while this method returns null.
                newInstance.Automation.OnInitialized();
            }
            catch (Exception e)
            {
                appUI.LogException(e);
                Globals.ShowExceptionDialog(e);
                if (Globals.IsAllowedToCallApplicationExit)
                    System.Windows.Forms.Application.Exit();
                return null;
            }

            return newInstance;
        }

        /// <summary>
        /// Instantiates a LDT1 test with the current UIMethodInvoker context.
        /// </summary>
        /// <param name="testset"></param>
        /// <param name="test"></param>
        /// <returns></returns>
        public LdtBase InstantiateTest(TESTSET testset, Agilent.LabDeviceToolkit.Xml.TEST test)
        {
            // The test is placed in the group whose name is Strings.EmptyString.
            return InstantiateTest(testset, test, Strings.EmptyString);
        }

        internal void TestUserInterface(LdtBase test)
        {
            UserControl newUI = null;

            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new TestUserInterfaceCall(this.TestUserInterface), new object[] { test });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }
            
            // Recorded before the UI is chosen. ChangeDisplayMode and PrintResults read it later.
            m_currentTest = test;
            
            // CustomUI picks the first interface the test implements, in this order: ICustomUI,
            // Ldt1LegacyBase, Ldt1LegacyInstrumentBase. An invalid test, or one with none of
            // these, shows an error control with its InvalidDescription.
            if (test.TestXML.AUTOMATION.UI_TO_USE == UI_TO_USE.CustomUI)
            {
                if (test.Valid && test as ICustomUI != null)
                {
                    newUI = (test as ICustomUI).CustomUI;

                    if (newUI == null)
                    {
                        // The exception is thrown on the interface thread. It is not caught here.
                        throw new NoUserInterfaceAvailable(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorNoUserInterfaceAvailableFor), test.Name));
                    }

                    // change user interface
                    appUI.SetActiveTestUI(newUI);
                }
                else if (test.Valid && test as Ldt1LegacyBase != null)
                {
                    newUI = (test as Ldt1LegacyBase).UserInterface();

                    if (newUI == null)
                    {
                        throw new NoUserInterfaceAvailable(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorNoUserInterfaceAvailableFor), test.Name));
                    }

                    // change user interface
                    appUI.SetActiveTestUI(newUI);
                }
                else if (test.Valid && test as Ldt1LegacyInstrumentBase != null)
                {
                    newUI = (test as Ldt1LegacyInstrumentBase).UserInterface();

                    if (newUI == null)
                    {
                        throw new NoUserInterfaceAvailable(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorNoUserInterfaceAvailableFor), test.Name));
                    }

                    // change user interface
                    appUI.SetActiveTestUI(newUI);
                }
                else
                {
                    newUI = new UIErrorControl();
                    (newUI as UIErrorControl).SetErrorMessage(test.InvalidDescription);
                    // change user interface
                    appUI.SetActiveTestUI(newUI);
                }
            }

            // load result panel
            else if (test.TestXML.AUTOMATION.UI_TO_USE == UI_TO_USE.StandardUI1)
            {
                if (test.Valid)
                {
                    // A single result control is created once and reused for every later standard
                    // or debug test.
                    if (_resultControl == null)
                    {
                        _resultControl = new UIResultControl();
                    }

                    // StandardUI1 shows Normal unless Debug display is active.
                    if (m_displayMode == DISPLAYLEVEL.Advanced)
                        _resultControl.resultView.DisplayMode = DISPLAYLEVEL.Advanced;
                    else
                        _resultControl.resultView.DisplayMode = DISPLAYLEVEL.Standard;

                    _resultControl.TestRunning = true;

                    _resultControl.Initialize(test);

                    // change user interface
                    appUI.SetActiveTestUI(_resultControl);
                }
                else
                {
                    newUI = new UIErrorControl();
                    (newUI as UIErrorControl).SetErrorMessage(test.InvalidDescription);
                    // change user interface
                    appUI.SetActiveTestUI(newUI);
                }
            }

          


            // load application
            else if (test.TestXML.AUTOMATION.UI_TO_USE == UI_TO_USE.StandardUI2)
            {
                if (test.Valid)
                {
                    if (_resultControl == null)
                    {
                        _resultControl = new UIResultControl();
                    }

                    // StandardUI2 shows Minimal unless Debug display is active.
                    if (m_displayMode == DISPLAYLEVEL.Advanced)
                        _resultControl.resultView.DisplayMode = DISPLAYLEVEL.Advanced;
                    else
                        _resultControl.resultView.DisplayMode = DISPLAYLEVEL.Light;

                    _resultControl.TestRunning = true;

                    _resultControl.Initialize(test);

                    // change user interface
                    appUI.SetActiveTestUI(_resultControl);
                }
                else
                {
                    newUI = new UIErrorControl();
                    (newUI as UIErrorControl).SetErrorMessage(test.InvalidDescription);
                    // change user interface
                    appUI.SetActiveTestUI(newUI);
                }
            }
            // load debug mode
            else if (test.TestXML.AUTOMATION.UI_TO_USE == UI_TO_USE.DebugMode)
            {
                if (test.Valid)
                {
                    if (_resultControl == null)
                    {
                        _resultControl = new UIResultControl();
                    }
                    _resultControl.resultView.DisplayMode = DISPLAYLEVEL.Advanced;
                    // A DebugMode test switches the stored display mode to Debug too. Later
                    // StandardUI tests then also show Debug until ChangeDisplayMode changes it.
                    m_displayMode = DISPLAYLEVEL.Advanced;

                    _resultControl.TestRunning = true;

                    _resultControl.Initialize(test);

                    // change user interface
                    appUI.SetActiveTestUI(_resultControl);
                }
                else
                {
                    newUI = new UIErrorControl();
                    (newUI as UIErrorControl).SetErrorMessage(test.InvalidDescription);
                    // change user interface
                    appUI.SetActiveTestUI(newUI);
                }
            }

            // The return means a test with a custom tool strip never has its action items set,
            // even when it also implements ICustomActionItems.
            if (test.Valid && test as ICustomToolStrip != null)
            {
                this.MergeToolStrip((test as ICustomToolStrip).CustomToolStrip);
                return;
            }

            // When the test has no action items, the previous list is left in the UI.
            if (test.Valid && test as ICustomActionItems != null)
            {
                this.SetActionItemList((test as ICustomActionItems).CustomActionItems);
            }
        }

        public void MergeToolStrip(ToolStrip sourceToolStrip)
        {
            if (appUI != null)
            {
                appUI.MergeMenu(sourceToolStrip);
            }
        }
        /// <summary>
        /// Sets a notifying list of LdtUIActions to be used in the UI, unless the list is null -- in that case previously stored action items
        /// are removed from the UI.
        /// This method handles assigning event handlers so that the UI items are adjusted if the list contents are changed.
        /// </summary>
        /// <param name="actionItems">A reference to list containing uiActions to be used for this test.</param>
        public void SetActionItemList(NotifyingList<LdtUIAction> actionItems)
        {
            // First remove any old action items
            RemoveActionItemList();

            // Store a reference to the new action items and add them.
            uiActions = actionItems;
            // This call is made even when the new list is null.
            appUI.AddActionItems(uiActions);

            // Both events share one handler, which rebuilds the whole set from the list.
            if (uiActions != null)
            {
                // Set event handlers so we can add or remove actionitems in the UI as the list changes.
                uiActions.ItemAdded += uiActions_ItemAddedOrRemoved;
                uiActions.ItemRemoved += uiActions_ItemAddedOrRemoved;
            }
        }

        /// <summary>
        /// This handler is never subscribed in this class.
        /// </summary>
        private void uiActions_ItemRemoved(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// If an action list was previously added the user interface of the test, we need to remove its actionitems from the user interface header toolbar.
        /// This is done here.
        /// </summary>
        public void RemoveActionItemList()
        {
            if (uiActions != null)
            {
                uiActions.ItemAdded -= this.uiActions_ItemAddedOrRemoved;
                uiActions.ItemRemoved -= this.uiActions_ItemAddedOrRemoved;
                this.appUI.RemoveActionItems(uiActions);
            }
        }
        /// <summary>
        /// The uiActions list was changed, remove actionitems from UI and add again (handled by the methods on appUI)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void uiActions_ItemAddedOrRemoved(object sender, NotifyingListEventArgs e)
        {
            // All items are removed and then added again, so the UI matches the list after any
            // change, whatever its position.
            this.appUI.RemoveActionItems(uiActions);
            this.appUI.AddActionItems(uiActions);
        }
        public void PrintResults(TESTSET testset, PrintResultsType printResultsType, bool printValues, bool printSteps, bool printSignals, Panel parentPanel)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new PrintResultsCall(this.PrintResults), new object[] { testset, printResultsType, printValues, printSteps, printSignals, parentPanel });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }


            try
            {
                int testid = -1;
                int resultid;
                resultid = -1;

                // A value of -1 means all: -1 for the test ID prints the whole test set, and -1
                // for the result ID prints every result of the test.
                switch (printResultsType)
                {
                    case PrintResultsType.AllResultsOfCurrentTest:
                        testid = m_currentTest.TestXML.Id;
                        break;
                    case PrintResultsType.LastResultOfCurrentTest:
                        testid = m_currentTest.TestXML.Id;
                        // With three results the last index is 2. A null RESULTS keeps -1, so
                        // every result of the test is printed, and an empty array also gives -1.
                        if (m_currentTest.TestXML.RESULTS != null)
                        {
                            resultid = m_currentTest.TestXML.RESULTS.Length - 1;
                        }
                        break;
                    case PrintResultsType.CompleteTestset:
                        testid = -1;
                        resultid = -1;
                        break;
                }

                testset.PrintResults(testid, resultid, printValues, printSteps, printSignals, parentPanel);
            }
            catch (Exception ex)
            {
                appUI.LogException(ex);
                Globals.gTracer.WriteLine(TracerMessageSource.General, System.Diagnostics.TraceLevel.Error, ex.ToString());
            }
        }

        internal void Tree_AddTestNode(int testID, string testName, bool checkBox, string groupName, bool isDefault, string nodeText)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Tree_AddTestNodeCall(this.Tree_AddTestNode), new object[] { testID, testName, checkBox, groupName, isDefault, nodeText });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (treeControl != null)
            {
                treeControl.AddTestNode(testID, testName, checkBox, groupName, isDefault, nodeText);
            }
        }

        internal void Tree_AddTestNode(int testID, string testName, bool checkBox, string groupName, bool isDefault, int[] requiredTests, string nodeText)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Tree_AddTestNodeCallWithRequiredTests(this.Tree_AddTestNode), new object[] { testID, testName, checkBox, groupName, isDefault, requiredTests, nodeText });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (treeControl != null)
            {
                treeControl.AddTestNode(testID, testName, checkBox, groupName, isDefault, requiredTests, nodeText);
            }
        }
        internal void Tree_AddGroupNode(string name, bool expand, string nodeText)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Tree_AddGroupNodeCall(this.Tree_AddGroupNode), new object[] { name, expand, nodeText });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (treeControl != null)
            {
                treeControl.AddGroupNode(name, expand, nodeText);
            }
        }

        internal void Tree_AddGroupNode(string name, string nodeText)
        {
            this.Tree_AddGroupNode(name, false, nodeText);
        }

        internal void Tree_MarkNode(int testID, bool testValid, CheckState checkState, Color textColor, UITreeIconTypes icon)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Tree_MarkNodeCall(this.Tree_MarkNode), new object[] { testID, testValid, checkState, textColor, icon });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (treeControl != null)
            {
                treeControl.UpdateTestNode(testID, testValid, checkState, textColor, icon);
            }
        }

        internal void Tree_SelectNode(int testID)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Tree_SelectNodeCall(this.Tree_SelectNode), new object[] { testID });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (treeControl != null)
            {
                treeControl.SelectTestNode(testID);
            }
        }

        internal void Tree_MarkTestAsRunning(int testID)
        {
            try
            {
                // The outer catch also covers an ObjectDisposedException thrown by the tree itself
                // on the interface thread.
                if (this.InvokeRequired)
                {
                    try
                    {
                        this.Invoke(new Tree_MarkTestAsRunningCall(this.Tree_MarkTestAsRunning), new object[] { testID });
                    }
                    catch (ObjectDisposedException)
                    { 
                        // The form might have been closed in the meantime, just skip this.
                    }
                    catch (System.InvalidOperationException)
                    { 
                        // InvokeRequired is checked but in some rare cases it may
                        // return false if it is called very early during app start.
                    }
                    return;
                }

                if (treeControl != null)
                {
                    treeControl.MarkTestAsRunning(testID);
                }
            }
            catch (ObjectDisposedException)
            {
            }

        }
        internal void Tree_RemoveAllNodes()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Tree_RemoveAllNodesCall(this.Tree_RemoveAllNodes));
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (treeControl != null)
            {
                treeControl.RemoveAllNodes();
            }
        }

        internal int[] Tree_GetSelectedTests()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    return (int[])this.Invoke(new Tree_GetSelectedTestsCall(this.Tree_GetSelectedTests));
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                // Null also comes back when the call cannot be marshalled, and not only when there
                // is no tree.
                return null;
            }

            if (treeControl != null)
            {
                return treeControl.GetSelectedTests();
            }

            return null;
        }

        internal bool Tree_IsTestChecked(int testID)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    return (bool)this.Invoke(new Tree_IsTestCheckedCall(this.Tree_IsTestChecked), new object[] { testID });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                // False is returned when the call cannot be marshalled, whatever the check state
                // is.
                return false;
            }

            return treeControl != null && treeControl.IsTestNodeChecked(testID);
        }
        internal void Tree_SetCheckedStateTestNode(int testID, CheckState state)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Tree_SetCheckedStateTestNodeCall(this.Tree_SetCheckedStateTestNode), new object[] { testID, state });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (treeControl != null)
            {
                treeControl.SetCheckStateTestNode(testID, state);
            }
        }


        internal void SetInitializeRunUI()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action(this.SetInitializeRunUI));
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            // The wait cursor is set only when the parent form has this exact name. SetRunUI and
            // SetNoRunUI set the cursor back to the arrow.
            if (this.ParentForm != null)
                if (this.ParentForm.Name == "LabDeviceToolkitApp")
                    this.ParentForm.Cursor = Cursors.WaitCursor;

            runControl.ConfigureForInitialize();
        }

        internal void SetRunProgress(int value)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetRunProgressCall(this.SetRunProgress), new object[] { value });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            runControl.SetProgress(value);
        }
        internal void SetRunInformation(string testsRunning, string testsPassed, string testsFailed)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetRunInformationCall(this.SetRunInformation), new object[] { testsRunning, testsPassed, testsFailed });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (runControl != null)
            {
                runControl.labelTestsRunning.Text = testsRunning;
                runControl.labelTestsPassed.Text = testsPassed;
                runControl.labelTestsFailed.Text = testsFailed;
            }
        }

        internal void SetAutomaticRunUI(bool panelVisible, string panelText)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetAutomaticRunUICall(this.SetAutomaticRunUI), new object[] { panelVisible, panelText });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            appUI.panelAutomationControl.Visible = panelVisible;
            appUI.labelAutomationPanel.Text = panelText;
            // The automation button stays disabled until SetAutomaticRunUIButtonCaption or
            // SetInternalActivateUI enables it.
            appUI.buttonAutomation.Enabled = false;
        }

        internal void SetAutomaticRunUI(bool panelVisible)
        {
            SetAutomaticRunUI(panelVisible, "");
        }

        internal void SetAutomaticRunUIButtonCaption(LdtBase test, LdtBase.AutomationControl.AutomationControlButtons caption, bool enableButton)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetAutomaticRunUIButtonCaptionCall(this.SetAutomaticRunUIButtonCaption), new object[] { test, caption, enableButton });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            // The help button is shown only when the test defines a help file.
            if (test.TestXML.HELPFILE == null)
            {
                appUI.buttonHelp.Visible = false;
            }
            else
            {
                appUI.buttonHelp.Visible = true;
            }
            // Any other caption value leaves the button text as it was.
            switch (caption)
            {
                case LdtBase.AutomationControl.AutomationControlButtons.Back:
                    appUI.buttonAutomation.Text = Strings.Back;
                    break;
                case LdtBase.AutomationControl.AutomationControlButtons.Abort:
                    appUI.buttonAutomation.Text = Strings.Abort;
                    break;
            }

            appUI.buttonAutomation.Enabled = enableButton;
        }

        internal void SetInternalActivateUI(string panelText)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetInternalActivateUICall(this.SetInternalActivateUI), new object[] { panelText });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (appUI != null)
            {
                appUI.panelAutomationControl.Visible = true;
                appUI.labelAutomationPanel.Text = panelText;

                appUI.buttonAutomation.Text = Strings.Back;
                appUI.buttonAutomation.Enabled = true;
            }
        }

        internal void SetRunUI()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action(this.SetRunUI));
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            // Unlike SetNoRunUI, this method expects runControl, treeControl and AppUI to be set.
            runControl.ConfigureForRunning(false, 0, 1);
            treeControl.Enabled = false;
            if (_resultControl != null)
                _resultControl.TestRunning = true;
            AppUI.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        internal void SetNoRunUI()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action(this.SetNoRunUI));
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            // Each control is checked, so this works after Reset has cleared the references.
            if (runControl != null)
            {
                runControl.ConfigureForStartEnabled();
            }
            if (treeControl != null)
            {
                treeControl.Enabled = true;
            }
            if (_resultControl != null)
            {
                _resultControl.TestRunning = false;
            }

            if (appUI != null)
            {
                appUI.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }


        internal void LogLine(string message, string source, LOG_CATEGORY category)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new LogLineCall(this.LogLine), new object[] { message, source, category });
                }
                catch (ObjectDisposedException)
                { 
                    // The form might have been closed in the meantime, just skip this.
                }
                catch (System.InvalidOperationException)
                { 
                    // InvokeRequired is checked but in some rare cases it may
                    // return false if it is called very early during app start.
                }
                return;
            }

            if (logControl != null)
            {
                logControl.LogLine(message, source, category);
            }
        }

        /// <summary>
        /// This method is called whe a test wants to show a dialog. It should alyways be used instead of dialog.ShowDialog()
        /// </summary>
        /// <param name="dialog">The dialog you want to show</param>
        private void ShowDialog(UIMessageDialog dialog)
        {
            // All dialogs must go through here so that the owner form and the system-close flag
            // are handled the same way every time.
            try
            {
                // Clear the flag before every show so that a close requested for an earlier dialog
                // cannot mark this one as closed by the system.
                m_isDialogClosedBySystem = false;
                dialog.ShowDialog(this.FindForm());
                // HideCurrentMessageBox sets the flag before it closes the dialog. The result is
                // then forced to None, so no caller takes a system-closed dialog as OK or Yes. The
                // combo input then returns "", and the value inputs return null.
                if (m_isDialogClosedBySystem)
                {
                    dialog.DialogResult = DialogResult.None;
                }
            }
            catch (Exception ex)
            {
                // If the dialog cannot be shown, the error is logged and traced, and the
                // application exits when that is allowed. The result is set to None, so callers
                // see no acceptance.
                appUI.LogException(ex);
                Globals.gTracer.WriteLine(TracerMessageSource.General, System.Diagnostics.TraceLevel.Error, "Unable to show dialog: " + dialog.Text);
                if (Globals.IsAllowedToCallApplicationExit)
                {
                    System.Windows.Forms.Application.Exit();
                }
                dialog.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIMethodInvoker));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UIMethodInvoker";
            this.ResumeLayout(false);
        }

        #region Private type definitions to make invokations on Control (for UI calls from BackGroundWorker)
        /// <summary>
        /// Delegate types for marshalling each call onto the interface thread with Control.Invoke.
        /// Each one must match the signature of its method exactly.
        /// </summary>
        private delegate void TestUserInterfaceCall(LdtBase test);

        private delegate void SetInternalActivateUICall(string panelText);
        private delegate void SetAutomaticRunUICall(bool panelVisible, string panelText);
        private delegate void SetAutomaticRunUIButtonCaptionCall(LdtBase test, LdtBase.AutomationControl.AutomationControlButtons caption, bool enableButton);

        private delegate int[] Tree_GetSelectedTestsCall();
        private delegate bool Tree_IsTestCheckedCall(int testID);
        private delegate void Tree_SetCheckedStateTestNodeCall(int testID, CheckState state);
        private delegate void Tree_AddTestNodeCall(int testID, string testName, bool checkBox, string groupName, bool isDefault, string nodeText);
        private delegate void Tree_AddTestNodeCallWithRequiredTests(int testID, string testName, bool checkBox, string groupName, bool isDefault, int[] requiredTests, string nodeText);
        private delegate void Tree_AddGroupNodeCall(string name, bool expand, string nodeText);
        private delegate void Tree_MarkTestAsRunningCall(int testID);
        private delegate void Tree_MarkNodeCall(int testID, bool testValid, CheckState checkState, Color textColor, UITreeIconTypes icon);
        private delegate void Tree_RemoveAllNodesCall();
        private delegate void Tree_SelectNodeCall(int testID);

        private delegate void PrintResultsCall(TESTSET testset, PrintResultsType printResultsType, bool printValues, bool printSteps, bool printSignals, Panel parentPanel);

        private delegate void SetRunProgressCall(int value);

        private delegate void SetRunInformationCall(string testsRunning, string testsPassed, string testsFailed);

        private delegate void LogLineCall(string message, string source, LOG_CATEGORY category);


        private delegate DialogResult ShowMessageBoxIconCall(string title, string prompt, UIMessageDialog.Icons iconToDisplay, UIMessageDialog.Buttons buttonsToShow, int dialogWidth, int dialogHeight);
        private delegate DialogResult ShowMessageBoxImageCall(string title, string prompt, Image iconToDisplay, UIMessageDialog.Buttons buttonsToShow, int dialogWidth, int dialogHeight);
        private delegate string ShowMessageBoxComboInputCall(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, List<string> comboListItems, int dialogWidth, int dialogHeight);
        private delegate InputValueDescription ShowMessageBoxSingleValueInputCall(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, InputValueDescription valueInput, int dialogWidth, int dialogHeight);
        private delegate List<InputValueDescription> ShowMessageBoxValueInputCall(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, List<InputValueDescription> valueInputs, int dialogWidth, int dialogHeight);
        private delegate void HideCurrentMessageBoxCall();
        private delegate object ShowErrorBoxCall(string prompt, Exception ex, int dialogWidth, int dialogHeight);

        private delegate void SetGlobalUIHeaderCall(Image icon, string text);
        private delegate void SetGlobalUIHeaderWithColorCall(Image icon, string text, Color gradientBeginColor, Color gradientEndColor);
        private delegate void HideGlobalUIHeaderCall();
        #endregion
    }
}
