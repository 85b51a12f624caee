/*
 * Builds the tree of download items that the PLC download dialog shows for one device and decides
 * each item's check status and description from the device's live state. The root item on the
 * device is replaced first, then children are added for initial values, object code, program and
 * source code, real-time calendar, position planning table, EtherNet/IP table, optional OPC UA
 * table, password sync, configuration (with parameter, data exchange and FFT-P01 sub-items),
 * optional EtherCAT and motion items. Most items follow one rule: Success only when the device is
 * connected, compiled and neither the data tracer nor the data logger is capturing, otherwise
 * Invalid with a reason text. After the tree is built, property-changed handlers are wired and the
 * object code item gets a list of interlocked items. Any exception disconnects the device and
 * marks the root item as failed with the exception message.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Function;
using System;
using PLCDeviceBase = PelreLin.DranoVel.PLC.Devices.PLCDeviceBase;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    /// <summary>
    /// PLC Device Download Manager
    /// </summary>
    public partial class DownloadManager : IDisposable
    {
        public void InitialDownloadItem()
        {
            // The root item is created before the try block so that the catch handler can always
            // write Failure and the exception message onto it. It starts with the device stopping
            // after download and the password page enabled.
            device.DownloadItem = new DownloadItem(device.Name, String.Empty, true, "")
            {
                DeviceStatusAfterDownload = DeviceStatusAfterDownload.STOP,
                PasswordPageType = PasswordPageType.Enable
            };
            // Every child item below reads the same four conditions (connection, compile state,
            // tracer capture, logger capture), so their statuses match the root description
            // computed here.
            try
            {

                // The compile state and program resources are read through the device's
                // PLCDeviceBase view for the rest of the method.
                var iProgrammingDevice = device as PLCDeviceBase;

                // The root description takes the first matching reason in this order: a capture
                // running, no connection, not compiled, and finally the bypass warning. For
                // example, a connected but uncompiled device with the logger capturing shows only
                // the sampling message.
                if (dataTracer.IsCapturing || dataLogger.IsCapturing)
                {
                    device.DownloadItem.Description = Localization.Resources.Language.CMS_OSCILLOSCOPE_MSG_SamplingNoDownload;
                }
                else
                {
                    // The not-compiled text is only reached when the device is connected, so a
                    // disconnected uncompiled device reports the communication failure.
                    if (!communication.IsConnected)
                    {
                        device.DownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                    }
                    else if (!iProgrammingDevice.IsCompiled)
                    {
                        device.DownloadItem.Description = Localization.Resources.Language.BOP_DEVICE_NOT_COMPILED;
                    }
                    else
                    {
                        //當Comm connector interface 是以太網路，且有使用BYPASS時，要顯示警告訊息。
                        var connectorType = device.Communication.Setup.ConnectorInterface;
                        // The bypass warning is only set on an ETHERNET connector with bypass
                        // enabled, and only when no capture is running, the device is connected
                        // and compiled; otherwise the description stays empty or holds an earlier
                        // reason.
                        if (connectorType.Equals(ConnectorInterfaceType.ETHERNET))
                        {
                            if (device.Communication.Setup.CommgrSetup.SetupData.EnableBypass == true)
                            {
                                device.DownloadItem.Description = Localization.Resources.Language.COM_PROJECT_DOWLOAD_BYPASS_WARNING_MESSAGE;
                            }
                        }
                    }
                }

                // Initial values start selected and not enabled, so they are always in the
                // selection and the user cannot clear them here.
                _initialValueDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_INITIAL_VALUE, String.Empty, false, "")
                {
                    ParentNode = device.DownloadItem,
                    IsEnabled = false,
                    IsSelected = true
                };

                // Pattern repeated for most items: all four conditions give Success; otherwise the
                // reason is the communication failure if disconnected, else not compiled, else
                // empty. Example: connected, compiled and the tracer capturing gives Invalid with
                // an empty description, because no text is chosen for a capture.
                if (iProgrammingDevice.IsCompiled && communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _initialValueDownloadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    if (!communication.IsConnected)
                    {
                        _initialValueDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                    }
                    else if (!iProgrammingDevice.IsCompiled)
                    {
                        _initialValueDownloadItem.Description = Localization.Resources.Language.BOP_DEVICE_NOT_COMPILED;
                    }
                    else
                        _initialValueDownloadItem.Description = String.Empty;
                    _initialValueDownloadItem.CheckStatus = CheckStatus.Invalid;
                }
                // Children are attached to the root in the order they are built, which is the
                // order this method adds them.
                device.DownloadItem.SetChildItem(_initialValueDownloadItem);

                // The description passed here is the default text; the failure branches overwrite
                // it, and the success branch replaces it only when there is at least one program
                // resource.
                _objectCodeDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_OBJECT_CODE,
                                                           Localization.Resources.Language.PRG_E_GNU_C_DOES_NOT_SUPPORT_IN_SIMULATOR,
                                                           false,
                                                           "")
                {
                    ParentNode = device.DownloadItem,
                    IsEnabled = true,
                    RetainDisabled = true,
                    GotoUIStep = ispCompilationFunction.StepPositioningFunction.GotoStep,
                };
                // Clears the warning flag stored under the object code item's name in the shared
                // downloadWarningState map each time the tree is rebuilt.
                downloadWarningState[_objectCodeDownloadItem.Name] = false;
                #region Object Code initialize

                if (iProgrammingDevice.IsCompiled && communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _objectCodeDownloadItem.CheckStatus = CheckStatus.Success;
                    // The Count check guards ElementAt(0), which would throw on an empty resource
                    // list; in that case the constructor's default description is kept.
                    if (iProgrammingDevice.ProgResourceList.Count() != 0)
                    {
                        // Only the first resource's Usage text is shown, whatever the number of
                        // resources.
                        _objectCodeDownloadItem.Description = iProgrammingDevice.ProgResourceList.ElementAt(0).Usage;
                    }
                }
                else
                {
                    if (!communication.IsConnected)
                    {
                        _objectCodeDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                    }
                    else if (!iProgrammingDevice.IsCompiled)
                    {
                        _objectCodeDownloadItem.Description = Localization.Resources.Language.BOP_DEVICE_NOT_COMPILED;
                    }
                    else
                        _objectCodeDownloadItem.Description = String.Empty;
                    _objectCodeDownloadItem.CheckStatus = CheckStatus.Invalid;
                }
                device.DownloadItem.SetChildItem(_objectCodeDownloadItem);

                #endregion

                // The program and source code item is a grouping parent; no status is set on it
                // here.
                _programAndSourceCodeDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_PROGRAM_AND_SOURCE_CODE,
                                                                      String.Empty,
                                                                      false,
                                                                      "")
                {
                    ParentNode = device.DownloadItem
                };

                // The IEC source item hangs under the program and source code group rather than
                // the root, and, like its parent, gets no status in this method.
                _iecSourceCodeDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_PROGRAM_IEC_SOURCE_CODE,
                                                              String.Empty,
                                                              false,
                                                              "")
                {
                    ParentNode = _programAndSourceCodeDownloadItem,
                    IsEnabled = true,
                    RetainDisabled = true,
                };

                // The four comment items start selected and hang under the IEC source item; they
                // are attached at the end of the block in the order POU, section, variable,
                // register.
                var pouCommentsItem = new DownloadItem(Localization.Resources.Language.BOP_PROGRAM_POU_COMMENTS,
                                                                         String.Empty,
                                                                         false,
                                                                         "")
                {
                    IsSelected = true,
                    ParentNode = _iecSourceCodeDownloadItem
                };
                var sectionCommentsItem = new DownloadItem(Localization.Resources.Language.BOP_PROGRAM_SECTION_COMMENTS,
                                                                        String.Empty,
                                                                        false,
                                                                        "")
                {
                    IsSelected = true,
                    ParentNode = _iecSourceCodeDownloadItem
                };
                var variableCommentsItem = new DownloadItem(Localization.Resources.Language.BOP_PROGRAM_VARIABLE_COMMENTS,
                                                                        String.Empty,
                                                                        false,
                                                                        "")
                {
                    IsSelected = true,
                    ParentNode = _iecSourceCodeDownloadItem
                };
                var registerCommentsItem = new DownloadItem(Localization.Resources.Language.BOP_PROGRAM_REGISTER_COMMENTS,
                                                                   String.Empty,
                                                                   false,
                                                                   "")
                {
                    IsSelected = true,
                    ParentNode = _iecSourceCodeDownloadItem
                };

                // The field is cleared first so that an item from an earlier call does not stay
                // when C is not supported now; later code tests it for null.
                _cSourceCodeDownloadItem = null;
                if (IsSupportCLanguage)
                {
                    _cSourceCodeDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_PROGRAM_C_SOURCE_CODE,
                                                                     String.Empty,
                                                                     false,
                                                                     "")
                    {
                        ParentNode = _programAndSourceCodeDownloadItem,
                    };
                    // C source code follows the same four-condition rule as the other programming
                    // items.
                    if (iProgrammingDevice.IsCompiled && communication.IsConnected &&
                        !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                    {
                        _cSourceCodeDownloadItem.CheckStatus = CheckStatus.Success;
                    }
                    else
                    {
                        if (!communication.IsConnected)
                        {
                            _cSourceCodeDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                        }
                        else if (!iProgrammingDevice.IsCompiled)
                        {
                            _cSourceCodeDownloadItem.Description = Localization.Resources.Language.BOP_DEVICE_NOT_COMPILED;
                        }
                        else
                            _cSourceCodeDownloadItem.Description = String.Empty;
                        _cSourceCodeDownloadItem.CheckStatus = CheckStatus.Invalid;
                    }

                }
                
                // The program subtree is attached to the root only after all its items exist, and
                // the C source item, when present, is added after the IEC item.
                device.DownloadItem.SetChildItem(_programAndSourceCodeDownloadItem);
                _programAndSourceCodeDownloadItem.SetChildItem(_iecSourceCodeDownloadItem);

                _iecSourceCodeDownloadItem.SetChildItem(pouCommentsItem);
                _iecSourceCodeDownloadItem.SetChildItem(sectionCommentsItem);
                _iecSourceCodeDownloadItem.SetChildItem(variableCommentsItem);
                _iecSourceCodeDownloadItem.SetChildItem(registerCommentsItem);
                if (IsSupportCLanguage && _cSourceCodeDownloadItem != null)
                {
                    _programAndSourceCodeDownloadItem.SetChildItem(_cSourceCodeDownloadItem);
                }

                // Runs once the initial value, object code and program and source subtree are
                // attached, and before the remaining items are built.
                UpdateItemsCheckStatusAndCodeUsage(true);

                #region Real Time Calendar
                // The real-time calendar does not depend on compilation, only on connection and
                // capture state.
                _realTimeCalendarDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_REAL_TIME_CALENDAR, String.Empty, false, "")
                {
                    ParentNode = device.DownloadItem
                };
                // Either a disconnection or a running capture makes this item Invalid, and in both
                // cases the description is the communication failure text.
                if (communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _realTimeCalendarDownloadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    _realTimeCalendarDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                    _realTimeCalendarDownloadItem.CheckStatus = CheckStatus.Invalid;
                }
                device.DownloadItem.SetChildItem(_realTimeCalendarDownloadItem);
                #endregion

                #region Position Planning Table
                // The position planning table uses the full four-condition rule, so it also needs
                // a compiled project.
                _positionPlanningTableDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_POSITON_PLAN_TABLE,
                                                               String.Empty,
                                                               false,
                                                               "")
                {
                    ParentNode = device.DownloadItem
                };


                if (iProgrammingDevice.IsCompiled && communication.IsConnected &&
                    !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _positionPlanningTableDownloadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    if (!communication.IsConnected)
                    {
                        _positionPlanningTableDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                    }
                    else if (!iProgrammingDevice.IsCompiled)
                    {
                        _positionPlanningTableDownloadItem.Description = Localization.Resources.Language.BOP_DEVICE_NOT_COMPILED;
                    }
                    else
                        _positionPlanningTableDownloadItem.Description = String.Empty;
                    _positionPlanningTableDownloadItem.CheckStatus = CheckStatus.Invalid;
                }
                device.DownloadItem.SetChildItem(_positionPlanningTableDownloadItem);
                #endregion

                #region EtherNet/IP Table
                // The EtherNet/IP table is not enabled here; it is still listed among the object
                // code item's interlocked items further down.
                _etherNetIPTableDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_ETHERNET_IP_TABLE,
                                                               String.Empty,
                                                               false,
                                                               "")
                {
                    ParentNode = device.DownloadItem,
                    IsEnabled = false,
                    RetainDisabled = true
                };

                if (iProgrammingDevice.IsCompiled && communication.IsConnected &&
                    !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _etherNetIPTableDownloadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    if (!communication.IsConnected)
                    {
                        _etherNetIPTableDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                    }
                    else if (!iProgrammingDevice.IsCompiled)
                    {
                        _etherNetIPTableDownloadItem.Description = Localization.Resources.Language.BOP_DEVICE_NOT_COMPILED;
                    }
                    else
                        _etherNetIPTableDownloadItem.Description = String.Empty;
                    _etherNetIPTableDownloadItem.CheckStatus = CheckStatus.Invalid;
                }
                device.DownloadItem.SetChildItem(_etherNetIPTableDownloadItem);
                #endregion

                #region OPCUA Table
                // Cleared first so the field is null whenever OPC UA is not supported; the
                // interlock code reads it only inside the IsSupportOpcua branch.
                _opcUaTableDownloadItem = null;
                if (IsSupportOpcua == true)
                {
                    #region OPCUA Table
                    // Created selected and not enabled, like the initial value item.
                    _opcUaTableDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_OPC_UA_TABLE,
                                                                    String.Empty,
                                                                    false,
                                                                    "")
                    {
                        ParentNode = device.DownloadItem,
                        IsEnabled = false,
                        IsSelected = true,
                        RetainDisabled = true
                    };

                    if (iProgrammingDevice.IsCompiled && communication.IsConnected &&
                        !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                    {
                        _opcUaTableDownloadItem.CheckStatus = CheckStatus.Success;
                    }
                    else
                    {
                        if (!communication.IsConnected)
                        {
                            _opcUaTableDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                        }
                        else if (!iProgrammingDevice.IsCompiled)
                        {
                            _opcUaTableDownloadItem.Description = Localization.Resources.Language.BOP_DEVICE_NOT_COMPILED;
                        }
                        else
                            _opcUaTableDownloadItem.Description = String.Empty;
                        _opcUaTableDownloadItem.CheckStatus = CheckStatus.Invalid;
                    }
                    #endregion
                    // The OPC UA item is built and given a status whenever OPC UA is supported,
                    // but it is attached to the root only if the machine type supports OPC UA
                    // tags. When it is not attached it is still added to the object code item's
                    // interlock list below.
                    if (CanMachineTypeSupportOPCUATag())
                        device.DownloadItem.SetChildItem(_opcUaTableDownloadItem);
                }


                #endregion

                #region Synchronize project and PLC password

                // Password synchronization depends only on connection and capture state, not on
                // compilation.
                _synchronizeProjectAndPlcPasswordDownloadItem = new DownloadItem(Localization.Resources.Language.BOP_SYNCHRONIZE_PROJECT_AND_PLC_PASSWORD, String.Empty, false, "")
                {
                    ParentNode = device.DownloadItem
                };
                if (communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _synchronizeProjectAndPlcPasswordDownloadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    _synchronizeProjectAndPlcPasswordDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                    _synchronizeProjectAndPlcPasswordDownloadItem.CheckStatus = CheckStatus.Invalid;
                }
                device.DownloadItem.SetChildItem(_synchronizeProjectAndPlcPasswordDownloadItem);

                #endregion
                // The configuration item's status set here is provisional; it is recomputed after
                // its children are added, from how many of them are in Failure.
                _configurationDownloadItem = new DownloadItem(Localization.Resources.Language.CMS_Config, String.Empty, false, "")
                {
                    ParentNode = device.DownloadItem
                };
                if (communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _configurationDownloadItem.CheckStatus = CheckStatus.Success;
                    // The LC module text is shown only when the item is Success; when the device
                    // is disconnected the communication failure text is used instead.
                    if (hardwareConfiguration.IsContainsLCModule())
                    {
                        _configurationDownloadItem.Description = Localization.Resources.Language.HWC_MODULE_LC_WIZARD_EXISTED_STANDALONE_PROJUPDOWNLOAD;
                    }
                }
                else
                {
                    _configurationDownloadItem.CheckStatus = CheckStatus.Invalid;
                    _configurationDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                }
                device.DownloadItem.SetChildItem(_configurationDownloadItem);
                // Runs only for hardware configurations that support configuration download, and
                // before the parameter setting item is refreshed.
                if (hardwareConfiguration.DoesSupportConfigDownloadFunc)
                {
                    hardwareConfiguration.SetDownloadInfoToParameterEditor();
                }

                #region Parameter Setting

                // With no parameter setting the configuration item may get only data exchange or
                // FFT-P01 children, or none at all.
                if (parameterSetting != null)
                {
                    // The parameter setting item is owned by the parameter setting object and
                    // reused, so it is refreshed and re-parented under the configuration item on
                    // each call.
                    var paramSetDi = parameterSetting.DownloadItem;
                    parameterSetting.RefreshDownloadItem(paramSetDi);
                    paramSetDi.ParentNode = _configurationDownloadItem;

                    var errorMessage = string.Empty;
                    var alertMessage = string.Empty;

                    // The && chain short-circuits, so the pre-check runs only when connected and
                    // not capturing; if it is skipped both messages stay empty and the final else
                    // branch sets Invalid. Success needs the pre-check to pass and give no error
                    // and no alert.
                    if (communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing
                        &&
                        PreCheckPlcParameterSettingDownload(parameterSetting, out errorMessage, out alertMessage)
                        && string.IsNullOrEmpty(errorMessage) && string.IsNullOrEmpty(alertMessage))
                    {
                        paramSetDi.CheckStatus = CheckStatus.Success;
                        foreach (var item in paramSetDi.ChildItems)
                        {
                            item.CheckStatus = CheckStatus.Success;
                        }
                    }
                    else if (!string.IsNullOrEmpty(errorMessage))
                    {
                        paramSetDi.CheckStatus = CheckStatus.Failure;
                        paramSetDi.Description = errorMessage;
                        foreach (var item in paramSetDi.ChildItems)
                        {
                            item.CheckStatus = CheckStatus.Failure;
                        }
                    }
                    else if (!string.IsNullOrEmpty(alertMessage))
                    {
                        paramSetDi.CheckStatus = CheckStatus.FatherItemNoCheckbox;
                        paramSetDi.Description = alertMessage;
                        foreach (var item in paramSetDi.ChildItems)
                        {
                            item.CheckStatus = CheckStatus.FatherItemNoCheckbox;
                        }
                    }
                    else
                    {
                        paramSetDi.CheckStatus = CheckStatus.Invalid;
                        foreach (var item in paramSetDi.ChildItems)
                        {
                            item.CheckStatus = CheckStatus.Invalid;
                        }
                    }

                    _configurationDownloadItem.SetChildItem(paramSetDi);
                }

                #endregion

                #region Data Exchange Table Setting
                DownloadItem downloadItemDataExTable = null;
                // The delegate returns a pair whose first value says whether the data exchange
                // table can be downloaded and whose second value is the reason text; null means no
                // information, and no item is added.
                var getResult = syncDataExTableInfo.Invoke();

                // Case true: the item is added, Success when connected with no capture and Invalid
                // otherwise, with no description.
                if (getResult is not null && getResult.Item1 is true)
                {
                    downloadItemDataExTable = new DownloadItem(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable") , "" ,
                        false, ""){
                        ParentNode = _configurationDownloadItem,
                        RetainDisabled = true,
                        IsEnabled = false
                    };

                    if (communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                    {
                        downloadItemDataExTable.CheckStatus = CheckStatus.Success;
                    }
                    else
                    {
                        downloadItemDataExTable.CheckStatus = CheckStatus.Invalid;
                    }
                    _configurationDownloadItem.SetChildItem(downloadItemDataExTable);
                }
                else if (getResult is not null && getResult.Item1 is false)
                {
                    downloadItemDataExTable = new DownloadItem(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), "" , 
                        false, ""){
                        ParentNode = _configurationDownloadItem,
                        RetainDisabled = true,
                        IsEnabled = false
                    };
                    downloadItemDataExTable.CheckStatus = CheckStatus.Invalid;
                    downloadItemDataExTable.Description = getResult?.Item2;
                    _configurationDownloadItem.SetChildItem(downloadItemDataExTable);
                }
                else if (getResult is null)
                {
                    PelreLin.DranoVel.IO.LogService.Warn($"[{device.Name}] - InitialDownloadItem(): SyncDataExTableInfo() result is null, the Network Topology may not be activated.");
                }

                #endregion

                #region FFT-P01 Setting
                // FFT-P01 items are only considered for AS300 series products; the
                // null-conditional chain makes a missing description or product count as not that
                // series.
                if (DeviceOption.IsAs300Series(device?.DeviceDescription?.Product?.ProdSeries))
                {
                    var hwm = hardwareConfiguration?.GetHWModuleManager();
                    FftpParameterSetting fftpSetting = null;
                    if (hwm != null)
                    {
                        fftpSetting = hwm.GetFftpParameterSetting();
                    }
                    // The item is added only when the hardware module manager exists and returns a
                    // setting.
                    if (fftpSetting != null)
                    {
                        var fftParamSetDI = fftpSetting.GetDownloadItem();
                        fftParamSetDI.ParentNode = _configurationDownloadItem;
                        var errorMessage = string.Empty;
                        var alertMessage = string.Empty;

                        // Unlike the parameter setting check, this one ignores capture state and
                        // does not require empty messages: a true pre-check gives Success with the
                        // description cleared, even if an alert was returned.
                        if (communication.IsConnected && 
                            PreCheckFftp01Download(fftpSetting, out errorMessage, out alertMessage))
                        {
                            fftParamSetDI.CheckStatus = CheckStatus.Success;
                            fftParamSetDI.Description = string.Empty;
                        }
                        else if (!string.IsNullOrEmpty(errorMessage))
                        {
                            fftParamSetDI.CheckStatus = CheckStatus.Failure;
                            fftParamSetDI.Description = errorMessage;
                        }
                        else if (!string.IsNullOrEmpty(alertMessage))
                        {
                            fftParamSetDI.CheckStatus = CheckStatus.FatherItemNoCheckbox;
                            fftParamSetDI.Description = alertMessage;
                        }
                        else
                        {
                            fftParamSetDI.CheckStatus = CheckStatus.Invalid;
                            fftParamSetDI.Description = string.Empty;
                        }
                        _configurationDownloadItem.SetChildItem(fftParamSetDI);
                    }
                }
                #endregion

                // Counts configuration children whose status is Failure. Example: parameter
                // setting in Failure and a data exchange item in Success gives 1 of 2, so the
                // parent becomes HaveOtherChecks; both in Failure gives Failure.
                int passCount = _configurationDownloadItem.ChildItems.Where(s => s.CheckStatus == CheckStatus.Failure).Count();
                #region Setting configurationDownloadItem status

                // passCount is the number of configuration children in NotMatch. If all of them
                // are NotMatch, the parent is NotMatch; if only some are, it is HaveOtherChecks;
                // if none are, it is ForceDownload when connected with no capture running, and
                // otherwise it stays Disabled. For example, with 3 children and 1 NotMatch
                // the parent becomes HaveOtherChecks. With no children at all, 0 equals 0, so the
                // parent becomes NotMatch.
                if (passCount == _configurationDownloadItem.ChildItemCount)
                {
                    _configurationDownloadItem.CheckStatus = CheckStatus.Failure;
                }
                else if (passCount > 0 && passCount < _configurationDownloadItem.ChildItemCount)
                {
                    _configurationDownloadItem.CheckStatus = CheckStatus.HaveOtherChecks;
                }
                else if (communication.IsConnected && !dataTracer.IsCapturing && !dataLogger.IsCapturing)
                {
                    _configurationDownloadItem.CheckStatus = CheckStatus.Success;
                }

                #endregion

                #region EtherCAT Setting
                // Cleared so a stale EtherCAT item from an earlier call is not wired below when
                // EtherCAT is not used now.
                _etherCATDownloadItem = null;
    
                var ddfSeries = device?.DeviceDescription?.Product?.SerialNumber;
                
                // The EtherCAT item is used only when the product serial number supports PLC
                // EtherCAT and EtherCAT is enabled in the project.
                if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(ddfSeries) && etherCAT.IsEnable)
                {
                    // The item is owned by the EtherCAT object and reused, so its status is left
                    // as that object set it unless the device is disconnected.
                    _etherCATDownloadItem = etherCAT.DownloadItem;
                    _etherCATDownloadItem.ParentNode = device.DownloadItem;

                    if (!communication.IsConnected)
                    {
                        _etherCATDownloadItem.Description = Localization.Resources.Language.COM_DEVICE_COMMUNICATION_FAIL;
                        _etherCATDownloadItem.CheckStatus = CheckStatus.Invalid;
                    }

                    // EtherCAT is attached not enabled in every case, after the configuration
                    // item.
                    _etherCATDownloadItem.IsEnabled = false;
                    device.DownloadItem.SetChildItem(_etherCATDownloadItem);
                }

                #endregion

                #region Motion Setting
                // Without a connection the motion items are built from an empty DeviceInfomation
                // instead of data read from the controller.
                var uploadResult = communication.IsConnected ? communicationProcessMgr.UploadSystemData() : new DeviceInfomation();
              
                InitialMotionDownloadItems(device.DownloadItem, uploadResult);

                //Check CPU version. 
                if (communicationProcessMgr.VerifyCommgrCommunication() == VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    // The controller information is read and handed to the CPU version handler
                    // only when the communication check returns VERIFY_COMM_OK.
                    var (resultStatus, deviceInfo, detailMessage) = GetControllerInformation();
                    OnFinishGetControllerInformationForCpuVersion(resultStatus, deviceInfo, detailMessage);
                }

                #endregion

                #region Register property changed event

                // Each handler is removed before being added so an object that is already
                // subscribed, such as an item reused across calls, ends up with exactly one
                // subscription.
                _programAndSourceCodeDownloadItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                _programAndSourceCodeDownloadItem.PropertyChanged += ProgrammingItems_PropertyChanged;

                _iecSourceCodeDownloadItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                _iecSourceCodeDownloadItem.PropertyChanged += ProgrammingItems_PropertyChanged;

                pouCommentsItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                pouCommentsItem.PropertyChanged += ProgrammingItems_PropertyChanged;
                sectionCommentsItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                sectionCommentsItem.PropertyChanged += ProgrammingItems_PropertyChanged;
                variableCommentsItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                variableCommentsItem.PropertyChanged += ProgrammingItems_PropertyChanged;
                registerCommentsItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                registerCommentsItem.PropertyChanged += ProgrammingItems_PropertyChanged;
                // The configuration item uses its own handler instead of the programming one.
                _configurationDownloadItem.PropertyChanged -= ConfigurationItem_PropertyChanged;
                _configurationDownloadItem.PropertyChanged += ConfigurationItem_PropertyChanged;

                // The C source item exists whenever IsSupportCLanguage was true when it was built
                // above.
                if (IsSupportCLanguage)
                {
                    _cSourceCodeDownloadItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                    _cSourceCodeDownloadItem.PropertyChanged += ProgrammingItems_PropertyChanged;
                }

                _objectCodeDownloadItem.PropertyChanged -= ProgrammingItems_PropertyChanged;
                _objectCodeDownloadItem.PropertyChanged += ProgrammingItems_PropertyChanged;

                // The data exchange item and the object code item are interlocked both ways; the
                // object code list is created if missing, otherwise appended to.
                if (downloadItemDataExTable != null)
                {
                    downloadItemDataExTable.PropertyChanged -= DataExchangeItems_PropertyChanged;
                    downloadItemDataExTable.PropertyChanged += DataExchangeItems_PropertyChanged;
                    downloadItemDataExTable.InterlockItems = new List<DownloadItem>(){
                        _objectCodeDownloadItem
                    };
                    if (_objectCodeDownloadItem.InterlockItems == null)
                    {
                        _objectCodeDownloadItem.InterlockItems = new List<DownloadItem>(){
                            downloadItemDataExTable
                            };
                    }
                    else
                    {
                        _objectCodeDownloadItem.InterlockItems.Add(downloadItemDataExTable);
                    }
                }

                // The object code item is always interlocked with initial values and the
                // EtherNet/IP table, and also with the OPC UA table when OPC UA is supported.
                // Items are appended after any data exchange entry already in the list.
                if (IsSupportOpcua)
                {
                    if (_objectCodeDownloadItem.InterlockItems == null)
                    {
                        _objectCodeDownloadItem.InterlockItems = new List<DownloadItem>() {
                            _initialValueDownloadItem,
                            _etherNetIPTableDownloadItem,
                            _opcUaTableDownloadItem
                        };
                    }
                    else
                    {
                        _objectCodeDownloadItem.InterlockItems.Add(_initialValueDownloadItem);
                        _objectCodeDownloadItem.InterlockItems.Add(_etherNetIPTableDownloadItem);
                        _objectCodeDownloadItem.InterlockItems.Add(_opcUaTableDownloadItem);
                    }
                }
                else
                {
                    if (_objectCodeDownloadItem.InterlockItems == null)
                    {
                        _objectCodeDownloadItem.InterlockItems = new List<DownloadItem>() {
                            _initialValueDownloadItem,
                            _etherNetIPTableDownloadItem
                        };
                    }
                    else
                    {
                        _objectCodeDownloadItem.InterlockItems.Add(_initialValueDownloadItem);
                        _objectCodeDownloadItem.InterlockItems.Add(_etherNetIPTableDownloadItem);
                    }
                }

                // EtherCAT is interlocked both ways with object code, and is appended last to the
                // object code list.
                if (_etherCATDownloadItem != null && etherCAT != null)
                {
                        _etherCATDownloadItem.PropertyChanged -= EtherCATItem_PropertyChanged;
                        _etherCATDownloadItem.PropertyChanged += EtherCATItem_PropertyChanged;

                        _etherCATDownloadItem.InterlockItems = new List<DownloadItem>() {
                            _objectCodeDownloadItem
                        };

                        if (_objectCodeDownloadItem.InterlockItems == null)
                        {
                            _objectCodeDownloadItem.InterlockItems = new List<DownloadItem>() {
                                _etherCATDownloadItem
                            };
                        }
                        else
                        {
                            _objectCodeDownloadItem.InterlockItems.Add(_etherCATDownloadItem);
                        }

                        // In a simulator setup whose EtherCAT I/O mapping has variables, the
                        // object code description is replaced with a message about EtherCAT
                        // downloading, overriding the usage or failure text set earlier.
                        if (communication.Setup.CommgrHelper.IsSimulator(communication.Setup.CommgrSetup.SetupData.DriverName) && iOMappingManager != null)
                        {
                            if (iOMappingManager.EtherCATIOMappingManager != null && iOMappingManager.EtherCATIOMappingManager.HasVariable)
                            {
                                _objectCodeDownloadItem.Description = Localization.Resources.Language.COM_E_SIMULATOR_NOT_SUPPORT_ECAT_DOWNLOADING_ONLY_VARIABLE;
                            }
                        }
                }
             
                #endregion
            }
            catch (Exception exp)
            {
                // Any exception while building the tree disconnects the device and marks the root
                // as Failure with the exception message; children attached before the exception
                // stay in the tree.
                device.Communication.Disconnect();
                device.DownloadItem.CheckStatus = CheckStatus.Failure;
                device.DownloadItem.Description = exp.Message;
            }
        }
    }
}
