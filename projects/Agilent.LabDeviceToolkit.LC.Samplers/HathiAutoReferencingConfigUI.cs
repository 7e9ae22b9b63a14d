/*
 * Offers a choice of calibration kind through three radio buttons. CalibrationKind reads the first
 * checked button in a fixed order, and writes by setting each button's Checked state.
 * EnforcedCalibrationKind stores a required kind, checks it, and then enables only the checked
 * button; Undefined re-enables all three. The constructor applies the default kind first, so an
 * enforced kind set afterwards overrides that default.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Lets the operator choose how the fraction collector's auto referencing calibrates: with the
    /// calibration plate, with tubes only, or the needle only. An enforced kind is chosen for him
    /// and the other kinds are not offered; without one the given default is preselected.
    /// </summary>
    public class HathiAutoReferencingConfigUI : UserControl
    {
        private readonly RadioButton withCalibrationPlateRadioButton;
        private readonly RadioButton tubesOnlyRadioButton;
        private readonly RadioButton needleCalibrationOnlyRadioButton;
        /// <summary>
        /// Starts as Undefined, so every button stays enabled until a kind is enforced.
        /// </summary>
        private CalibrationKindType enforcedCalibrationKind = CalibrationKindType.Undefined;

        /// <summary>How the auto referencing calibrates.</summary>
        public enum CalibrationKindType
        {
            Undefined,
            WithCalibrationPlate,
            TubesOnly,
            NeedleCalibrationOnly
        }

        public HathiAutoReferencingConfigUI(CalibrationKindType defaultCalibrationKind)
        {
            this.withCalibrationPlateRadioButton = new RadioButton { Name = "withCalibrationPlateRadioButton", Text = "With calibration plate", Location = new Point(8, 8), AutoSize = true };
            this.tubesOnlyRadioButton = new RadioButton { Name = "tubesOnlyRadioButton", Text = "Tubes only", Location = new Point(8, 34), AutoSize = true };
            this.needleCalibrationOnlyRadioButton = new RadioButton { Name = "needleCalibrationOnlyRadioButton", Text = "Needle calibration only", Location = new Point(8, 60), AutoSize = true };
            this.Controls.AddRange(new Control[] { this.withCalibrationPlateRadioButton, this.tubesOnlyRadioButton, this.needleCalibrationOnlyRadioButton });
            // Fixed size that fits the three buttons placed 26 pixels apart from the top.
            this.Size = new Size(260, 86);
            // Passing Undefined leaves no button checked, and the getter then returns Undefined.
            this.CalibrationKind = defaultCalibrationKind;
        }

        /// <summary>The kind that must be used; Undefined lets the operator choose.</summary>
        public CalibrationKindType EnforcedCalibrationKind
        {
            get
            {
                return this.enforcedCalibrationKind;
            }

            set
            {
                this.enforcedCalibrationKind = value;
                // Enforcing Undefined keeps the current choice and only re-enables the buttons.
                if (value != CalibrationKindType.Undefined)
                {
                    // The kind must be checked before the loop runs, because the loop keeps
                    // enabled only the button that is checked at that moment.
                    this.CalibrationKind = value;
                }

                foreach (RadioButton radioButton in new[] { this.withCalibrationPlateRadioButton, this.tubesOnlyRadioButton, this.needleCalibrationOnlyRadioButton })
                {
                    // Example: enforcing TubesOnly checks "Tubes only" and leaves it enabled,
                    // while the other two buttons are disabled. With Undefined, all three are
                    // enabled.
                    radioButton.Enabled = value == CalibrationKindType.Undefined || radioButton.Checked;
                }
            }
        }

        /// <summary>The kind chosen.</summary>
        public CalibrationKindType CalibrationKind
        {
            get
            {
                // Buttons are tested in the order plate, tubes, needle, and the first checked one
                // decides the kind.
                if (this.withCalibrationPlateRadioButton.Checked)
                {
                    return CalibrationKindType.WithCalibrationPlate;
                }

                if (this.tubesOnlyRadioButton.Checked)
                {
                    return CalibrationKindType.TubesOnly;
                }

                // When no button is checked, the result is Undefined.
                return this.needleCalibrationOnlyRadioButton.Checked ? CalibrationKindType.NeedleCalibrationOnly : CalibrationKindType.Undefined;
            }

            // Each button is assigned explicitly, so the result does not depend on automatic radio
            // grouping, and Undefined unchecks all three.
            private set
            {
                this.withCalibrationPlateRadioButton.Checked = value == CalibrationKindType.WithCalibrationPlate;
                this.tubesOnlyRadioButton.Checked = value == CalibrationKindType.TubesOnly;
                this.needleCalibrationOnlyRadioButton.Checked = value == CalibrationKindType.NeedleCalibrationOnly;
            }
        }
    }
}
