using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.IQ.MELDANO;
using System.ComponentModel;

namespace Agilent.IQ.MELDANOInvoker
{
    /// <summary>
    /// Form used to list, execute quallification for MELDANO Products.
    /// </summary>
    /// <remarks> 
    /// The Qualification runs the qualification execution for MELDANO Product and 
    /// displays the progress and results in a user friendly interface.
    /// </remarks>
    [Localizable(true)]
    public partial class ProductQualificationForm : Form
    {
        /// <summary>
        /// Set only by the unattended constructor. It makes the form close once no qualification is
        /// running.
        /// </summary>
        private bool exitApplication;
        /// <summary>
        /// Base width for every row. It is updated only while the window is Normal, so a minimized
        /// form keeps the last Normal width.
        /// </summary>
        private int flowPanelWidth;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductQualificationForm"/> class.
        /// </summary>
        private ProductQualificationForm()
        {
            InitializeComponent();
            // Read after InitializeComponent so the designer layout is already applied.
            this.flowPanelWidth = this.flowLayoutPanel1.Width;
            // These override the designer defaults. Changing Checked raises CheckStateChanged,
            // which sets the matching icon.
            this.openInBrowser.Checked = true;
            this.showOkFiles.Checked = false;   
        }
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductQualificationForm"/> class.
        /// </summary>
        /// <param name="products">An array of MELDANO Products. 
        /// These are used to display the product that can 
        /// be qualified</param>
        internal ProductQualificationForm(Product[] products)
            : this()
        {
            // With one product, the multi-select button and Select All row are hidden. An empty
            // array lists nothing and hides neither.
            if (products.Length == 1)
            {
                this.btnQualifySel.Visible = false;
                tPanelCheckAll.Visible = false;
            }
            for (int i = 0; i < products.Length; i++)
            {
                AddProductToList(products[i]);
            }
        }
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductQualificationForm"/> class.
        /// </summary>
        /// <param name="product">An instance of MELDANO Product. 
        /// These are used to execute the product which is to be qualified
        /// </param>
        /// <param name="showOkFiles">Specifies if the passed files need to be 
        /// included in the report</param>
        /// <param name="exitApp">Specifies if the application needs to exited 
        /// after qualification is completed</param>
        internal ProductQualificationForm(Product product, bool showOkFiles, 
            bool exitApp)
            : this()
        {
            // Overrides the default set in the parameterless constructor. The flag is read when
            // the qualification control is built below.
            this.showOkFiles.Checked = showOkFiles;
            this.exitApplication = exitApp;
            btnQualifySel.Visible = false;
            tPanelCheckAll.Visible = false;
            AddProductToQualify(product);
        }
        /// <summary>
        /// Button event handler to initialize Qualification of the selected 
        /// products
        /// </summary>
        /// <param name="sender">Button click object</param>
        /// <param name="e">Event arguments object </param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions")]
        private void btnQualifySel_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<ProductToQualify> listOfProducts 
                = new List<ProductToQualify>();
            System.Collections.Generic.List<ProductQualified> 
                listOfAlreadyQualifiedProducts = 
                new List<ProductQualified>();
            // Rows are wrapper Panels from AddControl, each holding one control at index 0. The
            // exact type test skips tPanelCheckAll, a TableLayoutPanel. Running
            // ProductQualification rows match neither cast and cannot be selected.
            foreach (Control control in flowLayoutPanel1.Controls)
            {
                if(
                    control.GetType().Equals(typeof(Panel)))    
                {
                    ProductToQualify tempProduct = 
                        control.Controls[0] as ProductToQualify;
                    if (tempProduct == null)
                    {
                        ProductQualified tempQS =
                            control.Controls[0] as ProductQualified;
                        if (tempQS != null)
                        {
                            if (tempQS.Selected)
                            {
                                listOfAlreadyQualifiedProducts.Add(tempQS);
                            }
                        }
                    } 
                    else 
                    {
                        if (tempProduct.Selected)
                        {
                            listOfProducts.Add(tempProduct);
                        }
                    }
                }
            }
            // With nothing selected, Select All is left as it is.
            if (listOfProducts.Count == 0 &&
                listOfAlreadyQualifiedProducts.Count == 0)
            {
                MessageBox.Show(Agilent.IQ.MELDANOInvoker.Properties.Resources.ProductNotSelected,
                                Agilent.IQ.MELDANOInvoker.Properties.Resources.MELDANO,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Question);
                return;
            }
            // Selections are collected first because each qualification replaces a panel in
            // flowLayoutPanel1.Controls, which must not change during the loop above.
            foreach (ProductToQualify productObject in listOfProducts)
            {
                productObject.InitializeQualification();
            }

