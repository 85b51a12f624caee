/*
 * Represents one cam table of a device as a tree node, and keeps these in step with the table's
 * data: the node, its editor panel and two program variables named after the table. The
 * constructor wires the context menu, double-click and rename events. Unless the table is restored
 * from file, it also creates the cam-point variable first and then the tappet variable, which
 * receives the cam-point variable. GetEcamVariableType maps the compile output style to a variable
 * type. From that type, the dimension helpers and SetCamPointVariableInitialValue build the
 * variable's size and its bracketed initial-value text. ControlPointsChange,
 * ECamDataPropertyChange and TappetPointsChange resize, create or remove the variables from the
 * current data, and Dispose drops the subscriptions, closes the view model and disposes the
 * adapter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Model;
using PelreLin.DranoVel.ECAMComponentAdapter;
using PelreLin.DranoVel.ComponentContainer.View;
using PelreLin.DranoVel.ComponentContainer.ViewModel;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Common.UI;
using PelreLin.Designer.Application.Package.ECam;
using PelreLin.Plc.Corner.Motion.ECam.Model;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    /// <summary>
    /// 類別 QuamevikECAMTable 提供 QUAMEVIK ECAM Module 功能中，一個 ECAM Table 的相關功能。
    /// </summary>
    public class QuamevikECAMTable : QuamevikNodeBase, IQuamevikECAMTable, IDisposable
    {
        /// <summary> QUAMEVIK 節點名稱 </summary>
        private readonly string NODE_NAME = "E-CAM Table";

        /// <summary> Variable 內，字串轉檔使用，指定浮點數數字小數點位數為 6 位(小數點第 6 位) (可以小於實際數值的小數點位數) </summary>
        private readonly string StringFormatFloatDigitNumber_F6 = "f6";

        /// <summary> Variable 內，字串轉檔使用，指定浮點數數字小數點位數為 1 位(小數點第 1 位) (可以小於實際數值的小數點位數) </summary>
        private readonly string StringFormatFloatDigitNumber_F1 = "f1";

        /// <summary> 作為 ECAM Table 名稱結尾變數名稱用 Suffix 文字 </summary>
        private readonly string VarialeName_Sufffix_CamPoint = "_CamPoint";

        /// <summary> 作為 Tappet Group 名稱結尾變數名稱用 Suffix 文字 </summary>
        private readonly string VarialeName_Sufffix_CamTappet = "_CamTappet";


        /// <summary> 變數內容使用的關鍵字詞 1: lrMasterPos  </summary>
        private readonly string Variable_KeyWord_lrMasterPos = "lrMasterPos";

        /// <summary> 變數內容使用的關鍵字詞 2: lrSlavePos </summary>
        private readonly string Variable_KeyWord_lrSlavePos = "lrSlavePos";

        /// <summary> 變數內容使用的關鍵字詞 3: lrSlaveVel </summary>
        private readonly string Variable_KeyWord_lrSlaveVel = "lrSlaveVel";

        /// <summary> 變數內容使用的關鍵字詞 4: lrSlaveAcc  </summary>
        private readonly string Variable_KeyWord_lrSlaveAcc = "lrSlaveAcc";

        /// <summary> 變數內容使用的關鍵字詞 5: lrSlaveJerk </summary>
        private readonly string Variable_KeyWord_lrSlaveJerk = "lrSlaveJerk";

        /// <summary> 變數內容使用的關鍵字詞 6: lrSymmetry  </summary>
        private readonly string Variable_KeyWord_lrSymmetry = "lrSymmetry";

        /// <summary> 變數內容使用的關鍵字詞 7: eCurveType </summary>
        private readonly string Variable_KeyWord_eCurveType = "eCurveType";

        /// <summary> 變數內容使用的關鍵字詞 7: lrMasterDisplacement </summary>
        private readonly string Variable_KeyWord_lrMasterDisplacement = "lrMasterDisplacement";

        /// <summary> 變數內容使用的關鍵字詞 8: EquidistantCamPoint </summary>
        private readonly string Variable_KeyWord_EquidistantCamPoint = "EquidistantCamPoint";

        /// <summary> 變數內容使用的關鍵字詞 9: iGroupId </summary>
        private readonly string Variable_KeyWord_GroupId = "iGroupId";

        /// <summary> 變數內容使用的關鍵字詞 10: iTappetType := MC_CAM_TAPPET_TYPE# </summary>
        private readonly string Variable_KeyWord_TappetType_MC_CAM_TAPPET_TYPE_ = "iTappetType := MC_CAM_TAPPET_TYPE#";

        /// <summary> 變數內容使用的關鍵字詞 11: TAPPET_NONE </summary>
        private readonly string Variable_KeyWord_TappetType_TAPPET_NONE = "TAPPET_NONE";

        /// <summary> 變數內容使用的關鍵字詞 12: TAPPET_ALL </summary>
        private readonly string Variable_KeyWord_TappetType_TAPPET_ALL = "TAPPET_ALL";

        /// <summary> 變數內容使用的關鍵字詞 13: TAPPET_POSITIVE </summary>
        private readonly string Variable_KeyWord_TappetType_TAPPET_POSITIVE = "TAPPET_POSITIVE";

        /// <summary> 變數內容使用的關鍵字詞 14: TAPPET_NEGATIVE </summary>
        private readonly string Variable_KeyWord_TappetType_TAPPET_NEGATIVE = "TAPPET_NEGATIVE";

        /// <summary> 變數內容使用的關鍵字詞 15: iTappetAction := MC_CAM_TAPPET_ACTION# </summary>
        private readonly string Variable_KeyWord_TappetAction_MC_CAM_TAPPET_ACTION_ = "iTappetAction := MC_CAM_TAPPET_ACTION#";

        /// <summary> 變數內容使用的關鍵字詞 16: TAPPET_ACTION_NONE </summary>
        private readonly string Variable_KeyWord_TappetAction_NONE = "TAPPET_ACTION_NONE";

        /// <summary> 變數內容使用的關鍵字詞 17: TAPPET_ACTION_ON </summary>
        private readonly string Variable_KeyWord_Tappet_Action_ON = "TAPPET_ACTION_ON";

        /// <summary> 變數內容使用的關鍵字詞 18: TAPPET_ACTION_OFF </summary>
        private readonly string Variable_KeyWord_Tappet_Action_OFF = "TAPPET_ACTION_OFF";

        /// <summary> 變數內容使用的關鍵字詞 19: TAPPET_ACTION_INVERT </summary>
        private readonly string Variable_KeyWord_Tappet_Action_INVERT = "TAPPET_ACTION_INVERT";

        /// <summary> 變數內容使用的關鍵字詞 20: TAPPET_ACTION_TIME </summary>
        private readonly string Variable_KeyWord_Tappet_Action_TIME = "TAPPET_ACTION_TIME";

        /// <summary> 變數內容使用的關鍵字詞 21: "0.5" </summary>
        private readonly string Variable_KeyWord_Symmetry_05 = "0.5";

        /// <summary> 變數內容使用的關鍵字詞 22: "POLYNOMIAL_5" </summary>
        private readonly string Variable_KeyWord_POLYNOMIAL_5 = "POLYNOMIAL_5";

        /// <summary> 變數內容使用的關鍵字詞 23: ":=" </summary>
        private readonly string Variable_KeyWord_Symbol_Equal_ = " := ";

        /// <summary> 變數內容使用的關鍵字詞 24: "," </summary>
        private readonly string Variable_KeyWord_Symbol_Comma_ = ", ";

        /// <summary> 變數內容使用的關鍵字詞 25: "MC_VDI_CAM_CURVE_TYPE#" </summary>
        private readonly string Variable_KeyWord_MC_VDI_CAM_CURVE_TYPE_ = "MC_VDI_CAM_CURVE_TYPE#";

        /// <summary> 變數內容使用的關鍵字詞 26: "MC_EQUIDISTANT_CAM_POINT_DATA" </summary>
        private readonly string Variable_Type_MC_EQUIDISTANT_CAM_POINT_DATA = "MC_EQUIDISTANT_CAM_POINT_DATA";


        /// <summary> ECAM Table 元件畫面 </summary>
        private FrameworkElement ecamView;

        /// <summary> ECAM Table 元件畫面 </summary>
        protected FrameworkElement ECAMTableView
        {
            // The view is built lazily on the first read and then reused. Any read of this
            // property creates it if it does not exist yet, including the reads in Disable and
            // Dispose.
            get
            {
                if (ecamView == null)
                {
                    ecamView = new ContainerView();
                    // The view model gets the same adapter this table owns, so edits made in the
                    // editor act on the same cam data the variables are built from.
                    var viewModel = new ECAMContainerViewModel(this.ECAMAdapter);
                    // The ContentId set here is the node's ContentId.
                    // OpenECAMTableViewWithAskLocked passes it to the layout manager to tell
                    // whether this table's panel is already open.
                    viewModel.ContentId = NodeContentId;
                    // ReloadDisplayName, Disable and Dispose find the view model again through
                    // DataContext, so it must stay an ECAMContainerViewModel for the title, close
                    // and dispose steps to reach it.
                    ecamView.DataContext = viewModel;
                }
                return ecamView;
            }
        }

        /// <summary> QUAMEVIK 硬體裝置資訊 </summary>
        private IQuamevikDeviceInfo quamevikDevice;

        /// <summary> ECAM Table 名稱 </summary>
        public string Name { get; private set; }


        /// <summary> ECAM Table 節點 ContentId </summary>
        public object NodeContentId { get; private set; }


        /// <summary> ECAM Data </summary>
        public IECamData EcamData { get; private set; }

        /// <summary> ECAM Table adapter </summary>
        public IECAMAdapter ECAMAdapter
        {
            get { return this.ecamTableAdapter; }
        }

        /// <summary> ECAM Table Node </summary>
        public ITreeNodeItem ECAMTableNode { get; private set; }

        /// <summary> Global Guid </summary>
        public Guid GlobalGuid { get; private set; }

        /// <summary> ECAM Table 使用的 tag Variable </summary>
        public Variable TableVariable
        {
            get { return this.tableVariable; }
        }

        /// <summary> Tappet Group 使用的 tag Variable </summary>
        public Variable TappetVariable
        {
            get { return this.tappetVariable; }
        }

        /// <summary> DevicePackageECam </summary>
        private DevicePackageECam devicePackageECam;

        /// <summary> ECAMTableContextMenu </summary>
        private QuamevikECAMTableContextMenu contextMenu;

        /// <summary> ECAM Table adapter </summary>
        private QuamevikECAMTableAdapter ecamTableAdapter;

        /// <summary> ECAM Var manager </summary>
        private QuamevikEcamVarManager ecamVarManager;

        /// <summary> ECAM APP Import manager </summary>
        private ECamAPIFuncObjectCorner ecamAppImpFuncObject;

        /// <summary> 刪除命令 </summary>
        private ICommand removeCommand;

        /// <summary> 顯示屬性命令 </summary>
        private ICommand showPropertyCommand;

        /// <summary> 導入檔案命令 </summary>
        private ICommand importCommand;

        /// <summary> 匯出檔案命令 </summary>
        private ICommand exportCommand;

        /// <summary> import  file path </summary>
        private string importFilePath;

        /// <summary> export  file path </summary>
        private string exportFilePath;

        /// <summary> 建立時，ECAM Table 要使用的 tag Variable </summary>
        private Variable tableVariable;

        /// <summary> 建立時，Tappet Group 要使用的 tag Variable </summary>
        private Variable tappetVariable;

        /// <summary> Remove ECAM 成功時事件 </summary>
        public Func<IQuamevikECAMTable, bool> RemoveECAMTableEvent { get; set; }


        /// <summary>
        /// 初始化 QuamevikECAMTable 類別的新執行個體。
        /// </summary>
        /// <param name="quamevikDevice"> 代表 QuamevikDevice 的 IQuamevikDeviceInfo 介面實作 </param>
        /// <param name="ecamTableNode"> 代表 ECAM Table 用的節點 </param>
        /// <param name="ecamComponentResource"> 代表 QuamevikECAMComponentResource 的節點 </param>
        /// <param name="ecamVarManager"> 代表管理此 Device 的上層所使用的 ecamVarManager </param>
        /// <param name="ecamData"> 代表 IECamData 的 IECamData 介面實作</param>
        /// <param name="ctrl"> 可控制 Form 名稱 </param>
        /// <param name="isRecoveredByFile"> 是否由檔案還原 (還原時不建立變數) </param>
        public QuamevikECAMTable(IQuamevikDeviceInfo quamevikDevice, ITreeNodeItem ecamTableNode, QuamevikECAMComponentResource ecamComponentResource, QuamevikEcamVarManager ecamVarManager, IECamData ecamData, System.Windows.Forms.Control ctrl = null,bool isRecoveredByFile = false) : base(quamevikDevice)
        {
            // This copy of the device info is the one ReloadDisplayName reads for the device name
            // in the editor title, and Dispose clears it after unsubscribing from its rename
            // event.
            this.quamevikDevice = quamevikDevice;
            this.EcamData = ecamData;
            this.ECAMTableNode = ecamTableNode;
            // The node's ContentId is kept separately so it stays available to the lazily built
            // view even after the node reference is cleared in Dispose.
            this.NodeContentId = ecamTableNode.ContentId;
            this.ecamVarManager = ecamVarManager;

            // The cast gives null unless the manager's API object is an ECamAPIFuncObjectCorner.
            // The equidistant and two-dimension output paths call it without a check, so those
            // outputs need that type.
            this.ecamAppImpFuncObject = ecamComponentResource.EcamManager.APIFuncObj as ECamAPIFuncObjectCorner;

            // The adapter's ContextMenu must be an QuamevikECAMTableContextMenu. Otherwise contextMenu
            // is null and the event subscription below throws.
            ecamTableAdapter = new QuamevikECAMTableAdapter(ecamComponentResource.DevicePackageECam, ecamData, ctrl);
            contextMenu = ecamTableAdapter.ContextMenu as QuamevikECAMTableContextMenu;

            // 設定節點右鍵功能
            this.ECAMTableNode.ContextMenuViewModel = new QuamevikECAMTableNodeMenuViewModel(this.contextMenu);

            // ECAM 刪除
            contextMenu.RemoveECAMDataEvent += (x) => RemoveECAMData(x);

            // ECAM Table 節點雙擊開啟畫面
            this.ECAMTableNode.DoubleClick += OpenECAMTableViewWithAskLocked;

            // Quamevik 動態刷新名稱用
            quamevikDevice.DeviceNameChanged += QuamevikDevice_DeviceNameChanged;
            // A rename of the table identifier raises PropertyChanged on the identifier object
            // itself. IdentifierName_PropertyChanged passes the new text to ReloadDisplayName,
            // which renames the node and both variables.
            EcamData.IdentifierName.PropertyChanged += this.IdentifierName_PropertyChanged;

            // 建立變數
            if (!isRecoveredByFile)
            {
                // The table variable is created first because AddTappetVariable hands
                // tableVariable to AddEcamTappetVariable, and reversing the calls would pass it
                // null. When restoring from file neither call runs, and the variables are looked
                // up instead through RestorVariableData.
                AddEcamTableVariable();
                AddTappetVariable();
            }
        }

        /// <summary>
        /// 刪除ECAM Data
        /// </summary>
        /// <param name="ecamData"> ECAM Data </param>
        /// <returns>刪除成功還是失敗</returns>
        private bool RemoveECAMData(IECamData ecamData)
        {
            // The steps run in this order: remove the node, remove both variables, then call the
            // owner's handler while this object is still intact. Only after that does Dispose
            // unsubscribe and null the members. The handler is invoked without a null check, so
            // RemoveECAMTableEvent has to be assigned before the context menu can raise a removal.
            this.ECAMTableNode.Delete();
            RemoveEcamTableVariable();
            bool bResult = this.RemoveECAMTableEvent(this);
            
            // 自己的解構
            this.Dispose();
            // The result is whatever the owner's removal handler returned. Node and variable
            // removal are not reflected in it.
            return bResult;
        }

        /// <summary>
        /// 呼叫顯示ECAM元件畫面，
        /// 並詢問 lock
        /// </summary>
        public void OpenECAMTableViewWithAskLocked()
        {
            // The key used for the open-panel check is the view model's ContentId, which is the
            // node's ContentId, or the view's Name otherwise. Reading ECAMTableView here also
            // builds the view on the first open.
            object contentId = this.ECAMTableView.DataContext is ECAMContainerViewModel ? (this.ECAMTableView.DataContext as ECAMContainerViewModel).ContentId : this.ECAMTableView.Name;

            // 已開啟的要排除
            if (this.EcamData?.SecurityMgr?.IsLock() == true && !UIFrameworkManager.LayoutManager.CheckDocumentPanelIsExist(contentId))
            {
                // The password dialog is shown only when the data reports a lock and the panel is
                // not open yet, so returning to an open panel does not ask again. A Cancel result
                // aborts the open, and any other result continues.
                var checkPassword = new XtraForm_CheckPassword(new ViewModel_XtraForm_CheckPassword(this.EcamData.SecurityMgr));
                if (checkPassword.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }

            // 將畫面顯示在上層元件頁面
            UIFrameworkManager.LayoutManager.AddDocumentPanel(this.ECAMTableView, true);
            // Called with no name, ReloadDisplayName skips the node and variable renames, which
            // need a name, and only refreshes the editor title from the current device and node
            // names.
            this.ReloadDisplayName();
        }

        /// <summary>
        /// 顯示ECAM元件畫面
        /// </summary>
        public void OpenECAMTableView()
        {
            // 將畫面顯示在上層元件頁面
            UIFrameworkManager.LayoutManager.AddDocumentPanel(this.ECAMTableView, true);
            // Same as OpenECAMTableViewWithAskLocked but with no lock or password check.
            this.ReloadDisplayName();
        }

        /// <summary>
        /// 當MSX裝置名稱改變時，更新名稱
        /// </summary>
        /// <param name="sender"> 事件發送者 </param>
        /// <param name="e"> 事件參數 </param>
        private void QuamevikDevice_DeviceNameChanged(object sender, EventArgs e)
        {
            // A device rename only changes the editor title. Node and variable names are left
            // alone because no new name is passed.
            this.ReloadDisplayName();
        }

        private void IsModified_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 當 PropertyObservable 內容是 ReferenceString 且內容改變時
        /// 同步改變 ECAM Data 及 tag variable 名稱
        /// </summary>
        /// <param name="sender"> 事件發送者 </param>
        /// <param name="e"> 事件參數 </param>
        private void IdentifierName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a sender of type ReferenceString is handled, and its RString is read as the new
            // table name. Any other sender causes no change.
            string eCAMTableName = default;
            if (sender is SolsaVel.Common.Utility.ReferenceString)
            {
                eCAMTableName = (sender as SolsaVel.Common.Utility.ReferenceString).RString;
                this.ReloadDisplayName(eCAMTableName);
            }
        }

        /// <summary>
        /// 當MSX裝置名稱改變時，更新名稱
        /// </summary>
        private void ReloadDisplayName(string newName = null)
        {
            // 加入 ECAM 名稱
            if (!string.IsNullOrEmpty(newName))
            {
                // The node's EditName changes only for a non-empty name. The variable renames
                // below accept any non-null name, so an empty string still renames the variables.
                this.ECAMTableNode.EditName = newName;
            }

            // The part of the current variable name from its last underscore is kept as the
            // suffix. For example, "Cam1_CamPoint" renamed to "Cam2" takes "_CamPoint" and becomes
            // "Cam2_CamPoint". A new name that contains underscores still works, because only the
            // current name is searched. The current name is expected to contain an underscore, as
            // the names built with the suffix constants do.
            if (this.tableVariable != null && newName != null)
            {
                this.tableVariable.Name = newName + this.tableVariable.Name.Substring(this.tableVariable.Name.LastIndexOf("_"));
            }

            // Same rule for the tappet variable: "Cam1_CamTappet" with "Cam2" becomes
            // "Cam2_CamTappet".
            if (this.tappetVariable != null && newName != null)
            {
                this.tappetVariable.Name = newName + this.tappetVariable.Name.Substring(this.tappetVariable.Name.LastIndexOf("_"));
            }

            // The field is read instead of the ECAMTableView property, so a title refresh never
            // builds a view that has not been opened.
            if (this.ecamView != null)
            {
                if (this.ecamView.DataContext is ECAMContainerViewModel ecamContainerViewModel)
                {
                    // The title joins the device name and the node's display name with an
                    // underscore. For example, device "Press1" and node "Cam1" give "Press1_Cam1".
                    ecamContainerViewModel.DisplayName = this.quamevikDevice.DeviceName + "_" + this.ECAMTableNode.DisplayName;
                }
            }
        }

        /// <summary>
        /// 啟動模組功能
        /// </summary>
        public void Enable()
        {
            // Each Enable adds one more subscription of the same handler on top of the
            // constructor's. Each Disable removes one. A delegate added twice runs twice for a
            // single double-click.
            this.ECAMTableNode.DoubleClick += this.OpenECAMTableViewWithAskLocked;
            // The context menu is switched on with the node, so its removal and other actions
            // follow the same enabled state.
            this.contextMenu.Enable();
        }

        /// <summary>
        /// 禁用模組功能
        /// </summary>
        public void Disable()
        {
            this.ECAMTableNode.DoubleClick -= this.OpenECAMTableViewWithAskLocked;
            this.contextMenu.Disable();

            // Reading ECAMTableView builds the view if it does not exist yet. Closing the view
            // model then closes the editor for this table.
            if (this.ECAMTableView != null)
            {
                if (this.ECAMTableView.DataContext is ECAMContainerViewModel ecamContainerViewModel)
                {
                    ecamContainerViewModel.Close();
                }
            }
        }

        /// <summary>
        /// 添加 ECAM Table 程式變數
        /// </summary>
        /// <returns>是否添加成功</returns>
        private bool AddEcamTableVariable()
        {
            // A variable is created only when the compile format gives at least one point and the
            // type is known. A table with no points, or data that is not ECamDataCorner, gets no
            // variable and the method returns false.
            bool bIsAddVariable = false;
            EcamVariableType variableType = GetEcamVariableType();
            int dimensionNumber = GetTableVariableDimensionByCompileFormat();
            if (dimensionNumber > 0 && variableType != EcamVariableType.Unknown)
            {
                // The name is the table identifier plus "_CamPoint". For example, "Cam1" gives
                // "Cam1_CamPoint", which is the pattern ReloadDisplayName and RecoverVariables
                // depend on.
                string variableName = this.EcamData.IdentifierName.RString + this.VarialeName_Sufffix_CamPoint;
                this.tableVariable = ecamVarManager.AddEcamTableVariable(variableName, dimensionNumber, variableType);
                // The initial value is written right after creation because
                // SetCamPointVariableInitialValue writes into tableVariable, which is only set by
                // the line above.
                this.SetCamPointVariableInitialValue();
                bIsAddVariable = true;
            }

            return bIsAddVariable;
        }

        /// <summary>
        /// 添加 ECAM Table Tappet Group 程式變數
        /// </summary>
        /// <returns>是否添加成功</returns>
        private bool AddTappetVariable()
        {
            bool bIsAddVariable = false;
            int tappetGroupDimensionNumber = 0;
            // Only ECamDataCorner data has tappet groups, so other data leaves the tappet variable
            // untouched.
            if ((this.EcamData is ECamDataCorner))
            {
                // The dimension is the raw number of tappet points summed over all groups, for
                // example 2 + 3 = 5, counted before any TappetClose filtering. TappetPointsChange
                // instead sizes the variable by the entries actually written.
                if (((this.EcamData as ECamDataCorner).TappetGroupDataManager?.TappetGroupData?.Count() ?? 0) > 0)
                {
                    foreach (ITappetGroup x in (this.EcamData as ECamDataCorner).TappetGroupDataManager.TappetGroupData)
                    {
                        NodeTappetDataGroup tappetGroupData = x as NodeTappetDataGroup;
                        tappetGroupDimensionNumber += tappetGroupData?.TappetPointList?.Count() ?? 0;
                    }
                }

                // With zero tappet points, no variable is created and any existing tappet variable
                // is removed. The manager treats removing a missing variable as no action.
                if (tappetGroupDimensionNumber > 0)
                {
                    // The name is the table identifier plus "_CamTappet". For example, "Cam1"
                    // gives "Cam1_CamTappet".
                    string variableName = this.EcamData.IdentifierName.RString + this.VarialeName_Sufffix_CamTappet;
                    // The table variable is passed in, so it needs to exist before this call. The
                    // constructor and ControlPointsChange create it first.
                    this.tappetVariable = ecamVarManager.AddEcamTappetVariable(this.tableVariable, variableName, tappetGroupDimensionNumber, EcamVariableType.MC_CAM_TAPPET);
                }
                else
                {
                    // variable 不存在不會做任何事情
                    ecamVarManager.RemoveVariable(ref this.tappetVariable);
                }
            }           

            return bIsAddVariable;
        }


        /// <summary>
        /// 還原變數
        /// </summary>
        /// <returns>是否添加成功</returns>
        private bool RecoverVariables()
        {
            try
            { 
                // The variables are looked up by the same derived names used at creation,
                // "<identifier>_CamPoint" and "<identifier>_CamTappet". Any exception is
                // swallowed, and fields assigned before the throw keep their new values.
                string tableVariableName = this.EcamData.IdentifierName.RString + this.VarialeName_Sufffix_CamPoint;
                this.tableVariable = ecamVarManager.GetExistingVariable(tableVariableName);

                string tappetVariableName = this.EcamData.IdentifierName.RString + this.VarialeName_Sufffix_CamTappet;
                this.tappetVariable = ecamVarManager.GetExistingVariable(tappetVariableName);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// 設定 Point 內容至變數的 Initial value
        /// </summary>
        public void SetCamPointVariableInitialValue()
        {
            // Builds the initial-value text for the type chosen by the compile output and writes
            // it into tableVariable. Nothing is written for data other than ECamDataCorner, for
            // the tappet and unknown types, or when there are no points, because the text then
            // stays empty.
            if (this.EcamData is ECamDataCorner == true)
            {
                int dimensionCount = GetControlPointAmount();
                EcamVariableType variableType = GetEcamVariableType();

                string initialJsonString = string.Empty;
                switch (variableType)
                {
                    case EcamVariableType.MC_VDI_CAM_POINT:
                        {
                            if ((this.EcamData as ECamDataCorner)?.ControlPointManager?.ControlPointList?.Count() > 0)
                            {
                                // Each control point becomes one parenthesised record with master
                                // position, slave position, velocity, acceleration, jerk, symmetry
                                // and curve type. For example: "[(lrMasterPos := 0.000000,
                                // lrSlavePos := 10.000000, lrSlaveVel := 0.000000, lrSlaveAcc :=
                                // 0.000000, lrSlaveJerk := 0.000000, lrSymmetry := 0.5, eCurveType
                                // := MC_VDI_CAM_CURVE_TYPE#MC_PARABOLA)]".
                                initialJsonString = "[";
                                foreach (var controlPoint in (this.EcamData as ECamDataCorner)?.ControlPointManager?.ControlPointList)
                                {
                                    // The curve's define name is mapped to the controller's curve
                                    // name. The result is appended after the
                                    // "MC_VDI_CAM_CURVE_TYPE#" prefix, for example
                                    // "MC_VDI_CAM_CURVE_TYPE#MC_PARABOLA".
                                    string curveType = TransferCurveAlgorithmTypeToString(controlPoint?.CurveInfo?.DefineName);
                                    if (string.IsNullOrEmpty(curveType))
                                    {
                                        initialJsonString = initialJsonString + "(" +
                                        this.Variable_KeyWord_lrMasterPos + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.MasterPosition.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                        this.Variable_KeyWord_lrSlavePos + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlavePosition.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                        this.Variable_KeyWord_lrSlaveVel + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlaveVelocity.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                        this.Variable_KeyWord_lrSlaveAcc + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlaveAcceleration.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                        this.Variable_KeyWord_lrSlaveJerk + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlaveJerk.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                        this.Variable_KeyWord_lrSymmetry + this.Variable_KeyWord_Symbol_Equal_ + this.Variable_KeyWord_Symmetry_05 + this.Variable_KeyWord_Symbol_Comma_ +
                                        this.Variable_KeyWord_eCurveType + this.Variable_KeyWord_Symbol_Equal_ + this.Variable_KeyWord_MC_VDI_CAM_CURVE_TYPE_ + this.Variable_KeyWord_POLYNOMIAL_5 + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                    }
                                    else
                                    {
                                        // The positions and derivatives use six decimals ("f6"),
                                        // while symmetry uses one ("f1"). So 0.5 prints as "0.5",
                                        // and finer values are rounded to one place. ToString with
                                        // these formats uses the current culture's decimal
                                        // separator.
                                        initialJsonString = initialJsonString + "(" +
                                                                        this.Variable_KeyWord_lrMasterPos + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.MasterPosition.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_lrSlavePos + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlavePosition.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_lrSlaveVel + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlaveVelocity.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_lrSlaveAcc + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlaveAcceleration.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_lrSlaveJerk + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.SlaveJerk.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_lrSymmetry + this.Variable_KeyWord_Symbol_Equal_ + controlPoint.Symmetry.ToString(this.StringFormatFloatDigitNumber_F1) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_eCurveType + this.Variable_KeyWord_Symbol_Equal_ + this.Variable_KeyWord_MC_VDI_CAM_CURVE_TYPE_ + curveType + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                    }


                                }
                                // Every record ends with ", ", so the last separator is cut before
                                // the closing bracket. For example, "[(a), (b), " becomes "[(a),
                                // (b)]".
                                initialJsonString = initialJsonString.Substring(0, initialJsonString.LastIndexOf(this.Variable_KeyWord_Symbol_Comma_)) + "]";
                            }
                        }
                        break;
                    case EcamVariableType.MC_EQUIDISTANT_CAM_POINT_DATA:
                        {
                            // The one-dimensional array holds only slave positions. The master
                            // spacing is given as a single displacement, which is why this format
                            // ends with lrMasterDisplacement.
                            var y = ecamAppImpFuncObject.GetOneDimensionaPointArray(this.EcamData).ToList();
                            if (y?.Count() > 0)
                            {
                                // Example with slave positions 1 and 2 and a maximum master
                                // position of 360: "(EquidistantCamPoint := [(lrSlavePos :=
                                // 1.000000), (lrSlavePos := 2.000000)], lrMasterDisplacement :=
                                // 360.000000)".
                                initialJsonString = "(" + this.Variable_KeyWord_EquidistantCamPoint + this.Variable_KeyWord_Symbol_Equal_ + "[";
                                foreach (var item in y)
                                {
                                    initialJsonString = initialJsonString + "(" +
                                    this.Variable_KeyWord_lrSlavePos + this.Variable_KeyWord_Symbol_Equal_ + item.ToString(this.StringFormatFloatDigitNumber_F6) + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                }
                                // The inner list's last ", " is trimmed and the bracket closed
                                // before the displacement is appended. The cast to ECamDataCorner
                                // holds because the outer check already passed.
                                initialJsonString = initialJsonString.Substring(0, initialJsonString.LastIndexOf(this.Variable_KeyWord_Symbol_Comma_)) + "]" + this.Variable_KeyWord_Symbol_Comma_ + 
                                this.Variable_KeyWord_lrMasterDisplacement + this.Variable_KeyWord_Symbol_Equal_ + (this.EcamData as ECamDataCorner).MaxMasterPosition.ToString(this.StringFormatFloatDigitNumber_F6) + ")" ;

                            }
                        }
                        break;

                    case EcamVariableType.MC_CAM_POINT:
                        {
                            // Each two-dimensional point becomes a master and slave pair. For
                            // example, X = 0 and Y = 5 give "(lrMasterPos := 0.000000, lrSlavePos
                            // := 5.000000)", and the list is wrapped in square brackets.
                            var y = ecamAppImpFuncObject.GetTwoDimensionPointArray(this.EcamData).ToList();
                            if (y?.Count() > 0)
                            {
                                initialJsonString = "[";
                                foreach (var item in y)
                                {
                                    initialJsonString = initialJsonString + "(" +
                                    this.Variable_KeyWord_lrMasterPos + this.Variable_KeyWord_Symbol_Equal_ + item.X.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                    this.Variable_KeyWord_lrSlavePos + this.Variable_KeyWord_Symbol_Equal_ + item.Y.ToString(this.StringFormatFloatDigitNumber_F6)  + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                }
                                // The last ", " is trimmed the same way as in the other formats,
                                // for example "[(p1), (p2), " becomes "[(p1), (p2)]".
                                initialJsonString = initialJsonString.Substring(0, initialJsonString.LastIndexOf(this.Variable_KeyWord_Symbol_Comma_)) + "]";

                            }
                        }
                        break;
                    // The tappet type has its own variable and is filled by
                    // SetTappetPointVariableInitialValueNDimension, so it adds nothing to the
                    // table variable.
                    case EcamVariableType.MC_CAM_TAPPET:
                        break;
                    case EcamVariableType.Unknown:
                        break;
                }

                // An empty string leaves the variable's current initial value unchanged, for
                // example when the table has no points.
                if (!string.IsNullOrEmpty(initialJsonString))
                {
                    // The text goes into tableVariable, so the cam-point variable is expected to
                    // exist already. AddEcamTableVariable and ControlPointsChange create it before
                    // this runs.
                    ecamVarManager.ChangeInitialValue(this.tableVariable, initialJsonString);
                }
            }
        }

        /// <summary>
        /// Maps a curve define name to the curve-type text used in the VDI point records. Every
        /// branch assigns a non-empty name, and any name not listed, including null, falls back to
        /// "MC_POLYNOMIAL_5". For example, "polynomial_3_mm" gives "MC_POLYNOMIAL_3_MODIFIABLE".
        /// </summary>
        private string TransferCurveAlgorithmTypeToString(string curveDefineName)
        {
            string curveType = string.Empty;
            // A switch on a null string matches no case label in C#, so null goes to the default
            // branch.
            switch (curveDefineName)
            {
                case "straight_line":
                    curveType = "MC_STRAIGHT_LINE";
                    break;
                case "parabola":
                    curveType = "MC_PARABOLA";
                    break;
                case "polynomial_3": 
                    curveType = "MC_POLYNOMIAL_3";
                    break;
                case "polynomial_3_mm": 
                    curveType = "MC_POLYNOMIAL_3_MODIFIABLE";
                    break;
                case "polynomial_5": 
                    curveType = "MC_POLYNOMIAL_5";
                    break;
                case "polynomial_5_mm":
                    curveType = "MC_POLYNOMIAL_5_MODIFIABLE";
                    break;
                case "simple_harmonic":
                    curveType = "MC_SIMPLEHARMONIC";
                    break;
                case "polynomial_7":
                    curveType = "MC_POLYNOMIAL_7";
                    break;
                case "polynomial_7_mm":
                    curveType = "MC_POLYNOMIAL_7_MODIFIABLE";
                    break;
                default:
                    curveType = "MC_POLYNOMIAL_5";
                    break;
            }
            return curveType;
        }

        /// <summary>
        /// 設定 Tappet 內容至變數的 Initial value
        /// </summary>
        /// <returns>若為 0, 則代表沒有點, 反之則為點的維度</returns>
        public int SetTappetPointVariableInitialValueNDimension(bool setInitialValue)
        {
            // Counts how many tappet records the current data produces and, when setInitialValue
            // is true, also builds their text and writes it into tappetVariable. With false it
            // only counts, which TappetPointsChange uses to size the variable.
            int realTappetPointDimensionN = 0;
            if (this.EcamData is ECamDataCorner == true)
            {
                string initialJsonString = string.Empty;
                // With no groups the method returns 0 and writes nothing.
                if ((this.EcamData as ECamDataCorner).TappetGroupDataManager?.TappetGroupData?.Count() > 0)
                {
                    if (setInitialValue == true)
                    {
                        // The opening bracket is added only when writing. Counting alone never
                        // builds text.
                        initialJsonString = "[";
                    }

                    foreach (ITappetGroup x in (this.EcamData as ECamDataCorner).TappetGroupDataManager.TappetGroupData)
                    {
                        NodeTappetDataGroup tappetGroupData = x as NodeTappetDataGroup;
                        // GroupID is read before the null-conditional accesses below, so each
                        // group is expected to be a NodeTappetDataGroup. Its ID is printed into
                        // every record of that group.
                        string groupIdString = tappetGroupData.GroupID.ToString();
                        int forCycleCount = tappetGroupData?.TappetPointList?.Count() ?? 0;
                        if (forCycleCount > 0)
                        {
                            foreach (TappetData item in tappetGroupData?.TappetPointList)
                            {
                                // The two directions are separate enum types, so they are compared
                                // by member name. Equal names mean the point acts the same both
                                // ways and is written as one TAPPET_ALL record rather than two.
                                if (item.PassInPositiveDirection.ToString() == item.PassInNegativeDirection.ToString())
                                {
                                    string actionStr = string.Empty;
                                    // A point closed in both directions produces no record and is
                                    // not counted. The count only grows for directions that
                                    // actually switch.
                                    if (item.PassInPositiveDirection != PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetClose)
                                    {
                                        realTappetPointDimensionN++;
                                        if (setInitialValue)
                                        {
                                            // Example record: "(lrMasterPos := 90.000000,
                                            // iTappetType := MC_CAM_TAPPET_TYPE#TAPPET_ALL,
                                            // iGroupId := 1, iTappetAction :=
                                            // MC_CAM_TAPPET_ACTION#TAPPET_ACTION_ON)". The type
                                            // and action keywords already contain " := ", so no
                                            // separate symbol is added for them.
                                            initialJsonString = initialJsonString + "(" +
                                                                        this.Variable_KeyWord_lrMasterPos + this.Variable_KeyWord_Symbol_Equal_ + item.MasterPosition.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_TappetType_MC_CAM_TAPPET_TYPE_ + this.Variable_KeyWord_TappetType_TAPPET_ALL + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_GroupId + this.Variable_KeyWord_Symbol_Equal_ + groupIdString + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_TappetAction_MC_CAM_TAPPET_ACTION_;

                                            // The action name and the record's closing ")" with ",
                                            // " are appended here, completing the record opened
                                            // above for On, Off and Invert.
                                            switch (item.PassInPositiveDirection)
                                            {
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetClose:
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetOn:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_ON;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetOff:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_OFF;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetInvert:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_INVERT;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // When the two directions differ, each direction that is not
                                    // TappetClose gets its own record. One point can therefore
                                    // count as 0, 1 or 2 records.
                                    string actionStr = string.Empty;
                                    if (item.PassInPositiveDirection != PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetClose)
                                    {
                                        realTappetPointDimensionN++;
                                        if (setInitialValue)
                                        {
                                            // The positive-direction record uses TAPPET_POSITIVE
                                            // and the positive direction's action.
                                            initialJsonString = initialJsonString + "(" +
                                                                        this.Variable_KeyWord_lrMasterPos + this.Variable_KeyWord_Symbol_Equal_ + item.MasterPosition.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_TappetType_MC_CAM_TAPPET_TYPE_ + this.Variable_KeyWord_TappetType_TAPPET_POSITIVE + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_GroupId + this.Variable_KeyWord_Symbol_Equal_ + groupIdString + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_TappetAction_MC_CAM_TAPPET_ACTION_;

                                            switch (item.PassInPositiveDirection)
                                            {
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetClose:
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetOn:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_ON;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetOff:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_OFF;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetInvert:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_INVERT;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    // end item.PassInPositiveDirection

                                    if (item.PassInNegativeDirection != PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetClose)
                                    {
                                        // The negative direction is counted separately from the
                                        // positive one. For example, a point with positive On and
                                        // negative Close gives only a positive record, and
                                        // positive On with negative Off gives two records.
                                        realTappetPointDimensionN++;
                                        if (setInitialValue)
                                        {
                                            // The negative-direction record uses TAPPET_NEGATIVE
                                            // and the negative direction's action, with the same
                                            // master position and group ID as the positive one.
                                            initialJsonString = initialJsonString + "(" +
                                                                        this.Variable_KeyWord_lrMasterPos + this.Variable_KeyWord_Symbol_Equal_ + item.MasterPosition.ToString(this.StringFormatFloatDigitNumber_F6) + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_TappetType_MC_CAM_TAPPET_TYPE_ + this.Variable_KeyWord_TappetType_TAPPET_NEGATIVE + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_GroupId + this.Variable_KeyWord_Symbol_Equal_ + groupIdString + this.Variable_KeyWord_Symbol_Comma_ +
                                                                        this.Variable_KeyWord_TappetAction_MC_CAM_TAPPET_ACTION_;

                                            switch (item.PassInNegativeDirection)
                                            {
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetClose:
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetOn:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_ON;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetOff:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_OFF;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                case PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetInvert:
                                                    actionStr = this.Variable_KeyWord_Tappet_Action_INVERT;
                                                    initialJsonString = initialJsonString + actionStr + ")" + this.Variable_KeyWord_Symbol_Comma_;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    // end item.PassInNegativeDirection
                                }
                            }
                            //end foreach
                        }
                        //end forCycleCount > 0
                    }
                    // 如果 tappet 有真的點(起來or下來)
                    if (realTappetPointDimensionN > 0)
                    {
                        // The count is kept even when not writing, so the return value is valid in
                        // both modes. When writing, the last ", " is trimmed, for example "[(a),
                        // (b), " becomes "[(a), (b)]".
                        if (setInitialValue == true)
                        {
                            initialJsonString = initialJsonString.Substring(0, initialJsonString.LastIndexOf(this.Variable_KeyWord_Symbol_Comma_)) + "]";
                            if (!string.IsNullOrEmpty(initialJsonString))
                            {
                                // The text goes into tappetVariable, which is expected to exist
                                // and to be sized to the returned count. TappetPointsChange sizes
                                // it with this same count.
                                ecamVarManager.ChangeInitialValue(this.tappetVariable, initialJsonString);
                            }
                        }
                        
                    }
                }
            }
            // Example: point A with both directions On gives 1, point B with positive On and
            // negative Off gives 2, and point C closed both ways gives 0, so the method returns 3.
            return realTappetPointDimensionN;
        }

        /// <summary>
        /// 依 compile 輸出格式取得 ECAM Table 對應的 variable type
        /// </summary>
        /// <returns> ECAM Table 對應的 variable type </returns>
        private EcamVariableType GetEcamVariableType()
        {
            // Data other than ECamDataCorner stays Unknown, which blocks creating or resizing the
            // table variable. Output styles not listed fall back to the VDI point type.
            EcamVariableType variableType = EcamVariableType.Unknown;
            if (this.EcamData is ECamDataCorner)
            {
                switch ((this.EcamData as ECamDataCorner).CompileOption.Output)
                {
                    case CompileOption.OutputStyle.MakeVDIConfig:
                        variableType = EcamVariableType.MC_VDI_CAM_POINT;
                        break;
                    case CompileOption.OutputStyle.MakeEquiSpace:
                        variableType = EcamVariableType.MC_EQUIDISTANT_CAM_POINT_DATA;
                        break;
                    case CompileOption.OutputStyle.MakeTwoDimArray:
                        variableType = EcamVariableType.MC_CAM_POINT;
                        break;
                    default:
                        variableType = EcamVariableType.MC_VDI_CAM_POINT;
                        break;
                }
            }

            return variableType;
        }

        /// <summary>
        /// 取得原Point 個數
        /// </summary>
        /// <returns> Control Point 個數 </returns>
        private int GetControlPointAmount()
        {
            // Counts the edited control points, not the compiled output. For example, 4 control
            // points give 4 whatever the output style.
            int dimensionNumber = 0;
            if (this.EcamData is ECamDataCorner)
            {
                dimensionNumber = (this.EcamData as ECamDataCorner)?.ControlPointManager?.ControlPointList?.Count() ?? 0;
            }

            return dimensionNumber;
        }

        /// <summary>
        /// 刪除 ECAM Table 及 Table 對應的 variable
        /// </summary>
        private void RemoveEcamTableVariable()
        {
            // Both variables are removed together. The tappet variable is removed even if the
            // table variable was never created.
            ecamVarManager.RemoveVariable(ref this.tableVariable);
            ecamVarManager.RemoveVariable(ref this.tappetVariable);
        }

        /// <summary>
        /// 還原ECAM Data
        /// </summary>
        /// <param name="srcXml"> ECAM Data 資訊 </param>
        /// <returns>是否添加成功</returns>
        public bool RestorVariableData(XElement srcXml)
        {
            // Both names come from attributes of the saved element. A missing attribute passes a
            // null name to GetExistingVariable. True only means no exception was thrown, not that
            // both variables were found.
            bool restoreResult = false;

            try
            {     
                string tableVariableName = srcXml?.Attribute("TableVariableName")?.Value;
                this.tableVariable = ecamVarManager.GetExistingVariable(tableVariableName);

                string tappetVariableName = srcXml?.Attribute("TappetVariableName")?.Value;
                this.tappetVariable = ecamVarManager.GetExistingVariable(tappetVariableName);

                restoreResult = true;
            }
            catch (Exception ex)
            {
            }

            return restoreResult;
        }

        /// <summary>
        /// Brings the table variable up to date after a data change: its type and dimension first,
        /// then its initial value. The method reports true whenever the type is known.
        /// </summary>
        public bool ECamDataPropertyChange()
        {
            bool bResult = false;
            if (this.GetEcamVariableType() != EcamVariableType.Unknown)
            {
                // The resize runs before the initial value is written, so the text is written into
                // a variable that already has the new type and dimension.
                bResult = this.ControlPointsChange();
                this.SetCamPointVariableInitialValue();
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// 取得ECAM Point 數量(依照 compile 輸出)
        /// </summary>
        /// <returns>ECAM Point 數量</returns>
        private int GetTableVariableDimensionByCompileFormat()
        {
            // The dimension follows the compile output. VDI uses the number of control points,
            // equidistant uses the length of the one-dimensional slave array, and two-dimension
            // uses the number of compiled point pairs. For example, 4 control points compiled to
            // 100 pairs give 4 for VDI and 100 for two-dimension.
            int dimensionCount = 0;
            if (this.EcamData is ECamDataCorner)
            {
                EcamVariableType variableType = GetEcamVariableType();
                switch (variableType)
                {
                    case EcamVariableType.MC_VDI_CAM_POINT:
                        dimensionCount = (this.EcamData as ECamDataCorner)?.ControlPointManager?.ControlPointList?.Count() ?? 0;
                        break;
                    case EcamVariableType.MC_EQUIDISTANT_CAM_POINT_DATA:
                        // The compile functions run here and again in
                        // SetCamPointVariableInitialValue, so the dimension and the written points
                        // come from two separate calls on the same data.
                        var y = ecamAppImpFuncObject.GetOneDimensionaPointArray(this.EcamData).ToList();
                        dimensionCount = y == null ? 0 : y.Count();
                        break;
                    case EcamVariableType.MC_CAM_POINT:
                        var x = ecamAppImpFuncObject.GetTwoDimensionPointArray(this.EcamData).ToList();
                        dimensionCount = x == null ? 0 : x.Count();
                        break;
                    case EcamVariableType.MC_CAM_TAPPET:
                    case EcamVariableType.Unknown:
                    default:
                        break;
                }
            }

            return dimensionCount;
        }

        /// <summary>
        /// 更新ECAM Variable 
        /// </summary>
        /// <returns>更新Variable成功還是失敗</returns>
        public bool ControlPointsChange()
        {
            // With no points or an unknown type nothing changes, and an existing variable keeps
            // its old shape.
            bool bIsAddVariable = false;
            int dimensionCount = GetTableVariableDimensionByCompileFormat();
            EcamVariableType variableType = GetEcamVariableType();
            if (dimensionCount > 0 && variableType != EcamVariableType.Unknown)
            {
                // Without a variable, the full creation path runs, including the initial value. An
                // existing variable only gets its type and dimension changed here, and
                // ECamDataPropertyChange also rewrites its value.
                if (this.tableVariable == null)
                {
                    return this.AddEcamTableVariable();
                }

                bIsAddVariable = ecamVarManager.ChangeVariableType(this.tableVariable, variableType, dimensionCount);
                bIsAddVariable = true;
            }

            return bIsAddVariable;
        }

        /// <summary>
        /// 更新ECAM Tappet Group Variable 
        /// </summary>
        /// <returns>更新Variable成功還是失敗</returns>
        public bool TappetPointsChange()
        {
            // Sizes the tappet variable by the records actually produced rather than by the raw
            // point count, creating or removing it as needed.
            bool bIsAddVariable = false;
            int tappetGroupDimensionNumber = 0;
            if ((this.EcamData is ECamDataCorner))
            {
                // The raw count sums every point in every group, for example 2 + 1 = 3, whatever
                // its directions.
                if (((this.EcamData as ECamDataCorner).TappetGroupDataManager?.TappetGroupData?.Count() ?? 0) > 0)
                {
                    foreach (ITappetGroup x in (this.EcamData as ECamDataCorner).TappetGroupDataManager.TappetGroupData)
                    {
                        NodeTappetDataGroup tappetGroupData = x as NodeTappetDataGroup;
                        tappetGroupDimensionNumber += tappetGroupData?.TappetPointList?.Count() ?? 0;
                    }
                }

                // With no raw points any tappet variable is removed. With some, the variable is
                // created or resized as below.
                if (tappetGroupDimensionNumber > 0)
                {
                    // A new variable is created with the raw count and then corrected to the
                    // record count. For example, 3 raw points where one point switches both ways
                    // differently give 4 records, so it is resized to 4. If all points are closed,
                    // the count is 0 and the new variable is removed again.
                    if (this.tappetVariable == null)
                    {
                        string variableName = this.EcamData.IdentifierName.RString + this.VarialeName_Sufffix_CamTappet;
                        this.tappetVariable = ecamVarManager.AddEcamTappetVariable(this.tableVariable, variableName, tappetGroupDimensionNumber, EcamVariableType.MC_CAM_TAPPET);
                        int realDimension = this.SetTappetPointVariableInitialValueNDimension(false);
                        if (realDimension != tappetGroupDimensionNumber)
                        {
                            if (realDimension != 0)
                            {
                                ecamVarManager.ChangeVariableType(this.tappetVariable, EcamVariableType.MC_CAM_TAPPET, realDimension);
                            }
                            else
                            {
                                ecamVarManager.RemoveVariable(ref this.tappetVariable);
                            }
                            
                        }
                    }
                    else
                    {
                        // An existing variable is resized to the current record count, or removed
                        // if no point switches in either direction.
                        int realDimension = this.SetTappetPointVariableInitialValueNDimension(false);
                        if (realDimension != 0)
                        {
                            ecamVarManager.ChangeVariableType(this.tappetVariable, EcamVariableType.MC_CAM_TAPPET, realDimension);
                        }
                        else
                        {
                            ecamVarManager.RemoveVariable(ref this.tappetVariable);
                        }
                    }
                }
                else
                {
                    // variable 不存在不會做任何事情
                    ecamVarManager.RemoveVariable(ref this.tappetVariable);
                }
            }

            return bIsAddVariable;
        }

        #region IDisposable

        /// <summary> 是否已先 Dispose </summary>
        private bool disposedValue = false;

        /// <summary>
        /// 當被呼叫時，代表物件即將 Dispose
        /// </summary>
        /// <param name="disposing">決定自訂義 Object 的哪些成員將要 Dispose。 true 代表自訂義 Object 與 Container 所佔用的資源 與 非受控資源都要 Dispose，
        /// 反之則只有 自訂義 Object 與 Container 所佔用的資源要 Dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing. EcamData, ECAMTableNode and quamevikDevice are set to null
            // below, so members that use them should not be called after disposal.
            if (!this.disposedValue)
            {
                #region Unsubscribe Event

                // EcamData is cleared only when its identifier exists, since that is when the
                // rename subscription could have been made.
                if (this.EcamData?.IdentifierName != null)
                {
                    this.EcamData.IdentifierName.PropertyChanged -= this.IdentifierName_PropertyChanged;
                    this.EcamData = null;
                }

                if (this.ECAMTableNode != null)
                {
                    // The double-click handler is removed once here. Subscriptions added by extra
                    // Enable calls stay attached.
                    this.ECAMTableNode.DoubleClick -= this.OpenECAMTableViewWithAskLocked;
                    this.ECAMTableNode = null;
                }

                if (this.quamevikDevice != null)
                {
                    this.quamevikDevice.DeviceNameChanged -= this.QuamevikDevice_DeviceNameChanged;
                    this.quamevikDevice = null;
                }

                // Reading ECAMTableView builds the view if it was never opened. Its view model is
                // then closed and disposed.
                if (this.ECAMTableView != null)
                {
                    if (this.ECAMTableView.DataContext is ECAMContainerViewModel)
                    {
                        var vm = this.ECAMTableView.DataContext as ECAMContainerViewModel;
                        vm.Close();
                        vm.Dispose();
                        vm = null;
                    }
                }
                #endregion

                // The adapter is disposed last, after the view model that was built on it has been
                // closed.
                ecamTableAdapter?.Dispose();
                ecamTableAdapter = null;

                // The flag is set only at the end, so an exception in an earlier step leaves it
                // false and a later call runs the steps again.
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 當使用者呼叫 Dispose 時，此方法會被呼叫
        /// </summary>
        public void Dispose()
        {
            // The standard dispose pattern: run the cleanup with disposing set to true, then tell
            // the garbage collector that no finalizer needs to run for this object.
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
