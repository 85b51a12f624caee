/*
 * Reads, writes and imports drive parameter values for a variable-frequency-drive node over the
 * resource's Modbus-style communication object. GetCommunicationParameters picks the
 * series-specific communication settings and flags them. GetValue and SetValue walk a list of
 * parameters and do one typed read or write per item. Bit-field children are read and written
 * through their parent register and kept in step with it. Each method returns a per-item result or
 * value map, logs failures, and does not let exceptions escape. ImportParameters asks for a file
 * and hands it to the importer that matches its extension.
 */
#region NameSpace

using Path = System.IO.Path;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.IO;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Vfd.Function.Communication;
using PelreLin.DranoVel.Vfd.Product;

#endregion

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public abstract partial class VfdParameterSettingBase : VfdNodeBase, IVfdParameterSetting
    {
        /// <summary>
        /// Builds the list of communication-setting parameters for the current drive series and
        /// sets IsCommunicationParameter on each one it finds. Lookups that return null are
        /// skipped, so the list can be shorter than the number of requests. The flag is set on the
        /// items that GetParameterByAddress or GetParameter returned, so those same objects carry
        /// it for later callers.
        /// </summary>
        protected List<IParameterItem> GetCommunicationParameters()
        {
            List<IParameterItem> list = new List<IParameterItem>();

            try
            {
                // The VP3000 series is looked up by four fixed register addresses. Every other
                // series is looked up by group 9 and an index within that group.
                if (vfdResource.SeriesIdCode == VfdSeriesIdCode.VP3000)
                {
                    IParameterItem parameterItem0 = GetParameterByAddress(5505);
                    IParameterItem parameterItem1 = GetParameterByAddress(5506);
                    IParameterItem parameterItem2 = GetParameterByAddress(5507);
                    IParameterItem parameterItem3 = GetParameterByAddress(5508);

                    if (parameterItem0 != null)
                    {
                        parameterItem0.IsCommunicationParameter = true;
                        list.Add(parameterItem0);
                    }

                    if (parameterItem1 != null)
                    {
                        parameterItem1.IsCommunicationParameter = true;
                        list.Add(parameterItem1);
                    }

                    if (parameterItem2 != null)
                    {
                        parameterItem2.IsCommunicationParameter = true;
                        list.Add(parameterItem2);
                    }

                    if (parameterItem3 != null)
                    {
                        parameterItem3.IsCommunicationParameter = true;
                        list.Add(parameterItem3);
                    }
                }
                else
                {
                    // Indexes 0 and 1 of group 9 are requested for every non-VP3000 series.
                    IParameterItem parameterItem0 = GetParameter(9, 0);
                    if (parameterItem0 != null)
                    {
                        parameterItem0.IsCommunicationParameter = true;
                        list.Add(parameterItem0);
                    }

                    IParameterItem parameterItem1 = GetParameter(9, 1);
                    if (parameterItem1 != null)
                    {
                        parameterItem1.IsCommunicationParameter = true;
                        list.Add(parameterItem1);
                    }

                    // EB3000 stops at index 3. Other series also request index 4, so they can
                    // return up to five items before the MPD step.
                    if (vfdResource.SeriesIdCode == VfdSeriesIdCode.EB3000)
                    {
                        IParameterItem parameterItem2 = GetParameter(9, 2);
                        IParameterItem parameterItem3 = GetParameter(9, 3);
                        if (parameterItem2 != null)
                        {
                            parameterItem2.IsCommunicationParameter = true;
                            list.Add(parameterItem2);
                        }

                        if (parameterItem3 != null)
                        {
                            parameterItem3.IsCommunicationParameter = true;
                            list.Add(parameterItem3);
                        }
                    }
                    else
                    {
                        IParameterItem parameterItem2 = GetParameter(9, 2);
                        if (parameterItem2 != null)
                        {
                            parameterItem2.IsCommunicationParameter = true;
                            list.Add(parameterItem2);
                        }

                        IParameterItem parameterItem3 = GetParameter(9, 3);
                        if (parameterItem3 != null)
                        {
                            parameterItem3.IsCommunicationParameter = true;
                            list.Add(parameterItem3);
                        }

                        IParameterItem parameterItem4 = GetParameter(9, 4);
                        if (parameterItem4 != null)
                        {
                            parameterItem4.IsCommunicationParameter = true;
                            list.Add(parameterItem4);
                        }
                    }

                    // MPD also adds indexes 5 through 8, for up to nine items in total (indexes 0
                    // to 8).
                    if (vfdResource.SeriesIdCode == VfdSeriesIdCode.MPD)
                    {
                        IParameterItem parameterItem5 = GetParameter(9, 5);
                        if (parameterItem5 != null)
                        {
                            parameterItem5.IsCommunicationParameter = true;
                            list.Add(parameterItem5);
                        }

                        IParameterItem parameterItem6 = GetParameter(9, 6);
                        if (parameterItem6 != null)
                        {
                            parameterItem6.IsCommunicationParameter = true;
                            list.Add(parameterItem6);
                        }

                        IParameterItem parameterItem7 = GetParameter(9, 7);
                        if (parameterItem7 != null)
                        {
                            parameterItem7.IsCommunicationParameter = true;
                            list.Add(parameterItem7);
                        }

                        IParameterItem parameterItem8 = GetParameter(9, 8);
                        if (parameterItem8 != null)
                        {
                            parameterItem8.IsCommunicationParameter = true;
                            list.Add(parameterItem8);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, it is logged and the items collected so far are still
                // returned.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return list;
        }

        #region IVfdParameterSetting 成員

        /// <summary>
        /// Reads each parameter's current value from the drive and returns a map from item to
        /// success. A successful read stores the value in Value. A failed read leaves Value as it
        /// was and fills CommunicationExceptionMessage. If the list or the resource is null,
        /// nothing is read and an empty map is returned.
        /// </summary>
        public Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item)
        {
            Dictionary<IParameterItem, bool> results = new Dictionary<IParameterItem, bool>();

            try
            {
                if (item != null && vfdResource != null)
                {
                    foreach (var value in item)
                    {
                        // Items that are not VfdParameter become null here and go to the failure
                        // branch below.
                        VfdParameter vfdParameter = value as VfdParameter;
                        bool result = false;
                        ushort intValue = 0;

                        // A read happens only when the parameter exists, the node is connected and
                        // a communication object is present.
                        if (vfdParameter != null && IsConnected && vfdResource.Communication != null)
                        {
                            // Starts at NONE, so a failed read that sets no exception type is
                            // still turned into a message.
                            TalmetorModbusExceptionType exceptionType = TalmetorModbusExceptionType.NONE;
                            // Using "!= true" sends a parameter with a null Configure down the
                            // plain path as well as one whose flag is false.
                            if (vfdParameter.Configure?.IsBitParmeterChildren != true)
                            {
                                // The ParameterType chooses which typed GetValue overload is
                                // called, and so how the register data is interpreted. For
                                // example, a Short read that returns 0xFFFF stores -1, while a U16
                                // read of the same data stores 65535.
                                switch (vfdParameter.ParameterType)
                                {
                                    case ParameterType.Short:
                                        short shortValue = 0;
                                        result = vfdResource.Communication.GetValue(vfdParameter.Address, out shortValue, out exceptionType, isChecksum: false);
                                        if (!result)
                                            break;

                                        vfdParameter.Value = shortValue;
                                        break;

                                    case ParameterType.U16:
                                        ushort ushortValue = 0;
                                        result = vfdResource.Communication.GetValue(vfdParameter.Address, out ushortValue, out exceptionType, isChecksum: false);
                                        if (!result)
                                            break;

                                        vfdParameter.Value = ushortValue;
                                        break;

                                    case ParameterType.Int:
                                        int intValue1 = 0;
                                        result = vfdResource.Communication.GetValue(vfdParameter.Address, out intValue1, out exceptionType, isChecksum: false);
                                        if (!result)
                                            break;

                                        vfdParameter.Value = intValue1;
                                        break;

                                    case ParameterType.U32:
                                        uint uintValue = 0;
                                        result = vfdResource.Communication.GetValue(vfdParameter.Address, out uintValue, out exceptionType, isChecksum: false);
                                        if (!result)
                                            break;

                                        vfdParameter.Value = uintValue;
                                        break;

                                    default:
                                        // Any type not listed, including String, is read as an
                                        // unsigned 16-bit value into the shared intValue.
                                        result = vfdResource.Communication.GetValue(vfdParameter.Address, out intValue, out exceptionType, isChecksum: false);
                                        if (!result)
                                            break;

                                        vfdParameter.Value = intValue;
                                        break;
                                }
                            }
                            else
                            {
                                // A bit child has no register of its own. The parent's register is
                                // read, stored on the parent, and then spread to all of its bit
                                // children, so one read refreshes every sibling.
                                result = vfdResource.Communication.GetValue(vfdParameter.ParentParam.Address, out intValue, out exceptionType, isChecksum: false);
                                if (result)
                                {
                                    (vfdParameter.ParentParam as VfdParameter).Value = intValue;
                                    SetBitParentParamToAllBitParamActualValue((vfdParameter.ParentParam as VfdParameter));
                                }
                            }
                            // The device's exception type is turned into a readable message on the
                            // item that was requested. For a bit child, that is the child rather
                            // than the parent.
                            if (!result)
                            {
                                vfdParameter.CommunicationExceptionMessage = GetExceptionTypeString(exceptionType);
                            }

                            // A value whose text shows "0" has Value set to a long zero. This
                            // happens after every read attempt, whether it succeeded or failed.
                            if (vfdParameter.ValueText == "0")
                                vfdParameter.Value = 0L;
                        }
                        else
                        {
                            // This branch is reached when the item is null, the node is
                            // disconnected or the communication object is missing. Each cause that
                            // applies is logged separately.
                            result = false;
                            if (vfdParameter == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdParameter is null", null);
                            }
                            if (vfdResource.Communication == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.Communication is null", null);
                            }
                            // Both objects exist here, so the only remaining cause is that
                            // IsConnected is false. That case is reported to the user as a
                            // communication timeout.
                            if (vfdParameter != null && vfdResource != null && vfdResource.Communication != null)
                            {
                                vfdParameter.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT");
                            }
                        }

                        // Dictionary.Add throws on a null or duplicate key. A non-VfdParameter
                        // item or a repeated item therefore throws, the outer catch logs it, and
                        // the map holds only the items handled before that point.
                        results.Add(vfdParameter, result);
                    }
                }
                else
                {
                    // If the list or the resource is null, the reason is logged and the method
                    // falls through to return an empty map.
                    if (item == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null", null);
                    }
                    if (vfdResource == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            // When an exception was caught, the map holds only the results gathered before it.
            return results;
        }

        /// <summary>
        /// Reads each parameter as a signed 16-bit value, whatever its ParameterType, and returns
        /// the values keyed by parameter Id. Only successful reads are included. A failed read is
        /// neither recorded nor given an exception message.
        /// </summary>
        protected Dictionary<string, short> GetCommunicationParametersDownloadValue(List<IParameterItem> item)
        {
            Dictionary<string, short> results = new Dictionary<string, short>();

            try
            {
                if (item != null && vfdResource != null)
                {
                    foreach (var value in item)
                    {
                        VfdParameter vfdParameter = value as VfdParameter;
                        short shortValue;
                        TalmetorModbusExceptionType exceptionType;

                        if (vfdParameter != null && IsConnected && vfdResource.Communication != null)
                        {
                            // On success, the parameter's Value is also updated, so the item and
                            // the returned map agree.
                            if (vfdResource.Communication.GetValue(vfdParameter.Address, out shortValue, out exceptionType, isChecksum: false))
                            {
                                vfdParameter.Value = shortValue;
                                // Adding a second parameter with the same Id throws. The outer
                                // catch then ends the loop and returns the values collected so
                                // far.
                                results.Add(vfdParameter.Id, shortValue);
                            }
                        }
                        else
                        {
                            if (vfdParameter == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdParameter is null", null);
                            }
                            if (vfdResource.Communication == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.Communication is null", null);
                            }
                            // This is reached when both objects exist but the node is
                            // disconnected, and it is shown as a timeout.
                            if (vfdParameter != null && vfdResource != null && vfdResource.Communication != null)
                            {
                                vfdParameter.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT");
                            }
                        }
                    }
                }
                else
                {
                    if (item == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null", null);
                    }
                    if (vfdResource == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return results;
        }

        /// <summary>
        /// Writes each parameter's BufferValue to the drive and returns a map from item to success.
        /// On success, BufferValue is copied into Value. On failure, an exception message is set
        /// instead. After the loop, and even when the list or resource is null, the pending-text
        /// flag is cleared and DownloadCompleted is raised.
        /// </summary>
        public Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item)
        {
            Dictionary<IParameterItem, bool> results = new Dictionary<IParameterItem, bool>();

            try
            {
                if (item != null && vfdResource != null)
                {
                    foreach (var value in item)
                    {
                        VfdParameter vfdParameter = value as VfdParameter;
                        bool result = false;

                        // No write happens for read-only parameters or for parameters whose
                        // buffered text is malformed or out of range. These, like disconnected or
                        // null cases, go to the failure branch with a false result.
                        if (vfdParameter != null && !vfdParameter.IsReadOnly && IsConnected && vfdResource.Communication != null && !vfdParameter.IsBufferValueTextFormatErrorOrOutOfRange)
                        {
                            TalmetorModbusExceptionType exceptionType = TalmetorModbusExceptionType.NONE;
                            // Parameters that are neither bit children nor bit parents are written
                            // directly at their own address.
                            if (vfdParameter.Configure?.IsBitParmeterChildren != true && vfdParameter.FieldType != FieldType.BitParentParam)
                            {
                                switch (vfdParameter.ParameterType)
                                {
                                    // String parameters are not written. The result stays false
                                    // and exceptionType stays NONE, so they still receive a
                                    // failure message.
                                    case ParameterType.String:
                                        break;

                                    case ParameterType.Short:
                                        // The cast chooses the width and sign of the SetValue
                                        // overload. The BufferValue must fit the declared type.
                                        result = vfdResource.Communication.SetValue(vfdParameter.Address, (short)vfdParameter.BufferValue, out exceptionType, isChecksum: false);
                                        break;

                                    case ParameterType.U16:
                                        result = vfdResource.Communication.SetValue(vfdParameter.Address, (ushort)vfdParameter.BufferValue, out exceptionType, isChecksum: false);
                                        break;

                                    case ParameterType.Int:
                                        result = vfdResource.Communication.SetValue(vfdParameter.Address, (int)vfdParameter.BufferValue, out exceptionType, isChecksum: false);
                                        break;

                                    case ParameterType.U32:
                                        result = vfdResource.Communication.SetValue(vfdParameter.Address, (uint)vfdParameter.BufferValue, out exceptionType, isChecksum: false);
                                        break;

                                    default:
                                        // Unlisted types are written as signed 16-bit values. The
                                        // read path uses unsigned 16-bit for the same case.
                                        result = vfdResource.Communication.SetValue(vfdParameter.Address, (short)vfdParameter.BufferValue, out exceptionType, isChecksum: false);
                                        break;
                                }
                            }
                            else
                            {
                                // For a bit parent, the children's buffered bits are first merged
                                // into the parent's BufferValue, and then the whole register is
                                // written as a short.
                                if (vfdParameter.FieldType == FieldType.BitParentParam)
                                {
                                    SetAllBitParamToParentParamBufferValue(vfdParameter);
                                    result = vfdResource.Communication.SetValue(vfdParameter.Address, (short)vfdParameter.BufferValue, out exceptionType, isChecksum: false);
                                    if (result)
                                        vfdParameter.Value = vfdParameter.BufferValue;
                                }
                                else
                                if (vfdParameter?.Configure?.IsBitParmeterChildren == true)
                                {
                                    // For a bit child, the write goes to the parent: every
                                    // sibling's buffered bit is merged into the parent's buffer,
                                    // and the parent's register is written. Writing one child
                                    // therefore also sends any buffered changes on its siblings.
                                    var parentParam = vfdParameter.ParentParam as VfdParameter;
                                    SetAllBitParamToParentParamBufferValue(parentParam);
                                    result = vfdResource.Communication.SetValue(parentParam.Address, (short)parentParam.BufferValue, out exceptionType, isChecksum: false);
                                    // The parent's value takes the buffer value only when the
                                    // write succeeded.
                                    if (result)
                                        parentParam.Value = parentParam.BufferValue;
                                }
                            }
                            // This check reads Configure.FieldType, while the branch above read
                            // the parameter's own FieldType. Bit parents recognised here copy
                            // their new actual value down to every child. All other parameters,
                            // including a bit child, take their BufferValue as Value.
                            if (result)
                            {
                                if (vfdParameter?.Configure?.FieldType == FieldType.BitParentParam)
                                {
                                    SetBitParentParamToAllBitParamActualValue(vfdParameter);
                                }
                                else
                                    vfdParameter.Value = vfdParameter.BufferValue;
                            }
                            else
                            {
                                // A failed write leaves Value unchanged, so the item keeps showing
                                // the last value read or written.
                                vfdParameter.CommunicationExceptionMessage = GetExceptionTypeString(exceptionType);
                            }
                        }
                        else
                        {
                            result = false;
                            if (vfdParameter == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdParameter is null", null);
                            }
                            if (vfdResource.Communication == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.Communication is null", null);
                            }
                            // Reached when both objects exist but the write was refused because
                            // the node is disconnected, the parameter is read-only or its buffer
                            // is invalid. All of these are reported with the timeout text.
                            if (vfdParameter != null && vfdResource != null && vfdResource.Communication != null)
                            {
                                vfdParameter.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT");
                            }
                        }

                        // As in GetValue, a null or duplicate item makes Add throw. The catch then
                        // skips the flag reset and the DownloadCompleted event below.
                        results.Add(vfdParameter, result);
                    }
                }
                else
                {
                    if (item == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null", null);
                    }
                    if (vfdResource == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                    }
                }
                // These run only if no exception escaped the loop. DownloadCompleted is raised
                // with null event arguments.
                needUpdateBufferValueText = false;
                DownloadCompleted?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return results;
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes the caller makes to
        /// the list are seen through _groups.
        /// </summary>
        public void SetParameterGroups(List<VfdParameterGroup> groupList)
        {
            _groups = groupList;
        }

        /// <summary>
        /// Shows a file dialog and sends the chosen file to the .diapar or .csv importer.
        /// Cancelling the dialog does nothing. Any exception from the dialog or the importer is
        /// logged and added to the error list as an unsuitable-file error.
        /// </summary>
        public void ImportParameters()
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                string filter = string.Format(
                    "Parameter files|*.diapar|CSV File|*.csv");
                ofd.Filter = filter;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    string fileName = ofd.FileName;
                    // The extension is compared exactly, including case. A file named "X.CSV", for
                    // example, matches neither check and lands in the error branch.
                    if (Path.GetExtension(fileName) == ".diapar")
                    {
                        ImportParFile(fileName);
                    }
                    else if (Path.GetExtension(fileName) == ".csv")
                    {
                        ImportCsvFile(fileName);
                    }
                    else
                    {
                        // This branch is reached when "All files" style input, such as a typed
                        // name, gives an extension other than the two supported ones. The error
                        // list layout is opened so the user sees the message.
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                    }
                }
            }
            catch (Exception ex)
            {
                // Import failures of any kind get both a log entry and the same user-facing
                // message as a wrong file type.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);

                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
            }
        }

        #endregion

    }
}
