/*
 * Reads parameters back from a PLC controller and prepares them for the upload tree. For DVP_ES3
 * devices with module upload requested, the raw module settings are fetched and matched to
 * hardware modules by slot. They are then decoded record by record into PlcParameter values,
 * followed by a check that may add a configuration warning. Other devices upload module data
 * through UploadToModuleDevice on a worker task. The selected child items of uploadItem then
 * decide which parameter groups go into uploadParameterList, and unless isCancelCommunicate is
 * found set, the controller parameter upload is started with event handlers attached and the
 * method blocks until paraRecoverAutoResetEvent is signalled.
 */
using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// PLC参数设置基类
    /// </summary>
    public partial class PlcParameterSetting : PlcNodeBase,
                                       IPlcParameterSetting,
                                       ICredential,
                                       IDisposable,
                                       IChangeProdType,
                                       IParametersUnit,
                                       INotifyPropertyChanged
    {
          /// <summary>
          /// Does nothing beyond storing the label flag when uploadItem is null. Module parameters
          /// are read only when isUploadModule is true; the controller parameter upload at the end
          /// runs in both cases unless the cancel flag stops it. The last step is a blocking
          /// WaitOne rather than an await, so whichever thread is running the method at that point
          /// is held until the event is signalled.
          /// </summary>
          public async Task UploadFromDeviceAsync(HWModuleManager hwModuleManager, ModuleSettingManager moduleSettingManager, bool isUploadModule, bool? isLabelDifferentStillExecute, CancellationToken cancellationToken = default)
        {
            // Stored before the uploadItem check, so it is updated even when nothing is uploaded.
            this.LabelDifferentStillExecuteIsChecked = isLabelDifferentStillExecute;

            if (this.uploadItem != null)
            {
                // 初始化进度条为 0
                this.uploadItemProgress = 0.0;

                // Cleared here so that a true value left by an earlier run cannot end this run at
                // the label check below.
                this.isCancelCommunicate = false;

                if (isUploadModule)
                {
                    // 上传Controller中PLC的模块参数 UploadModuleParameter
                    // PR #534324 Fix issue IOM-2177, The parameters of DVP-ES3 V2.4.0.1 is wrong.
                    // DVP-ES3 only has 1 parameter. so need to specifically handle it
                    if (this.Device is DVP_ES3)
                    {
                        // Runs synchronously on the current thread; each returned entry carries a
                        // SlotNo and the raw bytes of that slot's parameter data.
                        var physicalModules = this.PlcResource.Communication.ProcessManager.UploadModuleSetting(cancellationToken);

                        // The operation is empty: awaiting it only waits until the UI dispatcher
                        // reaches it at Normal priority, and the token can abort the wait before
                        // it runs.
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                        },
                        DispatcherPriority.Normal,
                        cancellationToken);

                        // Inner join of configured modules to uploaded slots. A non-negative UI
                        // index is used as the slot number and a negative one becomes 8 minus the
                        // index, e.g. index -1 gives slot 9 and -2 gives slot 10. Unmatched
                        // modules and slots drop out. The join is deferred, so the Any call
                        // further down evaluates it again.
                        var modules = hwModuleManager.GetModuleListInstance().Values.Join(physicalModules,
                            x => x.UIModuleInstane.Index >= 0 ? x.UIModuleInstane.Index : 8 - x.UIModuleInstane.Index,
                            x => x.SlotNo,
                            (x, y) => (x, x.ParameterSetting, y.ParameterData.Raw));

                        foreach (var module in modules)
                        {
                            // Bit-field entries are left out, so an address is only matched
                            // against non-bit-field PlcParameter entries of this module.
                            var parameters = module.ParameterSetting.TotalParameter
                                .SelectMany(y => y.Value)
                                .Where(y => y.ParameterType != ParameterType.BitField)
                                .OfType<PlcParameter>()
                                .ToList();

                            // Raw is a run of records, each a 2-byte big-endian address followed
                            // by its value, and i always points at a value, so it starts at 2.
                            // Example: bytes 00 10 00 05 00 11 give address 0x0010 with the 2-byte
                            // value 5 at i=2, after which i moves to 6 for address 0x0011. A
                            // buffer of two bytes or fewer yields no records.
                            for (int i = 2; i < module.Raw.Length;)
                            {
                                int address = module.Raw[i - 2] << 8
                                    | module.Raw[i - 1];

                                // An unknown address aborts the upload with InvalidDataException,
                                // because the size of its value, and so the position of the next
                                // record, cannot be known.
                                var parameter = parameters
                                    .FirstOrDefault(y => y.Address == address) ?? throw new InvalidDataException();

                                switch (parameter.ParameterType)
                                {
                                    case ParameterType.Text:
                                        // A one-byte text still occupies a full 2-byte word; only
                                        // the second (low) byte is kept.
                                        if (parameter.Size == 1)
                                        {
                                            parameter.Value = module.Raw[i + 1];
                                            i += 2;
                                        }
                                        // PR#535387 Fix issue IOMA-2045, The EXTERNAL INPUT P2/P3 length is wrong.
                                        // After check, it seems that the text can not recognize '\0' as the end.
                                        else if (parameter.Size > 0 && parameter.Size % 2 == 0)
                                        {
                                            // The value spans Size bytes, and trailing NUL padding
                                            // is removed after decoding.
                                            switch (parameter.FieldType)
                                            {
                                                case FieldType.Type_1e:
                                                    // Type_1e is decoded as UTF-16 little-endian, two
                                                    // bytes per character.
                                                    parameter.ValueText = System.Text.Encoding.Unicode.GetString(module.Raw, i, parameter.Size).TrimEnd('\0');
                                                    break;
                                                // "OptionsItem_136_5", "OptionsItem_23_2", "OptionsItem_17_2",
                                                // this three field type is Base64 related
                                                case FieldType.Type_10:
                                                case FieldType.Type_1b:
                                                case FieldType.Type_7b:
                                                    // The bytes are read as ASCII, NULs trimmed, then
                                                    // Base64-decoded and read as ASCII again; malformed
                                                    // Base64 makes Convert throw FormatException.
                                                    parameter.ValueText = System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(module.Raw, i, parameter.Size).TrimEnd('\0')));
                                                    break;
                                                default:
                                                    parameter.ValueText = System.Text.Encoding.ASCII.GetString(module.Raw, i, parameter.Size).TrimEnd('\0');
                                                    break;
                                            }
                                            parameter.BufferValueText = parameter.ValueText;
                                            i += parameter.Size + 2;
                                            // continue skips the shared code below, so the next
                                            // record's address is skipped here as well.
                                            continue;
                                        }
                                        else
                                        {
                                            // Sizes other than 1 that are odd or not positive give
                                            // no known record length, so the upload is aborted.
                                            throw new FormatException();
                                        }
                                        break;
                                    case ParameterType.Short:
                                        // Big-endian 16-bit value; the cast to short turns bytes
                                        // FF FF into -1.
                                        parameter.Value = (short)(module.Raw[i] << 8
                                            | module.Raw[i + 1]);
                                        i += 2;
                                        break;
                                    case ParameterType.UShort:
                                        // Same byte order as Short, but FF FF stays 65535.
                                        parameter.Value = (ushort)(module.Raw[i] << 8
                                            | module.Raw[i + 1]);
                                        i += 2;
                                        break;
                                    case ParameterType.Int:
                                        // Big-endian 32-bit value, most significant byte first.
                                        parameter.Value = module.Raw[i + 0] << 24
                                            | module.Raw[i + 1] << 16
                                            | module.Raw[i + 2] << 8
                                            | module.Raw[i + 3];
                                        i += 4;
                                        break;
                                    case ParameterType.UInt:
                                        // The uint cast keeps FF FF FF FF as 4294967295 instead of
                                        // -1.
                                        parameter.Value = (uint)(module.Raw[i + 0] << 24
                                            | module.Raw[i + 1] << 16
                                            | module.Raw[i + 2] << 8
                                            | module.Raw[i + 3]);
                                        i += 4;
                                        break;
                                    case ParameterType.Float:
                                        // The two 16-bit words are swapped, with the second word
                                        // as the high half and each word big-endian. Example:
                                        // bytes 00 00 3F 80 form 0x3F800000, which is 1.0f.
                                        // GetBytes followed by ToSingle on the same machine only
                                        // reinterprets the int's bits.
                                        float f = BitConverter.ToSingle(BitConverter.GetBytes(module.Raw[i + 2] << 24
                                            | module.Raw[i + 3] << 16
                                            | module.Raw[i + 0] << 8
                                            | module.Raw[i + 1]), 0);
                                        parameter.Value = f;
                                        i += 4;
                                        break;
                                    case ParameterType.Double:
                                        // The four 16-bit words are stored lowest first, each
                                        // big-endian: the words at i+6 and i+4 form the high 32
                                        // bits, and those at i+2 and i+0 form the low 32 bits.
                                        // Example: 00 00 00 00 00 00 3F F0 gives
                                        // 0x3FF0000000000000, which is 1.0. The uint cast stops
                                        // the low half from sign-extending over the high half.
                                        double d = BitConverter.Int64BitsToDouble(((long)(module.Raw[i + 6] << 24
                                            | module.Raw[i + 7] << 16
                                            | module.Raw[i + 4] << 8
                                            | module.Raw[i + 5]) << 32)
                                            | (uint)(module.Raw[i + 2] << 24
                                            | module.Raw[i + 3] << 16
                                            | module.Raw[i + 0] << 8
                                            | module.Raw[i + 1]));
                                        parameter.Value = d;
                                        i += 8;
                                        break;
                                    default:
                                        // Any other type has no known size, so reading cannot
                                        // continue past it.
                                        throw new NotImplementedException();
                                }

                                // Mirrors the uploaded value into BufferValue; even-sized text
                                // sets BufferValueText instead and never reaches this line.
                                parameter.BufferValue = parameter.Value;

                                // Type_17 parents pass the freshly uploaded value to the setting's
                                // two bit-parameter helpers, the device-value one first.
                                if (parameter.FieldType == FieldType.Type_17)
                                {
                                    module.ParameterSetting
                                        .GetAllUploadBitParamFromParentParamData_DeviceValue(parameter);

                                    module.ParameterSetting
                                        .GetAllUploadBitParamFromParentParamData(parameter);
                                }

                                // Steps over the next record's 2-byte address so that i lands on
                                // its value.
                                i += 2;
                            }
                        }

                        // PR #534241 Fix issue IOM-2179, Although there is no difference, the parameters of DVP-ES3 is also updated.
                        // Although no parameter is different, report error if ZIO_X ports and VGROUP are paired
                        var primaryParameter = this.GetParameterByAddress(this.resource.IOModuleConfigSelectionAddress);

                        if (primaryParameter != null)
                        {
                            // The warning is only considered when the selection parameter is not
                            // orphaned, its buffered text is a combobox key, and that entry is not
                            // the manual choice.
                            if (!this.IsOrphanParameter(primaryParameter) &&
                                primaryParameter.ComboboxItem.ContainsKey(primaryParameter.BufferValueText) &&
                                !PlcConditionalParametersHelper.IsManualForIOModuleConfigSelection(
                                    primaryParameter.ComboboxItem[primaryParameter.BufferValueText].ToString()))
                            {
                                // PR #535090 Fix issue IOM-2187, There is no error when the parameters of the module sync from PLC to UI,
                                // if ZIO33_1608_2M/ZIO33_1608_3H is paired with VGROUP/ZIO4TC.
                                if (Enumerable.Any(modules, s => s.Item2 != null))
                                {
                                    // Added to the compiler error list as a warning under the
                                    // hardware configuration heading, against this device's name.
                                    this.ErrorListManager.AddItem(ErrorListType.Compiler,
                                                                  ErrorListItemType.Warning,
                                                                  UIFrameworkManager.LanguageManager.GetString("HWC_DVP_IO_MODULE_CONFIG_SELECT_PARAMETER_CHECK_INFO"),
                                                                  UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                                                                  this.DeviceName, string.Empty);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Runs on a thread-pool task and is awaited before the parameter lists are
                        // rebuilt.
                        await Task.Run(() =>
                        this.UploadToModuleDevice()
                        );
                    }
                }

                // 这个地方需要做UI相关的操作，直接遍历uploadItem会导致UI冻结，这样遍历不会导致UI冻结，因为UI显示的时候只会调用IsExpanded为True的节点

                this.uploadItemList.Clear();

                // Both lists are rebuilt on every call, so entries from an earlier upload do not
                // carry over.
                this.uploadParameterList.Clear();

                for (int i = 0; i < this.uploadItem.ChildItemCount; i++)
                {
                    var paramUploadItem = this.uploadItem.GetChildItem(i);

                    if (paramUploadItem != null && paramUploadItem.IsSelected == true)
                    {
                        // Clearing the last value touches UI-bound state, so it runs on the
                        // dispatcher and is awaited before the item is queued.
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(paramUploadItem.ClearLastValueInfo);

                        this.uploadItemList.Add(paramUploadItem);

                        // Groups are matched to the selected tree item by name; the null check
                        // below skips a group that has no parameter list.
                        var groupParam = this.firstLevelGroupUploadParam.Find(a => a.Key.Name == paramUploadItem.Name);

                        var paramList = groupParam.Value;

                        if (paramList != null)
                        {
                            foreach (PlcParameter param in paramList)
                            {
                                if (param.FieldType == FieldType.Type_17)
                                {
                                    // Each Type_17 parameter is passed to
                                    // SetAllBitParamToParentParamData with this setting before it
                                    // is queued.
                                    this.SetAllBitParamToParentParamData(param, this);
                                }

                                this.uploadParameterList.Add(param);
                            }
                        }
                    }
                }

                // 不需要继续擦除的情况，且是因为Label不同引起的
                if (this.isCancelCommunicate)
                {
                    // The flag was cleared at the start of this call, so a true value means it was
                    // set after that. Each selected item is then marked with progress Completed
                    // and result Success but status Failure, with the updates made on the
                    // dispatcher.
                    foreach (var paramUploadItem in this.uploadItemList)
                    {
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            paramUploadItem.ProgressStatus = ProgressStatus.Completed;
                            paramUploadItem.ResultStatus = ResultStatus.Success;
                            paramUploadItem.SetStatus(UploadStatus.Failure);
                        }
                        );
                    }

                    this.uploadItem.SetStatus(UploadStatus.Failure);
                    this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT");
                    // Returns before the controller upload starts, so no handlers are attached and
                    // the wait below is never reached.
                    return;
                }

                this.uploadItem.SetStatus(UploadStatus.ReadyForUpload);
                ParameterDataInfo parameterInfo;
                // Builds the descriptor for the controller upload, which is also kept in
                // uploadParameterDataInfo.
                this.SetCPUUploadParameterDataInfo(out parameterInfo);
                this.uploadParameterDataInfo = parameterInfo;

                // Handlers are attached before the upload is started so that no progress or finish
                // event raised by it is missed.
                this.PlcResource.Communication.ProcessManager.OnParameterUploadEvent += this.OnParameterUploadEvent;
                this.PlcResource.Communication.ProcessManager.OnFinishParameterUploadEvent += this.OnFinishUploadEvent;
                this.PlcResource.Communication.ProcessManager.ExeControllerUploadPLCParameter(parameterInfo);
                // Blocks the current thread until paraRecoverAutoResetEvent is signalled; as an
                // AutoResetEvent, one signal releases one wait and resets the event.
                this.paraRecoverAutoResetEvent.WaitOne();
            }
        }
    }
}
