/*
 * Holds one group of servo module parameters: a name, id, display name, a bit-flag attribute word
 * and a private list of parameter items, all exposed to bound views through property-change
 * notification. Each of the three constructors stores the firmware string and then hands its
 * source to its own parser method: an XML element, or a pair of an existing group and its
 * configurations. The Attribute setter raises change notices for the hidden and half-hidden flags
 * derived from it. InvokeDataChanged lets an owner signal that values in the group changed.
 * Dispose clears the fields and the event once, guarded by a flag.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// Module參數群組類別。
    /// </summary>
    public class QuamevikServoModuleParameterGroup : NotifyPropertyChangedModel, IParameterGroup, IDisposable
    {
        #region 常數定義Field
        /// <summary>
        /// 群組的XML的Node命名。
        /// </summary>
        public const string NODE_NAME = "ParameterGroup";
        public const string CUSTOMER_NODE_NAME = "CustomerParameterGroup";
        /// <summary>
        /// 隱藏參數群組屬性。
        /// </summary>
        private const ushort HIDE = 0x01;
        /// <summary>
        /// 唯讀參數群組屬性。
        /// </summary>
        private const ushort HALF_HIDE = 0x02;
        /// <summary>
        /// 設定軸群組屬性。
        /// </summary>
        private const ushort AXIS = 0x08;
        #endregion

        #region 宣告Event
        /// <summary>
        /// DataChnaged事件。
        /// </summary>
        public event EventHandler OnDataChanged;

        /// <summary>
        /// Module的參數項目集合。
        /// </summary>
        private List<QuamevikServoModuleParameter> parameters = new List<QuamevikServoModuleParameter>();
        #endregion

        #region 宣告field
        /// <summary>
        /// Module的韌體版本。
        /// </summary>
        private string firmware;

        /// <summary>
        /// Bit-flag word read by the Is...ParameterGroup properties: 0x01 marks hidden, 0x02
        /// half-hidden and 0x08 axis. It starts at 0, so a new group has none of these flags until
        /// the internal setter assigns a value.
        /// </summary>
        private Int16 attribute = 0;

        /// <summary>
        /// 要偵測是否重複呼叫的屬性。
        /// </summary>
        private bool disposedValue = false;
        #endregion

        /// <summary>
        /// 取得或設定參數群組名稱。
        /// </summary>
        public string Name
        {
            // Name has no backing field here; it is read and written through the base model's
            // GetProperty/SetProperty, and the internal setter limits renaming to this assembly.
            get { return GetProperty(() => Name); }
            internal set { SetProperty(() => Name, value); }
        }

        /// <summary>
        /// 取得或設定參數項目的群組編號。
        /// </summary>
        public string Id
        {
            // Same storage pattern as Name; Id is cleared to null by Dispose.
            get { return GetProperty(() => Id); }
            internal set { SetProperty(() => Id, value); }
        }

        /// <summary>
        /// 取得或設定參數項目的顯示群組編號。
        /// </summary>
        public string DisplayName
        {
            get { return GetProperty(() => DisplayName); }
            internal set { SetProperty(() => DisplayName, value); }
        }

        /// <summary>
        /// 取得群組的參數項目。
        /// </summary>
        public IParameterItem[] Parameters
        {
            // Each read builds a new array, so callers cannot add or remove items in the private
            // list, though they share the item objects themselves. The list is set to null by
            // Dispose, so reading this afterward throws.
            get
            {
                IParameterItem[] tmp;
                // ToArray yields a QuamevikServoModuleParameter[] that is returned as
                // IParameterItem[] through array covariance, so storing some other IParameterItem
                // type into the returned array throws ArrayTypeMismatchException.
                tmp = this.parameters.ToArray();
                return tmp;
            }
        }

        /// <summary>
        /// 群組屬性。
        /// </summary>
        public Int16 Attribute
        {
            get { return attribute; }
            internal set
            {
                // Notices go out only on a real change, and only for the derived IsHidden and
                // IsHalfHidden flags. For example, going from 0x01 to 0x03 keeps hidden true but
                // still raises both.
                if (attribute != value)
                {
                    attribute = value;
                    this.RaisePropertyChanged(() => this.IsHiddenParameterGroup);
                    this.RaisePropertyChanged(() => this.IsHalfHiddenParameterGroup);
                }
            }
        }

        /// <summary>
        /// 是否為隱藏群組。
        /// </summary>
        public bool IsHiddenParameterGroup
        {
            // Masking tests one bit at a time: Attribute 0x09 gives hidden true and axis true,
            // while half-hidden stays false because 0x09 & 0x02 is 0.
            get { return (this.Attribute & HIDE) == HIDE; }
        }

        /// <summary>
        /// 是否為唯獨參數群組。
        /// </summary>
        public bool IsHalfHiddenParameterGroup
        {
            get { return (this.Attribute & HALF_HIDE) == HALF_HIDE; }

        }

        /// <summary>
        /// 是否為軸的參數群組。
        /// </summary>
        public bool IsAxisParameterGroup
        {
            get { return (this.Attribute & AXIS) == AXIS; }
        }

        /// <summary>
        /// 建構一個ParameterGroup物件。
        /// </summary>
        /// <param name="firmware">Module韌體版本。</param>
        /// <param name="source">ParameterGroup的XML資料。</param>
        public QuamevikServoModuleParameterGroup(string firmware, XElement source)
        {
            // Parsing runs only when firmware is not the empty string and source is not null;
            // otherwise each missing input is logged on its own and the group keeps its defaults.
            // A null firmware passes the empty-string test. Exceptions are logged rather than
            // thrown, so a group object is returned even when its XML could not be read.
            try
            {
                if (firmware != string.Empty && source != null)
                {
                    this.firmware = firmware;
                    ParserDdfXml(source);
                }
                else
                {
                    if (firmware == String.Empty)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "firmware is empty");
                    }

                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, e);
            }
        }

        /// <summary>
        /// 建構一個ParameterGroup物件，於下載時。
        /// </summary>
        /// <param name="firmware">Module韌體版本。</param>
        /// <param name="source">ParameterGroup的XML資料。</param>
        public QuamevikServoModuleParameterGroup(string firmware, KeyValuePair<QuamevikServoModuleParameterGroup, List<QuamevikServoModuleConfiguration>> source)
        {
            // Unlike the XML constructor, this one checks no inputs and catches nothing, so an
            // exception from ParserExistedConfiguration reaches the caller.
            this.firmware = firmware;

            ParserExistedConfiguration(source);
        }

        /// <summary>
        /// 建構一個ParameterGroup物件，如出現差異群組時。
        /// </summary>
        /// <param name="firmware">Module韌體版本。</param>
        /// <param name="source">ParameterGroup的XML資料。</param>
        /// <param name="isUpdateConfig">isUpdateConfig。</param>
        public QuamevikServoModuleParameterGroup(string firmware, XElement source, bool isUpdateConfig)
        {
            // The flag only selects this overload, which sends the element to
            // ParserUploadConfigurationsXml rather than ParserDdfXml. As with the pair
            // constructor, nothing is validated or caught.
            this.firmware = firmware;
            ParserUploadConfigurationsXml(source);
        }

        /// <summary>
        /// Clone是一個淺層複製。
        /// </summary>
        /// <returns>一個有同樣值的淺層複製物件。</returns>
        public QuamevikServoModuleParameterGroup ShallowCopy()
        {
            // The copy shares this group's parameters list and starts with the same OnDataChanged
            // subscribers. Changes to the list through either object show in both, while Dispose
            // on one nulls only that object's own fields.
            return (QuamevikServoModuleParameterGroup)this.MemberwiseClone();
        }

        #region Dispose
        /// <summary>
        /// Object的Dispose的實際工作。
        /// </summary>
        /// <param name="disposing">是否實作Dispose的實際工作。</param>
        protected virtual void Dispose(bool disposing)
        {
            // The body runs once whether it is reached from Dispose() or from the finalizer.
            // disposing is not consulted, so the finalizer path also clears Name, Id and
            // DisplayName through the base property store.
            if (!this.disposedValue)
            {
                parameters = null;
                firmware = null;
                Name = null;
                Id = null;
                DisplayName = null;
                // Dropping all subscribers makes later InvokeDataChanged calls do nothing.
                OnDataChanged = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Object解構式。
        /// </summary>
        ~QuamevikServoModuleParameterGroup()
        {
            Dispose(false);
        }

        /// <summary>
        /// 實作於IDisposable的Dispose公用方法。
        /// </summary>
        public void Dispose()
        {
            // No GC.SuppressFinalize follows, so the finalizer still runs later; disposedValue is
            // what turns that second pass into a no-op.
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// 設定IdFormat。
        /// </summary>
        /// <param name="groupIndex">群組的index。</param>
        /// <returns>IdFormat。</returns>
        private String SetIdFormat(string groupIndex)
        {
            try
            {
                // Every half-hidden group shares the one prefix "PM". Any other group gets "P"
                // plus its index, e.g. index "3" gives "P3".
                if (this.IsHalfHiddenParameterGroup)
                {
                    return "PM";
                }
                else
                {
                    return "P" + groupIndex;
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, e);
                return string.Empty;
            }
        }

        /// <summary>
        /// 設定NumberFormat。
        /// </summary>
        /// <param name="groupIndex">群組的index。</param>
        /// <returns>NumberFormat。</returns>
        private String SetNumberFormat(string groupIndex)
        {
            try
            {

                // Same split as SetIdFormat, but non-half-hidden groups gain a ".XXX" suffix, e.g.
                // index "3" gives "P3.XXX", while half-hidden groups still give "PM".
                if (this.IsHalfHiddenParameterGroup)
                {
                    return "PM";
                }
                else
                {
                    return "P" + groupIndex + ".XXX";
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, e);
                return string.Empty;
            }
        }

        /// <summary>
        /// 將群組內容加入到XML的Element。
        /// </summary>
        /// <param name="source">要加入的XML的Element。</param>
        internal void AppendXml(XElement source)
        {

        }

        /// <summary>
        /// 解析XML，將XML的資料轉換為群組內容。
        /// </summary>
        /// <param name="source">Parameter group的XML資料。</param>
        internal void ParserXml(XElement source)
        {

        }

        /// <summary>
        /// 解析DDF的XML，將DDF的資料轉換為群組內容。
        /// </summary>
        /// <param name="source">要解析的DDF資料。</param>
        private void ParserDdfXml(XElement source)
        {

        }

        /// <summary>
        /// 解析已存在的Configuration的XML，將Configuration的資料轉換為群組內容。
        /// </summary>
        /// <param name="source">要解析的Configuration資料。</param>
        private void ParserExistedConfiguration(KeyValuePair<QuamevikServoModuleParameterGroup, List<QuamevikServoModuleConfiguration>> source)
        {

        }

        /// <summary>
        /// 解析上傳的XML，將資料轉換為群組內容。
        /// </summary>
        /// <param name="source">Parameter group的XML資料。</param>
        private void ParserUploadConfigurationsXml(XElement source)
        {

        }

        /// <summary>
        /// 辨識此群組參數值是否有修改發生。
        /// </summary>
        internal void InvokeDataChanged()
        {
            // The null check lets this be called when there are no subscribers or after Dispose.
            // Handlers receive null event args rather than EventArgs.Empty.
            if (OnDataChanged != null)
            {
                OnDataChanged(this, null);
            }
        }
    }
}
