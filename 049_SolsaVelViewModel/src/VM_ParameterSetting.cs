using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.ViewModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.ViewModel;

/// <summary>
/// 參數編輯 TreeListNode ViewModel
/// </summary>
public abstract partial class VM_ParameterSetting : PropertyObservable, IDisposable
{
    /// <summary>
    /// The row listens to the description value so that communication updates raise change events
    /// for the bound grid; Dispose must be called to detach it.
    /// </summary>
    protected VM_ParameterSetting(IDdfParameterValue ddfParameterValue)
    {
        DisplayValues = new List<string>();

        DdfParameterValue = ddfParameterValue;
        DdfParameterValue.PropertyChanged += this.ViewModel_PropertyChanged;

        // ".*" accepts any text, so the regular-expression mask does not restrict input until a
        // subclass sets EditMask.
        EditMask = ".*";
    }

    #region Properties

    /// <summary>
    /// Display Name on TreeListNode
    /// </summary>
    public virtual string Name { get; }

    /// <summary>
    /// 參數的 Device Mapping 資訊
    /// </summary>
    [Display(AutoGenerateField = false)]
    public virtual IParameterDeviceMappingInformation? MappingAddress => DdfParameterValue.MappingInformation;

    /// <summary>
    /// Display value on TreeListNode
    /// </summary>
    public virtual object? SetValue { get; set; }

    /// <summary>
    /// Present value 專供內部參數設置的判斷，不會顯示在 TreeListNode
    /// </summary>
    [Display(AutoGenerateField = false)]
    public virtual object? PresentValue { get; set; }

    /// <summary>
    /// 參數單位
    /// </summary>
    public virtual string Unit { get; }

    /// <summary>
    /// 參數預設值
    /// </summary>
    public virtual object? Default { get; }

    /// <summary>
    /// 參數可設定最小值
    /// </summary>
    public virtual string Minimum { get; }

    /// <summary>
    /// 參數可設定最大值
    /// </summary>
    public virtual string Maximum { get; }

    /// <summary>
    /// 參數的註解，顯示於 TreeListNode 的 "Comment" 欄位
    /// </summary>
    public virtual string UserComment
    {
        // Only the first entry of UserComments is shown and edited; the list must hold at least
        // one entry or the getter throws.
        get => DdfParameterValue.UserComments[0];
        set
        {
            DdfParameterValue.UserComments[0] = value;
            this.OnPropertyChanged("UserComment");
        }
    }

    /// <summary>
    /// 參數數值名稱 (顯示於 TreeListNode 的 OtherText 欄位)
    /// </summary>
    public virtual string LabelName => string.Empty;

    /// <summary>
    /// Description file 中 Visible tag
    /// </summary>
    [Display(AutoGenerateField = false)]
    public virtual bool Visible => DdfParameterValue.Visible;

    /// <summary>
    /// Description file 中 Enabled tag
    /// </summary>
    [Display(AutoGenerateField = false)]
    public virtual bool IsEnabled => DdfParameterValue.Enabled;

    /// <summary>
    /// Parameter No. (下位讀取參數的 Address，Index)
    /// </summary>
    public virtual int ParamN { get; }

    /// <summary>
    /// Display value list in Binding source
    /// </summary>
    [Display(AutoGenerateField = false)]
    public virtual List<string> DisplayValues { get; set; }
    #endregion


    #region Protected properties

    /// <summary>
    /// 顯示何種 control (ex: TextBox, ComboBox...)
    /// </summary>
    [Display(AutoGenerateField = false)]
    public ControlType ControlType { get; protected set; }

    /// <summary>
    /// DDF tag 定義的資訊
    /// </summary>
    [Display(AutoGenerateField = false)]
    public IDdfParameterValue DdfParameterValue { get; }

    /// <summary>
    /// FieldType at Description file
    /// </summary>
    [Display(AutoGenerateField = false)]
    public FieldType FieldType { get; protected set; }

    /// <summary>
    /// 數值輸入工具 (用於限輸入格式)
    /// </summary>
    [Display(AutoGenerateField = false)]
    public string EditMask { get; protected set; }
    #endregion Protected properties

    #region Public properties

    /// <summary>
    /// is validated by range when set this parameter value ?
    /// </summary>
    [Display(AutoGenerateField = false)]
    public bool DoNotCheckRange
    {
        get { return DdfParameterValue.DoNotCheckRange; }
        set
        {
            if (DdfParameterValue.DoNotCheckRange == value)
                return;

            DdfParameterValue.DoNotCheckRange = value;
        }
    }

    /// <summary>
    /// Some paramters will conflicted with  
    /// </summary>
    [Display(AutoGenerateField = false)]
    public virtual bool CanSetParameterMapping => true;

    #endregion

    /// <summary>
    /// User data type e.g. s16, u16, s32, u32
    /// </summary>
    [Display(AutoGenerateField = false)]
    public virtual string Type => string.Empty;

