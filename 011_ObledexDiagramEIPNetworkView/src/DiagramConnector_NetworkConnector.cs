namespace Obledex.Diagram.EIP.NetworkView
{
    using System;
    using DevExpress.Diagram.Core;
    using DevExpress.XtraDiagram;
    using Obledex.Diagram.Base.NetworkView;

    /// <summary>
    /// The diagram connector network connector.
    /// </summary>
    internal class DiagramConnector_NetworkConnector : DiagramConnector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramConnector_NetworkConnector"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        public DiagramConnector_NetworkConnector(Guid id)
        {
            // Appearance defaults are set before the id so the constructor leaves every connector
            // in the same red, two-pixel, straight state.
            this.Intital();
            this.Id = id;
            // Each connector gets its own selection layer instance rather than a shared one.
            this.SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; }

        /// <summary>
        /// Gets the endArrow.
        /// </summary>
        /// <value>
        /// The endArrow.
        /// </value>
        public override ArrowDescription EndArrow => ArrowDescriptions.FilledSquare;

        /// <summary>
        /// Sets the dash connector.
        /// </summary>
        /// <param name="isDash">If isDash is true.</param>
        public void SetDashConnector(bool isDash)
        {
            if (isDash)
            {
                // Dash pattern is seven units drawn and three units blank, repeating along the
                // line.
                this.Appearance.BorderDashPattern = new DiagramDoubleCollection(new double[] { 7d, 3d });
            }
            else
            {
                // Null removes the dash pattern so the line draws solid again.
                this.Appearance.BorderDashPattern = null;
            }
        }

        /// <summary>
        /// Intitals this instance.
        /// </summary>
        private void Intital()
        {
            this.CanCopy = false;
            this.CanEdit = false;
            // Resize and end-point dragging stay enabled while moving, rerouting and begin-point
            // dragging are off, so a user can only pull the end of the link.
            this.CanResize = true;
            this.CanRotate = false;
            this.CanMove = false;
            this.CanSelect = true;
            this.CanDelete = true;
            this.CanChangeRoute = false;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.CanDragEndPoint = true;
            this.CanDragBeginPoint = false;
            // The connector cannot be deleted on its own apart from its parent.
            this.CanDeleteWithoutParent = false;
            this.Type = ConnectorType.Straight;
            this.Appearance.BorderSize = 2;
            this.Appearance.BorderColor = System.Drawing.Color.Red;
        }
    }
}
