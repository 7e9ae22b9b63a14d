/*
 * A modal WinForms message box shows a read-only prompt, an optional icon, up to three
 * configurable buttons, and either a drop-down list or stacked validated text inputs. Callers
 * build the dialog, call SetText, SetIcon, SetButtons and optionally ShowSelectBox or AddInputBox,
 * then show it and read the DialogResult. Buttons that carry their own DialogResult close the form
 * directly. A button captioned OK closes it only after every input box passes
 * UIValueInput.IsEnterValueValid. Values come back through GetSelectedBoxItem or through the
 * shared InputValueDescription objects, which the input controls update as the user types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class UIMessageDialog : Form
    {
        /// <summary>
        /// A single static TraceSource is shared by every dialog instance; the Load handler writes
        /// one information line per dialog shown.
        /// </summary>
        internal static TraceSource trace = new TraceSource("LDTCore");

        /// <summary>
        /// Stays null until the first AddInputBox call, and GetInputValues and GetInputValue use
        /// that null to mean no inputs were added.
        /// </summary>
        List<UIValueInput> mInputBoxes;
        ComboBox listBox = new ComboBox();

        private System.ComponentModel.IContainer components;
        internal Panel panelRight;
        internal Panel panelInput;
        internal Panel panelButtons;
        internal Panel panelDialogIcon;
        internal Panel panelButtonRight;
        internal Panel panelButtonLeft;
        internal Panel panelButtonCenter;
        internal ImageList listDialogImages;
        internal Panel panelMessage;
        protected internal Button btnRight;
        protected internal Button btnLeft;
        protected internal Button btnCenter;
        protected internal PictureBox pictureDialog;
        protected internal TextBox txtPrompt;
        internal Panel Panel1;

        #region Constructor

        public UIMessageDialog()
        {
            InitializeComponent();

            // The visual style is applied after InitializeComponent so that every child control
            // already exists when it is styled.
            VisualStyles.CurrentVisualStyle.VisualStyle.ApplyVisualStyle(this);
            
            btnLeft.Click += new EventHandler(btnLeft_Click);
            btnCenter.Click += new EventHandler(btnCenter_Click);
            btnRight.Click += new EventHandler(btnRight_Click);
            this.Load += new EventHandler(UIMessageDialog_Load);
            this.Resize += new EventHandler(UIMessageDialog_Resize);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each value selects one case in SetButtons, which sets the captions and visibility of the
        /// three buttons.
        /// </summary>
        public enum Buttons
        {
            OkCancelAbrt,
            OkCancel,
            Ok,
            Cancel,
            YesNo,
            YesNoAbrt,
            OkCancelSkip
        }

        public enum Icons
        {
            ErrorIcon,
            WarningIcon,
            NoticeIcon
        }

        public void SetText(string text)
        {
            this.txtPrompt.Text = text;
        }
        
        public void SetIcon(Icons iconType)
        {
            // The enum's integer value is used as the image index, so the order ErrorIcon,
            // WarningIcon, NoticeIcon must match images 0, 1 and 2 of listDialogImages.
            pictureDialog.Image = this.listDialogImages.Images[(int)iconType];
        }
        
        public void SetIcon(Image image)
        {
            pictureDialog.Image = image;
            // The position and size set here are temporary, because the Load and Resize handlers
            // later recenter the picture inside the icon panel.
            pictureDialog.Location = new Point(0, 24);
            pictureDialog.Width = image.Width;
            pictureDialog.Height = image.Height;
        }

        /// <summary>
        /// Only the properties named in the chosen case change, and all others keep their designer
        /// or earlier values. OK buttons get no DialogResult, so a click on one goes through
        /// ValidateInputBoxes, which compares the caption text. For example, in OkCancel the centre
        /// OK button closes the form only after validation, while the right Cancel button closes it
        /// at once with DialogResult.Cancel.
        /// </summary>
        public void SetButtons(Buttons buttons)
        {
            switch (buttons)
            {
                case Buttons.Ok:
                    btnLeft.Visible = false;
                    btnCenter.Visible = false;
                    btnRight.Visible = true;
                    btnRight.Text = Strings.btnText_OK;
                    break;

                case Buttons.Cancel:
                    btnLeft.Visible = false;
                    btnCenter.Visible = false;
                    btnRight.Visible = true;
                    btnRight.DialogResult = DialogResult.Cancel;
                    btnRight.Text = Strings.btnText_Cancel;
                    break;

                case Buttons.OkCancel:
                    btnLeft.Visible = false;
                    btnCenter.Visible = true;
                    btnRight.Visible = true;
                    btnRight.Text = Strings.btnText_Cancel;
                    btnRight.DialogResult = DialogResult.Cancel;
                    btnCenter.Text = Strings.btnText_OK;
                    break;

                case Buttons.OkCancelAbrt:
                    btnLeft.Visible = true;
                    btnCenter.Visible = true;
                    btnRight.Visible = true;
                    btnRight.Text = Strings.btnText_Abort;
                    btnRight.DialogResult = DialogResult.Abort;
                    btnCenter.Text = Strings.btnText_Cancel;
                    btnCenter.DialogResult = DialogResult.Cancel;
                    btnLeft.Text = Strings.btnText_OK;
                    break;

                case Buttons.YesNo:
                    btnLeft.Visible = false;
                    btnCenter.Visible = true;
                    btnRight.Visible = true;
                    btnCenter.Text = Strings.btnText_Yes;
                    btnCenter.DialogResult = DialogResult.Yes;
                    btnRight.Text = Strings.btnText_No;
                    btnRight.DialogResult = DialogResult.No;
                    break;

                case Buttons.YesNoAbrt:
                    btnLeft.Visible = true;
                    btnCenter.Visible = true;
                    btnRight.Visible = true;
                    btnRight.Text = Strings.btnText_Abort;
                    btnRight.DialogResult = DialogResult.Abort;
                    btnCenter.Text = Strings.btnText_No;
                    btnCenter.DialogResult = DialogResult.No;
                    btnLeft.Text = Strings.btnText_Yes;
                    btnLeft.DialogResult = DialogResult.Yes;
                    break;

                case Buttons.OkCancelSkip:
                    btnLeft.Visible = true;
                    btnCenter.Visible = true;
                    btnRight.Visible = true;
                    btnRight.Text = Strings.btnText_Skip;
                    btnRight.DialogResult = DialogResult.Ignore;
                    btnCenter.Text = Strings.btnText_Cancel;
                    btnCenter.DialogResult = DialogResult.Cancel;
                    btnLeft.Text = Strings.btnText_OK;
                    break;
            }
        }

        /// <summary>
        /// Items are appended, so calling this twice doubles the list. Clearing panelInput removes
        /// any boxes added by AddInputBox from view, but mInputBoxes still holds them. DropDownList
        /// limits the user to the listed entries, and the first entry is preselected when there is
        /// one.
        /// </summary>
        public void ShowSelectBox(List<string> listItems)
        {
            listBox.Items.AddRange(listItems.ToArray());
            panelInput.Controls.Clear();
            panelInput.Controls.Add(listBox);
            listBox.Dock = DockStyle.Fill;
            if (listBox.Items.Count > 0)
            {
                listBox.SelectedIndex = 0;
            }
            listBox.DropDownStyle = ComboBoxStyle.DropDownList;
            panelInput.Height = 25;
            panelInput.Visible = true;
        }

        public void AddInputBox(InputValueDescription valueDescription)
        {
            UIValueInput uiValueInput = new UIValueInput();

            if (mInputBoxes == null)
            {
                mInputBoxes = new List<UIValueInput>();
            }

            uiValueInput.ValueDescription = valueDescription;
            mInputBoxes.Add(uiValueInput);

            panelInput.Controls.Add(uiValueInput);
            // Moving the new box to index 0 makes it dock last, so it sits below the boxes already
            // added and the boxes appear top to bottom in call order.
            panelInput.Controls.SetChildIndex(uiValueInput, 0);
            uiValueInput.Dock = DockStyle.Top;

            // For example, three boxes give a panel height of 102 and a form height of 276.
            panelInput.Height = mInputBoxes.Count * 34; //34 = controlheigth + padding
            this.Height = 174 + this.panelInput.Height;

            panelInput.Visible = true;

        }

        /// <summary>
        /// With DropDownList the Text is the selected item's caption, or an empty string when the
        /// list has no items.
        /// </summary>
        public string GetSelectedBoxItem()
        {
            if (listBox != null)
            {
                return listBox.Text;
            }
            return null;
        }

        /// <summary>
        /// Returns the same description objects the input controls hold, so each Value already
        /// reflects the last text typed. Returns null when no box was ever added.
        /// </summary>
        public List<InputValueDescription> GetInputValues()
        {
            if (mInputBoxes == null)
            {
                return null;
            }

            var inputValues = new List<InputValueDescription>();
            foreach (var item in mInputBoxes)
            {
                inputValues.Add(item.ValueDescription);
            }

            return inputValues;
        }

        public InputValueDescription GetInputValue()
        {
            if (mInputBoxes == null)
            {
                return null;
            }

            // Only the first box added is returned; any others are reachable only through
            // GetInputValues.
            return mInputBoxes[0].ValueDescription;
        }

        void btnLeft_Click(object sender, EventArgs e)
        {
            ValidateInputBoxes(btnLeft.Text);
        }

        void btnCenter_Click(object sender, EventArgs e)
        {
            ValidateInputBoxes(btnCenter.Text);
        }

        void btnRight_Click(object sender, EventArgs e)
        {
            ValidateInputBoxes(btnRight.Text);
        }

        /// <summary>
        /// Only an OK caption triggers work here. The first invalid box leaves DialogResult unset,
        /// so the form stays open and that box is coloured as an error. Every other caption relies
        /// on the button's own DialogResult to close the form.
        /// </summary>
        void ValidateInputBoxes(string btnCaption)
        {
            if (btnCaption == Strings.btnText_OK)
            {
                if (mInputBoxes != null)
                {
                    foreach (UIValueInput item in mInputBoxes)
                    {
                        if (!item.IsEnterValueValid(true))
                        {
                            return;
                        }
                    }

                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    this.DialogResult = DialogResult.OK;
                }

            }
        }

        #endregion


        private void UIMessageDialog_Load(object sender, EventArgs e)
        {
            trace.TraceInformation(string.Format("{0}: {1}", DateTime.Now, GetInfoString()));

            // Integer division centres the picture. For example, an icon panel 80 wide with a
            // 48-pixel image gives x 16, and a prompt 100 high gives y 26.
            pictureDialog.Location = new Point(Convert.ToInt32((panelDialogIcon.Width - pictureDialog.Width) / 2), Convert.ToInt32((this.txtPrompt.Height - pictureDialog.Height) / 2));
        }

        private void UIMessageDialog_Resize(object sender, EventArgs e)
        {
            pictureDialog.Location = new Point(Convert.ToInt32((panelDialogIcon.Width - pictureDialog.Width) / 2), Convert.ToInt32((this.txtPrompt.Height - pictureDialog.Height) / 2));
        }

        public string GetInfoString()
        {
            // Each CRLF in the prompt becomes ';', so the trace entry stays on one line; for
            // example "A\r\nB" is logged as "A;B".
            return $"Showing MessageBox: Title: '{this.Text}'; Prompt: '{this.txtPrompt.Text.Replace("\r\n", ";")}'";
        }

        #region Windows Form Designer generated code

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout values come from the form's resource file through ApplyResources. The image list
        /// is also loaded from resources, and its key order defines the indices SetIcon uses.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIMessageDialog));
            this.panelRight = new Panel();
            this.txtPrompt = new TextBox();
            this.panelInput = new Panel();
            this.panelButtons = new Panel();
            this.panelButtonLeft = new Panel();
            this.btnLeft = new Button();
            this.panelButtonCenter = new Panel();
            this.btnCenter = new Button();
            this.panelButtonRight = new Panel();
            this.btnRight = new Button();
            this.panelDialogIcon = new Panel();
            this.pictureDialog = new PictureBox();
            this.listDialogImages = new ImageList(this.components);
            this.panelMessage = new Panel();
            this.Panel1 = new Panel();
            this.panelRight.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelButtonLeft.SuspendLayout();
            this.panelButtonCenter.SuspendLayout();
            this.panelButtonRight.SuspendLayout();
            this.panelDialogIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelMessage.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.txtPrompt);
            this.panelRight.Controls.Add(this.panelInput);
            this.panelRight.Controls.Add(this.panelButtons);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // txtPrompt
            // 
            this.txtPrompt.AcceptsReturn = true;
            this.txtPrompt.AcceptsTab = true;
            this.txtPrompt.BackColor = Color.White;
            this.txtPrompt.BorderStyle = BorderStyle.FixedSingle;
            this.txtPrompt.Cursor = Cursors.Arrow;
            resources.ApplyResources(this.txtPrompt, "txtPrompt");
            this.txtPrompt.Name = "txtPrompt";
            this.txtPrompt.ReadOnly = true;
            this.txtPrompt.TabStop = false;
            // 
            // panelInput
            // 
            resources.ApplyResources(this.panelInput, "panelInput");
            this.panelInput.Name = "panelInput";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panelButtonLeft);
            this.panelButtons.Controls.Add(this.panelButtonCenter);
            this.panelButtons.Controls.Add(this.panelButtonRight);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // panelButtonLeft
            // 
            this.panelButtonLeft.Controls.Add(this.btnLeft);
            resources.ApplyResources(this.panelButtonLeft, "panelButtonLeft");
            this.panelButtonLeft.Name = "panelButtonLeft";
            // 
            // btnLeft
            // 
            resources.ApplyResources(this.btnLeft, "btnLeft");
            this.btnLeft.Name = "btnLeft";
            // 
            // panelButtonCenter
            // 
            this.panelButtonCenter.Controls.Add(this.btnCenter);
            resources.ApplyResources(this.panelButtonCenter, "panelButtonCenter");
            this.panelButtonCenter.Name = "panelButtonCenter";
            // 
            // btnCenter
            // 
            resources.ApplyResources(this.btnCenter, "btnCenter");
            this.btnCenter.Name = "btnCenter";
            // 
            // panelButtonRight
            // 
            this.panelButtonRight.Controls.Add(this.btnRight);
            resources.ApplyResources(this.panelButtonRight, "panelButtonRight");
            this.panelButtonRight.Name = "panelButtonRight";
            // 
            // btnRight
            // 
            resources.ApplyResources(this.btnRight, "btnRight");
            this.btnRight.Name = "btnRight";
            // 
            // panelDialogIcon
            // 
            this.panelDialogIcon.Controls.Add(this.pictureDialog);
            resources.ApplyResources(this.panelDialogIcon, "panelDialogIcon");
            this.panelDialogIcon.Name = "panelDialogIcon";
            // 
            // pictureDialog
            // 
            resources.ApplyResources(this.pictureDialog, "pictureDialog");
            this.pictureDialog.Name = "pictureDialog";
            this.pictureDialog.TabStop = false;
            // 
            // listDialogImages
            // 
            this.listDialogImages.ImageStream = ((ImageListStreamer)(resources.GetObject("listDialogImages.ImageStream")));
            this.listDialogImages.TransparentColor = Color.Transparent;
            this.listDialogImages.Images.SetKeyName(0, "stop_48_h.png");
            this.listDialogImages.Images.SetKeyName(1, "warning.ico");
            this.listDialogImages.Images.SetKeyName(2, "application_icon_48.png");
            // 
            // panelMessage
            // 
            this.panelMessage.Controls.Add(this.Panel1);
            this.panelMessage.Controls.Add(this.panelDialogIcon);
            resources.ApplyResources(this.panelMessage, "panelMessage");
            this.panelMessage.Name = "panelMessage";
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.panelRight);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // UIMessageDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UIMessageDialog";
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panelButtonLeft.ResumeLayout(false);
            this.panelButtonCenter.ResumeLayout(false);
            this.panelButtonRight.ResumeLayout(false);
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelMessage.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
