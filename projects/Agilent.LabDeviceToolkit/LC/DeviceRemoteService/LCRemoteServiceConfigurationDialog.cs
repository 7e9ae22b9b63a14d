/*
 * Lets the user pick one of the data source's configurable remote services in a drop-down and
 * choose which devices are clustered as its servers, then writes that choice back through
 * SetConfiguration or ClearConfiguration. Assigning DataSource fills the combo box and selects the
 * first entry, which makes comboBox1_SelectedIndexChanged rebuild the clustering control from
 * ConfiguredServers and PossibleServers. Edits in the clustering control raise PropertyChanged,
 * which enables the save button. Saving runs from that button, from the control's own save event,
 * or on closing when the user answers Yes. The dialog's Modified flag is set here only after a
 * successful save.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;


namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    public partial class LCRemoteServiceConfigurationDialog : Form
    {
        #region Public Properties
        /// <summary>
        /// Returns an empty string when nothing is selected. The setter selects the first item
        /// whose ServiceName equals the value; if none matches, the current selection is left as it
        /// was.
        /// </summary>
        public string SelectedServiceName 
        {
            get
            {
                if (this.comboBox1.SelectedItem == null)
                {
                    return "";
                }
                return ((ComboBoxItem)comboBox1.SelectedItem).ServiceName;
            }
            set
            {
                foreach (ComboBoxItem item in comboBox1.Items)
                {
                    if (item.ServiceName.Equals(value))
                    {
                        comboBox1.SelectedItem = item;
                        break;
                    }
                }
            }
        }
            
        public string Title
        {
            get
            {
                return clusteringControl1.Title;
            }
            set
            {
                clusteringControl1.Title = value;
            }
        }

        public string SubTitle
        {
            get
            {
                return clusteringControl1.SubTitle;
            }
            set
            {
                clusteringControl1.SubTitle = value;
            }
        }

        LCRemoteService _dataSource;
        /// <summary>
        /// Setting clears the combo box first, so assigning null leaves it empty. Each entry keeps
        /// the service name plus the name from LookupServiceUserName, which ToString shows in the
        /// list. Selecting index 0 raises SelectedIndexChanged, which builds the cluster view for
        /// that service.
        /// </summary>
        public LCRemoteService DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                comboBox1.Items.Clear();
                _dataSource = value;
                if (_dataSource != null)
                {
                    foreach (string item in _dataSource.ConfigurableRemoteServices)
                    {
                        comboBox1.Items.Add(new ComboBoxItem(item, _dataSource.LookupServiceUserName(item)));
                    }
                    if (comboBox1.Items.Count > 0)
                    {
                        comboBox1.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// The getter reads only the combo box, while the setter shows or hides panel2 together
        /// with it.
        /// </summary>
        public bool ShowRemoteServiceSelectionBox
        {
            get
            {
                return this.comboBox1.Visible;
            }
            set
            {
                this.panel2.Visible = value;
                this.comboBox1.Visible = value;
            }
        }

        /// <summary>
        /// Set to true by SaveClusterConfiguration on success, so a caller can tell after the
        /// dialog closes whether any configuration was written.
        /// </summary>
        bool _modified = false;
        public bool Modified
        {
            get { return _modified; }
            set 
            { 
                _modified = value; 
            }
        }
        #endregion

        /// <summary>
        /// Clears the designer's placeholder title and subtitle; callers supply their own through
        /// Title and SubTitle.
        /// </summary>
        public LCRemoteServiceConfigurationDialog()
        {
            InitializeComponent();
            clusteringControl1.Title = "";
            clusteringControl1.SubTitle = "";
        }

        #region Event Handling
        /// <summary>
        /// The PropertyChanged handler is detached while the view is rebuilt, so Reset, AddDevice
        /// and DoClusterDevice cannot re-enable the save button. The button starts disabled because
        /// a freshly loaded view has no unsaved edits.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            clusteringControl1.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(clusteringControl1_PropertyChanged);
            this.button2.Enabled = false;
            // A temporary service for this instrument's own identifier only supplies the picture
            // shown for the cluster master.
            LCRemoteService dummyService = new LCRemoteService(_dataSource.Instrument, _dataSource.UniqueIdentifier);

            clusteringControl1.Reset();
            clusteringControl1.SetClusterMaster(_dataSource.UniqueIdentifier, dummyService.Picture);
            ComboBoxItem item = this.comboBox1.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                Image image = null;
                if (_dataSource.ConfiguredServers.ContainsKey(item.ServiceName))
                {
                    // Devices already configured for the service are added and clustered.
                    // Identifiers containing ':' get a picture from a temporary LCRemoteService;
                    // the rest, and any whose picture is null, use the overload taking 0.
                    foreach (string storedUniqueID in _dataSource.ConfiguredServers[item.ServiceName])
                    {
                        image = null;
                        if (storedUniqueID.Contains(':'))
                        {
                            LCRemoteService dummyService2 = new LCRemoteService(_dataSource.Instrument, storedUniqueID);
                            if (dummyService2 != null && dummyService2.Picture != null)
                            {
                                image = dummyService2.Picture;
                            }

                        }


                        if (image != null)
                        {
                            clusteringControl1.AddDevice(storedUniqueID, image);
                        }
                        else
                        {
                            clusteringControl1.AddDevice(storedUniqueID, 0);
                        }

                        clusteringControl1.DoClusterDevice(storedUniqueID);
                    }
                }
                if (_dataSource.PossibleServers.ContainsKey(item.ServiceName))
                {
                    foreach (string possibleUniqueID in _dataSource.PossibleServers[item.ServiceName])
                    {
                        image = null;
                        // Possible servers that were already added as configured are skipped, so
                        // each device appears once; these are added without being clustered.
                        if (clusteringControl1.FindClusterItem(possibleUniqueID) == null)
                        {
                            if (possibleUniqueID.Contains(':'))
                            {
                                LCRemoteService dummyService2 = new LCRemoteService(_dataSource.Instrument, possibleUniqueID);
                                if (dummyService2 != null && dummyService2.Picture != null)
                                {
                                    image = dummyService2.Picture;
                                }

                            }
                            if (image != null)
                            {
                                clusteringControl1.AddDevice(possibleUniqueID, image);
                            }
                            else
                            {
                                clusteringControl1.AddDevice(possibleUniqueID, 0);
                            }
                        }
                    }
                }
            }

            // Subscribe to event after updating the data
            clusteringControl1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(clusteringControl1_PropertyChanged);

        }

        private void clusteringControl1_SaveButtonPressed(object sender, EventArgs e)
        {
            SaveClusterConfiguration();
        }

        /// <summary>
        /// Builds a semicolon-separated list of the clustered module identifiers; for example,
        /// items "A:1" and "B:2" give "A:1;B:2". An empty cluster calls ClearConfiguration instead.
        /// A non-empty reply is treated as an error and shown in red, and an empty reply means
        /// success.
        /// </summary>
        private void SaveClusterConfiguration()
        {
            IRemoteServiceSetConfiguration service = _dataSource;
            if (service == null)
            {
                return;
            }

            ComboBoxItem item = this.comboBox1.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                if (clusteringControl1.ClusteredItems.Count > 0)
                {
                    string moduleList = "";
                    foreach (LCClusteringControl.ClusterItem temp in this.clusteringControl1.ClusteredItems)
                    {
                        // The first identifier is written without a leading separator.
                        if (string.IsNullOrEmpty(moduleList))
                        {
                            moduleList = temp.ModuleUniqueIdentifier;
                        }
                        else
                        {
                            moduleList += ";" + temp.ModuleUniqueIdentifier;
                        }
                    }
                    ReplyLabel.Text = service.SetConfiguration(item.ServiceName, moduleList);
                }
                else
                {
                    ReplyLabel.Text = service.ClearConfiguration(item.ServiceName);
                }
                if (!string.IsNullOrEmpty(ReplyLabel.Text))
                {
                    ReplyLabel.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    // The handler is detached while the data source refreshes and the control's
                    // Modified flag is cleared; the save button is then disabled explicitly.
                    clusteringControl1.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(clusteringControl1_PropertyChanged);
                    ReplyLabel.Text = Strings.RemoteServiceSuccessfullyUpdatedConfiguration;
                    // Restores the form's own text colour so the success message is not left red
                    // from an earlier error.
                    ReplyLabel.ForeColor = ForeColor; 
                    _dataSource.Refresh();
                    clusteringControl1.Modified = false;
                    clusteringControl1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(clusteringControl1_PropertyChanged);
                    _modified = true;
                    this.button2.Enabled = false;
                }

            }
        }

        /// <summary>
        /// Prompts only when the clustering control holds unsaved edits. Cancel keeps the dialog
        /// open, No closes it and drops the edits, and Yes saves first.
        /// </summary>
        private void LCRemoteServiceConfigurationDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.clusteringControl1.Modified)
            {
                var dialogResult = MessageBox.Show(this, Strings.RemoteServiceConfigDialogDiscardChanges, this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (dialogResult)
                {
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    case DialogResult.Yes:
                        SaveClusterConfiguration();
                        // SaveClusterConfiguration returns nothing, so a failed save is recognised
                        // by the red reply text with the control still modified; closing is then
                        // cancelled so the user can see the error.
                        if (this.clusteringControl1.Modified && ReplyLabel.ForeColor == System.Drawing.Color.Red)
                        {
                            e.Cancel = true;
                        }
                        break;
                    case DialogResult.No:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Clears any earlier success or error message once cluster membership changes, since it no
        /// longer describes the current edits.
        /// </summary>
        private void clusteringControl1_DeviceAddedToCluster(object sender, LCClusteringControl.ClusterItemEventArgs e)
        {
            ReplyLabel.Text = "";
        }

        private void clusteringControl1_DeviceRemovedFromCluster(object sender, LCClusteringControl.ClusterItemEventArgs e)
        {
            ReplyLabel.Text = "";
        }

        private void button2_Click(object sender, EventArgs e)
        {
            SaveClusterConfiguration();
        }

        /// <summary>
        /// Only "ClusteredDevices" changes drive the save button, which follows the control's
        /// Modified flag: enabled while there are unsaved cluster edits, disabled otherwise.
        /// </summary>
        private void clusteringControl1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ClusteredDevices"))
            {
                this.button2.Enabled = this.clusteringControl1.Modified;
            }
        }
        #endregion
    }
}
