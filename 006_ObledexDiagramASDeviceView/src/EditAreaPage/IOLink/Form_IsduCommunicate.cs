/*
 * Runs a batch of ISDU requests on one IO-Link port of a module, one request per IODD parameter in
 * the list, and shows progress while it works. The constructor only stores its inputs.
 * FormShownTask resolves the AS node operator, its business logic, the slave ID and the module's
 * rack and slot once. It then loops over the parameters, building an IsduCommunicateInfo for each
 * one and passing it to IOLinkIsduCommunicate. Busy and Success answers are stored on the
 * IOLinkDeviceIsKnown through SetIsduAnswer, and the other outcomes are logged. However the loop
 * ends, the dialog closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obledex.Diagram.AS.DeviceView.Properties;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.CustomUI;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using TEConcept.IOLink.IODD.Types;
using Logger = SolsaVel.Common.Logger.Log;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    /// <summary>
    /// Uses UpdateProgressBar, SetDescription and IsTaskCanceled, which are not declared in this
    /// class, to show progress and honour the cancel button.
    /// </summary>
    public class Form_IsduCommunicate : Form_Progress
    {
        /// <summary>
        ///     各個參數值: NodeInfoShell、NodeId、ModuleBase、DeviceInfo、Enum.IsduRequestType、參數集合
        /// </summary>
        private readonly NodeInfoShell _nodeInfoShell;
        /// <summary>
        /// These fields are set only by the constructor and none is null-checked; for example, a
        /// null parameter list makes the Count call throw inside FormShownTask's try, where the
        /// error is logged.
        /// </summary>
        private Guid _nodeId;
        private ModuleBase _moduleBase;
        private IOLinkDeviceIsKnown _deviceIsKnown;
        private IsduRequestType _isduRequestType;
        private List<IoddParameter> _parameterList;
        private IContainer components;

        public Form_IsduCommunicate(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase, IOLinkDeviceIsKnown deviceIsKnown, IsduRequestType isduRequestType, List<IoddParameter> parameterList)
        {
            // The window icon is built from the handle of the IO-Link resource bitmap.
            Icon = Icon.FromHandle(Resources.ioLink_32x32.GetHicon());
            _nodeInfoShell = nodeInfoShell;
            _nodeId = nodeId;
            _moduleBase = moduleBase;
            _deviceIsKnown = deviceIsKnown;
            _isduRequestType = isduRequestType;
            _parameterList = parameterList;
            // Only ReadAll gets the read title; every other request type gets the write title, but
            // FormShownTask throws for any type other than ReadAll and WriteAll.
            Text = isduRequestType == IsduRequestType.ReadAll ? SolsaVel.Language.Message.ReadAllParameter : SolsaVel.Language.Message.WriteAllParameter;
        }

        public override void FormShownTask()
        {
            try
            {
                var totalCount = _parameterList.Count;
                var nodeOperatorAS = Operator.GetNodeOperatorAS(_nodeInfoShell);
                var asSeriesBusinessLogic = nodeOperatorAS.GetAsSeriesBusinessLogic();
                // The connector's slave ID is narrowed to short because IsduCommunicateInfo takes
                // it in that form.
                var slaveId = (short)nodeOperatorAS.ConnectorSetting.SlaveID;

                // 初始化模組位置
                nodeOperatorAS.GetModuleLocation(_moduleBase, out var rackId, out var slot);
                for (int i = 0; i < totalCount; i++)
                {
                    // 按下取消鍵後要停止作業
                    if (IsTaskCanceled.Value)
                    {
                        Logger.Write(Level.Info, SolsaVel.Language.Message.IODDRWCancel);
                        break;
                    }
                    var parameter = _parameterList[i];
                    // Progress is computed before the request and counts only the parameters
                    // already handled; with 10 parameters, i = 0 shows 0% and the last one shows
                    // 90%, so the loop itself never shows 100%.
                    var progress = (int)(100 * ((double)i / totalCount));
                    UpdateProgressBar(progress);
                    SetDescription(string.Format("{0}, {1}%...", parameter.Name, progress));

                    // 組合寫入資訊
                    IsduCommunicateInfo isduCommunicateInfo;
                    switch (_isduRequestType)
                    {
                        case IsduRequestType.ReadAll: // 讀全部參數
                            // A read sends the expected DataByteLength, while a write sends the
                            // parameter's RawData bytes; both address the parameter by the port,
                            // Index and Subindex.
                            isduCommunicateInfo = new IsduCommunicateInfo(rackId, slot, slaveId,
                                _deviceIsKnown.PortIndex, (uint)parameter.Index, (uint)parameter.Subindex,
                                parameter.DataByteLength);
                            break;
                        case IsduRequestType.WriteAll: // 寫全部參數
                            isduCommunicateInfo = new IsduCommunicateInfo(rackId, slot, slaveId,
                                _deviceIsKnown.PortIndex, (uint)parameter.Index, (uint)parameter.Subindex,
                                parameter.RawData);
                            break;
                        default:
                            // The exception is caught by the method's own catch, so the batch
                            // stops, the error is logged and the dialog still closes with OK.
                            throw new InvalidOperationException();
                    }

                    // 進行ISDU通訊
                    var result = asSeriesBusinessLogic.IOLinkIsduCommunicate(isduCommunicateInfo);
                    // A failed call stops the whole batch, and the parameters after this one are
                    // never sent.
                    if (result.Result == false)
                    {
                        // 執行失敗的參數不算Progress
                        Logger.Write(Level.Error, string.Format("Port {0}, {1}：{2}", _deviceIsKnown.PortId, parameter.Name, result.ErrorMessage));
                        break;
                    }

                    // 檢查FunctionId, 正常回應時應該為Read(0x0B)
                    if (isduCommunicateInfo.IsduResult.FunctionId != 11)
                    {
                        // 沒報錯誤, 只是跳過此一指令
                        Logger.Write(Level.Warning, string.Format("Port {0}, {1}：Function ID is not 0X0B", _deviceIsKnown.PortId, parameter.Name));
                        // Skipping here means no answer is stored for this parameter, and the loop
                        // moves on to the next one.
                        continue;
                    }

                    // 檢查此參數ISDU通訊結果
                    switch (isduCommunicateInfo.IsduResult.IsduAnswer)
                    {
                        case IsduCommunicateStatus.None: // 無ISDU
                            // Only a log entry; the device keeps whatever answer it already held
                            // for this parameter.
                            Logger.Write(Level.Warning, string.Format("Port {0}, {1}：No ISDU requested.", _deviceIsKnown.PortId, parameter.Name));
                            break;
                        case IsduCommunicateStatus.Busy:
                            // Busy is recorded with null data, so nothing is returned for this
                            // index and subindex.
                            _deviceIsKnown.SetIsduAnswer(parameter.Index, parameter.Subindex,
                                IsduResponse.BUSY, null);
                            break;
                        // Negative answers and parameter errors are handled the same way; only the
                        // two error codes decide whether the batch stops.
                        case IsduCommunicateStatus.NgAnswer: // 非正面回答
                        case IsduCommunicateStatus.ParaError:
                            // 參數失敗不算Progress
                            if (isduCommunicateInfo.IsduResult.ErrorCode == 0x81) // Application error
                            {
                                // Error code 0x81 with an additional code from 1 to 3 ends the
                                // method through return, not break, and the finally block still
                                // runs.
                                if (isduCommunicateInfo.IsduResult.AdditionalErrorCode >= 0x01 &&
                                    isduCommunicateInfo.IsduResult.AdditionalErrorCode <= 0x03)
                                // 0x01：Device application reports index not available
                                // 0x02：Device application reports subindex not available
                                // 0x03：Service temporarily not available
                                {
                                    Logger.Write(Level.Error, string.Format("Port {0}, {1}：{2}", _deviceIsKnown.PortId, parameter.Name, _deviceIsKnown.GetErrorMessage((ushort)isduCommunicateInfo.IsduResult.ErrorCode, (ushort)isduCommunicateInfo.IsduResult.AdditionalErrorCode)));
                                    // 停止作業
                                    return;
                                }
                            }

                            // Any other error is a warning; the loop continues with the next
                            // parameter.
                            Logger.Write(Level.Warning, string.Format("Port {0}, {1}：{2}.", _deviceIsKnown.PortId, parameter.Name, _deviceIsKnown.GetErrorMessage((ushort)isduCommunicateInfo.IsduResult.ErrorCode, (ushort)isduCommunicateInfo.IsduResult.AdditionalErrorCode)));
                            break;
                        case IsduCommunicateStatus.Success:
                            // Only a successful answer stores the device's returned data array.
                            _deviceIsKnown.SetIsduAnswer(parameter.Index, parameter.Subindex,
                                IsduResponse.NO_ERROR, isduCommunicateInfo.IsduResult.DataArray);
                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is logged and the exception is not rethrown, so the
                // caller sees no error.
                Logger.Write(Level.Error, ex.ToString());
            }
            finally
            {
                // The finally block runs on completion, cancel, break, return and exception alike,
                // so the caller cannot tell from the result whether every parameter succeeded.
                DialogResult = DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Text = "Form_IsduCommunicate";
        }
    }
}
