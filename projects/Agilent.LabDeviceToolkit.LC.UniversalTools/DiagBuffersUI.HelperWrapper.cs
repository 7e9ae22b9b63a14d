/*
 * Shows a list of diagnostic buffer descriptions, reads their contents from the modules on a
 * background task, and saves the shown text to a file. UpdateUI receives the list, keeps it in
 * mDiagBufferInfos and fills the text box. The checkbox handler refilters that same stored list,
 * and the read button passes it to mTest, so both depend on UpdateUI having run first; the
 * constructor leaves the list null. Work done off the UI thread, such as progress events and the
 * module read, reaches the controls through Invoke.
 */
namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.IO;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper;
    using Agilent.LabDeviceToolkit.Windows.Forms;
    using System.Diagnostics;
    using System.Threading.Tasks;

    public partial class DiagBuffersUI : System.Windows.Forms.UserControl
    {
        private DiagBuffers mTest;

        public DiagBuffersUI(DiagBuffers test)
        {
            mTest = test;
            mDiagBufferInfos = null;
            InitializeComponent();
        }

        /// <summary>
        /// Creates the window handle if needed, because Invoke from another thread needs a handle
        /// to marshal onto.
        /// </summary>
        internal void Init()
        {
            if (!IsHandleCreated)
            {
                CreateControl();
            }
        }

        /// <summary>
        /// Called from the progress event's thread. On Begin it copies the event's maximum and
        /// current value into the bar; any other state fills the bar to its maximum.
        /// </summary>
        internal void HandleProgressEvent(object sender, Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper.DiagBuffers.ProgressEventArgs e)
        {
            this.Invoke(new MethodInvoker(() =>
                {
                    if (e.State == Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper.DiagBuffers.ProgressEventArgs.StateType.Begin)
                    {
                        this.progressBar1.Maximum = e.ProgressMax;
                        this.progressBar1.Value = e.Progress;
                    }
                    else
                    {
                        this.progressBar1.Value = this.progressBar1.Maximum;
                    }
                }));

        }

        internal void UpdateUI(List<DiagBufferInfo> diagBufferInfos)
        {
            if (InvokeRequired)
            {
                // Re-enters this method on the UI thread with the same list, through the delegate
                // declared at the end of the class.
                this.Invoke(new UpdateUIDelegate(UpdateUI), new object[] { diagBufferInfos });
            }
            else
            {
                //to avoid trying to write file before getting all data
                btnWriteToFile.Enabled = false;

                progressBar1.Minimum = 0;
                progressBar1.Value = 0;
                progressBar1.Maximum = 1;

                mDiagBufferInfos = diagBufferInfos;
                int maximum = 0;
                string bufferList = string.Empty;
                foreach (DiagBufferInfo diagBuffer in mDiagBufferInfos)
                {
                    // Entries that are not optional lists are always shown, and optional ones only
                    // while the box is checked. For example, three entries with one optional and
                    // the box unchecked give two concatenated strings and a maximum of 2.
                    if (!diagBuffer.IsOptionalList || chkListMethod.Checked)
                    {
                        bufferList = bufferList + diagBuffer.ToString();
                        maximum += 1;
                    }
                }

                // The bar's maximum is the count of entries shown.
                progressBar1.Maximum = maximum;
                // Makes sure the text box has a handle before its text is set.
                if (!txtBuffers.IsHandleCreated)
                {
                    txtBuffers.CreateControl();
                }
                txtBuffers.Text = bufferList;
            }
        }

        private List<DiagBufferInfo> mDiagBufferInfos;
        private void chkListMethod_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same filter as UpdateUI but leaves the progress bar unchanged.
            string bufferList = "";
            foreach (DiagBufferInfo info in mDiagBufferInfos)
            {
                if (!info.IsOptionalList || chkListMethod.Checked)
                {
                    bufferList = bufferList + info.ToString();
                }
            }
            txtBuffers.Text = bufferList;
        }

        private void button_Click(object sender, EventArgs e)
        {
            // Stays disabled until the finally block in GetBuffersFromModules enables it again.
            btnReadBuffers.Enabled = false;
            txtBuffers.Clear();
            progressBar1.Value = 0;
            txtBuffers.Text = "///////////////////////////////////////////////////////////////\r\n         getting data from modules...may take a while...\r\n///////////////////////////////////////////////////////////////";


            Cursor.Current = Cursors.WaitCursor;
            // The task is not awaited, so GetBuffersFromModules handles its own exceptions.
            Task.Run(() => GetBuffersFromModules());
        }

        private void GetBuffersFromModules()
        {
            try
            {
                string bufferContents = mTest.GetBuffersFromModule(mDiagBufferInfos);

                // Stops here if the control was disposed during the read, since Invoke on a
                // disposed control throws.
                if (this.IsDisposed) return;

                if (!IsHandleCreated)
                {
                    CreateControl();
                }

                // Writing to a file is enabled only after a read succeeds.
                this.Invoke(new MethodInvoker(() =>
                {
                    txtBuffers.Text = bufferContents;
                    btnWriteToFile.Enabled = true;
                }));
            }
            catch (Exception ex)
            {
                mTest.Tracer.WriteLine(TraceLevel.Error, ex.ToString());
                // This method runs on a worker thread, so the check holds and the message is
                // marshaled to the UI thread.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        txtBuffers.Text = ex.Message;
                    }));
                }
            }
            finally
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        Cursor.Current = Cursors.Default;
                        btnReadBuffers.Enabled = true;
                    }));
                }
            }
        }

        private void btnWriteToFile_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                var now = DateTime.Now;
                // Builds a default name in the pattern DiagBuffers_yyyy-MM-dd_HH-mm-ss.txt from
                // the local time.
                var name = $"DiagBuffers_{now.ToString("yyyy")}-{now.ToString("MM")}-{now.ToString("dd")}_{now.ToString("HH")}-{now.ToString("mm")}-{now.ToString("ss")}.txt";

                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                saveFileDialog1.Filter = mTest.Name + " (*.txt)|*.txt";
                saveFileDialog1.FileName = name;

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    using (StreamWriter stream = new StreamWriter(saveFileDialog1.FileName))
                    {
                        // Writes exactly the current text of the box.
                        stream.Write(txtBuffers.Text);
                        stream.Flush();
                        stream.Close();
                    }
                    // Success is reported through mTest, while failures go to a plain MessageBox
                    // in the catch block.
                    mTest.ShowMessageBox(Strings.DiagBufferWriteSuccess + " " + saveFileDialog1.FileName, UIMessageDialog.Icons.Information, UIMessageDialog.Buttons.OK);
                }
            }
            catch (Exception ex)
            {
                mTest.Tracer.WriteLine(TraceLevel.Error, ex.ToString());
                MessageBox.Show(ex.Message, mTest.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Matches UpdateUI's signature so it can be passed to Invoke.
        /// </summary>
        private delegate void UpdateUIDelegate(List<DiagBufferInfo> diagBufferInfos);
    }
}
