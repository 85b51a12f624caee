/*
 * Prepares the WJ non-Delta servo setting dialog by keeping the WJ parameter group and editing a
 * clone of its gear ratio numerator as the pulses-per-motor-rotation field.
 */
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
   using SolsaVel.Common.Utility;
   using PelreLin.Component.Motion.Axis.Model;
   using PelreLin.Component.Motion.Axis.UI.ViewModel;
   using PelreLin.Plc.WJ.Motion.Axis.Model;

   /// <summary>
   /// NonDeltaServo setting viewmodel
   /// </summary>
   internal class ViewModel_XtraForm_NonDeltaServoSettingWJ : ViewModel_XtraForm_NonDeltaServoSetting
   {
      private GroupItem_ParaBindingWJ _GroupItemPtr = default(GroupItem_ParaBindingWJ);


      /// <summary>
      /// Default constructor
      /// </summary>
      /// <param name="groupItemPtr">WJ setting</param>
      internal ViewModel_XtraForm_NonDeltaServoSettingWJ(GroupItem_ParaBindingWJ groupItemPtr)
      {
         this._GroupItemPtr = groupItemPtr;
         // The editor works on the value returned by Clone, not on the group's numerator parameter
         // itself.
         this._PulsePerMotorRotation = new VM_GraphicTextEditDdfPara(DdfParameterValueExtend.Clone(groupItemPtr.Para_ServoGearRatioNumerator));
      }
   }
}
