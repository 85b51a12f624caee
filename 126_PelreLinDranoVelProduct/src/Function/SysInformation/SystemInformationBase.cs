/*
 * Abstract view model holding bindable state for a subsystem information panel. That state covers
 * device location (backplane, slot, ID), the current error and its alarm texts, error and log
 * lists, and callbacks that report system info and errors outward. Most properties read and write
 * through the base class's GetProperty and SetProperty, keyed by the property expression. Layout
 * and visibility values have no storage and are computed from DevType. The zero (default)
 * DeviceType value selects the item-list layout; any other value selects the alarm layout. Setting
 * DevType raises change notifications for the five visibility properties, so bound views re-read
 * them.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Product.Function.SysInformation
{
    /// <summary>
    /// 子系统信息抽象基类
    /// <para>设计目标：</para>
    /// <para>  1、向具体实现类提供与DDV,DDA,DDF等界面对象绑定属性。</para>
    /// <para>  2、保持界面显示的一致。</para>
    /// <para>  3、提供一些通用操作，以准备具体实现类的抽象基类</para>
    /// <para>  4、屏蔽不同控件不同显示状态，使其在具体实现类中统一表现。</para>
    /// </summary>
    public abstract class SystemInformationBase : UIViewModelBase, IErrorInformation, IErrorCheckList, IChangeLog
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        protected DeviceType DevType
        {
            // Protected, so only derived classes choose the device type. Every computed layout and
            // visibility property below depends on it.
            get { return GetProperty(() => DevType); }
            set
            {
                // The new value is stored first, so handlers of the notifications below read the
                // updated DevType.
                SetProperty(() => DevType, value);
                // These five properties are computed and never set themselves, so without these
                // explicit notifications bound controls would keep showing the visibility for the
                // old device type.
                RaisePropertyChanged("IsRadioBtnVisible");
                RaisePropertyChanged("IsItemVisible");
                RaisePropertyChanged("IsAlarmContentVisible");
                RaisePropertyChanged("IsAlarmVisible");
                RaisePropertyChanged("IsFixMethodVisible");
            }
        }

        /// <summary>
        /// 设备是否已连线
        /// </summary>                            
        public bool IsConnect
        {
            get { return GetProperty(() => IsConnect); }
            set
            {
                SetProperty(() => IsConnect, value);
            }
        }

        /// <summary>
        /// 绑定列号，供ItemsControl派生类使用。
        /// </summary>
        public int Column
        {
            get
            {
                // Example: DevType at its default gives column 2; any other device type gives
                // column 1.
                if (DevType != default(DeviceType))
                    return 1;
                else
                    return 2;
            }
        }
        /// <summary>
        /// 绑定行号，供ItemsControl派生类使用。
        /// </summary>
        public int Row
        {
            get
            {
                // Same rule as Column: default DevType gives row 2, any other value gives row 1.
                if (DevType != default(DeviceType))
                    return 1;
                else
                    return 2;
            }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Header
        {
            // Plain auto property that bypasses GetProperty and SetProperty, unlike the other
            // bindable values here.
            get;
            set;
        }

        /// <summary>
        /// 内容信息列表
        /// </summary>
        public List<InfoItem> Collection
        {
            // Element type is the nested InfoItem, a title/content pair.
            get { return GetProperty(() => Collection); }
            set { SetProperty(() => Collection, value); }
        }
        /// <summary>
        /// 多分组数量
        /// </summary>
        public List<GroupBoxViewModel> GroupList
        {
            get { return GetProperty(() => GroupList); }
            set { SetProperty(() => GroupList, value); }
        }

        /// <summary>
        /// 背板号
        /// </summary>
        public string BackPlaneNum
        {
            get { return GetProperty(() => BackPlaneNum); }
            set { SetProperty(() => BackPlaneNum, value); }
        }
        /// <summary>
        /// 排槽号
        /// </summary>
        public string SlotNum
        {
            get { return GetProperty(() => SlotNum); }
            set { SetProperty(() => SlotNum, value); }
        }
        /// <summary>
        /// 装置ID
        /// </summary>
        public string DeviceID
        {
            get { return GetProperty(() => DeviceID); }
            set { SetProperty(() => DeviceID, value); }
        }
        /// <summary>
        /// 错误代码
        /// </summary>
        public string ErrorCode
        {
            get { return GetProperty(() => ErrorCode); }
            set { SetProperty(() => ErrorCode, value); }
        }

        /// <summary>
        /// 发生时间
        /// </summary>
        public string ErrorTime
        {
            get { return GetProperty(() => ErrorTime); }
            set { SetProperty(() => ErrorTime, value); }
        }

        /// <summary>
        /// 错误名称
        /// </summary>
        public string ErrorName
        {
            get { return GetProperty(() => ErrorName); }
            set { SetProperty(() => ErrorName, value); }
        }

        /// <summary>
        /// 初始化警报内容
        /// </summary>
        public string AlarmContext
        {
            get { return GetProperty(() => AlarmContext); }
            set { SetProperty(() => AlarmContext, value); }
        }

        /// <summary>
        /// 原因可能为
        /// </summary>
        public string AlarmReason
        {
            get { return GetProperty(() => AlarmReason); }
            set { SetProperty(() => AlarmReason, value); }
        }

        /// <summary>
        /// 检查
        /// </summary>
        public string AlarmCheck
        {
            get { return GetProperty(() => AlarmCheck); }
            set { SetProperty(() => AlarmCheck, value); }
        }

        /// <summary>
        /// 处理端
        /// </summary>
        public string AlarmHandle
        {
            get { return GetProperty(() => AlarmHandle); }
            set { SetProperty(() => AlarmHandle, value); }
        }

        /// <summary>
        /// 装置排除方法
        /// </summary>
        public string AlarmFixMethod
        {
            get { return GetProperty(() => AlarmFixMethod); }
            set { SetProperty(() => AlarmFixMethod, value); }
        }

        /// <summary>
        /// 装置异常绑定集合
        /// </summary>
        public List<ErrorItem> DeviceItems
        {

            // DeviceItems, AlarmItems and LogList all hold ErrorItem entries, so the same item
            // shape feeds the device error, alarm and log views.
            get { return GetProperty(() => DeviceItems); }
            set { SetProperty(() => DeviceItems, value); }
        }

        /// <summary>
        /// 警报信息绑定集合
        /// </summary>
        public List<ErrorItem> AlarmItems
        {
            get { return GetProperty(() => AlarmItems); }
            set { SetProperty(() => AlarmItems, value); }
        }

        /// <summary>
        /// 警报内容是否绑定可见
        /// </summary>
        public bool IsAlarmContentVisible
        {
            get
            {
                // True for every non-default DevType, so alarm content shows only once a specific
                // device type is set.
                if (DevType != default(DeviceType))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// ItemsControl派生类是否可见。
        /// </summary>
        public bool IsItemVisible
        {
            get
            {
                // Exact inverse of IsAlarmContentVisible. For any DevType, exactly one of the item
                // list and the alarm content is visible.
                if (DevType != default(DeviceType))
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// 选择按钮是否可见。
        /// </summary>
        public bool IsRadioBtnVisible
        {
            get
            {
                // Follows the same rule as IsAlarmContentVisible: visible only for a non-default
                // DevType.
                if (DevType != default(DeviceType))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 警报名称，检查原因，检查器具是否绑定可见
        /// </summary>
        public bool IsAlarmVisible
        {
            get
            {
                // Same as IsAlarmContentVisible: alarm name, check reason and check tool show only
                // for a non-default DevType.
                if (DevType != default(DeviceType))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 装置异常处理方法是否绑定可见
        /// </summary>
        public bool IsFixMethodVisible
        {
            get
            {
                // Matches IsItemVisible: the fix method shows only in the default-DevType layout.
                if (DevType != default(DeviceType))
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// 错误名称绑定集合
        /// </summary>
        public List<ErrorDescribe> ErrorNameList
        {
            get { return GetProperty(() => ErrorNameList); }
            set { SetProperty(() => ErrorNameList, value); }
        }

        /// <summary>
        /// 错误内容绑定集合
        /// </summary>
        public List<AlarmContent> AlarmContentList
        {
            get { return GetProperty(() => AlarmContentList); }
            set { SetProperty(() => AlarmContentList, value); }
        }

        /// <summary>
        /// 错误名称检查清单绑定集合
        /// </summary>
        public List<string> ErrorCheckList
        {
            get {return GetProperty(() => ErrorCheckList); }
            set { SetProperty(() => ErrorCheckList, value); }
        }

        /// <summary>
        /// 错误名称排除方法清单绑定集合
        /// </summary>
        public List<AlarmMethodDescribe> AlarmFix
        {
            get { return GetProperty(() => AlarmFix); }
            set { SetProperty(() => AlarmFix, value); }
        }

        public virtual string FixMethod
        {
            get;
        }

        /// <summary>
        /// 装置日志绑定集合
        /// </summary>
        public List<ErrorItem> LogList
        {
            get { return GetProperty(() => LogList); }
            set { SetProperty(() => LogList, value); }
        }

        /// <summary>
        /// 条目
        /// </summary>
        public string Entry
        {
            get { return GetProperty(() => Entry); }
            set { SetProperty(() => Entry, value); }
        }

        /// <summary>
        /// 日志时间
        /// </summary>
        public string LogTime
        {
            get { return GetProperty(() => LogTime); }
            set { SetProperty(() => LogTime, value); }
        }

        /// <summary>
        /// 获取系统信息函数
        /// </summary>
        public Action<DeviceType, bool, List<string>, List<Dictionary<string,string>>> SystemInfoData
        {
            // Same delegate shape as ISystemInformation.SystemInfoData: device type, flag, string
            // list and list of string dictionaries. It is stored like the other bindable values,
            // so a derived class can read it back and invoke it.
            get { return GetProperty(() => SystemInfoData); }
            set { SetProperty(() => SystemInfoData,value); }
        }

        /// <summary>
        /// 装置异常,装置日志内容通知主界面
        /// </summary>
        public Action<DeviceType, bool, List<ErrorItem>> ErrorInfo
        {
            // Implements IErrorInformation.ErrorInfo. The delegate passes a device type, a flag
            // and a list of ErrorItem entries.
            get { return GetProperty(() => ErrorInfo); }
            set { SetProperty(() => ErrorInfo, value); }
        }

        /// <summary>
        /// Title/content pair used as the element type of Collection.
        /// </summary>
        public class InfoItem
        {
            public string Title { get; set; }
            public string Content { get; set; }
        }


    }
}
