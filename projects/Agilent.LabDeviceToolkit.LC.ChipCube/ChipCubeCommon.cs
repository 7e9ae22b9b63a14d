using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    /// <summary>
    /// Static helpers shared by the chip cube tests for user messages, the status named value,
    /// result signals and checklist dialogs.
    /// </summary>
    class ChipCubeCommon
    {
        /// <summary>
        /// Errors are shown with the error icon and also written to the log. Plain messages are
        /// only shown, not logged.
        /// </summary>
        public static void DisplayMessage(LCBase test, string strMsg, bool bError)
        {
            if (bError)
            {
                test.ShowMessageBox(strMsg, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok) ;
                test.AddLogLine(strMsg, LOG_CATEGORY.LogError);
            }
            else
            {
                test.ShowMessageBox(strMsg, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);                
            }
        }

        /// <summary>
        /// Adds the status named value that SetDeviceInfo later writes to. It has to run first,
        /// because SetDeviceInfo always uses index 0.
        /// </summary>
        public static void InitDeviceInfo(LCBase test)
        {
            test.TestResult.NAMEDVALUES.Add(Strings.ChipCubeNamedValueStatusInformation, "", "", true, true);
        }

        /// <summary>
        /// Writes the message into the first named value and logs it. With no named values yet, the
        /// message is only logged and nothing throws.
        /// </summary>
        public static void SetDeviceInfo(LCBase test,string strMsg, bool bError)
        {
            if (bError)
            {
                if ( test.TestResult.NAMEDVALUES.Count() > 0)
                {
                    // An error also marks the status value invalid. The non-error branch never
                    // sets it back to valid.
                    test.TestResult.NAMEDVALUES[0].SET_ISVALID = false;
                    test.TestResult.NAMEDVALUES[0].SET_VALUE = strMsg;
                }
                test.AddLogLine(strMsg, LOG_CATEGORY.LogError);
            }
            else
            {
                if (test.TestResult.NAMEDVALUES.Count() > 0)
                {
                    test.TestResult.NAMEDVALUES[0].SET_VALUE = strMsg;
                }
                test.AddLogLine(strMsg, LOG_CATEGORY.LogMessage);
            }
        }

        /// <summary>
        /// Returns null when the test, its result or the added signal is null, so callers must
        /// check before using the signal. Empty labels leave the axis labels unchanged.
        /// </summary>
        public static Agilent.LabDeviceToolkit.Xml.SIGNAL AddSignal(LCBase test, string signalName, Color signalColor, DISPLAYLEVEL displayLevel, string xaxisLabelText, string yaxisLabelText)
        {
            if (null != test && null != test.TestResult)
            {
                SIGNAL signal = test.TestResult.SIGNALS.Add(signalName, signalColor, displayLevel);
                if (null != signal)
                {
                    if(false == string.IsNullOrEmpty(xaxisLabelText))
                    {
                        signal.X_LABEL = xaxisLabelText;
                    }
                    if(false == string.IsNullOrEmpty(yaxisLabelText))
                    {
                        signal.Y_LABEL = yaxisLabelText;
                    }
                    return signal;
                }
            }
            return null;
        }

        /// <summary>
        /// Pass Double.NaN for either bound to leave it unchanged. The axis object is created on
        /// first use.
        /// </summary>
        public static void SetSignalXAxisLength(SIGNAL signal, double min, double max)
        {
            if(null != signal)
            {
                if(null == signal.X_AXISLENGTH)
                {
                    signal.X_AXISLENGTH = new X_AXISLENGTH();
                }
                // Equals is used because NaN == NaN is false. Double.Equals treats two NaNs as
                // equal, so this test actually detects NaN.
                if(false == min.Equals(Double.NaN))
                {
                    signal.X_AXISLENGTH.AXISMIN = min;
                }
                if(false == max.Equals(Double.NaN))
                {
                    signal.X_AXISLENGTH.AXISMAX = max;
                }
            }
        }

        /// <summary>
        /// Same rules as the X axis: NaN skips that bound, and a missing axis object is created.
        /// </summary>
        public static void SetSignalYAxisLength(SIGNAL signal, double min, double max)
        {
            if (null != signal)
            {
                if (null == signal.Y_AXISLENGTH)
                {
                    signal.Y_AXISLENGTH = new Y_AXISLENGTH();
                }
                if (false == min.Equals(Double.NaN))
                {
                    signal.Y_AXISLENGTH.AXISMIN = min;
                }
                if (false == max.Equals(Double.NaN))
                {
                    signal.Y_AXISLENGTH.AXISMAX = max;
                }
            }
        }

        /// <summary>
        /// Raises the Y maximum to a rounded value at or above the given value, keeping the current
        /// minimum. The axis never shrinks.
        /// </summary>
        public static void CorrectSignalYAxisLength(SIGNAL signal, double value)
        {
            if(null != signal)
            {
                // The value must be positive. For zero or a negative value, Log10 gives -Infinity
                // or NaN and the computed maximum is not usable.
                double log = Math.Log10(value);
                double shift = Math.Floor(log);
                // Values below 1 divide by a power below 1. For 0.037: log about -1.43,
                // shift -2, f 0.01, so the maximum becomes 0.04.
                double f = Math.Pow(10, shift);
                // Rounds up to a multiple of the leading power of ten. For 347: log 2.54, shift 2,
                // f 100, ceiling(3.47) = 4, so the maximum is 400.
                double newMax = Math.Ceiling(value / f) * f;
                if(null == signal.Y_AXISLENGTH)
                {
                    ChipCubeCommon.SetSignalYAxisLength(signal, Double.NaN, newMax);
                }
                else
                {
                    if(signal.Y_AXISLENGTH.AXISMAX < newMax)
                    {
                        double min = signal.Y_AXISLENGTH.AXISMIN;
                        // The axis object is cleared, then rebuilt through SetSignalYAxisLength
                        // with the kept minimum and the new maximum.
                        signal.Y_AXISLENGTH = null;
                        SetSignalYAxisLength(signal, min, newMax);
                    }
                }
            }
        }

        #region checklist window logic
        /// <summary>
        /// Display Message box with description which is specified via STEP Element in PreparationStepsFile.
        /// STEP descriptions will be localized if localization files are given.
        /// </summary>
        /// <param name="test">Pointer to this Test</param>
        /// <param name="stepName">STEPNAME which is taken from Preparation Steps file</param>
        /// <param name="allowSkip">allows to skip the step </param>
        /// <returns>DialogResult which tells if "Continue" or "Skip" button was pressed.</returns>
        public static DialogResult ShowCheckListBox(LCBase test, String stepName, Boolean allowSkip)
        {
            // Returns DialogResult.None when the test, procedure or steps are missing or no step
            // matches, so callers cannot tell that apart from a dismissed dialog.
            if (null != test &&
                null != test.Procedure &&
                null != test.Procedure.Steps)
            {
                foreach (STEP s in test.Procedure.Steps)
                {
                    // Matching is exact and case-sensitive, and the first match wins. A step with
                    // a null STEPNAME throws here.
                    if (s.STEPNAME.Equals(stepName) == true)
                    {
                        string caption = test.TestXML.NameForLocalizedUI;
                        string header = Strings.ChecklistMessageboxHeader;
                        // Each line of the localized description, split on carriage return,
                        // becomes one checklist entry. Any line feeds stay at the start of the
                        // following entries.
                        return UIChecklistMessageBox.ShowChecklistMessageBox(caption, header, 500, allowSkip, s.STEPDESCRIPTION_LOCALIZED.Split(new char[] { '\r' }));
                    }
                }
            }
            return DialogResult.None;
        }
        #endregion

        #region message box logic
        /// <summary>
        /// Display Message box with description which is specified via STEP Element in PreparationStepsFile.
        /// STEP descriptions will be localized if localization files are given.
        /// </summary>
        /// <param name="test">Pointer to this Test</param>
        /// <param name="stepName">STEPNAME which is taken from Preparation Steps file</param>
        /// <param name="allowSkip">allows to skip the step </param>
        /// <returns>DialogResult which tells if "Continue" or "Skip" button was pressed.</returns>
        public static DialogResult ShowMessageBox(LCBase test, String stepName, Boolean allowSkip)
        {
            if (null != test && 
                null != test.Procedure &&
                null != test.Procedure.Steps)
            {
                foreach (STEP s in test.Procedure.Steps)
                {
                    if (s.STEPNAME.Equals(stepName) == true)
                    {
                        // The localized step name becomes the bold note, and the description is
                        // shown as-is.
                        return ShowMessageBox(test.TestXML.NameForLocalizedUI, TestSetGlobalization.LoadString(s.STEPNAME_LOCALIZED, Strings.ResourceManager), s.STEPDESCRIPTION_LOCALIZED, allowSkip);
                    }
                }
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Show custom message box with the given Caption, Note and Text.
        /// </summary>
        /// <param name="caption">Title caption</param>
        /// <param name="note">Note will be bold. To name the needed step you can use this note e.g "PreInjectionWash".</param>
        /// <param name="text">Description of the needed step.</param>
        /// <returns>DialogResult which tells if "Continue" or "Skip" button was pressed.</returns>
        public static DialogResult ShowMessageBox(string caption, string note, string text,Boolean showSkipButton)
        {
            UICustomMessageBox box = new UICustomMessageBox();
            box.Text = caption;
            box.Note = note;
            box.SkipButtonVisible = showSkipButton;
            // A read-only, borderless text box filling the customizable area displays the text.
            // Multiline lets longer descriptions wrap.
            TextBox infoBox = new TextBox();
            infoBox.Width = box.CustomizableAreaCurrentSize.Width;
            infoBox.Height = box.CustomizableAreaCurrentSize.Height;
            infoBox.Text = text;
            infoBox.ReadOnly = true;
            infoBox.Multiline = true;
            infoBox.BorderStyle = BorderStyle.None;
            infoBox.CausesValidation = false;
            box.AddControl(0, infoBox);
            // Moves the caret to the end after the control is added, so the text is not shown
            // pre-selected.
            infoBox.SelectionLength = 0;
            infoBox.SelectionStart = infoBox.Text.Length;

            DialogResult result = box.ShowDialog();
            box.Dispose();
            return result;
        }
        #endregion

    }
}
