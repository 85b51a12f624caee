/*
 * Draws the network bus as a thin bar whose colour shows whether it is bound to an id: red when
 * connected, dark grey when not. Setting Id drives both selectability and State, and State applies
 * the colour and a height of 3.
 */
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using System;
using DevExpress.Diagram.Core;
using SolsaVel.Common.CustomUI.Appearance;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal class DiagramShape_NetworkBus : DiagramShape
    {
        private static readonly int HEIGHT = 1;

        private BusState _state;

        private Guid _id = Guid.Empty;

        public DiagramShape_NetworkBus(Guid id, BusState state)
        {
            Id = id;
            // Id is assigned before Initial, so Initial's CanSelect = false and Height = 1
            // overwrite what the Id setter set. The State assignment that follows then sets the
            // colour and height 3 from the passed state, which can differ from the one Id chose.
            Initial();
            State = state;
            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        public Guid Id
        {
            get => _id;

            set
            {
                // A non-empty id makes the bus selectable and connected; Guid.Empty makes it
                // unselectable and not connected.
                if (value != Guid.Empty)
                {
                    _id = value;
                    CanSelect = true;
                    State = BusState.Connected;
                }
                else
                {
                    _id = value;
                    CanSelect = false;
                    State = BusState.NotConnected;
                }
            }
        }

        public BusState State
        {
            get => _state;

            private set
            {
                _state = value;
                switch (_state)
                {
                    case BusState.NotConnected:
                        Appearance.BackColor = System.Drawing.Color.DarkGray;
                        Appearance.BorderSize = 2;
                        Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
                        Height = 3;
                        break;
                    case BusState.Connected:
                    // Any unlisted value is drawn like Connected.
                    default:
                        Appearance.BackColor = System.Drawing.Color.Red;
                        Appearance.BorderSize = 2;
                        Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
                        Height = 3;
                        break;
                }
            }
        }

        #region Sub Type

        public enum BusState
        {
            NotConnected,
            Connected
        }

        #endregion

        #region Private method implement

        private void Initial()
        {
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanDelete = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            // MinHeight 0 permits the 1-unit starting height, and null ConnectionPoints leaves the
            // bar without connection points.
            MinHeight = 0f;
            Height = HEIGHT;
            ConnectionPoints = null;
        }
        #endregion
    }
}
