/*
 * Lets the user pick one LC1100Module from a list in a modal UICustomMessageBox. Modules fills a
 * drop-down list with each module's ModuleUniqueIdentifier in list order, so combo index i maps
 * back to _modules[i]. DeviceDriver can supply that list and enables an Identify button that sends
 * "IDN" to the highlighted module. ShowDialog puts the combo box and button into a fresh form each
 * time and writes SelectedModule only on OK. Both controls live until Dispose and keep their
 * selection between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class ModuleSelectionBox: Component
    {
        /// <summary>
        /// When non-null, ShowDialog shows the Identify button, and the driver's module list is
        /// used if none was given.
        /// </summary>
        private IxteVexDevDrv _deviceDriver;
        private List<LC1100Module> _modules;
        private LC1100Module _selectedModule;
        private string _description;
        private string _prompt;
        private string _caption;

        private ComboBox _moduleComboBox;

        private Button _identifyButton;
        
        public IxteVexDevDrv DeviceDriver 
        { 
            get 
            {
                return _deviceDriver;
            }
            set
            {
                _deviceDriver = value;
                // A Modules list already set is kept. Assigning null leaves Modules as it is.
                if (_modules == null && _deviceDriver != null)
                {
                    Modules = _deviceDriver.Modules;
                }
            }
        }

        public List<LC1100Module> Modules
        {
            get
            {
                return _modules;
            }
            set
            {
                _modules = value;
                // With a null list the combo ends up empty. A selection made earlier through
                // SelectedModule is lost by the refill and is not reapplied.
                _moduleComboBox.Items.Clear();
                if (_modules != null)
                {
                    // Items are cleared and refilled in list order, so combo index i matches
                    // _modules[i] after every assignment.
                    foreach (LC1100Module module in _modules)
                    {
                        _moduleComboBox.Items.Add(module.ModuleUniqueIdentifier);
                    }
                }
            }
        }

        public LC1100Module SelectedModule
        {
            get
            {
                return _selectedModule;
            }
            set 
            {
                _selectedModule = value;
                if (_selectedModule != null)
                {
                    try
                    {
                        // The combo is matched by identifier string. _selectedModule is stored
                        // even if the combo cannot show it, and any exception from the combo is
                        // ignored.
                        _moduleComboBox.SelectedItem = _selectedModule.ModuleUniqueIdentifier;
                    }
                    catch { }
                }
                else
                {
                    // With no selection, ShowDialog preselects the first entry.
                    _moduleComboBox.SelectedItem = null;
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public string Prompt
        {
            get
            {
                return _prompt;
            }
            set
            {
                _prompt = value;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }

        /// <summary>
        /// The controls are built once here. DropDownList limits the choice to the listed
        /// identifiers.
        /// </summary>
        public ModuleSelectionBox()
        {
            _selectedModule = null;

            _moduleComboBox = new ComboBox();
            _moduleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            
            _identifyButton = new Button();
            _identifyButton.Text = "Identify";
            _identifyButton.AutoSize = true;
            _identifyButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _identifyButton.Click += new EventHandler(_identifyButton_Click);

            _description = "There is more than one module available that might be used to continue with the current action.";
            _prompt = "Please choose which module to take for further processing:";
            _caption = "Module Selection";

            
        }

        void _identifyButton_Click(object sender, EventArgs e)
        {
            if (_deviceDriver != null && _modules != null && _moduleComboBox.SelectedItem != null)
            {
                // SelectedIndex indexes _modules directly, which holds because Modules fills the
                // combo in list order.
                _deviceDriver.Send(_modules[_moduleComboBox.SelectedIndex], "IDN");
            }
        }

        /// <summary>
        /// Returns the form's result. SelectedModule changes only when the result is OK.
        /// </summary>
        public DialogResult ShowDialog()
        {
            UICustomMessageBox f = new UICustomMessageBox();

            // Form title
            f.Text = _caption;
            
            // Description (note)
            f.Note = _description;

            // Prompt
            Label lbl = new Label();
            lbl.Text = _prompt;
            lbl.AutoSize = true;
            lbl.Padding = new Padding(0, 10, 0, 5);
            f.AddControl(1, 0, lbl);

            // Module list
            Panel pnl = new Panel();
            f.AddControl(2, 0, pnl);

            // The panel spans the message box's customizable area as sized after the panel is
            // added, and is one combo box tall.
            pnl.Width = f.CustomizableAreaCurrentSize.Width;
            pnl.Height = _moduleComboBox.Height;

            // "Identify" button
            if (_deviceDriver != null)
            {
                _identifyButton.Dock = DockStyle.Right;
                pnl.Controls.Add(_identifyButton);

                // The button docks right and the combo takes the rest, less a 3-pixel gap: a
                // 400-pixel panel with a 60-pixel button gives a 337-pixel combo.
                _moduleComboBox.Width = pnl.ClientSize.Width - _identifyButton.Width - 3;
            }
            else
            {
                _moduleComboBox.Width = pnl.ClientSize.Width;
            }

            // Combo-box list
            pnl.Controls.Add(_moduleComboBox);

            _moduleComboBox.Focus();

            // Width of the entire dialog
            f.Width = 450;

            // Preselects the first module, so OK on an untouched dialog picks _modules[0]. With no
            // items the index stays -1.
            if (_moduleComboBox.SelectedIndex < 0 && _moduleComboBox.Items.Count > 0)
            {
                _moduleComboBox.SelectedIndex = 0;
            }

            DialogResult result = f.ShowDialog();

            if (result == DialogResult.OK)
            {
                // Maps the chosen row back to its module through the shared order.
                _selectedModule = _modules[_moduleComboBox.SelectedIndex];
            }

            // The form goes; the combo box and button stay for the next call until Dispose.
            pnl.Controls.Clear();
            f.Dispose();
            return result;
        }

        /// <summary>
        /// Releases the reused combo box and button, which no form disposes because ShowDialog
        /// detaches them first.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _moduleComboBox.Dispose();
                _identifyButton.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
