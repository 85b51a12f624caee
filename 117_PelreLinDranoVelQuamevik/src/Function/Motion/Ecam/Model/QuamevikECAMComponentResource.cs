/*
 * Builds a cam package for the QUAMEVIK device, whose manager is configured from an XML file in
 * the application's Data\Sys\ECAM folder. The manager's identifier checks, servo IO lookup and
 * data change notices are answered by this object, which checks names against the device keyword
 * and global variable managers. Data change notices are sorted by action type into the control
 * point, tappet point and cam property callbacks. The remaining public methods are thin wrappers
 * over the package and manager for adding, importing, listing, saving and loading cam tables.
 * Dispose removes the same subscriptions before disposing the package.
 */
using PelreLin.Component.Common.Utils.Interface;
using File = System.IO.File;
using Path = System.IO.Path;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppImpInterface;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.ComponentContainer;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.Designer.Application.Package.ECam;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using System.Xml.Linq;
using System.Xml;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Model
{
    /// <summary>
    /// Owns one DevicePackageECam and the cam manager it creates for the QUAMEVIK device. Routes the
    /// manager's name checks and data change notices back into this object; Dispose detaches them
    /// again.
    /// </summary>
    public class QuamevikECAMComponentResource : IDisposable
    {
        /// <summary>
        /// Machine name passed to CreateManager together with the default configuration text.
        /// </summary>
        private const string MACHINE_NAME_QUAMEVIK = "QUAMEVIK";

        private const string KEY_MOTIONRESOURCE = "MotionResource";

        /// <summary>
        /// 默認設定檔儲存的資料夾名稱
        /// WorkPath\Data\Sys\ECAM
        /// </summary>
        private const string KEY_ECAM = "ECAM";

        /// <summary>
        /// File name joined to the application base directory in CreateDevicePackageECamManager.
        /// </summary>
        private const string KEY_QUAMEVIK_ECAMCONFIG_XML = "QUAMEVIK_ECamConfig.xml";

        private IQuamevikECAMResource ecamResource;

        private IBasicUIProvider basicUIProvider;

        /// <summary>
        /// Full XML text of the default configuration, kept as the string that was handed to the
        /// manager.
        /// </summary>
        private string ecamDefaultConfig;

        /// <summary>
        /// 控制點異動事件
        /// </summary>
        public Func<IECamData, bool> ControlPointChangedEvent;

        /// <summary>
        /// 凸輪點異動事件
        /// </summary>
        public Func<IECamData, bool> TappetPointChangedEvent;

        /// <summary>
        /// 凸輪資料異動事件
        /// </summary>
        public Func<IECamData, bool> ECamDataPropertyChangedEvent;

        #region 建構與解構
        /// <summary>
        /// DevicePackageECam must be assigned before the manager is created, because
        /// CreateDevicePackageECamManager calls its CreateManager. Undo and redo buttons are then
        /// hidden in the cam editor.
        /// </summary>
        public QuamevikECAMComponentResource(IQuamevikECAMResource ecamResource)
        {
            this.ecamResource = ecamResource;

            DevicePackageECam = new DevicePackageECam();
            EcamManager = CreateDevicePackageECamManager();
            this.EcamManager.Properties.CamEditorSettingProperties.IsRedoButtonVisible = false;
            this.EcamManager.Properties.CamEditorSettingProperties.IsUndoButtonVisible = false;
        }
        #endregion

        #region 內部變數

        /// <summary>
        /// ECAM基礎UI介面
        /// </summary>
        public IBasicUIProvider BasicUIProvider
        {
            // Created on first read. It captures the device name at that moment and does not
            // update if the device is renamed later.
            get
            {
                if (this.basicUIProvider == null)
                {
                    basicUIProvider = new BasicUIProvider()
                    {
                        MessageArg_DeviceName = ecamResource.DeviceName,
                        MessageArg_FunctionName = "E-CAM"
                    };
                }
                return this.basicUIProvider;
            }
        }

        public IECamManager EcamManager { get; private set; }
        public DevicePackageECam DevicePackageECam { get; private set; }

        private bool disposedValue;

        #endregion

        #region 公開函式
        /// <summary>
        /// 執行個案管理員新增ECAMData功能
        /// </summary>
        /// <param name="ecamData"></param>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        public bool AddECamData(out IECamData ecamData, out Control ctrl)
        {
            // On any exception the error is logged, both out values stay null, and the method
            // returns false.
            bool result = false;
            ecamData = null;
            ctrl = null;
            try
            {
                result = this.DevicePackageECam.AddECamData(out ecamData, out ctrl);
            }
            catch (Exception ex)
            {
                LogService.Error("QUAMEVIK ECAMComponentResource AddECamData Fail " + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Success is judged by whether the table count grew. For example, 3 tables before and 5
        /// after gives true, while 3 after gives false. Any exception also gives false.
        /// </summary>
        public bool ImportExistECamTable()
        {
            bool isSuccess = false;
            try
            {
                int cnt = GetECAMDatas().Count();
                this.DevicePackageECam.ImportExistECamTable(this.EcamManager);
                if (GetECAMDatas().Count() > cnt)
                {
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }

                return isSuccess;
            }
            catch (Exception )
            {
            }
            return isSuccess;
        }

        /// <summary>
        /// 執行個案管理員取得所有ECAMData功能
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IECamData> GetECAMDatas()
        {
            // Reads the tables through the package's Manager rather than the EcamManager property,
            // so the before and after counts in ImportExistECamTable come from the same source.
            return this.DevicePackageECam.Manager.GetECamDatas();
        }

        public XElement SaveXml()
        {
            // XElement.Parse throws if the manager's dump is not well-formed XML, so callers see
            // that exception.
            return XElement.Parse(this.EcamManager.DumpSourceCodeToXML());
        }
        public bool LoadXml(XElement ecamXml)
        {
            bool ok = false;
            try
            {
                var reader = ecamXml.CreateReader();
                // MoveToContent places the reader on the root element, so ReadOuterXml returns the
                // whole element, root included. Any exception during the load returns false.
                reader.MoveToContent();
                this.EcamManager.LoadSourcodeFromXml(reader.ReadOuterXml());
                ok = true;
                
            }
            catch (Exception)
            {
            }
            return ok;
        }

        public void SetModificationStatusFalse()
        {
            // Only an ECamAPIFuncObject can clear the modified flag; any other function object
            // leaves the status unchanged.
            var obj = (this.EcamManager as IComponentManager).APIFuncObj as ECamAPIFuncObject;
            if (obj != null)
            {
                obj.SetProjectModifiedToFalse();
            }
        }

        private IECamManager CreateDevicePackageECamManager()
        {
            IECamManager contrMgr;
            // Resolves to BaseDirectory\Data\Sys\ECAM\QUAMEVIK_ECamConfig.xml, whatever the current
            // working directory is.
            string xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sys", KEY_ECAM, KEY_QUAMEVIK_ECAMCONFIG_XML);
            if (!File.Exists(xmlPath))
                LogService.Warn("File is not existed. " + xmlPath);

            // The file is loaded and then written back out through an XmlTextWriter over a
            // StringWriter, which turns the element into the text form that CreateManager takes.
            var xml = XElement.Load(xmlPath);
            StringWriter sr = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sr);
            xml.WriteTo(xw);
            this.ecamDefaultConfig = sr.ToString();
            contrMgr = this.DevicePackageECam.CreateManager(MACHINE_NAME_QUAMEVIK, this.ecamDefaultConfig);
            // Handlers are attached only when the manager has an AppImpFuncObj. Each interface is
            // tested on its own, so the object can support any subset of them. The servo IO lookup
            // is attached only when the manager is also an IAxisPoolManager.
            if ((contrMgr as IComponentManager).AppImpFuncObj != null)
            {
                var appIdentifierHandler = ((contrMgr as IComponentManager).AppImpFuncObj as IAppImpIdentifeCheck_EventHandler);
                if (appIdentifierHandler != null)
                {
                    appIdentifierHandler.IsIdentifierNameRuleValidEvent += IsIdentifierNameRuleValid;
                    appIdentifierHandler.IsIdentifierNameRepeatEvent += IsIdentifierNameRepeat;
                    appIdentifierHandler.IsIdentifierModifyValidEvent += IsIdentifierModifyValid;
                    appIdentifierHandler.GetIdentifierRegularExpressionEvent += this.IdentifierCheckerHandler_GetIdentifierRegularExpression_EventHandler;
                }

                var hanndler = ((contrMgr as IComponentManager).AppImpFuncObj as IAppImpServoDeviceInformation_EventHandler);
                if (hanndler != null && contrMgr is IAxisPoolManager)
                {
                    hanndler.GetServoDeviceIoMappingEvent += GetEtherCATServoeDeviceIoMapping;
                }

                var dataChangedHandle = ((contrMgr as IComponentManager).AppImpFuncObj as IAppImpDataChangedEventHandler);
                if (dataChangedHandle != null)
                {
                    dataChangedHandle.InformDataChangeEvent += DataChangeEventHandler_InformDataChangeEventHandler;
                }

            }

            return contrMgr;
        }

        /// <summary>
        /// Notices that are not ECamDataChangeAction are ignored. Control point edits raise both
        /// the control point and tappet callbacks, tappet edits raise only the tappet callback, a
        /// period change raises only the property callback, and other actions raise nothing. The
        /// callbacks' return values are discarded.
        /// </summary>
        private void DataChangeEventHandler_InformDataChangeEventHandler(IDataChangeAction obj)
        {
            var eCamDataChangeAction = obj as ECamDataChangeAction;
            if (eCamDataChangeAction != null)
            {
                var eCamData = eCamDataChangeAction.GetECamData();
                switch (eCamDataChangeAction.GetAction())
                {
                    case ECamActionType.MoveControlPoint:
                    case ECamActionType.MoveControlPointXTimeAxis:
                    case ECamActionType.MoveControlPointYDistanceAxis:
                    case ECamActionType.MoveMultiControlPointMode1YDistanceAxis:
                    case ECamActionType.MoveMultiControlPointMode2YDistanceAxis:
                    case ECamActionType.MoveMultiControlPointMode3YDistanceAxis:
                    case ECamActionType.MoveMultiSelectControlPointMode1YDistanceAxis:
                    case ECamActionType.MoveMultiSelectControlPointMode1YDistanceAxisAndAddControlPoint:
                    case ECamActionType.MoveMultiSelectControlPointMode2YDistanceAxis:
                    case ECamActionType.MoveMultiSelectControlPointMode3YDistanceAxis:
                    case ECamActionType.ModifyControlPointValue:
                    case ECamActionType.ModifyControlPointType:
                    case ECamActionType.SmoothAllControlPoint:
                        this.ControlPointChangedEvent?.Invoke(eCamData);
                        this.TappetPointChangedEvent?.Invoke(eCamData);
                        break;
                    case ECamActionType.ModifyTappetPointType:
                    case ECamActionType.ModifyTappetPointValue:
                    case ECamActionType.MoveTappetPoint:
                    case ECamActionType.MoveTappetPointXTimeAxis:
                    case ECamActionType.MoveTappetPointYDistanceAxis:
                    case ECamActionType.MoveMultiTappetPointYDistanceAxis:
                    case ECamActionType.MoveMultiTappetPointXTimeAxis:
                        this.TappetPointChangedEvent?.Invoke(eCamData);
                        break;
                    case ECamActionType.ChangeECamDataPeriod:
                        this.ECamDataPropertyChangedEvent?.Invoke(eCamData);
                        break;
                }
            }
        }

        /// <summary>
        /// 變數名命名規則檢驗
        /// </summary>
        /// <returns></returns>
        private string IdentifierCheckerHandler_GetIdentifierRegularExpression_EventHandler()
        {
            // With no arguments, string.Format only turns the doubled braces into single ones,
            // giving ([A-Za-z]{1})(\w{0,50}): one letter followed by up to 50 word characters, for
            // example "Cam_1".
            return string.Format("([A-Za-z]{{1}})(\\w{{0,50}})");
        }

        /// <summary>
        /// 變數名稱命名規則檢驗
        /// </summary>
        /// <param name="varName"></param>
        /// <returns></returns>
        private bool IsIdentifierNameRuleValid(string varName)
        {
            // The name is rejected if the helper reports an error, if it is longer than 256
            // characters, if the keyword manager refuses it, or if it is empty. Otherwise it is
            // accepted.
            var maximumIdentifierLength = 256;
            //return true if validate ok
            if (ValidationNameHelper.GetNameError(varName, maximumIdentifierLength) != null ||
                varName.Length > maximumIdentifierLength ||
                !this.ecamResource.KeyWordManager.IsValidObjectName(varName) ||
                string.IsNullOrEmpty(varName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 檢驗名稱是否重複
        /// </summary>
        /// <param name="varName"></param>
        /// <returns></returns>
        private bool IsIdentifierNameRepeat(string varName)
        {
            // Dashes and whitespace are converted to underscores, and the global variable manager
            // is asked for a non-duplicate name. The name is reported as not repeated only when
            // the manager returns it unchanged.
            if (this.ecamResource.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(VariableUtility.NamingDashWhiteSpaceToUnderline(varName)) == varName)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 修改變數名稱是否有效
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="modifyName"></param>
        /// <returns></returns>
        private bool IsIdentifierModifyValid(string oldName, string modifyName)
        {
            // Uses the same unchanged-name test as IsIdentifierNameRepeat, but also accepts
            // keeping the old name, so an item does not clash with itself.
            if (this.ecamResource.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(VariableUtility.NamingDashWhiteSpaceToUnderline(modifyName)) == modifyName
                || oldName == modifyName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 取得EtherCAT輸出輸入設定資料
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IServoDevice> GetEtherCATServoeDeviceIoMapping()
        {
            // Always returns an empty list, so the manager sees no servo devices.
            var servoIoMappings = new List<IServoDevice>();
            return servoIoMappings;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Removes exactly the handlers that CreateDevicePackageECamManager attached, under
                // the same conditions, before the package is disposed. EcamManager keeps its
                // reference after disposal.
                if ((this.EcamManager as IComponentManager).AppImpFuncObj != null)
                {
                    var appIdentifierHandler = ((this.EcamManager as IComponentManager).AppImpFuncObj as IAppImpIdentifeCheck_EventHandler);
                    if (appIdentifierHandler != null)
                    {
                        appIdentifierHandler.IsIdentifierNameRuleValidEvent -= IsIdentifierNameRuleValid;
                        appIdentifierHandler.IsIdentifierNameRepeatEvent -= IsIdentifierNameRepeat;
                        appIdentifierHandler.IsIdentifierModifyValidEvent -= IsIdentifierModifyValid;
                        appIdentifierHandler.GetIdentifierRegularExpressionEvent -= this.IdentifierCheckerHandler_GetIdentifierRegularExpression_EventHandler;
                    }

                    var hanndler = ((this.EcamManager as IComponentManager).AppImpFuncObj as IAppImpServoDeviceInformation_EventHandler);
                    if (hanndler != null && this.EcamManager as IAxisPoolManager != null)
                    {
                        hanndler.GetServoDeviceIoMappingEvent -= GetEtherCATServoeDeviceIoMapping;
                    }

                    var dataChangedHandle = ((this.EcamManager as IComponentManager).AppImpFuncObj as IAppImpDataChangedEventHandler);
                    if (dataChangedHandle != null)
                    {
                        dataChangedHandle.InformDataChangeEvent -= DataChangeEventHandler_InformDataChangeEventHandler;
                    }
                }


                // 釋放現有狀態 (受控狀態)
                DevicePackageECam.Dispose();
                DevicePackageECam = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法中
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
