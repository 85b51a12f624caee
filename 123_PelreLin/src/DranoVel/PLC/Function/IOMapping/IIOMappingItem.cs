using System;
using System.Collections.Generic;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Plc.Function.IOMapping
{
    /// <summary>
    /// One node of the I/O mapping tree. ParentIOMappingItem and SubIOMapItemList link nodes both
    /// ways, and AddSubIOMappingItem grows the tree. Address, description and actual value are
    /// read-only properties changed only through their Set methods. DisplayFormatList supplies the
    /// choices for SelectedDisplayFormat. PropertyChanged is declared here directly because the
    /// interface does not inherit INotifyPropertyChanged.
    /// </summary>
    public interface IIOMappingItem : IDisposable
    {        
        /// <summary>
        /// get父IOmapping Item
        /// </summary>
        IIOMappingItem ParentIOMappingItem { get; }

        /// <summary>
        /// get此Item是否為Device
        /// </summary>
        bool IsDevice { get; }

        /// <summary>
        /// get此Item是否顯示Address
        /// </summary>
        bool ShowAddress { get; }

        /// <summary>
        /// 此Item的Address是否可以變更
        /// </summary>
        bool CanModifyAddress { get; }

        /// <summary>
        /// get此Item的類型
        /// </summary>
        IOType IOType { get; }

        /// <summary>
        /// get此Item的Description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// get此Item的bit長度
        /// </summary>
        string BitLength { get; }

        /// <summary>
        /// Gets the device id.
        /// </summary>
        string DeviceID { get; }

        /// <summary>
        /// get此Item的dataType是否是Array
        /// </summary>
        bool IsArrayType { get; }

        /// <summary>
        /// get此Item是Array時的個數
        /// </summary>
        int ArrayCount { get; }

        /// <summary>
        /// get此Item的dataType
        /// </summary>
        string DataType { get; }

        /// <summary>
        /// get此Item的Basic DataType
        /// </summary>
        string BasicDataType { get; }

        /// <summary>
        /// get此Item的Address
        /// </summary>
        string Address { get; }

        /// <summary>
        /// get此Item的Address Variable
        /// </summary>
        Variable AllocateAddressVariable { get; }

        /// <summary>
        /// get此Item的Sub I/O Map Item列表
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<IIOMappingItem> SubIOMapItemList { get; }

        /// <summary>
        /// get/set此Item分配的Var. Sheet
        /// </summary>
        GlobalVarWorkSheet AssignedVarWorkSheet { get; set; }

        /// <summary>
        /// get/set此Item分配的Variable
        /// </summary>
        Variable AssignedVariable { get; set; }

        /// <summary>
        /// get/set目前的DisplayFormat
        /// </summary>
        EnumToMultiLanguage<DisplayFormat> SelectedDisplayFormat { get; set; }

        /// <summary>
        /// listDisplay的Format
        /// </summary>
        IEnumerable<EnumToMultiLanguage<DisplayFormat>> DisplayFormatList { get; }

        /// <summary>
        /// get此Item的實際值
        /// </summary>
        string ActualValue { get; }

        /// <summary>
        /// get/set此Item的設定值
        /// </summary>
        string SetValue { get; set; }
        /// <summary>
        /// 屬性變更事件
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Sets the address.
        /// </summary>
        /// <param name="address">The address.</param>
        void SetAddress(string address);

        /// <summary>
        /// Sets the description.
        /// </summary>
        /// <param name="descr">The descr.</param>
        void SetDescription(string descr);

        /// <summary>
        /// Sets the actual value.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetActualValue(string value);

        /// <summary>
        /// Adds the sub io mapping item.
        /// </summary>
        /// <param name="ioMapItem">The io map item.</param>
        void AddSubIOMappingItem(IIOMappingItem ioMapItem);

        /// <summary>
        /// Sets the allocate address variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        void SetAllocateAddressVariable(Variable variable);

        /// <summary>
        /// Sets the item data.
        /// </summary>
        /// <param name="varSheet">The variable sheet.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="address">The address.</param>
        /// <param name="comment">The comment.</param>
        void SetItemData(GlobalVarWorkSheet varSheet, Variable variable, string address, string comment);

        /// <summary>
        /// Repeats IDisposable.Dispose, so one implementation satisfies both. Implementers decide
        /// whether disposing a node also disposes its sub-items.
        /// </summary>
        void Dispose();
    }
    /// <summary>
    /// 類型
    /// </summary>
    public enum IOMappingType
    {
        /// <summary>
        /// Ethercat類型
        /// </summary>
        EtherCAT,
        /// <summary>
        /// unknown類型
        /// </summary>
        UNKNOWN
    }
    /// <summary>
    /// IO類型
    /// </summary>
    public enum IOType
    {
        /// <summary>
        /// InputType
        /// </summary>
        Input,
        /// <summary>
        /// OutputType
        /// </summary>
        Output,
        /// <summary>
        /// UnknownType
        /// </summary>
        UNKNOWN
    }
}
