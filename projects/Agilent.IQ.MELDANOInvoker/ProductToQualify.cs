using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.IQ.MELDANO;

namespace Agilent.IQ.MELDANOInvoker
{
    /// <summary>
    /// Control to display an installed Product which can be selected and qualified.
    /// </summary>
    public class ProductToQualify : UserControl
    {
        /// <summary>
        /// Passed on through the QualifyProduct event so the form can qualify it.
        /// </summary>
        private Product product;

        private CheckBox chkProductName;

        private Button btnQualify;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductToQualify"/> class.
        /// </summary>
        /// <param name="product">Product instance of an installed product</param>
        public ProductToQualify(Product product)
        {
            this.product = product;
            this.chkProductName = new CheckBox();
            this.btnQualify = new Button();
            this.SuspendLayout();
            this.chkProductName.AutoSize = true;
            this.chkProductName.Location = new Point(6, 9);
            this.chkProductName.Name = "chkProductName";
            this.chkProductName.Text = product.Name;
            this.btnQualify.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnQualify.Location = new Point(360, 5);
            this.btnQualify.Name = "btnQualify";
            this.btnQualify.Size = new Size(100, 25);
            this.btnQualify.Text = "Qualify";
            this.btnQualify.UseVisualStyleBackColor = true;
            this.btnQualify.Click += new EventHandler(this.btnQualify_Click);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Size = new Size(466, 36);
            this.Controls.Add(this.chkProductName);
            this.Controls.Add(this.btnQualify);
            this.Name = "ProductToQualify";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Null while nobody subscribes. InitializeQualification then does nothing.
        /// </summary>
        private EventHandler<ProductEventArgs> QualifyProductEvent;

        /// <summary>
        /// Raised when the product is to be qualified.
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
        /// Gets or sets whether the product is selected for qualification.
        /// </summary>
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

        private void btnQualify_Click(object sender, EventArgs e)
        {
            InitializeQualification();
        }

        /// <summary>
        /// Fires the event which invokes a product qualification.
        /// </summary>
        public void InitializeQualification()
        {
            if (this.QualifyProductEvent != null)
            {
                this.QualifyProductEvent(this, new ProductEventArgs(this.product));
            }
        }
    }
}
