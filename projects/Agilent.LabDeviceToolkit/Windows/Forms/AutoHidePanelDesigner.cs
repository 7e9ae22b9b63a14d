using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Specifies the designer class to use with the <see cref="AutoHidePanel"/>control.
    /// </summary>
    /// <seealso cref="System.Windows.Forms.Design.ParentControlDesigner"/>
    public class AutoHidePanelDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoHidePanelDesigner"/> class.
        /// </summary>
        public AutoHidePanelDesigner()
        {
        }

        /// <summary>
        /// Hovers the transparent hide panel.
        /// </summary>
        internal void HidePanelHover()
        {
            // Reuses the base designer's hover handling, so a hover over the hide panel is handled
            // like a hover over the designed control.
            OnMouseHover();
        }

        #region Standard Designer overrides
        /// <summary>
        /// Gets a value indicating whether a lasso (bounding box) can be drawn and compared to controls in a parent.
        /// <c>true</c> if a lasso selection can be drawn on a parent; otherwise, 
        /// <c>false</c>. The default is <c>false</c>.
        /// </summary>
        protected override bool AllowControlLasso
        {
            get
            {
                // Lasso selection is turned off, so dragging a box on the design surface does not
                // select the children of this panel.
                return false;
            }
        }

        /// <summary>
        /// Gets the controls held by the panels of the AutoHidePanel.
        /// </summary>
        /// <value>The associated components.</value>
        public override System.Collections.ICollection AssociatedComponents
        {
            get
            {
                // Only the children of direct Panel children are collected. Controls placed
                // directly on the AutoHidePanel are left out, and so are deeper descendants. A new
                // list is built on every read, so callers get a snapshot.
                ArrayList controlCollection = new ArrayList();
                foreach (Control control in autoHidePanel.Controls)
                {
                    if (control is Panel)
                    {
                        foreach (Control item in control.Controls)
                        {
                            controlCollection.Add(item);
                        }
                    }
                }
                return controlCollection;
            }
        }
        /// <summary>
        /// Initializes the <see cref="AutoHidePanelDesigner"/> with the specified component.
        /// </summary>
        /// <param name="component">The component associated with the designer.</param>
        public override void Initialize(IComponent component)
        {
            // The base designer must be bound to the component before the content panel is enabled
            // for design.
            base.Initialize(component);
            this.AutoResizeHandles = true;
            autoHidePanel = component as AutoHidePanel;
            // GetParentForComponent returns this panel for every component, so it must be set
            // before anything is added.
            contentPanel = autoHidePanel.Auto_ContentPanelHide;
            // Turns the content panel into a design-time container, exposed under the name
            // "ContentPanel".
            EnableDesignMode(autoHidePanel.Auto_ContentPanelHide, panel1Name);
            // The component must be sited here. InternalControlDesigner needs this host to look up
            // the content panel's designer.
            desHost = (IDesignerHost)(component.Site.GetService(typeof(IDesignerHost)));
        }
        /// <summary>
        /// Determines whether the specified control can be parented by the control that the designer is designing.
        /// </summary>
        /// <param name="control">The control to parent.</param>
        /// <returns>
        /// Always false.
        /// </returns>
        public override bool CanParent(Control control)
        {
            // Nothing is parented to the AutoHidePanel itself. New components go to the content
            // panel through GetParentForComponent.
            return false;
        }

        #endregion Standard Designer overrides

        #region Mouse-related designer overrides
        /// <summary>
        /// Called when the hit test has been asked for in the control.
        /// Only returns true if the control is selected.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        protected override bool GetHitTest(Point point)
        {
            // Don't hit test when the inheritance level is read only
            if (InheritanceAttribute != InheritanceAttribute.InheritedReadOnly)
                return (splitContainerSelected);
            else return false;
        }
        #endregion Mouse-related designer overrides

        #region Parenting / Adding Properties / Handling Child Control related overrides

        /// <summary>
        /// Gets the correct parent for a given component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns></returns>
        protected override System.Windows.Forms.Control GetParentForComponent(IComponent component)
        {
            // The result does not depend on the component: everything lands in the content panel.
            return contentPanel;
        }
        /// <summary>
        /// Gets the designer for one of the internal controls.  This is used to create the selection grabber
        /// handles for verb glyphs.
        /// </summary>
        /// <param name="internalControlIndex"></param>
        /// <returns></returns>
        public override ControlDesigner InternalControlDesigner(int internalControlIndex)
        {
            Panel control = null;
            switch (internalControlIndex)
            {
                // Index 0 is the only internal control. Any other index, including a negative one,
                // yields null.
                case 0: control = contentPanel; break;
                default: return null;
            }
            // Null if the host has no designer for the panel, or if that designer is not a
            // ControlDesigner.
            return desHost.GetDesigner(control) as ControlDesigner;
        }

        /// <summary>
        /// Called to get the number of internal panelified controls.  
        /// We have one internal control for AutoHidePanel: the content panel.
        /// </summary>
        /// <returns></returns>
        public override int NumberOfInternalControlDesigners()
        {
            // Must match the number of indexes that InternalControlDesigner accepts, which is one.
            return numberOfSplitterPanels;
        }
        #endregion Parenting / Adding Properties / Handling Child Control related overrides

        #region Drag and Drop-related designer overrides

        /// <summary>
        /// This function is called when a drag is first initiated on the design surface
        /// Here, all cases will be false for now, since this control is only a container for panels.
        /// </summary>
        /// <param name="de"></param>
        /// <returns></returns>
        protected override void OnDragEnter(DragEventArgs de)
        {
            // Every drag entering the panel is refused, so nothing can be dropped onto it from the
            // design surface.
            de.Effect = DragDropEffects.None;
        }
        #endregion Drag and Drop-related designer overrides

        #region Private Variables
        /// <summary>
        /// The AutoHidePanel Control instance
        /// </summary>
        AutoHidePanel autoHidePanel;

        /// <summary>
        /// The Designer Host
        /// </summary>
        IDesignerHost desHost;

        /// <summary>
        /// Stores the number of splitter panels.
        /// </summary>
        private static int numberOfSplitterPanels = 1;

        /// <summary>
        /// Holds the value showing whether the splitter container is selected or not
        /// </summary>
        bool splitContainerSelected = false;

        /// <summary>
        /// Specificies the panel1 indentifier
        /// </summary>
        private const string panel1Name = "ContentPanel";

        /// <summary>
        /// The panel showing the content of the auho hide panel
        /// </summary>
        Panel contentPanel;
        #endregion Private Variables
    }
}