    /// <summary>
    /// UseMaskAsDisplayFormat
    /// 請確認在啟用True後EditMask設定是否照著設
    /// </summary>
    protected virtual bool AutoComplete => true;

    /// <summary>
    /// ShowPlaceHolders = true 填寫輸入限制輸入需求
    /// ShowPlaceHolders = false 暫未填入
    /// </summary>
    protected virtual bool ShowPlaceHolders => true;

    #region Private methods

    /// <summary>
    /// Returns the full range of the named integer type as text, e.g. "s16" gives -32768 to 32767;
    /// any other Type yields empty strings and false.
    /// </summary>
    internal bool GetDataTypeMinMax(out string min, out string max)
    {
        switch (this.Type)
        {
            case "s16": max = "32767"; min = "-32768"; return true;
            case "u16": max = "65535"; min = "0"; return true;
            case "s32": max = "2147483647"; min = "-2147483648"; return true;
            case "u32": max = "4294967295"; min = "0"; return true;

            default:
                max = string.Empty;
                min = string.Empty;
                return false;
        }
    }

    /// <summary>
    /// Silent check of a value entered in the grid; the rows check their own formats.
    /// </summary>
    public virtual bool Validate(object value) => DdfParameterValue.ValidateValue(value.ToString());

    /// <summary>
    /// Check of a value entered in the grid that may warn the user; by default the silent check.
    /// </summary>
    public virtual bool ValidateWithWarning(object value) => Validate(value);

    internal virtual void ButtonEditSettingValue_Click(object sender, EventArgs e) { }

    internal virtual void ButtonEditParamMappingAddress_Click(object s, EventArgs e) { }

    /// <summary>
    /// 此Event主要由PLC的通訊時才會更新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Value and Enabled changes both refresh SetValue, because the SetValue cell depends on
        // each of them.
        if (e.PropertyName == nameof(DdfParameterValue.Visible))
        {
            this.OnPropertyChanged("Visible");
        }
        else if (e.PropertyName == nameof(DdfParameterValue.Value) ||
                 e.PropertyName == nameof(DdfParameterValue.Enabled))
        {
            this.OnPropertyChanged("SetValue");
        }
        else if (e.PropertyName == "MappingInformation")
        {
            this.OnPropertyChanged("MappingAddress");
        }
    }
    #endregion

    public virtual void Dispose()
    {
        DdfParameterValue.PropertyChanged -= this.ViewModel_PropertyChanged;
    }

    /// <summary>
    /// 在 Form_ParameterSetting 執行此 method
    /// </summary>
    /// <param name="columnFieldName"></param>
    /// <param name="moduleIsAbleToSetParamMapping"></param>
    public virtual (CellForeColor foreColor, CellBackColor backColor) GetCellColor(string columnFieldName, bool moduleIsAbleToSetParamMapping)
    {
        CellForeColor foreColor = CellForeColor.Default;
        CellBackColor backColor = CellBackColor.GridControlCell; // 預設顏色

        switch (columnFieldName)
        {
            case nameof(SetValue):
                if (this.IsEnabled == false)
                    backColor = CellBackColor.BlocksArea;

                // As in the check box highlight, both SetValue and Default must be non-null here
                // or ToString throws; a changed value is shown in blue.
                if (SetValue.ToString().Equals(Default.ToString()) == false)
                    foreColor = CellForeColor.Blue;
                break;
            case nameof(MappingAddress):
                // Mapping cells are blocked when the parameter is disabled or the module cannot
                // map, matching IsCellEditable below.
                if (this.IsEnabled == false ||
                    moduleIsAbleToSetParamMapping == false)
                {
                    backColor = CellBackColor.BlocksArea;
                    break;
                }

                foreColor = CellForeColor.Blue;
                break;
            case nameof(PresentValue):
                backColor = CellBackColor.BlocksArea;
                break;
        }

        return (foreColor, backColor);
    }

    /// <summary>
    /// 在 Form_ParameterSetting 執行此 method
    /// </summary>
    /// <param name="columnFieldName"></param>
    /// <param name="moduleIsAbleToSetParamMapping"></param>
    public virtual bool IsCellEditable(string columnFieldName, bool moduleIsAbleToSetParamMapping)
    {
        switch (columnFieldName)
        {
            // Label rows stay read-only even when enabled, matching the read-only Label editor.
            case nameof(SetValue):
                if (this.IsEnabled == false ||
                    this.ControlType == ControlType.Label)
                    return false;
                return true;
            case nameof(UserComment):
                return true;
            case nameof(MappingAddress):
                if (this.IsEnabled == false ||
                    moduleIsAbleToSetParamMapping == false)
                    return false;
                return true;
            case nameof(PresentValue):
                return false;
                // 默认分支处理不在指定列名单内的情况，返回false表示不可编辑。
            default: // 其他所有列都不可編輯
                return false;
        }
    }
}
