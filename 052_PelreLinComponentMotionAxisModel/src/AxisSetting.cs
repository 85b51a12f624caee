/*
 * Base class for one motion axis's user settings: it owns the parameter, group and view item
 * managers, tracks modified and online flags, and serializes the axis to XML or to an
 * import/export byte format. Public methods are thin template steps that call an abstract or
 * virtual Do* method; for import, paste and restore they then mark the axis modified.
 * BindingParameters hooks UpdateModifiedFlag to the identifier and every parameter item. After
 * that, any property change sets the modified flag and sends a change action to the application
 * through the pool manager's AppImpFuncObj; Dispose removes those hooks.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model.DataChangedAction;
using PelreLin.Component.Motion.Axis.Model.EnumDef;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using System;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 运动控制轴设置物件。用於显像轴使用者參數設定的物件。親核心物件為來自Module.exe。
    /// </summary>
    public abstract class AxisSetting : PropertyObservable, IAxisSetting, System.IDisposable, PelreLin.Component.Common.Utils.Interface.ICompile
    {
        /// <summary>
        /// Raised by ReloadBindingView with true so a bound view can rebuild itself.
        /// </summary>
        protected Action<bool> ReloadControl;

        public event Action<bool> ReloadControlEvent
        {
            add { this.ReloadControl += value; }
            remove { this.ReloadControl -= value; }
        }

        protected ErrorsManager errorMgr = new Common.Utils.Error.ErrorsManager();
        /// <summary>
        /// Held in ReferenceBool objects that IsModified and IsOnline return as the same instances,
        /// so a caller keeping one observes later Value updates without re-reading the property.
        /// </summary>
        private ReferenceBool _IsModify = new ReferenceBool();
        private ReferenceBool _IsOnline = new ReferenceBool();
        private AxisPoolManager _Manager;

        /// <summary>
        /// GroupItemManager: identify the parameters is belong what device
        /// </summary>
        public GroupItemsManager GroupItemsMgr { get; set; } = new GroupItemsManager();

        /// <summary>
        /// ParameteritemManager: provide all parameters list from DDF
        /// </summary>
        public ParameterItemsManager ParameterItemsMgr { get; set; } = new ParameterItemsManager();

        /// <summary>
        /// The manager of ViewItems
        /// </summary>
        public ViewItemsManager ViewItemsMgr { get; set; } = new ViewItemsManager();

        /// <summary>
        /// Represents the name of unique identifier
        /// </summary>
        public virtual ReferenceString IdentifierName { get; set; } = new ReferenceString();

        /// <summary>
        /// 标识轴是虚轴还是实轴.For UI binding, resolve if ui can modify the axis type.
        /// </summary>
        public virtual ReferenceInt AxisType { get; set; } = new ReferenceInt();

        /// <summary>
        /// 描述轴参数是否被修改的状态
        /// </summary>
        public ReferenceBool IsModified
        {
            get { return _IsModify; }
        }

        /// <summary>
        /// 轴参数是否做过連機的動作
        /// </summary>
        public ReferenceBool IsOnline
        {
            get { return _IsOnline; }
        }

        /// <summary>
        /// 獲得相對應的轴管理物件
        /// </summary>
        public AxisPoolManager SuperManager
        {
            get { return this._Manager; }
        }


        public object BindingControl { get; set; } = null;

        /// <summary>
        /// The manager is stored for SuperManager; change notifications are skipped when it is
        /// null.
        /// </summary>
        public AxisSetting(AxisPoolManager manager)
        {
            _Manager = manager;
            _IsModify.Value = false;
            _IsOnline.Value = false;
        }

        public void ReloadBindingView()
        {
            if (this.ReloadControl != null)
            {
                this.ReloadControl(true);
            }
        }

        public void ParameterInitialize()
        {
            DoParameterInitiatialize();
        }

        /// <summary>
        /// Please aware this must call after editor load.
        /// </summary>
        public void SetModified(bool modifyFlag)
        {
            _IsModify.Value = modifyFlag;
        }

        public void Dispose()
        {
            // Subclass cleanup runs before the handlers are detached; the loop walks the manager's
            // current parameter list, so it matches what BindingParameters hooked only if that
            // list is unchanged.
            this.DoDispose();
            this.IdentifierName.PropertyChanged -= UpdateModifiedFlag;
            foreach (var item in this.ParameterItemsMgr.GetParameterList())
            {
                item.PropertyChanged -= UpdateModifiedFlag;
            }
        }

        /// <summary>
        /// Bingding ddf param to param item.
        /// <para>Bingding Drive param when Machine type is motor axis.</para>
        /// </summary>
        public void BindingParameters()
        {
            // Subclass binding runs before the handlers are attached, so values set while binding
            // do not mark the axis modified; each call adds one more handler per item, so pair
            // each call with one Dispose.
            this.DoBindingParameters();
            this.IdentifierName.PropertyChanged += UpdateModifiedFlag;
            foreach (var item in this.ParameterItemsMgr.GetParameterList())
            {
                item.PropertyChanged += UpdateModifiedFlag;
            }
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            return DoToXmlElement(document);
        }

        public virtual void FromXmlElement(XmlElement element)
        {
            DoFromXmlElement(element);
        }

        /// <summary>
        /// Import parameter settings from the setting file. Keeping the original axis name and parameter GroupItem name.
        /// </summary>
        public void Import(byte[] data)
        {
            this.DoImport(data);
            // Marked modified regardless of whether any value actually changed.
            SetModified(true);
        }

        /// <summary>
        /// Import parameter settings from the setting file.Clear all items and add files' items into this axis and its relating items.
        /// </summary>
        public void ImportByNew(byte[] data)
        {
            this.DoImportByNew(data);
            SetModified(true);
        }

        public byte[] Export()
        {
            return DoExport();
        }

        public void RestoreToDefaultValue()
        {
            this.DoRestoreToDefaultValue();
            SetModified(true);
        }

        /// <summary>
        /// For axis self parameter checker
        /// </summary>
        public void Compile()
        {
            // Errors are cleared first so GetCompileErrors reports only this run's results; the
            // same ErrorsManager instance is returned each time.
            this.errorMgr.Clear();
            this.DoCompile();
        }

        public ICompileErrors GetCompileErrors()
        {
            return this.errorMgr;
        }

        internal void SetOnlineState(bool enable)
        {
            // Internal so only code in this assembly, such as the API object's SetOnlineState, can
            // change the online flag.
            this._IsOnline.Value = enable;
        }

        internal void InitilalizeAfterPasteOrImport()
        {
            this.DoInitilalizeAfterPasteOrImport();
            SetModified(true);
        }

        /// <summary>
        /// 回存檔案用
        /// </summary>
        protected virtual XmlElement DoToXmlElement(XmlDocument document)
        {
            // Produces one axis element carrying the name attribute, with parameter, group and
            // view children appended in that order.
            XmlElement axisElement = document.CreateElement(ComponentAxisXmlKeyWords.Key_AxisSetting);
            axisElement.SetAttribute(ComponentAxisXmlKeyWords.Key_AxisSettingName, this.IdentifierName.RString);

            XmlElement paramItemMgrElement = this.ParameterItemsMgr.ToXmlElement(document);
            axisElement.AppendChild(paramItemMgrElement);

            XmlElement groupItemsElement = this.GroupItemsMgr.ToXmlElement(document);
            axisElement.AppendChild(groupItemsElement);

            XmlElement viewItemElement = this.ViewItemsMgr.ToXmlElement(document);
            axisElement.AppendChild(viewItemElement);

            return axisElement;
        }

        /// <summary>
        /// 讀取檔案用
        /// </summary>
        protected virtual void DoFromXmlElement(XmlElement element)
        {
            // The name is changed only when the attribute exists; the managers then receive the
            // whole axis element, and ViewItemsManager locates its own child in it by key.
            if (element.HasAttribute(ComponentAxisXmlKeyWords.Key_AxisSettingName))
                this.IdentifierName.RString = element.GetAttribute(ComponentAxisXmlKeyWords.Key_AxisSettingName);

            this.ParameterItemsMgr.FromXmlElement(element);
            this.GroupItemsMgr.FromXmlElement(element);
            this.ViewItemsMgr.FromXmlElement(element);
        }

        protected virtual void DoImport(byte[] data)
        {
            AxisSettingFile axisExport = new AxisSettingFile(this);
            axisExport.Import(data, false);
        }

        protected virtual void DoImportByNew(byte[] data)
        {
            AxisSettingFile axisExport = new AxisSettingFile(this);
            axisExport.Import(data, true);
        }

        protected virtual byte[] DoExport()
        {
            // A fresh AxisSettingFile is built around this axis for each call, so no file state
            // carries between exports or imports.
            AxisSettingFile axisExport = new AxisSettingFile(this);
            return axisExport.Export();
        }

        protected virtual void DoRestoreToDefaultValue()
        {
            // Only numbers listed in the loader's restore-to-default area are reset; the loader is
            // cast to AxisDescriptionLoader, so it must be that type or a subclass.
            foreach (uint param in (this.SuperManager.DescriptionLoader as AxisDescriptionLoader).GetRestoreToDefaultParameterNoList())
            {
                DdfParameterValueExtend.RestoreToDefaultValue(this.ParameterItemsMgr.GetParameterItemByIndex(param));
            }
        }

        protected void UpdateModifiedFlag(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The flag is set even when no manager or application object is present, so local
            // state stays correct without notification.
            this.SetModified(true);
            if (this.SuperManager != null)
            {
                ICommponentDataChangedMethod method = this.SuperManager.AppImpFuncObj as ICommponentDataChangedMethod;
                if (method != null)
                {
                    // Parameter items send AxisSettingParamChanged carrying the changed value; any
                    // other sender, such as the IdentifierName string, sends
                    // AxisSettingContentChanged for the whole axis.
                    var paramValue = sender as IDdfParameterValue;
                    if (paramValue != null)
                    {
                        if (method != null)
                            method.InformApplicationDataChanged(new AxisSettingParamChanged(this, paramValue));
                    }
                    else
                    {
                        if (method != null)
                            method.InformApplicationDataChanged(new AxisSettingContentChanged(this));
                    }
                }
            }
        }

        /// <summary>
        /// Each subclass supplies these steps; the public wrappers above fix when they run relative
        /// to handler wiring, error clearing and the modified flag.
        /// </summary>
        protected abstract void DoBindingParameters();
        protected abstract void DoParameterInitiatialize();
        protected abstract void DoDispose();
        protected abstract void DoCompile();
        protected abstract void DoInitilalizeAfterPasteOrImport();
    }
}
