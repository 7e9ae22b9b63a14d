using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    /// <summary>
    /// Control for manual command line entry to LC driver modules.
    /// </summary>
    [Description("Control for manual command line entry to LC driver modules.")]
    public partial class CommandLine : UserControl
    {

        #region Data 

        /// <summary>
        /// Sender if no Control 
        /// </summary>
        private IO.IxteVexDevDrv mLCDriver = null;

        /// <summary>
        /// Command redirect to this component 
        /// </summary>
        private Agilent.LabDeviceToolkit.IO.LC1100Module mModuleFilter = null;


        #endregion

        /// <summary>
        /// Occurs when [command send] user press button [Send]. 
        /// </summary>
        [Category("Property Changed")]
        [Description("Raised when e sent a command.")]
        public event EventHandler<CommandSendEventArgs> CommandSend;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLine"/> class.
        /// </summary>
        public CommandLine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The device.</value>
        public IO.IxteVexDevDrv DeviceDriver
        {
            set
            {
                this.mLCDriver = value;
            }
        }

        /// <summary>
        /// Sets the filter. This only show that module content data
        /// </summary>
        /// <param name="module">The module.</param>
        public void SetFilter(Agilent.LabDeviceToolkit.IO.LC1100Module module)
        {
            this.mModuleFilter = module;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // A click does nothing until both the driver and a module filter are set.
            if (mModuleFilter != null && mLCDriver != null)
            {
                try
                {
                    // The command goes only to the filtered module. Only ArgumentNullException is
                    // swallowed, and then the command is not added to history and no event is
                    // raised.
                    var reply = mLCDriver.Send(mModuleFilter, this.cbCommand.Text);
                    // Each successful send goes to the top of the history, even if the same text
                    // is already there.
                    cbCommand.Items.Insert(0,cbCommand.Text);
                    if (this.CommandSend != null)
                    {
                        this.CommandSend(this, new CommandSendEventArgs(reply, string.Empty));
                    }
                }
                catch (ArgumentNullException)
                {
                }
            }
        }

        private void cbCommand_KeyUp(object sender, KeyEventArgs e)
        {
            // PerformClick does nothing while the button is disabled, so Return with empty text
            // sends nothing.
            if (e.KeyCode == Keys.Return)
            {
                this.btnSend.PerformClick();
            }
        }

        private void cbCommand_TextChanged(object sender, EventArgs e)
        {
            this.btnSend.Enabled = !string.IsNullOrEmpty(this.cbCommand.Text);
        }

    }
}
