/*
 * Backs a dialog for creating a new electronic cam. The form view model builds child view models
 * from one manager: an identifier editor with error checking, a mode combo, a combo of unused cam
 * IDs and a password setting. CreateECam copies their current values into a new ECamData and
 * registers it with the manager. CreateECam does not call Check itself, so a caller that wants
 * validation runs Check first. Both combo classes fill their lists from the manager and preselect
 * the first entry.
 */
using System;
using System.Linq;
using PelreLin.Component.Common.UI.ViewModel;
using SolsaVel.Common.Utility;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    public class ViewModel_XtraForm_NewECam : PropertyObservable, IDisposable
    {
        #region Members
        protected ECamManager Manager;
        protected VM_GraphicTextEditor vm_IdentifierName;
        protected VM_GraphicComboPar_EcamModeSelect vm_ModeNames;
        protected VM_GraphicComboPar_CamID vm_UnUsedID;
        protected ViewModel_XtraUserControl_PasswordSetting vm_PasswordSetting;
        #endregion

        #region CTors
        public ViewModel_XtraForm_NewECam(IECamManager manager, string defaultIdentifier)
        {
            // The manager must be an ECamManager whose Properties is ECamProperties and whose
            // AppImpFuncObj is an ECamAppImpFuncObject. Otherwise the casts yield null and the
            // following lines throw a NullReferenceException.
            Manager = manager as ECamManager;
            ECamProperties SopProp = Manager.Properties as ECamProperties;
            var idHelper = ((Manager.AppImpFuncObj as ECamAppImpFuncObject).IdentifierCheckHelper);
            this.vm_IdentifierName = new VM_GraphicTextEditorNewIdentifierErrorChecker(ResourceGeneral.IdentifierName, idHelper, defaultIdentifier);
            this.vm_ModeNames = new VM_GraphicComboPar_EcamModeSelect(Manager);
            this.vm_UnUsedID = new VM_GraphicComboPar_CamID(Manager);
            this.vm_PasswordSetting = new ViewModel_XtraUserControl_PasswordSetting(new Common.Utils.CSecurityManager(), SopProp.IsSupportSecurity);


        }
        #endregion

        #region Properties
        public VM_GraphicTextEditor Vm_IdentifierName { get { return vm_IdentifierName; } }
        internal VM_GraphicComboPar_EcamModeSelect Vm_ModeNames { get { return this.vm_ModeNames; } }
        internal VM_GraphicComboPar_CamID Vm_UnUsedID { get { return this.vm_UnUsedID; } }
        internal ViewModel_XtraUserControl_PasswordSetting Vm_PasswordSetting { get { return this.vm_PasswordSetting; } }
        /// <summary>
        /// Returns null when there is no manager or its properties are not ECamProperties.
        /// </summary>
        internal ECamProperties ECamProperties { get { return (Manager?.Properties as ECamProperties); } }
        #endregion

        #region IDisposable
        public virtual void Dispose()
        {
            this.vm_IdentifierName?.Dispose();
            this.vm_ModeNames?.Dispose();
            this.vm_UnUsedID?.Dispose();
            
        }
        #endregion

        #region Methods
        public IECamData CreateECam()
        {
            return DoCreateECam();
        }
        /// <summary>
        /// Throws an exception carrying the description of the first identifier error, if there is
        /// one, then hands over to the password view model's own validation.
        /// </summary>
        internal virtual void Check()
        {
            if (this.vm_IdentifierName.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(this.vm_IdentifierName.ErrorMgr.GetList().First().FullDescription);
            }
            this.vm_PasswordSetting.IsPasswordValid();
            return;
        }
        protected virtual IECamData DoCreateECam()
        {
            ECamData ret = Manager.CreateECamData() as ECamData;
            // EditValue must be non-null here, or ToString throws.
            ret.IdentifierName.RString = this.vm_IdentifierName.EditValue.ToString();
            // Mode and cam ID are stored from each combo's SelectedIndex, not from the item text.
            ret.ModeId.Value = this.vm_ModeNames.SelectedIndex;
            ret.Id.Value = this.vm_UnUsedID.SelectedIndex;
            ret.SecurityMgr.Password= vm_PasswordSetting.UserPassword;
            // The new data is registered with the manager before it is returned, so the caller
            // gets an object the manager already holds.
            Manager.AddNewECam(ret);
            return ret;
        }

        #endregion
    }


    public class VM_GraphicComboPar_CamID : VM_GraphicComboParEx
    {
        protected IECamManager Manager;
        public VM_GraphicComboPar_CamID(IECamManager manager)
        {
            this.Manager = manager;
            var ids = this.Manager.GetECamUnUsedIDList();
            ushort i = 0;
            foreach (int Id in ids)
            {
                // Id is the running position and the cam ID appears as text. For unused IDs 4 and
                // 9, the items are (0, "4") and (1, "9").
                var item = new VM_GraphicComboParItem { Id = i++, Index = Id.ToString(), Name = Id.ToString() };
                this.ComboParList.Add(item);
            }
            // First throws InvalidOperationException when the manager reports no unused IDs.
            this.CurrentValue = this.ComboParList.First();

        }
    }
    public class VM_GraphicComboPar_EcamModeSelect : VM_GraphicComboParEx
    {
        protected ECamManager Manager;
        public VM_GraphicComboPar_EcamModeSelect(ECamManager manager)
        {
            Manager = manager;
            var modes = (Manager.Properties as ECamProperties).GetECamModes();
            ushort i = 0;
            foreach (var mode in modes)
            {
                // Each mode pair supplies its first value as Index and its second as the display
                // Name.
                var item = new VM_GraphicComboParItem { Id = i++, Index = mode.Item1.ToString(), Name = mode.Item2 };
                this.ComboParList.Add(item);
            }
            // As with cam IDs, an empty mode list makes First throw.
            this.CurrentValue = this.ComboParList.First();

        }
    }
}
