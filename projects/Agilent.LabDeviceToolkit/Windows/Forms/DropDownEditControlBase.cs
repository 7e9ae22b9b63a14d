/*
 * Shows an assigned form as a popup under a control made of an edit panel and a toggle button, and
 * closes it when the user clicks elsewhere. Checking the button places and shows the form, records
 * its screen rectangle with GlobalMouseEvents, hooks the list events of every ComboBox nested in
 * the form, and starts global mouse tracking. An outside left click or any non-client click
 * unchecks the button, which unhooks the combos, stops tracking, clears the extra areas and hides
 * the form. While a combo list is open, its rectangle is kept in ExtraScreenAreas. Derived
 * controls fill editPanel and set DropDownForm.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Base class for controls that use a popup form for editing
    /// </summary>
    public class DropDownEditControlBase : UserControl
    {        
        //GlobalMouseEvents is used to detect clicks outside the DropDownForm area
        GlobalMouseEvents globalMouseEvents = null;

        private Form dropDownForm;

        private IContainer components = null;
        protected DropDownButton dropDownButton;
        protected Panel editPanel;

        /// <summary>
        /// Base constructor
        /// </summary>
        public DropDownEditControlBase()
        {
            InitializeComponent();            
            dropDownForm = null;            
            
            // Tracking is created stopped and runs only while the popup is open.
            globalMouseEvents = new GlobalMouseEvents();
            globalMouseEvents.Stop();

            //Check if clicks are inside The DropDownForm area
            globalMouseEvents.MouseClick += (sender, e) =>
            {
                // Only left clicks count, and only when they fall outside the area set at open
                // time while the popup is showing.
                if (e.Button == MouseButtons.Left && !e.IsInScreenArea && dropDownButton.Checked)
                    dropDownButton.Checked = false;
            };
            // A non-client click closes the popup whatever its position or button.
            globalMouseEvents.NCMouseClick += (sender,e) =>
            {
                if (dropDownButton.Checked)
                    dropDownButton.Checked = false;
            };            
            
            dropDownButton.CheckedChanged += delegate 
            {
                // With no form assigned, checking the button changes only its own look.
                if (DropDownForm == null)
                    return;

                if (dropDownButton.Checked)
                {
                    // The button is disabled while open, so clicking it counts only as an outside
                    // click that unchecks it instead of also toggling it back.
                    dropDownButton.Enabled = false;

                    Point location = CalculatePopupLocation();
                    DropDownForm.Location = location;
                    DropDownForm.Show(this);
                    // The area is set after Show, from the same location and the form's current
                    // size. A later resize of the form is not tracked.
                    globalMouseEvents.ScreenArea = new Rectangle(location, DropDownForm.Size);
                    globalMouseEvents.ExtraScreenAreas.Clear();

                    // Every ComboBox at any depth is hooked. The close branch removes the same
                    // methods, which keeps repeated opens from stacking handlers.
                    foreach (ComboBox comboBox in FindComboBoxes(DropDownForm))
                    {
                        comboBox.DropDown += new EventHandler(ComboBox_DropDown);
                        comboBox.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);
                    }
                    // Tracking starts only after the area and the combo hooks are in place.
                    globalMouseEvents.Start();
                }
                else
                {
                    foreach (ComboBox comboBox in FindComboBoxes(DropDownForm))
                    {
                        comboBox.DropDown -= new EventHandler(ComboBox_DropDown);
                        comboBox.DropDownClosed -= new EventHandler(ComboBox_DropDownClosed);
                    }
                    globalMouseEvents.Stop();
                    globalMouseEvents.ExtraScreenAreas.Clear();
                    
                    DropDownForm.Hide();
                    dropDownButton.Enabled = true;
                }                
            };

            //DropDownForm must be visible ALWAYS when the editor is visible
            this.Move += delegate
            {
                if (DropDownForm != null)
                    DropDownForm.Location = CalculatePopupLocation();
            };
        }

        void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                // Entries are matched to a combo by the Owner reference that ComboBox_DropDown
                // stored.
                GlobalMouseEvents.OwnedRectangle ownedRectangle = globalMouseEvents.ExtraScreenAreas.Find(temp => temp.Owner == comboBox);
                if (ownedRectangle != null)
                {
                    //Milliseconds to wait before the drop down area is removed
                    int millisecondsBeforeRemove = 400;
                    // Removal is delayed 400 ms on a UI timer, so the click that closed the list is
                    // still treated as inside the popup, unless the list has dropped again.
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    timer.Interval = millisecondsBeforeRemove;
                    timer.Tick += (s, args) =>
                    {
                        timer.Stop();
                        timer.Dispose();
                        // If the list was opened again within the delay, its entry is kept.
                        if (!comboBox.DroppedDown)
                            globalMouseEvents.ExtraScreenAreas.Remove(ownedRectangle);
                    };

                    timer.Start();                    
                }
            }
        }

        /// <summary>
        /// Registers the area of a combo list that has just opened, or updates the rectangle when
        /// the combo already has an entry.
        /// </summary>
        void ComboBox_DropDown(object sender, EventArgs e)
        {
            // BeginInvoke needs a live window handle, so the call is skipped once the control is
            // disposed or before its handle exists.
            if (this.IsDisposed || !this.IsHandleCreated)
                return;

            // The rectangles are read after the current message finishes, once the list is
            // actually open.
            this.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                ComboBox comboBox = sender as ComboBox;
                if (comboBox != null)
                {
                    GlobalMouseEvents.OwnedRectangle ownedRectangle = globalMouseEvents.ExtraScreenAreas.Find(temp => temp.Owner == comboBox);
                    if (ownedRectangle == null)
                    {
                        Rectangle wholeArea;
                        Rectangle editArea;
                        Rectangle dropDownArea;
                        // The first time a combo opens, both the whole combo area and its list
                        // area are recorded. Later opens only refresh the list rectangle.
                        User32Helpers.GetComboBoxRectangles(comboBox, out wholeArea, out editArea, out dropDownArea);
                        globalMouseEvents.ExtraScreenAreas.Add(new GlobalMouseEvents.OwnedRectangle(comboBox, wholeArea, dropDownArea));
                    }
                    else
                    {
                        ownedRectangle.Rectangle = User32Helpers.GetComboBoxDropDownRectangle(comboBox);
                    }
                }
            }));
        }

        /// <summary>
        /// The form to show as a drop down control
        /// </summary>
        public Form DropDownForm
        {
            get
            {
                return dropDownForm;
            }
            set
            {
                // Assigning the same form again does nothing. Combos are found and hooked only
                // when the popup opens.
                if (dropDownForm == value)
                    return;

                dropDownForm = value;
            }
        }

        /// <summary>
        /// Searches the control tree depth first and returns combos nested at any level. A null
        /// parent gives an empty list.
        /// </summary>
        List<ComboBox> FindComboBoxes(Control parent)
        {
            
            List<ComboBox> comboBoxes = new List<ComboBox>();
            if (parent != null)
            {
                foreach (Control control in parent.Controls)
                {
                    ComboBox cmb = control as ComboBox;
                    if (cmb != null)
                        comboBoxes.Add(cmb);

                    comboBoxes.AddRange(FindComboBoxes(control));
                }
            }
            return comboBoxes;
        }

        /// <summary>
        /// Checks if the DropDownForm is visible
        /// </summary>
        /// <returns>True if the DropDownForm is visible</returns>
        private bool IsDropDownFormVisible()
        {
            return DropDownForm != null && DropDownForm.Visible;
        }

        /// <summary>
        /// Calculates the position of the popup form
        /// </summary>
        /// <returns>The position in screen coordinates of the DropDownForm</returns>
        private Point CalculatePopupLocation()
        {
            // The popup sits one pixel left of the display rectangle and one pixel below its
            // bottom, e.g. a 159x16 rectangle at (0,0) gives client point (-1,17), converted to
            // screen coordinates.
            Rectangle r = this.DisplayRectangle;
            return this.PointToScreen(new Point(r.Left - 1, r.Top + r.Height + 1));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && globalMouseEvents != null)
            {
                // Global tracking is stopped so it does not keep running after the control is
                // gone.
                globalMouseEvents.Stop();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// editPanel fills the control and the 23 px button is docked to the right.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DropDownEditControlBase));
            this.editPanel = new Panel();
            this.dropDownButton = new DropDownButton();
            this.SuspendLayout();
            // 
            // editPanel
            // 
            this.editPanel.BackColor = Color.White;
            this.editPanel.Dock = DockStyle.Fill;
            this.editPanel.Location = new Point(0, 0);
            this.editPanel.Name = "editPanel";
            this.editPanel.Padding = new Padding(3, 2, 2, 2);
            this.editPanel.Size = new Size(138, 18);
            this.editPanel.TabIndex = 4;
            // 
            // dropDownButton
            // 
            this.dropDownButton.Appearance = Appearance.Button;
            this.dropDownButton.BackColor = Color.White;
            this.dropDownButton.CheckAlign = ContentAlignment.MiddleCenter;
            this.dropDownButton.Dock = DockStyle.Right;
            this.dropDownButton.FlatAppearance.BorderSize = 0;
            this.dropDownButton.FlatAppearance.CheckedBackColor = SystemColors.GradientActiveCaption;
            this.dropDownButton.FlatStyle = FlatStyle.Flat;
            this.dropDownButton.Image = ((Image)(resources.GetObject("dropDownButton.Image")));
            this.dropDownButton.Location = new Point(138, 0);
            this.dropDownButton.Margin = new Padding(0);
            this.dropDownButton.Name = "dropDownButton";
            this.dropDownButton.Size = new Size(23, 18);
            this.dropDownButton.TabIndex = 3;
            this.dropDownButton.TextAlign = ContentAlignment.MiddleCenter;
            this.dropDownButton.UseVisualStyleBackColor = false;
            // 
            // DropDownEditControlBase
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.editPanel);
            this.Controls.Add(this.dropDownButton);
            this.Name = "DropDownEditControlBase";
            this.Size = new Size(161, 18);
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// A custom button that never get focus, so it does not capture key messages bound to shortcuts.
        /// </summary>
        protected class DropDownButton : CheckBox
        {
            /// <summary>
            /// Keeps keyboard focus on the editor while the popup toggles.
            /// </summary>
            public DropDownButton()
                : base()
            {
                this.Appearance = Appearance.Button;
                this.TextAlign = ContentAlignment.MiddleCenter;
                // Turning off Selectable keeps the button from taking focus by click or Tab.
                this.SetStyle(ControlStyles.Selectable, false);
            }

            /// <summary>
            /// No focus rectangle is drawn on the button.
            /// </summary>
            protected override bool ShowFocusCues
            {
                get
                {
                    return false;
                }
            }
        }
    }
}
