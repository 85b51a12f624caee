/*
 * Shows an electronic cam's control points as an editable DevExpress TreeList bound to the view
 * model's NodeControlPointList. Every handler first needs _VModelPtr to be a
 * ViewModel_XtraUserControl_EditTableEx and does nothing otherwise. IsNotAllowEditCell holds the
 * editing rules for each cell. Three handlers use it: ShowingEditor cancels editing,
 * CustomNodeCellEdit picks or disables the in-place editor, and CustomDrawNodeCell greys out
 * locked cells. Focus changes are copied into vModel.FocusNode. The C/Delete/D keys, the context
 * menu and the RefreshDataSource callback read that value, so insert and remove act on the row the
 * view model treats as focused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList;

namespace PelreLin.Component.Motion.ECam.UI
{
    public partial class XtraUserControl_EditTableEx : XtraUserControlBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="XtraUserControl_EditTableEx" /> class.
        /// </summary>
        public XtraUserControl_EditTableEx()
        {
            InitializeComponent();
            // Cells are painted by hand in CustomDrawNodeCell, so double buffering keeps the
            // repeated repaints from flickering.
            DoubleBuffered = true;
        }

        /// <summary>
        ///     插入一个控制点
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DevExpress.XtraBars.ItemClickEventArgs" /> instance containing the event data.</param>
        public void BarButtonItem_InsertControlPoint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            // Uses the tree list's own focused node rather than vModel.FocusNode. The two match
            // only while FocusedNodeChanged has kept them in sync.
            var treeList = TreeList_CurveEditTable;
            var node = treeList.FocusedNode;
            if (treeList.GetDataRecordByNode(node) is not NodeControlPoint nodeCp)
            {
                return;
            }

            // Rows whose record is not a NodeControlPoint, including the case of no focused node,
            // are ignored above.
            vModel.InsertAControlPoint(nodeCp);
        }

        /// <summary>
        ///     绑定控件与视图模型
        /// </summary>
        protected override void BindingControls()
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            TreeList_CurveEditTable.DataSource = vModel.NodeControlPointList;
            // The view model calls this after it changes the list. The focused row is then found
            // again by its ID value rather than by node reference, so focus follows the same
            // control point even when the tree list has rebuilt its nodes.
            vModel.RefreshDataSource = () =>
            {
                if (vModel.FocusNode != null)
                {
                    if (vModel.FocusNode is NodeControlPoint nodeCP)
                    {
                        TreeList_CurveEditTable.FocusedNode =
                            TreeList_CurveEditTable.FindNodeByFieldValue("ID", nodeCP.ID);
                    }
                }
            };
            var properts = vModel.TableProperties;
            TreeListColumn_MasterPosition.Visible = properts.IsMasterPositionColumnVisible;
            TreeListColumn_SlavePosition.Visible = properts.IsMasterPositionColumnVisible;
            TreeListColumn_Velocity.Visible = properts.IsSlaveVelocityColumnVisible;
            TreeListColumn_Acceleration.Visible = properts.IsSlaveAccelerationColumnVisible;
            TreeListColumn_CanCurve.Visible = properts.IsCamCurveColumnVisible;
            TreeListColumn_Resolution.Visible = properts.IsResolutionColumnVisible;
            TreeListColumn_Jerk.Visible = properts.IsSlaveJerkColumnVisible;
            TreeListColumn_Symmetry.Visible = properts.IsSymmetryColumnVisible;
            // ShowingEditor is attached here rather than in the designer. It is therefore only
            // active once a view model has been bound.
            TreeList_CurveEditTable.ShowingEditor += TreeList_CurveEditTable_ShowingEditor;
        }

        /// <summary>
        ///     联机状态改变时任务
        /// </summary>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        protected override void OnlineEventUpdate(bool isOnline)
        {
            // Going online makes the whole table read-only. PopupMenuShowing checks this same flag
            // to decide whether to offer the insert and remove items.
            TreeList_CurveEditTable.OptionsBehavior.ReadOnly = isOnline;
        }

        private void TreeList_CurveEditTable_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            if (sender is not TreeList treeList)
            {
                return;
            }

            var node = treeList.FocusedNode;
            if (treeList.GetDataRecordByNode(node) is not NodeControlPoint nodeCp)
            {
                return;
            }

            // The row index comes from the view-model list. IsNotAllowEditCell compares it with
            // treeList.AllNodesCount, so the list order and the node order must match for the
            // first-row and last-row rules to hit the right rows.
            var rowIndex = vModel.NodeControlPointList.IndexOf(nodeCp);
            var columnName = treeList.FocusedColumn.FieldName;
            if (IsNotAllowEditCell(treeList, rowIndex, columnName, vModel.IsFixedMasterPosition, nodeCp))
            {
                // Cancelling here stops the editor from opening at all. It is what actually blocks
                // editing of locked cells, whatever editor CustomNodeCellEdit assigned.
                e.Cancel = true;
            }
        }

        private void TreeList_CurveEditTable_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            if (sender is not TreeList treeList)
            {
                return;
            }

            if (treeList.GetDataRecordByNode(e.Node) is not NodeControlPoint nodeCp)
            {
                return;
            }

            var rowIndex = vModel.NodeControlPointList.IndexOf(nodeCp);
            var columnName = e.Column.FieldName;
            var cellIsNotAllowEdit =
                IsNotAllowEditCell(treeList, rowIndex, columnName, vModel.IsFixedMasterPosition, nodeCp);
            // CamCurve is excluded so that a locked curve cell still gets the disabled combo box
            // below. Every other locked cell leaves here with e.RepositoryItem set to null and
            // gets none of the editors below.
            if (cellIsNotAllowEdit && columnName != "CamCurve")
            {
                var repositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit
                {
                    Enabled = false,
                    AllowFocused = false
                };
                e.RepositoryItem = null;
                return;
            }

            if (columnName == "MasterPosition"
                || columnName == "SlavePosition"
                || columnName == "SlaveVelocity"
                || columnName == "SlaveAcceleration"
                || columnName == "SlaveJerk"
                || columnName == "Symmetry"
               )
            {
                var repositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
                repositoryItem.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                // The mask allows an optional minus, one or more digits, then optionally the
                // current culture's decimal separator followed by 1 to 7 digits. For example, with
                // "." as the separator, "-12.5" and "300" are accepted, while "1e3" and "12." are
                // not. The separator is prefixed with a backslash so that "." is matched literally
                // rather than as any character.
                repositoryItem.Mask.EditMask =
                    @"[-]?[0-9]+(\" + System.Globalization.CultureInfo.CurrentCulture.NumberFormat
                        .NumberDecimalSeparator + "[0-9]{1,7})?";
                e.RepositoryItem = repositoryItem;
            }
            else if (columnName == "Resolution")
            {
                var repositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
                repositoryItem.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                // Resolution accepts only an optional plus sign followed by 1 to 10 digits.
                // Negative or fractional values cannot be typed.
                repositoryItem.Mask.EditMask = "[+]?[0-9]{1,10}";
                e.RepositoryItem = repositoryItem;
            }
            else if (columnName == "CamCurve")
            {
                var repositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();

                repositoryItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                // The combo box lists the curves returned by the view model. The text editor is
                // disabled, so a value can only be picked from this list, not typed.
                repositoryItem.Items.AddRange(vModel.GetECamCurves().ToList());
                if (cellIsNotAllowEdit)
                {
                    repositoryItem.ReadOnly = true;
                    repositoryItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                    repositoryItem.Enabled = false;
                    repositoryItem.AllowFocused = false;
                }

                e.RepositoryItem = repositoryItem;
                // With buffered firing, EditValueChanged is raised for the chosen value instead of
                // for every intermediate change.
                e.RepositoryItem.EditValueChangedFiringMode =
                    DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
                // Posting and ending the edit as soon as a curve is picked writes it to the data
                // record right away, not when the cell loses focus. This matters because the
                // velocity, acceleration, jerk and symmetry locks of this row and the next row
                // depend on the curve. BeginUpdate/EndUpdate bracket the commit so the tree list
                // redraws once.
                e.RepositoryItem.EditValueChanged += (ss, ee) =>
                {
                    treeList.BeginUpdate();
                    treeList.PostEditor();
                    treeList.EndCurrentEdit();
                    treeList.EndUpdate();
                };
            }
        }

        /// <summary>
        /// Returns true when a cell must stay read-only. With no bound view model it returns false,
        /// so everything counts as editable. Example with 5 rows: row 0 locks MasterPosition. Row 4
        /// locks MasterPosition, CamCurve, Resolution and Symmetry. ID, MinSlavePosition and
        /// MaxSlavePosition are locked on every row. Every MasterPosition cell is locked when
        /// IsFixedMasterPosition is set.
        /// </summary>
        private bool IsNotAllowEditCell(TreeList treeList, int rowCount, string columnName, bool isFixedMasterPosition, NodeControlPoint node)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return false;
            }

            if (columnName == "ID" ||
                (isFixedMasterPosition && columnName == "MasterPosition") ||
                (rowCount == 0 && columnName == "MasterPosition") ||
                (rowCount == treeList.AllNodesCount - 1 && columnName == "MasterPosition") ||
                (rowCount == treeList.AllNodesCount - 1 && columnName == "CamCurve") ||
                (rowCount == treeList.AllNodesCount - 1 && columnName == "Resolution") ||
                (rowCount == treeList.AllNodesCount - 1 && columnName == "Symmetry") ||
                columnName == "MinSlavePosition" ||
                columnName == "MaxSlavePosition")
            {
                return true;
            }

            // When the row has its own curve, a curve object is created from CurveInfo.FullName on
            // each call. That includes every cell repaint, so this check runs often.
            if (node.ControlPoint.CurveInfo is { } curveInfo)
            {
                var curve = CurveController.CreateCurve(node.ControlPoint.CurveInfo.FullName);
                // Velocity, acceleration and jerk are each locked when the curve computes that
                // value itself or is a line.
                if (curve.CurveProp.IsAutoCalculateVelocity || curveInfo.IsLine)
                {
                    if (columnName == "SlaveVelocity")
                    {
                        return true;
                    }
                }

                if (curve.CurveProp.IsAutoCalculateAcceleration || curveInfo.IsLine)
                {
                    if (columnName == "SlaveAcceleration")
                    {
                        return true;
                    }
                }

                if (curve.CurveProp.IsAutoCalculateJerk || curveInfo.IsLine)
                {
                    if (columnName == "SlaveJerk")
                    {
                        return true;
                    }
                }

                // Symmetry is locked when the curve's properties mark it as not editable.
                if (curve.CurveProp.IsSymmtryCanEdit == false && columnName == "Symmetry")
                {
                    return true;
                }

                // With only one curve available there is nothing to choose, so the curve cell is
                // locked.
                if (vModel.GetECamCurves().Count() == 1 && columnName == "CamCurve")
                {
                    return true;
                }

                // A row that follows a line segment also has its velocity, acceleration and jerk
                // locked, even when its own curve would allow them.
                if (vModel.NodeControlPointList.GetPrevious(node) is { } prvNode)
                {
                    if (prvNode.ControlPoint.CurveInfo.IsLine)
                    {
                        if (columnName == "SlaveVelocity" || columnName == "SlaveAcceleration" ||
                            columnName == "SlaveJerk")
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                // A row without CurveInfo takes its velocity, acceleration and jerk locks from the
                // previous row's curve. If there is no previous row, none of these locks apply and
                // the method returns false.
                if (vModel.NodeControlPointList.GetPrevious(node) is { } prvNode)
                {
                    var curve = CurveController.CreateCurve(prvNode.ControlPoint.CurveInfo.FullName);
                    curveInfo = prvNode.ControlPoint.CurveInfo;
                    if (curve.CurveProp.IsAutoCalculateVelocity || curveInfo.IsLine)
                    {
                        if (columnName == "SlaveVelocity")
                        {
                            return true;
                        }
                    }

                    if (curve.CurveProp.IsAutoCalculateAcceleration || curveInfo.IsLine)
                    {
                        if (columnName == "SlaveAcceleration")
                        {
                            return true;
                        }
                    }

                    if (curve.CurveProp.IsAutoCalculateJerk || curveInfo.IsLine)
                    {
                        if (columnName == "SlaveJerk")
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Paints every cell of a NodeControlPoint row itself. Setting e.Handled stops the default
        /// drawing, so these colours replace the normal appearance.
        /// </summary>
        private void TreeList_CurveEditTable_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            if (sender is not TreeList treeList)
            {
                return;
            }

            if (treeList.GetDataRecordByNode(e.Node) is not NodeControlPoint nodeCp)
            {
                return;
            }

            Brush backBrush = Brushes.White;
            Brush foreBrush = Brushes.Black;
            // Focus takes precedence, so the whole focused row is drawn DeepSkyBlue and its locked
            // cells do not show grey.
            if (e.Node == (sender as TreeList).FocusedNode)
            {
                backBrush = Brushes.DeepSkyBlue;
                foreBrush = Brushes.Black;
            }
            else if (treeList.GetDataRecordByNode(e.Node) is NodeControlPoint)
            {
                var columnName = e.Column.FieldName;
                var rowIndex = vModel.NodeControlPointList.IndexOf(nodeCp);
                var isNotAllowEditCell =
                    IsNotAllowEditCell(treeList, rowIndex, columnName, vModel.IsFixedMasterPosition, nodeCp);
                // Non-focused rows colour ID cells LightBlue, other locked cells LightGray, and
                // editable cells White. The grey marks follow the same IsNotAllowEditCell rules
                // that block editing.
                if (columnName == "ID")
                {
                    backBrush = Brushes.LightBlue;
                    foreBrush = Brushes.Black;
                }
                else if (isNotAllowEditCell)
                {
                    backBrush = Brushes.LightGray;
                    foreBrush = Brushes.Black;
                }
                else
                {
                    backBrush = Brushes.White;
                    foreBrush = Brushes.Black;
                }
            }

            // Only the cell's text is drawn on the filled rectangle. Any editor glyphs that the
            // default painting would add are not drawn.
            e.Cache.FillRectangle(backBrush, e.Bounds);
            e.Cache.DrawString(e.CellText, e.Appearance.Font, foreBrush, e.Bounds, e.Appearance.GetStringFormat());
            e.Handled = true;
        }

        private void TreeList_CurveEditTable_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            var treeList = TreeList_CurveEditTable;
            // The tree list's FocusedNode is read rather than e.Node. A focused row whose record
            // is not a NodeControlPoint clears vModel.FocusNode, so the key and menu actions then
            // do nothing.
            var node = treeList.FocusedNode;
            if (treeList.GetDataRecordByNode(node) is not NodeControlPoint nodeCp)
            {
                vModel.FocusNode = null;
                return;
            }

            vModel.FocusNode = nodeCp;
        }

        private void TreeList_CurveEditTable_KeyDown(object sender, KeyEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            // Key actions check the view controller's CanEdit rather than the tree list's ReadOnly
            // flag.
            if (vModel.ViewController.CanEdit == false)
            {
                return;
            }

            // C inserts a control point after the focused one. Delete or D removes the focused
            // one.
            if (e.KeyCode.Equals(Keys.C))
            {
                //插入一个控制点
                if (vModel.FocusNode != null)
                {
                    if (vModel.FocusNode is NodeControlPoint nodeCP)
                    {
                        vModel.InsertAControlPoint(nodeCP);
                    }
                }
            }
            else if (e.KeyCode.Equals(Keys.Delete) || e.KeyCode.Equals(Keys.D))
            {
                //删除一个控制点
                if (vModel.FocusNode != null)
                {
                    if (vModel.FocusNode is NodeControlPoint nodeCP)
                    {
                        vModel.RemoveNodeControlPoint(nodeCP);
                    }
                }
            }
            else
            {
                // Other keys return before SuppressKeyPress, so the tree list handles them
                // normally.
                return;
            }

            e.SuppressKeyPress = true;
        }

        private void TreeList_CurveEditTable_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            // The default menu items are always cleared. The custom insert and remove items are
            // added only on a cell, for a focused control point, and only when the table is not
            // read-only.
            e.Menu.Items.Clear();
            if (e.HitInfo.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
            {
                var node = vModel.FocusNode;
                if (node is NodeControlPoint nodeCp)
                {
                    if (TreeList_CurveEditTable.OptionsBehavior.ReadOnly == false)
                    {
                        var insertItem = new DXMenuItem(ResourceECam.MenuItem_AddControlPoint, (ss, ee) =>
                        {
                            vModel.InsertAControlPoint(nodeCp);
                        })
                        {
                            ImageOptions = { Image = ResourceComponentECamUIMsg.BOP_Add_16 }
                        };

                        e.Menu.Items.Add(insertItem);

                        // The remove item is offered for every row except the first and last, so
                        // the menu cannot remove the end points of the table.
                        if (node != vModel.NodeControlPointList.First() &&
                            node != vModel.NodeControlPointList.Last())
                        {
                            var removeItem = new DXMenuItem(ResourceECam.MenuItem_RemoveControlPoint, (ss, ee) =>
                            {
                                vModel.RemoveNodeControlPoint(nodeCp);
                            })
                            {
                                ImageOptions = { Image = ResourceComponentECamUIMsg.BOP_Delete_16 }
                            };
                            e.Menu.Items.Add(removeItem);
                        }
                    }

                    // The menu is allowed for a focused control point even when read-only has left
                    // it with no items.
                    e.Allow = true;
                }
            }
        }

        private void TreeList_CurveEditTable_MouseDown(object sender, MouseEventArgs e)
        {
            if (_VModelPtr is not ViewModel_XtraUserControl_EditTableEx vModel)
            {
                return;
            }

            // Any click marks this table's view model as the controller's current child view
            // model.
            vModel.ViewController.CurrentChildrenViewModel = vModel;
            if (e.Button == MouseButtons.Right)
            {
                if (sender is TreeList treeList)
                {
                    //获取点击位置
                    var hitInfo = treeList.CalcHitInfo(e.Location);
                    // A right-click on a cell moves focus to that row first. FocusedNodeChanged
                    // then updates vModel.FocusNode, so the context menu acts on the clicked row
                    // rather than on the row that was focused before.
                    if (hitInfo.Node != null && hitInfo.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
                    {
                        treeList.FocusedNode = hitInfo.Node;
                    }
                }
            }
        }
    }
}
