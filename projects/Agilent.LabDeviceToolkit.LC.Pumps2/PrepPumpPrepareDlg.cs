/*
 * A fixed dialog shows a message and collects three inputs for preparing a pump: which heads to
 * use, channel settings, and test pressure with purge settings. Each input lives in its own child
 * control and is read back through properties. The constructor links them, so purge changes switch
 * the channel control's purge settings, validity changes re-evaluate the OK button, and head
 * changes rebuild the channel list from the pump. The handlers are attached before SetCheckRule
 * runs, so its initial ticks can already drive SelectedHeadsChanged.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public partial class PrepPumpPrepareDlg : Form, ILdtVisualStyleSupport, IPumpPrepareDialog
    {
        /// <summary>
        /// SelectedHeadsChanged reads its channel list and module options, so it must be set before
        /// head selection can change.
        /// </summary>
        private ICL_Pump Pump { get; set; }

        public Form UIForm => this;

        public PrepPumpPrepareDlg(ICL_Pump pump, PrepHeadSelection.SelectionRule rule, bool a_enabled, bool b_enabled, String message)
        {
            InitializeComponent();

            Pump = pump;

            dlgHeadSel.A_Enabled = a_enabled;
            dlgHeadSel.B_Enabled = b_enabled;

            // Aligns the channel control with the current purge setting before the listener below
            // keeps the two in step.
            CtrlChannelConfig.PurgeConfigEnabled = CtrlPressurePurgeConfig.Purge;

            CtrlPressurePurgeConfig.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals(nameof(PreparePressurePurgeControl.ValidState)))
                {
                    SetOkState();
                }
                else if (e.PropertyName.Equals(nameof(PreparePressurePurgeControl.Purge)))
                {
                    CtrlChannelConfig.PurgeConfigEnabled = CtrlPressurePurgeConfig.Purge;
                }
            };
            CtrlChannelConfig.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals(nameof(PrepareChannelSelectionControl.ValidState)))
                {
                    SetOkState();
                }
            };

            dlgHeadSel.SelectionChanged += (sender, e) =>
            {
                SelectedHeadsChanged();
            };

            // The initial ticks reach SelectedHeadsChanged only when a box actually flips and the
            // result differs from the control's previous SelectedHeads.
            dlgHeadSel.SetCheckRule(rule, true);
            txtPrompt.Text = message;
        }

        public string Title
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        public string Message
        {
            get
            {
                return txtPrompt.Text;
            }
            set
            {
                txtPrompt.Text = value;
            }
        }

        public ICL_Pump_Cetus.Heads SelectedHeads
        {
            get
            {
                return dlgHeadSel.SelectedHeads;
            }
        }

        public ChannelStruct[] Channels
        {
            get
            {
                return CtrlChannelConfig.Channels;
            }
        }

        public bool Purge
        {
            get
            {
                return CtrlPressurePurgeConfig.Purge;
            }
        }

        public double TestPressure
        {
            get
            {
                return CtrlPressurePurgeConfig.TestPressure;
            }
        }

        public bool IsPurgingEnforced
        {
            get
            {
                return CtrlPressurePurgeConfig.IsPurgingEnforced;
            }
            set
            {
                CtrlPressurePurgeConfig.IsPurgingEnforced = value;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        /// <summary>
        /// Same bit test as PrepHeadSelection.IsHeadSelected, applied to the control's current
        /// selection.
        /// </summary>
        bool IsHeadSelected(ICL_Pump_Cetus.Heads head)
        {
            return (head & dlgHeadSel.SelectedHeads) == head;
        }

        /// <summary>
        /// Collects the names of pump channels starting with A or B for each channel that has at
        /// least one selected head. It then picks the channel rule from the module options and
        /// passes both to the channel control.
        /// </summary>
        void SelectedHeadsChanged()
        {
            // This starting value is overwritten in both branches below.
            SelectionRule rule = SelectionRule.CHANNEL_DOUBLE;
            List<PumpChannel> channels = Pump.Channels;
            List<string> selectedChannels = new List<string>();

            if (IsHeadSelected(ICL_Pump_Cetus.Heads.AL) || IsHeadSelected(ICL_Pump_Cetus.Heads.AR))
            {
                foreach (PumpChannel channel in channels)
                {
                    if (channel.ToString().StartsWith("A"))
                        selectedChannels.Add(channel.ToString());
                }
            }

            if (IsHeadSelected(ICL_Pump_Cetus.Heads.BL) || IsHeadSelected(ICL_Pump_Cetus.Heads.BR))
            {
                foreach (PumpChannel channel in channels)
                {
                    if (channel.ToString().StartsWith("B"))
                        selectedChannels.Add(channel.ToString());
                }
            }

            // With SSV, exactly two collected channels give CHANNEL_SINGLE and any other count
            // gives CHANNEL_DOUBLE; without SSV the mapping is reversed. For example, with no SSV,
            // AL ticked and two pump channels starting with A, the count is 2 and the rule is
            // CHANNEL_DOUBLE.
            if (Pump.LcModule.ModuleOptions.Contains("SSV"))
            {
                rule = SelectionRule.CHANNEL_DOUBLE;

                if (selectedChannels.Count == 2)
                {
                    rule = SelectionRule.CHANNEL_SINGLE;
                }
            }
            else
            {
                rule = SelectionRule.CHANNEL_SINGLE;

                if (selectedChannels.Count == 2)
                {
                    rule = SelectionRule.CHANNEL_DOUBLE;
                }
            }

            // This SelectionRule is not PrepHeadSelection.SelectionRule, so the call resolves to
            // the channel-control overload further down.
            SetSelectionRule(rule);
            SetChannels(Pump, selectedChannels.ToArray());
        }

        void SetOkState()
        {
            // The non-short-circuit AND reads both ValidState flags, and OK is enabled only when
            // both are true.
            btnOk.Enabled = CtrlChannelConfig.ValidState & CtrlPressurePurgeConfig.ValidState;
        }

        /// <summary>
        /// Re-ticks the head boxes for the new rule, which can raise SelectionChanged and rebuild
        /// the channel list.
        /// </summary>
        public void SetSelectionRule(PrepHeadSelection.SelectionRule rule)
        {
            dlgHeadSel.SetCheckRule(rule);
        }

        /// <summary>
        /// Each SetChannels overload passes the channel data to the channel control and then calls
        /// its Init.
        /// </summary>
        public void SetChannels(ICL_Pump pump, string[] channels)
        {
            CtrlChannelConfig.SetChannels(pump, channels);
            CtrlChannelConfig.Init();
        }

        public void SetChannels(ICL_Pump pump, string[] channels, List<string> flowItems, List<string> timeItems)
        {
            CtrlChannelConfig.SetChannels(channels, flowItems, timeItems);
            CtrlChannelConfig.Init();
        }

        public void SetChannels(ICL_Pump pump)
        {
            CtrlChannelConfig.SetChannels(pump);
            CtrlChannelConfig.Init();
        }

        public void SetPressureRange(double min, double max)
        {
            CtrlPressurePurgeConfig.SetPressureRange(min, max);
        }

        public void SetPressureProfiles(List<PressureProfile> list)
        {
            CtrlPressurePurgeConfig.SetPressureProfiles(list);
        }

        public void SetSelectionRule(SelectionRule rule)
        {
            CtrlChannelConfig.SetSelectionRule(rule);
        }

        /// <summary>
        /// FlatStyle is set after the style is applied, so both buttons end up System-styled
        /// whatever the style chose.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            btnOk.FlatStyle = FlatStyle.System;
            btnCancel.FlatStyle = FlatStyle.System;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
