/*
 * Runtime value of one DDF parameter, raising property change notifications. It carries limits and
 * a default next to the definition in Parameter. It also holds a current value, per-set N values
 * with offsets, visible and enabled state, user comments and device mapping information.
 */
using SolsaVel.Define.Enum;
using System;
using System.ComponentModel;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.Common.Interface.DeviceBase
{
    public interface IDdfParameterValue : INotifyPropertyChanged
    {
        string Min { get; }
        string Max { get; }
        string Default { get; }
        uint Size { get; set; }
        uint Param_N { get; }
        string Value { get; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
        System.Collections.Generic.Dictionary<string, string> ComboGrpNoMap { get; }
        FieldType FieldType { get; }
        string Type { get; }
        string Address { get; }

        IParameterInfo Parameter { get; }

        bool IsSetNVisible(int setN);

        bool SetDefaultValue();

        void LockParameter();

        /// <summary>
        /// SetValue and ValidateValue both take the value as hex text and return a bool.
        /// </summary>
        bool SetValue(string hexValue);

        string GetValue();

        /// <summary>
        /// The set N methods take an int index, while Param_N is a uint.
        /// </summary>
        string GetSetNValue(int setN);

        void SetSetNValue(int setN, string value);


        string[] UserComments { get; }

        void ResetUserComments();

        void SetUserComment(int i, string comment);

        IParameterDeviceMappingInformation MappingInformation { get; set; }

        bool DoNotCheckRange { get; set; }

        bool ValidateValue(string hexValue);

        bool ValidateNValue(int setN, string value);

        bool IsSetNEnable(int setN);

        uint GetSetNOffset(int setN);
    }
}
