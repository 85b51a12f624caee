/*
 * Creates a single parameter-setting row from a value object alone. The row type is chosen from
 * the value's own FieldType instead of from a DDF description. No branch here has the full value
 * collection, so the row types that ViewController builds with that collection have no case. A
 * null value or a directory field yields null, and any field type without a case throws
 * NotSupportedException.
 */
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;
using SolsaVel.ViewModel;
using SolsaVel.ViewModel.DdfGeneralPageParameterSetting;
using System;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public static class ViewCreater
    {
        /// <summary>
        /// Callers must handle both outcomes: null for a missing value or
        /// PLC_Recipe_File_Directory, and an exception for unmapped types.
        /// </summary>
        public static VM_ParameterSetting GetViewModel(IDdfParameterValue ddfParameterValue)
        {
            if (ddfParameterValue == null)
            {
                return null;
            }
            // The value carries its own field type, so no ParameterList lookup or string-to-enum
            // conversion takes place here.
            var fieldType = ddfParameterValue.FieldType;
            switch (fieldType)
            {
                case FieldType.Decimal: // Dec
                    return new ParameterSettingTextEditDecimal(ddfParameterValue);
                case FieldType.Hex4: // HEX 4 byte
                    // Hex4 gets its own hex editor row type in this factory.
                    return new ParameterSettingTextEditHex4(ddfParameterValue);
                case FieldType.Float: // float
                    return new ParameterSettingTextEditFloat(ddfParameterValue);
                case FieldType.Double: // double
                    return new ParameterSettingTextEditDouble(ddfParameterValue);
                case FieldType.Decimal_Readonly:
                    return new ParameterSettingTextEdit8(ddfParameterValue);
                case FieldType.IPv4: // IP
                    return new ParameterSettingTextEditIp(ddfParameterValue);
                case FieldType.MAC:
                    return new ParameterSettingTextEditMac(ddfParameterValue);
                case FieldType.TextEdit_String: // String
                    return new ParameterSettingTextEditString(ddfParameterValue);
                case FieldType.UnicodeString: // String
                case FieldType.UnicodeString_LimitAnsi:
                    return new ParameterSettingTextUnicodeString(ddfParameterValue);
                case FieldType.MemoString: // Memo String
                    return new ParameterSettingMemoString(ddfParameterValue);
                case FieldType.ComboParTimeZone:
                    return new ParameterSettingComboParTimeZone(ddfParameterValue);
                case FieldType.ComboPar:
                    return new ParameterSettingComboPar(ddfParameterValue);
                case FieldType.CheckBoxPar:
                    return new ParameterSettingCheckBoxPar(ddfParameterValue);

                // Latch_Device_Start_Address has no case. A start-address value therefore throws,
                // while its matching end address builds a row.
                case FieldType.Latch_Device_End_Address:
                    return new ParameterSettingTextEditLatchDeviceEndAddress(ddfParameterValue);

                case FieldType.ComboRepeat:
                    return new ParameterSettingComboboxNoRepeat(ddfParameterValue);
                case FieldType.BitValueAddress:
                    return new ParameterSettingButtonEditBitValue(ddfParameterValue);
                case FieldType.BitValueState:
                    return new ParameterSettingTextEditBitValue(ddfParameterValue);
                case FieldType.WordAddress:
                    return new ParameterSettingButtonEditWordAddress(ddfParameterValue);
                case FieldType.WordTriggerState:
                    return new ParameterSettingTextEditWordTriggerState(ddfParameterValue);
                case FieldType.WordValue:
                    return new ParameterSettingTextEditWordValue(ddfParameterValue);
                case FieldType.Socket_Function_Address:
                    return new ParameterSettingButtonEditSocketFunctionAddress(ddfParameterValue);
                case FieldType.Socket_Function_Index:
                    return new ParameterSettingTextEditSocketFunctionAddress(ddfParameterValue);

                case FieldType.ICP_Username:
                    return new ParameterSettingButtonEditUserName(ddfParameterValue);
                case FieldType.ICP_Password:
                    return new ParameterSettingTextEditPasswordReadonly(ddfParameterValue);
                case FieldType.ICP_Password_Original:
                    return new ParameterSettingTextEditPassword(ddfParameterValue);
                case FieldType.PlcDeviceAddress:
                    return new ParameterSettingButtonEditPLCDeviceAddress(ddfParameterValue);
                case FieldType.PlcDeviceLength:
                    return new ParameterSettingTextEditPLCDeviceLength(ddfParameterValue);
                case FieldType.RTUBitValueAddress:
                    return new ParameterSettingButtonEditRTUBitValueAddress(ddfParameterValue);
                case FieldType.RTUBitValueLength:
                    return new ParameterSettingTextEditRTUBitValueLength(ddfParameterValue);

                case FieldType.PLC_Recipe_File_Directory: // Directory
                    // Null here means the caller shows no row for a directory field.
                    return null;
                case FieldType.DAddress: // DAddress
                    return new ParameterSettingButtonEditDAddress(ddfParameterValue);
                case FieldType.DLength: // DLength
                    return new ParameterSettingTextEditDLength(ddfParameterValue);

                case FieldType.Field104:
                    return new ParameterSettingButtonEdit104(ddfParameterValue);
                case FieldType.Field105:
                    return new ParameterSettingTextEdit105(ddfParameterValue);
                case FieldType.Field106:
                    return new ParameterSettingTextEdit106(ddfParameterValue);
                case FieldType.Field107:
                    return new ParameterSettingButtonEdit107(ddfParameterValue);
                case FieldType.Field108:
                    return new ParameterSettingTextEdit108(ddfParameterValue);
                case FieldType.Field109:
                    return new ParameterSettingTextEdit109(ddfParameterValue);
                case FieldType.Field129: // TriggerName
                    return new ParameterSettingTextEditTriggerName(ddfParameterValue);
                // Of the trigger, IP, remote-run and sampling-date fields, only Field129, Field133
                // and Field137 are mapped. Field130, Field131, Field132, Field134 and Field136
                // throw, because in ViewController their rows are built with the full value
                // collection, which this method does not have.
                case FieldType.Field133: // Ip End
                    return new ParameterSettingTextEditIpEnd(ddfParameterValue);
                case FieldType.Field137: // Sampling Date: Day
                    return new ParameterSettingButtonEditDateDay(ddfParameterValue);

            }
            // Reached for every field type without a case above; nothing in this method catches
            // it.
            throw new NotSupportedException();
        }
    }
}
