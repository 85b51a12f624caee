/*
 * Adapts the shared motion-parameter calculator to the WJ parameter group. Each overridden
 * property reads or writes one parameter of the group item passed to the constructor, so the
 * calculator and any editors bound to the same group work on one set of values. Getters parse the
 * stored text on every read. Setters write the value back as text and then raise a change
 * notification under the property's own name.
 */
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class MotionParameterCalControllerWJ : MotionParameterCalController
	{
		/// <summary>
		/// Supplies every parameter. It is not null-checked, so a null argument fails with a
		/// NullReferenceException on the first property access.
		/// </summary>
		private GroupItem_ParaBindingWJ _groupItemPtr;

		internal MotionParameterCalControllerWJ(GroupItem_ParaBindingWJ groupItemPtr)
		{
			this._groupItemPtr = groupItemPtr;
		}

		/// <summary>
		/// True only when the setting-mode text parses to exactly 1. Text that fails to parse
		/// leaves the value at 0 and so reads as false.
		/// </summary>
		protected override bool IsDirectSetting
		{
			get
			{
				int intSetAccDec;
				int.TryParse(this._groupItemPtr.Para_AccDecSettingMode.GetValue(), out intSetAccDec);
				return intSetAccDec == 1;
			}
		}

		protected override bool IsSameAsAbove
		{
			get
			{
				int inParam;
				int.TryParse(this._groupItemPtr.Para_SameAsAbove.GetValue(), out inParam);
				return inParam == 1;
			}
		}

		/// <summary>
		/// Read-only here. As with every getter, unparseable text yields 0; for example, "abc"
		/// gives 0.0 rather than an exception.
		/// </summary>
		protected override double MaxVelocity
		{
			get
			{
				double inParam;
				double.TryParse(this._groupItemPtr.Para_MaxVelocity.GetValue(), out inParam);
				return inParam;
			}
		}

		protected override double Acceleration
		{
			get
			{
				double inParam;
				double.TryParse(this._groupItemPtr.Para_AccelerationSimulation.GetValue(), out inParam);
				return inParam;
			}
			// Writes through SetValidValue and only then notifies, so listeners read the value the
			// parameter now holds.
			set
			{
				this._groupItemPtr.Para_AccelerationSimulation.SetValidValue(value.ToString());
				this.OnPropertyChanged(nameof(this.Acceleration));
			}
		}

		protected override double Deceleration
		{
			get
			{
				double inParam;
				double.TryParse(this._groupItemPtr.Para_DecelerationSimulation.GetValue(), out inParam);
				return inParam;
			}
			set
			{
				this._groupItemPtr.Para_DecelerationSimulation.SetValidValue(value.ToString());
				this.OnPropertyChanged(nameof(this.Deceleration));
			}
		}

		protected override double Jerk
		{
			get
			{
				double inParam;
				double.TryParse(this._groupItemPtr.Para_JerkSimulation.GetValue(), out inParam);
				return inParam;
			}
			set
			{
				this._groupItemPtr.Para_JerkSimulation.SetValidValue(value.ToString());
				this.OnPropertyChanged(nameof(this.Jerk));
			}
		}

		protected override double AccTime
		{
			get
			{
				double inParam;
				double.TryParse(this._groupItemPtr.Para_AccelerationTime.GetValue(), out inParam);
				return inParam;
			}
			set
			{
				this._groupItemPtr.Para_AccelerationTime.SetValidValue(value.ToString());
				this.OnPropertyChanged(nameof(this.AccTime));
			}
		}

		protected override double DecTime
		{
			get
			{
				double inParam;
				double.TryParse(this._groupItemPtr.Para_DecelerationTime.GetValue(), out inParam);
				return inParam;
			}
			set
			{
				this._groupItemPtr.Para_DecelerationTime.SetValidValue(value.ToString());
				this.OnPropertyChanged(nameof(this.DecTime));
			}
		}

		/// <summary>
		/// Ratios are whole numbers, so text such as "12.5" fails int parsing and reads back as 0.
		/// </summary>
		protected override int AccRatio
		{
			get
			{
				int inParam;
				int.TryParse(this._groupItemPtr.Para_AccelerationRatio.GetValue(), out inParam);
				return inParam;
			}
			set
			{
				this._groupItemPtr.Para_AccelerationRatio.SetValidValue(value.ToString());
				this.OnPropertyChanged(nameof(this.AccRatio));
			}
		}

		protected override int DecRatio
		{
			get
			{
				int inParam;
				int.TryParse(this._groupItemPtr.Para_DecelerationRatio.GetValue(), out inParam);
				return inParam;
			}
			set
			{
				this._groupItemPtr.Para_DecelerationRatio.SetValidValue(value.ToString());
				this.OnPropertyChanged(nameof(this.DecRatio));
			}
		}
	}
}
