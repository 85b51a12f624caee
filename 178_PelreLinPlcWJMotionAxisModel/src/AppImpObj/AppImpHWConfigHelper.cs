/*
 * Reads encoder hardware settings through delegate slots that code in the same assembly fills in,
 * since each slot has an internal setter. Each public getter calls its matching slot. If the slot
 * has not been set, the getter returns 0 instead of throwing.
 */
using System;

namespace PelreLin.Plc.WJ.Motion.Axis.Model.AppImpObj
{
    public class AppImpHWConfigHelper
    {
        /// <summary>
        /// Stays null until assigned, so the matching getter returns 0 until then.
        /// </summary>
        internal Func<int> GetIncrementalEncoder1_ResolutionEvt { get; set; }

        internal Func<int> GetIncrementalEncoder2_ResolutionEvt { get; set; }

        internal Func<int> GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvt { get; set; }

        internal Func<int> GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvt { get; set; }

        internal Func<int> GetAbsoluteEncoderOneTurnSettingEvt { get; set; }



        public int GetAbsoluteEncoderOneTurnSetting()
        {
            // A result of 0 can mean either that no delegate is set or that the delegate itself
            // returned 0. Callers cannot tell these apart.
            if (null == this.GetAbsoluteEncoderOneTurnSettingEvt)
                return 0;
            return GetAbsoluteEncoderOneTurnSettingEvt();
        }

        public int GetIncrementalEncoder1_Resolution()
        {
            if (null == this.GetIncrementalEncoder1_ResolutionEvt)
                return 0;
            return GetIncrementalEncoder1_ResolutionEvt();
        }

        public int GetIncrementalEncoder2_Resolution()
        {
            if (null == this.GetIncrementalEncoder2_ResolutionEvt)
                return 0;
            return GetIncrementalEncoder2_ResolutionEvt();
        }

        public int GetIncrementalEncoder1_IntegrationFrequenceMagnification()
        {
            if (null == this.GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvt)
                return 0;
            return GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvt();
        }

        public int GetIncrementalEncoder2_IntegrationFrequenceMagnification()
        {
            if (null == this.GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvt)
                return 0;
            return GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvt();
        }



    }
}
