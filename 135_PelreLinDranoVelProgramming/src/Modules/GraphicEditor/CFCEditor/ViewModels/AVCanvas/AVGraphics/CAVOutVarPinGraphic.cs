/*
 * Adapts an InVariable to the output-pin graphic. Negation, edge modifier and data type are read
 * from and written to the InVariable, so changes on the pin land on the model. The Guid is the
 * InVariable's GlobalId, the same as the CAVInVarGraphic that creates this pin, and the title
 * starts empty.
 */
using System;
using System.Windows;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    public class CAVOutVarPinGraphic : CAVOutPinGraphic
    {
        #region Constructor/Destructor

        public CAVOutVarPinGraphic( InVariable inVariable, float x, float y ) :
            base( x, y )
        {
            this.inVariable = inVariable;

            this.Title = String.Empty;
        }

        #endregion

        #region Properties

        public override Guid Guid
        {
            get
            {
                // Equal to the owning variable graphic's Guid, so the two cannot be told apart by
                // Guid alone.
                return this.inVariable.GlobalId;
            }
        }

        #endregion

        #region Protected methods

        protected override bool negated
        {
            get
            {
                return this.inVariable.Negated;
            }
            set
            {
                this.inVariable.Negated = value;
            }
        }

        protected override EdgeModifierType edgeModifier
        {
            get
            {
                return this.inVariable.EdgeModifier;
            }
            set
            {
                this.inVariable.EdgeModifier = value;
            }
        }

        /// <summary>
        /// Setting the type through the pin overwrites the InVariable's Type directly.
        /// </summary>
        protected override BaseType type
        {
            get
            {
                return this.inVariable.Type;
            }
            set
            {
                this.inVariable.Type = value;
            }
        }

        #endregion

        #region Private fields

        InVariable inVariable;

        #endregion
    }
}
