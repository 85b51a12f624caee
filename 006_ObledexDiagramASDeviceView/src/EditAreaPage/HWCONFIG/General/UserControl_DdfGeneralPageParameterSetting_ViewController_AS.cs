/*
 * Parameter controller for the General page of a standalone CPU. It turns the parameter numbers
 * listed by the group into parameter-setting view models and hides the comment, mapping address
 * and present value columns. The list is built once in the constructor. Cell editors, colors and
 * editability are passed to each view model with the same false flag. Each parameter's field type
 * from the description file decides its view model, and a parameter whose type yields no view
 * model is split into one view model per bit parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Obledex.Diagram.Shared;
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
    /// <summary>Controller, General, Standalone CPU</summary>
    public sealed class UserControl_DdfGeneralPageParameterSetting_ViewController_AS
        : Base.DeviceView.EditAreaPage.HWCONFIG.General.UserControl_DdfGeneralPageParameterSetting_ViewController
    {
        #region 建構式 解構式

        /// <summary>建構式</summary>
        /// <param name="nodeInfoShell">nodeInfoShell 節點資訊</param>
        /// <param name="focus">_focus 當前模組</param>
        /// <param name="group">group 參數群組</param>
        public UserControl_DdfGeneralPageParameterSetting_ViewController_AS(NodeInfoShell nodeInfoShell, BuildingBlock focus, IGroupBase group)
            : base(nodeInfoShell, focus, group)
        {
            // The list is built once here; the constructor does not check its result, so a missing
            // group leaves an empty page.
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
                // A VisibleIndex of -1 hides the column in the DevExpress tree list; columns not
                // named here keep their current index.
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
                // Records that are not parameter-setting view models keep the tree list's default
                // editor.
                viewModel.CustomNodeCellEdit(sender, e, false);
            }
        }

        /// <summary>取得指定欄位 (字體/背景) 顏色</summary>
        /// <param name="viewModel">viewModel 參數設定資料</param>
        /// <param name="columnFieldName">columnFieldName 欄位名稱</param>
        /// <returns>(字體顏色, 背景顏色)</returns>
        public override (CellForeColor, CellBackColor) GetCellColor(VM_ParameterSetting viewModel, string columnFieldName)
        {
            // Passes false, the same flag given to the editor and editability calls, so color and
            // edit state follow the same rule.
            return viewModel.GetCellColor(columnFieldName, false);
        }

        /// <summary>判斷 Cell 是否可編輯</summary>
        /// <param name="viewModel">viewModel 參數設定資料</param>
        /// <param name="columnFieldName">columnFieldName 欄位名稱</param>
        /// <returns>是否可編輯</returns>
        public override bool IsCellEditable(VM_ParameterSetting viewModel, string columnFieldName)
        {
            return viewModel.IsCellEditable(columnFieldName, false);
        }

        #endregion

        #region Protected 方法

        /// <summary>初始化 ViewModelList</summary>
        /// <returns>初始化成功</returns>
        protected override bool InitializeViewModelList()
        {
            // Returns false with nothing added when the group is missing or lists no parameter
            // numbers.
            if (_group is null || string.IsNullOrWhiteSpace(_group.ParamNo))
            {
                return false;
            }

            // The group's ParamNo text is split into parameter numbers, which are processed in the
            // order returned.
            List<uint> paramNoList = _group.ParamNo.SplitParamNoToList();
            foreach (uint param_N in paramNoList)
            {
                bool isRedundant = false;

                // The redundancy flag comes from the node's main module, not the focused module,
                // and is true only when that main module is an AhCpu560 reporting IsRedundant.
                if (Operator.GetNodeOperator(_nodeInfoShell).GetMainModuleBase().FieldBus.HardwareConfiguration is AhCpu560 ahCpu560)
                {
                    isRedundant = ahCpu560.IsRedundant;
                }

                // First throws when the description has no parameter with this number, and that
                // exception is not caught in this method.
                IParameterInfo parameter = _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.First((x) => x.Id == param_N);

                // An OverflowException from converting the parameter's own Field skips the whole
                // parameter, bits included.
                try
                {
                    //確認參數類型
                    FieldType fieldType = parameter.Field.ChangeToEnum<FieldType>();

                    //取得對應參數設定 ViewModel
                    VM_ParameterSetting viewModel = GetViewModel(fieldType, _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == param_N), isRedundant);

                    // A null view model means the field type has no single-value form, so the
                    // parameter is handled through its bit parameters.
                    if (viewModel is not null)
                    {
                        AddToViewModelList(viewModel);
                    }
                    else
                    {
                        //處理多重參數 Bit 位
                        foreach (var item in parameter.BitParList)
                        {
                            // A bit whose Field cannot be converted is skipped alone, and the
                            // remaining bits are still processed.
                            try
                            {
                                //確認參數類型
                                fieldType = item.Field.ChangeToEnum<FieldType>();
                            }
                            catch (OverflowException)
                            {
                                continue;
                            }

                            // Each bit view model reads the stored value of its parent parameter,
                            // matched by parameter.Id, and receives the parent id so it can work
                            // on its bit within that value.
                            viewModel = GetViewModel(fieldType, item, _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == parameter.Id), (int)parameter.Id);
                            AddToViewModelList(viewModel);
                        }
                    }
                }
                catch (OverflowException)
                {
                    //應該有不支援的參數, 忽略
                }
            }

            // True means the group was processed, even if every parameter was skipped and nothing
            // was added.
            return true;
        }

        #endregion
    }
}
