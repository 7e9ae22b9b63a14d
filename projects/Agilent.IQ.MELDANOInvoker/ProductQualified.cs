using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Threading;
using Agilent.IQ.MELDANO;

namespace Agilent.IQ.MELDANOInvoker
{
    /// <summary>
    /// Control to display Product which has already been qualified. 
    /// </summary>
    
    public partial class ProductQualified : UserControl
    {
        /// <summary>
        /// Also passed back through the QualifyProduct event so the form can qualify this same
        /// product again.
        /// </summary>
        private Product product;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductQualified"/> class.
        /// </summary>
        /// <param name="product">Product instance of the product which has 
        /// been qualified
        /// </param>
        public ProductQualified(Product product)
        {
            // Everything, including InitializeComponent, runs only for a non-null product. A null
            // product leaves the control with no child controls.
            if (product != null)
            {
                InitializeComponent();
                this.Disposed += delegate { toolTip.Dispose(); };
                toolTip.SetToolTip(imgReports,
                    Properties.Resources.ReportFolder);
                this.product = product;
                this.chkProductName.Text = product.Name;
                // The link text doubles as the report path. OpenReport re-checks File.Exists on
                // this text when clicked, so a report deleted since then still gets the message
                // box.
                if (File.Exists(
                    product.ReportLocation))
                {                    
                    linkReport.Text = product.ReportLocation;
                } 
                else
                {
                    // With no report, the text becomes a plain message. Clearing Links stops
                    // LinkClicked from firing.
                    linkReport.Text = Properties.Resources.ReportAbsent;
                    linkReport.Cursor = Cursors.Default;
                    // Matches the status label's font, without the link styling.
                    linkReport.Font = new System.Drawing.Font(labelStatus.Font,
                        System.Drawing.FontStyle.Regular);
                    linkReport.Links.Clear();
                }
            }
        }
        /// <summary>
        /// Null while nobody subscribes. InitializeQualification then does nothing.
        /// </summary>
        private EventHandler<ProductEventArgs> QualifyProductEvent;
        /// <summary>
        /// Provide an Event which will be used to refer back to the backend 
        /// product provider
        /// </summary>
        public event EventHandler<ProductEventArgs> QualifyProduct
        {
            add
            {
                this.QualifyProductEvent += value;
            }
            remove
            {
                this.QualifyProductEvent -= value;
            }
        }
        /// <summary>
        /// This property decides if this control has been selected
        /// </summary>
        /// <value>The boolean value which decided if the 
        /// checkBox is checked.</value>
        public bool Selected
        {
            get
            {
                return this.chkProductName.Checked;
            }
            set
            {
                this.chkProductName.Checked = value;
            }
        }
        /// <summary>
        /// Button event handler which invokes the private function 
        /// <see cref="InitializeQualification"/>
        /// </summary>
        /// <param name="sender">Button object</param>
        /// <param name="e">event arguments</param>
        /// <seealso cref="InitializeQualification"/>
        private void btnQualify_Click(object sender, EventArgs e)
        {
            InitializeQualification();

        }
        /// <summary>
        /// event handler for the Lik Label. 
        /// </summary>
        /// <param name="sender">LinkLabel object.</param>
        /// <param name="e">Event arguments</param>
        private void linkReport_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e)
        {
            OpenReport(true);
        }
        /// <summary>
        /// This fucntion opens the report shown in the link label.
        /// </summary>
        /// <param name="startOnThread">Specofies if the report should 
        /// be opened on a thread</param>
        public void OpenReport(bool startOnThread)
        {
            // When the report was absent at construction, the text is the resource message, which
            // is not an existing file, so this shows the message box.
            if (File.Exists(this.linkReport.Text))
            {
                // Threaded so the UI thread does not wait on Process.Start. The form passes false
                // just before closing, so the report is started before Close.
                if (startOnThread)
                {
                    ThreadStart threadStart = delegate
                    {
                        try
                        {
                            this.Open();
                        }
                        catch (System.ComponentModel.Win32Exception ex)
                        {
                            MessageBox.Show(
                                ex.Message,
                                Properties.Resources.MELDANO,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                        }
                    };
                    Thread openReportThread = new Thread(threadStart);
                    openReportThread.Start();
                }
                else
                {
                    this.Open();
                }
            }
            else
            {
                MessageBox.Show(
                    this.product.Name + " : " + 
                    Properties.Resources.FileDoesNotExist,
                    Properties.Resources.MELDANO,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Open the link label
        /// </summary>
        [SuppressMessage("Microsoft.Security", 
            "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private void Open()
        {
            // A file path is opened with the application the shell associates with it.
            Process.Start(this.linkReport.Text);
        }
        /// <summary>
        /// Fires the event which invokes a product qualification.
        /// </summary>
        public void InitializeQualification()
        {
            if (this.QualifyProductEvent != null)
            {
                // The handler qualifies this product again, and the new row replaces this one by
                // Name.
                ProductEventArgs e = new ProductEventArgs(this.product);
                this.QualifyProductEvent(this, e);
            }
        }

        private ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Event handler for Product folder button.
        /// </summary>
        /// <param name="sender">
        ///	<para> Object of the ProductQualification that need to load </para>
        /// </param>
        /// <param name="e"> 
        /// <para>  Event arguments to the respective event  </para> 
        ///	</param>
        private void imgReports_Click(object sender, EventArgs e)
        {
            // Does nothing when the folder is missing.
            if (Directory.Exists(product.ReportFolder))
                Process.Start(product.ReportFolder);
        }
    }
}
