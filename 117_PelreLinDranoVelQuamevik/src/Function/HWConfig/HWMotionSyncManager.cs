/*
 * Keeps an axis collection in step with the axis-capable modules in the main and extension racks
 * of a module setting. The constructor subscribes to both racks' module lists. When a module that
 * supports axes is added or removed, the position codes of listed axes are first refreshed from
 * both racks, and then that module's axes are added or removed. Listed axes are matched to
 * hardware axes by comparing the axis display name with the hardware variable name. A full rebuild
 * clears the collection and refills it from the main rack, then the extension rack.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Motion.Definition;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AxesType = PelreLin.DranoVel.Motion.Definition.AxesType;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public class HWMotionSyncManager
    {
        #region Public Properties
        public IAxisSettingResource AxisSettingResource { get; private set; }
        #endregion
        #region Fields
        private readonly IModuleSetting moduleSetting;
        /// <summary>
        /// Maps hardware axis types to motion axis types. The indexer throws KeyNotFoundException
        /// for any hardware type other than these three keys.
        /// </summary>
        private readonly Dictionary<HwAxesType, AxesType> MappingTypeDic = new Dictionary<HwAxesType, AxesType>
        {
            {HwAxesType.None,AxesType.None },
            {HwAxesType.VIRTUAL,AxesType.V },
            {HwAxesType.REAL,AxesType.PTP }
        };
        #endregion
        #region Constructor
        /// <summary>
        /// moduleSetting and both of its racks must be non-null, since their module lists are
        /// dereferenced here to attach the handler.
        /// </summary>
        public HWMotionSyncManager(IModuleSetting moduleSetting)
        {
            this.moduleSetting = moduleSetting;
            AxisSettingResource = new AxisSettingResource();
            moduleSetting.MainRack.ModuleList.CollectionChanged += Rack_CollectionChanged;
            moduleSetting.ExtensionRack.ModuleList.CollectionChanged += Rack_CollectionChanged;
        }


        /// <summary>
        /// Only Add and Remove are handled, so Replace, Move and Reset leave the axis collection
        /// unchanged. Items that are not IModule, and modules without axis support, are skipped.
        /// </summary>
        private void Rack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        var addModule = newItem as IModule;
                        if (addModule != null)
                        {
                            if (addModule.IsSupportAxis)
                            {
                                AddAxisSetting(addModule);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        var removeMoudle = oldItem as IModule;
                        if (removeMoudle != null)
                        {
                            if (removeMoudle.IsSupportAxis)
                            {
                                RemoveAxisSetting(removeMoudle);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// 增新HW內的Axis間步設定Axis
        /// </summary>
        private void AddAxisSetting(IModule addModule)
        {
            // Position codes of the axes already listed are refreshed before the new axes are
            // added, because inserting a module can shift the codes of the others; extension-rack
            // codes follow the main rack's, so both racks are refreshed.
            UpdatePositionCode(moduleSetting.MainRack);
            UpdatePositionCode(moduleSetting.ExtensionRack);
            // The new module's axes are not listed yet, so the refresh above only updates axes
            // added earlier. Each new axis type is translated through MappingTypeDic.
            foreach (IHWAxis item in addModule.AxisList)
            {
                AxisSettingResource.Axes.Add(new PelreLin.DranoVel.Motion.Definition.Axis(item.VarName,
                                                    MappingTypeDic[item.AxisType], item.PositionCode, item.ProductName));
            }


        }
        /// <summary>
        /// 更新HwAxisInfo Position code
        /// </summary>
        private void UpdatePositionCode(IRack rack)
        {
            // Only axes already in the collection are touched. A hardware axis whose variable name
            // matches no display name is skipped, and with duplicate names only the first match is
            // updated.
            var axisModuleList = rack.ModuleList.Where(module => module.IsSupportAxis);
            foreach (IModule item in axisModuleList)
            {
                foreach (IHWAxis hwAxis in item.AxisList)
                {
                    IAxis axis = AxisSettingResource.Axes.FirstOrDefault(x => x.AxisDisplayName == hwAxis.VarName);
                    if (axis != null)
                    {
                        axis.UpdatePositionCode(hwAxis.PositionCode);
                    }
                }
            }
        }
        /// <summary>
        /// 刪除Motion Resource的Axis
        /// </summary>
        private void RemoveAxisSetting(IModule removeModule)
        {
            // Codes are refreshed before the module's axes are dropped. Axes are located by
            // variable name, so each hardware axis removes at most the first matching entry, and a
            // name with no match removes nothing.
            UpdatePositionCode(moduleSetting.MainRack);
            UpdatePositionCode(moduleSetting.ExtensionRack);
            foreach (IHWAxis removeAxis in removeModule.AxisList)
            {
                IAxis axis = AxisSettingResource.Axes.FirstOrDefault(x => x.AxisDisplayName == removeAxis.VarName);
                if (axis != null)
                {
                    AxisSettingResource.Axes.Remove(axis);
                }
            }
        }
        /// <summary>
        /// HW讀資料將HW內的Axis間步設定Axis
        /// </summary>
        private void UpdateHWAxisInfoToMotionResource()
        {
            // Clearing first leaves no earlier entries behind. The collection then holds the
            // main-rack axes followed by the extension-rack axes, in module and axis order.
            AxisSettingResource.Axes.Clear();
            UpdateAxisSettingCollection(moduleSetting.MainRack);
            UpdateAxisSettingCollection(moduleSetting.ExtensionRack);
        }

        private void UpdateAxisSettingCollection(IRack rack)
        {
            var axisModuleList = rack.ModuleList.Where(module => module.IsSupportAxis);
            foreach (IModule item in axisModuleList)
            {
                foreach (IHWAxis hwAxis in item.AxisList)
                {
                    // Unlike AddAxisSetting, this step does no position-code refresh or name
                    // lookup, so each hardware axis yields a new entry.
                    PelreLin.DranoVel.Motion.Definition.Axis axis
                        = new PelreLin.DranoVel.Motion.Definition.Axis(hwAxis.VarName,
                                                    MappingTypeDic[hwAxis.AxisType],
                                                    hwAxis.PositionCode,
                                                    hwAxis.ProductName);

                    AxisSettingResource.Axes.Add(axis);
                }
            }
        }

        #endregion
    }
}