            foreach (ProductQualified productObject 
                in listOfAlreadyQualifiedProducts)
            {
                productObject.InitializeQualification();
            }
            // Unchecking raises CheckedChanged, which clears every row's selection.
            this.chkSelectAll.Checked = false;
        }
        /// <summary>
        /// method to handle the state of the individual check boxes based 
        /// on the selection or deselection of the select all checkbox.
        /// </summary>
        /// <param name="sender">The object which raised this event</param>
        /// <param name="e">the event arguments corresponding to the event. 
        /// </param>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            foreach (Control control in flowLayoutPanel1.Controls)
            {
                if (
                    control.GetType().Equals(typeof(Panel)))    
                {
                    ProductToQualify tempProduct =
                        control.Controls[0] as ProductToQualify;
                    if (tempProduct == null)
                    {
                        ProductQualified tempPQ =
                            control.Controls[0] as ProductQualified;
                        if (tempPQ != null)
                        {
                            tempPQ.Selected = this.chkSelectAll.Checked;
                        }
                    }
                    else
                    {
                        tempProduct.Selected = this.chkSelectAll.Checked;
                    }
                }
            }
        }
        /// <summary>
        /// method to resize the flow layout panel on resize of the form
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event arguments</param>
        private void ProductQualificationForm_Resize(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                this.flowPanelWidth = flowLayoutPanel1.Width;
            }
            foreach (Control control in flowLayoutPanel1.Controls)
            {
                // Unlike the exact type test elsewhere, 'as Panel' also matches tPanelCheckAll.
                // The Select All row and its check box are sized like product rows.
                Panel panel = control as Panel;
                if (panel != null)
                {
                    SetPanelAndControlSize(panel,panel.Controls[0]);
                }
            }


        }
        /// <summary>
        /// Event handler for the event raied from the <see cref ="ProductToQualify"/> and <see cref="ProductQualified"/> object
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event arguments which contains the Product object</param>
        private void pToQual_QualifyProduct(object sender, ProductEventArgs e)
        {
            // Null arguments are ignored.
            if (e != null)
            {
                this.QualifyProduct(e.ProductObj);
            }
        }
        /// <summary>
        /// Event handler to add the qualification control on the Qualification 
        /// form once qualification completes.
        /// </summary>
        /// <param name="sender">The product object which raised the event</param>
        /// <param name="e">The event arguments which contains qualification complete details</param>
        private void pQualification_QualificationCompleted(object sender, IQCompeletionEventArgs e)
        {
            // ProductQualification raises this with its Product as sender, not with itself.
            Product product = (sender as Product);
            ProductQualified pQual = new ProductQualified(product);
            pQual.QualifyProduct += 
                new EventHandler<ProductEventArgs>(pToQual_QualifyProduct);
            // The same Name as the running row, so AddControl puts the result in that row's place.
            pQual.Name = product.Name;
            AddControl(pQual);
            // Checked after the replacement, so the finished row no longer counts as running.
            bool allQualsCompleted = IfAllQualCompleted();
            
            // Unattended: when the last run finishes, the report is opened synchronously, then the
            // form closes. Return skips the threaded open below. Earlier completions fall through.
            if(exitApplication)
            {
                if(allQualsCompleted)
                {
                    if(this.openInBrowser.Checked)
                    {
                        pQual.OpenReport(false);
                    }
                    this.Close();
                    return;
                }
            }
            if(this.openInBrowser.Checked)
            {
                pQual.OpenReport(true);
            }
            if(allQualsCompleted)
            {
                // Re-enabled only when nothing is running. Each run reads the flag once at its
                // start.
                this.showOkFiles.Enabled = true;
            }
        }

        /// <summary>
        /// False while any row still holds a ProductQualification. True for an empty list.
        /// </summary>
        private bool IfAllQualCompleted()
        {
            foreach (Control control in flowLayoutPanel1.Controls)
            {
                if (
                    control.GetType().Equals(typeof(Panel)))
                {
                    ProductQualification pQualification =
                        control.Controls[0] as ProductQualification;
                    if (pQualification != null)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Initilizes the qualification of the product
        /// </summary>
        /// <param name="product"></param>
        private void AddProductToQualify(Product product)
        {
            // showOkFiles is captured now. Toggling it later does not affect this run.
            ProductQualification qualification = new ProductQualification(product, this.showOkFiles.Checked);
            // The Name keys the row, and a row of the same name is replaced.
            qualification.Name = product.Name;
            showOkFiles.Enabled = false;
            // The control starts qualifying from its own Load event.
            AddControl(qualification);
            qualification.QualificationCompleted += 
                new EventHandler<IQCompeletionEventArgs>(pQualification_QualificationCompleted);
        }
        /// <summary>
        /// Adds the product to the list of products to be qualified
        /// </summary>
        /// <param name="product">product instance of the product which is to be added to the list</param>
        private void AddProductToList(Product product)
        {
            ProductToQualify pToQual = new ProductToQualify(product);
            pToQual.Name = product.Name;
            pToQual.QualifyProduct += new EventHandler<ProductEventArgs>(pToQual_QualifyProduct);
            AddControl(pToQual);
        }
        /// <summary>
        /// This method will be used to add the User controls into the flow panel layout,
        /// replacing an existing control of the same Name in its place.
        /// </summary>
        /// <param name="cToAdd">The control that needs to be added into the flowlayout panel.</param>
        /// 
        internal void AddControl(Control cToAdd)
        {
            // The wrapper carries the control's Name, so lookups by key find the panel.
            Panel temppanel = new Panel();
            temppanel.Name = cToAdd.Name;
            temppanel.Margin = new Padding(0);
            // The 4-pixel left and right margins of the child account for the 8 subtracted in
            // SetPanelAndControlSize.
            temppanel.Padding = new Padding(0,4,0,4);
            cToAdd.Margin = new Padding(4, 0, 4, 0);
            cToAdd.Padding = new Padding(0);
            cToAdd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            SetPanelAndControlSize(temppanel, cToAdd); 
            temppanel.Controls.Add(cToAdd);
            // Key lookup ignores case and takes the first match.
            if (flowLayoutPanel1.Controls[cToAdd.Name] == null)
            {
                flowLayoutPanel1.Controls.Add(temppanel);
            }
            else
            {
                // FlowLayoutPanel orders by collection order, so the tail is rebuilt to keep the
                // row's position. Example: [tPanelCheckAll, A, B, C] with a new B: index 2, list
                // [newB, C]. Indices 3 and 2 are removed, then newB and C are added back.
                List<Control> controlList = new List<Control>();
                
                int indexOfControl = 
                    flowLayoutPanel1.Controls.IndexOfKey(cToAdd.Name);
                controlList.Add(temppanel);
                for (int j = indexOfControl + 1;
                    j < flowLayoutPanel1.Controls.Count;
                        j++)
                {
                    controlList.Add(flowLayoutPanel1.Controls[j]);
                }

                Control replacedPanel = flowLayoutPanel1.Controls[indexOfControl];
                for (int j = flowLayoutPanel1.Controls.Count - 1;
                    j >= indexOfControl;
                        j--)
                {
                    flowLayoutPanel1.Controls.Remove(
                        flowLayoutPanel1.Controls[j]);
                }
                foreach (Control control in controlList)
                {
                    flowLayoutPanel1.Controls.Add(control);
                }
                // The replaced row may still be raising the event that led here, so it is
                // released once that event has returned.
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke(new MethodInvoker(replacedPanel.Dispose));
                }
                else
                {
                    replacedPanel.Dispose();
                }

            }

        }
        /// <summary>
        /// function to set the panel and control using the flow panel width
        /// accounting for the linps that will be caused by the internal margins
        /// and the flowlayout panel margin
        /// </summary>
        /// <param name="panel">the panel which as the child control</param>
        /// <param name="childControl">the control which is kept as child to the panel passed above</param>
        /// <remarks>this function will take care of resizing the panel and theparticular control</remarks>
         private void SetPanelAndControlSize(Panel panel, Control childControl)
        {
            // Example: flowPanelWidth 600 gives a 580 panel and a 572 child. The panel's height
            // follows the child, and MaximumSize caps the width.
            panel.Width = this.flowPanelWidth - 20;
            childControl.Width = panel.Width - 8;
            panel.Height = childControl.Height;
            panel.MaximumSize = new System.Drawing.Size(
                this.flowPanelWidth - 20, childControl.Height);

        }
        /// <summary>
        /// Qualifies the Product and adds the control to the qualification form.
        /// </summary>
        /// <param name="product">The MELDANO Product</param>
        internal void QualifyProduct(Product product)
        {
            // Restores the default cursor even when adding throws. The exception still propagates.
            try
            {
                AddProductToQualify(product);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void toolStripButton_CheckStateChanged(object sender, EventArgs e)
        {
            ToolStripButton strip = sender as ToolStripButton;
            if (strip != null)
            {
                if (strip.Checked)
                {
                    // The keys "check" and "cancel" are named in the designer's image list.
                    strip.Image = imageList1.Images["check"];
                }
                else
                {
                    strip.Image = imageList1.Images["cancel"];
                }
            }
        }
    }
}
