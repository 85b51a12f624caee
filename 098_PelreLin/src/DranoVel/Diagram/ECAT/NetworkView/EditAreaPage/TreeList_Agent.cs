// Adapted from 009 (./EditAreaPage/TreeList_Agent.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
  /// <summary>
  /// Connects one TreeList to a view controller for cell colours, editor gating and saving view
  /// state around list changes; Dispose removes these handlers and disposes the controller.
  /// </summary>
  class CommonEditAreaTreeListAgent<T>: IDisposable
  {
    readonly TreeList _treeList;
    readonly TreeListViewState _treeListViewState;

    CommonEditAreaTreeList_ViewController<T> _viewController;

    public CommonEditAreaTreeListAgent(TreeList treeList, CommonEditAreaTreeList_ViewController<T> viewController = null)
    {
      _treeList = treeList;
      ViewController = viewController;

      _treeListViewState = new TreeListViewState(_treeList);

      // These handlers call ViewController without a null check, so a controller has to be set
      // while the tree list is in use.
      _treeList.CustomDrawNodeCell += Common_TreeList_CustomDrawNodeCell;
      _treeList.ShowingEditor += Common_TreeList_ShowingEditor;
      _treeList.ShownEditor += Common_TreeList_ShownEditor;
    }

    public CommonEditAreaTreeList_ViewController<T> ViewController
    {
      get => _viewController;
      set
      {
        // Only ListChanged is removed from the old controller here; the insert and remove handlers
        // stay attached to its list.
        if (ViewController != null)
        {
          ViewController.ViewModelList.ListChanged -= ViewModelList_ListChanged;
        }
        _viewController = value;
        if (ViewController != null)
        {
          ViewController.ViewModelList.FireBeforeInsert += ProjectList_FireBeforeInsert;
          // Before a remove, the same handler as before an insert saves the expand and focus
          // state.
          ViewController.ViewModelList.FireBeforeRemove += ProjectList_FireBeforeInsert;
          // After a remove the saved state is loaded again; no handler is attached after an
          // insert.
          ViewController.ViewModelList.FireAfterRemove += ProjectList_FireAfterInsert;
          ViewController.ViewModelList.ListChanged += ViewModelList_ListChanged;
        }
      }
    }

    #region IDisposable interface impmenetation.
    public void Dispose()
    {
      _treeList.CustomDrawNodeCell -= Common_TreeList_CustomDrawNodeCell;
      _treeList.ShowingEditor -= Common_TreeList_ShowingEditor;
      _treeList.ShownEditor -= Common_TreeList_ShownEditor;

      if (ViewController != null)
      {
        ViewController.ViewModelList.FireBeforeInsert -= ProjectList_FireBeforeInsert;
        ViewController.ViewModelList.FireBeforeRemove -= ProjectList_FireBeforeInsert;
        ViewController.ViewModelList.FireAfterRemove -= ProjectList_FireAfterInsert;
        ViewController.ViewModelList.ListChanged -= ViewModelList_ListChanged;
        ViewController.Dispose();
      }
    }
    #endregion  IDisposable interface impmenetation.

    public void Common_TreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
    {
      // Setup forecolor / backcolor
      var viewModel = _treeList.GetDataRecordByNode(e.Node);
      ViewController.GetCellColor(viewModel, e.Column.FieldName, out var foreColorType, out var backColorType);

      var foreColor = GetColorFromEnum(foreColorType);
      if (foreColor.HasValue)
      {
        e.Appearance.ForeColor = foreColor.Value;
        // A custom fore colour also makes the cell bold, so edited values stand out.
        e.Appearance.FontStyleDelta = FontStyle.Bold;
      }

      var backColor = GetColorFromEnum(backColorType);
      if (backColor.HasValue)
      {
        e.Appearance.BackColor = backColor.Value;
      }

      // The selection colour is set last, so it overrides any back colour from the view
      // controller.
      if (e.Node.Selected)
      {
        e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
      }
    }

    public void Common_TreeList_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      var myTreeList = sender as TreeList;
      if (myTreeList != _treeList)
      {
        return; // skip other treelist that share the same event.
      }

      // Cancelling here stops the editor from opening at all, so the cell text cannot be selected
      // or copied.
      if (!ViewController.IsCellContentSelectable(myTreeList.GetDataRecordByNode(myTreeList.FocusedNode), myTreeList.FocusedColumn.FieldName))
      {
        e.Cancel = true;
      }
    }

    public void Common_TreeList_ShownEditor(object sender, EventArgs e)
    {
      var myTreeList = sender as TreeList;
      if (myTreeList != _treeList)
      {
        return; // skip other treelist that share the same event.
      }

      var viewModel = myTreeList.GetDataRecordByNode(myTreeList.FocusedNode);
      // The editor has opened but the cell is not editable, so it is made to look read-only with
      // the disabled back colour and no caret.
      if (!ViewController.IsCellEditable(viewModel, myTreeList.FocusedColumn.FieldName))
      {
        var editor = myTreeList.ActiveEditor as TextEdit;
        if (editor != null)
        {
          ViewController.GetCellColor(viewModel, myTreeList.FocusedColumn.FieldName, out var foreColorType, out var backColorType);
          var backColor = GetColorFromEnum(backColorType);
          if (backColor.HasValue)
          {
            editor.BackColor = backColor.Value;
          }
          // Hiding the caret requires the mask box handle, so this runs in ShownEditor once the
          // editor exists.
          SolsaVel.Common.Utility.UtilityView.HideCaret(editor.MaskBox.Handle);
        }
      }
    }

    /// <summary>
    /// Not attached in the constructor; it takes effect only if a caller subscribes it to the tree
    /// list.
    /// </summary>
    public void Common_TreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
    {
      if (e.Node.Selected)
      {
        e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
      }
    }

    /// <summary>
    /// Null means the skin's default colour is kept; only Edited gets its own fore colour.
    /// </summary>
    protected Color? GetColorFromEnum(CellForeColor? c)
    {
      if (!c.HasValue)
      {
        return null;
      }

      switch (c.Value)
      {
        case CellForeColor.Normal:
          return null;
        case CellForeColor.Edited:
          return AutoColorDefine.FromSkin.HAS_EDITED;
      }

      return null;
    }

    /// <summary>
    /// Of the back colour types, only LeafDisabled maps to a colour; every other value keeps the
    /// default.
    /// </summary>
    protected Color? GetColorFromEnum(CellBackColor? c)
    {
      if (!c.HasValue)
      {
        return null;
      }

      switch (c.Value)
      {
        case CellBackColor.Heading1:
          return null;
        case CellBackColor.LeafDisabled:
          return AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
        case CellBackColor.LeafEnabled:
          return null;
        case CellBackColor.LeafDisabledButInteractive:
          return null;
      }

      return null;
    }

    void ViewModelList_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
    {
    }

    void ProjectList_FireBeforeInsert(T projectTreeCustomNode)
    {
      _treeListViewState.SaveState();
    }

    void ProjectList_FireAfterInsert(T projectTreeCustomNode)
    {
      _treeListViewState.LoadState();
    }
  }

  abstract class CommonEditAreaTreeList_ViewController<T>: IDisposable
  {
    /// <summary>
    /// Refresh the datasourte.
    /// </summary>
    public Action RefreshDataSource { get; internal set; }

    #region Public method for external use.
    /// <summary>
    /// Get a buindable view model list.
    /// </summary>
    public abstract BindingListEx<T> ViewModelList { get; }

    /// <summary>
    /// Gets a value indicating whether the network cab upload from device.
    /// </summary>
    public virtual bool CanUploadFromDevice => false;

    /// <summary>
    /// Gets a value indicating whether the network cab download to device.
    /// </summary>
    public virtual bool CanDownloadToDevice => false;

    /// <summary>
    /// Gets the cell's color type.
    /// </summary>
    public abstract void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor);

    /// <summary>
    /// Gets a value indicating whether the cell's text is selectable.
    /// </summary>
    public abstract bool IsCellContentSelectable(object viewModel, string columnFieldName);

    /// <summary>
    /// Gets a value indicating whether the cell can be edit.
    /// </summary>
    public abstract bool IsCellEditable(object viewModel, string columnFieldName);
    #endregion
    #region IDisposable interface.
    public abstract void Dispose();
    #endregion IDisposable interface.

    // Pages that cannot exchange with the device (CanUploadFromDevice false) keep these.
    public virtual System.Threading.Tasks.Task<MyResult> UploadFromDeviceAsync() => System.Threading.Tasks.Task.FromResult(MyResult.Failure(nameof(UploadFromDeviceAsync)));
    public virtual System.Threading.Tasks.Task<MyResult> DownloadToDeviceAsync() => System.Threading.Tasks.Task.FromResult(MyResult.Failure(nameof(DownloadToDeviceAsync)));
  }
}
