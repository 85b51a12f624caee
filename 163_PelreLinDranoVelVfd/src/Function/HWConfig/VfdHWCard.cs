/*
 * Wraps one function card's device description for the hardware configuration view, or stands in
 * as a "None" placeholder card when no description is given. The constructor reads the card's name
 * and localized description through an HWinfo built from the card description and creates a
 * NetworkInfoManager from both the card and drive descriptions. A static language-changed
 * subscription reloads these texts, so Dispose must be called to unsubscribe and to release the
 * held HWinfo.
 */
using System;
using System.Text;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.ComponentModel;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    public class VfdHWCard : NotifyPropertyChangedModel, IHWModuleBase, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Part number that the factory maps to a placeholder card with no description.
        /// </summary>
        public const string CARD_MODEL_NAME_NONE = "None";

        /// <summary>
        /// Set only by ReloadModuleInfoFromDDF and released in Dispose.
        /// </summary>
        private HWinfo moduleInfo;

        private string moduleDescription = "";

        public bool IsDummyModule { get; internal set; }

        public IDeviceDescription DDF { get; internal set; }

        public IDeviceDescription VfdDeviceDDF { get; internal set; }

        public NetworkInfoManager NetworkInfoManager { get; set; }

        public string ModuleName { get; internal set; }

        public string ModuleDescription
        {
            get
            {
                return moduleDescription;
            }
            private set
            {
                moduleDescription = value;
                RaisePropertyChanged(() => this.ModuleDescription);
            }
        }

        /// <summary>
        /// Each card starts with its own boxed Guid as identity unless code in this assembly
        /// replaces it through ID.
        /// </summary>
        internal object id = Guid.NewGuid();

        public object ID
        {
            get { return id; }
            internal set { id = value; }
        }

        /// <summary>
        /// A dummy card shows just "None"; a real card shows its product type, a localized version
        /// label and the description's current version, joined by hyphens.
        /// </summary>
        public object DisplayName
        {
            get
            {
                if(IsDummyModule)
                {
                    return ModuleName;
                }
                // DDF is non-null here because the constructor clears IsDummyModule only when it
                // receives a card description.
                return ModuleName + "-" + UIFrameworkManager.LanguageManager.GetString("BOP_ABOUT_VERSION") + "-" + DDF.CurrentVersion;
            }
        }

        public VfdHWCard(IDeviceDescription cardDDF, IDeviceDescription vfdDeviceDDF)
        {
            DDF = cardDDF;
            VfdDeviceDDF = vfdDeviceDDF;
            NetworkInfoManager = null;
            if (cardDDF != null)
            {
                IsDummyModule = false;
                FillDDFData(cardDDF, VfdDeviceDDF);
            }
            else
            {
                IsDummyModule = true;
                ModuleName = CARD_MODEL_NAME_NONE;
                ModuleDescription = ModuleDescription = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_NO_FUNC_CARD_SELECTED"); 
            }
            // The event source is static, so it holds a reference to this card until Dispose
            // removes the handler.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // DDF is null for a dummy card, so the reload does nothing for it.
            ReloadModuleInfoFromDDF(DDF);
        }

        public void UpdateModuleDescription()
        {
            if(IsDummyModule)
            {
                ModuleDescription = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_NO_FUNC_CARD_SELECTED"); 
                return;
            }
            // Besides refreshing the texts, this also replaces NetworkInfoManager with a new
            // instance.
            FillDDFData(DDF, VfdDeviceDDF);
        }

        private void FillDDFData(IDeviceDescription cardDDF, IDeviceDescription vfdDeviceDDF)
        {
            if (cardDDF != null)
            {
                DeviceDescription cardDeviceDDF = cardDDF as DeviceDescription;
                NetworkInfoManager = new NetworkInfoManager(cardDeviceDDF, vfdDeviceDDF as DeviceDescription);
                ReloadModuleInfoFromDDF(cardDeviceDDF);
            }
        }

        private void ReloadModuleInfoFromDDF(IDeviceDescription ddf)
        {
            if (ddf != null)
            {
                moduleInfo = new HWinfo(ddf as DeviceDescription, false);

                ModuleName = moduleInfo.DeviceDescription.Product.ProdType;
                ModuleDescription = moduleInfo.ProdDescrName;
            }
        }      

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!disposedValue)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;

                if(this.moduleInfo != null)
                {
                    this.moduleInfo.Dispose();
                    this.moduleInfo = null;
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
