/*
 * Holds what a data exchange table view model knows about one master device: identifiers, fieldbus
 * type, a DUT variable, local read and write register lists, global variables, start mode choices
 * and its controller module and device description. Dut, StartModeList and StartMode go through
 * the base class GetProperty/SetProperty helpers, and the rest are plain auto-properties. The CPU
 * name lookup is handed to a caller-supplied function, and controller module change notifications
 * are wired straight onto the module itself.
 */
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public class MasterDevInfo : ViewModelBase
    {
        public MasterDevInfo()
        {
            // Builds the three start mode options in the order PROGRAM_CONTROL, PLC_RUN,
            // ALWAYS_ENABLE, each wrapped for multi-language display.
            StartModeList = new ObservableCollection<EnumToMultiLanguage<StartMode>>()
            {
                new EnumToMultiLanguage<StartMode>(PelreLin.DranoVel.ProjectFile.Latest.StartMode.PROGRAM_CONTROL),
                new EnumToMultiLanguage<StartMode>(PelreLin.DranoVel.ProjectFile.Latest.StartMode.PLC_RUN),
                new EnumToMultiLanguage<StartMode>(PelreLin.DranoVel.ProjectFile.Latest.StartMode.ALWAYS_ENABLE)
            };
            // Index 1 makes PLC_RUN the default selection, so reordering the list above changes
            // the default; this must run after the list is assigned.
            StartMode = StartModeList[1];
        }
        /// <summary>
        /// 1.产品名称
        /// </summary>
        public string MasterProductName { get; set; }
        /// <summary>
        /// 2.设备名称(用户自己填写)
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 3.节点号(从DeviceId)
        /// </summary>
        public string MasterDeviceId { get; set; }
        /// <summary>
        /// 4.Port id
        /// </summary>
        public string SelectedPortId { get; set; }
        /// <summary>
        /// 5.Line id
        /// </summary>
        public string SelectedNetworkLineID { get; set; }
        public int MaxIOConnections { get; set; }
        /// <summary>
        /// 6.Fieldbus类型
        /// </summary>
        public FieldbusType CurFieldbusType { get; set; }
        /// <summary>
        /// 7.Dut变量
        /// </summary>
        public Variable Dut
        {
            get { return GetProperty(() => Dut); }
            set { SetProperty(() => Dut, value); }
        }
        /// <summary>
        /// 8.Read/Write Local 寄存器
        /// </summary>
        public List<RegisterUnit> ReadLocalRegTableList { get; set; }
        public List<RegisterUnit> WriteLocalRegTableList { get; set; }
        /// <summary>
        /// 9.Device Instance 的 Global Variables
        /// </summary>
        public GlobalVarManager GlobalVarManager { get; set; }
        /// <summary>
        /// 10.启动模式
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<StartMode>> StartModeList
        {
            get { return GetProperty(()=>StartModeList); }
            set { SetProperty(()=>StartModeList,value); }
        }
        public EnumToMultiLanguage<StartMode> StartMode 
        {
            get{ return GetProperty(()=>StartMode); }
            set{ SetProperty(()=>StartMode,value); }
        }
        /// <summary>
        /// 11.Controller Module
        /// </summary>
        public IControllerModuleBase ControllerModule { get; set; }

        /// <summary>
        /// 12.Device Description
        /// </summary>
        public IDeviceDescription DeviceDescription { get; set; }
        /// <summary>
        /// 13.获取Master产品名称对应的CPU
        /// </summary>
        public Func<string,string> GetCPUNameOfTheModuleEvent { get; set; }
        /// <summary>
        /// The cast needs ControllerModule to be set and to implement INotifyPropertyChanged,
        /// otherwise it throws; a handler added twice is invoked twice.
        /// </summary>
        public void SubscribeControllerModuleChangeEvent(PropertyChangedEventHandler propertyChangedEventHandler)
        {
            ((INotifyPropertyChanged)ControllerModule).PropertyChanged += propertyChangedEventHandler;
        }
        /// <summary>
        /// Detaches from whatever module ControllerModule holds now, so if the module was replaced
        /// after subscribing, the handler stays attached to the old one.
        /// </summary>
        public void UnSubscribeControllerModuleChangeEvent(PropertyChangedEventHandler propertyChangedEventHandler)
        {
            ((INotifyPropertyChanged)ControllerModule).PropertyChanged -= propertyChangedEventHandler;
        }
        /// <summary>
        /// Passes MasterDeviceId to the supplied function and returns null when no function has
        /// been assigned.
        /// </summary>
        public string GetCPUNameOfTheModule()
        {
            return GetCPUNameOfTheModuleEvent?.Invoke(MasterDeviceId);
        }
    }
}
