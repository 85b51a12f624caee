/*
 * Builds one warning row: a warning icon followed by a bold, left-aligned text label, inside a
 * fixed, non-interactive container that sizes itself to the measured text. The constructor must
 * run Initial, then Init, then Alignment. Alignment reads the label and icon that Init creates and
 * replaces the default 100 by 25 size that Initial sets.
 */
using DevExpress.XtraDiagram;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
  internal class DiagramContainer_WarningMessage : DiagramContainer, ISkinChangeable
  {
    private static readonly int HEIGHT = 25;

    private static readonly int WIDTH = 100;

    /// <summary>
    /// Stays null until Init runs, and Alignment dereferences it.
    /// </summary>
    private DiagramShape_Label _messageShape = null;

    private DiagramImage_Warning _warringIcon;

    /// <summary>
    /// DiagramContainer_WarningMessageScope matches rows by this text when it adds or removes them.
    /// </summary>
    public string Message { get; private set; }

    public DiagramContainer_WarningMessage(string message)
    {
      this.Message = message;
      this.Initial();
      this.Init();
      this.Alignment();
    }

    public void ChangeSkin()
    {
      foreach (var item in this.Items.OfType<ISkinChangeable>())
      {
        item.ChangeSkin();
      }
    }

    private void Alignment()
    {
      // The label starts at the icon's right edge.
      this._messageShape.X = this._warringIcon.X + this._warringIcon.Width;
      // The label width is the rendered text width in the label's own font plus 20; for example,
      // an icon 20 wide and text 120 wide give a container width of 20 + 140 = 160.
      this._messageShape.Width = TextRenderer.MeasureText(this._messageShape.Content, this._messageShape.Appearance.Font).Width + 20;
      this._messageShape.Height = 25;
      this.Width = this._messageShape.X + this._messageShape.Width;
      // The row height is the taller of the label, fixed at 25, and the icon.
      this.Height = this._messageShape.Height > this._warringIcon.Height ? this._messageShape.Height : this._warringIcon.Height; ;
    }

    private void Init()
    {
      this._messageShape = new DiagramShape_Label(16f, FontStyle.Bold, -1);

      this._messageShape.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      this._messageShape.Height = 25;
      this._messageShape.SetText(this.Message);
      this._warringIcon = new DiagramImage_Warning();

      this.Items.Add(this._messageShape);
      this.Items.Add(this._warringIcon);
    }
    #region ---------- Void Method ---

    private void Initial()
    {
      this.Padding = new Padding(0);
      this.Width = DiagramContainer_WarningMessage.WIDTH;
      this.Height = DiagramContainer_WarningMessage.HEIGHT;
      this.CanResize = false;
      this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
      this.CanAddItems = false;
      this.CanEdit = false;
      this.CanMove = false;
      this.CanSelect = false;
      this.ItemsCanSelect = false;
      this.ItemsCanMove = false;
      this.Appearance.BorderSize = 0;
      this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
      this.CanAttachConnectorEndPoint = false;
      this.CanAttachConnectorBeginPoint = false;
      this.CanDelete = false;
      this.ClipItemsToBounds = false;
    }

    #endregion ---------- Void Method ---
  }
}
