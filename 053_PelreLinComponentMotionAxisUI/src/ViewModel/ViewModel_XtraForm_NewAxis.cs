/*
 * Holds the state behind the new-axis dialog: an identifier editor with error checking, plus type
 * and device combo parts. The constructor builds only the identifier editor, and only when the
 * manager's AppImpFuncObj is an AxisAppImpFuncObject; vm_TypeNames and vm_Devices stay null unless
 * a subclass assigns them. The dialog calls Check on OK, and CreateAxis then builds and registers
 * the axis. Dispose disposes whichever parts exist.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using SolsaVel.Common.Utility;
using System;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraForm_NewAxis : PropertyObservable, IDisposable
    {
        protected AppFuncServoDeviceInformationHelper ServoInformationHelper;
        protected IAxisPoolManager Manager;

        protected VM_GraphicComboPar_TypeSelect vm_TypeNames;
        protected VM_GraphicTextEditor vm_IdentifierName;
        protected VM_GraphicComboPar_DriverList vm_Devices;
        #region Constructor
        public ViewModel_XtraForm_NewAxis(IAxisPoolManager axisManager, string defaultIdentifier)
        {
            this.Manager = axisManager;

            AxisAppImpFuncObject axisAppFunc = axisManager.AppImpFuncObj as AxisAppImpFuncObject;
            {
                if (axisAppFunc != null)
                {
                    ServoInformationHelper = axisAppFunc.ServoDeviceInfoHelper;
                    AppFuncIdentifierCheckHelper idChecker = (axisManager.AppImpFuncObj as AxisAppImpFuncObject).IdentifierCheckHelper;

                    // The editor starts from defaultIdentifier and collects identifier problems
                    // from idChecker in its ErrorMgr, which Check reads.
                    vm_IdentifierName = new VM_GraphicTextEditorNewIdentifierErrorChecker(ResourceGeneral.IdentifierName, idChecker, defaultIdentifier);
                }
            }
        }
        #endregion

        #region Properties
        public VM_GraphicTextEditor Vm_IdentifierName { get { return vm_IdentifierName; } }
        /// <summary>
        /// Subclasses override this to enable the device combo; raising its change goes through
        /// TypeSelectPropertyChanged.
        /// </summary>
        public virtual bool IsBindingDeviceEnabled { get { return false; } }
        internal VM_GraphicComboPar_TypeSelect Vm_TypeNames => vm_TypeNames;
        internal VM_GraphicComboPar Vm_Devices => vm_Devices;
        #endregion

        #region IDispose Interface
        public virtual void Dispose()
        {
            vm_IdentifierName?.Dispose();
            vm_TypeNames?.Dispose();
            vm_Devices?.Dispose();
        }
        #endregion

        #region Method
        public IAxisSetting CreateAxis() => DoCreateAxis();
        internal virtual void Check()
        {
            // Needs vm_IdentifierName to be set; only the first error's FullDescription is thrown,
            // and the dialog shows it as the message.
            if (vm_IdentifierName.ErrorMgr.GetList().Count() > 0)
                throw new Exception(vm_IdentifierName.ErrorMgr.GetList().First().FullDescription);
        }

        /// <summary>
        /// Order: the manager creates the setting, the identifier is copied in, the axis is added
        /// to the manager, and only then is AxisType set from the selected type index; Vm_TypeNames
        /// must be assigned beforehand.
        /// </summary>
        protected virtual IAxisSetting DoCreateAxis()
        {
            IAxisSetting newSetting = Manager.CreateAxis();
            newSetting.IdentifierName.RString = vm_IdentifierName.EditValue.ToString();
            Manager.AddNewAxis(newSetting);
            newSetting.AxisType = new ReferenceInt(Vm_TypeNames.SelectedIndex);
            return newSetting;
        }
        #endregion
        #region Event Function

        /// <summary>
        /// Intended to be attached to the type selector so a type change makes bound controls
        /// re-read IsBindingDeviceEnabled.
        /// </summary>
        protected void TypeSelectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsBindingDeviceEnabled));
        }
        #endregion
    }
}
