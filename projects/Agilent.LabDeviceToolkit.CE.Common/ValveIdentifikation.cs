/*
 * A small window that marks one valve on a fixed background picture. Thirteen 10 × 10 transparent
 * squares sit at fixed pixel positions over the image, and the constructor turns the square for
 * the given valve number red and shows the window without blocking. Marker positions line up with
 * the image only because the background is drawn unscaled in a window with a fixed border.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.CE.Common
{
    public class ValveIdentifikation : Form
    {
        private PictureBox pictureBox_IDInternalPressure;
        private PictureBox pictureBox_IDVacuum;
        private PictureBox pictureBox_IDRise;
        private PictureBox pictureBox_IDFall;
        private PictureBox pictureBox_IDFill;
        private PictureBox pictureBox_IDEmpty;
        private PictureBox pictureBox_IDFlush;
        private PictureBox pictureBox_IDAmbient;
        private PictureBox pictureBox_IDHighPot;
        private PictureBox pictureBox_IDGround;
        private PictureBox pictureBox_IDHighPressure;
        private PictureBox pictureBox_IDJunction;
        private PictureBox pictureBox_IDLevelSensor;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Show is non-modal, so the constructor returns at once and the caller need not show the
        /// form; with a parent the form is owned by it and takes its icon, without one it stands
        /// alone with no icon.
        /// </summary>
        public ValveIdentifikation(Form parent, int valveNumber)
        {
            InitializeComponent();

            IdentifyValve(valveNumber);

            if (null == parent)
            {
                this.ShowIcon = false;
                Show();
            }
            else
            {
                this.Icon = parent.Icon;
                this.ShowIcon = true;
                Show(parent);
            }
        }
        /// <summary>
        /// Numbers map in a different order from the field declarations (3 is Fill, 5 is
        /// LevelSensor); values outside 1 to 13 change nothing, and earlier red markers are not
        /// cleared.
        /// </summary>
        public void IdentifyValve(int valveNumber)
        {
            switch (valveNumber)
            {
                case 1:
                    pictureBox_IDInternalPressure.BackColor = Color.Red;
                    break;
                case 2:
                    pictureBox_IDVacuum.BackColor = Color.Red;
                    break;
                case 3:
                    pictureBox_IDFill.BackColor = Color.Red;
                    break;
                case 4:
                    pictureBox_IDEmpty.BackColor = Color.Red;
                    break;
                case 5:
                    pictureBox_IDLevelSensor.BackColor = Color.Red;
                    break;
                case 6:
                    pictureBox_IDRise.BackColor = Color.Red;
                    break;
                case 7:
                    pictureBox_IDFall.BackColor = Color.Red;
                    break;
                case 8:
                    pictureBox_IDFlush.BackColor = Color.Red;
                    break;
                case 9:
                    pictureBox_IDAmbient.BackColor = Color.Red;
                    break;
                case 10:
                    pictureBox_IDJunction.BackColor = Color.Red;
                    break;
                case 11:
                    pictureBox_IDHighPot.BackColor = Color.Red;
                    break;
                case 12:
                    pictureBox_IDGround.BackColor = Color.Red;
                    break;
                case 13:
                    pictureBox_IDHighPressure.BackColor = Color.Red;
                    break;
            }
        }
        #region Windows Forms Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Layout is suspended while the markers are placed and resumed once, after every
        /// PictureBox has ended its initialization.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox_IDInternalPressure = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDVacuum = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDRise = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDFall = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDFill = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDEmpty = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDFlush = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDAmbient = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDHighPot = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDGround = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDHighPressure = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDJunction = new System.Windows.Forms.PictureBox();
            this.pictureBox_IDLevelSensor = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDInternalPressure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDVacuum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDRise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDFall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDFill)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDEmpty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDFlush)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDAmbient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDHighPot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDGround)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDHighPressure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDJunction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDLevelSensor)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_IDInternalPressure
            // 
            this.pictureBox_IDInternalPressure.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDInternalPressure.Location = new System.Drawing.Point(130, 354);
            this.pictureBox_IDInternalPressure.Name = "pictureBox_IDInternalPressure";
            this.pictureBox_IDInternalPressure.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDInternalPressure.TabIndex = 0;
            this.pictureBox_IDInternalPressure.TabStop = false;
            // 
            // pictureBox_IDVacuum
            // 
            this.pictureBox_IDVacuum.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDVacuum.Location = new System.Drawing.Point(182, 217);
            this.pictureBox_IDVacuum.Name = "pictureBox_IDVacuum";
            this.pictureBox_IDVacuum.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDVacuum.TabIndex = 1;
            this.pictureBox_IDVacuum.TabStop = false;
            // 
            // pictureBox_IDRise
            // 
            this.pictureBox_IDRise.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDRise.Location = new System.Drawing.Point(151, 339);
            this.pictureBox_IDRise.Name = "pictureBox_IDRise";
            this.pictureBox_IDRise.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDRise.TabIndex = 2;
            this.pictureBox_IDRise.TabStop = false;
            // 
            // pictureBox_IDFall
            // 
            this.pictureBox_IDFall.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDFall.Location = new System.Drawing.Point(88, 339);
            this.pictureBox_IDFall.Name = "pictureBox_IDFall";
            this.pictureBox_IDFall.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDFall.TabIndex = 3;
            this.pictureBox_IDFall.TabStop = false;
            // 
            // pictureBox_IDFill
            // 
            this.pictureBox_IDFill.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDFill.Location = new System.Drawing.Point(200, 217);
            this.pictureBox_IDFill.Name = "pictureBox_IDFill";
            this.pictureBox_IDFill.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDFill.TabIndex = 4;
            this.pictureBox_IDFill.TabStop = false;
            // 
            // pictureBox_IDEmpty
            // 
            this.pictureBox_IDEmpty.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDEmpty.Location = new System.Drawing.Point(218, 217);
            this.pictureBox_IDEmpty.Name = "pictureBox_IDEmpty";
            this.pictureBox_IDEmpty.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDEmpty.TabIndex = 5;
            this.pictureBox_IDEmpty.TabStop = false;
            // 
            // pictureBox_IDFlush
            // 
            this.pictureBox_IDFlush.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDFlush.Location = new System.Drawing.Point(151, 308);
            this.pictureBox_IDFlush.Name = "pictureBox_IDFlush";
            this.pictureBox_IDFlush.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDFlush.TabIndex = 6;
            this.pictureBox_IDFlush.TabStop = false;
            // 
            // pictureBox_IDAmbient
            // 
            this.pictureBox_IDAmbient.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDAmbient.Location = new System.Drawing.Point(104, 289);
            this.pictureBox_IDAmbient.Name = "pictureBox_IDAmbient";
            this.pictureBox_IDAmbient.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDAmbient.TabIndex = 7;
            this.pictureBox_IDAmbient.TabStop = false;
            // 
            // pictureBox_IDHighPot
            // 
            this.pictureBox_IDHighPot.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDHighPot.Location = new System.Drawing.Point(330, 357);
            this.pictureBox_IDHighPot.Name = "pictureBox_IDHighPot";
            this.pictureBox_IDHighPot.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDHighPot.TabIndex = 8;
            this.pictureBox_IDHighPot.TabStop = false;
            // 
            // pictureBox_IDGround
            // 
            this.pictureBox_IDGround.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDGround.Location = new System.Drawing.Point(303, 357);
            this.pictureBox_IDGround.Name = "pictureBox_IDGround";
            this.pictureBox_IDGround.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDGround.TabIndex = 9;
            this.pictureBox_IDGround.TabStop = false;
            // 
            // pictureBox_IDHighPressure
            // 
            this.pictureBox_IDHighPressure.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDHighPressure.Location = new System.Drawing.Point(356, 357);
            this.pictureBox_IDHighPressure.Name = "pictureBox_IDHighPressure";
            this.pictureBox_IDHighPressure.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDHighPressure.TabIndex = 10;
            this.pictureBox_IDHighPressure.TabStop = false;
            // 
            // pictureBox_IDJunction
            // 
            this.pictureBox_IDJunction.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDJunction.Location = new System.Drawing.Point(309, 322);
            this.pictureBox_IDJunction.Name = "pictureBox_IDJunction";
            this.pictureBox_IDJunction.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDJunction.TabIndex = 11;
            this.pictureBox_IDJunction.TabStop = false;
            // 
            // pictureBox_IDLevelSensor
            // 
            this.pictureBox_IDLevelSensor.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_IDLevelSensor.Location = new System.Drawing.Point(164, 217);
            this.pictureBox_IDLevelSensor.Name = "pictureBox_IDLevelSensor";
            this.pictureBox_IDLevelSensor.Size = new System.Drawing.Size(10, 10);
            this.pictureBox_IDLevelSensor.TabIndex = 12;
            this.pictureBox_IDLevelSensor.TabStop = false;
            // 
            // ValveIdentifikation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = Resources.ValveIdentifikation_Background;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(412, 488);
            this.Controls.Add(this.pictureBox_IDLevelSensor);
            this.Controls.Add(this.pictureBox_IDJunction);
            this.Controls.Add(this.pictureBox_IDHighPressure);
            this.Controls.Add(this.pictureBox_IDGround);
            this.Controls.Add(this.pictureBox_IDHighPot);
            this.Controls.Add(this.pictureBox_IDAmbient);
            this.Controls.Add(this.pictureBox_IDFlush);
            this.Controls.Add(this.pictureBox_IDEmpty);
            this.Controls.Add(this.pictureBox_IDFill);
            this.Controls.Add(this.pictureBox_IDFall);
            this.Controls.Add(this.pictureBox_IDRise);
            this.Controls.Add(this.pictureBox_IDVacuum);
            this.Controls.Add(this.pictureBox_IDInternalPressure);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValveIdentifikation";
            this.Text = "Valve Identifikation";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDInternalPressure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDVacuum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDRise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDFall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDFill)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDEmpty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDFlush)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDAmbient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDHighPot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDGround)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDHighPressure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDJunction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IDLevelSensor)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
