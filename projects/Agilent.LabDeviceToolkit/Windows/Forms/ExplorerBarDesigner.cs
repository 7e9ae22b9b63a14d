using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	/// <summary>
	/// Designer for the ExplorerBar control.
	/// </summary>
	public class ExplorerBarDesigner : ParentControlDesigner
	{
		/// <summary>
		/// The designer host is kept from Initialize so InternalControlDesigner can look up the
		/// content panel's designer.
		/// </summary>
		private IDesignerHost desHost;
		private ExplorerBar explorerBarControl;
		private Panel contentPanel;

		public ExplorerBarDesigner()
		{
		}

		#region Methods

		public override void Initialize ( IComponent component )
		{
			base.Initialize ( component );
			AutoResizeHandles = true;
			explorerBarControl = component as ExplorerBar;
			// The designer expects an ExplorerBar; any other component makes this cast null and
			// this line throw.
			contentPanel = explorerBarControl.ExpBar_ContentPanel;
			
			// This is needed because our panels act as 'container' panels, and normally panels don't.  Normally, they 
			// don't, because this designer throws away drag/drop messages sent to them from designers so they do not 
			// end up getting added.  This method lets us set an internal designer on these panels so they can accept 
			// drag/drop messages.
			EnableDesignMode( explorerBarControl.ExpBar_ContentPanel, "ContentPanel" ); 

			// Save the designer host, so we can call GetDesigner on it later 
			desHost = (IDesignerHost)component.Site.GetService( typeof( IDesignerHost ) ); 

		}

		/// <summary>
		/// Nothing may be parented to the bar itself; dropped items are redirected through
		/// GetParentForComponent.
		/// </summary>
		public override bool CanParent( Control control ) 
		{ 
			// Cannot access the panel inside this user control.
			return false; 
		} 

		protected override Control GetParentForComponent( IComponent component ) 
		{ 
			// Send everything the user drags directly to the panel, so they don't get added directly to us
			return contentPanel;
		} 

		public override ControlDesigner InternalControlDesigner( int internalControlIndex ) 
		{ 

 
			// Return the designer for the appropriate Panel.  The meat of this whole deal. 

			Panel containedPanel;

			// Only index 0 exists, matching NumberOfInternalControlDesigners; any other index
			// returns null.
			if (internalControlIndex == 0) 
				containedPanel = contentPanel;
			else
			{
				return null;
			}
			

			return desHost.GetDesigner( containedPanel ) as ControlDesigner; 
		} 

		public override int NumberOfInternalControlDesigners() 
		{ 
			// Number of Panels in our container 
			return 1; 
		} 

		#endregion

		#region Events

		/// <summary>
		/// Refusing the drag here keeps controls from landing on the bar instead of its content
		/// panel.
		/// </summary>
		protected override void OnDragEnter( DragEventArgs de ) 
		{ 
			// Throw this away, so we don't really get added 
			de.Effect = DragDropEffects.None; 
		} 

		#endregion
 

		#region Properties

		// Don't want the user lasso selecting our controls 
		protected override bool AllowControlLasso { get { return false; } } 

		// All the controls inside of us. 
 
		public override ICollection AssociatedComponents 
		{ 
			get 
			{ 
				// Children of every direct Panel child count as associated, so they are copied and
				// deleted along with the bar.
				ArrayList result = new ArrayList();
				foreach ( Control controlGroup in explorerBarControl.Controls )
				{
					if ( controlGroup is Panel )
					{
						foreach ( Control control in controlGroup.Controls )
						{
							result.Add( control );
						}
					}
				}

				return  result;							

			} 
		} 

		#endregion

	}
}
