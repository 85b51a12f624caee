/*
 * Collects distinct warning rows and stacks them top to bottom with no gaps, then sizes itself to
 * the widest row and the summed row heights. Adding or removing a row runs Alignment again only
 * when the set of rows actually changes. Rows are matched by exact, case-sensitive comparison of
 * their Message text, so rows that differ only in letter case count as separate warnings.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
  internal class DiagramContainer_WarningMessageScope : DiagramContainer, ISkinChangeable
  {
    private static readonly int HEIGHT = 25;

    private static readonly int WIDTH = 100;

    public string Message { get; private set; }

    public DiagramContainer_WarningMessageScope()
    {
      this.Initial();
      this.Init();
    }

    public void ChangeSkin()
    {
      foreach (var item in this.Items.OfType<ISkinChangeable>())
      {
        item.ChangeSkin();
      }
    }

    public void AddWarningMessage(string message)
    {
      // A message that is already shown is ignored, so no duplicate row is added.
      if (!this.Items.OfType<DiagramContainer_WarningMessage>().Any(x => x.Message.Equals(message)))
      {
        var warningMessage = new DiagramContainer_WarningMessage(message);
        this.Items.Add(warningMessage);

        this.Alignment();
      }
    }

    public void RemoveWarningMessage(string message)
    {
      // Any ensures FirstOrDefault finds a row, so Remove is never given null; only the first
      // matching row is removed.
      if (this.Items.OfType<DiagramContainer_WarningMessage>().Any(x => x.Message.Equals(message)))
      {
        var warningMessage = this.Items.OfType<DiagramContainer_WarningMessage>().FirstOrDefault(x => x.Message.Equals(message));
        this.Items.Remove(warningMessage);

        this.Alignment();
      }
    }

    private void Alignment()
    {
      // The order of Items decides the stacking order.
      var items = this.Items.OfType<DiagramContainer_WarningMessage>().ToList();

      var totalHeight = 0.0f;
      for (var i = 0; i < items.Count(); i++)
      {
        if (i == 0)
        {
          items[i].X = 0;
          items[i].Y = 0;
        }
        else
        {
          items[i].X = 0;
          // Example: two rows 25 high get Y = 0 and 25, and the scope height becomes 50.
          items[i].Y = items[i - 1].Y + items[i - 1].Height;
        }

        totalHeight += items[i].Height;
      }

      // With no rows, the scope falls back to its default size of 100 by 25.
      if (items.Count() == 0)
      {
        this.Width = DiagramContainer_WarningMessageScope.WIDTH;
        this.Height = DiagramContainer_WarningMessageScope.HEIGHT;
      }
      else
      {
        this.Width = items.Max(x => x.Width);
        this.Height = totalHeight;
      }
    }

    private void Init()
    {
    }
    #region ---------- Void Method ---

    private void Initial()
    {
      this.Padding = new Padding(0);
      this.Width = DiagramContainer_WarningMessageScope.WIDTH;
      this.Height = DiagramContainer_WarningMessageScope.HEIGHT;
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
