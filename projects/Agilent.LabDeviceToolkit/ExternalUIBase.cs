/*
 * Serves as a base user control for pluggable UI panels. A host pushes data and saved
 * configuration into it through SetDataSource and SetUserConfig, and shows or hides it through
 * Activate and Release. Each of those methods only raises a protected event, so a subclass must
 * subscribe to UI_DataSourceSet, UI_UserConfigSet, UI_Activated and UI_Released to act on them.
 * When PasswordProtecction is on, Activate first shows the nested PasswordDialog and checks the
 * entry through ValidatePassword, and UIImage returns a lock image from the assembly's resources
 * instead of the stored one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Xml;

namespace Agilent.LabDeviceToolkit
{
    public class ExternalUIBase : UserControl
    {
        #region Members
        protected Image UI_mImage;
        /// <summary>
        /// Title and ToolTipText start as empty strings rather than null.
        /// </summary>
        protected string UI_mTitle = string.Empty;
        protected string UI_mToolTipText = string.Empty;
        /// <summary>
        /// Compared verbatim by ValidatePassword. While it stays empty, an empty entry in the
        /// dialog passes the check.
        /// </summary>
        protected string UI_mPassword = "";
        /// <summary>
        /// Handed out and replaced by reference through DataSourcesNeeded, so callers can edit the
        /// list in place.
        /// </summary>
        protected List<string> UI_mDataSourcesNeeded = new List<string>();
        private string mID = "";
        private bool mActive = false;
        /// <summary>
        /// Controls both whether Activate prompts for a password and which image UIImage returns.
        /// </summary>
        private bool mPasswordProtection = false;
        #endregion

        #region Constructor
        public ExternalUIBase()
        {
        }
        #endregion

        #region Events
        /// <summary>
        /// Protected, so only a subclass can subscribe. Each event is raised synchronously on the
        /// caller's thread by the public methods below.
        /// </summary>
        protected event EventHandler<DataEventArgs> UI_DataSourceSet;
        protected event EventHandler<ConfigEventArgs> UI_UserConfigSet;
        protected event EventHandler UI_Activated;
        protected event EventHandler UI_Released;
        #endregion

        #region Events Args Classes

        /// <summary>
        /// Carries one named item from SetDataSource to UI_DataSourceSet handlers. The item is an
        /// untyped object, so handlers must cast it.
        /// </summary>
        protected class DataEventArgs : EventArgs
        {
            private string _ItemName;
            private object _Item;

            public DataEventArgs(string itemName, object item)
            {
                _ItemName = itemName;
                _Item = item;
            }

            public string ItemName { get { return _ItemName; } }

            public object Item { get { return _Item; } }
        }

        protected class ConfigEventArgs : EventArgs
        {
            private XmlDocument _Config;

            public ConfigEventArgs(XmlDocument config)
            {
                _Config = config;
            }

            public XmlDocument Config { get { return _Config; } }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The title of the UI.
        /// </summary>
        public string Title
        {
            get { return UI_mTitle; }
            set
            {
                // Only the empty string is ignored and keeps the previous title; null is stored.
                if (value != string.Empty)
                {
                    UI_mTitle = value;
                }
            }
        }

        /// <summary>
        /// The tooltip to be shown when end-user hover cursor over UI tabs.
        /// </summary>
        public string ToolTipText
        {
            get { return UI_mToolTipText; }
            set
            {
                UI_mToolTipText = value;
            }
        }

        public string ID
        {
            get { return mID; }
            set { mID = value; }
        }


        /// <summary>
        /// Read-only from outside: it is set only by Activate and cleared by Release.
        /// </summary>
        public bool Active
        {
            get { return mActive; }
        }

        public bool PasswordProtecction
        {
            get { return mPasswordProtection; }
            set { mPasswordProtection = value; }
        }

        /// <summary>
        /// The image of the UI.
        /// </summary>
        public Image UIImage
        {
            get
            {
                // A new Bitmap is built from the embedded resource on every read while protection
                // is on.
                if (mPasswordProtection)
                {
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Agilent.LabDeviceToolkit.Resources.ProtectFormHS.png"));
                }
                return UI_mImage;
            }
            set
            {
                UI_mImage = value;
            }
        }

        /// <summary>
        /// DataSourcesNeeded.
        /// </summary>
        public List<string> DataSourcesNeeded
        {
            get
            {
                return UI_mDataSourcesNeeded;
            }
            set
            {
                UI_mDataSourcesNeeded = value;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the plain string equality with its own check.
        /// </summary>
        public virtual bool ValidatePassword(string pw)
        {
            return (pw == UI_mPassword);
        }
        #endregion

        #region Methods
        public void SetDataSource(string name, object data)
        {
            // Have the UI process and store the data
            
            if (UI_DataSourceSet != null)
            {
                // Raising the event is the only effect; with no subscriber, the name and data are
                // dropped.
                UI_DataSourceSet(this, new DataEventArgs(name, data));
            }
            
        }

        public void SetUserConfig(XmlDocument privateXML)
        {
            // Have the UI use the configuration in someway; generally retore the last state
            if (UI_UserConfigSet != null)
            {
                UI_UserConfigSet(this, new ConfigEventArgs(privateXML));
            }
        }

        public bool Activate()
        {
            // The prompt runs on every Activate call while protection is on, even if the control
            // is already active.
            if (mPasswordProtection)
            {
                // The dialog is disposed after ShowDialog.
                using (PasswordDialog pd = new PasswordDialog()) // Password needed to display or hide the form
                if (pd.ShowDialog() == DialogResult.OK && ValidatePassword(pd.Password))
                {
                    // Reached only when the user pressed OK and ValidatePassword accepted the
                    // text. The && short-circuits, so ValidatePassword is not called after Cancel.
                    mActive = true;
                }
            }
            else
            {
                mActive = true;
            }

            // A cancelled or failed prompt leaves mActive unchanged rather than clearing it. A
            // control that was already active therefore still returns true and raises UI_Activated
            // again.
            if (mActive)
            {
                if (UI_Activated != null)
                {
                    UI_Activated(this, new EventArgs());
                }
                return true;
            }

            return false;
        }

        public void Release()
        {
            // Cleared before UI_Released is raised, so handlers already see Active as false.
            mActive = false;
            if (UI_Released != null)
            {
                UI_Released(this, new EventArgs());
            }
        }

        #endregion

        #region PasswordDialog class
        /// <summary>
        /// Modal prompt built in code. The OK and Cancel buttons each set a DialogResult, which
        /// closes ShowDialog with that result.
        /// </summary>
        internal class PasswordDialog : Form
        {

            private Label label1;
            private TextBox textBox1;
            private Button button1;
            private Button button2;

            public PasswordDialog()
            {
                this.label1 = new System.Windows.Forms.Label();
                this.textBox1 = new System.Windows.Forms.TextBox();
                this.button1 = new System.Windows.Forms.Button();
                this.button2 = new System.Windows.Forms.Button();
                this.SuspendLayout();
                // 
                // label1
                // 
                this.label1.AutoSize = true;
                this.label1.Location = new System.Drawing.Point(12, 9);
                this.label1.Name = "label1";
                this.label1.Size = new System.Drawing.Size(138, 13);
                this.label1.TabIndex = 0;
                this.label1.Text = "Please enter your Password";
                // 
                // textBox1
                // 
                this.textBox1.Location = new System.Drawing.Point(15, 26);
                this.textBox1.Name = "textBox1";
                // Masks the typed characters on screen; the Password property still returns the
                // plain text.
                this.textBox1.PasswordChar = '*';
                this.textBox1.Size = new System.Drawing.Size(156, 20);
                this.textBox1.TabIndex = 1;
                // 
                // button1
                // 
                this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.button1.Location = new System.Drawing.Point(15, 51);
                this.button1.Name = "button1";
                this.button1.Size = new System.Drawing.Size(75, 23);
                this.button1.TabIndex = 2;
                this.button1.Text = "OK";
                this.button1.UseVisualStyleBackColor = true;
                // 
                // button2
                // 
                this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.button2.Location = new System.Drawing.Point(96, 51);
                this.button2.Name = "button2";
                this.button2.Size = new System.Drawing.Size(75, 23);
                this.button2.TabIndex = 3;
                this.button2.Text = "Cancel";
                this.button2.UseVisualStyleBackColor = true;
                // 
                // Form1
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(189, 86);
                this.Controls.Add(this.button2);
                this.Controls.Add(this.button1);
                this.Controls.Add(this.textBox1);
                this.Controls.Add(this.label1);
                this.CenterToParent();
                this.Name = "Form1";
                this.Text = "Form1";
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            /// <summary>
            /// Activate reads this inside its using block, after ShowDialog returns but before the
            /// dialog is disposed.
            /// </summary>
            public string Password
            {
                get
                {
                    return this.textBox1.Text;
                }
            }

        }
        #endregion

    }
}
