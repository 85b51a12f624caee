using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ViewModel;
using DevExpress.XtraTab;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.IFD.DeviceView.EditAreaPage.HWCONFIG.General
{
    /// <summary>
    /// This is the IFD variant of the parameter grid: the comment, mapping-address and
    /// present-value columns are hidden, and cells use the non-online colouring and editing rules.
    /// </summary>
    internal sealed class UserControl_DdfGeneralPageParameterSetting_ViewControllerIfd : UserControl_DdfGeneralPageParameterSetting_ViewController
    {
        #region Method - Public

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControl_DdfGeneralPageParameterSetting_ViewControllerIfd"/> class.
        /// </summary>
        /// <param name="nodeInfoShell">The node information shell.</param>
        /// <param name="focus">The focus.</param>
        /// <param name="group">The group.</param>
        public UserControl_DdfGeneralPageParameterSetting_ViewControllerIfd(NodeInfoShell nodeInfoShell, BuildingBlock focus, IGroupBase group) : base(nodeInfoShell, focus, group)
        {
            // Runs in the constructor, after the base has set _group, _moduleBase and
            // _nodeInfoShell.
            InitializeViewModelList();
        }

        /// <summary>
        /// Releases the resources used by this instance.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Set the column visibility.
        /// </summary>
        /// <param name="col"></param>
        /// <param name="originalVisibleIndex"></param>
        public override void SetColumnVisibility(DevExpress.XtraTreeList.Columns.TreeListColumn col, int originalVisibleIndex)
        {
            string columnName = col.FieldName;

            switch (columnName)
            {
                case "UserComment":
                case "MappingAddress":
                case "PresentValue":
                    // A VisibleIndex of -1 hides the column in the TreeList.
                    col.VisibleIndex = -1;
                    break;
            }
        }

        /// <summary>
        /// When overridden in a derived class, allows providing and managing what editor to use for each cell based on its column, value, and row.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="dataRecord">The data.</param>
        /// <param name="e">The <see cref="DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs"/> instance containing the event data.</param>
        public override void ViewModel_CustomNodeCellEdit(object sender, object dataRecord, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            VM_ParameterSetting viewModel = dataRecord as VM_ParameterSetting;
            if (viewModel == null)
            {
                return;
            }

            // The false argument matches GetCellColor and IsCellEditable below.
            viewModel.CustomNodeCellEdit(sender, e, false);
        }

        /// <summary>
        /// Gets the color of the cell.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="columnFieldName">Name of the column field.</param>
        /// <returns>(CellForeColor, CellBackColor)    System.ValueTuple&lt;CellForeColor, CellBackColor&gt;.</returns>
        public override (SolsaVel.Define.ViewModel.CellForeColor, SolsaVel.Define.ViewModel.CellBackColor) GetCellColor(VM_ParameterSetting viewModel, string columnFieldName)
        {
            return viewModel.GetCellColor(columnFieldName, false);
        }

        /// <summary>
        /// Determines whether [is cell editable] [the specified view model].
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="columnFieldName">Name of the column field.</param>
        /// <returns><c>true</c> if [is cell editable] [the specified view model]; otherwise, <c>false</c>.</returns>
        public override bool IsCellEditable(VM_ParameterSetting viewModel, string columnFieldName)
        {
            return viewModel.IsCellEditable(columnFieldName, false);
        }
        #endregion

        /// <summary>
        /// Initializes the view model list.
        /// </summary>
        /// <returns><c>true</c> if the list was initialized, <c>false</c> otherwise.</returns>
        protected override bool InitializeViewModelList()
        {
            // With no group or no parameter numbers, the list stays empty and false is returned.
            if (_group == null || string.IsNullOrWhiteSpace(_group.ParamNo))
            {
                return false;
            }

            var paramNoList = _group.ParamNo.SplitParamNoToList();
            foreach (var param_N in paramNoList)
            {
                bool isRedundant = false;
                // The redundancy flag comes from the main module, not the focused one. It only
                // changes when the main module's hardware configuration is AhCpu560.
                if (Operator.GetNodeOperator(_nodeInfoShell).GetMainModuleBase().FieldBus.HardwareConfiguration is AhCpu560 ahCpu560)
                {
                    isRedundant = ahCpu560.IsRedundant;
                }

                // First throws if a listed number has no DDF parameter. That exception isn't
                // OverflowException, so it isn't caught below.
                var parameter = _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.First(x => x.Id == param_N);
                try
                {
                    // A Field value that overflows during conversion skips the whole parameter.
                    FieldType fieldEnum = parameter.Field.ChangeToEnum<FieldType>();
                    var viewModel = GetViewModel(fieldEnum, _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == param_N), isRedundant);
                    // A null view model means the parameter is edited through its bit fields, so
                    // each bit gets its own row.
                    if (viewModel != null)
                    {
                        AddToViewModelList(viewModel);
                    }
                    else
                    {
                        IEnumerable<IBitPar> bitPars = parameter.BitParList;
                        foreach (var bitPar in bitPars)
                        {
                            try
                            {
                                // A bit whose Field overflows is skipped, and the remaining bits
                                // still get rows.
                                fieldEnum = bitPar.Field.ChangeToEnum<FieldType>();
                            }
                            catch (System.OverflowException)
                            {
                                continue;
                            }

                            viewModel = GetViewModel(fieldEnum, bitPar, _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == parameter.Id), (int)parameter.Id);
                            AddToViewModelList(viewModel);
                        }
                    }
                }
                catch (System.OverflowException)
                {
                    continue;
                }
            }

            return true;
        }
    }
}
