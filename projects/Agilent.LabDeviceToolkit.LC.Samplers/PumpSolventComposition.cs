/*
 * Shows a pump's solvent composition as four percentage boxes, one per channel A to D, plus radio
 * pairs for the A and B solvent selection valves. SetPump drives the flow: it adapts the boxes to
 * the pump, seeds the channel table, reads the live composition with "ACT:COMP?" and the valve
 * positions with "SSVA?"/"SSVB?", then feeds each channel through SetChannelData. Only B, C and D
 * can be edited; every text change in them recomputes A as the remainder of 100 and updates
 * IsValid. The Get...Command and GetCompositionUserString methods turn the edited state back into
 * pump commands and a readable summary, returning empty text while no pump is set or the input is
 * invalid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.JALTERIX.Utilities.UI;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Shows the current pump solvent composition
    /// </summary>
    public partial class PumpSolventComposition : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Per-channel state kept in the channel table; SetChannelData copies it in, so callers can
        /// reuse or discard the instance they pass.
        /// </summary>
        public class ChannelSolventValue
        {
            public PumpChannel Channel { get; set; }
            public int Value { get; set; }
            public bool IsActive { get; set; }
            public bool UsesSSVPosition1 { get; set; }
        }

        #region fields
        /// <summary>
        /// Read only inside SetChannelData, so changing it takes effect on the next call there, not
        /// at once.
        /// </summary>
        private bool showInactiveChannels = false;
        /// <summary>
        /// Set in SetPump from the module's "ISO" option; when true the channel boxes are disabled
        /// and no COMP command is produced.
        /// </summary>
        private bool isISOPump = false;
        /// <summary>
        /// Backing field of IsValid; SetPump writes it directly, so that reset raises no
        /// IsValidChanged event.
        /// </summary>
        private bool isValid = false;
        /// <summary>
        /// Keyed by channel; holds at most one of A1, A2 or A3 and one of B1, B2 or B3 variants
        /// only in the combinations SetChannelData leaves behind, because adding A2/A3 or B2/B3
        /// drops A1 or B1.
        /// </summary>
        private Dictionary<PumpChannel, ChannelSolventValue> channelData = new Dictionary<PumpChannel, ChannelSolventValue>();
        /// <summary>
        /// Set only through SetPump; null means every command and summary method returns an empty
        /// string.
        /// </summary>
        private ICL_Pump pump = null;
        #endregion

        #region constructors
        public PumpSolventComposition()
        {
            InitializeComponent();
            // Spreads the four label columns evenly across the width, assuming each label is as
            // wide as channelALabel. Example: width 400 and label width 70 give (400 - 280) / 3 =
            // 40, so the columns start at 0, 110, 220 and 330. If the control is narrower than
            // four labels the gap turns negative and the columns overlap.
            Resize += (a, b) =>
            {
                var distance = (ClientRectangle.Width - channelALabel.Width * 4) / 3;
                channelALabel.Left = 0;
                channelATextBox.Left = channelALabel.Left;
                channelBLabel.Left = channelALabel.Right + distance;
                channelBTextBox.Left = channelBLabel.Left;
                channelCLabel.Left = channelBLabel.Right + distance;
                channelCTextBox.Left = channelCLabel.Left;
                channelDLabel.Left = channelCLabel.Right + distance;
                channelDTextBox.Left = channelDLabel.Left;
                A1A2Panel.Left = channelALabel.Left;
                B1B2Panel.Left = channelCLabel.Left;
            };
            // A has no handler: it is read-only and is always written by
            // ChannelTextBox_TextChanged as the remainder of B, C and D.
            channelBTextBox.TextChanged += ChannelTextBox_TextChanged;
            channelCTextBox.TextChanged += ChannelTextBox_TextChanged;
            channelDTextBox.TextChanged += ChannelTextBox_TextChanged;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Replaces the designer's fixed culture with the current one and clears earlier ranges and
        /// replacements, so repeated SetPump calls don't stack them.
        /// </summary>
        private void InitializeTextBoxes()
        {
            channelATextBox.Culture = CultureInfo.CurrentCulture;
            channelBTextBox.Culture = CultureInfo.CurrentCulture;
            channelCTextBox.Culture = CultureInfo.CurrentCulture;
            channelDTextBox.Culture = CultureInfo.CurrentCulture;
            channelATextBox.NumberRanges.Clear();
            channelBTextBox.NumberRanges.Clear();
            channelCTextBox.NumberRanges.Clear();
            channelDTextBox.NumberRanges.Clear();
            channelATextBox.TextOrNumberReplacements.Clear();
            channelBTextBox.TextOrNumberReplacements.Clear();
            channelCTextBox.TextOrNumberReplacements.Clear();
            channelDTextBox.TextOrNumberReplacements.Clear();
            // Without a pump B, C and D get NumberStyles.None.
            if (pump == null)
            {
                channelBTextBox.NumberStyles = NumberStyles.None;
                channelCTextBox.NumberStyles = NumberStyles.None;
                channelDTextBox.NumberStyles = NumberStyles.None;
            }
            else
            {
                // With a pump each box accepts 0 to 100 and shows the localized Off text for -1; A
                // keeps the designer's Float style.
                var allowedRange = new NumericValue.Range(0, 100);
                var offConversion = new TextOrNumberReplacement(-1, Strings.Off);
                channelATextBox.NumberRanges.Add(allowedRange);
                channelBTextBox.NumberRanges.Add(allowedRange);
                channelCTextBox.NumberRanges.Add(allowedRange);
                channelDTextBox.NumberRanges.Add(allowedRange);

                channelATextBox.TextOrNumberReplacements.Add(offConversion);
                channelBTextBox.TextOrNumberReplacements.Add(offConversion);
                channelCTextBox.TextOrNumberReplacements.Add(offConversion);
                channelDTextBox.TextOrNumberReplacements.Add(offConversion);

                channelBTextBox.NumberStyles = NumberStyles.Integer;
                channelCTextBox.NumberStyles = NumberStyles.Integer;
                channelDTextBox.NumberStyles = NumberStyles.Integer;
            }
        }

        /// <summary>
        /// A disabled box counts as valid, so channels the pump lacks or that are inactive never
        /// block the result.
        /// </summary>
        private bool IsChannelBCDValid()
        {
            return
                (!channelBTextBox.Enabled || channelBTextBox.IsValidNumber) &&
                (!channelCTextBox.Enabled || channelCTextBox.IsValidNumber) &&
                (!channelDTextBox.Enabled || channelDTextBox.IsValidNumber);
        }

        /// <summary>
        /// Recomputes A from B, C and D after any of them changes, and sets IsValid, which raises
        /// IsValidChanged when the state flips.
        /// </summary>
        private void ChannelTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!IsChannelBCDValid())
            {
                IsValid = false;
                channelATextBox.Text = string.Empty;
            }
            else
            {
                // Values are truncated to int and negatives, such as the -1 Off value, count as 0.
                // Example: B 20, C 30, D disabled gives A = 50; B 30, C 50, D 30 gives -10, which
                // is the error branch.
                var newValue = 100.0;
                newValue -= channelBTextBox.Enabled ? Math.Max(0, (int)channelBTextBox.Number) : 0;
                newValue -= channelCTextBox.Enabled ? Math.Max(0, (int)channelCTextBox.Number) : 0;
                newValue -= channelDTextBox.Enabled ? Math.Max(0, (int)channelDTextBox.Number) : 0;

                // Validation on A stays off while its text is written here; SetChannelData turns
                // it back on for non-ISO pumps.
                channelATextBox.ValidateOnTextChange = false;
                if (newValue < 0)
                {
                    channelATextBox.Text = string.Empty;
                    // Shifts the error icon left by its own width plus one pixel, and the message
                    // is formatted with the 100 limit.
                    channelATextBox.ErrorProvider.SetIconPadding(channelATextBox, -channelATextBox.ErrorProvider.Icon.Width - 1);
                    channelATextBox.ErrorProvider.SetError(channelATextBox, string.Format(CultureInfo.CurrentCulture, Strings.PumpCompositionErrorSumTotalExceeded, 100.ToString()));
                    IsValid = false;
                }
                else
                {
                    channelATextBox.ErrorProvider.Clear();
                    // Clear and an empty error together remove any earlier sum error before the
                    // remainder is shown.
                    channelATextBox.ErrorProvider.SetError(channelATextBox, "");
                    channelATextBox.Text = string.Format("{0}", newValue);
                    IsValid = true;
                }
            }
        }
        #endregion

        #region private static methods
        /// <summary>
        /// Finds which A variant is in use: A1 when there is no pump or the pump lists A1; A3 when
        /// A3 is listed without A2; otherwise the valve is queried, reply "1" meaning A3, any other
        /// accepted reply A2, and a rejected command falls back to A1.
        /// </summary>
        private static PumpChannel GetPumpChannelA(ICL_Pump pump)
        {
            if (pump == null || pump.Channels.Contains(PumpChannel.A1))
            {
                return PumpChannel.A1;
            }
            else if (pump.Channels.Contains(PumpChannel.A3) && !pump.Channels.Contains(PumpChannel.A2))
            {
                return PumpChannel.A3;
            }
            var reply = pump.SendCommand("SSVA?");
            if (reply.IsAcceptedCommand)
            {
                return ((reply.Reply == "1") ? PumpChannel.A3 : PumpChannel.A2);
            }
            else return PumpChannel.A1;
        }

        /// <summary>
        /// Same choice as GetPumpChannelA for the B valve, using "SSVB?" and B1, B2, B3.
        /// </summary>
        private static PumpChannel GetPumpChannelB(ICL_Pump pump)
        {
            if (pump == null || pump.Channels.Contains(PumpChannel.B1))
            {
                return PumpChannel.B1;
            }
            else if (pump.Channels.Contains(PumpChannel.B3) && !pump.Channels.Contains(PumpChannel.B2))
            {
                return PumpChannel.B3;
            }
            var reply = pump.SendCommand("SSVB?");
            if (reply.IsAcceptedCommand)
            {
                return ((reply.Reply == "1") ? PumpChannel.B3 : PumpChannel.B2);
            }
            else return PumpChannel.B1;
        }
        #endregion

        #region properties
        public bool ShowInactiveChannels
        {
            get => showInactiveChannels;
            set => showInactiveChannels = value;
        }

        /// <summary>
        /// Raises IsValidChanged only on a real change, so repeated writes of the same value stay
        /// silent.
        /// </summary>
        public bool IsValid
        {
            get => isValid;
            set
            {
                if (isValid == value)
                    return;
                isValid = value;

                IsValidChanged?.Invoke(this, new EventArgs());
            }
        }
        #endregion

        #region public events
        public event EventHandler IsValidChanged;
        #endregion

        #region public methods
        /// <summary>
        /// Seeds the table with A1 at 100 and B1, C and D at 0; the flag marks B, C and D active or
        /// inactive and so controls whether they are shown and editable.
        /// </summary>
        public void ResetChannels(bool isActiveChannelBCD)
        {
            channelData.Clear();

            SetChannelData(new ChannelSolventValue { Channel = PumpChannel.A1, Value = 100, IsActive = true, UsesSSVPosition1 = false });
            SetChannelData(new ChannelSolventValue { Channel = PumpChannel.B1, Value = 0, IsActive = isActiveChannelBCD, UsesSSVPosition1 = false });
            SetChannelData(new ChannelSolventValue { Channel = PumpChannel.C, Value = 0, IsActive = isActiveChannelBCD, UsesSSVPosition1 = false });
            SetChannelData(new ChannelSolventValue { Channel = PumpChannel.D, Value = 0, IsActive = isActiveChannelBCD, UsesSSVPosition1 = false });
        }

        /// <summary>
        /// Null input is ignored. The control is enabled for the duration because a child's Enabled
        /// reads false while its parent is disabled, which would make the B, C and D checks below
        /// blank the boxes; the old state is restored at the end.
        /// </summary>
        public void SetChannelData(ChannelSolventValue channelData)
        {
            if (channelData == null)
                return;
            var isEnabled = Enabled;
            Enabled = true;
            // An existing entry updates only Value and IsActive; its UsesSSVPosition1 stays as
            // first stored.
            if (this.channelData.ContainsKey(channelData.Channel))
            {
                this.channelData[channelData.Channel].Value = channelData.Value;
                this.channelData[channelData.Channel].IsActive = channelData.IsActive;
            }
            else
            {
                this.channelData.Add(channelData.Channel, new ChannelSolventValue { Channel = channelData.Channel, Value = channelData.Value, IsActive = channelData.IsActive, UsesSSVPosition1 = channelData.UsesSSVPosition1 });
            }
            // Adding a valve variant drops the plain A1 or B1 entry, so the table ends up holding
            // the valve variants instead.
            switch (channelData.Channel)
            {
                case PumpChannel.A2:
                case PumpChannel.A3:
                    if (this.channelData.ContainsKey(PumpChannel.A1))
                    {
                        this.channelData.Remove(PumpChannel.A1);
                    }
                    break;
                case PumpChannel.B2:
                case PumpChannel.B3:
                    if (this.channelData.ContainsKey(PumpChannel.B1))
                    {
                        this.channelData.Remove(PumpChannel.B1);
                    }
                    break;
            }
            // Writing the B, C or D text fires ChannelTextBox_TextChanged, so A is recomputed
            // after each of them and overwrites the value written in the A case.
            switch (channelData.Channel)
            {
                case PumpChannel.A1:
                case PumpChannel.A2:
                case PumpChannel.A3:
                    channelALabel.Visible = !isISOPump || showInactiveChannels;
                    channelATextBox.Visible = channelALabel.Visible;
                    channelALabel.Enabled = !isISOPump;
                    channelATextBox.Enabled = channelALabel.Enabled;
                    channelATextBox.ValidateOnTextChange = !isISOPump;
                    channelATextBox.Text = !isISOPump ? string.Format("{0}", channelData.Value) : string.Empty;
                    break;
                case PumpChannel.B1:
                case PumpChannel.B2:
                case PumpChannel.B3:
                    // Inactive channels stay visible only when ShowInactiveChannels is set; they
                    // are disabled and shown empty.
                    channelBLabel.Visible = channelData.IsActive || showInactiveChannels;
                    channelBTextBox.Visible = channelBLabel.Visible;
                    channelBLabel.Enabled = !isISOPump && channelData.IsActive;
                    channelBTextBox.Enabled = channelBLabel.Enabled;
                    channelBTextBox.ValidateOnTextChange = channelBTextBox.Enabled;
                    channelBTextBox.Text = channelBTextBox.Enabled ? string.Format("{0}", channelData.Value) : string.Empty;
                    break;
                case PumpChannel.C:
                    channelCLabel.Visible = channelData.IsActive || showInactiveChannels;
                    channelCTextBox.Visible = channelCLabel.Visible;
                    channelCLabel.Enabled = !isISOPump && channelData.IsActive;
                    channelCTextBox.Enabled = channelCLabel.Enabled;
                    channelCTextBox.ValidateOnTextChange = channelCTextBox.Enabled;
                    channelCTextBox.Text = channelCTextBox.Enabled ? string.Format("{0}", channelData.Value) : string.Empty;
                    break;
                case PumpChannel.D:
                    channelDLabel.Visible = channelData.IsActive || showInactiveChannels;
                    channelDTextBox.Visible = channelDLabel.Visible;
                    channelDLabel.Enabled = channelData.IsActive;
                    channelDTextBox.Enabled = !isISOPump && channelDLabel.Enabled;
                    channelDTextBox.ValidateOnTextChange = channelDTextBox.Enabled;
                    channelDTextBox.Text = channelDTextBox.Enabled ? string.Format("{0}", channelData.Value) : string.Empty;
                    break;
            }
            // The radio labelled for A1 maps to variant A2 and the second radio to A3, matching
            // GetPumpChannelA in SetPump and GetSSVACommand. With both variants present both
            // radios are usable; with one, only its radio is enabled; with neither the panel is
            // hidden and the label shows the channel name.
            switch (channelData.Channel)
            {
                case PumpChannel.A1:
                case PumpChannel.A2:
                case PumpChannel.A3:
                    if (this.channelData.ContainsKey(PumpChannel.A2) && this.channelData.ContainsKey(PumpChannel.A3))
                    {
                        channelALabel.Text = PumpChannel.A1.ToString();
                        A1A2Panel.Visible = true;
                        A1RadioButton.Enabled = true;
                        A2RadioButton.Enabled = true;
                    }
                    else if (this.channelData.ContainsKey(PumpChannel.A2) || this.channelData.ContainsKey(PumpChannel.A3))
                    {
                        channelALabel.Text = PumpChannel.A1.ToString();
                        A1A2Panel.Visible = true;
                        A1RadioButton.Enabled = this.channelData.ContainsKey(PumpChannel.A2);
                        A2RadioButton.Enabled = this.channelData.ContainsKey(PumpChannel.A3);
                    }
                    else
                    {
                        channelALabel.Text = channelData.Channel.ToString();
                        A1A2Panel.Visible = false;
                    }
                    break;
                // Same mapping for the B valve: the B1 radio stands for B2 and the second radio
                // for B3.
                case PumpChannel.B1:
                case PumpChannel.B2:
                case PumpChannel.B3:
                    if (this.channelData.ContainsKey(PumpChannel.B2) && this.channelData.ContainsKey(PumpChannel.B3))
                    {
                        channelBLabel.Text = PumpChannel.B1.ToString();
                        B1B2Panel.Visible = true;
                        B1RadioButton.Enabled = true;
                        B2RadioButton.Enabled = true;
                    }
                    else if (this.channelData.ContainsKey(PumpChannel.B2) || this.channelData.ContainsKey(PumpChannel.B3))
                    {
                        channelBLabel.Text = PumpChannel.B1.ToString();
                        B1B2Panel.Visible = true;
                        B1RadioButton.Enabled = this.channelData.ContainsKey(PumpChannel.B2);
                        B2RadioButton.Enabled = this.channelData.ContainsKey(PumpChannel.B3);
                    }
                    else
                    {
                        channelBLabel.Text = channelData.Channel.ToString();
                        B1B2Panel.Visible = false;
                    }
                    break;
            }

            Enabled = isEnabled;
        }

        /// <summary>
        /// Uses the pump passed in, not the stored one, and returns an empty table for no pump or a
        /// rejected command.
        /// </summary>
        public Dictionary<PumpChannel, int> ReadSolventComposition(ICL_Pump pump)
        {
            var result = new Dictionary<PumpChannel, int>();

            if (pump == null)
            {
                return result;
            }


            LCReplyData reply = pump.SendCommand("ACT:COMP?");
            if (!reply.IsAcceptedCommand)
            {
                return result;
            }

            // Reply values are positional: A, B, C, D. A and B values are copied to all three of
            // their variants so any variant found later resolves. Example: "60.5,39.5,0,0" gives
            // A1 to A3 = 60, B1 to B3 = 39, C = 0, D = 0.
            var pumpChannels = reply.Reply.Split(',');

            var valuesCounter = 0;
            foreach (var pumpChannelAsText in pumpChannels)
            {
                // Invariant culture so "." is the decimal point; an unparsable entry is skipped
                // but the counter still advances, keeping later positions aligned, and values past
                // the fourth are ignored.
                if (double.TryParse(pumpChannelAsText, NumberStyles.Number, CultureInfo.InvariantCulture, out var value))
                {
                    value = Math.Max(0, value);
                    switch (valuesCounter)
                    {
                        case 0:
                            result.Add(PumpChannel.A1, (int)value);
                            result.Add(PumpChannel.A2, (int)value);
                            result.Add(PumpChannel.A3, (int)value);
                            break;
                        case 1:
                            result.Add(PumpChannel.B1, (int)value);
                            result.Add(PumpChannel.B2, (int)value);
                            result.Add(PumpChannel.B3, (int)value);
                            break;
                        case 2:
                            result.Add(PumpChannel.C, (int)value);
                            break;
                        case 3:
                            result.Add(PumpChannel.D, (int)value);
                            break;
                    }
                }
                valuesCounter++;
            }
            return result;
        }

        /// <summary>
        /// For a non-ISO pump lists A and B, plus C and D only if the pump has them, and appends
        /// one line per visible valve panel naming the selected variant.
        /// </summary>
        public string GetCompositionUserString()
        {
            if (pump == null || !IsValid)
            {
                return string.Empty;
            }
            var result = string.Empty;
            if (!isISOPump)
            {
                result = string.Format(Strings.SettingsCompositionPerChannel, PumpChannel.A1, channelATextBox.Number) + ", ";
                result += string.Format(Strings.SettingsCompositionPerChannel, PumpChannel.B1, channelBTextBox.Number) + ", ";
                if (pump.Channels.Contains(PumpChannel.C))
                {
                    result += string.Format(Strings.SettingsCompositionPerChannel, PumpChannel.C, channelCTextBox.Number) + ", ";
                }
                if (pump.Channels.Contains(PumpChannel.D))
                {
                    result += string.Format(Strings.SettingsCompositionPerChannel, PumpChannel.D, channelDTextBox.Number) + ", ";
                }
            }
            // Removes the trailing ", " of the last entry.
            result = result.TrimEnd(new char[] { ',', ' ' });
            if (A1A2Panel.Visible)
            {
                result += Environment.NewLine + string.Format(Strings.SettingsCompositionSSV, PumpChannel.A1, A2RadioButton.Checked ? PumpChannel.A3 : PumpChannel.A2);
            }
            if (B1B2Panel.Visible)
            {
                result += Environment.NewLine + string.Format(Strings.SettingsCompositionSSV, PumpChannel.B1, B2RadioButton.Checked ? PumpChannel.B3 : PumpChannel.B2);
            }
            // For an ISO pump the text is empty before the valve lines, so their leading newline
            // is trimmed here.
            return result.TrimStart(Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// A is left out because it is the remainder; C and D fall back to 0 when the pump lacks
        /// them, for example "COMP 20, 30, 0".
        /// </summary>
        public string GetCompositionCommand()
        {
            if (pump == null || !IsValid || isISOPump)
            {
                return string.Empty;
            }
            else return
                string.Format("COMP {0}, ", channelBTextBox.Number) +
                string.Format("{0}, ", pump.Channels.Contains(PumpChannel.C) ? channelCTextBox.Number : 0) +
                string.Format("{0}", pump.Channels.Contains(PumpChannel.D) ? channelDTextBox.Number : 0);
        }

        /// <summary>
        /// True only when the module options list "SSV"; a null pump yields false.
        /// </summary>
        public bool HasSSV(ICL_Pump pump)
        {
            return (pump?.LcModule.ModuleOptionsList.Contains("SSV") ?? false);
        }

        /// <summary>
        /// "SSVA 1" selects A3 and "SSVA 0" A2, the same encoding GetPumpChannelA reads back from
        /// "SSVA?".
        /// </summary>
        public string GetSSVACommand()
        {
            if (!HasSSV(pump) || !A1A2Panel.Visible)
            {
                return string.Empty;
            }
            else return A2RadioButton.Checked ? "SSVA 1" : "SSVA 0";
        }

        /// <summary>
        /// "SSVB 1" selects B3 and "SSVB 0" B2, matching GetPumpChannelB.
        /// </summary>
        public string GetSSVBCommand()
        {
            if (!HasSSV(pump) || !B1B2Panel.Visible)
            {
                return string.Empty;
            }
            else return B2RadioButton.Checked ? "SSVB 1" : "SSVB 0";
        }

        /// <summary>
        /// Order matters: the pump is stored before InitializeTextBoxes reads it, and the ISO flag
        /// is set before ResetChannels and SetChannelData read it. With a null pump only the boxes
        /// are reset; table and ISO flag stay as they were.
        /// </summary>
        public void SetPump(ICL_Pump pump)
        {
            isValid = false;
            this.pump = pump;
            InitializeTextBoxes();
            if (this.pump != null)
            {
                isISOPump = this.pump.LcModule.ModuleOptionsList.Contains("ISO");
                // Reset leaves B, C and D inactive, so only channels the pump lists are re-enabled
                // by the loop below.
                ResetChannels(false);
                var pumpChannelsData = ReadSolventComposition(pump);
                foreach (var channel in this.pump.Channels)
                {
                    int value;
                    if (pumpChannelsData.ContainsKey(channel))
                    {
                        value = pumpChannelsData[channel];
                    }
                    else
                    {
                        // A channel missing from the reply defaults to 100 for an A variant and 0
                        // for the others.
                        value = channel.ToString().StartsWith("A") ? 100 : 0;
                    }
                    SetChannelData(new ChannelSolventValue { Channel = channel, Value = value, IsActive = true });
                }

                // Radio selection follows the valve's current state; A1 and A2 both select the
                // first radio.
                switch (GetPumpChannelA(this.pump))
                {
                    case PumpChannel.A1:
                    case PumpChannel.A2:
                        A1RadioButton.Checked = true;
                        A2RadioButton.Checked = false;
                        break;
                    case PumpChannel.A3:
                        A2RadioButton.Checked = true;
                        A1RadioButton.Checked = false;
                        break;
                }

                switch (GetPumpChannelB(this.pump))
                {
                    case PumpChannel.B1:
                    case PumpChannel.B2:
                        B1RadioButton.Checked = true;
                        B2RadioButton.Checked = false;
                        break;
                    case PumpChannel.B3:
                        B2RadioButton.Checked = true;
                        B1RadioButton.Checked = false;
                        break;
                }
            }
        }

        /// <summary>
        /// After the style is applied, A's background is set from its own validity so an invalid
        /// remainder keeps the error color.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle?.ApplyVisualStyle(this);
            channelATextBox.BackColor = channelATextBox.IsValidNumber ? channelATextBox.ValidColor : channelATextBox.ErrorColor;
        }
        #endregion
    }

}
