namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    partial class ActualsListView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActualsListView));
            listView3 = new System.Windows.Forms.ListView();
            columnHeader8 = new System.Windows.Forms.ColumnHeader();
            columnHeader4 = new System.Windows.Forms.ColumnHeader();
            columnHeader7 = new System.Windows.Forms.ColumnHeader();
            SuspendLayout();
            // 
            // listView3
            // 
            listView3.Activation = System.Windows.Forms.ItemActivation.OneClick;
            listView3.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader8, columnHeader4, columnHeader7 });
            resources.ApplyResources(listView3, "listView3");
            listView3.FullRowSelect = true;
            listView3.GridLines = true;
            listView3.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            listView3.Name = "listView3";
            listView3.UseCompatibleStateImageBehavior = false;
            listView3.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader8
            // 
            resources.ApplyResources(columnHeader8, "columnHeader8");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(columnHeader4, "columnHeader4");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(columnHeader7, "columnHeader7");
            // 
            // ActualsListView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(listView3);
            Name = "ActualsListView";
            ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ListView listView3;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader7;
    }
}
