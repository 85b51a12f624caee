// Moved verbatim out of PlcParameterSetting.TransferItemsAndDownload.cs and kept out of the build (123_PelreLin.csproj): the other version of
// UploadFromDeviceAsync, written against another product's classes (PlcHWConfig, OnlineBase, the ESI parameters, ...) that stand
// nowhere; the version built is the AS one in DranoVel/.../PlcParameterSetting.Upload.cs, which the upload manager reaches.
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;
using System.ComponentModel;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Utility;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.Parameter;
using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;
using CommResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using FailureType = PelreLin.DranoVel.Communication.CommProcessMgr.FailureType;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting
    {
        #region UploadFromDevice

        /// <summary>
        /// Reads the selected groups from the device. It returns at once when the upload tree was
        /// never built.
        /// </summary>
        public async Task UploadFromDeviceAsync(HWModuleManager hwModuleManager, ModuleSettingManager moduleSettingManager, bool isUploadModule, bool? isLabelDifferentStillExecute, CancellationToken cancellationToken = default)
        {
            if (uploadItem == null)
            {
                return;
            }

            cpuObjReadDataProcess.ValueAccuracyInfoList.Clear();
            uploadItemProgress = 0;
            isCancelCommunicate = false;

            uploadItemList.Clear();
            uploadParameterList.Clear();
            parameterInfoList.Clear();
            foreach (UploadItem uploadItem in uploadItem.ChildItems)
            {
                if (uploadItem != null && uploadItem.IsSelected == true)
                {
                    uploadItem.ProgressStatus = ProgressStatus.None;
                    uploadItem.ResultStatus = ResultStatus.None;
                    uploadItem.SetStatus(UploadStatus.ReadyForUpload);
                    uploadItemList.Add(uploadItem);
                    var even = firstLevelGroupUploadParam.Find(x => x.Key.Name == uploadItem.Name);
                    var items = even.Value;
                    // Only editable parameters are read back. A group with no stored list
                    // contributes nothing.
                    foreach (PlcParameter parameter in items ?? Enumerable.Empty<IParameterItem>())
                    {
                        if ((parameter.Editable == true))
                        {
                            if (parameter.FieldType == FieldType.Bit)
                            {
                                // Packs the bit sub-parameters into the parent's buffer before the
                                // parent is added to the list.
                                SetAllBitParamToParentParamData(parameter, this);
                            }
                            uploadParameterList.Add(parameter);
                        }
                    }
                }
            }
            Phmodularity.Clear();
            var task = await ((PlcHWConfig)hwModuleManager).GetAllDataFromCPU_PutInPLCModel();
            if (task.Item1)
            {
                // The CPU data comes as a flat list of alternating key and value. For example,
                // [k0, v0, k1, v1] gives two entries.
                for (int i = 0; i < task.Item2.Count; i = i + 2)
                {
                    string c = (task.Item2[i]).ToString();
                    var a = task.Item2[i + 1].ToString();
                    Phmodularity.Add(c, a);
                }
            }

            // The five values under key "1001" are taken in this fixed order and passed on to
            // ReadParameterAsync. When that key is absent, all five stay empty strings.
            List<string> Phmod = Phmodularity.Where(x => x.Key == "1001").Select(x => x.Value).ToList<string>();
            string str30310 = "", str30312 = "", s13001 = "", str30314 = "", str30316 = "";
            int index = 0;

            if (Phmod.Count > 0)
            {
                str30310 = Phmod[index++];
                str30312 = Phmod[index++];
                s13001 = Phmod[index++];
                str30314 = Phmod[index++];
                str30316 = Phmod[index++];
            }


            await ReadParameterAsync(hwModuleManager, str30310, str30312, s13001, str30314, str30316, isUploadModule, isLabelDifferentStillExecute, cancellationToken);

            // isCancelCommunicate is set during the read. When it is set, every selected node and
            // the root are marked failed with the label-different message, and module settings are
            // left untouched.
            if (isCancelCommunicate)
            {
                foreach (UploadItem item in uploadItemList)
                {
                    item.ProgressStatus = ProgressStatus.Aborted;
                    item.ResultStatus = ResultStatus.Failure;
                    item.SetStatus(UploadStatus.Failure);
                }
                
                uploadItem.SetStatus(UploadStatus.Failure);
                uploadItem.Description = Language.HWC_PLC_LABEL_DIFFERENT;
                return;
            }

            if (moduleSettingManager != null)
            {
                moduleSettingManager.SetModuleParameters(hwModuleManager);
                // Assigning the property to itself re-runs its setter.
                ModuleParameterList = ModuleParameterList;
            }

            // Items are marked Passed only when ESI values changed. Otherwise they finish with an
            // Unknown result, and no auto-save is triggered.
            bool isEsiParameterValueChanged = SetESIParameter();

            foreach (var item in uploadItemList)
            {
                item.ProgressStatus = ProgressStatus.Completed;

                if (isEsiParameterValueChanged)
                {
                    item.ResultStatus = ResultStatus.Success;
                }
            }

            if (isEsiParameterValueChanged)
            {
                if (UIFrameworkManager.MainWindowCache != null && UIFrameworkManager.MainWindowCache.CanExecuteAutoSaveForModuleUpload)
                {
                    (uploadItem.Owner as OnlineBase).TryAutoSaveFileEvent();
                }
            }

            uploadItem.SetStatus(UploadStatus.Success);
        }


        #endregion
    }
}
