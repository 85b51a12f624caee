/*
 * Places a fixed 170 by 38 image at the diagram origin that cannot be selected, moved, edited,
 * deleted or connected to, and picks its bitmap from the current default skin. The constructor
 * sets the geometry and locks first, then chooses the image. ChangeSkin repeats only the image
 * choice, so calling it after a skin switch swaps the bitmap without touching the locks.
 */
using System;
using DevExpress.XtraDiagram;
using DevExpress.Utils;
using DevExpress.Diagram.Core;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.LookAndFeel;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_Logo : DiagramImage, ISkinChangeable
    {
        public DiagramShape_Logo()
        {
            Initial();
            ChangeImageFromSkin();
        }

        public void ChangeSkin()
        {
            ChangeImageFromSkin();
        }

        private void Initial()
        {
            Position = new PointFloat(0, 0);
            Width = 170;
            Height = 38;
            MinWidth = 6;
            MinHeight = 12;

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
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
            Appearance.BorderDashPattern = new DiagramDoubleCollection(new double[] { 5 });
        }

        /// <summary>
        /// Compares the default look-and-feel skin name as an exact string. Only the dark skin
        /// named here yields ethercat_dark; every other name, whether listed or not, yields
        /// ethercat_light.
        /// </summary>
        private void ChangeImageFromSkin()
        {
            if (UserLookAndFeel.Default.SkinName == "Visual Studio 2013 Dark")
            {
                Image = Properties.Resources.ethercat_dark;
            }
            else if (UserLookAndFeel.Default.SkinName.Equals("Visual Studio 2013 Blue") || UserLookAndFeel.Default.SkinName.Equals("Office 2019 Colorful"))
            {
                Image = Properties.Resources.ethercat_light;
            }
            else Image = Properties.Resources.ethercat_light;
        }
    }
}
