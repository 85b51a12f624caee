/*
 * Exposes a PLC device's parameter set to the parameter editor, prepares it for download, and
 * carries it across a product series change or a file import. For download, the flattened
 * TotalParameter tree is filtered, sorted by the number in each Id, and packed into ParameterData
 * by address, with each value encoded according to its ParameterType and FieldType. For a series
 * change, CloneSpecificData turns every parameter's Id and BufferValueText into an XElement
 * through PlcParameterCommonModel. RecoverSpecificData rebuilds that model on the new device and
 * writes each value back through HWConfigChangeSeries_ConvertingParameterData, which validates it
 * or falls back to the default. Import decrypts a parameter file, applies only the nodes whose
 * DeviceDescription matches this device, and raises Reset events so bound lists rebuild.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.DevExpressExtension.Grid;
using PelreLin.DIAStudio.Diagram;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.Network;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.Serialization;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.Parameter;
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Class that implements the virtual parameters needed for a plc device
    /// </summary>
    public partial class PlcParameterSetting : PlcNodeBase, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.ICredential, IDisposable, IPlcParameterSetting, PelreLin.DranoVel.Product.Interface.IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        #region 參數
        #region customer group name jump for device manager grouping
        /// <summary>
        /// Raised with a Reset action after a successful import, so customer group views reload
        /// their whole list instead of applying incremental changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;
        #endregion customer group name jump for device manager grouping
        #endregion 參數

        #region 專案轉檔參數記錄讀取/APPLY功能
        /// <summary>
        /// Static and created lazily on first read, so every PlcParameterSetting instance shares
        /// one dictionary and callers never see null.
        /// </summary>
        public static Dictionary<string, Dictionary<int, List<int>>> ProductParamRW_Dic
        {
            get
            {
                if (productParamRW_Dic == null)
                {
                    productParamRW_Dic = new Dictionary<string, Dictionary<int, List<int>>>();
                }
                return productParamRW_Dic;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether the Hidden Parameters Readonly.
        /// </summary>
        public virtual bool EnableHiddenParameter
        {
            get { return this.enableHiddenParameter; }
            set
            {
                // Events fire only on a real change. Both lists are reset because
                // GetGroupNamePathList passes EnableHiddenParameter through, so the visible groups
                // and parameters can differ after the switch.
                if (enableHiddenParameter != value)
                {
                    this.enableHiddenParameter = value;

                    // The events are typed as EventHandler. NotifyCollectionChangedEventArgs is
                    // accepted because it derives from EventArgs, and subscribers can cast it back
                    // to read the Reset action.
                    GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        public string DeviceName
        {
            get
            {
                return this.resource.DeviceName;
            }
        }

        /// <summary>
        /// These capability flags are constants, so the editor always shows both the maximum and
        /// minimum columns and always allows customer groups for this device.
        /// </summary>
        public bool IsMaxValueVisible
        {
            get
            {
                return true;
            }
        }

        public bool IsMinValueVisible
        {
            get
            {
                return true;
            }
        }

        public bool AllowSettingCustomerGroup
        {
            get
            {
                return true;
            }
        }
        #region PCSharpLabInterface
        /// <summary>
        /// Continuous update, download and upload are always reported as unavailable through these
        /// flags, whatever the device.
        /// </summary>
        public bool AllowUpdateContinuously
        {
            get
            {
                return false;
            }
        }

        public bool AllowDownload
        {
            get
            {
                return false;
            }
        }

        public bool AllowUpload
        {
            get
            {
                return false;
            }
        }

        public bool AllowWrite
        {
            get
            {
                // Write is allowed only when the product series is one of ProdSeries_DVP and the
                // product function is not SUPPORT_ECP_01. AllowRead applies the same rule.
                if (ProdSeries_DVP.Contains(this.resource.DeviceDescription.Product.ProdSeries) && this.resource.DeviceDescription.Product.ProductFunction != HWProductFunction.SUPPORT_ECP_01)
                    return true;
                else
                    return false;
            }
        }

        public bool AllowRead
        {
            get
            {
                if (ProdSeries_DVP.Contains(this.resource.DeviceDescription.Product.ProdSeries) && this.resource.DeviceDescription.Product.ProductFunction != HWProductFunction.SUPPORT_ECP_01)
                    return true;
                else
                    return false;
            }
        }

        public event EventHandler GroupListChanged;

        public event EventHandler ParametersListChanged;


        public event EventHandler DeviceMonitorStatusChanged;

        public event EventHandler AssociationChanging;

        public event EventHandler AssociationChanged;

        /// <summary>
        /// Builds the download image by flattening TotalParameter, optionally dropping read-only
        /// items, ordering them numerically by Id, and adding one typed entry per top-level
        /// PlcParameter at its Address. Any unsupported type or byte size throws out of the method,
        /// so no partial ParameterData is returned.
        /// </summary>
        public ParameterData GetParameterDataForCommunicationDownload(bool withReadonly)
        {
            ParameterData parameterData = new ParameterData();
            // The Ids reported by GetModuleParamNoInfo are put into a set so each entry can be
            // flagged cheaply as coming from a module.
            HashSet<string> moduleParamsID = new HashSet<string>(GetModuleParamNoInfo());

            List<IParameterItem> AllParameters = GetAllParameters(TotalParameter);
            if (withReadonly == false)
            {
                // With withReadonly false, read-only parameters are removed before sorting, so
                // they never reach ParameterData.
                AllParameters = AllParameters.Where(x => x.IsReadOnly == false).ToList();
            }

            // Orders by the number after the first '-', not by string, so "Param-9" (9) comes
            // before "Param-10" (10). A string comparison would put them the other way round.
            // Every Id needs a '-', because index 1 is read. A part that does not parse leaves 0
            // and sorts first, and "Param-500.3" parses as 500.3 under the invariant culture.
            AllParameters.Sort((x, y) =>
            {
                var id1 = x.Id.Split('-');
                var id2 = y.Id.Split('-');
                float f1 = 0;
                float f2 = 0;
                float.TryParse(s: id1[1], style: NumberStyles.Any, provider: CultureInfo.InvariantCulture, result: out f1);
                float.TryParse(s: id2[1], style: NumberStyles.Any, provider: CultureInfo.InvariantCulture, result: out f2);

                return f1.CompareTo(f2);
            });


            // Ids containing '.' are skipped, so only top-level parameters are written. Items that
            // are not PlcParameter are dropped by OfType.
            foreach (var __p in AllParameters.Where(x => !x.Id.Contains('.')).OfType<PlcParameter>())
            {
                // For MULTI_BIT_BOOL parents, SetAllBitParamToParentParamData runs before the
                // parent's BufferValue is read below, so anything it sets on the parent is
                // included in the download.
                if (__p.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.MULTI_BIT_BOOL)
                {
                    SetAllBitParamToParentParamData(__p, this);
                }

                bool isFromModule = moduleParamsID.Contains(__p.Id);
                switch (__p.ParameterType)
                {
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Byte:
                        // Byte parameters take one of three routes by Size. A Size of 1 is a
                        // single byte. A positive even Size is a byte string padded or cut to that
                        // Size. Any other Size (0, negative, or odd above 1, such as 3) throws
                        // FormatException.
                        if (__p.Size == 1)
                        {
                            parameterData.Add(__p.Address, (byte)__p.BufferValue, isFromModule);
                        }
                        else if (__p.Size > 0 && (__p.Size) % 2 == 0)
                        {
                            byte[] value;
                            switch (__p.FieldType)
                            {
                                case PelreLin.DranoVel.Product.DescriptionFile.FieldType.TEXT:
                                    // TEXT uses UTF-16 little-endian, two bytes per character, so
                                    // "AB" becomes 4 bytes, and with Size 8 it is zero-padded to 8
                                    // below.
                                    value = Encoding.Unicode.GetBytes(__p.BufferValueText.ToString());
                                    break;
                                case PelreLin.DranoVel.Product.DescriptionFile.FieldType.FILE_NAME:
                                case PelreLin.DranoVel.Product.DescriptionFile.FieldType.UPLOAD_JS:
                                case PelreLin.DranoVel.Product.DescriptionFile.FieldType.FILE_TO_RAM:
                                    // File-related fields are sent as the ASCII bytes of the
                                    // Base64 form of the ASCII text, which grows the length by
                                    // about 4/3. For example, a 6-character name becomes 8 bytes.
                                    // Characters outside ASCII turn into '?' before encoding.
                                    value = Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes(__p.BufferValueText.ToString())));
                                    break;
                                default:
                                    value = Encoding.ASCII.GetBytes(__p.BufferValueText.ToString());
                                    break;
                            }

                            // Array.Resize pads with zero bytes when the encoded value is shorter
                            // than Size and silently cuts off the tail when it is longer, so the
                            // entry always has exactly Size bytes.
                            if (value.Length != __p.Size)
                            {
                                Array.Resize(ref value, __p.Size);
                            }

                            parameterData.Add(__p.Address, value, isFromModule);
                        }
                        else
                        {
                            throw new FormatException();
                        }

                        break;
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.UShort:
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.UInt16:
                        // Each numeric case casts BufferValue explicitly to the width its
                        // ParameterType names. The UShort/UInt16 and similar pairs are treated as
                        // synonyms.
                        parameterData.Add(__p.Address, (ushort)__p.BufferValue, isFromModule);
                        break;
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Short:
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Int16:
                        parameterData.Add(__p.Address, (short)__p.BufferValue, isFromModule);
                        break;
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.UInt:
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.UInt32:
                        parameterData.Add(__p.Address, (uint)__p.BufferValue, isFromModule);
                        break;
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Int:
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Int32:
                        parameterData.Add(__p.Address, (int)__p.BufferValue, isFromModule);
                        break;
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Float:
                        parameterData.Add(__p.Address, (float)__p.BufferValue, isFromModule);
                        break;
                    case PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Double:
                        parameterData.Add(__p.Address, (double)__p.BufferValue, isFromModule);
                        break;
                    default:
                        // A ParameterType without a case aborts the whole build rather than
                        // skipping the one parameter.
                        throw new NotImplementedException();
                }
            }

            return parameterData;
        }
        #endregion driver
        #region Conversion products data
        /// <summary>
        /// Returns null when element is null, when extraction fails, or when the model yields no
        /// XElement. Beyond the null check, element's content is not read, because the copy comes
        /// entirely from this device's current parameters.
        /// </summary>
        public XElement CloneSpecificData(XElement element)
        {
            // Converts parameter data of plc devices.
            XElement copy = null;

            PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcParameterCommonModel outExtractedData;
            if (element != null && HWConfigChangeSeries_ExtractConversionParameterData(out outExtractedData))
            {
                if (outExtractedData != null)
                {
                    copy = outExtractedData.TransferDataIntoXElement();
                }
            }
            return copy;
        }

        public void RecoverSpecificData(OldDeviceInfo oldDeviceInfo, XElement element)
        {
            // For a non-module device, recovery stops when DeviceOption reports that the old
            // series/type and the new one cannot be synchronized. Module devices skip this check
            // and always proceed.
            if (IsModuleDevice == false && DeviceOption.CanDeviceConfigureSynchronize(oldDeviceInfo.ProductSeries, oldDeviceInfo.ProductType, PlcResource.DeviceDescription.Product.ProdSeries, PlcResource.DeviceDescription.Product.ProdType) == false)
            {
                return;
            }

            if (element != null)
            {
                // The model is refilled from the saved XElement. Values are injected only when
                // that parse succeeds and yields at least one entry.
                var didi = new PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcParameterCommonModel();

                // Conversion to new product series related to upward combility span change
                IsUpwardCompatibleChanging = HWConfigChangeSeries_IsChangedFromAS100orAS200ToAS300(oldDeviceInfo.ProductSeries);

                // IsUpwardCompatibleChanging is set before injection because the conversion
                // routine branches on it to choose special values for function-card parameters.
                if (didi.RollbackDataFromXElement(element) && didi.Count > 0)

                {
                    this.HWConfigChangeSeries_InjectConversionParameterData(oldDeviceInfo, didi, IsUpwardCompatibleChanging);
                }
            }
        }
        #endregion

        #region HWConfigChangeSeries - 機種改版之參數轉換
        /// <summary>
        /// Walks every array in totalParameter and records each parameter's Id and BufferValueText
        /// in a new model. It returns true only when at least one pair was collected. Any
        /// exception, including an item that is not a PlcParameter in the foreach cast, is logged,
        /// and the method then reports false with a null model.
        /// </summary>
        public bool HWConfigChangeSeries_ExtractConversionParameterData(out PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcParameterCommonModel outExtractedData)
        {
            bool isOK = false;
            outExtractedData = null;
            try
            {
                if (this.totalParameter != null)
                {
                    outExtractedData = new PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcParameterCommonModel();

                    foreach (var item001 in this.totalParameter)
                    {
                        IParameterItem[] v = item001.Value;
                        if (v != null)
                        {
                            foreach (PlcParameter p002 in v)
                            {
                                if (p002 != null)
                                {
                                    string paramId = p002.Id;
                                    string paramValueText = p002.BufferValueText;
                                    outExtractedData.AddData(paramId, paramValueText);
                                }
                            }
                        }
                    }
                }

                // When totalParameter is null the model is never created, so this check throws and
                // the catch turns the result into false.
                if (outExtractedData.Count > 0)
                {
                    isOK = true;
                }
            }
            catch (Exception ex)
            {
                isOK = false;
                outExtractedData = null;
                LogService.Warn("The " + "PlcParameterSetting" + " of device [" + this.ProductType + "] "
                                + "HWConfigChangeSeries_ExtractConversionParameterData(): " + ex);
            }
            return isOK;
        }

        /// <summary>
        /// Applies saved values one Id at a time. The result is true whenever a non-empty model was
        /// processed without an exception, even if some Ids had no matching parameter. It is false
        /// for null or empty data, or when an exception is logged.
        /// </summary>
        public bool HWConfigChangeSeries_InjectConversionParameterData(OldDeviceInfo oldDeviceInfo, PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcParameterCommonModel injectedData, bool isUpwardCompatibleChanging)
        {
            bool isOK = false;
            string failedIDs = string.Empty;

            bool isToSynchronizeAS03 = false;
            // The flag is set only when crossing between AS1/AS2 and AS3 in either direction,
            // judged by substrings of the old and current ProductType.
            if (oldDeviceInfo.ProductType.Contains("AS2") || oldDeviceInfo.ProductType.Contains("AS1"))
            {
                if (this.ProductType.Contains("AS3"))
                {
                    isToSynchronizeAS03 = true;
                }
            }
            if (oldDeviceInfo.ProductType.Contains("AS3"))
            {
                if (this.ProductType.Contains("AS2") || this.ProductType.Contains("AS1"))
                {
                    isToSynchronizeAS03 = true;
                }
            }
            try
            {
                if (injectedData != null && injectedData.Count > 0)
                {
                    foreach (var item002 in injectedData.GetDataDict())
                    {
                        string targetId = item002.Key;
                        string targetValueText = item002.Value;
                        // In that case, Ids containing Param-500 to Param-503 keep the new
                        // device's values. Because the test is Contains, bit items such as
                        // "Param-500.1" are skipped as well.
                        if (isToSynchronizeAS03 == true//Required for conversion of AS2 parameters to AS3
                            && (targetId.Contains("Param-500")
                            || targetId.Contains("Param-501")
                            || targetId.Contains("Param-502")
                            || targetId.Contains("Param-503")))
                        {
                            continue;
                        }
                        if (this.HWConfigChangeSeries_ConvertingParameterData(targetId, targetValueText, isUpwardCompatibleChanging) == false)
                        {
                            failedIDs += "\n" + targetId;
                        }
                    }

                    isOK = true;
                }
            }
            catch (Exception ex)
            {
                isOK = false;
                LogService.Warn("The " + "PlcParameterSetting" + " of device [" + this.ProductType + "] "
                                + "HWConfigChangeSeries_InjectConversionParameterData(): " + ex);
            }

            return isOK;
        }

        /// <summary>
        /// True only when the old series is AS100 or AS200 and this device's series is AS300, which
        /// is the one direction treated as upward-compatible.
        /// </summary>
        private bool HWConfigChangeSeries_IsChangedFromAS100orAS200ToAS300(string fromProductSeries)
        {
            // the target is AS300, because it could be upward compatibility.
            string toProductSeries = this.PlcResource.DeviceDescription.Product.ProdSeries;
            return (DeviceOption.IsAs100Series(fromProductSeries) || DeviceOption.IsAs200Series(fromProductSeries)) &&
                   DeviceOption.IsAs300Series(toProductSeries);
        }

        /// <summary>
        /// Writes one saved value into the matching parameter. The result is false only when the Id
        /// is empty or no parameter is found. Position-control parameters are left as they are but
        /// still count as converted.
        /// </summary>
        private bool HWConfigChangeSeries_ConvertingParameterData(string targetId, string targetValueText, bool isUpwardCompatibleChanging)
        {
            bool isOK = false;

            if (string.IsNullOrEmpty(targetId) == false)
            {
                // The lookup passes isDdfId false, so targetId must already carry the "Param-"
                // prefix used by TotalParameter.
                PelreLin.DranoVel.Plc.Function.Parameter.PlcParameter parameter = this.GetParameterById(targetId, false) as PelreLin.DranoVel.Plc.Function.Parameter.PlcParameter;
                if (parameter != null)
                {
                    if (PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcConditionalParametersHelper.IsPosCtrlParam(parameter.Id) == false)
                    {
                        if (isUpwardCompatibleChanging)
                        {
                            // During an upward-compatible change, the function card 2 detect-mode
                            // parameter ignores the saved value and is set to the combobox key
                            // whose item value prints as "1".
                            if (PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcConditionalParametersHelper.IsFuncCard2DetectModeParam(parameter.Id))
                            {
                                Dictionary<string, object> templateItem = parameter.ComboboxItem;
                                if (templateItem != null && templateItem.Count > 0)
                                {
                                    KeyValuePair<string, object> findTarget = templateItem
                                                                              .FirstOrDefault(delegate (KeyValuePair<string, object> x)
                                    {
                                        // Combobox values are compared by their ToString text, so
                                        // an enum value matches by the number it prints as.
                                        return x.Value.ToString() == "1"; // input value is as enum
                                    });
                                    string targetValueTextSpecial = findTarget.Key;
                                    parameter.BufferValueText = targetValueTextSpecial;
                                }
                            }
                            else
                            if (PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcConditionalParametersHelper.IsFuncCard2ManualSelectCardParam(parameter.Id))
                            {
                                Dictionary<string, object> templateItem = parameter.ComboboxItem;
                                if (templateItem != null && templateItem.Count > 0)
                                {
                                    KeyValuePair<string, object> findTarget = templateItem
                                                                              .FirstOrDefault(delegate (KeyValuePair<string, object> x)
                                    {
                                        return x.Value.ToString() == "6"; // input value is as enum
                                    });
                                    string targetValueTextSpecial = findTarget.Key;
                                    parameter.BufferValueText = targetValueTextSpecial;
                                }
                            }
                            else
                            if (ParametersUnitLib.VerifyValueTextToTarget(parameter, targetValueText) == false)
                            {
                                parameter.BufferValueText = parameter.DefaultValueText;
                            }
                            else
                            {
                                parameter.BufferValueText = targetValueText;
                            }
                        }
                        else
                        {
                            // Without an upward-compatible change there are no special cases: the
                            // value is validated, and it falls back to the default when rejected.
                            if (ParametersUnitLib.VerifyValueTextToTarget(parameter, targetValueText) == false)
                            {
                                parameter.BufferValueText = parameter.DefaultValueText;
                            }
                            else
                            {
                                parameter.BufferValueText = targetValueText;
                            }
                        }
                    }
                    isOK = true;
                }
            }
            return isOK;
        }
        #endregion HWConfigChangeSeries - 機種改版之參數轉換

        /// <summary>
        /// Gets a collection of group name paths
        /// </summary>
        /// <returns></returns>
        public List<string> GetGroupNamePathList()
        {
            // Group names are computed from TotalParameter with the hidden-parameter setting, so
            // the result depends on EnableHiddenParameter at call time.
            return ParametersUnitLib.GetGroupNameList(this.TotalParameter, this.EnableHiddenParameter, Groups);
        }

        /// <summary>
        /// Gets the group by name path.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public IParameterGroup GetGroupbyNamePath(string groupName)
        {
            return ParametersUnitLib.GetGroupbyName(groupName, this.Groups);
        }

        /// <summary>
        /// Gets the ParamItem List by name.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public List<IParameterItem> GetParametersbyGroupNamePath(string groupName)
        {
            return ParametersUnitLib.GetParametersbyGroupName(groupName, this.TotalParameter);
        }

        /// <summary>
        /// Gets the parameters wsource by param id.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="isDdfId">Becomes true if the input parameterId is ddf id</param>
        /// <returns></returns>
        public IParameterItem GetParameterById(string parameterId, bool isDdfId = false)
        {
            // A DDF id is turned into the internal form by adding the prefix, so "123" is looked
            // up as "Param-123".
            if (isDdfId)
                parameterId = "Param-" + parameterId;

            return ParametersUnitLib.GetParameterById(parameterId, this.TotalParameter);
        }

        /// <summary>
        /// Gets the customer group names list.
        /// </summary>
        /// <returns></returns>
        public List<string> GetCustomerGroupNameList()
        {
            // Customer groups come from customerParameterGroup, which is separate from the product
            // groups in Groups.
            return ParametersUnitLib.GetCustomerGroupNameList(this.customerParameterGroup);
        }

        /// <summary>
        /// Gets the customer group source by name.
        /// </summary>
        /// <param name="groupId">The id of customer's group</param>
        /// <returns></returns>
        public ParameterCustomerGroup GetCustomerGroupbyName(string groupId)
        {
            return ParametersUnitLib.GetCustomerGroupbyName(groupId, this.customerParameterGroup);
        }

        /// <summary>
        /// Gets all parameters
        /// </summary>
        /// <param name="parametersUnit">The parameters unit.</param>
        /// <returns></returns>
        public List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit)
        {
            return ParametersUnitLib.GetAllParameters(parametersUnit);
        }

        /// <summary>
        /// Gets all parameters of the given dictionary.
        /// </summary>
        /// <param name="totalParameter">The parameters by product code.</param>
        /// <returns></returns>
        public List<IParameterItem> GetAllParameters(Dictionary<string, IParameterItem[]> totalParameter)
        {
            List<IParameterItem> allParameters = new List<IParameterItem>();

            foreach (KeyValuePair<string, IParameterItem[]> item in totalParameter)
            {
                foreach (IParameterItem para in item.Value.ToList())
                {
                    allParameters.Add(para);
                }
            }
            return allParameters;
        }

        /// <summary>
        /// The base GetValue and SetValue return an empty result without touching any item. Derived
        /// classes can override them.
        /// </summary>
        public virtual Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item)
        {
            return new Dictionary<IParameterItem, bool>();
        }

        public virtual Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item)
        {
            return new Dictionary<IParameterItem, bool>();
        }

        #region PCSharpLabInterface.ParameterImportExport
        /// <summary>
        /// Asks the user for a .diapar file, decrypts it as XML, and checks each NODE_NAME node's
        /// ProductCode, ProductClass and CurrentVersion against this device. Matching nodes are
        /// parsed and the lists are reset. Every node adds its own info or error entry, so a file
        /// with several nodes can report both. If the dialog is cancelled or the file does not
        /// exist, nothing happens.
        /// </summary>
        public void ImportParameters()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                string filterString = string.Format("Parameter files|*{0}", ".diapar");
                openFileDialog.Filter = filterString;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string fileName = openFileDialog.FileName;
                    if (Path.HasExtension(fileName) == false)
                    {
                        // A chosen name without an extension gets ".par" appended before the
                        // existence check.
                        fileName = fileName + ".par";
                    }

                    if (PelreLin.DranoVel.IO.File.IsExist_File(fileName) == true)
                    {
                        var xfile = CryptionService.DecryptXml(fileName, null);
                        var xmlNodes = xfile.Descendants(NODE_NAME);

                        foreach (var node in xmlNodes)
                        {
                            // A node without a DeviceDescription element makes the attribute reads
                            // throw, and the catch reports the file as inappropriate.
                            var declNode = node.Element("DeviceDescription");
                            var inputProductCode = declNode.Attribute("ProductCode")?.Value;
                            var inputClassCode = declNode.Attribute("ProductClass")?.Value;
                            var inputVersion = declNode.Attribute("CurrentVersion")?.Value;

                            if ((inputProductCode == this.PlcResource.DeviceDescription.Product.ProdCode) &&
                            (inputClassCode == this.PlcResource.DeviceDescription.Product.ProdClassCode) &&
                            (inputVersion == this.PlcResource.DeviceDescription.CurrentVersion))
                            {
                                // ParserXml loads the values before the Reset events fire, so
                                // listeners reload data that has already been updated.
                                ParserXml(node);
                                this.CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                ErrorListManager.AddItem(ErrorListType.CheckResult, ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"), UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, "", null, null, null, null);
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.CheckResult);
                            }
                            else
                            {
                                ErrorListManager.AddItem(ErrorListType.CheckResult, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, "", null, null, null, null);
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.CheckResult);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorListManager.AddItem(ErrorListType.CheckResult, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, "", null, null, null, null);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.CheckResult);
                LogService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Same import as ImportParameters, but it reports through its return value instead of the
        /// error list. It returns null when the dialog is cancelled. Otherwise the match of the
        /// last node processed decides true or false, because result is overwritten for each node.
        /// A missing file, no nodes, or an exception give false.
        /// </summary>
        public bool? ImportParametersWithDialogResult()
        {
            bool? result = false;
            {
                try
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    string filterString = string.Format("Parameter files|*{0}", ".diapar");
                    openFileDialog.Filter = filterString;
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string fileName = openFileDialog.FileName;
                        if (Path.HasExtension(fileName) == false)
                        {
                            fileName = fileName + ".par";
                        }

                        if (PelreLin.DranoVel.IO.File.IsExist_File(fileName) == true)
                        {
                            var xfile = CryptionService.DecryptXml(fileName, null);
                            var xmlNodes = xfile.Descendants(NODE_NAME);

                            foreach (var node in xmlNodes)
                            {
                                var declNode = node.Element("DeviceDescription");

                                var inputProductCode = declNode.Attribute("ProductCode")?.Value;
                                var inputClassCode = declNode.Attribute("ProductClass")?.Value;
                                var inputVersion = declNode.Attribute("CurrentVersion")?.Value;

                                if ((inputProductCode == this.PlcResource.DeviceDescription.Product.ProdCode) &&
                                (inputClassCode == this.PlcResource.DeviceDescription.Product.ProdClassCode) &&
                                (inputVersion == this.PlcResource.DeviceDescription.CurrentVersion))
                                {
                                    ParserXml(node);
                                    this.CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                    GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                    ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                    result = true;
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                    else result = null;
                    return result;
                }
                catch (Exception ex)
                {
                    LogService.Error(ex.Message);
                    result = false;
                    return result;
                }
            }
        }

        /// <summary>
        /// A get-only auto-property, so it can be assigned only during construction.
        /// </summary>
        public bool IsDeviceBeginMonitor
        {
            get;
        }
        #endregion PCSharpLabInterface.ParameterImportExport

        #region PCSharpLabInterface.ErrorListManager
        /// <summary>
        /// ImportParameters writes its messages through this manager, so it has to be assigned
        /// before import is used.
        /// </summary>
        public IErrorListManager ErrorListManager { get; set; }
        #endregion PCSharpLabInterface.ErrorListManager

        #region PCSharpLabInterface.ElectronicCamNeedUpdateData
        public bool NeedUpdateAllParams
        {
            get
            {
                return false;
            }
        }
        #endregion PCSharpLabInterface.ElectronicCamNeedUpdateData

        #region PCSharpLabInterface.ParameterOL

        /// <summary>
        /// Buffered values are editable only while the device is offline.
        /// </summary>
        public bool IsBufferValueEnable
        {
            get
            {
                return !this.IsOnline;
            }
        }

        #endregion PCSharpLabInterface.ParameterOL
    }
}
