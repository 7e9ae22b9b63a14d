using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	/// <summary>
	/// Designer for the AutoHideControl.
	/// </summary>
	public class AutoHideContorlDesigner  : ParentControlDesigner
	{
		/// <summary>
		/// Two designable panels: index 0 is the hide panel, index 1 the content panel.
		/// </summary>
		private static int numberOfSplitterPanels = 2;

		private AutoHideControl autoHideControl;
		private IDesignerHost desHost;
		

		// The names of the internal panels. 
		private const string panel1Name = "Panel1"; 
		private const string panel2Name = "Panel2"; 
 
		// The currently selected internal panel. 
		private Panel selectedPanel; 

		// Flag to indicate whether the container has been selected because the selection tool was used. 
		// Used in GetHitTest(). 
		private  bool  splitContainerSelected;
		
		// The containers 
		private Panel  contentPanel2;
		private AutoHidePanel hidePanel1;


		public AutoHideContorlDesigner() :
			base()
		{
		}


		/// <summary>
		/// Provides direct access to the designer's protected mouse hover handling.
		/// </summary>
		internal  void  HidePanelHover() 
		{ 
			// OnMouseHover is protected, so this wrapper lets other code in the assembly raise
			// designer hover handling.
			OnMouseHover(); 
		} 

		#region Properties

		/// <summary>
		/// Lasso selection is off so dragging across the control does not select the internal child
		/// controls.
		/// </summary>
		protected override bool AllowControlLasso
		{
			get { return false; }
		}
 
 
		public override System.Collections.ICollection AssociatedComponents 
		{ 
			get 
			{ 
				// Children of each Panel child are included, so they are copied and deleted with
				// the control. The hide panel's own children are its content panel and tab, not
				// user controls.
				ArrayList result = new ArrayList();
				foreach ( Control controlGroup in autoHideControl.Controls )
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


		#region Methods

		/// <summary> 
		/// Initializes the designer with the specified component. In addition to calling the base version of this method, the
		/// designer enables design mode on the two panels in the user control, and initializes its selection 
		/// state to the first panel. 
		/// </summary> 
 
		public override void Initialize( IComponent component ) 
		{ 
			base.Initialize( component );

			// Resize handles are set up so the control can still be resized in the designer.
			AutoResizeHandles = true; 

			// The designer expects an AutoHideControl; any other component makes this cast null
			// and the next line throw.
			this.autoHideControl = component as AutoHideControl;
			this.hidePanel1  = autoHideControl.Auto_HidePanel;
			this.contentPanel2 = autoHideControl.Auto_ContentPanel;
 
			// This is needed because our panels act as 'container' panels, and normally panels don't.  Normally, they 
			// don't, because this designer throws away drag/drop messages sent to them from designers so they do not 
			// end up getting added.  This method lets us set an internal designer on these panels so they can accept 
			// drag/drop messages. 

			EnableDesignMode( autoHideControl.Auto_HidePanel, "HidePanel" ); 
			// Both panels get a designer of their own under these names, so each one accepts drops
			// and keeps its children.
			EnableDesignMode( autoHideControl.Auto_ContentPanel, "ContentPanel" ); 

			// Save the designer host, so we can call GetDesigner on it later 
			desHost = (IDesignerHost)component.Site.GetService( typeof( IDesignerHost ) );

			// The hide panel is selected first, to match index 0 of the internal designers.
			if ( selectedPanel == null )
			{
				selectedPanel = hidePanel1;
			}
		} 


		/// <summary> 
		/// This method determines whether the container can parent the control 
		/// being dragged onto it. Since this user control can never be changed 
		/// from a design standpoint (except for its width and height), we never 
		/// want the user to be able to drop controls onto it.  Returning false 
		/// will cause VS.NET's drag/drop routines to immediately bounce the 
		/// control back where it came from.  It will be as if the operation 
		/// never happened at all. 
		/// </summary> 
		/// <param name="control">A Control to test for parenting. </param> 
		/// <returns>bool indicating due to the fact that the HidePanel does not gtet modified we do not canparent.</returns> 

		public override bool CanParent( Control control ) 
		{ 
			// Cannot access the panel inside this user control.
			return false; 
		} 

 
		/// <summary> 
		/// Test to see if the passed in point should be handled by the designer. 
		/// </summary> 
		/// <param name="point">The point to do the test against.</param> 
		/// <returns>true - the container is selected and not inherited read-only</returns> 

		protected override bool GetHitTest( Point point ) 
		{ 
			// splitContainerSelected is never set to true here, so this always returns false and
			// every mouse event goes to the child designers.
			if (InheritanceAttribute != InheritanceAttribute.InheritedReadOnly && splitContainerSelected) 
			{ 
				return true; 
			} 
			else 
			{ 

				return false; 
			} 
		} 

		/// <summary> 
		/// GetParentForComponent 
		/// This routine parents every component dropped onto the control to the hide panel. 
		/// </summary> 
		/// <param name="component">The IComponent that is being dropped onto us.</param> 
		/// <returns>The panel control to parent the component to.</returns> 
		protected override Control GetParentForComponent( IComponent component ) 
		{ 
			// Send everything the user drags directly to the panel, so they don't get added directly to us 
			return hidePanel1; 
		} 



		/// <summary> 
		/// Returns the designer of the internal panel with the given index. 
		/// </summary> 
		/// <param name="internalControlIndex">Index of the internal panel.</param> 
		/// <returns>An instance of a ControlDesigner Type.</returns> 

		public override ControlDesigner InternalControlDesigner( int internalControlIndex ) 
		{ 
 
			// Indices outside 0 and 1 return null, consistent with the count of two.
			Panel containedPanel = null; 

			// Return the designer for the appropriate Panel.  The meat of this whole deal. 

			switch( internalControlIndex ) 
			{ 
				case 0: 
					containedPanel = hidePanel1; 
					break; 
				case 1: 
					containedPanel = contentPanel2; 
					break; 
				default: 
					return null;
			}

			// Uses the host saved in Initialize, so this fails if called before Initialize has
			// run.
			return desHost.GetDesigner( containedPanel ) as ControlDesigner; 
		} 

 
 
		/// <summary> 
		/// Used to determine how many panels to make 'designable'. 
		/// </summary> 
		/// <returns> 
		/// int - Number of Panels in our container 
		/// </returns> 

		public override int NumberOfInternalControlDesigners() 
		{ 
			// Has to agree with the indices that InternalControlDesigner handles.
			return numberOfSplitterPanels; 
		} 

  

		/// <summary> 
		/// Override of OnDragEnter.  Guarantees that a dragged control can never become 
		/// a child of this user control by throwing the drag away. 
		/// </summary> 
		/// <param name="de">Windows.Forms DragEventArgs class</param> 

		protected override void OnDragEnter( DragEventArgs de ) 
		{ 
			// Throw this away, so we don't really get added 
			de.Effect = DragDropEffects.None; 
		} 

		#endregion
	}
}
