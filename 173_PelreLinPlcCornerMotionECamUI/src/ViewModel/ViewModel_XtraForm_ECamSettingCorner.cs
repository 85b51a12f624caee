/*
 * View model for the corner cam settings form. It creates one editor view model per setting,
 * seeded from the current ECamDataCorner values. Check and CheckControlPointList report problems
 * by throwing, and DoChange writes the edited values back. DoChange does no validation of its own:
 * when TryParse fails it writes the out default of zero, so checking has to happen first. The
 * slave start and end editors validate each other: each one's error check compares both values,
 * and each one's value-set event refreshes the other editor.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Plc.Corner.Motion.ECam.UI.DialogViewModel;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel
{
	/// <summary>
	/// Holds editors for the identifier, cam ID, master and slave ranges, the compile format and
	/// its element counts, plus a nested warning-limit view model with its own Check and DoChange.
	/// </summary>
	internal class ViewModel_XtraForm_ECamSettingCorner : PropertyObservable, IDisposable
	{
		private ECamDataCorner CamData;
		private IECamManager Manager;
		private VM_GraphicTextEditor vm_IdentifierName;
		private VM_GraphicComboPar vm_CamIdModify;
		private VM_GraphicTextEditor vm_MasterStartPosition;
		private VM_GraphicTextEditor vm_MasterEndPosition;
		private VM_GraphicTextEditor vm_SlaveStartPosition;
		private VM_GraphicTextEditor vm_SlaveEndPosition;
		private ViewModel_CompileFormat vm_CompileFormat;
		private VM_GraphicTextEditor vmTextEdit_Element;
		private VM_GraphicTextEditor vmTextEdit_Element2;
		private ViewModel_XtraUserControl_WarningLimitSetting vm_WarningLimitSetting;

		public VM_GraphicTextEditor Vm_IdentifierName => vm_IdentifierName;

		internal VM_GraphicComboPar Vm_CamIdModify => vm_CamIdModify;

		internal VM_GraphicTextEditor Vm_MasterStartPosition => vm_MasterStartPosition;

		internal VM_GraphicTextEditor Vm_MasterEndPosition => vm_MasterEndPosition;

		internal VM_GraphicTextEditor Vm_SlaveStartPosition => vm_SlaveStartPosition;

		internal VM_GraphicTextEditor Vm_SlaveEndPosition => vm_SlaveEndPosition;

		internal ViewModel_CompileFormat Vm_CompileFormat => vm_CompileFormat;

		internal VM_GraphicTextEditor VmTextEdit_Element => vmTextEdit_Element;

		internal VM_GraphicTextEditor VmTextEdit_Element2 => vmTextEdit_Element2;

		internal ViewModel_XtraUserControl_WarningLimitSetting VmWarningLimitSetting => vm_WarningLimitSetting;

		internal ViewModel_XtraForm_ECamSettingCorner(ECamDataCorner ecamData)
		{
			CamData = ecamData;
			Manager = CamData.SuperManager;

			// The identifier checker comes from the application object and is used to judge the
			// new identifier name.
			var idChecker = (Manager.AppImpFuncObj as ECamAppImpFuncObject).IdentifierCheckHelper;
			vm_IdentifierName = new VM_GraphicTextEditorIdentifierModifyErrorChecker(ResourceGeneral.IdentifierName, idChecker, CamData.IdentifierName.RString);
			var manager_Prop = Manager.Properties as ECamPropertiesCorner;

			vm_CamIdModify = new VM_GraphicComboPar_CamIdModify(Manager, CamData);

			// ValueDisplay supplies separate rounding comparisons for master and slave positions.
			var valDis = manager_Prop.ValueDisplay;

			// Master start uses the plain double editor with range 0 to 2147483647 (int.MaxValue)
			// and no name. Master end has a lower bound of 1 instead of 0.
			vm_MasterStartPosition = new VM_GraphicTextEditorDouble(CamData.MinMasterPosition, 0d, 2147483647d, valDis.CompareRoundNumberMasterPosition);
			vm_MasterEndPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.MasterEndPosition, CamData.MaxMasterPosition, 1, 2147483647d, valDis.CompareRoundNumberMasterPosition);
			// Both slave editors accept the full Int32 range, -2147483648 to 2147483647, because
			// slave positions may be negative.
			vm_SlaveStartPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.SlaveStartPosition, CamData.MinSlavePosition, -2147483648d, 2147483647d, valDis.CompareRoundNumberSlavePosition);
			vm_SlaveEndPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.SlaveEndPosition, CamData.MaxSlavePosition, -2147483648d, 2147483647d, valDis.CompareRoundNumberSlavePosition);

			// Each slave editor validates against the pair, and setting one refreshes the other.
			// For example, raising start from 10 to 50 while end is 40 flags start; setting end to
			// 60 then refreshes start so that it is re-evaluated.
			vm_SlaveStartPosition.DoCheckError += () =>
			{
				CheckSlaveRangeValidation(vm_SlaveStartPosition);
			};
			vm_SlaveStartPosition.DoAfterEditValueSetted += () =>
			{
				vm_SlaveEndPosition?.RefreshEditValue();
			};

			vm_SlaveEndPosition.DoCheckError += () =>
			{
				CheckSlaveRangeValidation(vm_SlaveEndPosition);
			};
			vm_SlaveEndPosition.DoAfterEditValueSetted += () =>
			{
				vm_SlaveStartPosition?.RefreshEditValue();
			};
			vm_CompileFormat = new ViewModel_CompileFormat(CamData.CompileOption);
			// Element bounds come from the manager's compile format defaults, one set for each
			// output style.
			vmTextEdit_Element = new VM_GraphicTextEditorUInt32ErrorChecker(ResourceECamCorner.Element, CamData.CompileOption.Element, manager_Prop.CompileFormatProp.DefaultElement1.MinValue, manager_Prop.CompileFormatProp.DefaultElement1.MaxValue);
			vmTextEdit_Element2 = new VM_GraphicTextEditorUInt32ErrorChecker(ResourceECamCorner.Element, CamData.CompileOption.Element2, manager_Prop.CompileFormatProp.DefaultElement2.MinValue, manager_Prop.CompileFormatProp.DefaultElement2.MaxValue);
			vm_WarningLimitSetting = new ViewModel_XtraUserControl_WarningLimitSetting(ecamData);

		}

		/// <summary>
		/// Releases the text and combo editors created in the constructor.
		/// </summary>
		public virtual void Dispose()
		{
			vm_IdentifierName?.Dispose();
			vm_CamIdModify?.Dispose();
			vm_MasterStartPosition?.Dispose();
			vm_SlaveStartPosition?.Dispose();
			vm_MasterEndPosition?.Dispose();
			vm_SlaveEndPosition?.Dispose();
			vmTextEdit_Element?.Dispose();
			vmTextEdit_Element2?.Dispose();
		}

		/// <summary>
		/// Editors are checked in a fixed order, and the first error description of the first
		/// editor that has errors is thrown. An element editor counts only when its output style is
		/// selected; with the one-dimensional style, errors on Element2 are ignored.
		/// </summary>
		public void Check()
		{
			if (vm_IdentifierName.ErrorMgr.GetList().Count() > 0)
				throw new Exception(vm_IdentifierName.ErrorMgr.GetList().First().FullDescription);
			if (vm_MasterEndPosition.ErrorMgr.GetList().Count() > 0)
				throw new Exception(vm_MasterEndPosition.ErrorMgr.GetList().First().FullDescription);
			if (Vm_SlaveStartPosition.ErrorMgr.GetList().Count() > 0)
				throw new Exception(Vm_SlaveStartPosition.ErrorMgr.GetList().First().FullDescription);
			if (Vm_SlaveEndPosition.ErrorMgr.GetList().Count() > 0)
				throw new Exception(Vm_SlaveEndPosition.ErrorMgr.GetList().First().FullDescription);
			if (vm_CompileFormat.OutSyle.Equals(CompileOption.OutputStyle.OneDimensionalPointArrayStyle))
			{
				if (vmTextEdit_Element.ErrorMgr.GetList().Count() > 0)
					throw new Exception(vmTextEdit_Element.ErrorMgr.GetList().First().FullDescription);
			}

			if (vm_CompileFormat.OutSyle.Equals(CompileOption.OutputStyle.TwoDimensionalPointArrayStyle))
			{
				if (vmTextEdit_Element2.ErrorMgr.GetList().Count() > 0)
					throw new Exception(vmTextEdit_Element2.ErrorMgr.GetList().First().FullDescription);
			}
			vm_WarningLimitSetting.Check();

		}

		/// <summary>
		/// Bounds are inclusive. A point falls outside when its slave or its master position lies
		/// beyond the edited range. For example, with master 0 to 360, a point at master 400 is
		/// caught. Unparsable text is read as 0. The list only serves to count offenders.
		/// </summary>
		internal void CheckControlPointList()
		{
			double.TryParse(Vm_SlaveStartPosition.EditValue.ToString(), out double SlaveStartPosition);
			double.TryParse(Vm_SlaveEndPosition.EditValue.ToString(), out double SlaveEndPosition);
			double.TryParse(Vm_MasterStartPosition.EditValue.ToString(), out double MasterStartPosition);
			double.TryParse(Vm_MasterEndPosition.EditValue.ToString(), out double MasterEndPosition);

			var remainControlPointList = new List<ControlPoint>();

			foreach (var ctpont in CamData.ControlPointManager.ControlPointList)
			{
				if ((ctpont.SlavePosition < SlaveStartPosition) || (ctpont.SlavePosition > SlaveEndPosition))
				{
					remainControlPointList.Add(ctpont);
					continue;
				}
				if ((ctpont.MasterPosition < MasterStartPosition) || (ctpont.MasterPosition > MasterEndPosition))
				{
					remainControlPointList.Add(ctpont);
					continue;
				}
			}

			if (remainControlPointList.Count() > 0)
				throw new Exception(ResourceECam.OneOrMoreControlPointsAreOutsideTheSpecifiedRange);
		}

		/// <summary>
		/// The ranges are written before MakeAllControlPointInRange and MackAllTappetDataInRange so
		/// that those calls work against the new bounds.
		/// </summary>
		internal void DoChange()
		{
			// Unparsable cam ID text becomes 0.
			int.TryParse(vm_CamIdModify.EditValue.ToString(), out int camId);
			CamData.Id.Value = camId;

			CamData.IdentifierName.RString = vm_IdentifierName.EditValue.ToString();

			double.TryParse(vm_MasterEndPosition.EditValue.ToString(), out double MaxMasterPosition);
			CamData.MaxMasterPosition = MaxMasterPosition;

			double.TryParse(vm_SlaveEndPosition.EditValue.ToString(), out double MaxSlavePosition);
			CamData.MaxSlavePosition = MaxSlavePosition;

			double.TryParse(vm_SlaveStartPosition.EditValue.ToString(), out double MinSlavePosition);
			CamData.MinSlavePosition = MinSlavePosition;

			CamData.ControlPointManager.MakeAllControlPointInRange();
			CamData.TappetGroupManager.MackAllTappetDataInRange();
			CamData.CompileOption.Output = vm_CompileFormat.OutSyle;
			// Only the element count that matches the selected output style is written; the other
			// keeps its previous value.
			if (CamData.CompileOption.Output.Equals(CompileOption.OutputStyle.OneDimensionalPointArrayStyle))
			{
				uint.TryParse(vmTextEdit_Element.EditValue.ToString(), out uint element);
				CamData.CompileOption.Element = element;
			}
			if (CamData.CompileOption.Output.Equals(CompileOption.OutputStyle.TwoDimensionalPointArrayStyle))
			{
				uint.TryParse(vmTextEdit_Element2.EditValue.ToString(), out uint element2);
				CamData.CompileOption.Element2 = element2;
			}
			vm_WarningLimitSetting.DoChange();

		}

		/// <summary>
		/// Both slave editors are parsed, whichever one triggered the check, and any failure is
		/// recorded on the editor passed in. For example, start 100 and end 100 fails the start
		/// &lt; end rule. Errors are added to ErrorMgr rather than thrown, so Check finds them
		/// later.
		/// </summary>
		internal void CheckSlaveRangeValidation(VM_GraphicTextEditor vm_slavePostion)
		{
			try
			{
				if (!double.TryParse(Vm_SlaveStartPosition.EditValue.ToString(), out double startSlavePosition))
				{
					throw new Exception(ResourceGeneral.NotDoubleFormat);
				}
				if (!double.TryParse(Vm_SlaveEndPosition.EditValue.ToString(), out double endSlavePosition))
				{
					throw new Exception(ResourceGeneral.NotDoubleFormat);
				}
				if (startSlavePosition >= endSlavePosition)
				{
					// The message template is built by replacing "(" with the start name and ")"
					// with the lower-cased end name in the current UI culture.
					throw new Exception(ResourceECam.V1CannotBeGreaterThanOrEqualToV2.Replace("(", ResourceECam.SlaveStartPosition).Replace(")", ResourceECam.SlaveEndPosition.ToLower(CultureInfo.CurrentUICulture)));
				}
			}
			catch (Exception ex)
			{
				vm_slavePostion.ErrorMgr.AddErrorItem(new ValueOutOfRangeError((vm_slavePostion as VM_GraphicTextEditorErrorChecker).GetName, ex.Message));
			}
		}
	}
}
