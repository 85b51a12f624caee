/*
 * A view model exposes one axis worksheet's basic settings (type, usage state, name, ID, node) to
 * a bound UI and keeps them in step with a motion option manager. Assigning AxesVarWorkSheet or
 * MotionOptionManager moves the event subscriptions to the new object. Worksheet property changes
 * are copied back into the view-model properties. Manager instance changes and removals from its
 * control axes list re-raise AxesNodeSupportList, whose getter rebuilds the node names and can
 * reset AxisNodeID. The worksheet-backed getters dereference the worksheet, so it must be assigned
 * before they are read, and setting AxisNodeID also needs the manager.
 */
using PelreLin.DranoVel.Motion.AxesTag.Definition;
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Motion.Option;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.Motion.Axes
{
    public class AxesBasicSettingViewModel: ViewModelBase, IDisposable
    {
        private AxesVarWorkSheet axesVarWorkSheet;
        private IMotionOptionManager motionOptionManager;

        /// <summary>
        /// Leaves both the worksheet and the manager unset, so AxesVarWorkSheet must be assigned
        /// before any worksheet-backed property is read.
        /// </summary>
        public AxesBasicSettingViewModel() { }

        ~AxesBasicSettingViewModel()
        { }

        public AxesBasicSettingViewModel(AxesVarWorkSheet axesVarWorkSheet)
        {
            // Assigning through the property rather than the field is what attaches the
            // worksheet's PropertyChanged handler.
            AxesVarWorkSheet = axesVarWorkSheet;
        }

        /// <summary>
        /// Releases the manager and worksheet subscriptions and the reference to the manager.
        /// </summary>
        public void Dispose()
        {
            if (motionOptionManager != null)
            {
                motionOptionManager.PropertyInstanceChanged -= MotionOptionManager_PropertyInstanceChanged;
                motionOptionManager.ControlAxesList.CollectionChanged -= ControlAxesList_CollectionChanged;
            }

            if (axesVarWorkSheet != null)
                axesVarWorkSheet.PropertyChanged -= AxesVarWorkSheet_PropertyChanged;

            motionOptionManager = null;
        }

        public AxesVarWorkSheet AxesVarWorkSheet
        {
            get => axesVarWorkSheet;
            set
            {
                // The equality check stops the handler being attached twice when the same
                // worksheet is assigned again.
                if (axesVarWorkSheet != value)
                {
                    if (axesVarWorkSheet != null)
                        axesVarWorkSheet.PropertyChanged -= AxesVarWorkSheet_PropertyChanged;

                    axesVarWorkSheet = value;

                    if (axesVarWorkSheet != null)
                        axesVarWorkSheet.PropertyChanged += AxesVarWorkSheet_PropertyChanged;
                }
            }
        }        

        public IMotionOptionManager MotionOptionManager
        {
            get => motionOptionManager;
            set
            {
                // The old manager is detached before the new one is stored, so a replaced manager
                // no longer drives this view model.
                if (motionOptionManager != value)
                {
                    if (motionOptionManager != null)
                    {
                        motionOptionManager.PropertyInstanceChanged -= MotionOptionManager_PropertyInstanceChanged;
                        motionOptionManager.ControlAxesList.CollectionChanged -= ControlAxesList_CollectionChanged;
                    }

                    motionOptionManager = value;

                    if (motionOptionManager != null)
                    {
                        motionOptionManager.PropertyInstanceChanged += MotionOptionManager_PropertyInstanceChanged;
                        // ControlAxesList is dereferenced without a check, so any manager assigned
                        // here must already expose that list.
                        motionOptionManager.ControlAxesList.CollectionChanged += ControlAxesList_CollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Only notifications that name AxesNodeSupportList are forwarded; every other instance
        /// name is ignored.
        /// </summary>
        private void MotionOptionManager_PropertyInstanceChanged(string instanceName)
        {
            if (instanceName == nameof(AxesNodeSupportList))
                RaisePropertyChanged(nameof(AxesNodeSupportList));
        }

        /// <summary>
        /// Matching is by enum name, so the string must equal AxesType.ToString() exactly. Returns
        /// false when no manager is set.
        /// </summary>
        public bool IsAxesTypeSupported(string axisType)
        {
            bool result = false;

            if (AxesTypeSupportList != null && AxesTypeSupportList.Any(type => type.ToString() == axisType))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Each supported type removes at most one matching entry from a copy of the input, so the
        /// result is true only if every input name is supported. Empty input gives true; input
        /// ["A","A"] against a support list holding A once leaves one "A" and gives false.
        /// </summary>
        public bool IsConsistentAxesTypeList(IEnumerable enumAxesTypeList)
        {
            bool result = false;
            System.Collections.Generic.List<string> listAxesTypeList = new ();

            foreach (object value in enumAxesTypeList)
                listAxesTypeList.Add(value.ToString());

            foreach (AxesType enumValue in AxesTypeSupportList)
            {
                string enumItemValue = enumValue.ToString();

                if (listAxesTypeList.Contains(enumItemValue))
                    listAxesTypeList.Remove(enumItemValue);
            }

            result = listAxesTypeList.Count == 0;

            return result;
        }

        public void RefreshAxesTypeSupportList() => RaisePropertyChanged(nameof(AxesTypeSupportList));

        /// <summary>
        /// The node list is rebuilt on every call, so this check can also reassign AxisNodeID as a
        /// side effect of the getter.
        /// </summary>
        public bool IsAxesNodeSupported(string driveInfo)
        {
            bool result = false;

            if (AxesNodeSupportList.Any(driveNode => driveNode == driveInfo))
            {
                result = true;
            }

            return result;
        }

        public void RefreshAxesNodeSupportList() => RaisePropertyChanged(nameof(AxesNodeSupportList));

        /// <summary>
        /// 刪除變數後，重新檢查目前的Driver Node是否還存在。
        /// 若不存在，則重新指定節點給自己
        /// </summary>
        private void ControlAxesList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Remove actions are examined, and only the removal of the axis whose variable
            // name equals the current AxisNodeID triggers a rebuild of the node list.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is IAxisVar axisItem)
                    {
                        if (axisItem.AxisVariableName == AxisNodeID)
                        {
                            RaisePropertyChanged(nameof(AxesNodeSupportList));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null when no manager is set.
        /// </summary>
        public ObservableCollection<AxesType> AxesTypeSupportList => motionOptionManager?.AxesTypeSupportList;

        public ObservableCollection<AxisUsingState> AxisUsingSupportList => motionOptionManager?.AxisUsingSupportList;

        public ObservableCollection<string> AxesNodeSupportList
        {
            get
            {
                // A new collection is returned on each read, so changes a caller makes to it are
                // not kept.
                ObservableCollection<string> list = new ();

                if (motionOptionManager?.ControlAxesList != null)
                {
                    foreach (AxesVarWorkSheet axis in motionOptionManager.ControlAxesList.Where(axis => axis.AxesType == AxisType))
                    {
                        list.Add(axis.Name);
                    }

                    #region 應付切換MotionAdvanceTypeTag Node ID消失的錯誤
                    // Reads the worksheet directly, so this getter also needs a worksheet once a
                    // manager with a control axes list is set.
                    if (!string.IsNullOrEmpty(axesVarWorkSheet.AxisDisplayNameNodeID))
                    {
                        if (string.IsNullOrEmpty(AxisNodeID) || !list.Contains(AxisNodeID))
                        {
                            // Goes through the AxisNodeID setter, which writes the value back to
                            // the worksheet and recomputes PositionCode.
                            AxisNodeID = axesVarWorkSheet.AxisDisplayNameNodeID;
                        }
                    }
                    #endregion
                }

                return list;
            }
        }

        /// <summary>
        /// Held in the base class property store and normally set by the AxisNodeID setter, not by
        /// the worksheet.
        /// </summary>
        public string PositionCode
        {
            get => GetProperty(() => PositionCode);
            set => SetProperty(() => PositionCode, value);
        }

        public AxesType AxisType
        {
            get => axesVarWorkSheet.AxesType;
            set
            {
                // The guard keeps a worksheet-originated change from being written back, so the
                // handler's call to this setter does not recurse; both notifications are still
                // raised, rebuilding the node list even when the value is unchanged.
                if (axesVarWorkSheet.AxesType != value)
                    axesVarWorkSheet.AxesType = value;

                RaisePropertyChanged(nameof(AxisType));
                RaisePropertyChanged(nameof(AxesNodeSupportList));
            }
        }

        public AxisUsingState AxisUsingState
        {
            get => axesVarWorkSheet.AxisUsingState;
            set
            {
                // Unlike AxisType, the worksheet is written on every assignment.
                axesVarWorkSheet.AxisUsingState = value;
                RaisePropertyChanged(nameof(AxisUsingState));
            }
        }

        public string AxisVarName
        {
            get => axesVarWorkSheet.Name;
            set
            {
                // The worksheet's Name is written before the view model's own stored value is
                // updated.
                axesVarWorkSheet.Name = value;
                SetProperty(() => AxisVarName, value);
            }
        }

        public string AxisUserID
        {
            get => axesVarWorkSheet.AxesID.ToString();
            set
            {
                if (axesVarWorkSheet.AxesID.ToString() == value)
                    return;

                // Non-numeric input is ignored without a notification. The parsed int is cast to
                // uint, so in an unchecked context "-1" is stored as 4294967295.
                if (int.TryParse(value, out int newValue))
                {
                    axesVarWorkSheet.AxesID = (uint)newValue;
                    SetProperty(() => AxisUserID, value);
                }
            }
        }

        public string AxisNodeID
        {
            get => GetProperty(() => AxisNodeID);
            set
            {
                // A null value skips the worksheet update and the position lookup but is still
                // stored by SetProperty.
                if (value != null)
                {
                    axesVarWorkSheet.AxisDisplayNameNodeID = value;

                    // The match needs the same axis type and a variable name equal to the new node
                    // value.
                    AxesVarWorkSheet matchedAxesVarWorkSheet = motionOptionManager.ControlAxesList.FirstOrDefault(x => x.AxesType == AxisType && x.AxisVariableName == value);
                    if (matchedAxesVarWorkSheet is not null)
                    {
                        // Without a device node ID the matched worksheet derives the code itself
                        // from the node value.
                        if (string.IsNullOrEmpty(matchedAxesVarWorkSheet.DeviceNodeID))
                        {
                            PositionCode = matchedAxesVarWorkSheet.GetPositionCode(value);
                        }
                        else
                        {
                            string addressIndex1 = string.Empty;
                            bool b = Utilities.TryGetDisplayString(matchedAxesVarWorkSheet.DeviceNodeID, DisplayFormat.Hexadecimal, DisplayBit.WORD, 0, ref addressIndex1);
                            // The hex text is padded to four digits and prefixed, so a formatted
                            // "1A" becomes "0x001A"; if the conversion fails, "0x0000" is used
                            // instead.
                            addressIndex1 = "0x" + addressIndex1.PadLeft(4, '0');
                            PositionCode = b ? addressIndex1 : "0x0000";
                        }
                    }
                }
                SetProperty(() => AxisNodeID, value);
            }
        }

        /// <summary>
        /// Raises the notification only; the stored node value and PositionCode are not recomputed.
        /// </summary>
        public void RefreshDefaultDeviceNode()
        {
            RaisePropertyChanged(nameof(AxisNodeID));
        }

        private void AxesVarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is AxesVarWorkSheet axesVarWorkSheet)
            {
                if (e.PropertyName == nameof(axesVarWorkSheet.Name))
                {
                    AxisVarName = axesVarWorkSheet.Name;
                    // AxisVarName's setter already raises through SetProperty; this adds an
                    // explicit notification as well.
                    RaisePropertyChanged(nameof(AxisVarName));

                }
                else if (e.PropertyName == nameof(axesVarWorkSheet.AxesType))
                {
                    AxisType = axesVarWorkSheet.AxesType;
                    // AxisNodeID is re-raised because a type change alters which node names are
                    // valid.
                    RaisePropertyChanged(nameof(AxisNodeID));

                }
                else if (e.PropertyName == nameof(axesVarWorkSheet.AxisDisplayNameNodeID))
                {
                    // A node ID change on the worksheet also refreshes the usage state and
                    // reapplies the node through the setter, which recomputes PositionCode.
                    AxisUsingState = axesVarWorkSheet.AxisUsingState;
                    AxisNodeID = AxesVarWorkSheet.AxisDisplayNameNodeID;
                }
            }
        }
    }
}
