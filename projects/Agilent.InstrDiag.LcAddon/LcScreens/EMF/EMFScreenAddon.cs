/*
 * Puts the EMF screen into the host application as a Windows Forms control that wraps a WPF
 * EMFScreenContent in an ElementHost. The interface properties tell the host how to list the
 * screen: its name, help entry, icon, Online and Review modes, the LabAdvisorPro level, and that
 * no connection is needed. Init builds the WPF content for the chosen system and Release tears it
 * down, both under the same lock.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Integration;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.LcAddon.Properties;

namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
	public class EMFScreenAddon : LcScreenBase, IAddonScreen, IAddonScreenPermRestricted
	{
		#region Components
		public EMFScreenAddon()
		{
		}
		#endregion

        #region IAddonScreen Implementation
        public string AddonName { get { return Strings.UcEMFsHeadline + " (NEW)"; } }
		/// <summary>
		/// The path is always empty, and any assigned value is discarded.
		/// </summary>
		public string DataStoragePath { get { return string.Empty; } set { } }
		public string HelpID { get { return "LCTools_EMF2_Descr.htm"; } }
		public string HelpName { get { return "LabAdvisorLCInstrument"; } }
		public Image Icon { get { return LcResources.EMF_navigation_tree_white; } }
		public AddonMode Mode { get { return AddonMode.Online | AddonMode.Review; } }
		public bool NeedsConnection { get { return false; } }
		public int Priority { get { return 19; } }
		public ILabSynchronize Synchronizer { get { return null; } }
		public ProductLevel ValidForLevel { get { return ProductLevel.LabAdvisorPro; } }
		/// <summary>
		/// A new empty list is built on each read.
		/// </summary>
		public System.Collections.Generic.List<int> ValidForProductNumbers { get { return new System.Collections.Generic.List<int>(); } }

		/// <summary>
		/// The permission check runs each time the returned delegate is invoked, not when the
		/// property is read.
		/// </summary>
		public Func<bool> PermissionCallback => () => AuthController.Instance.HasPermission(AuthController.PERM_MANAGEEMFS);
		#endregion

		#region IScreenSupport Implementation
		private object contentLock = new object();
		private ElementHost contentHost = null;
		private EMFScreenContent wpfEmfControl = null;

		public void Init(ILabSystem selectedSystem)
		{
			lock (contentLock)
			{
				this.wpfEmfControl = new EMFScreenContent(selectedSystem);
				this.contentHost = new System.Windows.Forms.Integration.ElementHost();
				this.contentHost.Dock = System.Windows.Forms.DockStyle.Fill;
				this.contentHost.Child = this.wpfEmfControl;
				this.Controls.Add(this.contentHost);
			}
		}

		public void Release()
		{
			lock (contentLock)
			{
				// The host is removed from Controls before it is disposed. The fields are then
				// cleared, so a second Release finds nothing to dispose.
				this.Controls.Clear();
				this.contentHost?.Dispose();
				this.contentHost = null;
				this.wpfEmfControl = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// EMFScreenAddon
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "EMFScreenAddon";
			this.Size = new System.Drawing.Size(233, 183);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
