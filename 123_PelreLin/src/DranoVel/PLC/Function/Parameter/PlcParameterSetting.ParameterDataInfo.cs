/*
 * Builds the address-ordered parameter data that is read from or written to a PLC CPU or RTU, and
 * handles the per-range upload and download callbacks by committing values and advancing group and
 * overall progress. The CPU builders take top-level parameters (ids without '.') with a
 * non-negative ParamRW_Item, order them by that item, and move each owning first-level group item
 * from None to Begin on the UI thread. The RTU builders gather parameters from every paramRW_Dic
 * entry except entry 0 and order them by the number after '-' in their id. The callback handlers
 * map an address range back to parameters, resolve bit children ("Parent.N") to their parent, and
 * act only on group items still at Begin, which the CPU builders set. Bit children are walked as
 * "Parent.0", "Parent.1", … until a lookup fails, each taking the next run of the parent's bits.
 */
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Communication.CommProcessMgr;
namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
    using PelreLin.DranoVel.Product;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Product.Function.Parameter;
    using PelreLin.DranoVel.Product.Interface;
    using PelreLin.DranoVel.Security;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Plc parameter setting
    /// </summary>
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IPlcParameterSetting
    {
        /// <summary>
        /// Get parameter from parent parameter data
        /// update bit type parameter data , it'll take child bit(size < 8)
        /// （we can get child bit parameter from parent bit parameter）
        /// </summary>
        /// <param name="parentPlcParameter">parent plc parameter</param>
        private void GetAllUploadBitParamFromParentParamData(PlcParameter parentPlcParameter)
        {
            // index is the child suffix being looked up; itemSize is the bit offset in the parent
            // where the current child's bits start.
            int index = 0;
            int itemSize = 0;
            // The walk stops at the first missing suffix, so children after a gap in the numbering
            // are never reached.
            PlcParameter param = this.GetParameterById(parentPlcParameter.Id + "." + index, false) as PlcParameter;

            while (param != null)
            {
                // A BitArray built from bytes puts bit 0 at the least significant bit of the first
                // byte.
                BitArray parentKeyValue = new BitArray(parentPlcParameter.BufferValueByteArrayValue);
                BitArray childKeyValue = new BitArray(param.BufferValueByteArrayValue);
                // Copies the child's Size bits from the parent, starting at the running offset.
                // With child sizes 3 and 2, child 0 gets parent bits 0–2 and child 1 gets bits 3–4
                // in its own bits 0–1. Child bits at or above Size keep their old values. If the
                // offset plus Size goes past the parent's bit count, the BitArray indexer throws
                // ArgumentOutOfRangeException.
                for (int i = 0; i < param.Size; i++)
                {
                    childKeyValue[i] = parentKeyValue[i + itemSize];
                }

                // The new array has the child's current length, so CopyTo writes back exactly the
                // bits read into childKeyValue.
                byte[] childData = new byte[param.BufferValueByteArrayValue.Length];
                childKeyValue.CopyTo(childData, 0);
                param.BufferValueByteArrayValue = childData;

                // Moves the offset past this child's bits so the next child starts where this one
                // ended.
                itemSize += param.Size;
                index++;
                param = this.GetParameterById(parentPlcParameter.Id + "." + index, false) as PlcParameter;
            }
        }

        /// <summary>
        /// Get parameter from parent parameter data
        /// update bit type parameter data , it'll take child bit(size < 8)
        /// （we can get child bit parameter from parent bit parameter）
        /// </summary>
        /// <param name="parentPlcParameter">parent plc parameter</param>
        private void GetAllUploadBitParamFromParentParamData_DeviceValue(PlcParameter parentPlcParameter)
        {
            // Same slicing as the method above, but it reads and writes DeviceValueByteArrayValue
            // instead of BufferValueByteArrayValue.
            int index = 0;
            int itemSize = 0;
            PlcParameter param = this.GetParameterById(parentPlcParameter.Id + "." + index, false) as PlcParameter;

            while (param != null)
            {
                BitArray parentKeyValue = new BitArray(parentPlcParameter.DeviceValueByteArrayValue);
                BitArray childKeyValue = new BitArray(param.DeviceValueByteArrayValue);
                for (int i = 0; i < param.Size; i++)
                {
                    childKeyValue[i] = parentKeyValue[i + itemSize];
                }

                byte[] childData = new byte[param.DeviceValueByteArrayValue.Length];
                childKeyValue.CopyTo(childData, 0);
                param.DeviceValueByteArrayValue = childData;

                itemSize += param.Size;
                index++;
                param = this.GetParameterById(parentPlcParameter.Id + "." + index, false) as PlcParameter;
            }
        }

        /// <summary>
        /// Set CPU Upload parameter data, it's a DataCollect
        /// </summary>
        /// <param name="parameterDataInfo">this is out parameter to get ParameterDataInfo </param>
        private void SetCPUUploadParameterDataInfo(out ParameterDataInfo parameterDataInfo)
        {
            // A fresh instance is built on each call, so nothing from an earlier run is carried
            // over.
            parameterDataInfo = new ParameterDataInfo();

            // A negative ParamRW_Item, an orphan group, or a '.' in the id (a bit child, whose
            // bits travel inside its parent) keeps a parameter out. ToList snapshots the ordered
            // set before the loop starts.
            foreach (PlcParameter parameter in
                        this.uploadParameterList.OfType<PlcParameter>().Where(x => x.ParamRW_Item >= 0 && !x.ParameterGroup.IsOrphanParameterGroup && !x.Id.Contains('.')).OrderBy(x => x.ParamRW_Item).ToList())
            {
                // FindIndex returns -1 when no first-level group holds the parameter. In that case
                // no group status changes, but the parameter is still added below.
                int index = firstLevelGroupUploadParam.FindIndex(x => x.Value.Contains(parameter));
                if (index >= 0)
                {
                    var uploadItem = firstLevelGroupUploadParam[index].Key;
                    // Only a group still at None is moved to Begin. The first parameter of each
                    // group starts it, and later parameters of the same group leave it alone.
                    if (uploadItem.ProgressStatus == ProgressStatus.None)
                    {
                        // Dispatcher.Invoke runs the change synchronously on the WPF UI thread, so
                        // the status is set before the loop adds this parameter.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            uploadItem.ProgressStatus = ProgressStatus.Begin;
                            uploadItem.ResultStatus = ResultStatus.None;
                        }));
                    }
                }

                // A ParameterType not listed here adds no entry, so such a parameter is never
                // requested. The address is narrowed to 16 bits.
                switch (parameter.ParameterType)
                {
                    case ParameterType.String:
                        // A string entry carries Size explicitly; numeric entries take their width
                        // from the generic type.
                        parameterDataInfo.Add((ushort)parameter.Address, typeof(string), parameter.Size);
                        break;
                    case ParameterType.Int16:
                        parameterDataInfo.Add<short>((ushort)parameter.Address);
                        break;
                    case ParameterType.UInt16:
                        parameterDataInfo.Add<ushort>((ushort)parameter.Address);
                        break;
                    case ParameterType.Int32:
                        parameterDataInfo.Add<int>((ushort)parameter.Address);
                        break;
                    case ParameterType.UInt32:
                        parameterDataInfo.Add<uint>((ushort)parameter.Address);
                        break;
                    case ParameterType.Single:
                        parameterDataInfo.Add<float>((ushort)parameter.Address);
                        break;
                    case ParameterType.Double:
                        parameterDataInfo.Add<double>((ushort)parameter.Address);
                        break;
                }
            }
        }

        /// <summary>
        /// Set CPU Download parameter data, it's a DataCollect
        /// </summary>
        /// <param name="parameterDataInfo">this is out parameter to get ParameterDataInfo </param>
        private void SetCPUDownloadParameterDataInfo(out ParameterDataInfo parameterDataInfo)
        {
            parameterDataInfo = new ParameterDataInfo();
            foreach (PlcParameter parameter in
                    this.downloadParameterList.OfType<PlcParameter>().Where(x => x.ParamRW_Item >= 0 && !x.ParameterGroup.IsOrphanParameterGroup && !x.Id.Contains('.')).OrderBy(x => x.ParamRW_Item).ToList())
            {
                // This uses the same group-start rule as the upload builder: a group at None moves
                // to Begin once, on its first queued parameter.
                int curIndex = firstLevelGroupDownloadParam.FindIndex(x => x.Value.Contains(parameter));
                if (curIndex >= 0)
                {
                    var downloadItem = firstLevelGroupDownloadParam[curIndex].Key;
                    if (downloadItem.ProgressStatus == ProgressStatus.None)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            downloadItem.ProgressStatus = ProgressStatus.Begin;
                            downloadItem.ResultStatus = ResultStatus.None;
                        }));
                    }
                }

                byte[] bufferBuffer;
                // For PlcBitEnum parameters, a copy of the buffer is queued, and on little-endian
                // hosts its byte order is reversed; for example {0x01, 0x02} is sent as {0x02,
                // 0x01}. Because this works on a copy, the parameter's own array keeps its order.
                if (parameter.FieldType == FieldType.PlcBitEnum)
                {
                    bufferBuffer = new byte[parameter.BufferValueByteArrayValue.Length];
                    Buffer.BlockCopy(parameter.BufferValueByteArrayValue, 0, bufferBuffer, 0, bufferBuffer.Length);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bufferBuffer);
                    }
                }
                else
                {
                    // Other types queue the parameter's own array reference without copying or
                    // reordering it.
                    bufferBuffer = parameter.BufferValueByteArrayValue;
                }

                parameterDataInfo.Add((ushort)parameter.Address, bufferBuffer);
                // LastValueText is set from the displayed text when the parameter is queued,
                // before any result comes back.
                parameter.LastValueText = parameter.ValueText;
            }
        }

        /// <summary>
        /// Set RTU Download parameter data, it's a DataCollect
        /// </summary>
        /// <param name="outParameterDataInfo">this is out parameter to get ParameterDataInfo </param>        
        public void SetRTU_DownloadParameterDataInfo(out ParameterDataInfo outParameterDataInfo)
        {
            ParameterDataInfo parameterDataInfo = new ParameterDataInfo();

            List<IParameterItem> plcParamList = new List<IParameterItem>();
            // Every paramRW_Dic entry except index 0 is expanded into parameters through
            // GetParameter, and ids that resolve to null are dropped.
            for (int i = 0; i < this.paramRW_Dic.Count; i++)
            {
                if (i != 0)
                {
                    foreach (int item in this.paramRW_Dic[i])
                    {
                        IParameterItem plcParameter = this.GetParameter(item);
                        if (plcParameter != null)
                        {
                            plcParamList.Add(plcParameter);
                        }
                    }
                }
            }

            // Orders parameters by the number after the first '-' in their id, parsed with the
            // invariant culture. So "X-2" comes before "X-10", which string order would reverse.
            // An unparsable part counts as 0. Every id must contain a '-' for arr[1] to exist. A
            // bit child such as "X-2.0" parses to 2 and ties with its parent, but children are
            // skipped below.
            plcParamList.Sort((x, y) =>
            {
                string[] arr = x.Id.Split('-');
                string[] arr2 = y.Id.Split('-');
                float a = 0, b = 0;
                float.TryParse(arr[1], NumberStyles.Any, CultureInfo.InvariantCulture, out a);
                float.TryParse(arr2[1], NumberStyles.Any, CultureInfo.InvariantCulture, out b);
                return a.CompareTo(b);
            });

            // The foreach cast requires every gathered item to be a PlcParameter.
            foreach (PlcParameter parameter in plcParamList)
            {
                if (!parameter.Id.Contains('.'))
                {
                    // A bit parent goes through SetAllBitParamToParentParamData before its buffer
                    // is read on the next line, so the queued bytes reflect whatever that call
                    // leaves in the parent.
                    if (parameter.FieldType == FieldType.PlcBitEnum)
                    {
                        this.SetAllBitParamToParentParamData(parameter, this);
                    }
                    // Unlike the CPU path, the address is narrowed to a byte, and the buffer is
                    // queued as is, with no copy or byte reversal.
                    parameterDataInfo.Add((byte)parameter.Address, parameter.BufferValueByteArrayValue);
                }
            }

            outParameterDataInfo = parameterDataInfo;
        }

        /// <summary>
        /// Gathers and orders parameters the same way as SetRTU_DownloadParameterDataInfo. Instead
        /// of bare bytes, it records each top-level parameter as a CPUParameter with its address,
        /// raw bytes, byte length and CLR value type.
        /// </summary>
        public void SetRTU_UploadParameterDataInfo(out ParameterDataInfo outParameterDataInfo)
        {
            ParameterDataInfo parameterDataInfo = new ParameterDataInfo();

            List<IParameterItem> plcParamList = new List<IParameterItem>();
            for (int i = 0; i < this.paramRW_Dic.Count; i++)
            {
                if (i != 0)
                {
                    foreach (int item in this.paramRW_Dic[i])
                    {
                        // GetParameter is called once here for the null test and again to fetch
                        // the item that is added.
                        if (this.GetParameter(item) != null)
                        {
                            plcParamList.Add(this.GetParameter(item));
                        }
                    }
                }
            }

            plcParamList.Sort((x, y) =>
            {
                string[] arr = x.Id.Split('-');
                string[] arr2 = y.Id.Split('-');
                float a = 0, b = 0;
                float.TryParse(arr[1], NumberStyles.Any, CultureInfo.InvariantCulture, out a);
                float.TryParse(arr2[1], NumberStyles.Any, CultureInfo.InvariantCulture, out b);
                return a.CompareTo(b);
            });
            foreach (PlcParameter parameter in plcParamList)
            {
                if (!parameter.Id.Contains('.'))
                {
                    if (parameter.FieldType == FieldType.PlcBitEnum)
                    {
                        this.SetAllBitParamToParentParamData(parameter, this);
                    }
                    // A ParameterType not handled by the switch falls back to short, whereas the
                    // CPU upload builder skips such parameters.
                    Type valueType = typeof(short);

                    switch (parameter.ParameterType)
                    {
                        case ParameterType.String:
                            valueType = typeof(string);
                            break;
                        case ParameterType.Int16:
                            valueType = typeof(short);
                            break;
                        case ParameterType.UInt16:
                            valueType = typeof(ushort);
                            break;
                        case ParameterType.Int32:
                            valueType = typeof(int);
                            break;
                        case ParameterType.UInt32:
                            valueType = typeof(uint);
                            break;
                        case ParameterType.Single:
                            valueType = typeof(float);
                            break;
                        case ParameterType.Double:
                            valueType = typeof(double);
                            break;
                    }

                    // ValueTypeSize comes from the current buffer length rather than from Size,
                    // and RawData refers to the parameter's own buffer array.
                    parameterDataInfo.CPUParameterList.Add(new ParameterDataInfo.CPUParameter()
                    {
                        ModbusAddress = (byte)parameter.Address,
                        RawData = parameter.BufferValueByteArrayValue,
                        ValueTypeSize = parameter.BufferValueByteArrayValue.Length,
                        ValueType = valueType
                    });
                }
            }

            outParameterDataInfo = parameterDataInfo;
        }

        /// <summary>
        /// Decides whether to continue when label names differ, using the nullable
        /// LabelDifferentStillExecuteIsChecked. True executes without asking, false cancels, and
        /// null asks the user. Both cancel paths also set isCancelCommunicate.
        /// </summary>
        private UserAction OnLabelNameDiffEvent(UserAction curAction)
        {
            var userAction = UserAction.Cancel;
            if (this.LabelDifferentStillExecuteIsChecked == true)
            {
                userAction = UserAction.Execute;
            }
            else if (this.LabelDifferentStillExecuteIsChecked == false)
            {
                userAction = UserAction.Cancel;
                this.isCancelCommunicate = true;
            }
            else
            {
                string msgStr = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT"); // 標籤名稱不符合 
                string confirmMsg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_EXECUTE"); // 是否確認執行
                string msg = msgStr + "\n" + confirmMsg + "\n";
                string title = UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": ";
                // Only a No answer cancels; any other result from the message box counts as
                // Execute.
                if (MessageBoxService.Show(msg, title, string.Empty, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk, ButtonType.KeepHideTimeSecond) == System.Windows.MessageBoxResult.No)
                {
                    userAction = UserAction.Cancel;
                    this.isCancelCommunicate = true;
                }
                else
                {
                    userAction = UserAction.Execute;
                }
            }
            return userAction;
        }

        private void OnParameterUploadEvent(bool status, int address, int number)
        {
            // Picks the entries of uploadParameterDataInfo that fall in the reported address
            // range; a null or empty result means nothing is updated.
            var callBackCPUParameterList = this.GetParameterDataInfoFragmentByRange(this.uploadParameterDataInfo, address, number);
            if (callBackCPUParameterList != null && callBackCPUParameterList.Any())
            {
                foreach (var cpuParam in callBackCPUParameterList)
                {
                    int result = cpuParam.ModbusAddress;
                    var curParameter = this.GetParameterByAddress(result) as PlcParameter;
                    if (curParameter != null)
                    {
                        // A bit child is resolved to the parameter whose id is the part before
                        // '.', so progress is tracked against the top-level parameter.
                        if (curParameter.Id.Contains('.'))
                        {
                            var arr = curParameter.Id.Split('.');
                            curParameter = this.GetParameterById(arr[0], false) as PlcParameter;
                        }

                        var curGroupParam = this.firstLevelGroupUploadParam.Find(x => x.Value.Contains(curParameter));
                        var curParamUploadItem = curGroupParam.Key;
                        // When no first-level group holds the parameter, Key is null and the
                        // callback makes no status change for it.
                        if (curParamUploadItem != null)
                        {
                            if (status)
                            {
                                // A group counts as finished when its highest-address parameter
                                // reports and the group is still at Begin. Earlier parameters of
                                // the same group only pass through.
                                var uploadContainsLastPlcParam = curGroupParam.Value.OrderBy(x => x.Address).Last() as PlcParameter;
                                if (curParameter == uploadContainsLastPlcParam && curParamUploadItem.ProgressStatus == ProgressStatus.Begin)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        // The last first-level group is set to Block with
                                        // UploadStatus.Last instead of Completed, and it adds
                                        // nothing to the overall progress.
                                        if (curGroupParam.Equals(this.firstLevelGroupUploadParam.Last()))
                                        {
                                            curParamUploadItem.ProgressStatus = ProgressStatus.Block;
                                            curParamUploadItem.SetStatus(UploadStatus.Last);
                                        }
                                        else
                                        {
                                            curParamUploadItem.ProgressStatus = ProgressStatus.Completed;
                                            curParamUploadItem.ResultStatus = ResultStatus.Success;
                                            curParamUploadItem.SetStatus(UploadStatus.Success);

                                            // Each finished group adds an equal share of 100. With
                                            // 4 upload items, each adds 25, so the third finished
                                            // group brings the total to 75.
                                            this.uploadItemProgress += 1.0 / this.uploadItemList.Count() * 100;
                                        }

                                        this.uploadItem.SetStatus((int)this.uploadItemProgress);
                                        // The tolerance absorbs floating-point rounding. With 3
                                        // items each adding 33.333…, the sum can land just under
                                        // 100; anything at or above 99.995 snaps to exactly 100.
                                        if (this.uploadItemProgress >= (100 - 0.005))
                                        {
                                            this.uploadItemProgress = 100;
                                            this.uploadItem.SetStatus(UploadStatus.Success);
                                        }
                                    }));
                                }
                            }
                            else
                            {
                                // On failure, the owning group is completed as Failure at the
                                // first failing callback, whichever of its parameters failed.
                                // Later callbacks see Completed and skip it.
                                if (curParamUploadItem.ProgressStatus == ProgressStatus.Begin)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        curParamUploadItem.ProgressStatus = ProgressStatus.Completed;
                                        curParamUploadItem.ResultStatus = ResultStatus.Failure;
                                        curParamUploadItem.SetStatus(UploadStatus.Failure);

                                        // A failed group still adds its share, so the overall
                                        // progress can reach 100; in that case the overall status
                                        // becomes Failure.
                                        this.uploadItemProgress += 1.0 / this.uploadItemList.Count() * 100;
                                        this.uploadItem.SetStatus((int)this.uploadItemProgress);

                                        if (this.uploadItemProgress >= (100 - 0.005))
                                        {
                                            this.uploadItemProgress = 100;
                                            this.uploadItem.SetStatus(UploadStatus.Failure);
                                        }
                                    }));
                                }
                            }
                        }
                    }
                }
            }
        }

        private void OnParameterDownloadEvent(bool status, int address, int number)
        {
            // Any exception in this handler is logged and not rethrown.
            try
            {
                var callBackCPUParameterList = this.GetParameterDataInfoFragmentByRange(this.downloadParameterDataInfo, address, number);
                if (callBackCPUParameterList != null && callBackCPUParameterList.Any())
                {
                    bool bitTypeHasChild = false;
                    // Callback entries are mapped back to parameters by ModbusAddress. OfType
                    // drops addresses that resolve to null or to a non-PlcParameter.
                    foreach (var cpuParam in callBackCPUParameterList.Select(x => this.GetParameterByAddress(x.ModbusAddress)).OfType<PlcParameter>())
                    {
                        PlcParameter curParameter;
                        if (cpuParam.Id.Contains('.'))
                        {
                            // The flag is set once any parameter in this callback is a bit child,
                            // and it is not cleared inside the loop.
                            bitTypeHasChild = true;
                            var arr = cpuParam.Id.Split('.');
                            curParameter = this.GetParameterById(arr[0], false) as PlcParameter;
                        }
                        else
                        {
                            curParameter = cpuParam;
                        }

                        var curGroupParam = this.firstLevelGroupDownloadParam.Find(y => y.Value.Contains(curParameter));
                        var curParamDownloadItem = curGroupParam.Key;

                        if (curParamDownloadItem != null)
                        {
                            if (status)
                            {
                                // On success, the buffered edit becomes the committed value, and
                                // the previous value and text are kept in LastValue and
                                // LastValueText.
                                curParameter.LastValue = curParameter.Value;
                                curParameter.LastValueText = curParameter.ValueText;
                                curParameter.Value = curParameter.BufferValue;
                                if (curParameter.Configure.IsFieldTypePassword)
                                {
                                    // A password field shows one '*' per character of the buffered
                                    // text, so the real text is never placed in ValueText.
                                    curParameter.ValueText = new string('*', curParameter.BufferValueText.Length);
                                }
                                else
                                {
                                    curParameter.ValueText = curParameter.BufferValueText;
                                }

                                // Children "Parent.0", "Parent.1", … have their Value committed
                                // from BufferValue until a lookup fails. Their ValueText is not
                                // changed here.
                                if (bitTypeHasChild)
                                {
                                    int index = 0;
                                    PlcParameter bitChildParameter = this.GetParameterById(curParameter.Id + "." + index, false) as PlcParameter;

                                    while (bitChildParameter != null)
                                    {
                                        bitChildParameter.LastValue = bitChildParameter.Value;
                                        bitChildParameter.LastValueText = bitChildParameter.ValueText;
                                        bitChildParameter.Value = bitChildParameter.BufferValue;

                                        index++;
                                        bitChildParameter = this.GetParameterById(curParameter.Id + "." + index, false) as PlcParameter;
                                    }
                                }

                                // The completion rule matches the upload handler, but these
                                // updates run on the calling thread without the dispatcher. The
                                // last group also gets Completed and Success.
                                var downloadContainsLastPlcParam = curGroupParam.Value.OrderBy(y => y.Address).Last() as PlcParameter;
                                if (curParameter == downloadContainsLastPlcParam && curParamDownloadItem.ProgressStatus == ProgressStatus.Begin)
                                {
                                    curParamDownloadItem.ProgressStatus = ProgressStatus.Completed;
                                    curParamDownloadItem.ResultStatus = ResultStatus.Success;
                                    curParamDownloadItem.SetStatus(DownloadStatus.Success);

                                    this.downloadItemProgress += 1.0 / this.downloadItemList.Count() * 100;
                                    this.downloadItem.SetStatus((int)this.downloadItemProgress);

                                    if (this.downloadItemProgress >= (100 - 0.005))
                                    {
                                        this.downloadItemProgress = 100;
                                        // At 100, the overall status becomes Success only when
                                        // every child item reports Success; otherwise it is left
                                        // unchanged.
                                        if (this.downloadItem.ChildItems.All(y => y.Status == DownloadStatus.Success))
                                        {
                                            this.downloadItem.SetStatus(DownloadStatus.Success);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A failure completes a Begin group as Failure and adds its share.
                                // At 100, the overall status is set to Failure.
                                if (curParamDownloadItem.ProgressStatus == ProgressStatus.Begin)
                                {
                                    curParamDownloadItem.ProgressStatus = ProgressStatus.Completed;
                                    curParamDownloadItem.ResultStatus = ResultStatus.Failure;
                                    curParamDownloadItem.SetStatus(DownloadStatus.Failure);

                                    this.downloadItemProgress += 1.0 / this.downloadItemList.Count() * 100;
                                    this.downloadItem.SetStatus((int)this.downloadItemProgress);

                                    if (this.downloadItemProgress >= (100 - 0.005))
                                    {
                                        this.downloadItemProgress = 100;
                                        this.downloadItem.SetStatus(DownloadStatus.Failure);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Logging here keeps an exception in one callback from stopping later callbacks.
                LogService.Error("Unexpected error.", exception);
            }
        }
    }
}
