namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    partial class StateMachineListView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mStateList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // mStateList
            // 
            this.mStateList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.mStateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.mStateList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mStateList.GridLines = true;
            this.mStateList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.mStateList.Location = new System.Drawing.Point(0, 0);
            this.mStateList.Name = "mStateList";
            this.mStateList.Size = new System.Drawing.Size(351, 152);
            this.mStateList.TabIndex = 11;
            this.mStateList.UseCompatibleStateImageBehavior = false;
            this.mStateList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "State Machine";
            this.columnHeader1.Width = 100;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Code Description";
            this.columnHeader2.Width = 180;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Code";
            this.columnHeader3.Width = 61;
            // 
            // StateMachineListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mStateList);
            this.Name = "StateMachineListView";
            this.Size = new System.Drawing.Size(351, 152);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView mStateList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
    }
}
