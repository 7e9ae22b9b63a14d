using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// this dialog is inspired by bing search.
    /// it provide a foundamental dialog to show Did you know messages in LabSolution.
    /// it is a modal dialog that cover onwer form of itself with a semi-transparent pictrure box,
    /// so that user can't operate the onwer form. and very importantly the picture box can convery the
    /// onwer form's position and size changing.
    /// please note that owner control must be big enough to contain or be the same size as "DidYouKnowDialog"
    /// because it will rearrange the size and location to cover its owner if its owner is not big enough.
    /// </summary>
    public class DidYouKnowDialog : Form
    {
        private System.Windows.Forms.PictureBox backgroundPictureBox;
        private Control ownerControl;
        private string id;
        private Panel backGroundPanel;
        private Label label2;
        private PictureBox pictureBox1;
        private Label descriptionLabel;
        private Panel panel1;
        private Button yesButton;
        private Button noButton;
        private CheckBox dontShowAgainCheckBox;
        private Label questionLabel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// default constructor. every control is initialized in DesignerCode.
        /// </summary>
        public DidYouKnowDialog()
        {
            this.InitializeComponent();

            // The cover picture box is created lazily by CoverParent, and the owner is captured
            // only by ShowDialog(IWin32Window).
            this.backgroundPictureBox = null;
            this.ownerControl = null;

            this.yesButton.Click += (a, b) =>
            {
                this.DialogResult = DialogResult.Yes;
                this.Close();
            };

            this.noButton.Click += (a, b) =>
            {
                this.DialogResult = DialogResult.No;
                this.Close();
            };
        }

        /// <summary>
        /// Get or Set when store setting read.
        /// A Guid string is recommended to as this value to avoid customization conflict.
        /// please make sure this variable is set before ShowDialog(),
        /// otherwise a new random guid string will be generated as its ID.
        /// it is suggested to use the same ID with codekey in LDT Catalog.
        /// for example " codeKey='MSO90000_General_ClockCyclicalJitterAutoJitter' " --" CDDJ UI Settings "
        /// </summary>
        public string ID
        {
            get
            {
                // An empty or unset ID is replaced once by a fresh GUID and cached. Count and
                // IsDoNotShow then stay consistent within this instance, but a new instance will
                // not find them again.
                if (string.IsNullOrEmpty(this.id))
                {
                    this.id = System.Guid.NewGuid().ToString("D");
                }

                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Get Set description label's text
        /// </summary>
        public string Description
        {
            get
            {
                return this.descriptionLabel.Text;
            }

            set
            {
                this.descriptionLabel.Text = value;
            }
        }

        /// <summary>
        /// Get Set question label's text
        /// </summary>
        public string Question
        {
            get
            {
                return this.questionLabel.Text;
            }

            set
            {
                this.questionLabel.Text = value;
            }
        }

        /// <summary>
        /// Get Set when store checkbox's checked state
        /// </summary>
        public bool DontShowAgain
        {
            get
            {
                return this.dontShowAgainCheckBox.Checked;
            }

            set
            {
                this.dontShowAgainCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Get Set as messagebox's MessageBoxDefaultButton
        /// </summary>
        public MessageBoxDefaultButton DefaultButton
        {
            get
            {
                // Any AcceptButton other than yesButton, including null, reports Button2.
                return this.AcceptButton == this.yesButton ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
            }

            set
            {
                switch (value)
                {
                    case MessageBoxDefaultButton.Button1:
                        {
                            this.AcceptButton = this.yesButton;
                            break;
                        }

                    // Button2 and Button3 both make No the accept button.
                    default:
                        {
                            this.AcceptButton = this.noButton;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Get Set the value showing the dialog count have invoked. it will be incremented automatically by ShowDialog()
        /// or you can set a 0 value to reset the ShowDialog.
        /// </summary>
        public int Count
        {
            get
            {
                // Stored as "Count." plus ID, under the "DidYouKnow." prefix. Reads 0 when nothing
                // is stored yet.
                return this.GetUserSetting<int>("Count." + this.ID, 0);
            }

            set
            {
                this.SetUserSetting<int>("Count." + this.ID, value);
            }
        }

        /// <summary>
        /// Get Set just like as name
        /// </summary>
        public int Threshold
        {
            // Defaults to 1, so every call shows. IsApplicableToShow takes Count modulo this
            // value, and 0 throws DivideByZeroException once Count is above 0.
            get;
            set;
        } = 1;

        /// <summary>
        /// Get Set when store value of wheather user don't want to see the dialog more.
        /// </summary>
        public bool IsDoNotShow
        {
            get
            {
                return this.GetUserSetting<bool>("IsDoNotShow." + this.ID, false);
            }

            set
            {
                this.SetUserSetting<bool>("IsDoNotShow." + this.ID, value);
            }
        }

        /// <summary>
        /// override ShowDialog method from Form to use other way to show modal.
        /// showning form will become a child of its opener automatically if its opener is a form.
        /// please refer to remarks of System.Windows.Forms.Form.ShowDialog
        /// </summary>
        /// <param name="owner">a form</param>
        /// <returns>default DialogResult of DialogResult.No</returns>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            // A call that does not show still counts, because IsApplicableToShow writes Count back
            // before deciding.
            if (!this.IsApplicableToShow())
            {
                return DialogResult.No;
            }

            // Control.FromHandle gives null for a window that is not a Windows Forms control, and
            // the dialog then opens without dimming.
            this.ownerControl = owner == null ? null : Control.FromHandle(owner.Handle);

            // The cover must come before base.ShowDialog, which blocks until the dialog closes.
            // Uncovering follows its return.
            this.CoverParent();

            var prev = base.ShowDialog(owner);

            this.UncoverParent();

            // The checkbox is stored on every close, whether the answer was Yes, No or anything
            // else.
            this.IsDoNotShow = this.dontShowAgainCheckBox.Checked;

            return prev;
        }

        /// <summary>
        /// override ShowDialog method from Form to show the dialog in Fixed Dialog Style, in the screen center, ignoring its owner
        /// </summary>
        /// <returns>default DialogResult of DialogResult.No</returns>
        public new DialogResult ShowDialog()
        {
            if (!this.IsApplicableToShow())
            {
                return DialogResult.No;
            }

            // The border is used only in the ownerless case and is reset to None afterwards, so a
            // later owned call keeps the borderless layout.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            var prev = base.ShowDialog();

            this.FormBorderStyle = FormBorderStyle.None;

            this.IsDoNotShow = this.dontShowAgainCheckBox.Checked;

            return prev;
        }

        /// <summary>
        /// store user setting to sharedsettings or mysettings
        /// </summary>
        /// <typeparam name="T">setting value type</typeparam>
        /// <param name="name">setting name</param>
        /// <param name="value">setting value</param>
        private void SetUserSetting<T>(string name, T value)
        {
            // Any failure of the settings store is swallowed. The value is then not stored, and
            // showing goes on.
            try
            {
                if (UserSettings.GetUserSharedInstance(null).CanWrite)
                {
                    // The full key is "DidYouKnow." plus the name, for example
                    // "DidYouKnow.IsDoNotShow." plus ID.
                    UserSettings.GetUserSharedInstance(null).Set<T>("DidYouKnow." + name, value);
                }
                else
                {
                    UserSettings.GetUserInstance(null).Set<T>("DidYouKnow." + name, value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// get user setting from sharedsettings or mysettings
        /// </summary>
        /// <typeparam name="T">setting value type</typeparam>
        /// <param name="name">setting name</param>
        /// <param name="defaultValue">default setting value to be returned when there is no such named setting</param>
        /// <returns>sestting value</returns>
        private T GetUserSetting<T>(string name, T defaultValue)
        {
            if (UserSettings.GetUserSharedInstance(null).CanWrite)
            {
                return UserSettings.GetUserSharedInstance(null).Get<T>("DidYouKnow." + name, defaultValue);
            }

            // A value stored while the shared store was writable stays the default.
            return UserSettings.GetUserInstance(null).Get<T>("DidYouKnow." + name, UserSettings.GetUserSharedInstance(null).Get<T>("DidYouKnow." + name, defaultValue));
        }

        /// <summary>
        /// basically it judges the state of DoNotShowAgaingCheckBox.Checked.
        /// it also determines when to show the Dialog.
        /// </summary>
        /// <returns></returns>
        private bool IsApplicableToShow()
        {
            // Opting out is checked before counting, so a dialog the user turned off stops
            // counting.
            if (this.IsDoNotShow)
            {
                return false;
            }

            var count = this.Count;

            // Wraps to 0 at int.MaxValue instead of overflowing to a negative count, so the next
            // call shows as a first call.
            this.Count = count == int.MaxValue ? 0 : count + 1;

            // The count read before the increment decides. With Threshold 3, stored counts 0 to 6
            // show at 0, 3 and 6, so calls one, four and seven appear. Count 0 short-circuits the
            // modulo, so the first call always shows.
            if (count == 0 || count % this.Threshold == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// covers its owner with a translucent picture.
        /// </summary>
        private void CoverParent()
        {
            if (this.ownerControl == null)
            {
                return;
            }

            // From here on the picture box holds this bitmap, and UncoverParent disposes it.
            Bitmap bitmap = new Bitmap(this.ownerControl.Width, this.ownerControl.Height);
            this.ownerControl.DrawToBitmap(bitmap, this.ownerControl.DisplayRectangle);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Black at alpha 128 darkens the snapshot to about half brightness.
                using (Brush alphaBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
                {
                    graphics.FillRectangle(alphaBrush, 0, 0, bitmap.Width, bitmap.Height);
                }
            }

            // Created once and reused for every showing, and fitted to the current owner each time.
            // As a child of the owner it moves with it, and the copied Anchor lets it follow resizing.
            if (this.backgroundPictureBox == null)
            {
                this.backgroundPictureBox = new PictureBox();
                this.backgroundPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            }

            this.backgroundPictureBox.Parent = this.ownerControl;
            this.backgroundPictureBox.Location = new Point(0, 0);
            this.backgroundPictureBox.Size = this.ownerControl.Size;
            this.backgroundPictureBox.Anchor = this.ownerControl.Anchor;

            this.backgroundPictureBox.Image = bitmap;
            this.backgroundPictureBox.Visible = true;
            // BringToFront lifts it above the owner's other controls. Refresh paints it at once,
            // before the modal loop begins.
            this.backgroundPictureBox.BringToFront();
            this.backgroundPictureBox.Refresh();
        }

        /// <summary>
        /// restores its owner 
        /// </summary>
        private void UncoverParent()
        {
            if (this.ownerControl == null)
            {
                return;
            }

            if (this.backgroundPictureBox != null)
            {
                // Disposes the snapshot from CoverParent. An Image that is null or not a Bitmap
                // throws here, and the exception is ignored.
                try
                {
                    ((Bitmap)this.backgroundPictureBox.Image).Dispose();
                }
                catch
                {
                }

                // The box is only hidden, not removed, so the next CoverParent reuses it.
                this.backgroundPictureBox.Visible = false;
            }
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the
        ///    <see cref="T:System.Windows.Forms.Form" />.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged
        ///    resources; false to release only unmanaged
        ///    resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// designer code for controls initializing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DidYouKnowDialog));
            this.backGroundPanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.yesButton = new System.Windows.Forms.Button();
            this.noButton = new System.Windows.Forms.Button();
            this.dontShowAgainCheckBox = new System.Windows.Forms.CheckBox();
            this.questionLabel = new System.Windows.Forms.Label();
            this.backGroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            //
            // backGroundPanel
            //
            this.backGroundPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.backGroundPanel.Controls.Add(this.label2);
            this.backGroundPanel.Controls.Add(this.pictureBox1);
            this.backGroundPanel.Controls.Add(this.descriptionLabel);
            this.backGroundPanel.Controls.Add(this.panel1);
            this.backGroundPanel.Controls.Add(this.questionLabel);
            resources.ApplyResources(this.backGroundPanel, "backGroundPanel");
            this.backGroundPanel.Name = "backGroundPanel";
            //
            // label2
            //
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            //
            // pictureBox1
            //
            this.pictureBox1.Image = global::Agilent.InstrDiag.Properties.Resources.Bulb;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            //
            // descriptionLabel
            //
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            //
            // panel1
            //
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.yesButton);
            this.panel1.Controls.Add(this.noButton);
            this.panel1.Controls.Add(this.dontShowAgainCheckBox);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            //
            // yesButton
            //
            resources.ApplyResources(this.yesButton, "yesButton");
            this.yesButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.yesButton.Name = "yesButton";
            this.yesButton.UseVisualStyleBackColor = true;
            //
            // noButton
            //
            resources.ApplyResources(this.noButton, "noButton");
            this.noButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this.noButton.Name = "noButton";
            this.noButton.UseVisualStyleBackColor = true;
            //
            // dontShowAgainCheckBox
            //
            resources.ApplyResources(this.dontShowAgainCheckBox, "dontShowAgainCheckBox");
            this.dontShowAgainCheckBox.Name = "dontShowAgainCheckBox";
            this.dontShowAgainCheckBox.UseVisualStyleBackColor = true;
            //
            // questionLabel
            //
            resources.ApplyResources(this.questionLabel, "questionLabel");
            this.questionLabel.Name = "questionLabel";
            //
            // DidYouKnowDialog
            //
            this.AcceptButton = this.noButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.backGroundPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DidYouKnowDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.backGroundPanel.ResumeLayout(false);
            this.backGroundPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
