using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 參數清單Item
    /// </summary>
    public interface ILCParameterItem : INotifyPropertyChanged, IDisposable
    {
        #region Properties
        /// <summary>
        /// 參數ID
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 參數描述
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 參數目前數值
        /// </summary>
        string ValueText { get; }

        /// <summary>
        /// 編輯過後的參數數值
        /// </summary>
        string BufferValueText { get; set; }

        /// <summary>
        /// 參數預設值
        /// </summary>
        string DefaultValueText { get; }

        /// <summary>
        /// 參數允許輸入的最小範圍
        /// </summary>
        string MinimumText { get; }

        /// <summary>
        /// 參數允許輸入的最大範圍
        /// </summary>
        string MaximumText { get; }

        /// <summary>
        /// 參數在控制器里的地址
        /// </summary>
        int Address { get; }

        /// <summary>
        /// 參數類型
        /// </summary>
        ParameterType ParameterType { get; }

        /// <summary>
        /// 參數大小
        /// </summary>
        int Size { get; }

        /// <summary>
        /// 參數值類型
        /// </summary>
        FieldType FieldType { get; }

        /// <summary>
        /// 參數是否為唯讀
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// 參數是否為隱藏
        /// </summary>
        bool IsHiddenParameter { get; set; }

        /// <summary>
        /// Combox選項清單
        /// </summary>
        Dictionary<string, object> ComboboxItem { get; }

        /// <summary>
        /// Checkbox功能名稱
        /// </summary>
        string CheckboxName { get; }

        /// <summary>
        /// 聯集群組資料界面實作
        /// </summary>
        ObservableCollection<IAssociationGroup> AssociationItemsList { get; }

        /// <summary>
        /// 緩衝欄而過後的數值改變(可由此來顯示那些參數被使用者改過，紅字為可能的樣式)
        /// </summary>
        bool IsBufferValueModified { get; }

        /// <summary>
        /// 緩衝欄位過後的數值不等於參數預設值(可由此來顯示那些參數被使用者改過，紅字為可能的樣式)
        /// </summary>
        bool IsNotEqualToDefaultValue { get; }

        /// <summary>
        /// 緩衝欄位輸入的數值是否有錯誤
        /// </summary>
        bool IsBufferValueTextFormatErrorOrOutOfRange { get; set; }

        /// <summary>
        /// 緩衝欄位輸輸入的數字超出範圍或格式有誤的訊息
        /// </summary>
        string BufferValueTextVerifyErrorMessage { get; set; }
        #endregion

        #region Modify OP Method
        /// <summary>
        /// 設置參數項目描述
        /// </summary>
        /// <param name="descr">描述</param>
        void SetParamDescription(string descr);

        /// <summary>
        /// 設置參數默認值
        /// </summary>
        /// <param name="defaultValue">默認值</param>
        void SetDefultValueText(string defaultValue);

        /// <summary>
        /// 設置參數最大值
        /// </summary>
        /// <param name="defaultValue">最大值</param>
        void SetMaxValueText(string defaultValue);

        /// <summary>
        /// 設置參數最小值
        /// </summary>
        /// <param name="defaultValue">最小值</param>
        void SetMinValueText(string defaultValue);

        /// <summary>
        /// 設置參數清單
        /// </summary>
        /// <param name="comboboxItems">參數清單</param>
        void SetComboItemsDescription(Dictionary<string, object> comboboxItems);

        /// <summary>
        /// 釋放參數項目
        /// </summary>
        new void Dispose();
        #endregion
    }
}
