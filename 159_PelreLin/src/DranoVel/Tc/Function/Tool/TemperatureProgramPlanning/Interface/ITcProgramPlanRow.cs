/*
 * Describes one row of the temperature program plan. The row supports XML save and parse through
 * IXMLInfo and raises change notifications. It carries pattern, continuation pattern and time
 * format values, step and loop counts each paired with a range, and its list of step items. Events
 * let the row ask its owner to convert temperature values and to supply cell tooltips.
 */
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Enum;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface
{
    public interface IXMLInfo
    {
        void AppendXml(XElement source);

        bool ParserXml(XElement source);
    }

    public interface ITcProgramPlanRow : IXMLInfo, INotifyPropertyChanged
    {
        #region event

        event Func<decimal, bool, TempertureValueEventArgs> TransferTempertureValueEvent;

        event Func<string> GetCellToolTipEvent;

        #endregion event

        Guid ID { get; set; }

        bool IsGetData { get; }

        int EffectiveStep { get; set; }

        TcRangeData<int> EffectiveStepRange { get; set; }

        int ExecutionLoop { get; set; }

        TcRangeData<int> ExecutionLoopRange { get; set; }

        EnumToMultiLanguage<Enum.Pattern> ContinuePattern { get; set; }

        EnumToMultiLanguage<Pattern> PatternID { get; set; }

        EnumToMultiLanguage<TimeFormat> TimeFormat { get; set; }

        /// <summary>
        /// Returns whether value passes the range check and gives a message through errorContent,
        /// so callers can show why it was rejected.
        /// </summary>
        bool CheckNumericRange(int min, int max, string value, out string errorContent);

        List<TcProgramPlanData> StepItems { get; set; }

        IEnumerable<TcProgramPlanData> GetStepDate();

        void ResetFlag();

        void UpdateDataFromRow(ITcProgramPlanRow updateData);

        void UpdateFormPoint();
    }
}
