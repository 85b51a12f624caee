/*
 * Provides a non-interactive, transparent, borderless image shape that scales a bitmap to a
 * requested height while keeping its aspect ratio.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using System.Drawing;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
  internal sealed class DiagramImage_Icon : DiagramImage
  {
    public string ErrorMessage { get; set; }

    public DiagramImage_Icon(Bitmap image = null, float height = 5.0f)
    {
      this.Initial();
      // Without an image, no size is set here.
      if (image != null)
      {
        this.Height = height;
        // Example: a 40 by 20 bitmap at height 5 gets width 40 * 5 / 20 = 10.
        this.Width = image.Width * height / image.Height;
        this.Image = image;
        this.MinSize = new SizeF(0.1f, 0.1f);
      }

      // ErrorMessage starts empty, never null.
      this.ErrorMessage = string.Empty;
    }

    private void Initial()
    {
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
    }
  }
}
