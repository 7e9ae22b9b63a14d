/*
 * Keeps a grid of simulator executables, each with three descriptive columns and a file path, and
 * saves it to SimStarterData.txt in DataStoragePath as one pipe-separated line per row. Init loads
 * the file, so DataStoragePath must be set before Init; adding or removing rows rewrites the whole
 * file after each change. Start launches the selected executables, records each process in mSims
 * and then raises CallbackEvent with an AddSystem request. Stop kills and closes every recorded
 * process and empties the list.
 */
using Agilent.InstrDiag.CommonApps.Resources;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.InstrDiag.CommonApps
{
    public class SimulationStarter : System.Windows.Forms.UserControl, Agilent.InstrDiag.Common.IAppScreen
    {
        private const string mStorageFileName = "SimStarterData.txt";
        private string mDataPath;
        /// <summary>
        /// Processes created by Start, including ones whose start failed; the list is emptied only
        /// by Stop.
        /// </summary>
        List<Process> mSims = new List<Process>();

        public SimulationStarter()
        {
            InitializeComponent();
        }

        public event EventHandler<AppCallEventArgs> CallbackEvent;

        public string AppName { get { return Strings.HWSimAppName; } }
        public string Description { get { return Strings.HWSimAppDescription; } }
        public Image Icon { get { return Helper.LoadIconFromResource("Agilent.InstrDiag.CommonApps.Resources.Simulations_32.png"); } }
        public int Priority { get { return 8000; } }

        public string HelpName { get { return "LabAdvisorApps"; } }
        public string HelpID { get { return "Apps_HWSimulation_Descr.htm"; } }

        public ProductLevel ValidForLevel { get { return ProductLevel.TestSolution; } }
        public List<int> ValidForProductNumbers { get { return null; } }
        public bool ShowBuyHint { get { return false; } }
        public string DataStoragePath { get { return mDataPath; } set { mDataPath = value; } }

        /// <summary>
        /// No add-on is required.
        /// </summary>
        public bool CheckPrerequisites(List<IAddonInstrument> availableAddons)
        {
            return true;
        }

        public void Init()
        {
            ReadData();
        }

        public void Release()
        {
        }

        /// <summary>
        /// A missing file leaves the grid unchanged. Each line must split into at least four fields
        /// on '|'; otherwise the indexing throws, and the exception is not caught here. Fields
        /// after the fourth are ignored.
        /// </summary>
        private void ReadData()
        {
            string tempStorageFile = Path.Combine(mDataPath, mStorageFileName);
            if (File.Exists(tempStorageFile))
            {
                dgvSims.Rows.Clear();
                string[] lines = File.ReadAllLines(tempStorageFile);
                foreach (var line in lines)
                {
                    string[] pieces = line.Split('|');
                    dgvSims.Rows.Add(pieces[0], pieces[1], pieces[2], pieces[3]);
                }
            }
        }

        /// <summary>
        /// Rewrites the file from the current grid; every cell must hold a non-null value because
        /// each is converted with ToString.
        /// </summary>
        private void WriteData()
        {
            List<string> lines = new List<string>();
            foreach (DataGridViewRow row in dgvSims.Rows)
            {
                string line = row.Cells[0].Value.ToString();
                line += "|" + row.Cells[1].Value.ToString();
                line += "|" + row.Cells[2].Value.ToString();
                line += "|" + row.Cells[3].Value.ToString();
                lines.Add(line);
            }

            string tempStorageFile = Path.Combine(mDataPath, mStorageFileName);
            File.WriteAllLines(tempStorageFile, lines.ToArray());
        }


        /// <summary>
        /// Raises the event only when a handler is attached, passing args with the AddSystem
        /// action.
        /// </summary>
        private void OnCallbackEvent(object args)
        {
            if (CallbackEvent != null)
            {
                CallbackEvent(this, new AppCallEventArgs(AppActions.AddSystem, args));
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                InitialDirectory = Application.StartupPath,
                Filter = "Application (*.exe)|*.exe",
                FilterIndex = 2,
                RestoreDirectory = true
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string instr = "n/a";
                string ser = "n/a";
                string fw = "n/a";

                // The file name without its extension is split on '_' to fill the columns, and
                // missing parts stay n/a. Example: Pump_SN1_FW2_X.exe gives Pump, SN1 and FW2 [X];
                // pieces after the fourth are ignored.
                string simName = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                string[] names = simName.Split('_');

                if (names.GetLength(0) > 3)
                {
                    instr = names[0].Trim();
                    ser = names[1].Trim();
                    fw = names[2].Trim() + " [" + names[3].Trim() + "]";
                }
                else if (names.GetLength(0) > 2)
                {
                    instr = names[0].Trim();
                    ser = names[1].Trim();
                    fw = names[2].Trim();
                }
                else if (names.GetLength(0) > 1)
                {
                    instr = names[0].Trim();
                    ser = names[1].Trim();
                }
                else
                {
                    instr = names[0].Trim();
                }

                // The new row is saved at once, so the list survives a restart.
                dgvSims.Rows.Add(instr, ser, fw, openFileDialog.FileName);
                WriteData();
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            List<int> deleteRows = new List<int>();
            foreach (DataGridViewRow row in dgvSims.SelectedRows)
            {
                deleteRows.Add(row.Index);
            }

            // Indices are removed from highest to lowest so that earlier removals do not shift the
            // rows still to be removed; with rows 1 and 3 selected, row 3 goes first.
            deleteRows.Sort();
            deleteRows.Reverse();

            foreach (int row in deleteRows)
            {
                dgvSims.Rows.RemoveAt(row);
            }

            WriteData();
        }

        /// <summary>
        /// A start error is shown per row in a message box and does not stop the remaining rows
        /// from starting.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvSims.SelectedRows)
            {
                string title = row.Cells[colTitle.Index].Value.ToString();
                string type = row.Cells[colType.Index].Value.ToString();
                string firmware = row.Cells[colFirmware.Index].Value.ToString();
                string filePath = row.Cells[colPath.Index].Value.ToString();

                Process Sim = new Process();
                // The executable is taken from the path column of the row.
                Sim.StartInfo.FileName = row.Cells[colPath.Index].Value.ToString();
                try
                {
                    // The process is recorded before Start, so a failed start also stays in mSims
                    // until Stop.
                    mSims.Add(Sim);
                    Sim.Start();
                    // This blocks the UI thread until the simulator's message loop is idle. A
                    // simulator without a message loop makes this throw; that error is ignored
                    // because the process is running.
                    try
                    {
                        Sim.WaitForInputIdle();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Strings.HWSimStartSimError, MessageBoxButtons.OK);
                }
            }

            // One AddSystem request with this comma-separated string is sent, even when no
            // row was selected or every start failed.
            OnCallbackEvent("HW Simulation,localhost,IxteVex");
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            foreach (Process sim in mSims)
            {
                if (sim != null)
                {
                    try
                    {
                        // Processes that are still running are killed, and each one is closed. An
                        // error on one process is swallowed so the others are still stopped.
                        if (!sim.HasExited)
                        {
                            sim.Kill();
                        }
                        sim.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Stopped processes are forgotten, so a second Stop does nothing until Start runs
            // again.
            mSims.Clear();
        }

        /// <summary>
        /// Starts a process on a fixed folder path; any failure is reported in a message box with
        /// the folder-error caption.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Process Sim = new Process();
            Sim.StartInfo.FileName = @"\\fileserver.example\v20\field\Public\LC\FIRMWARE\LabAdvisor\Simulations";
            try
            {
                Sim.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Strings.HWSimOpenSimFolderError, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Disposes the designer components only when called with disposing true, then defers to
        /// the base class.
        /// </summary>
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SimulationStarter));
            this.label1 = new System.Windows.Forms.Label();
            this.dgvSims = new System.Windows.Forms.DataGridView();
            this.colTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFirmware = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSims)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dgvSims
            // 
            this.dgvSims.AllowUserToAddRows = false;
            this.dgvSims.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dgvSims, "dgvSims");
            this.dgvSims.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSims.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTitle,
            this.colType,
            this.colFirmware,
            this.colPath});
            this.dgvSims.Name = "dgvSims";
            this.dgvSims.RowHeadersVisible = false;
            this.dgvSims.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // colTitle
            // 
            resources.ApplyResources(this.colTitle, "colTitle");
            this.colTitle.Name = "colTitle";
            // 
            // colType
            // 
            resources.ApplyResources(this.colType, "colType");
            this.colType.Name = "colType";
            // 
            // colFirmware
            // 
            resources.ApplyResources(this.colFirmware, "colFirmware");
            this.colFirmware.Name = "colFirmware";
            // 
            // colPath
            // 
            this.colPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colPath, "colPath");
            this.colPath.Name = "colPath";
            this.colPath.ReadOnly = true;
            // 
            // btnStart
            // 
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.Name = "btnStart";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::Agilent.InstrDiag.CommonApps.Properties.Resources.HWSimulator;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // SimulationStarter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.dgvSims);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnRemove);
            this.Name = "SimulationStarter";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSims)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Rows have four columns in the order title, type, firmware, path, which is also the field
        /// order in the storage file.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvSims;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTitle;
        private System.Windows.Forms.DataGridViewTextBoxColumn colType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFirmware;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPath;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
