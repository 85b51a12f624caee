/*
 * Lets the motor-type selector show and change whether an axis is linear or rotary. It does this
 * by reading and writing one device parameter that holds the choice as text: 1 for linear and 0
 * for rotary. The constructor subscribes the base refresh handler to the parameter's change
 * events, and DisposeEvent removes it.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using System;
using System.ComponentModel;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_AxisFormSelectWJ : ViewModel_XtraUserControl_MotorTypeSelection
	{
		private IDdfParameterValue pItemPtr;

		internal ViewModel_XtraUserControl_AxisFormSelectWJ(IDdfParameterValue paraItem)
		{
			this.pItemPtr = paraItem;
			this.pItemPtr.PropertyChanged += new PropertyChangedEventHandler(this.RefreshEditValue);
		}

		/// <summary>
		/// A null parameter or empty text reads as not linear. Otherwise the text is converted and
		/// compared with 1.
		/// </summary>
		protected override bool IsLinear()
		{
			var param = this.pItemPtr;
			if (param == null)
				return false;
			else if (param.GetValue() == string.Empty)
				return false;
			else
				return Convert.ToUInt16(param.GetValue().ConvertHexStringToUInt16()) == (ushort)1;
		}

		protected override void SetLinearToParam()
		{
			var param = this.pItemPtr;
			if (param == null)
				return;
			else if (param.GetValue() == string.Empty)
				return;
			else
			{
				ushort value = Convert.ToUInt16(1);
				// Format X writes uppercase hexadecimal, so 1 is stored as "1". Nothing is written
				// while the parameter is null or its text is empty.
				param.SetValue(value.ToString("X"));
				this.OnPropertyChanged(nameof(this.SetLinearToParam));
			}
		}

		protected override void SetRotaryToParam()
		{
			var param = this.pItemPtr;
			if (param == null)
				return;
			else if (param.GetValue() == string.Empty)
				return;
			else
			{
				ushort value = Convert.ToUInt16(0);
				param.SetValue(value.ToString("X"));
				this.OnPropertyChanged(nameof(this.SetRotaryToParam));
			}
		}

		protected override void DisposeEvent()
		{
			this.pItemPtr.PropertyChanged -= this.RefreshEditValue;
		}

		protected override void MultiLanguageImplement()
		{
		}

	}


}
