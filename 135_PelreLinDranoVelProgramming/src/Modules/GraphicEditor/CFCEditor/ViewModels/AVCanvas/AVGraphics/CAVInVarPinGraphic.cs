/*
 * Adapts an OutVariable to the input-pin graphic. Negation, edge and storage modifiers, data type
 * and ConnectObject are all read from and written to the OutVariable, so changing the pin edits
 * the model itself. The pin's Guid is the OutVariable's GlobalId, the same value the
 * CAVOutVarGraphic that creates it reports. The title starts empty, and the position is the x and
 * y handed to the base constructor.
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
    public class CAVInVarPinGraphic : CAVInPinGraphic
    {
        #region Constructor/Destructor

        public CAVInVarPinGraphic( OutVariable outVariable, float x, float y ) :
            base( x, y )
        {
            this.outVariable = outVariable;

            this.Title = String.Empty;
        }

        #endregion

        #region Properties

        public override Guid Guid
        {
            get
            {
                // Shared with the owning variable graphic, so a search among graphics by Guid
                // cannot tell the pin apart from its owner.
                return this.outVariable.GlobalId;
            }
        }

        #endregion

        #region Protected methods

        protected override bool negated
        {
            get
            {
                return this.outVariable.Negated;
            }
            set
            {
                this.outVariable.Negated = value;
            }
        }

        protected override EdgeModifierType edgeModifier
        {
            get
            {
                return this.outVariable.EdgeModifier;
            }
            set
            {
                this.outVariable.EdgeModifier = value;
            }
        }

        protected override StorageModifierType storageModifier
        {
            get
            {
				return this.outVariable.StorageModifier;
            }
            set
            {
				this.outVariable.StorageModifier = value;
            }
        }

        protected override BaseType type
        {
            get
            {
                return this.outVariable.Type;
            }
            set
            {
                this.outVariable.Type = value;
            }
        }

        /// <summary>
        /// Public, unlike the protected forwarders above, so outside code can read or set the
        /// OutVariable's ConnectObject through the pin.
        /// </summary>
        public override Guid ConnectObject
        {
            get
            {
                return this.outVariable.ConnectObject;
            }
            set
            {
                this.outVariable.ConnectObject = value;
            }
        }

        #endregion

        #region Private fields

        OutVariable outVariable;

        #endregion
    }
}
