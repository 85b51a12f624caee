/*
 * View model for one curve chart (displacement, velocity, acceleration or jerk) that sits between
 * the chart control and the shared ViewModel_ECamController. The constructor chooses the curve
 * lists, colour, editability and stored chart properties for its ChartType. It also registers its
 * ChartEventHandler in the controller's slot for that chart. Edit, undo and focus members forward
 * to the controller, and most of them do nothing when no controller is set. Only the displacement
 * chart mirrors the controller's tappet groups as VM_ChartTappetGroup items. A CollectionChanged
 * handler keeps that mirror in step and asks the view, through EventHandle, to add or remove
 * series. DisposeEvent detaches the handler and disposes the mirrored items.
 */
namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    using PelreLin.Component.Common.UI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows;
    using PelreLin.Component.Motion.ECam.Model;
    using DevExpress.XtraBars;
    using DevExpress.XtraCharts;
    using SolsaVel.Common.Utility;
    using System.Collections.Specialized;

    public class ViewModel_XtraUserControl_EditCurveGraphic : ViewModelBase
    {
        /// <summary>
        /// Shared controller: data lists, focus nodes, warning limits and every edit are read from
        /// or forwarded to it.
        /// </summary>
        private ViewModel_ECamController _Controller = null;
        private ChartType _ChartType;
        /// <summary>
        /// Set through SetVmMenuItem; while null, CreateMenuItem adds nothing to the popup menu.
        /// </summary>
        private ViewModel_EditCurveGraphicMenuItem vm_MenuItem = null;
        /// <summary>
        /// Per-chart stored settings; left null for a ChartType the constructor does not match, so
        /// ChartHeight falls back to 200.
        /// </summary>
        private Model.ECamDataProperties.ChartProperties chartProp;       
        /// <summary>
        /// Only filled for the displacement chart; its order follows the controller's
        /// NodeTappetDataGroupList index by index.
        /// </summary>
        private ObservableCollectionEx<VM_ChartTappetGroup> _TappetGroup = new ObservableCollectionEx<VM_ChartTappetGroup>();

        /// <summary>
        /// A new Guid for each instance, handed to every VM_ChartTappetGroup this view model
        /// creates.
        /// </summary>
        private System.Guid ParentGid = System.Guid.NewGuid();
        /// <summary>
        /// The same instance is registered on the controller, exposed through EventHandle and
        /// passed to each tappet group view model.
        /// </summary>
        private ChartEventHandler _ChartEventHandle = new ChartEventHandler();

        #region Constructor

        public ViewModel_XtraUserControl_EditCurveGraphic(ViewModel_ECamController chartController, ChartType chartType)
        {
            this._Controller = chartController;
            // Only the displacement branch reads prop, to take its IsFixedMasterPosition setting.
            var prop = this._Controller.ECamData.SuperManager.Properties as ECamProperties;
            this._ChartType = chartType;

            // Defaults for a read-only chart; an unmatched ChartType keeps these and leaves every
            // list and chartProp null.
            this.IsCurveEditable = false;
            this.IsFixedAxisX = false;
            switch (this._ChartType)
            {
                // The displacement chart is the only editable one: it alone exposes node control
                // points, anchors and tappet groups, and may fix the X axis.
                case ChartType.Displacement:

                    this.NodeControlPointList = this._Controller.NodeControlPointList;
                   this.CurvePointList = this._Controller.GetCurvePointList(this._ChartType);
                    this.WarningPointList = this._Controller.GetWarningCurvePointList(this._ChartType);

                    this.AnchorPointList = this._Controller.AnchorPointList;
                    this.IsCurveEditable = true;
                    this.IsFixedAxisX = prop.ControlPointProperties.IsFixedMasterPosition;
                    this.CurveColor = Color.Black;
                    // Each chart type has its own slot on the controller, so a later view model of
                    // the same type replaces this registration.
                    this._Controller.Chart_Displacement = this._ChartEventHandle;
                    // Called only for displacement, so the other charts keep an empty
                    // TappetGroupList and never subscribe to group changes.
                    this.InitialTappetVmList();
                    this.chartProp = this._Controller.ECamData.CamEditorProp.DisplacementChartProp;
                    break;
                case ChartType.Velocity:
                    this.CurvePointList = this._Controller.GetCurvePointList(this._ChartType);
                    this.WarningPointList = this._Controller.GetWarningCurvePointList(this._ChartType);
                    this.IsCurveEditable = false;
                    this.CurveColor = Color.Blue;
                    this._Controller.Chart_Velocity = this._ChartEventHandle;
                    this.chartProp = this._Controller.ECamData.CamEditorProp.VelocityChartProp;
                    break;
                case ChartType.Acceleration:
                    this.CurvePointList = this._Controller.GetCurvePointList(this._ChartType);
                    this.WarningPointList = this._Controller.GetWarningCurvePointList(this._ChartType);
                    this.IsCurveEditable = false;
                    this.CurveColor = Color.Purple;
                    this._Controller.Chart_Accleration = this._ChartEventHandle;
                    this.chartProp = this._Controller.ECamData.CamEditorProp.AccelerationChartProp;
                    break;
                case ChartType.Jerk:
                    this.CurvePointList = this._Controller.GetCurvePointList(this._ChartType);
                    this.WarningPointList = this._Controller.GetWarningCurvePointList(this._ChartType);
                    this.IsCurveEditable = false;
                    this.CurveColor = Color.Green;
                    this._Controller.Chart_Jerk = this._ChartEventHandle;
                    this.chartProp = this._Controller.ECamData.CamEditorProp.JerkChartProp;
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The view subscribes to this handler's callbacks, such as AddTappetSeries and
        /// RemoveTappetSeries, to draw tappet series.
        /// </summary>
        public ChartEventHandler EventHandle
        {
            get { return _ChartEventHandle; }
        }

        #region Internal Property

        internal ViewModel_ECamController ViewController
        {
            get { return this._Controller; }
        }

        /// <summary>
        /// Null for every chart except displacement, as is AnchorPointList.
        /// </summary>
        internal BindingList<NodeControlPoint> NodeControlPointList { get; }

        internal BindingList<AnchorPoint> AnchorPointList { get; }

        internal ObservableCollectionEx<Vector> CurvePointList { get; }

        internal ObservableCollectionEx<Vector> WarningPointList { get; }

        /// <summary>
        /// Asked from the controller on each read; the bool picks the lower limit (true) or the
        /// upper limit (false) for this chart type.
        /// </summary>
        internal double WarningLowerLimit => this._Controller.GetWarningLimit(this._ChartType, true);

        internal double WarningtUpperLimit => this._Controller.GetWarningLimit(this._ChartType, false);

        internal Color CurveColor { get; private set; }

        internal bool IsCurveEditable { get; }

        internal bool IsFixedAxisX { get; }

        /// <summary>
        /// Reads 200 when no chart properties were chosen; the setter then discards the value, so
        /// the height is not persisted.
        /// </summary>
        internal int ChartHeight
        {
            get => this.chartProp?.Height ?? 200;
            set
            {
                if (this.chartProp != null)
                {
                    this.chartProp.Height = value;
                }
            }
        }

        internal bool IsSupportTappetPoint => this._Controller.IsSupportTappetPoint;   

        internal string DisplayValueFormat => this._Controller.DisplayValueFormat;

        /// <summary>
        /// Stored on the controller, so focus is shared by all charts. Only a non-null value raises
        /// PropertyChanged here, so clearing focus sends no notification.
        /// </summary>
        internal object CpFocusNode
        {
            get { return this._Controller.CpFocusNode; }
            set
            {
                this._Controller.CpFocusNode = value;
                if (value != null)
                {
                    this.OnPropertyChanged(nameof(this.CpFocusNode));
                }
            }
        }

        internal bool IsShowMaxMinValue => this._Controller.IsShowMaxMinValue;

        /// <summary>
        /// Same rule as CpFocusNode: shared through the controller, with a notification only for
        /// non-null values.
        /// </summary>
        internal object TpFocusNode
        {
            get { return this._Controller.TpFocusNode; }
            set
            {
                this._Controller.TpFocusNode = value;
                if (value != null)
                {
                    this.OnPropertyChanged(nameof(this.TpFocusNode));
                }             
            }
        }

        /// <summary>
        /// These four ranges come live from the controller's ECamData, so each read reflects the
        /// current curve; without a controller they read 0.
        /// </summary>
        internal double AxisXWholeRangeMinValue
        {
            get
            {
                if (this._Controller != null)
                {
                    return this._Controller.ECamData.MinMasterPosition;
                }
                return 0;
            }
        }

        internal double AxisXWholeRangeMaxValue
        {
            get
            {
                if(this._Controller != null)
                {
                    return this._Controller.ECamData.MaxMasterPosition;
                }
                return 0;
            }
        }

        internal double  AxisYWholeRangeMinValue
        {
            get
            {
                if(this._Controller != null)
                {
                    return this._Controller.ECamData.MinSlavePosition;
                }
                return 0;
            }
        }

        internal double AxisYWholeRangeMaxValue
        {
            get
            {
                if(this._Controller != null)
                {
                    return this._Controller.ECamData.MaxSlavePosition;
                }
                return 0;
            }
        }

        internal ObservableCollectionEx<VM_ChartTappetGroup> TappetGroupList
        { 
            get { return this._TappetGroup; }

        }

        #endregion

        #region internal Method

        internal void SetVmMenuItem(ViewModel_EditCurveGraphicMenuItem vm_menuItem)
        {
            this.vm_MenuItem = vm_menuItem;

        }

        /// <summary>
        /// Delegates menu building to the builder set by SetVmMenuItem; without one the menu is
        /// left as passed in.
        /// </summary>
        internal void CreateMenuItem(PopupMenu menu, ChartHitInfo hi, Vector location)
        {
            if(this.vm_MenuItem != null)
            {
                this.vm_MenuItem.CreateMenuItem(menu, hi, location);
            }
        }

        /// <summary>
        /// Removes whatever node was selected, dispatching on its runtime type.
        /// </summary>
        internal void RemoveSelectNode(object selectNode)
        {
            if(this._Controller == null)
            {
                return;
            }

            // Both focus nodes are cleared before removal; because null values raise no
            // notification here, the view is not told of the clearing.
            this.TpFocusNode = null;
            this.CpFocusNode = null;

            // Only the first matching type is removed. An object of any other type leaves the data
            // unchanged, apart from the cleared focus.
            NodeControlPoint nodeCp = selectNode as NodeControlPoint;
            if(nodeCp != null)
            {
                this._Controller.RemoveNodeControlPoint(nodeCp);
                return;
            }

            NodeTappetData tpData = selectNode as NodeTappetData;
            if(tpData != null)
            {
                this._Controller.RemoveNodeTappetData(tpData, false);
                return;
            }

            VM_ChartSeriesTappetPoint tpPoint = selectNode as VM_ChartSeriesTappetPoint;
            if(tpPoint != null)
            {
                // A chart series point is removed through the tappet data it wraps.
                this._Controller.RemoveNodeTappetData(tpPoint?.NodeTpData, false);
            }
            
        }

        /// <summary>
        /// The controller creates the node at the chart location, and the result becomes the
        /// control-point focus. A null result clears focus silently.
        /// </summary>
        internal NodeControlPoint InsertNodeControlPointAt(Vector location)
        {
            if(this._Controller == null)
            {
                return null;
            }
            var node = this._Controller.InsertNodeControlPointAt(location);
           
            this.CpFocusNode = node;
            return node;
           
        }

        /// <summary>
        /// Same flow as InsertNodeControlPointAt, but through the controller's InsertALine.
        /// </summary>
        internal NodeControlPoint InsertALine(Vector location)
        {
            if (this._Controller == null)
            {
                return null;
            }
            var node = this._Controller.InsertALine(location);

            this.CpFocusNode = node;
            return node;
        }


        internal void MoveNodeControlPointTo(NodeControlPoint node, Vector location)
        {
            if(this._Controller == null)
            {
                return;
            }
            this._Controller.MoveNodeControlPointTo(node, location);
        }

        /// <summary>
        /// The new tappet data becomes the tappet focus, so table and chart views reading
        /// TpFocusNode see it selected.
        /// </summary>
        internal NodeTappetData AddNodeTappetData(Vector location)
        {
            if(this._Controller == null)
            {
                return null;
            }
            var node =  this._Controller.AddNodeTappetData(location);
            this.TpFocusNode = node;
            return node;
        }
              
        internal void MoveNodeTappetDataTo(NodeTappetData node, Vector location)
        {
            if(this._Controller == null)
            {
                return;
            }

            this._Controller.MoveNodeTappetDataTo(node, location);
            
        }

        internal void MoveAnchorPoint(AnchorPoint anchor, Vector location)
        {
            if(this._Controller != null)
            {
                this._Controller.MoveAnchorPoint(anchor, location);
            }
        }

        /// <summary>
        /// Move notifications are passed on only while the controller is in select mode; other edit
        /// modes ignore them.
        /// </summary>
        internal void SelectNodeMoved(object selectNode)
        {
            if(this._Controller == null)
            {
                return;
            }
            if(this._Controller.EditMode != GraphicEditMode.SeleceNodeMode)
            {
                return;
            }

            this._Controller.SelectNodeMoved(selectNode);
        }

        internal void Undo()
        {
            if(this._Controller != null)
            {
                this._Controller.Undo();
            }
        }

        internal void Redo()
        {
            if(this._Controller != null)
            {
                this._Controller.Redo();
            }
        }

        /// <summary>
        /// Dereferences the controller without a null check, so it must only be called once a
        /// controller is set.
        /// </summary>
        internal void EnabledUndoRedoRecording()
        {
            this._Controller.ECamData.UndoRedoManager.StartRecording();
        }




        #endregion

        protected override void MultiLanguageImplement()
        {

        }

        /// <summary>
        /// Detaches from the source list first, so a change raised during disposal cannot rebuild
        /// the mirror. Each group's series points are disposed before the group itself.
        /// </summary>
        protected override void DisposeEvent()
        {
            this._Controller.ECamData.TappetGroupManager.NodeTappetDataGroupList.CollectionChanged -= this.TappetGroupItemChanged;


            foreach (var item in this._TappetGroup)
            {
                foreach(var tpPoint in item.SeriesPointList)
                {
                    tpPoint.Dispose();
                }
                item.Dispose();
            }
        }

        #region Private Methods
        /// <summary>
        /// Takes a snapshot of the existing groups in source order, then subscribes so that later
        /// changes keep indexes aligned with that snapshot.
        /// </summary>
        private void InitialTappetVmList()
        {
            var tpGroupMgr = this._Controller.ECamData.TappetGroupManager;
            foreach (var group in tpGroupMgr.NodeTappetDataGroupList)
            {
                VM_ChartTappetGroup tpGroup = new VM_ChartTappetGroup(this._ChartEventHandle, this.ParentGid, group);
                this._TappetGroup.Add(tpGroup);
            }

            //conenct ObserableCollection CollectionChanged Event
            tpGroupMgr.NodeTappetDataGroupList.CollectionChanged += this.TappetGroupItemChanged;
        }

        /// <summary>
        /// Mirrors changes of the controller's group list into _TappetGroup. Each branch turns off
        /// change events for the batch and then calls ResetBindings once. Bindings therefore
        /// refresh a single time per source change.
        /// </summary>
        private void TappetGroupItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems.Count == 0) return;

                        // Inserts at the source's start index to keep positions aligned. Example:
                        // two groups added at index 1 land at 1 and 2, and each gets an
                        // AddTappetSeries call.
                        int index = e.NewStartingIndex;
                        this._TappetGroup.RaiseCollectionChangedEvents = false;

                        foreach (var item in e.NewItems)
                        {

                                NodeTappetDataGroup tpGroup = item as NodeTappetDataGroup;
                                // Items that are not NodeTappetDataGroup are skipped without
                                // advancing index.
                                if (tpGroup != null)
                                {
                                
                                VM_ChartTappetGroup vm_tpGroup = new VM_ChartTappetGroup(this._ChartEventHandle, this.ParentGid , tpGroup);
                               
                                this._TappetGroup.Insert(index++, vm_tpGroup);

                                
                                //add Points
                                this.EventHandle.AddTappetSeries?.Invoke(vm_tpGroup);
                            }
                        }

                       
                        this._TappetGroup.RaiseCollectionChangedEvents = true;
                        this._TappetGroup.ResetBindings();
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {

                        // Removal is by position, so it relies on the mirror matching the source
                        // order. An empty mirror, as on charts that never built one, exits here.
                        if (e.OldItems.Count == 0 || this._TappetGroup.Count == 0) return;
                        // index is not advanced: after each removal the next old item moves into
                        // the same slot. Example: removing two groups at index 3 reads slot 3
                        // twice.
                        int index = e.OldStartingIndex;
                     
                        this._TappetGroup.RaiseCollectionChangedEvents = false;

                        foreach (var item in e.OldItems)
                        {

                            if (item is NodeTappetDataGroup)
                            {
                                VM_ChartTappetGroup vm_tpGroup = this._TappetGroup[index];
                                if(vm_tpGroup != null)
                                {
                                    // The same reference is passed to RemoveTappetSeries after it
                                    // is disposed and removed, so the view gets the group it drew.
                                    VM_ChartTappetGroup temp = vm_tpGroup;
                                    vm_tpGroup.Dispose();
                                    this._TappetGroup.Remove(vm_tpGroup);

                                    //remove Points
                                    this.EventHandle.RemoveTappetSeries?.Invoke(temp);

                                }         
                                
                            }
                        }
                        this._TappetGroup.RaiseCollectionChangedEvents = true;
                        this._TappetGroup.ResetBindings();

                    }
                    break;
                // A reset disposes every mirrored group and tells the view to drop its series. It
                // then rebuilds from the controller's current list, and each new group gets an
                // AddTappetSeries call.
                case NotifyCollectionChangedAction.Reset:
                    {
                        this._TappetGroup.RaiseCollectionChangedEvents = false;

                        foreach(var group in this._TappetGroup)
                        {
                            group.Dispose();

                            EventHandle.RemoveTappetSeries?.Invoke(group);
                        }

                        this._TappetGroup.Clear();

                        foreach(var group in this._Controller.ECamData.TappetGroupManager.NodeTappetDataGroupList)
                        {
                            VM_ChartTappetGroup vm_tpGroup = new VM_ChartTappetGroup(_ChartEventHandle, this.ParentGid, group);
                            this._TappetGroup.Add(vm_tpGroup);

                            //add Points
                            this.EventHandle.AddTappetSeries?.Invoke(vm_tpGroup);
                        }
                        this._TappetGroup.RaiseCollectionChangedEvents = true;
                        this._TappetGroup.ResetBindings();
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion

    }
}
