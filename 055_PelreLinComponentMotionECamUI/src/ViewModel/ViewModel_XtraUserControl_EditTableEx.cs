/*
 * Adapts the shared controller's control-point list for the cam table view. It exposes the list,
 * the table settings and the focused node for binding. Inserts and removes go through the
 * controller, followed by the view-supplied RefreshDataSource. Setting FocusNode raises a change
 * that the editor base relays to the displacement chart.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{

    public class ViewModel_XtraUserControl_EditTableEx : ViewModelBase
    { 
        private ViewModel_ECamController _Controller;

        public ViewModel_XtraUserControl_EditTableEx(ViewModel_ECamController controller)
        {
            this._Controller = controller;

            // Expects the manager's properties to be ECamProperties, because the cast result is
            // used without a check. IsFixedMasterPosition is copied once here and not re-read.
            var pro = _Controller.ECamData.SuperManager.Properties as ECamProperties;
            this.TableProperties = pro.TableProperties;
            this.IsFixedMasterPosition = pro.ControlPointProperties.IsFixedMasterPosition;
        }

        #region Property
        //DataProperty
        public BindingList<NodeControlPoint> NodeControlPointList { get => _Controller.NodeControlPointList; }

        public ECamTableProperties TableProperties { get; }

        public bool IsFixedMasterPosition { get; }

        //action handle
        public Action RefreshDataSource { get; set; }
        #endregion Property

        //與View互動的interface property (最後是與controlle做binding)
        #region Binding public property for DataTable Area
        public object FocusNode { get => _Controller.CpFocusNode is NodeControlPoint ? (_Controller.CpFocusNode as NodeControlPoint) : null; set { _Controller.CpFocusNode = value; OnPropertyChanged("FocusNode"); } }
        #endregion Binding public property for DataTable Area


        internal ViewModel_ECamController ViewController { get => _Controller; }

        /// <summary>
        /// 取得目前可用的CAM曲線種類
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetECamCurves()
        {
            // Returns the display names, the second tuple element, or null when the properties are
            // not ECamProperties.
            if (_Controller.ECamData.SuperManager.Properties is ECamProperties prop)
            {
                return prop.GetECamCurvesNameWithCurture().Select(x => x.Item2);
            }
            return null;
        }

        //插入一個控制點
        public NodeControlPoint InsertAControlPoint(NodeControlPoint node)
        {
            // Returns null without refreshing when there is no controller. Otherwise
            // RefreshDataSource must already be set by the view, since it is invoked directly.
            if (_Controller == null)
                return null;
            var rtn_node = _Controller.InsertNodeControlPointAfter(node);
            RefreshDataSource.Invoke();

            return rtn_node;
        }

        //移除一個控制點
        public void RemoveNodeControlPoint(NodeControlPoint node)
        {
            if (_Controller == null)
                return;
            // The controller changes the shared list, and the refresh makes the bound table show
            // it.
            _Controller.RemoveNodeControlPoint(node);
            RefreshDataSource.Invoke();
        }

        #region internal method for bar button event
        /// <summary>
        /// Ignores a focused node that is not a control point. The first and last control points
        /// are never removed, which matches the CanDeletePoint rule in the editor base.
        /// </summary>
        internal void DeleteControlPoint()
        {
            var vmNode = _Controller?.CpFocusNode;
            if (vmNode != null)
            {
                if (vmNode is NodeControlPoint cpNode)
                {
                    if (cpNode == NodeControlPointList.First() || cpNode == NodeControlPointList.Last())
                        return;//第一個和最後一個點無法被刪除

                    RemoveNodeControlPoint(cpNode);
                }
            }
        }
        #endregion internal method for bar button event

        protected override void MultiLanguageImplement()
        {
            
        }

        protected override void DisposeEvent()
        {
            
        }
    }
}
