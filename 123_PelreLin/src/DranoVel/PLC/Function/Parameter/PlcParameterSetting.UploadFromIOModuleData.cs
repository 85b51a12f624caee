/*
 * Reads a block of words from an IO module's parameter area through the communication process
 * manager and decodes it into a list of PLC parameters in place. One running byte offset walks the
 * block, so each parameter's type and size set both its value and where the next parameter starts,
 * and the list order must match the module's memory layout. Multi-word numbers arrive low word
 * first with each word high byte first, except address-like unsigned fields, which are plain
 * big-endian.
 */
using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PelreLin.DranoVel.Plc.Function.Parameter;


namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        #region Variable

        /// <summary>
        /// Decodes the parameters in list order from wordCount words read at address on the module
        /// chosen by bid and sid. When isUpdateBufferValue is set, text values are also copied into
        /// BufferValueText and motion option parameters get a second call. Any ParameterType
        /// outside the handled cases throws NotSupportedException.
        /// </summary>
        private static async Task UploadFromIOModuleDataAsync(PLCModuleBase device, ASCommProcessMgr processManager, byte bid, byte sid, int address, int wordCount, IList<PlcParameter> parameters, bool isUpdateBufferValue)
        {
            var data = processManager.ReadIOModuleData(bid, sid, PlcAreaCode.Parameter, address, wordCount);
            // Byte offset into data, advanced by every parameter and never reset, so a wrong Size
            // on one parameter shifts every later one.
            var index = 0;
            foreach (var parameter in parameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.Bit:
                        if (parameter.Size == 1)
                        {
                            // A one-unit bit parameter takes a whole word, and only its low byte,
                            // the second of the pair, is read: bytes 0x00 0x01 give 1.
                            parameter.Value = data[index + 1];
                            index += 2;
                        }
                        else
                        {
                            switch (parameter.FieldType)
                            {
                                case FieldType.String:
                                    // String fields are UTF-16 little-endian, so Size counts bytes
                                    // at two per character, and trailing NUL padding is trimmed.
                                    parameter.ValueText = Encoding.Unicode.GetString(data, index, parameter.Size).TrimEnd('\0');
                                    break;
                                case FieldType.IP:
                                case FieldType.ENCODE:
                                case FieldType.SubnetMask:
                                case FieldType.ENCRYPT_STRING:
                                    // These fields hold ASCII text that is itself Base64, which is
                                    // unpacked to the final ASCII value. Malformed Base64 throws
                                    // FormatException.
                                    parameter.ValueText = Encoding.ASCII.GetString(Convert.FromBase64String(Encoding.ASCII.GetString(data, index, parameter.Size).TrimEnd('\0')));
                                    break;
                                default:
                                    parameter.ValueText = Encoding.ASCII.GetString(data, index, parameter.Size).TrimEnd('\0');
                                    break;
                            }

                            // Text advances by exactly Size bytes. The continue statements skip
                            // the steps after the switch, so text parameters never reach the
                            // motion option handling.
                            index += parameter.Size;
                            if (false == isUpdateBufferValue)
                                continue;

                            parameter.BufferValueText = parameter.ValueText;
                            continue;
                        }
                        break;
                    case ParameterType.Int16:
                        // Big-endian word: bytes 0xFF 0xFE give 0xFFFE, which the short cast turns
                        // into -2.
                        parameter.Value = ((short)(data[index] << 8 | data[index + 1]));
                        index += 2;
                        break;
                    case ParameterType.UInt16:
                        parameter.Value = ((ushort)(data[index] << 8 | data[index + 1]));
                        index += 2;
                        break;
                    case ParameterType.Int32:
                        // Low word first, each word high byte first: bytes 00 01 00 02 give
                        // 0x00020001, which is 131073.
                        parameter.Value = ((int)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]));
                        index += 4;
                        break;
                    case ParameterType.UInt32:
                        switch (parameter.FieldType)
                        {
                            case FieldType.DOTBASED:
                            case FieldType.MAC:
                            case FieldType.REFNUM:
                            case FieldType.IPv4:
                            case FieldType.GATEWAY:
                            case FieldType.DNS:
                            case FieldType.VERSION:
                            case FieldType.Date:
                                // These field types keep plain big-endian order: bytes 01 02 03 04
                                // give 0x01020304, where the default branch would give 0x03040102.
                                parameter.Value = ((uint)(data[index + 0] << 24 | data[index + 1] << 16 | data[index + 2] << 8 | data[index + 3]));
                                break;
                            default:
                                parameter.Value = ((uint)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]));
                                break;
                        }
                        index += 4;

                        break;
                    case ParameterType.Float:
                        var valueF = ((int)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]));
                        // The word-swapped bits are reinterpreted as a float, not converted
                        // numerically. GetBytes and ToSingle use the same machine byte order, so
                        // the bit pattern is kept.
                        parameter.Value = BitConverter.ToSingle(BitConverter.GetBytes(valueF), 0);
                        index += 4;
                        break;
                    case ParameterType.Double:
                        // Four words, least significant first: bytes 4 to 7 form the high 32 bits
                        // and bytes 0 to 3 the low 32. The uint cast stops the low half from
                        // sign-extending over the high half when the two are combined.
                        var valueD = ((long)(data[index + 6] << 24 | data[index + 7] << 16 | data[index + 4] << 8 | data[index + 5]) << 32) | (uint)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]);
                        parameter.Value = BitConverter.Int64BitsToDouble(valueD);
                        index += 8;
                        break;
                    default:
                        throw new NotSupportedException();
                }

                if (isUpdateBufferValue)
                    await Application.Current.Dispatcher.InvokeAsync(() => Convert.ToDouble(parameter.Value));

                if (parameter.FieldType == FieldType.MOTIONPARAMEOPTION)
                {
                    // The decoded motion option parameter goes to the device's parameter setting.
                    // The second call is made only when buffer values are being updated too.
                    device.ParameterSetting.GetAllUploadBitParamFromParentParamData_DeviceValue(parameter);

                    if (isUpdateBufferValue)
                        device.ParameterSetting.GetAllUploadBitParamFromParentParamData(parameter);
                }
            }
        }

        #endregion Variable

    }
}
