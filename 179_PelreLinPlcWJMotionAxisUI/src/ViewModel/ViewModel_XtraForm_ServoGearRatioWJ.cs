/*
 * Backs the WJ servo gear ratio dialog, where the numerator and denominator editors hold clones of
 * the group's gear ratio parameters and each edit re-runs the inherited pulses-per-turn update.
 * ComputePulsePerTurn parses both editor values and passes them, with the maximum resolution given
 * at construction, to ServoGearRatioCalculator. DisposeEvent disposes the two editors, and the
 * multilanguage hook does nothing.
 */
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
   using System;
   using SolsaVel.Common.Utility;
   using PelreLin.Component.Motion.Axis.Model;
   using PelreLin.Component.Motion.Axis.UI.ViewModel;
   using PelreLin.Plc.WJ.Motion.Axis.Model;

   /// <summary>
   /// WJMotor gear settings
   /// </summary>
   internal class ViewModel_XtraForm_ServoGearRatioWJ : ViewModel_XtraForm_ServoGearRatio
   {
      private UInt32 _MaxResolution;
      private GroupItem_ParaBindingWJ _GroupItemPtr = default(GroupItem_ParaBindingWJ);

      /// <summary>
      /// Default constructor
      /// </summary>
      /// <param name="groupItemPtr">WJ setting</param>
      /// <param name="maxResolution">Maximum resolution</param>
      internal ViewModel_XtraForm_ServoGearRatioWJ(GroupItem_ParaBindingWJ groupItemPtr, UInt32 maxResolution)
      {
         this._GroupItemPtr = groupItemPtr;
         this._MaxResolution = maxResolution;

         this.unitNumerator =
                      new VM_GraphicTextEditDdfPara(DdfParameterValueExtend.Clone(groupItemPtr.Para_ServoGearRatioNumerator));

         this.unitDenominator =
            new VM_GraphicTextEditDdfPara(DdfParameterValueExtend.Clone(groupItemPtr.Para_ServoGearRatioDenominator));

         // Both lambdas pass null for sender and arguments, so PulsePerTurn_PropertyChanged must
         // not rely on them.
         this.unitNumerator.DoAfterEditValueSetted += () => { this.PulsePerTurn_PropertyChanged(null, null); };
         this.unitDenominator.DoAfterEditValueSetted += () => { this.PulsePerTurn_PropertyChanged(null, null); };
      }

      /// <summary>
      /// Obtain maximum resolution
      /// </summary>
      /// <returns>Maximum resolution</returns>
      protected override string GetMaxResolution()
      {
         // A UInt32 always formats to digits, e.g. 0 gives 0, so this string is never null or
         // empty.
         return this._MaxResolution.ToString();
      }

      /// <summary>
      /// Computing PulsePerTurn
      /// </summary>
      /// <returns>PulsePerTurn</returns>
      protected override string ComputePulsePerTurn()
      {
         if (string.IsNullOrEmpty(GetMaxResolution()) || this.unitNumerator == null || this.unitDenominator == null)
         {
            return string.Empty;
         }

         UInt32 dwTmpRes, denominatorTmp, numeratorTmp;
         // TryParse leaves 0 on failure, so blank or non-numeric text reaches the calculator as 0;
         // note the denominator is passed before the numerator.
         UInt32.TryParse(this.unitDenominator.EditValue.ToString(), out denominatorTmp);
         UInt32.TryParse(this.unitNumerator.EditValue.ToString(), out numeratorTmp);
         dwTmpRes = ServoGearRatioCalculator.GetPulsePerTurn(_MaxResolution, denominatorTmp, numeratorTmp);

         return dwTmpRes.ToString();
      }

      /// <summary>
      /// Dispose unmanaged resources
      /// </summary>	
      protected override void DisposeEvent()
      {
         // The null-conditional calls make this do nothing for an editor that was never set.
         this.unitNumerator?.Dispose();
         this.unitDenominator?.Dispose();
      }

      /// <summary>
      /// WJ multilanguage implement
      /// </summary>
      protected override void MultiLanguageImplement()
      {
      }
   }
}
