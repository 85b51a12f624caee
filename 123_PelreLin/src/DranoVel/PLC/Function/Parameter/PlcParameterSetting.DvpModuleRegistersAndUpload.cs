/*
 * Converts DVP module parameters to controller register data and reads module values back. One
 * half turns the writable parameters listed in the module's parameter table into CR register
 * entries, sorted by the number in their Id and encoded by parameter type. The other half uploads
 * from the module. For one specific QIP code it sends its own Modbus request to check the product
 * id, then reads runs of adjacent holding registers through UploadFromIOModuleDataAsync. Every
 * other module hands a register list to the communication process manager and waits for
 * OnFinishGetCRValueEvent or a 15-second timeout. Both upload paths lock the UI with the loading
 * decorator and release it in a finally block.
 */
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using CsvHelper;
using CsvHelper.Configuration;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting : PlcNodeBase, IndustrialInternetOfThings.ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the registers for every writable parameter whose Id has no '.' and appears in
        /// the module's parameter table, ordered by Id number. An empty list comes back when
        /// nothing matches. A string size that is neither 1 nor a positive even number throws
        /// FormatException, and an unhandled parameter type throws NotImplementedException, so no
        /// partial list is returned.
        /// </summary>
        private unsafe IList<RegisterDataInfo> GetDownloadDVPModuleRegisterList()
        {
            List<RegisterDataInfo> registers = new List<RegisterDataInfo>();
            // Ids the module's table accepts; writable parameters missing from this set are never
            // encoded, though bit parameters still get merged into their parent first.
            HashSet<string> parameterTableNO = this.GetModuleParamNoInfo().ToHashSet();
            List<IParameterItem> parameters = GetAllParameters(this.TotalParameter);
            // Sorts by the number between the first and second hyphen, compared as a float, so
            // "-2" comes before "-10" where a text comparison would put "-10" first.
            parameters.Sort((IParameterItem x, IParameterItem y) =>
            {
                string[] xParts = x.Id.Split('-');
                string[] yParts = y.Id.Split('-');
                float xNo = 0f;
                // A part that fails to parse compares as 0.
                float.TryParse(xParts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out xNo);
                float yNo = 0f;
                float.TryParse(yParts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out yNo);
                return xNo.CompareTo(yNo);
            });
            foreach (PlcParameter plcParameter in parameters.Where(delegate (IParameterItem x)
            {
                return !x.IsReadOnly;
            }))
            {
                // Ids containing '.' are skipped completely: they are neither merged nor encoded.
                if (!plcParameter.Id.Contains('.'))
                {
                    if (plcParameter.FieldType == FieldType.Bit)
                    {
                        // Runs before the table check and before BufferValue is read below, so any
                        // change it makes to this parameter's value is what gets encoded.
                        SetAllBitParamToParentParamData(plcParameter, this);
                    }
                    if (parameterTableNO.Contains(plcParameter.Id))
                    {
                        byte[] bytes;
                        switch (plcParameter.ParameterType)
                        {
                            case ParameterType.String:
                                {
                                    // A one-byte string fills a single register with a zero high
                                    // byte and the value in the low byte, so a BufferValue of 65
                                    // becomes 00 41.
                                    if (plcParameter.Size == 1)
                                    {
                                        bytes = new byte[2]
                                        {
                                        0,
                                        (byte)plcParameter.BufferValue
                                        };
                                        break;
                                    }
                                    if (plcParameter.Size > 0 && plcParameter.Size % 2 == 0)
                                    {
                                        switch (plcParameter.FieldType)
                                        {
                                            case FieldType.Unicode:
                                                // Encoding.Unicode is UTF-16 little-endian, two
                                                // bytes per character.
                                                bytes = Encoding.Unicode.GetBytes(plcParameter.BufferValueText);
                                                break;
                                            case FieldType.VisibleString:
                                            case FieldType.BASE64:
                                            case FieldType.OctetString:
                                                // These field types send the Base64 text of the
                                                // ASCII bytes, so "AB" becomes "QUI=" and takes 4
                                                // bytes.
                                                bytes = Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes(plcParameter.BufferValueText)));
                                                break;
                                            default:
                                                bytes = Encoding.ASCII.GetBytes(plcParameter.BufferValueText);
                                                break;
                                        }
                                        // Pads with zeros or truncates to Size. With Size 8, "ABC"
                                        // becomes its 3 ASCII bytes followed by 5 zero bytes.
                                        if (bytes.Length != plcParameter.Size)
                                        {
                                            Array.Resize(ref bytes, plcParameter.Size);
                                        }
                                        break;
                                    }
                                    // Odd sizes above 1, and sizes of zero or less, end the whole
                                    // list build here.
                                    throw new FormatException();
                                }
                            case ParameterType.Short:
                                {
                                    // High byte first, so -2 becomes FF FE.
                                    short shortValue = (short)plcParameter.BufferValue;
                                    bytes = new byte[2]
                                    {
                                    (byte)(shortValue >> 8),
                                    (byte)shortValue
                                    };
                                    break;
                                }
                            case ParameterType.UShort:
                                {
                                    ushort ushortValue = (ushort)plcParameter.BufferValue;
                                    bytes = new byte[2]
                                    {
                                    (byte)(ushortValue >> 8),
                                    (byte)ushortValue
                                    };
                                    break;
                                }
                            case ParameterType.Integer:
                                {
                                    // The low word goes first, each word high byte first:
                                    // 0x12345678 becomes 56 78 12 34.
                                    int intValue = (int)plcParameter.BufferValue;
                                    bytes = new byte[4]
                                    {
                                    (byte)(intValue >> 8),
                                    (byte)intValue,
                                    (byte)(intValue >> 24),
                                    (byte)(intValue >> 16)
                                    };
                                    break;
                                }
                            case ParameterType.Udint:
                                {
                                    uint uintValue = (uint)plcParameter.BufferValue;
                                    switch (plcParameter.FieldType)
                                    {
                                        // These field types keep a plain big-endian order, so
                                        // 0xC0A80001 stays C0 A8 00 01.
                                        case FieldType.Ipv4Addr:
                                        case FieldType.MacAddr:
                                        case FieldType.Date:
                                        case FieldType.Time:
                                        case FieldType.TimeOfDayAndDate:
                                        case FieldType.IPAddress:
                                        case FieldType.MacInterpretation:
                                        case FieldType.IecTimeDate:
                                            bytes = new byte[4]
                                            {
                                            (byte)(uintValue >> 24),
                                            (byte)(uintValue >> 16),
                                            (byte)(uintValue >> 8),
                                            (byte)(uintValue >> 0)
                                            };
                                            break;
                                        default:
                                            // Every other Udint uses the same low-word-first
                                            // layout as Integer.
                                            bytes = new byte[4]
                                            {
                                            (byte)(uintValue >> 8),
                                            (byte)(uintValue >> 0),
                                            (byte)(uintValue >> 24),
                                            (byte)(uintValue >> 16)
                                            };
                                            break;
                                    }
                                    break;
                                }
                            case ParameterType.Real:
                                {
                                    float floatValue = (float)plcParameter.BufferValue;
                                    // Reads the raw IEEE 754 bytes through a pointer, which is why
                                    // the method is unsafe.
                                    byte* floatBytes = (byte*)(&floatValue);
                                    // Both branches give the same output on either host byte
                                    // order: low word first, each word high byte first. For 1.0f
                                    // (0x3F800000) the output is 00 00 3F 80.
                                    if (BitConverter.IsLittleEndian)
                                    {
                                        bytes = new byte[4]
                                        {
                                        floatBytes[1],
                                        floatBytes[0],
                                        floatBytes[3],
                                        floatBytes[2]
                                        };
                                    }
                                    else
                                    {
                                        bytes = new byte[4]
                                        {
                                        floatBytes[2],
                                        floatBytes[3],
                                        floatBytes[0],
                                        floatBytes[1]
                                        };
                                    }
                                    break;
                                }
                            case ParameterType.Lreal:
                                {
                                    // Assigned without a cast, unlike the other numeric cases.
                                    double doubleValue = plcParameter.BufferValue;
                                    byte* doubleBytes = (byte*)(&doubleValue);
                                    if (BitConverter.IsLittleEndian)
                                    {
                                        // Four words, lowest first, each high byte first: 1.0
                                        // (0x3FF0000000000000) becomes 00 00 00 00 00 00 3F F0.
                                        bytes = new byte[8]
                                        {
                                        doubleBytes[1],
                                        doubleBytes[0],
                                        doubleBytes[3],
                                        doubleBytes[2],
                                        doubleBytes[5],
                                        doubleBytes[4],
                                        doubleBytes[7],
                                        doubleBytes[6]
                                        };
                                    }
                                    else
                                    {
                                        bytes = new byte[8]
                                        {
                                        doubleBytes[6],
                                        doubleBytes[7],
                                        doubleBytes[4],
                                        doubleBytes[5],
                                        doubleBytes[2],
                                        doubleBytes[3],
                                        doubleBytes[0],
                                        doubleBytes[1]
                                        };
                                    }
                                    break;
                                }
                            default:
                                throw new NotImplementedException();
                        }
                        // The name is "CR" plus the decimal address, so Address 100 gives "CR100".
                        RegisterDataInfo register = new RegisterDataInfo
                        {
                            RegisterAddress = (uint)plcParameter.Address,
                            RegisterName = $"CR{plcParameter.Address}"
                        };
                        register.setRegisterValueHex(bytes, bytes.Length);
                        registers.Add(register);
                    }
                }
            }
            return registers;
        }

        /// <summary>
        /// Reads parameter values from the module. isUpdateBufferValue is passed through to
        /// whichever routine applies the received values. It returns without any message when there
        /// is no connection or the product has no function.
        /// </summary>
        public async Task DVPUploadFromModuleAsync(bool isUpdateBufferValue)
        {
            if (!PlcResource.Communication.IsConnected)
            {
                return;
            }
            if (PlcResource.DeviceDescription.Product.ProductFunction == HWProductFunction.None)
            {
                return;
            }
            LogService.Info("[" + DeviceName + "] - PlcParameterSetting.DVPModuleUpload(): Start");

            // This one QIP code takes a direct Modbus path. Its result is always reported in the
            // error list, and the method returns afterwards.
            if (PlcResource.DeviceDescription.QIPCode == "0001000002003402")
            {
                UIFrameworkManager.LoadingDecoratorManager.Start(this, new LoadStateEventArgs(LoadState.Wait, "BOP_UPLOADING")
                {
                    IsLockFull = true
                });
                try
                {
                    // Runs the exchange on the thread pool. Any exception inside it surfaces at
                    // this await and is reported by the catch below.
                    await Task.Run(async delegate
                    {
                        // The key is the integer after the first '-', so an Id ending in "-120"
                        // maps to 120. Bit parameters are left out. A duplicate number or a suffix
                        // that is not an integer throws here and is reported as the error.
                        Dictionary<int, PlcParameter> parameters = (from x in totalParameter.SelectMany((KeyValuePair<string, IParameterItem[]> x) => x.Value).OfType<PlcParameter>()
                                                                    where x.ParameterType != ParameterType.Bit
                                                                    select x).ToDictionary((PlcParameter x) => int.Parse(x.Id.Substring(x.Id.IndexOf('-') + 1)));
                        // The module's UI index decides both the station id used for reads and the
                        // probe address.
                        PLCModuleBase modlue = this.Device as PLCModuleBase;
                        int index = modlue.UIModuleInstane.Index;
                        byte sid;
                        int address;
                        // A non-negative index is used as is: 0 gives sid 0 and address 50712. A
                        // negative index flips the other way: -1 gives sid 100 and address 50696.
                        if (index >= 0)
                        {
                            sid = (byte)index;
                            address = 50712 + index;
                        }
                        else
                        {
                            sid = (byte)(99 - index);
                            address = 50695 - index;
                        }
                        // The request frame holds the slave id, fixed header bytes, the 32-bit
                        // address high byte first, and a count of 0x0001.
                        byte[] sendData = new byte[11]
                        {
                            (byte)((IProcessManagerConfiguration)PlcResource.Communication).SlaveID,
                            66,
                            2,
                            0,
                            6,
                            (byte)(address >> 24),
                            (byte)(address >> 16),
                            (byte)(address >> 8),
                            (byte)address,
                            0,
                            1
                        };
                        // The reply must be exactly 9 bytes. It must echo the first three request
                        // bytes and the count bytes, with byte 3 equal to 0 and byte 4 equal to 4.
                        // A return value of 0 from SendAndReceive also counts as failure.
                        if (((IProcessManagerConfiguration)PlcResource.Communication).ModbusSetup.ModbusComm.SendAndReceive(sendData, sendData.Length, out var receiveData) == 0 || receiveData.Length != 9 || receiveData[3] != 0 || receiveData[4] != 4 || receiveData[5] != sendData[9] || receiveData[6] != sendData[10] || receiveData[0] != sendData[0] || receiveData[1] != sendData[1] || receiveData[2] != sendData[2])
                        {
                            throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                        }
                        // The last two reply bytes form the id, high byte first.
                        int rsPid = (receiveData[7] << 8) | receiveData[8];
                        // Compared as text with four uppercase hex digits, so 0x1A2B must match
                        // "0x1A2B" exactly, and "0x1a2b" would not.
                        if (PlcResource.DeviceDescription.Product.SerialNumber != string.Format("0x{0:X4}", rsPid))
                        {
                            throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                        }
                        // Items with no parameter numbers are skipped.
                        foreach (ParamRWItemModel paramRWItem in PlcResource.DeviceDescription.UserDefine.ParamRWItems.Where((ParamRWItemModel x) => x.ParamNos.Any()))
                        {
                            // Keeps the order of ParamNos and drops any number that has no non-bit
                            // parameter.
                            List<PlcParameter> itemParameters = paramRWItem.ParamNos.Join(parameters, (int y) => y, (KeyValuePair<int, PlcParameter> y) => y.Key, (int y, KeyValuePair<int, PlcParameter> z) => z.Value).ToList();
                            // Only ReadFunc 16980 on holding registers is read. Any other
                            // combination reaches a NotImplementedException, which stops the
                            // remaining items and is shown as the upload error.
                            switch (paramRWItem.ReadFunc)
                            {
                                case 16980:
                                    if (paramRWItem.AreaCode == PlcAreaCode.HoldingRegister)
                                    {
                                        ASCommProcessMgr asProcessManager = PlcResource.Communication.ProcessManager as ASCommProcessMgr;
                                        // Addresses count in registers. endAddress is the first
                                        // register after the current run.
                                        int startAddress = 0;
                                        int endAddress = 0;
                                        List<PlcParameter> parametersToRead = new List<PlcParameter>();
                                        foreach (PlcParameter item in itemParameters)
                                        {
                                            // A gap starts a new run and sends the pending one.
                                            // Take Integer at 100, Short at 102 and Real at 105:
                                            // the run 100 with 3 registers is sent when 105
                                            // arrives, and the run 105 with 2 registers is sent
                                            // after the loop.
                                            if (item.Address != endAddress)
                                            {
                                                if (parametersToRead.Any())
                                                {
                                                    await UploadFromIOModuleDataAsync(modlue, asProcessManager, 1, sid, startAddress, endAddress - startAddress, parametersToRead, isUpdateBufferValue);
                                                    parametersToRead.Clear();
                                                }
                                                startAddress = (endAddress = item.Address);
                                            }
                                            switch (item.ParameterType)
                                            {
                                                // Register widths match the download encoding: one
                                                // register for a one-byte string or a 16-bit value,
                                                // Size/2 for even strings, two for 32-bit values and
                                                // four for Lreal.
                                                case ParameterType.String:
                                                    if (item.Size == 1)
                                                    {
                                                        endAddress++;
                                                        break;
                                                    }
                                                    if (item.Size > 0 && item.Size % 2 == 0)
                                                    {
                                                        endAddress += item.Size >> 1;
                                                        break;
                                                    }
                                                    throw new FormatException();
                                                case ParameterType.Short:
                                                case ParameterType.UShort:
                                                    endAddress++;
                                                    break;
                                                case ParameterType.Integer:
                                                case ParameterType.Udint:
                                                    endAddress += 2;
                                                    break;
                                                case ParameterType.Real:
                                                    endAddress += 2;
                                                    break;
                                                case ParameterType.Lreal:
                                                    endAddress += 4;
                                                    break;
                                                default:
                                                    throw new NotImplementedException();
                                            }
                                            parametersToRead.Add(item);
                                        }
                                        // When none of the item's numbers matched a parameter,
                                        // there is nothing to read.
                                        if (!parametersToRead.Any())
                                        {
                                            continue;
                                        }

                                        // Sends the last run, which the loop itself never flushes.
                                        await UploadFromIOModuleDataAsync(modlue, asProcessManager, 1, sid, startAddress, endAddress - startAddress, parametersToRead, isUpdateBufferValue);
                                        continue;
                                    }
                                    break;
                                case 6553878:
                                    throw new NotImplementedException();
                            }
                            throw new NotImplementedException();
                        }
                    }
                    );
                    // Reached only after every item has been read without an exception.
                    ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Message, Language.BOP_UPLOAD_SUCCESS, Language.CMS_PARAMETER_SETTING, DeviceName, string.Empty, null, null, null, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
                }
                catch (Exception ex)
                {
                    // Validation failures, a wrong product id and unsupported items all arrive
                    // here, and their message is shown as the error.
                    ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Error, ex.Message, Language.CMS_PARAMETER_SETTING, DeviceName, string.Empty, null, null, null, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
                }
                finally
                {
                    // Unlocks the UI whether the upload succeeded or failed.
                    UIFrameworkManager.LoadingDecoratorManager.Stop(this);
                }
                return;
            }
            // All other modules take this path. The register list comes from
            // GetUploadDVPModuleRegisterList, and an empty list ends the upload silently.
            IList<RegisterDataInfo> uploadModuleRegList = GetUploadDVPModuleRegisterList();
            if (!uploadModuleRegList.Any())
            {
                return;
            }
            // Skips the first two characters of SerialNumber and parses the rest as hex, so
            // "0x1A2B" gives 0x1A2B.
            if (short.TryParse(PlcResource.DeviceDescription.Product.SerialNumber.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var pid))
            {
                int index;
                try
                {
                    // An InvalidOperationException here is reported and logged. The method then
                    // returns before any event subscription or UI lock.
                    index = EventGetModuleIndex(this);
                }
                catch (InvalidOperationException e)
                {
                    ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Error, Language.BOP_UPLOAD_FAIL, Language.CMS_PARAMETER_SETTING, DeviceName, string.Empty, null, null, null, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
                    LogService.Error("Invalid operation.", e);
                    return;
                }
                CommProcessManager processManager = PlcResource.Communication.ProcessManager;
                // Turns the event-based completion into something that can be awaited.
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                // Forwards the result with isUpdateBufferValue and completes the wait with true
                // only on Success.
                Action<string, int, List<RegisterDataInfo>, ResultStatus> onFinished = delegate (string error, int moduleIndex, List<RegisterDataInfo> registers, ResultStatus result)
                {
                    DVPModule_OnFinishGetCRValueEvent(error, moduleIndex, registers, result, isUpdateBufferValue);
                    tcs.TrySetResult(result == ResultStatus.Success);
                };
                // Subscribes before ExeGetCRValue, so a completion raised during that call is not
                // missed.
                processManager.OnFinishGetCRValueEvent += onFinished;
                CancellationTokenSource cts = new CancellationTokenSource();
                // After 15 seconds the wait completes with false. TrySetResult lets whichever
                // comes first, the event or the timeout, decide the result, and the later one is
                // ignored.
                CancellationTokenRegistration onCancelled = cts.Token.Register(delegate
                {
                    tcs.TrySetResult(result: false);
                });
                cts.CancelAfter(TimeSpan.FromSeconds(15.0));
                UIFrameworkManager.LoadingDecoratorManager.Start(this, new LoadStateEventArgs(LoadState.Wait, "BOP_UPLOADING")
                {
                    IsLockFull = true
                });
                try
                {
                    processManager.ExeGetCRValue(index, pid, uploadModuleRegList);
                    // The bool is only awaited, not inspected, so a timeout simply ends the wait
                    // without a message here.
                    await tcs.Task;
                }
                finally
                {
                    // Unhooks the handler so later events from this process manager no longer
                    // reach this upload. Cleanup runs even if ExeGetCRValue throws.
                    processManager.OnFinishGetCRValueEvent -= onFinished;
                    onCancelled.Dispose();
                    cts.Dispose();
                    UIFrameworkManager.LoadingDecoratorManager.Stop(this);
                }
            }
            else if (totalParameter.Count != 0)
            {
                // The serial number did not parse as hex, so nothing was requested. An error is
                // reported only when the device has parameters.
                ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Error, Language.BOP_UPLOAD_FAIL, Language.CMS_PARAMETER_SETTING, DeviceName, string.Empty, null, null, null, null);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
            }
        }
    }
}
