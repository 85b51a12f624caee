namespace Obledex.Diagram.EIP.NetworkView
{
    using DevExpress.Diagram.Core;
    using DevExpress.XtraDiagram;

    /// <summary>
    /// The diagram connector network virtual connector.
    /// </summary>
    internal class DiagramConnector_NetworkVirtualConnector : DiagramConnector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramConnector_NetworkVirtualConnector"/> class.
        /// </summary>
        public DiagramConnector_NetworkVirtualConnector()
            : base(ConnectorType.Straight)
        {
            // Base already sets a straight type; Intital sets it again along with the locked-down
            // flags.
            Intital();
        }

        /// <summary>
        /// Gets the endArrow.
        /// </summary>
        /// <value>
        /// The endArrow.
        /// </value>
        public override ArrowDescription EndArrow => ArrowDescriptions.FilledSquare;

        /// <summary>
        /// Intitals this instance.
        /// </summary>
        private void Intital()
        {
            this.CanCopy = false;
            // This connector cannot be selected, moved, resized or deleted, so it is display-only,
            // drawn black to set it apart from the red editable link.
            this.CanDelete = false;
            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.CanDelete = false;
            this.CanAttachConnectorBeginPoint = false;
            this.Type = ConnectorType.Straight;
            this.CanAttachConnectorEndPoint = false;
            this.Appearance.BorderSize = 2;
            this.Appearance.BorderColor = System.Drawing.Color.Black;
        }
    }
}
