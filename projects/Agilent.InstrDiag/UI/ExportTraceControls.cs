/*
 * Three wizard pages that work on an ExportTraceConfiguration in place: contact fields in text
 * boxes, system information sections as one check box each, and a report's settings control under
 * an on/off check box. For the first two pages, the Configuration setter loads the controls from
 * the object, and from then on each edit writes straight back into it. While no configuration is
 * set, edits change only the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// The wizard page that asks for the contact (name, company, phone, e-mail, comment) when no
    /// system report carries it.
    /// </summary>
    public class ExportTraceContactInformationUI : UserControl
    {
        /// <summary>
        /// Box i matches labels[i] in the constructor and case i in Store, so the three must keep
        /// the same order.
        /// </summary>
        private readonly TextBox[] boxes = new TextBox[5];
        private ExportTraceConfiguration configuration;

        public ExportTraceContactInformationUI()
        {
            string[] labels = { "Name", "Company", "Phone", "E-mail", "Comment" };
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(8, 12 + i * 28), AutoSize = true });
                // Each label sits 4 pixels below its box's top, one row every 28 pixels, so row 2
                // (Phone) has its label at y 68 and its box at y 64. The name drops the hyphen,
                // giving "tbEmail".
                boxes[i] = new TextBox { Location = new Point(100, 8 + i * 28), Width = 300, Name = "tb" + labels[i].Replace("-", string.Empty) };
                // The loop variable is copied so each handler keeps its own index rather than
                // sharing one variable.
                int index = i;
                boxes[i].TextChanged += (s, e) => Store(index);
                Controls.Add(boxes[i]);
            }
            boxes[4].Multiline = true;
            boxes[4].Height = 80;
            Dock = DockStyle.Fill;
        }

        public ExportTraceConfiguration Configuration
        {
            get { return configuration; }
            set
            {
                // Cleared first so the TextChanged events raised while the boxes are filled do not
                // write the new values into the configuration that was set before. A null value
                // leaves the boxes' text as it was.
                configuration = null;
                if (value != null)
                {
                    boxes[0].Text = value.ContactName;
                    boxes[1].Text = value.ContactCompany;
                    boxes[2].Text = value.ContactPhone;
                    boxes[3].Text = value.ContactEmail;
                    boxes[4].Text = value.ContactComment;
                }
                configuration = value;
            }
        }

        private void Store(int index)
        {
            if (configuration == null)
            {
                return;
            }
            string text = boxes[index].Text;
            switch (index)
            {
                case 0: configuration.ContactName = text; break;
                case 1: configuration.ContactCompany = text; break;
                case 2: configuration.ContactPhone = text; break;
                case 3: configuration.ContactEmail = text; break;
                default: configuration.ContactComment = text; break;
            }
        }
    }

    /// <summary>
    /// The wizard page that picks the sections of the system information file, a check box each.
    /// </summary>
    public class ExportTraceSystemInformation : UserControl
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
        private ExportTraceConfiguration configuration;

        public ExportTraceSystemInformation()
        {
            Controls.Add(panel);
            foreach (SystemInformationReader.InformationType type in Enum.GetValues(typeof(SystemInformationReader.InformationType)))
            {
                SystemInformationCheckBox box = new SystemInformationCheckBox { Section = type, Text = type.ToString(), AutoSize = true, Checked = true };
                box.CheckedChanged += (s, e) =>
                {
                    if (configuration == null)
                    {
                        return;
                    }
                    // Removing before adding means a box that is checked again leaves its section
                    // in the set once, not twice. Unchecking just removes it.
                    configuration.SystemInformationTypes.Remove(box.Section);
                    if (box.Checked)
                    {
                        configuration.SystemInformationTypes.Add(box.Section);
                    }
                };
                panel.Controls.Add(box);
            }
        }

        public ExportTraceConfiguration Configuration
        {
            get { return configuration; }
            set
            {
                // Stored before the boxes are set, so any box whose state changes rewrites its own
                // section, which already matches. Boxes whose state stays the same raise no event.
                configuration = value;
                if (value != null)
                {
                    foreach (SystemInformationCheckBox box in panel.Controls)
                    {
                        box.Checked = value.SystemInformationTypes.Contains(box.Section);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the configuration control of one report in the wizard, with a check box that
    /// switches the report on or off.
    /// </summary>
    public class SystemReportConfigurationUIHost : UserControl
    {
        private readonly CheckBox activation = new CheckBox { Dock = DockStyle.Top, Text = "Include this report", Checked = true };
        private readonly Panel content = new Panel { Dock = DockStyle.Fill, AutoScroll = true };

        public event EventHandler ActiveChanged;

        public SystemReportConfigurationUIHost()
        {
            Controls.Add(content);
            // The check box is added after the panel so that, with WinForms docking, it takes the
            // top strip first and the filled panel gets the space below it.
            Controls.Add(activation);
            activation.CheckedChanged += (s, e) =>
            {
                // Disabling the panel disables the report's settings control with it, and
                // listeners learn of the change through ActiveChanged.
                content.Enabled = activation.Checked;
                ActiveChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public bool Active
        {
            get { return activation.Checked; }
            set { activation.Checked = value; }
        }

        public bool ActivationCheckBoxVisible
        {
            get { return activation.Visible; }
            set { activation.Visible = value; }
        }

        /// <summary>
        /// Shows the report's configuration control under the given name.
        /// </summary>
        public void AddConfigurationUI(string name, Control configurationUI)
        {
            configurationUI.Name = name;
            configurationUI.Dock = DockStyle.Fill;
            content.Controls.Add(configurationUI);
        }
    }
}
