using System;
using System.Windows.Forms;
using Agilent.IQ.MELDANO;
using System.IO;
using System.Diagnostics;


namespace Agilent.IQ.MELDANOInvoker
{
    /// <summary>
    /// The user control which is used to enable Product Qualification. 
    /// </summary>
    public partial class ProductQualification : UserControl
    {
        /// <summary>
        /// The delegate for a Progress changed, this is a delgate to a 
        /// function that displays the various status messsages of the
        /// fucntion. 
        /// </summary>
        /// <param name="sender">The source for the qualification</param>
        /// <param name="e">Event Argument for the progress.</param>
        private delegate void QualificationProgressChangedDelegate(
            object sender, IQProgressEventArgs e);

        /// <summary>
        /// The function which determines if the qualification has been 
        /// completed.
        /// </summary>
        /// <param name="sender">The source for the qualification</param>
        /// <param name="e">Event Argument for the qualification.</param>
        private delegate void QualificationCompltedDelegate(
            object sender, IQCompeletionEventArgs e);

        /// <summary>
        /// Also raised as the sender of QualificationCompleted. The form casts the sender back to
        /// Product.
        /// </summary>
        private Product product;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductQualification"/> class.
        /// </summary>
        /// <param name="product">MELDANO.Product instance</param>
        /// <param name="showOkFiles">Specifies if the passed files need to be 
        /// included in the report</param>
        /// <remarks>This constructor executes a qualification for the 
        /// <see cref="MELDANO.Product"/></remarks>
        public ProductQualification(Product product, bool showOkFiles)
        {
            // Load is wired inside InitializeComponent, so a null product never starts a
            // qualification.
            if (product != null)
            {
                InitializeComponent();
                toolTip.SetToolTip(imgReports,
                    Properties.Resources.ReportFolder);
                this.product = product;
                this.labelProduct.Text = this.product.Name;
                // Overrides the true default whenever a product is given.
                addOkFiles = showOkFiles;
            }
        }

        private ToolTip toolTip = new ToolTip();

        bool addOkFiles = true;
        /// <summary>
        /// Only ever set false, at the "ID007" message. After that Cancel stays disabled for this
        /// control's lifetime.
        /// </summary>
        bool enableCancel = true;

        /// <summary>
        /// The Event handler for when a product qualification is completed.
        /// </summary>
        private EventHandler<IQCompeletionEventArgs>
                QualificationCompleteEvent;
        /// <summary>
        /// Provides an event which is used to determine when the qualfication
        /// is complete.
        /// </summary>
        public event EventHandler<IQCompeletionEventArgs> QualificationCompleted
        {
            add
            {
                this.QualificationCompleteEvent += value;
            }
            remove
            {
                this.QualificationCompleteEvent -= value;
            }
        }
        /// <summary>
        /// Executed when the user qualification is loaded for the first time.
        /// </summary>
        /// <param name="sender">Object which raised this event.</param>
        /// <param name="e">EventArgs for the current event.</param>
        private void ProductQualification_Load(object sender, EventArgs e)
        {
            // Handlers are attached before Qualify so early progress or completion is not missed.
            // Load runs once, so each control qualifies once. A re-run creates a new control.
            product.QualificationProgressChanged +=
                new EventHandler<IQProgressEventArgs>
                (product_QualificationProgressChanged);
            product.QualificationCompleted +=
                new EventHandler<IQCompeletionEventArgs>
                (product_QualificationCompleted);
            this.product.Qualify(addOkFiles);
        }

        /// <summary>
        /// Event handler which reports progress during the Qualification.
        /// </summary>
        /// <param name="sender">The product for which Qualification is being
        /// carried out.</param>
        /// <param name="e">Event Args for the <see cref="Product"/>
        /// object.</param>
        private void product_QualificationProgressChanged(object sender,
            IQProgressEventArgs e)
        {
            // Events may arrive on another thread. Invoke runs the handler on the UI thread and
            // blocks the caller until it returns.
            if (this.InvokeRequired)
            {
                QualificationProgressChangedDelegate d =
                    new QualificationProgressChangedDelegate(
                        product_QualificationProgressChanged);
                Object[] args = new Object[2];
                args[0] = sender;
                args[1] = e;
                this.Invoke(d, args);
            }
            else
            {
                // This message is not shown. It only disables Cancel.
                if(e.Message.Equals("ID007"))
                {
                    enableCancel = false;
                }
                else
                {
                    labelStatus.Text = e.Message;
                }
                if(enableCancel)
                {
                    btnCancel.Enabled = true;
                }
                else
                {
                    btnCancel.Enabled = false;
                }
                // Values above 100 are ignored, and the bar keeps its last value.
                if (e.PercentComplete <= 100)
                    progressBar1.Value = e.PercentComplete;
            }

        }
        /// <summary>
        /// Function which gets executed when the user qualification
        /// for a particular knoowledge provider finishes.
        /// </summary>
        /// <param name="sender"> MELDANO.Product object which fires this
        /// event</param>
        /// <param name="e">Product qualification event arguments which
        /// provides details about whether qualification was successfull
        /// succeeded or not.</param>
        private void product_QualificationCompleted(object sender,
            IQCompeletionEventArgs e)
        {
            if (this.InvokeRequired)
            {
                QualificationCompltedDelegate d =
                    new QualificationCompltedDelegate(
                        product_QualificationCompleted);
                Object[] args = new Object[2];
                args[0] = sender;
                args[1] = e;
                this.Invoke(d, args);
            }
            else
            {

                // Raised with the product as sender, as the form expects.
                if (QualificationCompleteEvent != null)
                {
                    this.QualificationCompleteEvent(product, e);
                }
            }
        }
        /// <summary>
        /// Button event handler to abort the qualification.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Later progress messages may replace this text.
            labelStatus.Text = Agilent.IQ.MELDANOInvoker.Properties.Resources.QualificationAborted;
            product.AbortQualification();
        }
        /// <summary>
        /// Event handler for Product foler button.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void imgReports_Click(object sender, EventArgs e)
        {
            // Does nothing when the folder is missing.
            if (Directory.Exists(product.ReportFolder))
                Process.Start(product.ReportFolder);
        }

 
 

    
    }
}
