/*
 * Hosts the axis pool manager for the Quamevik machine's axis settings. The constructor creates a
 * DevicePackageAxis, finds the axis DDF path, loads the default axis config XML from the
 * application's Data/Sys/Axis folder, and builds the manager through the package. It then attaches
 * this object's private methods to the manager's app-implementation events. Through those events
 * the manager calls back here to check and suggest identifier names, read variable addresses,
 * fetch the servo-device list and map device GUIDs to position codes. The owner keeps the servo
 * devices and hardware axes current through the public mapping methods and UpdateHWAxes, and saves
 * or restores axis data with SaveXml and LoadXml. Dispose detaches the same handlers and disposes
 * the package.
 */
using PelreLin.Component.Common.Utils.Interface;
using Path = System.IO.Path;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model.AppImpInterface;
using PelreLin.Component.Motion.Axis.Model.DataChangedAction;
using PelreLin.Component.Motion.Axis.Model.EnumDef;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.ComponentContainer;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    /// <summary>
    /// 机台轴資源物件
    /// </summary>
    public class QuamevikAxisComponentResource : IDisposable
    {
        /// <summary>
        /// 機台名稱
        /// </summary>
        private const string MACHINE_NAME_QUAMEVIK = "QUAMEVIK";

        /// <summary>
        /// Resource 路徑的Key
        /// </summary>
        private const string KEY_MOTIONRESOURCE = "MotionResource";

        /// <summary>
        /// Axis設定的Key
        /// </summary>
        private const string KEY_AXIS = "Axis";

        /// <summary>
        /// MSX軸配置XML設定檔
        /// </summary>
        private const string KEY_QUAMEVIK_AXISCONFIG_XML = "QUAMEVIK_AxisConfig.xml";

        /// <summary>
        /// Axis的DDF名稱
        /// </summary>
        private const string KEY_QUAMEVIK_AXIS_DDF_NAME = "0010000006010000";

        /// <summary>
        /// 軸資源
        /// </summary>
        private IQuamevikAxisSettingResource axisResource;

        /// <summary>
        /// 此物件提供Function相關資訊
        /// </summary>
        private IBasicUIProvider basicUIProvider;

        /// <summary>
        /// 軸pool Manager
        /// </summary>
        private IAxisPoolManager axisPoolManager;

        /// <summary>
        /// 物理軸查詢邏輯
        /// </summary>
        private PhysicalAxisSearchLogic PhysicalAxisSearchLogic;

        /// <summary>
        /// 軸配置檔XML文字字串
        /// </summary>
        private string defaultAxisConfigPath;

        /// <summary>
        /// 軸參數屬性變更事件委派
        /// </summary>
        public Func<IAxisSetting, CornerAxisType, bool> AxisDataPropertyChangedEvent;

        /// <summary>
        /// 是否已釋放資源
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// 軸功能物件
        /// </summary>
        private IList<IServoDevice> servoeDevice = new List<IServoDevice> { };

        /// <summary>
        /// 軸功能物件
        /// </summary>
        private ObservableCollection<IAxis> hWAxes = new ObservableCollection<IAxis> { };


        public IBasicUIProvider BasicUIProvider
        {
            get
            {
                // Created on first access only. Any later access returns the same instance.
                if (basicUIProvider == null)
                {
                    // DeviceName is copied once, at first access. A device name that changes later
                    // does not reach the provider.
                    basicUIProvider = new BasicUIProvider()
                    {
                        MessageArg_DeviceName = this.axisResource.DeviceName,
                        MessageArg_FunctionName = "AxisSetting"
                    };
                }

                return basicUIProvider;
            }
        }

        /// <summary>
        /// 軸設定相關Package物件
        /// </summary>
        public PelreLin.Designer.Application.Package.Axis.DevicePackageAxis AxisPackage { get; private set; }


        #region IDisposable成員
        /// <summary>
        /// 內部釋放物件資源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second call, so handlers are removed and the package is disposed at
            // most once.
            if (!this.disposedValue)
            {



                // Removes exactly the handlers that CreateAxisPoolManager added. A handler left
                // attached would keep this object reachable from the manager, which could still
                // call back into it after disposal.
                if (this.axisPoolManager.AppImpFuncObj != null)
                {

                    var appImpIdentifeCheckEventHandler = this.axisPoolManager.AppImpFuncObj as IAppImpIdentifeCheck_EventHandler;
                    if (appImpIdentifeCheckEventHandler != null)
                    {
                        appImpIdentifeCheckEventHandler.IsIdentifierNameRuleValidEvent -= this.IsIdentifierNameRuleValid;
                        appImpIdentifeCheckEventHandler.IsIdentifierNameRepeatEvent -= this.IsIdentifierNameRepeat;
                        appImpIdentifeCheckEventHandler.IsIdentifierModifyValidEvent -= this.IsIdentifierModifyValid;
                        appImpIdentifeCheckEventHandler.GetIdentifierRegularExpressionEvent -= this.IdentifierCheckerHandler_GetIdentifierRegularExpression_EventHandler;

                    }


                    var iAppImpServoDeviceInformationEventHandler = this.axisPoolManager.AppImpFuncObj as IAppImpServoDeviceInformation_EventHandler;
                    if ((iAppImpServoDeviceInformationEventHandler != null) && (this.axisPoolManager != null))
                    {
                        iAppImpServoDeviceInformationEventHandler.GetServoDeviceIoMappingEvent -= this.GetServoeDeviceIoMapping;
                    }

                    var appimpObj = this.axisPoolManager.AppImpFuncObj as AxisAppImpFuncObjectCorner;
                    if (appimpObj != null)
                    {
                        appimpObj.GetDeviceGuidMappingDeviceIdDictionaryEvent -= this.GetDeviceGuidMappingDeviceIdDictionary;
                        appimpObj.GetSpecifyDataTypeIdentifierSuggestedListEvent -= this.GetSpecifyDataTypeIdentifierSuggestedListEvent;
                        appimpObj.ShowDataTypeIdentifierSelectedViewEvent -= this.ShowDataTypeIdentifierSelectedViewEvent;
                        appimpObj.IsEncoderAxisIdentifierFullNameValidEvent -= this.IsEncoderAxisIdentifierFullNameValidEvent;
                        appimpObj.GetAddresAsciiByIdentifierFullNameEvent -= this.GetAddresAsciiByIdentifierFullNameEvent;
                    }

                    var appImpDataChange = this.axisPoolManager.AppImpFuncObj as IAppImpDataChangedEventHandler;
                    if (appImpDataChange != null)
                    {
                        appImpDataChange.InformDataChangeEvent -= this.ComponentDataChanged;
                    }

                }

                // The package is disposed only after the handlers are detached. Once AxisPackage
                // is null, the servo-mapping methods that read AxisPackage.Manager can no longer
                // be used.
                this.AxisPackage.Dispose();
                this.AxisPackage = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 主釋放物件資源
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 Dispose(bool disposing) 多載中
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="axisResource"></param>
        public QuamevikAxisComponentResource(IQuamevikAxisSettingResource axisResource)
        {
            // The order matters. axisResource must be set and AxisPackage created before
            // CreateAxisPoolManager runs, because that method calls AxisPackage.CreateManager and
            // the attached handlers read axisResource.
            this.axisResource = axisResource;
            this.AxisPackage = new PelreLin.Designer.Application.Package.Axis.DevicePackageAxis();
            this.axisPoolManager = this.CreateAxisPoolManager();
            // Builds the search logic that GetSpecifyDataTypeIdentifierSuggestedListEvent uses to
            // match typed prefixes.
            PhysicalAxisSearchLogic = new PhysicalAxisSearchLogic(axisResource.IntelliSenseFunction, Guid.Empty);
        }

        /// <summary>
        /// 建立axis pool manage
        /// </summary>
        /// <returns></returns>
        private IAxisPoolManager CreateAxisPoolManager()
        {
            IAxisPoolManager result = null;
            string file;
            // The success flag of the lookup is discarded. Only the out path is used, and a
            // missing file is reported by the check below.
            DdfManager.TryGetDdfFilePath(KEY_QUAMEVIK_AXIS_DDF_NAME, out file, out _);


            // A missing DDF file is only logged as a warning, and construction goes on with the
            // same path.
            if (!System.IO.File.Exists(file))
            {
                LogService.Warn($"File is not existed. {file}");
            }

            string axisConfigInitPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sys", KEY_AXIS, KEY_QUAMEVIK_AXISCONFIG_XML);
            // This check only logs a warning. XElement.Load on the next lines still throws if the
            // config file is absent, so the constructor fails in that case.
            if (!System.IO.File.Exists(axisConfigInitPath))
            {
                LogService.Warn($"File is not existed. {axisConfigInitPath}");
            }

            // Loads Data/Sys/Axis/QUAMEVIK_AxisConfig.xml under the application base directory and
            // serializes it back to a string. Despite its name, defaultAxisConfigPath ends up
            // holding XML text, not a path.
            var axisConfgXML = XElement.Load(axisConfigInitPath);
            StringWriter axisConfgXMLSW = new StringWriter();

            XmlTextWriter xmlEditor = new XmlTextWriter(axisConfgXMLSW);
            axisConfgXML.WriteTo(xmlEditor);
            this.defaultAxisConfigPath = axisConfgXMLSW.ToString();

            // The manager receives the machine name, the DDF path and the config XML as text, not
            // as a file path.
            result = this.AxisPackage.CreateManager(MACHINE_NAME_QUAMEVIK, file, this.defaultAxisConfigPath);

            // Every subscription added here must have a matching removal in Dispose(bool). When a
            // cast fails, that group of handlers is silently skipped.
            if (result.AppImpFuncObj != null)
            {
                var appImpIdentifeCheckEventHandler = result.AppImpFuncObj as IAppImpIdentifeCheck_EventHandler;
                if (appImpIdentifeCheckEventHandler != null)
                {
                    appImpIdentifeCheckEventHandler.IsIdentifierNameRuleValidEvent += this.IsIdentifierNameRuleValid;
                    appImpIdentifeCheckEventHandler.IsIdentifierNameRepeatEvent += this.IsIdentifierNameRepeat;
                    appImpIdentifeCheckEventHandler.IsIdentifierModifyValidEvent += this.IsIdentifierModifyValid;
                    appImpIdentifeCheckEventHandler.GetIdentifierRegularExpressionEvent += this.IdentifierCheckerHandler_GetIdentifierRegularExpression_EventHandler;

                }

                var iAppImpServoDeviceInformationEventHandler = result.AppImpFuncObj as IAppImpServoDeviceInformation_EventHandler;
                if ((iAppImpServoDeviceInformationEventHandler != null) && (result != null))
                {
                    // The manager pulls the live servo-device list through this callback whenever
                    // it needs it.
                    iAppImpServoDeviceInformationEventHandler.GetServoDeviceIoMappingEvent += this.GetServoeDeviceIoMapping;
                }

                var appimpObj = result.AppImpFuncObj as AxisAppImpFuncObjectCorner;
                if (appimpObj != null)
                {
                    appimpObj.GetDeviceGuidMappingDeviceIdDictionaryEvent += this.GetDeviceGuidMappingDeviceIdDictionary;
                    appimpObj.GetSpecifyDataTypeIdentifierSuggestedListEvent += this.GetSpecifyDataTypeIdentifierSuggestedListEvent;
                    appimpObj.ShowDataTypeIdentifierSelectedViewEvent += this.ShowDataTypeIdentifierSelectedViewEvent;
                    appimpObj.IsEncoderAxisIdentifierFullNameValidEvent += this.IsEncoderAxisIdentifierFullNameValidEvent;
                    appimpObj.GetAddresAsciiByIdentifierFullNameEvent += this.GetAddresAsciiByIdentifierFullNameEvent;
                }

                var appImpDataChange = result.AppImpFuncObj as IAppImpDataChangedEventHandler;
                if (appImpDataChange != null)
                {
                    // Data-change notifications from the manager come back through
                    // ComponentDataChanged.
                    appImpDataChange.InformDataChangeEvent += this.ComponentDataChanged;
                }

            }


            return result;
        }


        /// <summary>
        /// 當元件參數資料被變更時
        /// </summary>
        /// <param name="obj"></param>
        private void ComponentDataChanged(IDataChangeAction obj)
        {
            // Only axis-setting type changes are handled. Every other IDataChangeAction is
            // ignored.
            var isType = obj as AxisSettingTypeChanged;
            if (isType != null)
            {
                IAxisSetting axisSetting = isType.GetAxisSetting();
                // The Corner axis type (ac/dc/pers/pulse) is resolved before the action is
                // checked, so this lookup runs for every type-change notification.
                CornerAxisType cornerAxisType = (axisPoolManager.APIFuncObj as ApiFuncObjectCorner).GetAxisSettingType(axisSetting as AxisSettingCorner);

                switch (isType.GetAction())
                {
                    case AxisActionType.Update:

                        // Only Update actions reach subscribers. The bool the delegate returns is
                        // not used, and nothing is raised when no one has subscribed.
                        AxisDataPropertyChangedEvent?.Invoke(axisSetting, cornerAxisType);
                        break;
                    default:
                        break;
                }

            }
        }

        #region AxisAppImpFuncObjectCorner

        /// <summary>
        /// 取得自訂變量Ascii字串
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        private string GetAddresAsciiByIdentifierFullNameEvent(string fullName)
        {
            BaseType varType;
            // Both strings start empty, so a failed lookup or an empty address returns an empty
            // string.
            string asciiText = string.Empty, strText = string.Empty;
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();


            try
            {

                // The lookup covers local and global scope with a null first argument. asciiText
                // receives the variable's address text.
                if (axisResource.ProgrammingProjectFunction.VarAddressManager.TryGetVarAddressInLocalAndGlobalScope(null, fullName, out asciiText, out varType))
                {
                    if (!string.IsNullOrEmpty(asciiText))
                    {
                        // Each ASCII byte is written in uppercase hex with no padding. For
                        // example, "AB" gives bytes 65 and 66, which become "41" and "42", so the
                        // result is "4142". A byte below 16 yields a single digit.
                        foreach (byte code in encoding.GetBytes(asciiText))
                        {
                            strText += code.ToString("X");
                        }
                    }
                }
            }
            catch (Exception)
            {

            }


            // Any exception is swallowed, and whatever text was built up to that point is
            // returned.
            return strText;
        }

        /// <summary>
        /// 判斷編碼器軸識別名稱是否合法
        /// </summary>
        /// <param name="dtypes"></param>
        /// <param name="fullName"></param>
        /// <returns></returns>
        private bool IsEncoderAxisIdentifierFullNameValidEvent(IEnumerable<DataTypeDef> dtypes, string fullName)
        {
            bool result = false;

            // A null or empty name is rejected before any project lookup.
            if (string.IsNullOrEmpty(fullName))
            {
                return result;
            }

            Variable var;
            // The name is valid exactly when the programming project resolves it to a variable.
            // The dtypes argument is not consulted.
            result = axisResource.ProgrammingProject.TryGetVarByName(fullName, out var, false);

            return result;
        }

        /// <summary>
        /// 開啟選擇器試圖
        /// </summary>
        /// <param name="axSetting"></param>
        /// <param name="dtypes"></param>
        private void ShowDataTypeIdentifierSelectedViewEvent(PelreLin.Component.Motion.Axis.Model.AxisSetting axSetting, IEnumerable<DataTypeDef> dtypes, string symbolFullName)
        {
        }

        /// <summary>在指定索引參數範圍顯示動態建議List</summary>
        /// <param name="prefix">資料索引文字</param>
        /// <param name="dtype">參數類型</param>
        /// <returns>建議List清單</returns>
        private IEnumerable<ISuggestedItem> GetSpecifyDataTypeIdentifierSuggestedListEvent(string prefix, IEnumerable<DataTypeDef> dtype)
        {
            // The prefix is trimmed and lowercased before matching. A null prefix throws
            // NullReferenceException here.
            prefix = prefix.Trim().ToLower();
            List<ISuggestedItem> finalSuggestedList = new List<ISuggestedItem>();
            List<ICompletionData> searchResultList = new List<ICompletionData>();

            // The dtype filter is not passed on, so the suggestions do not depend on the requested
            // data types.
            PhysicalAxisSearchLogic.TryGetMatchedItems(prefix, null, ref searchResultList);

            if (searchResultList != null && searchResultList.Any())
            {
                foreach (var item in searchResultList)
                {
                    // A completion type not listed below keeps the Variable icon.
                    ImgId imgId = ImgId.Variable;
                    switch (item.Type)
                    {
                        case CompletionDataType.Function:
                            imgId = ImgId.Function;
                            break;
                        case CompletionDataType.Variable:
                            imgId = ImgId.Variable;
                            break;
                        case CompletionDataType.FunctionBlock:
                            imgId = ImgId.FB;
                            break;
                        case CompletionDataType.Enumerator:
                            imgId = ImgId.Enumeration;
                            break;
                        case CompletionDataType.UDTExteneded:
                            imgId = ImgId.Udt;
                            break;
                        case CompletionDataType.UDTextenededArray:
                            imgId = ImgId.UdtArray;
                            break;
                        case CompletionDataType.Method:
                            imgId = ImgId.Method;
                            break;
                    }

                    // Each suggestion carries only an icon and the matched text. The third
                    // argument is always empty.
                    ISuggestedItem sugItem = new SuggestedItem(imgId, item.Text, string.Empty);

                    finalSuggestedList.Add(sugItem);
                }
            }

            return finalSuggestedList;
        }
        #endregion // AxisAppImpFuncObjectCorner


        /// <summary>
        /// Handles the CollectionChanged event of the ModuleList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void ModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;

                case NotifyCollectionChangedAction.Remove:
                    break;

                case NotifyCollectionChangedAction.Replace:
                    break;

                case NotifyCollectionChangedAction.Move:
                    break;

                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }







        #region AxisAppImpFuncObjectCorner

        /// <summary>
        /// 識別名稱檢查的正規表達式
        /// </summary>
        /// <returns></returns>
        private string IdentifierCheckerHandler_GetIdentifierRegularExpression_EventHandler()
        {
            // The pattern is a letter followed by up to 50 word characters. It has no anchors, so
            // how it is applied to a whole name depends on the caller.
            return @"([A-Za-z]{1})(\w{0,50})";
        }

        /// <summary>
        /// 判斷識別名稱是否合法
        /// </summary>
        /// <param name="varName">變數名稱</param>
        /// <returns>是否合法</returns>
        private bool IsIdentifierNameRuleValid(string varName)
        {
            // Names longer than 256 characters are rejected.
            int nameLength = 256;


            // The name is rejected if GetNameError returns any non-null message, if it exceeds the
            // length limit, if the keyword manager refuses it, or if it is empty. Only a name that
            // passes all four checks is valid.
            if (string.Compare(ValidationNameHelper.GetNameError(varName, 42), null) != 0 || varName.Length > nameLength || !axisResource.KeyWordManager.IsValidObjectName(varName) || string.IsNullOrEmpty(varName))
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// 判斷識別名稱是否重複
        /// </summary>
        /// <param name="varName">變數名稱</param>
        /// <returns>是否重複</returns>
        private bool IsIdentifierNameRepeat(string varName)
        {
            // The global variable manager returns a non-conflicting form of the normalized name.
            // When that form equals varName unchanged, the name is free. If normalization or
            // de-duplication alters it, the name is reported as repeated.
            if (axisResource.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(VariableUtility.NamingDashWhiteSpaceToUnderline(varName)) == varName)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 識別名稱的異動判斷檢查(改名、刪除是否合法)
        /// </summary>
        /// <param name="curVarName">變數名稱</param>
        /// <param name="modifyName">變數異動名稱</param>
        /// <returns>異動檢查結果</returns>
        private bool IsIdentifierModifyValid(string curVarName, string modifyName)
        {
            // A rename or delete is refused only when the target name is taken or altered by
            // normalization and also differs from the current name. Keeping the same name
            // therefore always passes.
            if (axisResource.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(VariableUtility.NamingDashWhiteSpaceToUnderline(modifyName)) != modifyName && curVarName != modifyName)
            {
                return false;
            }

            return true;
        }
        #endregion // AxisAppImpFuncObject



        /// <summary>
        /// 獲得Corner的軸資訊(ac/dc/pers/pulse)
        /// </summary>
        /// <param name="axisSetting"></param>
        /// <returns></returns>
        public CornerAxisType GetCornerAxisType(IAxisSetting axisSetting)
        {
            // Performs the same type lookup as ComponentDataChanged. It depends on the manager's
            // API object being an ApiFuncObjectCorner.
            return (this.axisPoolManager.APIFuncObj as ApiFuncObjectCorner).GetAxisSettingType(axisSetting as AxisSettingCorner);
        }

        #region 輪伺服裝置IO功能實作


        /// <summary>
        /// 设置ServoeDevice
        /// </summary>
        /// <param name="device"></param>
        public void SetServoeDeviceIoMapping(IServoDevice device)
        {
            // A null device is ignored and no change is signalled.
            if (device != null)
            {
                // No duplicate check is made here. If two devices share an IdentifierName, the
                // SingleOrDefault lookups in Remove and Replace throw InvalidOperationException.
                this.servoeDevice.Add(device);

                // After the list changes, the Corner API object is told the configured devices
                // changed, so axis assignments can be re-evaluated.
                var apiFuncObj = ((PelreLin.Component.Common.Utils.Interface.IComponentManager)this.AxisPackage.Manager).APIFuncObj as ApiFuncObjectCorner;
                if (apiFuncObj != null)
                {
                    apiFuncObj.ConfigDeviceHasBeenChanged();
                }
            }
        }

        /// <summary>
        /// A null collection is ignored and the previous axes are kept.
        /// </summary>
        public void UpdateHWAxes(ObservableCollection<IAxis> axes)
        {
            if(axes != null)
            {
                // The caller's collection is stored by reference, so later edits to it are seen by
                // GetDeviceGuidMappingDeviceIdDictionary.
                this.hWAxes = axes;
            }
        }

        /// <summary>
        /// 删除ServoeDevice
        /// </summary>
        /// <param name="identifierName"></param>
        public void RemoveServoeDeviceIoMapping(string identifierName)
        {
            // Matches on IdentifierName. An unknown name leaves the list untouched and signals
            // nothing.
            var device = servoeDevice
                .SingleOrDefault(r => r.IdentifierName == identifierName);

            if (device != null)
            {
                // Removal is followed by the same change notification that
                // SetServoeDeviceIoMapping sends.
                this.servoeDevice.Remove(device);

                var apiFuncObj = ((PelreLin.Component.Common.Utils.Interface.IComponentManager)this.AxisPackage.Manager).APIFuncObj as ApiFuncObjectCorner;
                if (apiFuncObj != null)
                {
                    apiFuncObj.ConfigDeviceHasBeenChanged();
                }
            }
        }

        /// <summary>
        /// 修改ServoeDevice
        /// </summary>
        /// <param name="oldName">旧名</param>
        /// <param name="newDevice">新设备</param>
        /// <returns>成功否</returns>
        public bool ReplaceServoeDeviceIoMapping(string oldName, EtherCATServoDevice newDevice)
        {
            // The device to replace is found by its old identifier name.
            var devive = servoeDevice
                .SingleOrDefault(r => r.IdentifierName == oldName);

            if (devive != null)
            {
                // Only an existing EtherCAT servo device can be replaced. Any other device type
                // returns false.
                var compareDevive = devive as EtherCATServoDevice;
                if (compareDevive != null)
                {
                    int deviceIndex = servoeDevice.IndexOf(devive);

                    if (deviceIndex > -1)
                    {
                        // Inserting before removing keeps the list position. For example, with [A,
                        // B, C] and B replaced by N, the list becomes [A, N, B, C] and then [A, N,
                        // C]. No change notification is sent, so callers can follow up with
                        // UpdateServoeDeviceIoMapping.
                        servoeDevice.Insert(deviceIndex, newDevice);
                        servoeDevice.Remove(compareDevive);
                        return true;
                    }
                }
            }

            // Reached when the old name is not found or the device is not an EtherCATServoDevice.
            return false;
        }

        /// <summary>
        /// 執行軸關聯分配確認
        /// </summary>
        public void UpdateServoeDeviceIoMapping()
        {
            // Sends the device-change notification without altering the list, for example after
            // ReplaceServoeDeviceIoMapping.
            var apiFuncObj = ((PelreLin.Component.Common.Utils.Interface.IComponentManager)this.AxisPackage.Manager).APIFuncObj as ApiFuncObjectCorner;
            if (apiFuncObj != null)
            {
                apiFuncObj.ConfigDeviceHasBeenChanged();
            }
        }

        /// <summary>
        /// 取得ServoeDevice
        /// </summary>
        /// <returns>伺服输出设备列表</returns>
        private IEnumerable<PelreLin.Component.Motion.Axis.Model.ExternalDevice.IServoDevice> GetServoeDeviceIoMapping()
        {
            // Returns the live list, not a copy, so the manager sees later additions and removals.
            return servoeDevice;

        }

        /// <summary>
        /// 获取位置码
        /// </summary>
        /// <returns>设备GUID对应位置码的字典</returns>
        private Dictionary<string, ushort> GetDeviceGuidMappingDeviceIdDictionary(IEnumerable<string> guidList)
        {

            // Each GUID string in guidList becomes a key. A value of 0 means no position code was
            // found.
            Dictionary<string, ushort> dict = new Dictionary<string, ushort> { };
            QuamevikControllerResource res = axisResource as QuamevikControllerResource;
            // Returns an empty dictionary unless the resource is an QuamevikControllerResource with
            // EtherCAT enabled. Otherwise every id gets an entry. An invalid GUID string throws
            // FormatException, and a repeated id makes Add throw ArgumentException.
            if (res != null && res.EtherCAT.IsEnable)
            {
                foreach (string id in guidList)
                {
                    // The code stays 0 when no registered servo device has this GUID.
                    ushort code = 0;
                    Guid targetGuid = new Guid(id);
                    IServoDevice serDev = servoeDevice
                        .SingleOrDefault(r => r.GuidCode == targetGuid);

                    if (serDev != null)
                    {
                        string positionCode = res.EtherCAT.GetPositionCode(serDev.IdentifierName);
                        // With no EtherCAT position code, a hardware axis whose AxisDisplayName
                        // equals the device's IdentifierName is looked up, and its PositionCode is
                        // used when found.
                        if (string.IsNullOrEmpty(positionCode))
                        {
                            var convertSerialDevice = servoeDevice
                                .SingleOrDefault(r => r.GuidCode == targetGuid);

                            // The fallback match is on display name. More than one axis with the
                            // same display name makes SingleOrDefault throw.
                            var hwAxis = hWAxes
                                .SingleOrDefault(r => r.AxisDisplayName == convertSerialDevice.IdentifierName);
                            if (hwAxis != null)
                            {
                                code = (ushort)hwAxis.PositionCode;
                            }
                        }
                        else
                        {
                            // A position code of "1001" gives 1001. Text that is not a number, or
                            // a value above 65535 such as "70000", leaves the code at 0.
                            if (!ushort.TryParse(positionCode, out code))
                            {
                                code = 0;
                            }
                        }

                    }

                    // An entry is added for every id, even when the code stays 0.
                    dict.Add(id, code);
                }
            }

            return dict;
        }

        #endregion // 輪伺服裝置IO功能實作

        #region 軸Xml功能實作

        /// <summary>
        /// 取得XML設定內容
        /// </summary>
        /// <returns>包含所有軸資訊的XML</returns>
        public XElement SaveXml()
        {
            // The manager dumps its state as an XML string, which is parsed here. Malformed output
            // throws XmlException.
            return XElement.Parse(this.axisPoolManager.DumpSourceCodeToXML());
        }

        /// <summary>
        /// 依XML設定內容載入
        /// </summary>
        /// <param name="axisXml">軸XML設定檔</param>
        /// <returns>讀取是否成功</returns>
        public bool LoadXml(XElement axisXml)
        {
            bool loadResult = false;

            try
            {
                // MoveToContent skips to the root element, and ReadOuterXml then hands the manager
                // that whole element as text.
                XmlReader reader = axisXml.CreateReader();
                reader.MoveToContent();
                this.axisPoolManager.LoadSourcodeFromXml(reader.ReadOuterXml());
                loadResult = true;
            }
            catch (Exception ex)
            {
                // Any failure in reading or loading is swallowed, and loadResult remains false.
                ex.ToString();
            }

            // True only when LoadSourcodeFromXml returned without throwing.
            return loadResult;
        }

        #endregion // 軸Xml功能實作
    }
}
