// Adapted from 009 (./UiComponent/DiagramConnector_PortSelecter.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Thin dashed straight line that takes its colour from the current skin. ChangeSkin recolours
    /// it when the skin changes.
    /// </summary>
    class DiagramConnector_PortSelecter : DiagramConnector, ISkinChangeable
    {
        public DiagramConnector_PortSelecter()
        {
            Inital();
        }
        public void ChangeSkin()
        {
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
        }

        private void Inital()
        {
            Type = ConnectorType.Straight;
            // The pattern {2, 2} gives dashes and gaps of equal length.
            this.Appearance.BorderDashPattern = new DiagramDoubleCollection(new List<double>() { 2, 2 });
            Appearance.BorderSize = 2;
            // Called last so the first colour already comes from the active skin.
            ChangeSkin();
        }

    }
}
