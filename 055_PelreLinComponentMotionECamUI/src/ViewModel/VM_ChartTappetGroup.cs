/*
 * Keeps a chart view model in step with one tappet data group. The constructor builds one series
 * point per existing tappet and then subscribes to the group's property and collection events.
 * Color and visibility changes go to the chart through the callback handler, keyed by this view
 * model's GId as a string. Add and Remove changes to the tappet list insert or dispose matching
 * series points, and other collection actions are ignored. Dispose unsubscribes both handlers and
 * disposes every remaining point.
 */
using PelreLin.Component.Motion.ECam.Model;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Collections.Specialized;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// 此類別做為圖表群組 VM 的型別
    /// </summary>
    internal class VM_ChartTappetGroup : PropertyObservable, IDisposable
    {
        /// <summary>
        /// 群組資料模型
        /// </summary>
        private NodeTappetDataGroup _Group;

        /// <summary>
        /// 圖表視圖的事件回呼
        /// </summary>
        ChartEventHandler _ChartEventHandler;

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="parentGid">回呼事件參數</param>
        /// <param name="group">群組資料模型</param>
        internal VM_ChartTappetGroup(ChartEventHandler chartEventHandler, Guid parentGid, NodeTappetDataGroup group)
        {
            // The Id is generated fresh for each view model and is not taken from the group, so
            // rebuilding a view model for the same group gives its chart series a new key.
            GId = Guid.NewGuid();
            _Group = group;

            // 建立挺桿點的圖表序列點
            SeriesPointList = new BindingList<VM_ChartSeriesTappetPoint>();
            foreach (NodeTappetData item in _Group.NodeTappetDataList)
            {
                // Each point gets this view model as its parent, so the points are built in the
                // same order as the model list.
                var tmpPoint = new VM_ChartSeriesTappetPoint(parentVm: this, item);
                SeriesPointList.Add(tmpPoint);
            }

            // 掛上更新事件
            _Group.PropertyChanged += Update_OnPropertyChange;
            _Group.NodeTappetDataList.CollectionChanged += TappetDataItemChanged;
            _ChartEventHandler = chartEventHandler;
        }

        /// <summary>
        /// VM的Id
        /// </summary>
        public Guid GId { get; private set; }

        /// <summary>
        /// 獲取群組資料模型
        /// </summary>
        public NodeTappetDataGroup Group { get => _Group; }

        /// <summary>
        /// 圖表群組顏色
        /// </summary>
        public Color ShownColor { get => _Group.ShownColor; }

        /// <summary>
        /// 群組是否顯示於圖表
        /// </summary>
        public bool IsShown { get => _Group.IsShown; }

        /// <summary>
        /// 圖表序列 所有點
        /// </summary>
        public BindingList<VM_ChartSeriesTappetPoint> SeriesPointList { get; }

        /// <summary>
        /// 實作IDisposable，釋放資源
        /// </summary>
        public void Dispose()
        {
            // 移除事件
            _Group.NodeTappetDataList.CollectionChanged -= TappetDataItemChanged;
            // Once both handlers are removed, later changes to the model no longer reach this view
            // model or its chart callbacks.
            _Group.PropertyChanged -= Update_OnPropertyChange;

            // 清除所有序列
            SeriesPointList.RaiseListChangedEvents = false;
            // List change events are suppressed while the points are disposed and cleared, so
            // bound views get one reset from ResetBindings instead of one event per removal.
            foreach (VM_ChartSeriesTappetPoint it in SeriesPointList)
            {
                it.Dispose();
            }
            SeriesPointList.Clear();
            SeriesPointList.RaiseListChangedEvents = true;
            SeriesPointList.ResetBindings();
        }

        /// <summary>
        /// 屬性值更改時觸發
        /// </summary>
        private void Update_OnPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            // The event's property name is compared with this class's own property names, so only
            // model properties called ShownColor or IsShown are forwarded.
            if (e.PropertyName.Equals(nameof(ShownColor)))
            {
                // 群組顏色
                _ChartEventHandler.UpdateSeriesColor?.Invoke(GId.ToString(), ShownColor);
            }
            else if (e.PropertyName.Equals(nameof(IsShown)))
            {
                // 是否顯示
                _ChartEventHandler.UpdateTappetSeriesVisible?.Invoke(GId.ToString(), IsShown);
            }
        }

        /// <summary>
        /// 挺桿資料群組之中有挺桿被插入或移除時觸發的事件
        /// </summary>
        private void TappetDataItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // 找出事件
            if (e.Action.Equals(NotifyCollectionChangedAction.Add))
            {
                // 資料插入
                if (e.NewItems.Count == 0)
                {
                    // An Add with no items leaves the list and the bindings untouched.
                    return;
                }

                // New items go in one after another from the model's start index, which keeps the
                // series in the model's order. For example, two tappets added at index 3 land at
                // positions 3 and 4.
                int index = e.NewStartingIndex;
                SeriesPointList.RaiseListChangedEvents = false;
                foreach (var item in e.NewItems)
                {
                    // An item that is not NodeTappetData is skipped without moving the index
                    // forward.
                    if (item is NodeTappetData nodeTpData)
                    {
                        var tmpPoint = new VM_ChartSeriesTappetPoint(parentVm: this, nodeTpData);
                        SeriesPointList.Insert(index++, tmpPoint);
                    }
                }
                SeriesPointList.RaiseListChangedEvents = true;
                // A single reset notifies the chart once for the whole batch of inserts.
                SeriesPointList.ResetBindings();
            }
            else if (e.Action.Equals(NotifyCollectionChangedAction.Remove))
            {
                // 資料移除
                if (e.OldItems.Count == 0)
                {
                    return;
                }

                SeriesPointList.RaiseListChangedEvents = false;
                foreach (var item in e.OldItems)
                {
                    // 找出對應圖表序列點
                    var tmpPoint = SeriesPointList.Where(
                        x => x.NodeTpData.Equals(item)
                        ).FirstOrDefault();

                    // A removed item with no matching series point is ignored. When points match,
                    // only the first one found by Equals is disposed and removed.
                    if (tmpPoint != null)
                    {
                        tmpPoint.Dispose();
                        SeriesPointList.Remove(tmpPoint);
                    }
                }
                SeriesPointList.RaiseListChangedEvents = true;
                SeriesPointList.ResetBindings();
            }
        }
    }
}
