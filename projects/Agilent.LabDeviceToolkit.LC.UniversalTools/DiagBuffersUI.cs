/*
 * Shows diagnostic buffer contents in a read-only text box for the DiagBuffers object passed to
 * the constructor. UpdateUI supplies the list of buffer entries and must run before the checkbox
 * or the read button is used, since both iterate that list. The read button asks the DiagBuffers
 * object to refresh each entry and builds the text. The checkbox decides whether optional-list
 * entries appear, and the write button saves whatever text is shown to a file.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;


#endregion

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    public partial class DiagBuffersUI : UserControl
    {
        /// <summary>
        /// Lets UpdateUI call itself again on the control's own thread through Invoke.
        /// </summary>
        private delegate void UpdateUIDelegate(List<DiagBufferInfo> DiagBufferInfos);


        /// <summary>
        /// Supplies buffer reads, the tracer, the name used in the save filter and message boxes.
        /// </summary>
        private DiagBuffers mTest;
        /// <summary>
        /// Null until UpdateUI runs; button_Click changes its entries in place, and the other
        /// handlers only read them.
        /// </summary>
        private List<DiagBufferInfo> mDiagBufferInfos;


        public DiagBuffersUI(DiagBuffers test)
            : base()
        {
            mTest = test;
            mDiagBufferInfos = null;
            this.InitializeComponent();
        }


        /// <summary>
        /// Creating the handle early lets InvokeRequired in UpdateUI detect calls from other
        /// threads.
        /// </summary>
        internal void Init()
        {
            if (!this.IsHandleCreated)
                this.CreateControl();
        }

        /// <summary>
        /// Invoke blocks until the UI thread has run this method. The Write button stays disabled
        /// until a fresh read, and the progress maximum becomes the number of shown entries. For
        /// example, five entries with two optional and the box unchecked give a maximum of 3, which
        /// button_Click then counts up to.
        /// </summary>
        internal void UpdateUI(List<DiagBufferInfo> DiagBufferInfos)
        {
            if (this.InvokeRequired)
                Invoke(new UpdateUIDelegate(UpdateUI), new object[] {DiagBufferInfos});
            else
            {
                btnWriteToFile.Enabled = false;

                progressBar1.Minimum = 0;
                progressBar1.Value = 0;
                progressBar1.Maximum = 1;

                mDiagBufferInfos = DiagBufferInfos;

                int totalNum = 0;
                string outString = String.Empty;
                foreach (DiagBufferInfo diagBufferInfo in mDiagBufferInfos)
                {
                    // Non-optional entries always show; optional-list entries show only while the
                    // box is checked.
                    if (!diagBufferInfo.OptionalList || chkListMethod.Checked)
                    {
                        outString += diagBufferInfo.ToString();
                        totalNum++;
                    }
                }

                progressBar1.Maximum = totalNum;

                if (!txtBuffers.IsHandleCreated)
                    txtBuffers.CreateControl();
                txtBuffers.Text = outString;
            }
                
        }



        /// <summary>
        /// Rebuilds the text from data already held, without reading the device again; progress and
        /// the Write button are left as they are.
        /// </summary>
        private void chkListMethod_CheckedChanged(object sender, EventArgs e)
        {
            string outString = "";
            foreach (DiagBufferInfo diagBufferInfo in mDiagBufferInfos)
            {
               if (!diagBufferInfo.OptionalList || chkListMethod.Checked)
                {
                    outString += diagBufferInfo.ToString();
                }
            }

            txtBuffers.Text = outString;
        }

        /// <summary>
        /// Works in two passes. The first pass reads IINS entries and clears the data of every
        /// other entry. The second pass reads each entry that has neither data kind available,
        /// appends the shown ones and steps the progress bar. Any exception is traced, and the
        /// Write button then stays disabled.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                txtBuffers.Clear();
                this.btnWriteToFile.Enabled = false;

                progressBar1.Value = 0;
                             
                string outString = string.Empty;

                // Need to read the IINS first, because the name depends on the IINS
                // Don't differentiate Optional List method, because it is only takes the additional 2 msec
                foreach (DiagBufferInfo diagBufferInfo in mDiagBufferInfos)
                {
                    if (diagBufferInfo.NameShort.Equals("IINS"))
                        mTest.UpdateDiagData(diagBufferInfo);
                    else
                    {
                        diagBufferInfo.DiagData = null;
                        diagBufferInfo.ListData = null;
                    }
                }

                foreach (DiagBufferInfo diagBufferInfo in mDiagBufferInfos)
                {
                    // Don't read it if already read
                    if (!diagBufferInfo.DiagDataAvailable && !diagBufferInfo.ListDataAvailable)
                        mTest.UpdateDiagData(diagBufferInfo);

                    // Uses the same filter as UpdateUI, so progress ends at the maximum set there.
                    if (!diagBufferInfo.OptionalList || chkListMethod.Checked)
                    {
                        outString += diagBufferInfo.ToString();
                        progressBar1.Value += 1;
                    }
                }

                txtBuffers.Text = outString;
                this.btnWriteToFile.Enabled = true;
            }
            catch (Exception exc)
            {
                this.mTest.Tracer.WriteLine(TraceLevel.Error, exc.ToString());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Saves the text exactly as shown, so the checkbox filter applies. The default file name
        /// follows DiagBuffers_yyyy-MM-dd_HH-mm-ss.txt, and the dialog opens on the desktop.
        /// </summary>
        private void btnWriteToFile_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                DateTime currTime = DateTime.Now;
                string defaultFileName = "DiagBuffers_" + currTime.ToString("yyyy") + "-" + currTime.ToString("MM") + "-"
                    + currTime.ToString("dd") + "_" + currTime.ToString("HH") + "-" + currTime.ToString("mm") + "-"
                    + currTime.ToString("ss") + ".txt";

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // Set the folder where the file is saved initially
                saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // Set the filter and the default file name
                saveFileDialog.Filter = this.mTest.Name + " (*.txt)|*.txt";
                saveFileDialog.FileName = defaultFileName;

                // Cancelling the dialog writes nothing and shows no message.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName))
                    {
                        streamWriter.Write(txtBuffers.Text);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }

                    // Reached only after the writer has flushed and closed the file without
                    // throwing.
                    this.mTest.ShowMessageBox(Strings.DiagBufferWriteSuccess + " " + saveFileDialog.FileName,
                                Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok); 
                }
                
            }
            catch (Exception exc)
            {
                this.mTest.Tracer.WriteLine(TraceLevel.Error, exc.ToString());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        
        


    }
}
