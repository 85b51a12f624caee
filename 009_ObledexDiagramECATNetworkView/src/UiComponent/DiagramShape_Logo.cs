/*
 * Shows a fixed 170x38 logo image that cannot be moved, selected or edited, and switches its
 * bitmap when the skin changes. ChangeImageFromSkin runs in the constructor and again from
 * ChangeSkin.
 */
using DevExpress.Diagram.Core;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.ECAT.NetworkView.Properties;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_Logo : DiagramImage, ISkinChangeable
    {
        /// <summary>
        /// The image is chosen here too, so the logo has a bitmap before any skin change.
        /// </summary>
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
            this.Position = new PointFloat(0, 0);
            this.Width = 170;
            this.Height = 38;
            this.MinWidth = 6;
            this.MinHeight = 12;
            this.CanCopy = false;
            this.CanDelete = false;
            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.CanDelete = false;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderSize = 0;
            this.Appearance.BorderDashPattern = new DiagramDoubleCollection(new double[] { 5 });
        }

        private void ChangeImageFromSkin()
        {
            // Exact, case-sensitive match on the skin name. Only this skin gets the dark bitmap;
            // both other branches set the light one, so every other skin shows light.
            if (UserLookAndFeel.Default.SkinName == "Visual Studio 2013 Dark")
            {
                Image = Resources.ethercat_dark;
            }
            else if (UserLookAndFeel.Default.SkinName.Equals("Visual Studio 2013 Blue") ||
                UserLookAndFeel.Default.SkinName.Equals("Office 2019 Colorful"))
            {
                Image = Resources.ethercat_light;
            }
            else
            {
                Image = Resources.ethercat_light;
            }
        }
    }
}
