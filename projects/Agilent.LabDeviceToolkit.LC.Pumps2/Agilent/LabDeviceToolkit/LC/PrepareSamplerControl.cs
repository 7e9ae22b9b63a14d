/*
 * A user control lets the user pick a sampler of an instrument and one of its injection valve
 * positions (the flow path) for a given pump. Configure lists each sampler module that has an
 * injection valve and is not excluded by the ignore list, optionally after an ignore entry, and
 * then selects index 0. The sampler selection handler loads that sampler's positions, filtered by
 * visibility level and the ignore list, and preselects the valve's actual position. ValidState
 * tracks whether a complete choice exists and raises PropertyChanged when it changes. Event
 * handlers are detached while the combo boxes are rebuilt.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Control offering a selection of sampler and flow path of the sampler
    /// </summary>
    public class PrepareSamplerControl : UserControl, ILdtVisualStyleSupport, INotifyPropertyChanged
    {
        /// <summary>
        /// When true, index 0 of the sampler combo box is the ignore entry and not a sampler.
        /// </summary>
        private bool ShowIgnoreSamplerDropDownItem { get; set; }
        /// <summary>
        /// Configure sets it and never leaves it null. It excludes whole samplers in Configure and
        /// single positions in ShallPathBeIgnored.
        /// </summary>
        private List<IIgnorePath> IgnoreList { get; set; }
        /// <summary>
        /// Maps each listed sampler to its injection valve. Its count is the number of real
        /// samplers, since the combo box may also hold text entries.
        /// </summary>
        private Dictionary<ICL_Sampler, IInjectionValve> Samplers { get; set; } = new Dictionary<ICL_Sampler, IInjectionValve>();
        private ICL_Pump Pump { get; set; } = null;

        /// <summary>
        /// Positions whose Visibility, cast to int, is above this value are not offered. Configure
        /// overwrites the default of 10.
        /// </summary>
        private int VisibilityLevel { get; set; } = 10;

        public PrepareSamplerControl()
        {
            this.InitializeComponent();
            this.ShowIgnoreSamplerDropDownItem = false;
            // Flow path selection stays disabled until Configure finds at least one sampler.
            this.cbFlowPath.Enabled = this.lblFlowPathSelection.Enabled = false;
        }

        public bool ValidState
        {
            get
            {
                return mValidState;
            }
            set
            {
                // PropertyChanged fires only on a real change, so setting false again raises
                // nothing.
                var sendUpdate = (value != mValidState);
                this.mValidState = value;
                if (sendUpdate) this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.ValidState)));
            }
        }

        /// <summary>
        /// Return the chosen flow path. If no sampler is chosen, null is returned.
        /// </summary>
        public SamplerFlowPath SelectedSamplerFlowPath
        {
            get
            {
                var s = this.SelectedSampler;
                // ValvePosition is null when no flow path is selected, for example when the
                // valve's actual position was not among the offered ones.
                if (s == null) return null;
                return new SamplerFlowPath()
                {
                    Sampler = s,
                    ValvePosition = (IInjectionValvePosition)cbFlowPath.SelectedItem
                };
            }
        }

        public ICL_Sampler SelectedSampler
        {
            get
            {
                // Text entries such as the ignore or no-sampler entry fail the type test, so they
                // yield null.
                if (this.Samplers.Count < 1 || this.cbSampler.SelectedIndex < 0 || !(this.cbSampler.SelectedItem is ICL_Sampler))
                {
                    return null;
                }
                else
                    return this.cbSampler.SelectedItem as ICL_Sampler;
            }
        }

        /// <summary>
        /// Configure this control by defining the <see cref="ICL_Instrument"/> to use in order
        /// to find all <see cref="ICL_Sampler"/>. This selection can later be reduced by defining a list
        /// of <see cref="IIgnorePath"/>. In order not to select a <see cref="ICL_Sampler"/> in the 
        /// Sampler combobox.
        /// </summary>
        /// <param name="iclInstrument"></param>
        /// <param name="pumpUnderTest"></param>
        /// <param name="ignoreList"></param>
        /// <param name="visibilityLevel">describe the level of visibility for flowpaths taken into account (lower value means strictly lower count of visible flowpaths)</param>
        /// <param name="addIgnoreSampler"></param>
        public void Configure(ICL_Instrument iclInstrument, ICL_Pump pumpUnderTest, List<IIgnorePath> ignoreList, int visibilityLevel, bool addIgnoreSampler = true)
        {
            // The state starts invalid and becomes valid only through one of the selection paths
            // below.
            this.ValidState = false;
            this.Pump = pumpUnderTest;
            this.VisibilityLevel = visibilityLevel;


            // The handler is detached so that clearing and refilling does not load flow paths. It
            // is attached again only when a sampler was found.
            this.cbSampler.SelectedIndexChanged -= new EventHandler(this.cbModule_SelectedIndexChanged);

            // Clear Sampler
            this.cbSampler.SelectedIndex = -1;
            this.cbSampler.Items.Clear();
            this.Samplers.Clear();

            // Set ignore list
            this.IgnoreList = ignoreList ?? new List<IIgnorePath>();

            // Eventually add ignore sampler item
            if (addIgnoreSampler)
            {
                this.cbSampler.Items.Add(Strings.IgnoreSampler);
                this.ShowIgnoreSamplerDropDownItem = true;
            }
            else
            {
                this.ShowIgnoreSamplerDropDownItem = false;
            }

            // Fill in samplers
            foreach (var m in iclInstrument.GetModules<ICL_Sampler>())
            {
                // Samplers without an injection valve are skipped, since there would be no
                // positions to offer.
                var isValve = m as IHasInjectionValve;
                if (isValve == null) continue;
                if (IgnoreList.Find(tmp => tmp.IsMatch(m)) is null) // In other words, IF path is not intended to be ignored...
                {
                    Samplers.Add(m, isValve.InjectionValve);
                    this.cbSampler.Items.Add(m);
                }
            }
            // Selecting index 0 runs the handler. With the ignore entry present, that selects the
            // ignore entry, which hides the flow path and counts as valid. Without it, the first
            // sampler's positions are loaded.
            if (Samplers.Count > 0)
            {
                this.cbSampler.SelectedIndexChanged += new EventHandler(this.cbModule_SelectedIndexChanged);
                this.cbSampler.SelectedIndex = 0;
                this.cbSampler.Enabled = this.lblFlowPathSelection.Enabled = this.cbFlowPath.Enabled = true;
            }
            else
            {
                // The text entry is appended after the optional ignore entry. Nothing is selected
                // and the handler stays detached. ValidState is set true, so having no sampler
                // counts as a complete choice.
                this.cbSampler.Items.Add(Strings.SysPressure_NoSamplerFound);
                this.cbSampler.Enabled = this.lblFlowPathSelection.Enabled = this.cbFlowPath.Enabled = false;
                this.ValidState = true;
            }
        }

        #region Panel 2

        private void cbModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For now we always set to false until all relevant fields are nailed down
            this.ValidState = false;

            // Detached so that the clear and refill below do not change ValidState through the
            // flow path handler.
            this.cbFlowPath.SelectedIndexChanged -= new EventHandler(this.CbFlowPath_SelectedIndexChanged);

            // Clear flow path
            this.cbFlowPath.Items.Clear();

            // If ignore sampler is selected...
            if (this.cbSampler.SelectedIndex == 0 && ShowIgnoreSamplerDropDownItem)
            {
                // Hidden here. It is shown again only when a later sampler selection yields
                // positions.
                this.lblFlowPathSelection.Visible = this.cbFlowPath.Visible = false;
                this.ValidState = true;
            }
            else if (Samplers.Count > 0)
            {
                var selectedSampler = this.SelectedSampler;
                if (selectedSampler != null)
                {
                    // Get axillary info from the selected module
                    List<IInjectionValvePosition> positions;
                    try
                    {
                        // If fetching positions throws, the method returns early: the flow path
                        // list stays empty, ValidState stays false, the flow path handler stays
                        // detached and no SelectedSampler change is raised.
                        positions = Samplers[selectedSampler].GetAvailablePositions(Pump);
                    }
                    catch (Exception) { return; }
                    // Example: with VisibilityLevel 10, a position whose Visibility casts to 5 is
                    // kept and one casting to 20 is dropped. The kept positions are then checked
                    // against the ignore list.
                    var pathsToAdd =
                        positions.Where(position => (int)position.Visibility <= this.VisibilityLevel &&
                                                        !this.ShallPathBeIgnored(position, selectedSampler))
                            .ToList();

                    // If no position remains, the flow path list stays empty, its visibility is
                    // left as it was and ValidState stays false.
                    if (pathsToAdd != null && pathsToAdd.Count > 0)
                    {
                        // Add into selection
                        pathsToAdd.ForEach(pos => cbFlowPath.Items.Add(pos));

                        // Select the one which is the default position
                        var index = pathsToAdd.FindIndex(pos => pos.Name.Equals(Samplers[selectedSampler].ValveActualPosition.Name));
                        // The valve's actual position is matched to the offered positions by Name.
                        // If it is not found, nothing is preselected and the state stays invalid
                        // until the user picks a path.
                        if (index < 0)
                        {
                            cbFlowPath.SelectedIndex = -1;
                            this.ValidState = false;
                        }
                        else
                        {
                            cbFlowPath.SelectedIndex = index;
                            this.ValidState = true;
                        }

                        this.lblFlowPathSelection.Visible = this.cbFlowPath.Visible = true;
                        // Reattached only here, so user picks change ValidState only when
                        // positions were loaded.
                        this.cbFlowPath.SelectedIndexChanged += new EventHandler(this.CbFlowPath_SelectedIndexChanged);
                    }
                }
            }
            // Raised on every path that reaches here, including the ignore entry. It is not raised
            // on the early return after an exception.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.SelectedSampler)));
        }

        private bool ShallPathBeIgnored(IInjectionValvePosition position, ICL_BaseDevice module)
        {
            // Matches on both the module and the position name. The check in Configure matches the
            // module alone.
            return IgnoreList.Any(ignorePath => ignorePath.IsMatch(module, position.Name));
        }

        private void CbFlowPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1, with nothing selected, makes the state invalid.
            if (cbFlowPath.SelectedIndex >= 0)
            {
                this.ValidState = true;
            }
            else
            {
                this.ValidState = false;
            }
        }

        #endregion

        /// <summary>
        /// Raised for ValidState when its value changes and for SelectedSampler after each sampler
        /// selection is handled.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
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

        #region Designer code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepareSamplerControl));
            this.cbFlowPath = new System.Windows.Forms.ComboBox();
            this.lblFlowPathSelection = new System.Windows.Forms.Label();
            this.cbSampler = new System.Windows.Forms.ComboBox();
            this.lblSamplerSelection = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbFlowPath
            // 
            this.cbFlowPath.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFlowPath.FormattingEnabled = true;
            resources.ApplyResources(this.cbFlowPath, "cbFlowPath");
            this.cbFlowPath.Name = "cbFlowPath";
            // 
            // lblFlowPathSelection
            // 
            resources.ApplyResources(this.lblFlowPathSelection, "lblFlowPathSelection");
            this.lblFlowPathSelection.Name = "lblFlowPathSelection";
            // 
            // cbSampler
            // 
            this.cbSampler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampler.FormattingEnabled = true;
            resources.ApplyResources(this.cbSampler, "cbSampler");
            this.cbSampler.Name = "cbSampler";
            // 
            // lblSamplerSelection
            // 
            resources.ApplyResources(this.lblSamplerSelection, "lblSamplerSelection");
            this.lblSamplerSelection.Name = "lblSamplerSelection";
            // 
            // PrepareSamplerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbFlowPath);
            this.Controls.Add(this.cbSampler);
            this.Controls.Add(this.lblSamplerSelection);
            this.Controls.Add(this.lblFlowPathSelection);
            this.Name = "PrepareSamplerControl";
            this.ResumeLayout(false);
        }
        private System.Windows.Forms.ComboBox cbSampler;
        private System.Windows.Forms.Label lblSamplerSelection;
        private System.Windows.Forms.ComboBox cbFlowPath;
        private System.Windows.Forms.Label lblFlowPathSelection;
        /// <summary>
        /// Backing field of ValidState. Assign through the property so that change notifications
        /// are sent.
        /// </summary>
        private bool mValidState = false;
        private System.ComponentModel.IContainer components = null;

        #endregion

    }
}
