/*
 * Thin view model that stores the parameter-editing group item it is given and implements the base
 * class's dispose, language and error-focus hooks as empty methods, so it adds no behaviour beyond
 * holding that reference.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	public class ViewModel_XtraUserControl_ParameterEditing : ViewModelBase
	{
		private GroupItem_ParameterEditing _groupItemPtr;

		public ViewModel_XtraUserControl_ParameterEditing(GroupItem_ParameterEditing groupItem)
		{
			_groupItemPtr = groupItem;
		}

		protected override void DisposeEvent()
		{
		}

		protected override void MultiLanguageImplement()
		{
		}

		protected override void FocusOnErrorImplement(IErrorItem error)
		{
			
		}
	}
}
