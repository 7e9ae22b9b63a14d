/*
 * Hosts a palette tray control bound to a palette container. When automatic commands are on, a
 * click moves a palette between lobby and home. Setting a device swaps the placeholder container
 * for the device's own container. A change to the container's State property is passed on as a
 * PaletteContainerState property change.
 */
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HoudiniTraySelectionControl : HoudiniControl
    {
        private PaletteTrayContainer paletteContainer = null;

        internal bool AutoSendDeviceCommands { get; set; }

        internal SamplerPaletteTrayControl TrayControl { get { return this.samplerPaletteControl; } }

        public PaletteTrayContainer PaletteContainer { get { return this.paletteContainer; } }

        public HoudiniTraySelectionControl()
        {
            InitializeComponent();

            // These lines repeat the designer settings, so the selection rules hold even if
            // designer resources change them.
            samplerPaletteControl.AllowEmptyDrawerSelection = false;
            samplerPaletteControl.AllowMultipleSelection = false;
            samplerPaletteControl.CheckPaletteOnLobby = true;// true to have the control initialized as the palette is on lobby.
            // Gives the tray a local container to show until a device is set.
            Initialize();

            this.AutoSendDeviceCommands = true;// default behavior for the control
            // Clicks are ignored when AutoSendDeviceCommands is false.
            this.samplerPaletteControl.PaletteClicked += (sender, e) =>
            {
                if (!this.AutoSendDeviceCommands)
                    return;

                switch (e.PaletteInformation.State)
                {
                    // OnLobby changes to Home. Home goes back to OnLobby only when no drawer is
                    // checked, so a palette with a checked drawer stays Home. Other states are
                    // left as they are.
                    case PaletteTrayInformation.PaletteTrayState.OnLobby:
                        e.PaletteInformation.State = PaletteTrayInformation.PaletteTrayState.Home;
                        break;
                    case PaletteTrayInformation.PaletteTrayState.Home:
                        if (!samplerPaletteControl.IsAnyDrawerChecked())
                            e.PaletteInformation.State = PaletteTrayInformation.PaletteTrayState.OnLobby;
                        break;
                }
            };// as when we click on the control

        }//end constructor

        private void Initialize()
        {
            houdiniDevice = null;
            paletteContainer = new PaletteTrayContainer();
            this.samplerPaletteControl.PaletteContainer = paletteContainer;
        }

        /// <summary>
        /// The old container is unbound and unsubscribed first, so its State changes no longer
        /// raise events for this control.
        /// </summary>
        protected override void SetDevice(HoudiniDevice value)
        {
            if (houdiniDevice != null)
            {
                samplerPaletteControl.PaletteContainer = null;
                if (paletteContainer != null) 
                {
                    // Removal works with a new delegate instance, because delegates compare equal
                    // by target and method.
                    paletteContainer.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(paletteContainer_PropertyChanged);
                    paletteContainer = null;
                }
            }

            // houdiniDevice is read again after the base call. If it is null, the tray is left
            // with no container.
            base.SetDevice(value);

            if (houdiniDevice != null)
            {
               paletteContainer = houdiniDevice.PaletteContainer;
               samplerPaletteControl.PaletteContainer = paletteContainer;
               // The selection rules are set again after binding the device's container.
               samplerPaletteControl.AllowMultipleSelection = false;
               samplerPaletteControl.AllowEmptyDrawerSelection = false;
               paletteContainer.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(paletteContainer_PropertyChanged);
            }
        }

        /// <summary>
        /// Only the State property is passed on; other property names are ignored.
        /// </summary>
        private void paletteContainer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "State":
                    this.RaisePropertyChanged("PaletteContainerState");
                    break;
            }
        }

    }//end for partial class HoudiniTraySelectionControl

}//end for namespace Agilent.LabDeviceToolkit.LC.Samplers
