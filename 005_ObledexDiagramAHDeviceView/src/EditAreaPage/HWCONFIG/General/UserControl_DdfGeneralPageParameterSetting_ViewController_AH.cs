/*
 * Drives the AH parameter settings grid for one DDF parameter group of a module. The constructor
 * first decides whether module parameter mapping applies and reads the mapping limit from the DDF.
 * Then it builds one row per parameter, or one row per bit parameter, each wrapped in
 * ParameterSettingButtonEditDMapping. The combined flag ModuleIsAbleToSetParamMapping is handed to
 * every row and to the per-cell editor, colour and editability calls, so all of them agree on
 * whether mapping can be edited. Column visibility hides PresentValue, and shows UserComment and
 * MappingAddress only under their own conditions.
 */
using System;
using System.Linq;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.ViewModel;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;


namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.General
{
    internal sealed class UserControl_DdfGeneralPageParameterSetting_ViewController_AH
        : UserControl_DdfGeneralPageParameterSetting_ViewController
    {
        public UserControl_DdfGeneralPageParameterSetting_ViewController_AH(NodeInfoShell nodeInfoShell, BuildingBlock focus, IGroupBase group) :
            base(nodeInfoShell, focus, group)
        {
            // Mapping applies only to a module that is not the main module, and only when the main
            // module's product info supports it, so the main module itself never gets mapping.
            var mainModuleBase = Operator.GetNodeOperator(_nodeInfoShell).GetMainModuleBase();
            ControllerSupportsModuleParamMapping = (_moduleBase != mainModuleBase) && mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.SupportModuleParamMapping;
            if (ControllerSupportsModuleParamMapping)
            {
                // MaxParamToD is text from the DDF product info. A value such as "8" gives 8, and
                // text that does not parse as an int gives 0.
                if (!int.TryParse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.MaxParamToD, out var maxParamToDCount))
                    MaxParamMappingCount = 0;
                else
                    MaxParamMappingCount = maxParamToDCount;
            }
            else
                MaxParamMappingCount = 0;

            // The rows are built here, after both properties are set, because each row receives
            // MaxParamMappingCount and ModuleIsAbleToSetParamMapping when it is constructed.
            InitializeViewModelList();
        }

        public bool ControllerSupportsModuleParamMapping { get; }
        public int MaxParamMappingCount { get; }
        /// <summary>
        /// Example: if mapping is supported but the limit is 0, this is false. The MappingAddress
        /// column is still shown, but the rows are built without mapping rights.
        /// </summary>
        public bool ModuleIsAbleToSetParamMapping => ControllerSupportsModuleParamMapping && MaxParamMappingCount > 0;


        #region Override

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void SetColumnVisibility(TreeListColumn col, int originalVisibleIndex)
        {
            switch (col.FieldName)
            {
                case "UserComment": 
                    if (_moduleBase.IsMainModule || _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries != RoughProductSeries.Series_AS)
                    {
                        // A VisibleIndex of -1 hides the column, and originalVisibleIndex restores
                        // its place. UserComment shows only for a non-main module of the AS
                        // series.
                        col.VisibleIndex = -1;
                        break;
                    }
                    col.VisibleIndex = originalVisibleIndex;
                    break;
                case "MappingAddress":
                    if (!ControllerSupportsModuleParamMapping)
                    {
                        col.VisibleIndex = -1;
                        break;
                    }
                    col.VisibleIndex = originalVisibleIndex;
                    break;
                case "PresentValue":
                    col.VisibleIndex = -1;
                    break;
            }
        }

        public override void ViewModel_CustomNodeCellEdit(object sender, object dataRecord, GetCustomNodeCellEditEventArgs e)
        {
            // Records that are not VM_ParameterSetting keep the default editor.
            if (!(dataRecord is VM_ParameterSetting tarViewModel))
                return;
            tarViewModel.CustomNodeCellEdit(sender, e, ModuleIsAbleToSetParamMapping);
        }

        public override (CellForeColor, CellBackColor) GetCellColor(VM_ParameterSetting viewModel, string columnFieldName)
        {
            return viewModel.GetCellColor(columnFieldName, ModuleIsAbleToSetParamMapping);
        }

        public override bool IsCellEditable(VM_ParameterSetting viewModel, string columnFieldName)
        {
            return viewModel.IsCellEditable(columnFieldName, ModuleIsAbleToSetParamMapping);
        }

        protected override bool InitializeViewModelList()
        {
            // Returns false and adds no rows when there is no group or its ParamNo is blank.
            if (_group == null || string.IsNullOrWhiteSpace(_group.ParamNo))
                return false;

            foreach (var param_N in _group.ParamNo.SplitParamNoToList())
            {
                var isRedundant = false;
                // Redundancy is true only when the main module's hardware is an AhCpu560 that
                // reports it. It is read again for every parameter.
                if (Operator.GetNodeOperator(_nodeInfoShell).GetMainModuleBase().FieldBus.HardwareConfiguration is AhCpu560 cpu)
                    isRedundant = cpu.IsRedundant;
                // Every number in ParamNo must exist in the DDF ParameterList, because First
                // throws when no entry matches.
                var parameter = _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.First(x => x.Id == param_N);
                try
                {
                    // An OverflowException from this conversion or from GetViewModel is caught by
                    // the outer catch, which skips only this parameter and moves on to the next
                    // one.
                    var fieldType = parameter.Field.ChangeToEnum<FieldType>();
                    var viewModel =
                        GetViewModel(
                            fieldType,
                            _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
                                .FirstOrDefault(x => x.Param_N == param_N),
                            isRedundant);
                    // A null view model means the parameter is not shown as one row, so its bit
                    // parameters become separate rows instead.
                    if (viewModel != null)
                    {
                        AddToViewModelList(new ParameterSettingButtonEditDMapping(_nodeInfoShell, _moduleBase,
                            (uint)MaxParamMappingCount, ModuleIsAbleToSetParamMapping, viewModel));
                    }
                    else
                    {
                        foreach (var bitPar in parameter.BitParList)
                        {
                            try
                            {
                                // A bit whose field fails to convert is skipped, and the remaining
                                // bits are still added.
                                fieldType = bitPar.Field.ChangeToEnum<FieldType>();
                            }
                            catch (OverflowException)
                            {
                                continue;
                            }

                            // The bit overload receives the stored value of the whole parameter,
                            // matched on parameter.Id, and that Id cast to int.
                            viewModel = GetViewModel(fieldType, bitPar, _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == parameter.Id), (int)parameter.Id);
                            AddToViewModelList(new ParameterSettingButtonEditDMapping(_nodeInfoShell, _moduleBase, (uint)MaxParamMappingCount, ModuleIsAbleToSetParamMapping, viewModel));
                        }
                    }
                }
                catch (OverflowException)
                {
                }
            }

            // Returns true once the loop ends, even if no row was added.
            return true;
        }

        #endregion
    }
}
