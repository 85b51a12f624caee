/*
 * Builds the General page parameter list for the AsFFTP01 function card. It follows the same steps
 * as the standalone CPU controller, with three differences. Parameter info and stored values come
 * from the function card's own description and parameter behavior, not the focused module's. View
 * models are always built as not redundant. Parameters the card reports as filenames are wrapped
 * in ParameterSettingTextEditFilename. Column hiding, cell editors, colors and editability are
 * passed to each view model with the same false flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.ViewModel;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.HWCONFIG.General
{
    /// <summary>
    /// AsFFTP01 功能卡 的 General 參數設定顯示
    /// </summary>
    public sealed class UserControl_DdfGeneralPageParameterSetting_ViewController_ASFFTP01
        : Base.DeviceView.EditAreaPage.HWCONFIG.General.UserControl_DdfGeneralPageParameterSetting_ViewController
    {
        #region 建構式 解構式

        /// <summary>建構式</summary>
        /// <param name="nodeInfoShell">nodeInfoShell 節點資訊</param>
        /// <param name="focus">_focus 當前模組</param>
        /// <param name="group">group 參數群組</param>
        public UserControl_DdfGeneralPageParameterSetting_ViewController_ASFFTP01(NodeInfoShell nodeInfoShell, BuildingBlock focus, IGroupBase group)
            : base(nodeInfoShell, focus, group)
        {
            // The list is built once during construction, after the base constructor has set the
            // group and module fields it reads.
            InitializeViewModelList();
        }

        /// <summary>解構式</summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region Public 方法

        /// <summary>設定 TreeListColumn (參數設定的 TreeListView 顯示欄位)</summary>
        /// <param name="col">col TreeListColumn</param>
        /// <param name="originalVisibleIndex">originalVisibleIndex 原始顯示順序</param>
        public override void SetColumnVisibility(DevExpress.XtraTreeList.Columns.TreeListColumn col, int originalVisibleIndex)
        {
            switch (col.FieldName)
            {
                // These three columns get a VisibleIndex of -1, which hides them in the DevExpress
                // tree list; other columns are left as they are.
                case nameof(VM_ParameterSetting.UserComment):
                case nameof(VM_ParameterSetting.MappingAddress):
                case nameof(VM_ParameterSetting.PresentValue):
                    //設定欄位設定隱藏
                    col.VisibleIndex = -1;
                    break;
            }
        }

        /// <summary>ViewModel 設定編輯器元件, 依照顯示資料不同來替換編輯種類</summary>
        /// <param name="sender">sender</param>
        /// <param name="dataRecord">dataRecord</param>
        /// <param name="e">e GetCustomNodeCellEditEventArgs</param>
        public override void ViewModel_CustomNodeCellEdit(object sender, object dataRecord, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            //判斷是否為 參數設定 ViewModel
            if (dataRecord is VM_ParameterSetting viewModel)
            {
                // Only parameter-setting view models pick their own cell editor; other records
                // keep the default one.
                viewModel.CustomNodeCellEdit(sender, e, false);
            }
        }

        /// <summary>取得指定欄位 (字體/背景) 顏色</summary>
        /// <param name="viewModel">viewModel 參數設定資料</param>
        /// <param name="columnFieldName">columnFieldName 欄位名稱</param>
        /// <returns>(字體顏色, 背景顏色)</returns>
        public override (CellForeColor, CellBackColor) GetCellColor(VM_ParameterSetting viewModel, string columnFieldName)
        {
            // Passes false, the same flag used for the editor and editability calls, so colors
            // match the edit rules.
            return viewModel.GetCellColor(columnFieldName, false);
        }

        /// <summary>判斷 Cell 是否可編輯</summary>
        /// <param name="viewModel">viewModel 參數設定資料</param>
        /// <param name="columnFieldName">columnFieldName 欄位名稱</param>
        /// <returns>是否可編輯</returns>
        public override bool IsCellEditable(VM_ParameterSetting viewModel, string columnFieldName)
        {
            // Whether a cell can be edited is decided by the view model for the given column name.
            return viewModel.IsCellEditable(columnFieldName, false);
        }

        #endregion

        #region Protected 方法

        /// <summary>初始化 ViewModelList</summary>
        /// <returns>初始化成功</returns>
        protected override bool InitializeViewModelList()
        {
            // Without a group or parameter numbers nothing is added and false is returned.
            if (_group is null || string.IsNullOrWhiteSpace(_group.ParamNo))
            {
                return false;
            }

            // The group's ParamNo text becomes the list of parameter numbers handled below.
            List<uint> paramNoList = _group.ParamNo.SplitParamNoToList();
            // The card is taken from the focused module's function card box once and then used for
            // every parameter number.
            AsFFTP01 asFFTP01 = _moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
            foreach (uint param_N in paramNoList)
            {
                // The lookup goes through the card's HardwareConfiguration view; First throws if
                // the card's description lacks this number, and that is not caught here.
                IParameterInfo parameter = ((HardwareConfiguration)asFFTP01).DdfInfo.Parameter.ParameterList.First((x) => x.Id == param_N);
                try
                {
                    //確認參數類型
                    FieldType fieldType = parameter.Field.ChangeToEnum<FieldType>();

                    //取得對應參數設定 ViewModel
                    VM_ParameterSetting viewModel = GetViewModel(fieldType, ((HardwareConfiguration)asFFTP01).ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == param_N), isRedundant: false);
                    // A non-null view model is a single-value parameter; null sends the parameter
                    // to the bit parameter path.
                    if (viewModel is not null)
                    {
                        //確認模組是否為檔名
                        if (asFFTP01.IsParameterFilename(param_N, out bool isRecoverable))
                        {
                            // Filename parameters are wrapped so they are edited as filenames, and
                            // isRecoverable from the card is passed to the wrapper.
                            AddToViewModelList(new ParameterSettingTextEditFilename(viewModel, isRecoverable));
                        }
                        else
                        {
                            // Parameters that are not filenames are added as built.
                            AddToViewModelList(viewModel);
                        }
                    }
                    else
                    {
                        //處理多重參數 Bit 位
                        foreach (var item in parameter.BitParList)
                        {
                            // A bit whose Field cannot be converted is skipped while the remaining
                            // bits continue.
                            try
                            {
                                //確認參數類型
                                fieldType = item.Field.ChangeToEnum<FieldType>();
                            }
                            catch (OverflowException)
                            {
                                continue;
                            }

                            // Each bit view model reads the parent parameter's stored value from
                            // the card, matched by parameter.Id, and receives the parent id.
                            viewModel = GetViewModel(fieldType, item, ((HardwareConfiguration)asFFTP01).ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == parameter.Id), (int)parameter.Id);
                            AddToViewModelList(viewModel);
                        }
                    }
                }
                catch (OverflowException)
                {
                    //應該有不支援的參數, 忽略
                    continue;
                }
            }

            // Returns true once the group is processed, even if every parameter was skipped.
            return true;
        }

        #endregion
    }
}
