/*
 * Keeps a text box and a drop-down bed location selector in step for a Hathi sampler location.
 * Typed text is parsed either as a drawer location (text starting with "D", any case) or as a
 * reference vial location, and the result is pushed into the selector. Selector changes flow back
 * through HandleSelectedItemChanged, which rewrites the text. Whether a location is valid is held
 * only as the error provider's message on the edit panel. SelectionChanged is raised after every
 * text change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HathiLocationEditBox : DropDownEditControlBase
    {
        private BedLocationSelectorForm dropDownForm;

        public event EventHandler SelectionChanged;

        public HathiLocationEditBox()
        {
            InitializeComponent();

            // A negative padding draws the error icon over the edit panel instead of beside it.
            errorProvider.SetIconPadding(editPanel, -18);

            this.dropDownForm = new BedLocationSelectorForm();
            // The same form is given to the base class as its drop-down, while the typed field
            // gives access to BedLocationSelector.
            this.DropDownForm = this.dropDownForm;

            this.textBox1.TextChanged += delegate(Object a, EventArgs b)
            {
                // if not starting with "D"
                if (!textBox1.Text.ToUpper().StartsWith("D"))
                {
                    // parse as a reference vial location
                    var rvLocation = HathiDevice.ReferenceVialPosition.FromLocationString(textBox1.Text);

                    // check for errors
                    if (rvLocation == null)
                    {
                        // A null result means the text could not be parsed at all, which gets a
                        // different message from a parsed but unusable location.
                        errorProvider.SetError(editPanel, Strings.BedLocationParserError);
                    }
                    else
                    {
                        // A parsed vial still shows an error when reference vials are hidden or
                        // the vial is not valid.
                        if (this.IsReferenceVialsAllowed && rvLocation.IsValid)
                            errorProvider.SetError(editPanel, String.Empty);
                        else
                            errorProvider.SetError(editPanel, Strings.BedLocationInvalid);

                        // update the dropdown location
                        this.dropDownForm.BedLocationSelector.PropertyChanged -= BedLocationSelector_PropertyChanged;
                        // The handler is detached around this call so the selection change cannot
                        // run HandleSelectedItemChanged and overwrite the text being typed.
                        this.dropDownForm.BedLocationSelector.SetCurrentSelection(rvLocation);
                        this.dropDownForm.BedLocationSelector.PropertyChanged += BedLocationSelector_PropertyChanged;
                    }
                }
                else
                {
                    int dr, ra, bu, ro, co;
                    bool isLinear;

                    if (HathiDevice.UnitLocation.ParseDrawerLocation(textBox1.Text, out dr, out ra, out bu, out ro, out co, out isLinear))
                    {
                        this.Text = HathiDevice.UnitLocation.GetDrawerNotationString(dr, ra, bu, ro, co, '?', isLinear);

                        // update the dropdown location
                        dropDownForm.BedLocationSelector.PropertyChanged -= BedLocationSelector_PropertyChanged;
                        // The handler is detached here too, so HandleSelectedItemChanged is called
                        // directly when the selector accepts the location. It rewrites the text,
                        // which can run this TextChanged handler again if the new text differs.
                        if (dropDownForm.BedLocationSelector.SetCurrentSelection(dr, ra, bu, ro, co, isLinear))
                            HandleSelectedItemChanged(textBox1);
                        else
                            errorProvider.SetError(editPanel, Strings.BedLocationInvalid);
                        dropDownForm.BedLocationSelector.PropertyChanged += BedLocationSelector_PropertyChanged;
                    }
                    else
                    {
                        errorProvider.SetError(editPanel, Strings.BedLocationParserError);
                    }
                }

                // This runs whether or not the text was valid, so subscribers should check
                // IsValidLocation.
                if (SelectionChanged != null)
                    SelectionChanged(this, new EventArgs());
            };

            dropDownForm.BedLocationSelector.PropertyChanged += BedLocationSelector_PropertyChanged;
            dropDownForm.CloseButtonClick += delegate(Object a, EventArgs b)
                {
                    dropDownButton.Checked = false;
                };
        }

        /// <summary>
        /// Only the listed property names rebuild the text. Other notifications are ignored.
        /// </summary>
        void BedLocationSelector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedRow":
                case "SelectedColumn":
                case "SelectedUnit":
                case "SelectedReferenceVial":
                case "IsValidSelection":
                case "IsReferenceVialSelected":
                    HandleSelectedItemChanged(sender);
                    break;
            }
        }

        public HathiDevice Device
        {
            get
            {
                return dropDownForm.Device;
            }
            set
            {
                dropDownForm.Device = value;
            }
        }
        public TextBox TextBox { get { return this.textBox1; } }

        public HathiBedLocationSelector BedLocationSelector { get { return dropDownForm.BedLocationSelector; } }

        /// <summary>
        /// An empty or missing error message means valid.
        /// </summary>
        public bool IsValidLocation
        {
            get
            {
                // valid when no error is shown for the edit panel
                return String.IsNullOrEmpty(errorProvider.GetError(editPanel));
            }
        }

        public bool IsReferenceVialsAllowed
        {
            // The getter reads the selector's flag but the setter writes the form's flag. The
            // getter returns false while the form is null.
            get { return (dropDownForm != null && dropDownForm.BedLocationSelector.ShowReferenceVials); }
            set { dropDownForm.ShowReferenceVials = value; }
        }

        public bool SetCurrentSelectionFromDevice()
        {
            return dropDownForm.BedLocationSelector.SetCurrentSelectionFromDevice();
        }

        public bool SelectFirstBedLocation()
        {
            return dropDownForm.BedLocationSelector.SelectFirstBedLocation();
        }

        public bool SelectFirstReferenceVial()
        {
            return dropDownForm.BedLocationSelector.SelectFirstReferenceVial();
        }

        /// <summary>
        /// On a bad selection, the text is replaced with a placeholder only when the change came
        /// from the selector. This leaves the user's typed text alone.
        /// </summary>
        private void HandleSelectedItemChanged(object sender)
        {
            if (dropDownForm.BedLocationSelector.IsReferenceVialSelected)
            {
                if (dropDownForm.BedLocationSelector.SelectedReferenceVial == null)
                {
                    errorProvider.SetError(editPanel, "Invalid location");
                    if (sender != this.textBox1)
                        this.textBox1.Text = "?";
                }
                else
                {
                    errorProvider.SetError(editPanel, String.Empty);
                    this.textBox1.Text = dropDownForm.BedLocationSelector.SelectedReferenceVial.ToString();
                }
            }
            else
            {
                HathiDevice.UnitType unitType;
                int row, column;
                if (!dropDownForm.BedLocationSelector.TryGetCurrentSelection(out unitType, out row, out column))
                {
                    errorProvider.SetError(editPanel, "Invalid location");
                    // The placeholder uses -1 for drawer, rack and unit, but keeps the row and
                    // column that the selector reported.
                    if (unitType == null && sender != this.textBox1)
                        this.textBox1.Text = HathiDevice.UnitLocation.GetDrawerNotationString(-1, -1, -1, row, column, '?', false);
                }
                else
                {
                    errorProvider.SetError(editPanel, String.Empty);
                    var unitString = HathiDevice.UnitLocation.GetDrawerNotationString(
                        unitType.Drawer, unitType.Rack, unitType.UnitNumber, row, column, '?', unitType.IsLinearAddressed);
                    this.textBox1.Text = unitString;
                }
            }
        }
    }
}
