/*
 * Hosts an AutoHidePanel docked on one edge and a plain content panel docked on the opposite edge,
 * and keeps the content panel sized to fill what the hide panel leaves. The content size is
 * recomputed on load, on resize, on each state change raised by the hide panel and, in the
 * designer only, when the hide panel is resized. Loading also calls the hide panel's Initialize,
 * which builds its tab and timers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	[ ComVisible( true ) ]
	[ ClassInterface( ClassInterfaceType.AutoDispatch ) ]
	[ DefaultEvent( "SplitterMoved" ) ]
	[ Description( "AutoHide Control" ) ]
	[ Designer( typeof( AutoHideContorlDesigner ), typeof( IDesigner ) )]

	public class AutoHideControl : UserControl
	{
		private AutoHidePanel autoHidePanel1;
		private Panel mContentPanel;
		private Direction mDirection;

		public AutoHideControl()
			: base()
		{
			// The hide panel starts with auto-hide off, and setting Auto_FullWidth to 100 also
			// makes it 100 wide, because its orientation defaults to vertical.
			autoHidePanel1 = new  AutoHidePanel();
			autoHidePanel1.Auto_AutoHide = false;
			autoHidePanel1.BackColor = Color.FromArgb( 77, Color.Yellow );
			autoHidePanel1.Dock = DockStyle.Left;
			autoHidePanel1.Auto_MinWidth = 30;
			autoHidePanel1.Name = "autoHidePanel1";
			autoHidePanel1.Size = new Size( 100, 150 );
			autoHidePanel1.TabIndex = 0;
			autoHidePanel1.Tag = "SomeTag";
			autoHidePanel1.Auto_FullWidth = 100;
			this.Controls.Add( autoHidePanel1 );

			mContentPanel = new System.Windows.Forms.Panel();
			mContentPanel.Dock = DockStyle.Right;
			this.Controls.Add( mContentPanel );

			autoHidePanel1.SizeChanged += new EventHandler(mHidePanel_SizeChanged);
			autoHidePanel1.StateChangedEvent += new StateChangedEventHandler(mHidePanel_StateChangedEvent);
		}
		#region Interfaces

		[ Category( "Appearance" ) ]
		[ Description( "Panel Content" ) ]
		[ Localizable( false ) ]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Content ) ]
		public Panel Auto_ContentPanel
		{
			get{return mContentPanel;}
		}

		[ Category( "Appearance" ) ]
		[ Description( "Panel Hide" ) ]
		[ Localizable( false ) ]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Content ) ]
		public AutoHidePanel Auto_HidePanel
		{
			get{return autoHidePanel1;}
		}

		[ Category( "Appearance" ) ]
		[ Description( "Specifies the location of the HidePanel" ) ]
		public Direction Auto_Direction
		{
			get{ return mDirection;}
			set
			{
				// The handler is detached while direction and docking change, because those
				// changes resize the hide panel; in the designer it would otherwise copy a width
				// or height into Auto_FullWidth using the old mDirection, which is updated only
				// below.
				this.autoHidePanel1.SizeChanged -= new EventHandler(mHidePanel_SizeChanged);
				this.autoHidePanel1.Auto_Direction = value;
				switch( value )
				{
					case Direction.Left:
						this.autoHidePanel1.Dock = DockStyle.Left;
						this.mContentPanel.Dock = DockStyle.Right;
						break;
					case Direction.Right:
						this.autoHidePanel1.Dock = DockStyle.Right;
						this.mContentPanel.Dock = DockStyle.Left;
						break;
					case Direction.Top:
						this.autoHidePanel1.Dock = DockStyle.Top;
						this.mContentPanel.Dock = DockStyle.Bottom;
						break;
					case Direction.Bottom:
						this.autoHidePanel1.Dock = DockStyle.Bottom;
						this.mContentPanel.Dock = DockStyle.Top;
						break;
				}
				mDirection = value;
				setContentPanelSize();
				this.autoHidePanel1.SizeChanged += new EventHandler(mHidePanel_SizeChanged);
			}
		}
		#endregion


		#region Events

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			autoHidePanel1.Initialize();
			setContentPanelSize();
		}

		/// <summary>
		/// The content panel is resized before base processing raises Resize, so Resize subscribers
		/// see the updated layout.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			setContentPanelSize();
			base.OnResize (e);
		}

		/// <summary>
		/// Gives the content panel whatever the hide panel does not take along the docking axis:
		/// the collapsed size in auto-hide mode, the expanded size otherwise. Example: a control
		/// 400 wide with Auto_MinWidth 30 and Auto_FullWidth 100 gets a content panel 370 wide in
		/// auto-hide mode and 300 wide otherwise. Top and Bottom apply the same subtraction to
		/// heights.
		/// </summary>
		private void setContentPanelSize()
		{
			if( autoHidePanel1 == null || mContentPanel == null )
				return;
			if( this.mDirection == Direction.Left || this.mDirection == Direction.Right )
			{
				if( this.autoHidePanel1.Auto_AutoHide )
					this.mContentPanel.Width = this.Width - autoHidePanel1.Auto_MinWidth;
				else
					this.mContentPanel.Width = this.Width - autoHidePanel1.Auto_FullWidth;
			}
			else if( this.mDirection == Direction.Bottom || this.mDirection == Direction.Top )
			{
				if( this.autoHidePanel1.Auto_AutoHide )
					this.mContentPanel.Height = this.Height - autoHidePanel1.Auto_MinWidth;
				else
					this.mContentPanel.Height = this.Height - autoHidePanel1.Auto_FullWidth;
			}
		}

		private void mHidePanel_SizeChanged(object sender, EventArgs e)
		{
			// Only in the designer does resizing the hide panel set its expanded size; at run time
			// its collapse and expand change that size, and those must not overwrite
			// Auto_FullWidth.
			if( this.DesignMode )
			{
				if( this.mDirection == Direction.Left || this.mDirection == Direction.Right )
					autoHidePanel1.Auto_FullWidth = autoHidePanel1.Width;
				else if( this.mDirection == Direction.Bottom || this.mDirection == Direction.Top )
					autoHidePanel1.Auto_FullWidth = autoHidePanel1.Height;

				setContentPanelSize();
			}
		}

		/// <summary>
		/// The hide panel raises this on Initialize and when its dock button toggles auto-hide, so
		/// the content panel follows the new mode.
		/// </summary>
		private void mHidePanel_StateChangedEvent(object sender, EventArgs e)
		{
			setContentPanelSize();
		}
		#endregion
	}
}
