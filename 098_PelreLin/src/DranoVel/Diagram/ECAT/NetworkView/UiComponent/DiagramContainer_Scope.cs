/*
 * Lays out a fixed, non-interactive diagram container that stacks Area objects vertically and
 * grows to fit them. AddArea only appends an area below the lowest existing one. The full restack,
 * the container resize and the repositioning of child nodes happen in Alignment, which runs only
 * through AlignmentForExtraCall after each area has aligned itself. ChangeSkin passes the skin
 * change on to any child item that supports it.
 */
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using MoreLinq.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
  internal class DiagramContainer_Scope : DiagramContainer, ISkinChangeable
  {
    /// <summary>
    /// Minimum container height, used whenever the summed area heights do not exceed it.
    /// </summary>
    private static readonly int HEIGHT = 140;

    /// <summary>
    /// Minimum container width, used unless the widest area is wider.
    /// </summary>
    private static readonly int WIDTH = 300;

    /// <summary>
    /// List order is layout order: index 0 sits at the top when Alignment restacks.
    /// </summary>
    public IList<Area> AreaList { get; private set; }

    public DiagramContainer_Scope()
    {
      this.AreaList = new List<Area>();
      this.Initial();
    }

    public void AlignmentForExtraCall()
    {
      // Each area aligns itself first so the heights and widths Alignment reads are current;
      // looping over a ToList copy keeps the loop valid even if an area's call changes AreaList.
      foreach (var area in this.AreaList.ToList())
      {
        area.AlignmentForExtraCall();
      }

      this.Alignment();
    }

    public void Clear()
    {
      foreach (var area in this.AreaList)
      {
        area.Clear();
      }

      this.AreaList.Clear();
    }

    public void AddArea(Area area)
    {
      // MoreLinq's MaxBy yields every area tied for the largest RelativeY, so FirstOrDefault picks
      // one of them, or null when the list is empty.
      var refArea = this.AreaList.MaxBy(x => x.RelativeY).FirstOrDefault();

      if (refArea != null)
      {
        area.RelativeX = refArea.RelativeX;
        // Example: a reference area at Y 0 with height 60 places the new area at 0 + 60 + 20 = 80;
        // Alignment later restacks with the smaller CONTAINER_AREA_DISTANCE instead.
        area.RelativeY = refArea.RelativeY + refArea.Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
      }
      else
      {
        area.RelativeX = 0;
        area.RelativeY = 0;
      }

      this.AreaList.Add(area);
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
      // The sum counts area heights only, not the gaps placed between them.
      var totalHeight = 0.0f;

      foreach (var area in this.AreaList)
      {
        totalHeight += area.Height;
      }

      // Example: heights 50, 60 and 40 give Y = 0, 55 and 120; the total of 150 exceeds 140, so
      // the container height becomes 170.
      for (var i = 0; i < this.AreaList.Count(); i++)
      {
        if (i == 0)
        {
          this.AreaList[i].RelativeX = 0;
          this.AreaList[i].RelativeY = 0;
        }
        else
        {
          this.AreaList[i].RelativeX = 0;
          this.AreaList[i].RelativeY = this.AreaList[i - 1].RelativeY
                                                 + this.AreaList[i - 1].Height
                                                 + DiagramParameters.CONTAINER_AREA_DISTANCE;
        }
      }

      // Example: a widest area of 350 makes the container 370 wide, while one of 250 leaves it at
      // 300.
      var refArea = this.AreaList.MaxBy(x => x.Width).FirstOrDefault();

      if (totalHeight > DiagramContainer_Scope.HEIGHT)
      {
        this.Height = totalHeight + 20;
      }
      else
      {
        this.Height = DiagramContainer_Scope.HEIGHT;
      }

      if (refArea != null && refArea.Width > DiagramContainer_Scope.WIDTH)
      {
        this.Width = refArea.Width + 20;
      }
      else
      {
        this.Width = DiagramContainer_Scope.WIDTH;
      }

      // Child nodes take their X and Y from AbsoluteX and AbsoluteY; RE nodes whose port is not
      // Mii are moved down by 25.5.
      foreach (var item in this.Items.OfType<DiagramContainer_Node>())
      {
        // 偏移了本身的連接點，標準化連接座標
        if (item is DiagramContainer_Node_RE containerNode && !containerNode.Port.IsMii)
        {
          item.Y = item.AbsoluteY + 25.5f;
        }
        else
        {
          item.Y = item.AbsoluteY;
        }

        item.X = item.AbsoluteX;
      }

    }
    #region ---------- Void Method ---

    private void Initial()
    {
      this.Padding = new Padding(DiagramParameters.PADDING_SIZE);
      this.Width = DiagramContainer_Scope.WIDTH;
      this.Height = DiagramContainer_Scope.HEIGHT;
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
