/*
 * Abstract base for one device parameter as the UI edits it: it holds the parameter's descriptive
 * data, its edit state and its callbacks, and it checks an edited value text. Most data members
 * are virtual auto-properties or expressions that give null, zero or false here, so a derived item
 * must override them to supply real values. BufferValueTextVerify and BufferValueTextPreCheck both
 * run the private VerifyValueText, which picks its rules by FieldType and writes its result into
 * BufferValueTextVerifyErrorMessage and IsBufferValueTextFormatErrorOrOutOfRange. PreCheck saves
 * those two properties first and restores them afterwards, so it reports a result without changing
 * what the UI shows. Outside code assigns the Action properties and the parent link; ShowSetting
 * only forwards its argument to ShowSettingTriggered.
 */
namespace PelreLin.DranoVel.Product.Function.Parameter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    /// <summary>
    /// 參數資訊的虛擬基底類別
    /// </summary>
    public abstract class ParameterItemBase : NotifyPropertyChangedModel, IParameterItem
    {
        /// <summary>
        /// Backing field for the validation flag, so the property can route writes through the base
        /// Set helper.
        /// </summary>
        private bool _isBufferValueTextFormatErrorOrOutOfRange;
        /// <summary>
        /// Backing field for IsSelectedParameter, written only through the base Set helper.
        /// </summary>
        private bool _isSelectedParameter;

        /// <summary>
        /// 取得或設立該參數資訊的Parent物件
        /// </summary>
        public IParameterItem ParentParam
        {
            get;
            // Code outside the assembly cannot assign this setter; it goes through
            // SetParentParameter.
            internal set;
        }

        #region Virtual Member

        /// <summary>
        /// 取得或設立應用程式中該參數屬性是否為與裝置的連線參數
        /// </summary>
        public virtual bool IsCommunicationParameter
        {
            // Plain auto-property: it sends no change notification, unlike the properties that go
            // through Set.
            get;
            set;
        }

        /// <summary>
        /// 參數Id
        /// </summary>
        public virtual string Id
        {
            // A get-only auto-property with no initializer, so in this base class it is always
            // null; the other get-only text and number properties below follow the same pattern
            // and give null or 0 unless overridden.
            get;
        }

        /// <summary>
        /// 參數單位
        /// </summary>
        public virtual string Unit
        {
            get;
        }

        /// <summary>
        /// 參數描述
        /// </summary>
        public virtual string Description
        {
            get;
        }

        /// <summary>
        /// 參數值文字
        /// </summary>
        public virtual string ValueText
        {
            get;
            // A plain auto-property with no change notification; VerifyValueText never reads it.
            set;
        }

        /// <summary>
        /// 取得或設立參數自定義參數值文字
        /// </summary>
        public virtual string BufferValueText
        {
            get;
            // The validation methods check the text passed to them and not this property, so a
            // caller must hand the edited text in explicitly.
            set;
        }

        /// <summary>
        /// 參數命名的顯示文字
        /// </summary>
        public virtual string LabelName
        {
            get;
        }

        /// <summary>
        /// 參數預設值文字
        /// </summary>
        public virtual string DefaultValueText
        {
            get;
        }

        /// <summary>
        /// 參數最小值文字
        /// </summary>
        public virtual string MinimumText
        {
            // VerifyValueText reads this text and MaximumText as numbers, hex literals, IP
            // addresses or lengths, depending on FieldType; a derived type must supply text in the
            // matching form.
            get;
        }

        /// <summary>
        /// 參數最大值文字
        /// </summary>
        public virtual string MaximumText
        {
            get;
        }

        /// <summary>
        /// 參數索引位置
        /// </summary>
        public virtual int Address
        {
            get;
        }

        /// <summary>
        /// 取得參數索引位置的UI字串
        /// </summary>
        public virtual string AddressText
        {
            get;
        }

        /// <summary>
        /// 該參數的類型為何 (GeneralParameter, SoftRuleParameter....etc)
        /// </summary>
        public virtual ParameterType ParameterType
        {
            get;
        }

        /// <summary>
        /// 該參數的byte大小
        /// </summary>
        public virtual int Size
        {
            get;
        }

        /// <summary>
        /// 該參數的欄位類型
        /// </summary>
        public virtual FieldType FieldType
        {
            // Selects the rule set in VerifyValueText; with the base default, a value that matches
            // none of the branches is left unchecked.
            get;
        }

        /// <summary>
        /// 該參數的Hlp檔案名，用於顯示參數詳細解釋的幫助檔
        /// </summary>
        public virtual string HlpLinkFileName
        {
            get;
        }

        /// <summary>
        /// 該參數於Hlp檔案中的起始頁碼
        /// </summary>
        public virtual int HlpLinkFilePage
        {
            get;
        }

        /// <summary>
        /// 參數屬性FieldAttribute
        /// </summary>
        public virtual int FieldAttribute
        {
            get;
        }

        #region 參數屬性 IsSupport相關

        /// <summary>
        /// 取得參數是否支援 IsHiddenParameter 的屬性
        /// </summary>
        public virtual bool IsSupportHiddenParameter => false;

        /// <summary>
        /// <para>取得或設立該參數是否為隱藏參數</para>
        /// <para>1. only use ParameterViewModel.IsVisible 的編輯與顯示（或AP自行實作的顯示控制與編輯防呆）</para>
        /// <para>2. 仍要檢查Parametet Readwrite Attribute，才可決定是否可編輯</para>
        /// <para>3. Set by device driver </para>
        /// </summary>
        public virtual bool IsHiddenParameter
        {
            get;
            // Settable even though IsSupportHiddenParameter is false here; nothing in this class
            // links the two members.
            set;
        }

        /// <summary>
        /// 取得參數是否支援 IsReadOnly 的屬性
        /// </summary>
        public virtual bool IsSupportReadOnly => false;

        /// <summary>
        /// <para>取得或設立該參數是否為唯獨屬性</para>
        /// <para>1. The setter of this property indicate this parameter is read-only</para>
        /// </summary>
        public virtual bool IsReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// 取得參數是否支援 IsRam 的屬性
        /// </summary>
        public virtual bool IsSupportRam => false;

        /// <summary>
        /// <para>取得或設立該參數是否為RAM參數</para>
        /// <para>1. 判斷是否可儲存， RAM參數，不會儲存到EEPROM</para>
        /// </summary>
        public virtual bool IsRam
        {
            get;
        }

        /// <summary>
        /// 取得參數是否支援 IsNeedReboot 的屬性
        /// </summary>
        public virtual bool IsSupportNeedReboot => false;

        /// <summary>
        /// <para>取得或設立該參數是否需要重開機後生效 </para>
        /// <para>1. 設為True時，使用者寫入在執行之前會確認是否會重開機 </para>
        /// </summary>
        public virtual bool NeedReboot
        {
            get;
        }

        /// <summary>
        /// 取得參數是否支援 IsNeedServoOff 的屬性
        /// </summary>
        public virtual bool IsSupportNeedServoOff => false;

        /// <summary>
        /// <para>取得或設立該參數是否需要關閉Servo後生效 </para>
        /// <para>1. 設為True時，使用者寫入在執行之前會確認是否會關閉Servo </para>
        /// </summary>
        public virtual bool NeedServoOff
        {
            get;
        }

        /// <summary>
        /// 取得參數是否支援 IsShareType 的屬性
        /// </summary>
        public virtual bool IsSupportShareType => false;

        /// <summary>
        /// <para>取得或設立目前參數是否為SHARE的資訊</para>
        /// <para>1. 若此參數是屬於多軸共用的參數，則以此參數為判斷群組寫入的依據</para>
        /// <para>2. 注意：使用於軸設定/軸Gain/共用參數 三個pages底下的參數</para>
        /// <para>3. 改變此節點的選擇情形才會顯示群組選擇的屬性</para>
        /// </summary>
        public virtual bool IsShareType
        {
            get;
        }

        /// <summary>
        /// 取得參數是否支援 CanRunningSet 的屬性
        /// </summary>
        public virtual bool IsSupportRunningSet => false;

        /// <summary>
        /// <para>取得或設立該參數是否可以被RunningSet搷控措施參數</para>
        /// <para>1. 例如：Drive的Smart Download流程</para>
        /// </summary>
        public virtual bool CanRunningSet
        {
            get;
        }

        #endregion

        #region For PGTL Property

        /// <summary>
        /// 1. 需要提供可供比較項目 (FieldType => CB)
        /// 2. 需要一次回傳兩種資訊(Description 與 Value)
        /// 3. 暫時沒有辦法判斷是否有需要再額外參考其他Parameter資料
        /// 範例：Parameter ID; "ABC_123_XY"
        /// 0.set("", 1)
        /// 1.set("", 0x10014);
        /// 2.set("",65540);
        /// </summary>
        public virtual Dictionary<string, object> ComboboxItem
        {
            // VerifyValueText treats the keys of this dictionary as the only valid texts for the
            // ADC, DeviceID, HexBit and SafetyValidationpeed field types, so while it is null
            // every input of those types fails.
            get;
        }

        /// <summary>
        /// 暫時為了比照資料因此訂定方法
        /// 參照原本PDT處理方法，可能會針對BIT型態參數
        /// 以Key搭配Description的描述與Value值呈現可設的值
        /// Dictionary<string, object> 表示Bit與Description
        /// </summary>
        public virtual List<(string grpNoText, object configValue, string displayName)> ComboboxItemWithGrpNo
        {
            get;
        }

        /// <summary>
        /// 1. 需要提供可供比較項目 (FieldType => CB)
        /// 2. 根據產品需求，有可能會出現Checkbox的呈現，此時應該會有兩個SetSource（ComboboxItem與CheckBoxName）
        /// 3. 使用Add方式表達非動態化
        /// 範例：bool item["紅色"] = 0x01;
        /// 範例：bool item["藍色"] = 0x02;
        /// 範例：bool item["綠色"] = 0x04;
        /// </summary>
        public virtual string CheckboxName
        {
            get;
        }

        #endregion

        #region 參數關聯性相關

        /// <summary>
        /// 取得或設立該參數的Association項目
        /// </summary>
        public virtual ObservableCollection<IAssociationGroup> AssociationItemsList
        {
            get;
            // Plain auto-property; replacing the whole collection sends no change notification
            // from this class.
            set;
        }

        /// <summary>
        /// <para>取得或設立該參數的參照列表，可供驅動控制修改。</para>
        /// <para>UIFramework回應做參照列表值的設定</para>
        /// </summary>
        public virtual ObservableCollection<IReferenceParameterInfo> ReferenceParameterList
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// 對參數做寫入時，發生通訊的錯誤訊息
        /// </summary>
        public virtual string CommunicationExceptionMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 該參數是否為選擇狀態
        /// </summary>
        public virtual bool IsSelectedParameter
        {
            get => _isSelectedParameter;
            // Set both stores the value and lets the base class raise the change notification for
            // bindings.
            set => Set(ref _isSelectedParameter, value);
        }

        /// <summary>
        /// 取得該參數變更內容的類型（與Default Lib / Target值差異的比對）
        /// </summary>
        public virtual ModifiedType ModifiedState
        {
            // Read by IsNotEqualToDefaultValue; in this class it is always the enum's default
            // value.
            get;
        }

        /// <summary>
        /// 取得或設定Buffer Value Text是否被Modified
        /// </summary>
        public virtual bool IsBufferValueModified
        {
            get;

            // Only derived types can change this flag.
            protected set;
        }

        /// <summary>
        /// 取得是否與DefaultLib中的值不相同
        /// </summary>
        public virtual bool IsNotEqualToDefaultValue
        {
            get
            {
                // The four listed states count as differing from the default library. For example,
                // DefaultAndProject gives true, and any other ModifiedState value gives false.
                if (this.ModifiedState == ModifiedType.Default || this.ModifiedState == ModifiedType.DefaultAndDevice || this.ModifiedState == ModifiedType.DefaultAndProject || this.ModifiedState == ModifiedType.All)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// <para>取得或設定是否為編輯時的BufferValueText錯誤或可以編輯的範圍</para>
        /// <para>Common:UIFramework設定此屬性</para>
        /// </summary>
        public virtual bool IsBufferValueTextFormatErrorOrOutOfRange
        {
            get => _isBufferValueTextFormatErrorOrOutOfRange;

            // Routed through Set so a bound view can update its error display; VerifyValueText and
            // BufferValueTextPreCheck both write it.
            set => Set(ref _isBufferValueTextFormatErrorOrOutOfRange, value);
        }

        /// <summary>
        /// 取得或設定編輯BufferValueText時的錯誤訊息
        /// </summary>
        public virtual string BufferValueTextVerifyErrorMessage
        {
            get;
            // Plain auto-property without notification; VerifyValueText clears it on every run
            // before it checks anything, so a message left from an earlier input never survives.
            set;
        }

        /// <summary>
        /// <para>獲取或設定是否 Name列 可視</para>
        /// <para>使設定頁面 Name 項目可視</para>
        /// </summary>
        public virtual bool IsNameVisible
        {
            // Fixed at false in this class; a derived type must override it to show the column.
            get => false;
        }


        /// <summary>
        /// <para>獲取或設定是否 Address列 可視</para>
        /// <para>使設定頁面 Address 項目可視</para>
        /// </summary>
        public virtual bool IsAddressVisible
        {
            // Fixed at false here as well, with the same override rule as IsNameVisible.
            get => false;
        }

        /// <summary>
        /// <para>獲取或設定是否列 IsSupportUploadColumnVisible 可視</para>
        /// </summary>
        public virtual bool IsSupportUploadColumnVisible => false;

        /// <summary>
        /// <para>獲取或設定是否列 IsSupportDownloadColumnVisible 可視</para>
        /// </summary>
        public virtual bool IsSupportDownloadColumnVisible => false;

        #endregion

        #region Triggered definition

        /// <summary>
        /// 觸發EtherCAT參數設定事件
        /// </summary>
        public Action<object> ShowSettingTriggered
        {
            get;
            // Invoked by ShowSetting; while it is unassigned, ShowSetting does nothing.
            set;
        }

        /// <summary>
        /// <para>上傳下載所有參數。true為上傳，false為下載</para>
        /// </summary>
        public Action<bool, IParameterItem> UploadDownloadTriggered
        {
            get;
            set;
        }

        /// <summary>
        /// 下載與連線相關的參數完成時觸發。此時不一定下載了所有參數
        /// </summary>
        public Action<IParameterItem> DownloadCommunicationParameterCompleted
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// EtherCAT參數設定時，觸發事件
        /// </summary>
        /// <param name="obj">視窗位置</param>
        public void ShowSetting(object obj)
        {
            // The null-conditional call makes ShowSetting a no-op when no handler is assigned.
            this.ShowSettingTriggered?.Invoke(obj);
        }

        #endregion

        #region IParameterItemStepOne 成員 

        /// <summary>
        /// 指定Paramter item
        /// </summary>
        /// <param name="parentParam">If this instance is the children node under the Drive, setting this property to the reference of Product.Project.DriveBase object. Otherwise, this property should be null.</param>
        public void SetParentParameter(IParameterItem parentParam)
        {
            // The only public way to set ParentParam; passing null clears the link.
            this.ParentParam = parentParam;
        }

        #endregion

        #region IParameterItemStepTwo  成員        

        /// <summary>
        /// BufferValueText值的範圍和格式確認
        /// </summary>
        /// <param name="bufferValueText">要驗證值的投射目標</param>
        public virtual void BufferValueTextVerify(string bufferValueText)
        {
             // Results land in BufferValueTextVerifyErrorMessage and
             // IsBufferValueTextFormatErrorOrOutOfRange; this call does not restore them, unlike
             // BufferValueTextPreCheck.
             this.VerifyValueText(bufferValueText);
        }

        /// <summary>
        /// BufferValueText值的範圍和格式驗證
        /// </summary>
        /// <param name="targetValueText"> 要驗證的投射目標</param>
        /// <param name="errorMessage">取得錯誤時的訊息</param>
        /// <returns>是否有格式錯誤或超出範圍</returns>
        public bool BufferValueTextPreCheck(string targetValueText, out string errorMessage)
        {
            // An out parameter must be assigned on every path; the value is replaced after
            // verification.
            errorMessage = string.Empty;

            // The current message and flag are saved first because VerifyValueText overwrites both
            // members.
            string bufferValueTextVerifyErrorMessage = this.BufferValueTextVerifyErrorMessage;
            bool isBufferValueTextFormatErrorOrOutOfRange = this.IsBufferValueTextFormatErrorOrOutOfRange;
            // Runs the full rule set against the candidate text, temporarily changing the shared
            // state.
            this.VerifyValueText(targetValueText);
            // The message must be read before the restore below, or the caller would get the old
            // one back.
            errorMessage = this.BufferValueTextVerifyErrorMessage;

            // For a FieldType outside every branch of VerifyValueText the flag is not written, so
            // this holds the value from before the call.
            bool isValueTextFormatErrorOrOutOfRange = this.IsBufferValueTextFormatErrorOrOutOfRange;   

            // 回復Verfiy前的狀態
            this.BufferValueTextVerifyErrorMessage = bufferValueTextVerifyErrorMessage;
            // Both members go back to their saved values, so the visible state after the call
            // matches the state before it.
            this.IsBufferValueTextFormatErrorOrOutOfRange = isBufferValueTextFormatErrorOrOutOfRange;

            // True means the candidate text failed its format or range check; errorMessage holds
            // the text that explains why.
            return isValueTextFormatErrorOrOutOfRange;
        }


        /// <summary>
        /// 以驗證的值做檢查
        /// </summary>
        /// <param name="inValueText">要驗證的值</param>
        private void VerifyValueText(string inValueText)
        {
            // Limits are copied once; the numeric, string and IP branches each parse them in their
            // own way.
            string maximumText = this.MaximumText;
            string minimumText = this.MinimumText;
            string valueText = inValueText;
            // The three numbers start at 0, and a path that never assigns them reaches the range
            // check with all three still at 0.
            double currentValue = 0;
            double maximumValue = 0;
            double minimumValue = 0;

            // 所有參數參數值清除錯誤訊息
            this.BufferValueTextVerifyErrorMessage = string.Empty;

            // Sixteen integer, floating, hex and BCD field types share one path: first format
            // checks on the text, then a single range check at the end.
            if (this.FieldType == FieldType.Byte || this.FieldType == FieldType.Word || this.FieldType == FieldType.DWord || this.FieldType == FieldType.Long ||
                this.FieldType == FieldType.Float || this.FieldType == FieldType.Double || this.FieldType == FieldType.HexByte || this.FieldType == FieldType.HexWord ||
                this.FieldType == FieldType.UByte || this.FieldType == FieldType.UWord || this.FieldType == FieldType.UDWord || this.FieldType == FieldType.ULong ||
                this.FieldType == FieldType.BCD || this.FieldType == FieldType.HexBCD || this.FieldType == FieldType.SLong || this.FieldType == FieldType.SDWord)
            {
                // Only the TryParse below uses this, as a throwaway result.
                double left;
                // Collects the input with separators and minus signs removed, so the code can test
                // whether the rest is numeric.
                string text3 = string.Empty;

                // Input without an 'X' in either case takes the decimal path; anything with one
                // goes to the hex path below. A null text makes this comparison false and so
                // selects the hex path.
                if (valueText?.ToUpper().IndexOf('X') < 0)
                {
                    // Flags a decimal separator in the last position; with "." as the separator,
                    // "12." gives index 2, which equals length 3 minus 1. IndexOf finds the first
                    // separator only.
                    if (valueText.Trim().ToUpper().IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) == valueText.Trim().Length - 1)
                    {
                        // The message is looked up by key in the current language.
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }


                    if (valueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator))
                    {
                        // Splits on the separator's characters and joins the parts, so with "."
                        // "12.50" becomes "1250".
                        string[] stringArray = valueText.Split(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator.ToCharArray());
                        for (int i = 0; i < stringArray.Length; i++)
                        {
                            text3 += stringArray[i];
                        }
                    }
                    else
                    {
                        text3 = valueText;
                    }

                    if (valueText.Contains('-'))
                    {
                        // This rebuilds text3 from the original valueText rather than from the
                        // separator-free text, so "-1.25" becomes "1.25".
                        string[] stringArray2 = valueText.Split('-');
                        string text4 = string.Empty;
                        string[] array = stringArray2;
                        foreach (string text5 in array)
                        {
                            text4 += text5;
                        }

                        text3 = text4;
                    }

                    // 不能轉換數值
                    if (!double.TryParse(text3, out left) && valueText.ToString() != UIFrameworkManager.LanguageManager.CurrentDecimalSeparator && valueText.ToString() != "-")
                    {
                        // With empty input text3 is empty, TryParse fails and the input is neither
                        // the separator nor "-", so the cannot-be-empty message is used.
                        if (text3 == string.Empty)
                        {
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY"); ;
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                        else if(!text3.Contains("-"))
                        {
                            // Non-numeric text such as "12a" gets the numbers-only message; a lone
                            // separator or "-" skips this whole block and is caught by the later
                            // branches.
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_ONLYNUMBER");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                    }
                    else
                    {
                        // 確認小數格式否正確：取得輸入值的小數點後長度不一樣時，檢查其小數點位的格式是否足夠
                        if (ParametersUnitLib.IsDecimalsNumber(this) && valueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) &&
                            (valueText.Length - valueText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) != this.MaximumText.Length - this.MaximumText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) ||
                                valueText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) == 0) &&
                            !ParametersUnitLib.IsPrecisionDecimalsNumber(this))
                        {
                            // Compares the length from the separator to the end against
                            // MaximumText's. With maximum "100.00", input "1.5" gives 2 against 3
                            // and is flagged; so is a leading separator such as ".5".
                            // ParametersUnitLib.IsPrecisionDecimalsNumber returning true bypasses
                            // this check.
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERDECIMALPOINT");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        } /*
                            note:
                            1.有些參數單位小數位為0位，除了數字外做額外的檢查
                            不能輸入0.1, ".", 0.
                            2.有些參數有負值
                          */
                        else if (!ParametersUnitLib.IsDecimalsNumber(this) && valueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) && !ParametersUnitLib.IsPrecisionDecimalsNumber(this) ||	/*小數位為0*/
                                valueText.ToString() == UIFrameworkManager.LanguageManager.CurrentDecimalSeparator ||
                                (ParametersUnitLib.IsDecimalsNumber(this) && !valueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) && !ParametersUnitLib.IsPrecisionDecimalsNumber(this)))  // "." ，". 
                        {
                            // Because && binds tighter than ||, there are three alternatives: a
                            // separator when ParametersUnitLib.IsDecimalsNumber and
                            // IsPrecisionDecimalsNumber are both false, input that is only the
                            // separator, or no separator when IsDecimalsNumber is true and
                            // IsPrecisionDecimalsNumber is false (for example "5" against maximum
                            // "100.00").
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT"); ;
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }

                        // 參數無負值，輸入負值
                        else if (!this.MinimumText.Contains('-') && !this.MaximumText.Contains('-') && valueText.Contains('-') ||
                                valueText.ToString() == "-" || (valueText.Contains('-') && valueText.IndexOf('-') == valueText.Length - 1))   // "-"
                        {
                            // Rejects a minus sign when neither limit contains one, a lone "-", or
                            // a first '-' in the last position such as "5-".
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                        else
                        {
                            // 計算是否輸入值範圍
                            if (!double.TryParse(valueText, out currentValue))
                            {
                                // On failure currentValue stays 0, but the message set here stops
                                // the range check from overwriting the result.
                                this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                                this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                            }
                            maximumValue = Convert.ToDouble(maximumText);
                            minimumValue = Convert.ToDouble(minimumText);

                            if ( String.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                            {
                                // Clears the flag only when no check in this pass has produced a
                                // message.
                                this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                            }
                        }
                    }
                }
                else
                {
                    // Determining if the '@' exist.
                    if (valueText.Contains('@'))
                    {
                        // For input containing '@', the '@' characters are removed into text3 and
                        // no value is parsed, so current, maximum and minimum all stay 0.
                        string[] stringArray3 = valueText.Split('@');
                        var tempStr = string.Empty;

                        foreach(var item in stringArray3)
                        {
                            tempStr += item;
                        }

                        text3 = tempStr;
                    }

                    // Determining if the 'x' exist, in other words, hexWord or hexByte
                    else if (valueText.Contains('x') && !DefaultValueText.Contains('x'))
                    {
                        // Format check error.
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        // The test is case-sensitive: a lowercase 'x' is an error only when
                        // DefaultValueText has none. An uppercase "0X1F" falls through to the hex
                        // parse.
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    // hexWord[82H] / hexByte[42H]
                    else if (DefaultValueText.Contains("x") && valueText.Contains("x") && (valueText.Length - valueText.IndexOf('x')) != (this.MaximumText.Length - this.MaximumText.IndexOf('x')))
                    {
                        // The digit count after 'x' must match MaximumText's; maximum "0x00FF"
                        // counts 5 from the 'x', so "0xFF" with 3 gets the digits message.
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERXSYMBOL");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    else
                    {
                        //只處理有'x'字母開頭的valueText
                        if (valueText.Length >= 2 &&
                            this.MaximumText.Length >= 2 &&
                            this.MinimumText.Length >= 2)
                        {
                            // (HexByteWord必須轉換為Double!!!)
                            if (!Int64.TryParse(valueText.Substring(2, valueText.Length - 2), System.Globalization.NumberStyles.HexNumber, null, out long parsedHexValue))
                            {
                                // Substring(2) drops the two-character prefix, because the
                                // HexNumber style does not accept "0x"; "0x00FF" parses to 255.
                                this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                                this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                            }

                            // A failed TryParse leaves parsedHexValue at 0; the message set above
                            // stops the range check from adding another.
                            currentValue = parsedHexValue;
                            // Int64.Parse throws if the limit text after its first two characters
                            // is not valid hex.
                            maximumValue = Int64.Parse(maximumText.Substring(2, maximumText.Length - 2), System.Globalization.NumberStyles.HexNumber);
                            minimumValue = Int64.Parse(minimumText.Substring(2, minimumText.Length - 2), System.Globalization.NumberStyles.HexNumber);

                            // 輸入字數過多
                            if (valueText.Length != this.MaximumText.Length)
                            {
                                // (輸入字數過多)
                                this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                            }
                        }
                    }
                }

                // 檢查輸入值是否在指定範圍
                if (!String.IsNullOrEmpty(ValidateService.CheckValueRange(currentValue, maximumValue, minimumValue)) && String.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                {
                    // CheckValueRange counts as a failure whenever it returns a non-empty string.
                    // The localized out-of-range text is filled with a newline and the minimum and
                    // maximum texts, and it is used only when no format message was set before it.
                    this.BufferValueTextVerifyErrorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), Environment.NewLine, this.MinimumText, this.MaximumText);
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else
                {
                    // A pass counts as valid only when no message was set anywhere in the numeric
                    // path.
                    if (String.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                    {
                        // 通過錯誤的格式檢查
                        this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                    }
                }
            }
            else if (this.FieldType == FieldType.String || this.FieldType == FieldType.GroupName
                || this.FieldType == FieldType.GroupName4 || this.FieldType == FieldType.ParameterName || this.FieldType == FieldType.IntelliDrawName
                || this.FieldType == FieldType.UnitName || this.FieldType == FieldType.AsciiStr || this.FieldType == FieldType.ServoUnitsMaxSpeed)
            {
                // 所有參數參數值是否超過允許的最大文字長度
                currentValue = Convert.ToDouble(valueText.Length);
                maximumValue = Convert.ToDouble(maximumText);
                minimumValue = Convert.ToDouble(minimumText);

                // 檢查輸入值是否在指定範圍
                string tempMsg = ValidateService.CheckValueRange(currentValue, maximumValue, minimumValue);

                if (!String.IsNullOrEmpty(tempMsg))
                {
                    // Here the message returned by CheckValueRange is shown as it is, not the
                    // localized out-of-range text.
                    this.BufferValueTextVerifyErrorMessage = tempMsg;
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else
                {
                    // 精確數值格式與範圍合法
                    if (String.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                    {
                        // 通過錯誤的格式檢查
                        this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                    }
                }
            }

            else if (this.FieldType == FieldType.ADCPoint || this.FieldType == FieldType.ADCTable || this.FieldType == FieldType.DeviceID
                || this.FieldType == FieldType.HexBit || this.FieldType == FieldType.SafetyValidationpeed)
            {
                // For these types membership in ComboboxItem is the only test; no numeric range is
                // applied.
                bool isCheckComboboxItems = false; 

                // 取得Selected Value
                valueText = inValueText;

                // A null ComboboxItem or a missing key both count as invalid.
                if (this.ComboboxItem is not null && this.ComboboxItem.ContainsKey(valueText))
                {
                    // COMBOX項目存在，再以數值比較檢查合法性

                    isCheckComboboxItems = true;
                }
                else
                {
                    // Out of COMBOX項目，再以數值比較檢查合法性
                    isCheckComboboxItems = false;
                }

                if(!isCheckComboboxItems)
                {
                    // A text that is not a listed key gets the generic wrong-format message.
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else
                {
                    // The message was cleared at the start and this branch never sets one, so a
                    // listed key always clears the flag.
                    if (String.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                    {
                        // 通過錯誤的格式檢查
                        this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                    }
                }

            }


            else if (this.FieldType == FieldType.IPAddress || this.FieldType == FieldType.MACAddress || this.FieldType == FieldType.EthernetMACAddress)
            {
                // The MAC address types also pass through this branch and are checked against the
                // same IPv4 format below.
                if (String.IsNullOrEmpty(valueText))
                {
                    // 值不能為空值
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else
                {
                    //下面兩行程式碼精神為檢查字串是否為IP address這種格式.
                    IPAddress ip;
                    // The pattern requires exactly four dot-separated decimal parts, each from 0
                    // to 255, with at most three digits, so "001" is accepted.
                    bool verifyBasedOnRegex = Regex.IsMatch(valueText, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");

                    // IPAddress.TryParse 只單純字串解析合法性。因此要額外用Regex判斷IP規則
                    // 參考文章：https://stackoverflow.com/questions/11412956/what-does-validate-an-ip-address-using-regex-and-inetpton-has-achieved
                    if (IPAddress.TryParse(valueText, out ip) & verifyBasedOnRegex)
                    {
                        byte[] addrBytes = ip.GetAddressBytes();
                        Array.Reverse(addrBytes);
                        currentValue = BitConverter.ToUInt32(addrBytes, 0);

                        // IPAddress.Parse throws if the maximum text is not an address; the
                        // minimum below is treated the same way.
                        addrBytes = IPAddress.Parse(maximumText).GetAddressBytes();
                        Array.Reverse(addrBytes);
                        maximumValue = BitConverter.ToUInt32(addrBytes, 0);

                        addrBytes = IPAddress.Parse(minimumText).GetAddressBytes();
                        Array.Reverse(addrBytes);
                        minimumValue = BitConverter.ToUInt32(addrBytes, 0);

                        if (!String.IsNullOrEmpty(ValidateService.CheckValueRange(currentValue, maximumValue, minimumValue)))
                        {
                            // Uses the same localized out-of-range text as the numeric path,
                            // filled with the minimum and maximum address texts.
                            this.BufferValueTextVerifyErrorMessage = String.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"),
                                                                            Environment.NewLine,
                                                                            this.MinimumText,
                                                                            this.MaximumText);
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                        else
                        {
                            // 無錯誤訊息代表檢查合法
                            if (String.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                            {
                                // The message is still empty from the reset at the start, so a
                                // valid in-range address clears the flag.
                                this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                            }
                        }
                    }
                    else
                    {
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                }
            }
        }

        /// <summary>
        /// 更新Combobox可以選的值
        /// </summary>
        /// <param name="newComboboxItem">新的Combobox項目</param>
        public virtual void UpdateComboBoxItem(Dictionary<string, object> newComboboxItem)
        {
        }

        #endregion
    }
}
