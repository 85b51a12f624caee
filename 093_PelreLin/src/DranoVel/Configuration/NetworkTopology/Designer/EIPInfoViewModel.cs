/*
 * Shows read-only identity data from an EDS file as a tab item. The constructor loads the node
 * info once through NetworkDataAPI, using the model's EdsFileName, and the pass-through properties
 * format its fields for the view. The header and label strings come from the language manager and
 * are refreshed in OnLanguageChanged. The constructor also calls OnLanguageChanged, so the texts
 * are set before the tab is first shown.
 */
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using System;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public class EIPInfoViewModel : UIViewModelBase, ITabItemViewModel
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so the shown values do not follow
        /// later changes to the model's EdsFileName.
        /// </summary>
        private readonly EDSNetworkNodeInfo _edsNetworkNodeInfo;

        public EIPInfoViewModel(EIPConfigInfoModel eipConfigInfoModel)
        {
            this._edsNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(eipConfigInfoModel.EdsFileName);

            // This key is the same resource key that OnLanguageChanged uses for the header text.
            this.Key = "BOP_INFORMATION";
            this.OnLanguageChanged();
        }

        public object ContentId
        {
            get { return Guid.NewGuid(); }
        }

        public object Content
        {
            get { return new EIPInfoView(); }
        }

        public string GroupBoxHeader
        {
            get { return GetProperty(() => GroupBoxHeader); }
            set { SetProperty(() => GroupBoxHeader, value); }
        }

        public string LabelContentProdName
        {
            get { return GetProperty(() => LabelContentProdName); }
            set { SetProperty(() => LabelContentProdName, value); }
        }

        public string LabelContentVersion
        {
            get { return GetProperty(() => LabelContentVersion); }
            set { SetProperty(() => LabelContentVersion, value); }
        }

        public string ProdName
        {
            get { return this._edsNetworkNodeInfo.ProdName; }
        }

        /// <summary>
        /// 此属性获取的是EDS文件的MajRev和MinRev组成的值
        /// </summary>
        public string Version
        {
            // Joins the major and minor revision with a dot. For example, MajRev "2" and MinRev
            // "10" give "2.10". The separate Revision field is not included.
            get { return MajRev + "." + MinRev; }
        }

        public string VendCode
        {
            // Puts the name in parentheses after the code. For example, code 5 with name N gives
            // "5 (N)".
            get { return this._edsNetworkNodeInfo.VendCode + " (" + this._edsNetworkNodeInfo.VendName + ")"; }
        }

        public string ProdType
        {
            // Uses the same pattern as VendCode: the numeric type followed by its text form in
            // parentheses.
            get { return this._edsNetworkNodeInfo.ProdType + " (" + this._edsNetworkNodeInfo.ProdTypeStr + ")"; }
        }

        public string ProdCode
        {
            get { return this._edsNetworkNodeInfo.ProdCode; }
        }

        public string MajRev
        {
            get { return this._edsNetworkNodeInfo.MajRev; }
        }

        public string Revision
        {
            get { return this._edsNetworkNodeInfo.Revision; }
        }

        public string MinRev
        {
            get { return this._edsNetworkNodeInfo.MinRev; }
        }

        protected override void OnLanguageChanged()
        {
            // The header is "EIP " followed by the translated BOP_INFORMATION text, so only that
            // part changes with the language.
            this.GroupBoxHeader = string.Format("EIP {0}", UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"));
            this.LabelContentProdName = UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_PRODUCTNAME");
            this.LabelContentVersion = UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_ProductVersion");
        }
    }
}
