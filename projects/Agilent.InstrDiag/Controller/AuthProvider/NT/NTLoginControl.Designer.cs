using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    partial class NTLoginControl
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NTLoginControl));
            this.label1 = new System.Windows.Forms.Label();
            this.NTUsernameLbl = new System.Windows.Forms.Label();
            this.NTDisplayNameLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // NTUsernameLbl
            // 
            resources.ApplyResources(this.NTUsernameLbl, "NTUsernameLbl");
            this.NTUsernameLbl.Name = "NTUsernameLbl";
            // 
            // NTDisplayNameLbl
            // 
            resources.ApplyResources(this.NTDisplayNameLbl, "NTDisplayNameLbl");
            this.NTDisplayNameLbl.Name = "NTDisplayNameLbl";
            // 
            // NTLoginControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.NTDisplayNameLbl);
            this.Controls.Add(this.NTUsernameLbl);
            this.Controls.Add(this.label1);
            this.Name = "NTLoginControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private Label NTUsernameLbl;
        private Label NTDisplayNameLbl;
    }
}
