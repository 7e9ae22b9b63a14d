using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// A user control that holds a list of column names, a set of check boxes 
    /// and the selected values.
    /// </summary>
    public class MultiCheck : UserControl
    {
        private List<string> columns;
        private Dictionary<int, CheckBox> checkBoxes;
        private Dictionary<int, int> selected;
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiCheck"/> class.
        /// </summary>
        public MultiCheck()
        {
            // InitializeComponent only sets scaling, name and size and adds no child controls, so
            // the control starts empty.
            InitializeComponent();
            columns = new List<string>();
        }

        /// <summary>
        /// For internal use!
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so here only the base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MultiCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MultiCheck";
            this.Size = new System.Drawing.Size(837, 426);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
