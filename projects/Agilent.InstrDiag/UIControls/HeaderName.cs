/*
 * Shows the name and a type picture for either a lab system or a single lab instrument, and keeps
 * both current as the bound object raises PropertyChanged. Setting DataSource first removes the
 * handlers from the previous source. It then subscribes the name handler to the new source, and
 * the type-image handler to the instrument itself or to each of the system's instruments,
 * recording those instruments for later removal. Both handlers switch to the UI thread with Invoke
 * before touching child controls. The label colour follows the parent's background whenever
 * BackColor is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UIControls
{
	public class HeaderName : HeaderBase
	{
		#region Data Members
		/// <summary>
		/// Either an ILabSystem or an ILabInstrument; any other PropertyChanged source gets the
		/// name handler only, with no name and no type-image updates.
		/// </summary>
		private INotifyPropertyChanged dataSource;
		private Label lblName;
		private PictureBox pbType;
		private IContainer components = null;
		/// <summary>
		/// Instruments of the current system that carry Instr_PropertyChanged, kept so that the
		/// handler can be removed from exactly these objects even if the system's instrument list
		/// changes later.
		/// </summary>
		private readonly List<ILabInstrument> boundInstrs = new List<ILabInstrument>();

		#endregion

		#region Constructor

		public HeaderName()
		{
			#region WinForms Designer Init

			InitializeComponent();

			#endregion
		}

		#endregion

		#region Public Properties

		public INotifyPropertyChanged DataSource
		{
			get => this.dataSource;
			set
			{
				// Runs before the field is replaced, because unbinding needs the old source and
				// its recorded instruments.
				UnbindPropertyChanged();
				this.dataSource = value;
				this.dataSource.PropertyChanged += this.DataSource_PropertyChanged;

				// The picture is chosen before the name is set; for a system it depends on the
				// instrument count at this moment.
				SetTypeImg();

				if (this.dataSource is ILabSystem)
				{
					this.lblName.Text = (this.dataSource as ILabSystem).SysName;
					foreach (ILabInstrument instr in (this.dataSource as ILabSystem).SysInstruments)
					{
						instr.PropertyChanged += this.Instr_PropertyChanged;
						this.boundInstrs.Add(instr);
					}
				}
				else if (this.dataSource is ILabInstrument)
				{
					this.lblName.Text = (this.dataSource as ILabInstrument).InstrName;
					// For a single instrument the same object carries both handlers: one updates
					// the name and the other updates the picture.
					this.dataSource.PropertyChanged += this.Instr_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// For a system only a SysName change updates the label, while for an instrument any
		/// property change re-reads InstrName.
		/// </summary>
		private void DataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// Re-enters this method on the UI thread with the same arguments, where
				// InvokeRequired is false.
				this.Invoke(new Action(() => DataSource_PropertyChanged(sender, e)));
			}
			else if (sender is ILabSystem)
			{
				ILabSystem curSystem = sender as ILabSystem;
				switch (e.PropertyName)
				{
					case "SysName":
						this.lblName.Text = curSystem.SysName;
						break;
				}
			}
			else if (sender is ILabInstrument)
			{
				ILabInstrument curInstr = sender as ILabInstrument;
				this.lblName.Text = curInstr.InstrName;
			}
		}

		public override Color BackColor
		{
			get => base.BackColor;

			set
			{
				base.BackColor = value;
				// Without a parent the label colour is left unchanged, which is the case when
				// InitializeComponent sets WhiteSmoke.
				if (this.Parent != null)
				{
					Color color = Color.White;
					// Black text on the light backgrounds listed here, white text on any other
					// parent colour.
					if (this.Parent.BackColor == Color.WhiteSmoke
						|| this.Parent.BackColor == Definitions.COLOR_SYSTEM_BACKGROUND
						|| this.Parent.BackColor == Definitions.COLOR_INSTRUMENT_BACKGROUND)
					{
						color = Color.Black;
					}

					this.lblName.ForeColor = color;
				}
			}
		}
		#endregion

		#region Public Methods

		#region Protected Methods
		/// <summary>
		/// Must undo exactly what the DataSource setter subscribes. Instruments are taken from the
		/// list recorded when they were subscribed.
		/// </summary>
		private void UnbindPropertyChanged()
		{
			if (this.dataSource != null)
			{
				this.dataSource.PropertyChanged -= this.DataSource_PropertyChanged;
				if (this.dataSource is ILabInstrument)
				{
					(this.dataSource as ILabInstrument).PropertyChanged -= this.Instr_PropertyChanged;
				}

				if (this.dataSource is ILabSystem)
				{
					foreach (ILabInstrument instr in this.boundInstrs)
					{
						instr.PropertyChanged -= this.Instr_PropertyChanged;
					}
					// Emptying the list keeps a later unbind from removing handlers from
					// instruments of a system that is no longer bound.
					this.boundInstrs.Clear();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Removes the handlers before disposal so that the data objects stop calling into a
			// disposed control.
			this.UnbindPropertyChanged();
			// Clean up any resources being used.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}


		#endregion


		/// <summary>
		/// Picks the picture: a system with exactly one instrument shows that instrument's image,
		/// and a system with zero or several instruments shows the generic system image. If the
		/// chosen instrument has no Control, the previous image stays.
		/// </summary>
		private void SetTypeImg()
		{
			ILabInstrument curInstr = null;
			if (this.dataSource is ILabSystem)
			{
				if ((this.dataSource as ILabSystem).SysInstruments.Count == 1)
				{
					curInstr = (this.dataSource as ILabSystem).SysInstruments[0];
				}
				else
				{
					this.pbType.Image = Agilent.InstrDiag.Properties.Resources.Generic_System;
				}
			}
			else if (this.dataSource is ILabInstrument)
			{
				curInstr = this.dataSource as ILabInstrument;
			}

			if (curInstr != null && curInstr.Control != null)
			{
				this.pbType.Image = curInstr.Control.InstrumentImage;
			}
		}

		private void Instr_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// If Invoke throws either exception below, execution falls through to the switch
				// on the current thread.
				try
				{
					this.Invoke(new Action(() => Instr_PropertyChanged(sender, e)));
					return;
				}
				catch (ObjectDisposedException) { }
				catch (InvalidOperationException) { }
			}

			// Only a change of the instrument's type string changes the picture; all other
			// properties are ignored here.
			switch (e.PropertyName)
			{
				case "InstrTypeStr":
					SetTypeImg();
					break;
			}
		}

		#region WinForms Designer Generated Code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderName));
			this.lblName = new System.Windows.Forms.Label();
			this.pbType = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pbType)).BeginInit();
			this.SuspendLayout();
			// 
			// lblName
			// 
			resources.ApplyResources(this.lblName, "lblName");
			this.lblName.Name = "lblName";
			// 
			// pbType
			// 
			resources.ApplyResources(this.pbType, "pbType");
			this.pbType.Name = "pbType";
			this.pbType.TabStop = false;
			// 
			// HeaderName
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.pbType);
			this.Name = "HeaderName";
			((System.ComponentModel.ISupportInitialize)(this.pbType)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}

	#endregion

}
