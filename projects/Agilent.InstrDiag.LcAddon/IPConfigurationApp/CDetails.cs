using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// This control contains the table of all content to be presented in the view
    /// </summary>
    internal partial class CDetails : UserControl
    {
        #region properites

        public event EventHandlerInputValid SettingsModifiedChanged;

        private CModuleConfiguration SettingsCurrent { get; set; }

        private CModuleConfiguration SettingsModified { get; set; }

        public NetworkAddressDetails CurrentNetworkSettings => SettingsCurrent.NetworkDetails;

        public NetworkAddressDetails ModifiedNetworkSettings => SettingsModified.NetworkDetails;

        #endregion properites

        #region setup

        public CDetails( string friendlyName, NetworkInfo networkInfo, bool showHostname)
        {
            InitializeComponent();
            Setup( friendlyName, networkInfo, showHostname);
        }

        /// <summary>
        /// Builds the view with the stored settings and, if they can be changed, the settings to be modified.
        /// For read only settings the info text is shown instead of the modifiable settings.
        /// </summary>
        /// <param name="friendlyName"></param>
        /// <param name="networkInfo"></param>
        /// <param name="showHostname"></param>
        internal void Setup(string friendlyName, NetworkInfo networkInfo, bool showHostname)
        {
            Control readonlyArea = null;

            // The title says stored and active for read-only settings, stored otherwise.
            var detailsCurrent = string.Format(IPConfigStrings.DetailsCurrent, networkInfo.ReadOnly ? IPConfigStrings.DetailsStoredActive : IPConfigStrings.DetailsStored, friendlyName);
            this.SettingsCurrent = new CModuleConfiguration( detailsCurrent, readOnly: true, networkDetails: networkInfo.NetworkDetails, showDipSwitches: true, showHostName: showHostname);
            if ( networkInfo.ReadOnly )
            {
                // In read-only mode the second row shows the info text, and SettingsModified stays
                // null.
                readonlyArea = new TextBox() {Text = "\r\n" + networkInfo.Info, AutoSize = true, Dock = DockStyle.Fill, BackColor = System.Drawing.Color.LightGoldenrodYellow, WordWrap= true, Multiline = true };
            }
            else
            {
                var detailsModified = string.Format(IPConfigStrings.DetailsModifed, friendlyName);
                // The editable copy starts from the current settings control.
                SettingsModified = new CModuleConfiguration(detailsModified, readOnly: false, SettingsCurrent, showHostname);
                if (SettingsModified != null)
                    SettingsModified.TCPIPPropertyChanged += SettingsModified_TCPIPPropertyChanged;
                readonlyArea = SettingsModified;
            }

            TableLayoutPanel pnlTableLayout = new TableLayoutPanel();
            Controls.Add(pnlTableLayout);

            // The Padding struct is copied, changed and assigned back, because setting a member on
            // the property directly would not compile.
            Padding current = SettingsCurrent.Margin;
            current.Top = 30;
            SettingsCurrent.Margin = current;

            pnlTableLayout.Dock = DockStyle.Fill;
            pnlTableLayout.Controls.Add(this.SettingsCurrent, column: 0, row: 0);
            pnlTableLayout.Controls.Add(readonlyArea, column: 0, row: 1);
          
        }




        /// <summary>
        /// The DiP settings arrive asynchron after the UI has been build. Then the UI has to be updated to reflect the correct info.
        /// </summary>
        /// <param name="dipSetting"></param>
        internal void SetDipSetting(string dipSetting)
        {
            // Invoked when called from another thread. If the control is already disposed or has
            // no handle, the setting is dropped and nothing is updated.
            if( this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action(() => { SetDipSetting(dipSetting); }));
                    return;
                }
                catch (System.ObjectDisposedException)
                {
                    return;
                }
                catch (System.InvalidOperationException)
                {
                    return;
                }
            }
            SettingsCurrent.SetDipSetting(dipSetting);
        }

        #endregion setup



        #region event and notification 

        /// <summary>
        /// We are interested in changes when the ModifiedSettingscontrol for TCP/IP has changed, as this will guide the 
        /// availabilty of the save button for writing (since reload is always allowed)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingsModified_TCPIPPropertyChanged(object sender, ValidEventArgs e)
        {
            // route the event to the main dialog
            SettingsModifiedChanged?.Invoke(sender, e);
        }

        #endregion event and notification



        #region IDispose implementionation

        protected override void Dispose(bool disposing)
        {
            // SettingsCurrent is disposed only when an editable area exists, so in read-only mode
            // it is left to the container's own disposal.
            if (SettingsModified != null)
            {
                SettingsCurrent.Dispose();
                SettingsModified.TCPIPPropertyChanged -= SettingsModified_TCPIPPropertyChanged;
                SettingsModified.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion IDispose implementionation
        #region helper

        /// <summary>
        /// In the review case, the modified information are not editable. Therefore we call OverwriteReadOnly with reviewMode = true and make
        /// it available for the customer.
        /// </summary>
        /// <param name="reviewMode"></param>
        public void ActivateReviewMode(bool reviewMode)
        {
            // Does nothing in read-only mode, where no editable area exists.
            if( SettingsModified != null)
            {
                SettingsModified.OverwriteReadOnly(reviewMode);
            }
        }


        #endregion helper
    }
}
