/*
 * Manages the pool of axis settings for one axis product, while subclasses supply the concrete
 * types through abstract factory methods called from the constructor. CreateAxis fills each new
 * axis with every parameter from the description loader. AddNewAxis, DeleteAxis and paste change
 * the list, set the shared modified flag and notify the application when the function object
 * supports that. Saving, loading and XML dumps go through IAxisFileManager when the concrete
 * manager implements it. RegisterImplementFunctions hooks the function object's events to the
 * manager, and Dispose unhooks them before releasing the axes.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model.AppImpInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using SolsaVel.Common.Utility;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.Model.DataChangedAction;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 定義Axis產品的Axis群組管理器基礎類別。
    /// </summary>
    public abstract class AxisPoolManager : IAxisPoolManager, IManagerFile
    {
        /// <summary>
        /// 創建AxisConfiguration物件的抽象方法，由子Setting類別實作。
        /// </summary>
        protected abstract IAxisConfiguration CreateConfiguration(IAxisProperties properties);

        /// <summary>
        /// 創建AxisProperties物件的抽象方法，由子Setting類別實作。
        /// </summary>
        protected abstract IAxisProperties CreateProperties(string deviceName);

        /// <summary>
        /// 創建AxisDescriptionLoader物件的抽象方法，由子Setting類別實作。
        /// </summary>
        protected abstract IAxisDescriptionLoader CreateDescriptionFileLoader();

        /// <summary>
        /// 創建AppImpFuncObject的抽象方法，由實際商品定義的物件實作。
        /// </summary>
        protected abstract IAppImpFuncObject CreateAppImpFuncObject();

        /// <summary>
        /// 創建APIFuncObject的抽象方法，由實際商品定義的物件實作。
        /// </summary>
        protected abstract IMotionAPIObject CreateApiFuncObject();

        /// <summary>
        /// 創建Axis物件的抽象方法，由實際商品定義的物件實作。
        /// </summary>
        protected abstract IAxisSetting DoCreateAxis();

        #region 變數及屬性

        /// <summary>
        /// 編譯錯誤訊息管理器。
        /// </summary>
        protected readonly ErrorsManager errorMgr = new ErrorsManager();

        /// <summary>
        /// Axis群組中的所有Axis。
        /// </summary>
        protected readonly List<IAxisSetting> _Axes = new List<IAxisSetting>();

        /// <summary>
        /// 是否已修改的旗標。
        /// </summary>
        private ReferenceBool _IsModify = new ReferenceBool();

        /// <summary>
        /// 是否在線的旗標。
        /// </summary>
        private ReferenceBool _IsOnline = new ReferenceBool();

        /// <summary>
        /// Axis群組裝置描述檔物件。
        /// </summary>
        public DeviceProfile Profile { get; protected set; }

        /// <summary>
        /// 是否已修改的旗標設定屬性。
        /// </summary>
        public ReferenceBool IsModified { get { return _IsModify; } }

        /// <summary>
        /// 是否在線的旗標設定屬性。
        /// </summary>
        public ReferenceBool IsOnlineState { get { return _IsOnline; } }

        /// <summary>
        /// Axis群組中的Configuration  物件。
        /// </summary>
        public IAxisConfiguration Configuration { get; }

        /// <summary>
        /// Axis群組中的AxisProperties物件。
        /// </summary>
        public IAxisProperties Properties { get; }

        /// <summary>
        /// Axis群組中的AxisDescriptionLoader物件。
        /// </summary>
        public IAxisDescriptionLoader DescriptionLoader { get; }

        /// <summary>
        /// Axis群組中的AppImpFuncObject物件。
        /// </summary>
        public IAppImpFuncObject AppImpFuncObj { get; }

        /// <summary>
        /// Axis群組中的APIFuncObject物件。
        /// </summary>
        public IMotionAPIObject APIFuncObj { get; }

        /// <summary>
        /// Axis群組中的AppImpFuncManager物件。
        /// </summary>
        protected IAxisAppImpFuncManager AppImpFuncManager { get; private set; }
        #endregion

        #region 初始化

        /// <summary>
        /// 建構元。
        /// </summary>
        /// <param name="modelName">商品模組名稱</param>
        public AxisPoolManager(string modelName)
        {
            // Properties is created first because CreateConfiguration receives it. These virtual
            // calls run from the base constructor, so subclass overrides execute before the
            // subclass constructor body and cannot depend on anything that body sets.
            Properties = this.CreateProperties(modelName);
            Configuration = this.CreateConfiguration(Properties);
            DescriptionLoader = this.CreateDescriptionFileLoader();
            AppImpFuncObj = this.CreateAppImpFuncObject();
            APIFuncObj = CreateApiFuncObject();

            // Both flags start false, so a freshly built manager reports neither unsaved changes
            // nor online state.
            _IsModify.Value = false;
            _IsOnline.Value = false;
        }
        #endregion

        #region 一般方法

        /// <summary>
        /// 釋放管理器內容。
        /// </summary>
        public void Dispose()
        {
            // Events are unhooked first so the function object no longer calls into the manager
            // while its axes are disposed; DoDispose runs last as the subclass hook.
            UnregisterImpFuncEvents();
            this.RemoveAxes();
            this.DoDispose();
        }

        /// <summary>
        /// 改變AxisPoolManager的此台機器裝置名稱。
        /// </summary>
        /// <param name="newDeviceName">新的機器名稱</param>
        public void ChangeDeviceNameTo(string newDeviceName)
        {
            // Only a properties object derived from AxisProperties can be renamed, through its
            // internal setter; any other implementation keeps its name and no error is raised.
            var properties = this.Properties as AxisProperties;
            if (properties != null)
                properties.DeviceName = newDeviceName;
        }

        /// <summary>
        /// 移除所有Axis。
        /// </summary>
        public void RemoveAxes()
        {
            // Each axis is disposed before the list is emptied, so every axis in the pool is owned
            // by the manager.
            foreach (var axis in _Axes)
                axis.Dispose();
            _Axes.Clear();
        }

        /// <summary>
        /// 設定檔案是否已被修改的方法。
        /// </summary>
        /// <param name="modifyFlag">已被修改的旗標。true為已被修改，反之為false。</param>
        public void SetModified(bool modifyFlag)
        {
            _IsModify.Value = modifyFlag;
        }

        /// <summary>
        /// 初始化管理器。
        /// </summary>
        public void Init()
        {
            this.DoInit();
        }

        /// <summary>
        /// 從DDF檔案中建置一個Axis(包含參數)。
        /// </summary>
        /// <returns>IAxisSetting實體</returns>
        public IAxisSetting CreateAxis()
        {
            // DoCreateAxis is expected to return an AxisSetting, since the parameter manager and
            // the binding are reached through that type.
            var axis = this.DoCreateAxis();
            var setting = axis as AxisSetting;
            var axisMgr = setting.ParameterItemsMgr;
            // Every parameter from the description file is added to the new axis, and
            // AddParameterItem keeps only the first item for each parameter number.
            // BindingParameters runs once, after the whole list is in place.
            var list = this.DescriptionLoader.GetAllParameterListFromDdf();
            foreach (var propitem in list)
                axisMgr.AddParameterItem(propitem);
            setting.BindingParameters();
            return axis;
        }

        /// <summary>
        /// 新增Axis條目。
        /// </summary>
        /// <param name="setting">要新增的AxisSetting。</param>
        public virtual void AddNewAxis(IAxisSetting setting)
        {
            // Only AxisSetting instances are added; anything else is ignored, with no flag set and
            // no notification sent.
            var axis = setting as AxisSetting;
            if (axis != null)
            {
                this.AddAxis(axis);
                axis.SetModified(true);
                this.SetModified(true);

                // The notification is sent only when the function object implements
                // ICommponentDataChangedMethod, and the added axis is wrapped in a one-element
                // list.
                var callback = AppImpFuncObj as ICommponentDataChangedMethod;
                if (callback != null && callback != null)
                    callback.InformApplicationDataChanged(new AxisSettingAdd(this, new List<IAxisSetting> { setting }));
            }
        }

        /// <summary>
        /// 加入Axis條目的方法。。
        /// </summary>
        /// <param name="setting">要新增的AxisSetting。</param>
        public void AddAxis(IAxisSetting setting)
        {
            // Unlike AddNewAxis, this only appends: it sets no modified flag, sends no
            // notification and checks neither the limit nor duplicates.
            _Axes.Add(setting);
        }
        /// <summary>
        /// 刪除Axis條目。
        /// </summary>
        /// <param name="setting">要刪除的AxisSetting。</param>
        public virtual void DeleteAxis(IAxisSetting setting)
        {
            // The axis is disposed before it leaves the list. The result of Remove is not checked,
            // so the modified flag and the removal notification follow even when the axis was not
            // in the pool.
            if (setting != null)
            {
                setting.Dispose();
                _Axes.Remove(setting);
                this.SetModified(true);
                var callback = AppImpFuncObj as ICommponentDataChangedMethod;
                if (callback != null && callback != null)
                    callback.InformApplicationDataChanged(new AxisSettingRemove(this, new List<IAxisSetting> { setting }));
            }
        }

        /// <summary>
        ///將IAxisSettings複製為xml字串。
        /// </summary>
        /// <param name="camList">要複製的IAxisSetting列舉。</param>
        /// <returns>複本xml字串。</returns>
        public string Copy(IEnumerable<IAxisSetting> camList)
        {
            return this.DoCopy(camList);
        }

        /// <summary>
        ///將IAxisSettings粘貼到自身。
        /// </summary>
        /// <param name="xml">複本xml字串。</param>
        /// <returns>貼入的IAxisSetting列舉。</returns>
        public IEnumerable<IAxisSetting> Paste(string xml)
        {
            return this.DoPaste(xml);
        }

        /// <summary>
        /// 取得所有Axis。
        /// </summary>
        /// <returns>所有Axis的列舉。</returns>
        public IEnumerable<IAxisSetting> GetAxes()
        {
            // Returns the live list, not a copy, so callers see later additions and removals.
            return _Axes;
        }

        public virtual string DumpSourceCodeToXML()
        {
            // Dumping, loading and saving all depend on the concrete manager also implementing
            // IAxisFileManager. Without it, the dump returns an empty string, saving returns null
            // and loading does nothing.
            if (this is IAxisFileManager)
            {
                return (this as IAxisFileManager).CreateFileWriter().GetSourceCodeXmlToString();
            }
            return string.Empty;
        }

        public virtual void LoadSourcodeFromXml(string xml)
        {
            if (this is IAxisFileManager)
            {
                (this as IAxisFileManager).CreateFileReader().ParseSourceCodeFromXmlString(xml);
            }
        }

        public virtual byte[] CreateSaveFileData()
        {
            if (this is IAxisFileManager)
            {
                return ((IAxisFileManager)this).CreateFileWriter().CreateFileData();
            }
            return null;
        }

        public virtual void LoadFileData(byte[] data)
        {
            try
            {
                if (this is IAxisFileManager)
                {
                    ((IAxisFileManager)this).CreateFileReader().RestoreFileData(data);
                }
            }
            catch (Exception ex)
            {
                // On any failure while restoring, the pool is emptied and DoInit runs again so no
                // half-loaded axes remain, and the exception then goes on to the caller.
                this.RemoveAxes();
                this.DoInit();
                throw ex;
            }
        }

        /// <summary>
        /// 編譯。
        /// </summary>
        public void Compile()
        {
            DoCompile();
        }

        /// <summary>
        /// 取得編譯錯誤訊息。
        /// </summary>
        /// <returns>編譯錯誤訊息管理器。。</returns>
        public ICompileErrors GetCompileErrors()
        {
            // The same errorMgr instance is returned each time, so its contents are replaced by
            // the next Compile.
            return errorMgr;
        }
        public virtual bool IsSameDeviceProfile(string deviceProfile)
        {
            // Profile must be set by the subclass before this is called, and the comparison is an
            // exact, case-sensitive match on its string form.
            return this.Profile.ToString().Equals(deviceProfile);
        }

        /// <summary>
        /// 註冊共用方法到物件內。
        /// </summary>
        public void RegisterImplementFunctions(IAxisAppImpFuncManager axisAppImpFuncManager)
        {
            // The manager is stored before registering because RegisterImpFuncEvents reads it and
            // hooks nothing while it is null.
            AppImpFuncManager = axisAppImpFuncManager;
            RegisterImpFuncEvents();
        }

        /// <summary>
        ///是否啟用線上模式設定方法。
        /// </summary>
        /// <param name="enable">是否進入線上模式狀態，true為enable、false為disable。</param>
        internal void SetOnlineState(bool enable)
        {
            _IsOnline.Value = enable;
        }

        #endregion

        #region Protected方法
        /// <summary>
        /// 執行編譯。
        /// </summary>
        protected virtual void DoCompile()
        {
            // Errors are cleared first, so the result lists only this compile's errors, in the
            // order of the axes in the pool.
            this.errorMgr.Clear();
            foreach (var axis in _Axes)
            {
                axis.Compile();
                this.errorMgr.AddErrorItemRange(axis.GetCompileErrors().GetList());
            }
        }

        /// <summary>
        ///將指定Axis組態轉成複本xml資訊。
        /// </summary>
        /// <param name="axes">要複製的IAxisSetting列舉。</param>
        /// <returns>複本xml字串。</returns>
        protected virtual string DoCopy(IEnumerable<IAxisSetting> axes)
        {
            // Copying requires IAxisFileManager. The writer fills the format with the copy data
            // layout, including the pool node, before the axes are appended.
            FileWriter writer = (this as IAxisFileManager).CreateFileWriter();
            SourceCodeXmlFormatWriter format = new SourceCodeXmlFormatWriter();


            writer.GetCopyDataFormat(format);
            var poolNode = format.GetPoolNode();
            foreach (IAxisSetting item in axes)
            {
                // Each element is created from the format's own XmlDocument, because AppendChild
                // rejects a node created by a different document.
                XmlElement axisElement = (item as AxisSetting).ToXmlElement(format.GetXmlDocument());
                poolNode.AppendChild(axisElement);
            }
            // The whole document is written out, not just the pool node, so the text keeps
            // whatever GetCopyDataFormat placed around the axes.
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            format.GetXmlDocument().WriteTo(xw);
            return sw.ToString();
        }

        /// <summary>
        /// 將全部Axis組態從複本xml中同時貼入的方法。
        /// </summary>
        /// <param name="xml">複本xml字串。</param>
        /// <returns>貼入的IAxisSetting列表。</returns>
        protected virtual List<IAxisSetting> DoPaste(string xml)
        {
            // Pasting requires AppImpFuncObj to be an AxisAppImpFuncObject and APIFuncObj an
            // AxisAPIFuncObject, because both are used below to test candidate names.
            AppFuncIdentifierCheckHelper identifierChecker = (AppImpFuncObj as AxisAppImpFuncObject).IdentifierCheckHelper;
            AxisAPIFuncObject apiObj = APIFuncObj as AxisAPIFuncObject;
            List<IAxisSetting> pasteList = new List<IAxisSetting>();

            SourceCodeXmlFormatReader reader = new SourceCodeXmlFormatReader(xml);

            // A copy from a different device profile is refused before anything is added.
            if (!this.IsSameDeviceProfile(reader.GetDeviceProfile()))
            {
                throw new Exception(ResourceGeneral.NotSupportPasteObject);
            }
            // The limit is checked for the whole paste before any axis is added.
            int pasteCount = reader.GetPoolNode().ChildNodes.Count;
            // Example: with a limit of 8, 5 axes and a paste of 3, 5 + 3 = 8 is not over 8, so the
            // paste goes on. The per-axis check then sees 5, 6 and 7 before each add, and each
            // stays within 8. Both checks apply only while IsCheckMaxSupportAxisNumberWhenAdding
            // is set.
            if ((Properties as AxisProperties).IsCheckMaxSupportAxisNumberWhenAdding && _Axes.Count + pasteCount > Properties.SupportMaxGroupNumber)
                throw new Exception(ResourceAxis.AxisNumberExceedsLimit + Properties.SupportMaxGroupNumber.ToString());
            foreach (var node in reader.GetPoolNode())
            {
                // The limit is also checked before each axis is added.
                if ((Properties as AxisProperties).IsCheckMaxSupportAxisNumberWhenAdding)
                {
                    // With a limit of 8 and 7 axes, a paste of more than one axis is refused
                    // before any axis is added.
                    if (_Axes.Count + 1 > Properties.SupportMaxGroupNumber)
                    {
                        throw new Exception(ResourceAxis.AxisNumberExceedsLimit + Properties.SupportMaxGroupNumber.ToString());
                    }
                }
                XmlElement axisElement = (XmlElement)node;
                // Without the name attribute, the pasted axis ends up with an empty identifier
                // name.
                string identifierName = string.Empty;
                if (axisElement.HasAttribute( ComponentAxisXmlKeyWords.Key_AxisSettingName))
                {
                    string idStr = axisElement.GetAttribute(ComponentAxisXmlKeyWords.Key_AxisSettingName);
                    // A candidate is accepted only if the API object does not already know it, no
                    // other identifier repeats it and it meets the naming rule.
                    // GenerateNewIdentifierWithCopy derives the new name from the copied one using
                    // this test.
                    Func<string, bool> uniqueCallback =
                        (str) =>
                        {
                            if (apiObj.IsIdentifierExists(str))
                                return false;
                            return (identifierChecker.IsIdentifierNameRepeat(str) == false && identifierChecker.IsIdentifierNameRuleValid(str));
                        };
                    identifierName = IdentifierUtils.GenerateNewIdentifierWithCopy(idStr, uniqueCallback);
                }
                // Each pasted axis starts as a fresh axis built from the description file, and it
                // is added to the pool before its data is read from the XML.
                var axisSetting = this.CreateAxis();
                this.AddAxis(axisSetting);

                (axisSetting as AxisSetting).SetModified(true);
                (axisSetting as AxisSetting).FromXmlElement(axisElement);
                // The generated name is set after FromXmlElement, so it replaces the name read
                // from the copy. InitilalizeAfterPasteOrImport runs last, once both data and name
                // are in place.
                axisSetting.IdentifierName.RString = identifierName;
                (axisSetting as AxisSetting).InitilalizeAfterPasteOrImport();

                pasteList.Add(axisSetting);
            }
            // If a node throws partway, the axes added before it stay in the pool, but the
            // modified flag and the notification are skipped. An empty paste changes neither.
            if (pasteList.Count > 0)
            {
                this.SetModified(true);

                var callback = AppImpFuncObj as ICommponentDataChangedMethod;
                if (callback != null && callback != null)
                    callback.InformApplicationDataChanged(new AxisSettingAdd(this, pasteList));
            }
            return pasteList;
        }

        /// <summary>
        /// 執行初始化的方法。由子類實作。
        /// </summary>
        protected virtual void DoInit()
        {
        }

        /// <summary>
        /// 執行釋放的方法。由子類實作。
        /// </summary>
        protected virtual void DoDispose()
        {
        }

        /// <summary>
        /// 註冊外部實作方法的方法。
        /// </summary>
        protected virtual void RegisterImpFuncEvents()
        {
            // The events are wired only when AppImpFuncObj is an AxisAppImpFuncObject and a
            // manager was registered. The six handlers let the function object answer identifier
            // checks, regular expression, servo I/O mapping and data-change requests through
            // AppImpFuncManager.
            var callback = this.AppImpFuncObj as AxisAppImpFuncObject;
            if (callback != null && AppImpFuncManager != null)
            {
                callback.IsIdentifierNameRuleValidEvent += AppImpFuncManager.IsIdentifierNameRuleValid;

                callback.IsIdentifierNameRepeatEvent += AppImpFuncManager.IsIdentifierNameRepeat;

                callback.IsIdentifierModifyValidEvent += AppImpFuncManager.IsIdentifierModifyValid;

                callback.GetIdentifierRegularExpressionEvent += AppImpFuncManager.GetIdentifierRegularExpression;

                callback.GetServoDeviceIoMappingEvent += AppImpFuncManager.GetServoDeviceIoMapping;
                                
                callback.InformDataChangeEvent += AppImpFuncManager.InformDataChange;
            }
        }

        /// <summary>
        /// 取消註冊外部實作方法的方法。
        /// </summary>
        protected virtual void UnregisterImpFuncEvents()
        {
            // Removes the same six handlers from the manager stored by RegisterImplementFunctions.
            // If no manager was registered, nothing was hooked and nothing is removed.
            var callback = this.AppImpFuncObj as AxisAppImpFuncObject;
            if (callback != null && AppImpFuncManager != null)
            {
                callback.IsIdentifierNameRuleValidEvent -= AppImpFuncManager.IsIdentifierNameRuleValid;

                callback.IsIdentifierNameRepeatEvent -= AppImpFuncManager.IsIdentifierNameRepeat;

                callback.IsIdentifierModifyValidEvent -= AppImpFuncManager.IsIdentifierModifyValid;

                callback.GetIdentifierRegularExpressionEvent -= AppImpFuncManager.GetIdentifierRegularExpression;

                callback.GetServoDeviceIoMappingEvent -= AppImpFuncManager.GetServoDeviceIoMapping;              

                callback.InformDataChangeEvent -= AppImpFuncManager.InformDataChange;
            }
        }

        #endregion
    }
}
