/*
 * Filters the unit parameter's choices down to those that match the motor type, and resets the
 * unit when the motor type changes. DisplayValues keeps a fixed set of linear or angular unit
 * names, chosen by IsLinear from the motor-type value. MotorTypeChanged is subscribed in the
 * constructor and removed in DisposeEvent, and it selects the first remaining entry.
 */
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// 「Unit」這個功能用來控制哪些單位要被使用者看到，需要透過連結「MotorType」這個參數的值來做直或處理
    /// </summary>
    public class VM_GraphicComboParUnitLinkMotorType : VM_GraphicComboParDdfPara
    {
        protected IDdfParameterValue paMotorTypeParamPtr;
        protected IDdfParameterValue unitParamPtr;

        /// <summary>
        /// Unit連結MotorType
        /// </summary>
        /// <param name="motorTypeParam">馬達種類</param>
        public VM_GraphicComboParUnitLinkMotorType(IDdfParameterValue unitParam,IDdfParameterValue motorTypeParam) : base(unitParam)
        {
            paMotorTypeParamPtr = motorTypeParam;
            unitParamPtr = unitParam;
            paMotorTypeParamPtr.PropertyChanged += MotorTypeChanged;
        }

        public override IEnumerable<string> DisplayValues
        {
            get
            {
                var result = new List<string>();
                // Names keep the parameter's list order and must match exactly. For example, the
                // list ["user define unit","mm","cm","°"] with motor value "0" gives
                // ["mm","cm","user define unit"].
                foreach (var item in unitParamPtr.Parameter.ComboParList)
                {
                    if (IsLinear())
                    {
                        if (item.Name == "cm" || item.Name == "um" || item.Name == "mm" || item.Name == "inch")
                            result.Add(item.Name);
                    }
                    else
                    {
                        if (item.Name == "0.001°" || item.Name == "°" || item.Name == "rev" || item.Name == "motor PUU")
                            result.Add(item.Name);
                    }
                }

                // The user-defined unit is offered for both motor types and appended last, but
                // only when it is the first entry of the list.
                if (unitParamPtr.Parameter.ComboParList.First().Name.Equals("user define unit"))
                    result.Add(unitParamPtr.Parameter.ComboParList.First().Name);

                return result;
            }
        }

        protected override void DisposeEvent()
        {
            base.DisposeEvent();

            paMotorTypeParamPtr.PropertyChanged -= MotorTypeChanged;
        }

        protected virtual bool IsLinear()
        {
            if (paMotorTypeParamPtr.GetValue() == "0")
                return true;
            else
                return false;
        }
        /// <summary>
        /// 顯示Unit
        /// </summary>
        private void MotorTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Indexing throws if DisplayValues comes back empty, so the list must contain at least
            // one matching name.
            this.EditValue = this.DisplayValues.ToList()[0];
        }
    }
}
