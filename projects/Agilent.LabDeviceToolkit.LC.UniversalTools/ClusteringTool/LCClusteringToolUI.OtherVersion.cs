/*
 * Hosts a device tree control and binds it to the current instrument's driver only when the
 * control first becomes visible. Once the UI is initialized, it sets the tree title and shows
 * clustering tasks only at or above a product level. It also starts listening for visibility
 * changes. When the control is shown with no instrument bound, it redoes the layout and assigns
 * the driver asynchronously. Releasing the UI clears the binding, so the next time the control is
 * shown it binds again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;

using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.LC.DeviceRemoteService;

using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ClusteringTool
{
	public partial class LCClusteringToolUI : Agilent.LabDeviceToolkit.LC.Common.LCCustomUIBase, ILdtVisualStyleSupport
	{
		public LCClusteringToolUI()
		{
			InitializeComponent();

			UIInitialized += new System.EventHandler(LCClusteringToolUI_UIInitialized);
			UIReleasing += new System.EventHandler(LCClusteringToolUI_UIReleasing);
		}

		void LCClusteringToolUI_UIInitialized(object sender, System.EventArgs e)
		{
			lcRemoteServiceTreeControl.Title = Test.TestXML.NameForLocalizedUI;

			lcRemoteServiceTreeControl.ShowDeviceSpecificClusteringTasks = Test.CurrentProductLevel >= Agilent.LabDeviceToolkit.Xml.Test.ProductLevel.PrfMin;
			// The visibility handler is attached here, so it cannot run before initialization has
			// set up the tree's title and options.
			this.VisibleChanged += new System.EventHandler( LCClusteringToolUI_VisibleChanged );
		}

		void LCClusteringToolUI_VisibleChanged( object sender, System.EventArgs e )
		{
			// Hidden, or already bound: nothing to do. This makes the binding happen once per
			// show, until UIReleasing clears it.
			if ( Visible == false || lcRemoteServiceTreeControl.Instrument != null )
				return;

			OnSizeChanged( new EventArgs() );
			lcRemoteServiceTreeControl.Title = Test.TestXML.NameForLocalizedUI;
			// BeginInvoke defers the driver assignment until the current visibility message has
			// been processed.
			BeginInvoke( new System.Windows.Forms.MethodInvoker(
				() =>
				{
					lcRemoteServiceTreeControl.Instrument = Instrument.DeviceDriver;
				}
			) );
		}

		void LCClusteringToolUI_UIReleasing(object sender, System.EventArgs e)
		{
			// Setting the instrument back to null lets the next VisibleChanged bind the driver
			// again.
			lcRemoteServiceTreeControl.Instrument = null;
		}

		void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			// Both backgrounds are forced to white whatever style is passed in.
			HintPanel.BackColor = Color.White;
			hintLabel.BackColor = Color.White;
		}
	}
}
