/*
 * Tree node that lets the user apply compiled initial values to a connected controller.
 * Double-clicking the node asks for confirmation. If the program is not compiled, it offers to
 * compile and, in the compile callback, checks the connection before sending. If the program is
 * compiled, it checks the connection and sends InitialValueByteArray with
 * TableInitialStatus.Ins_10009 and a final flag of false. The outcome comes back through the
 * OnFinishInitialTableInitialize subscription, whose handler shows success or mapped errors. On
 * error code 0201.0004, that handler can send again with the flag set to true.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;

public class InitialValueEffect : PlcNodeBase
{
    /// <summary>
    /// Same object passed to the base constructor; it is kept here to reach
    /// Communication.ProcessManager for sending and for connection checks.
    /// </summary>
    IPlcResource deviceResource;
    IspCompilationFunction ispCompilationFunction;

    public InitialValueEffect(IPlcResource resource, IspCompilationFunction ispCompilationFunction) : base(resource)
    {
        deviceResource = resource;
        this.ispCompilationFunction = ispCompilationFunction;
        // This handler runs for every table-initialise completion raised by this process manager,
        // so a result dialog follows each send, including the retry made from the handler itself.
        deviceResource.Communication.ProcessManager.OnFinishInitialTableInitialize += ProcessManager_OnFinishInitialTableInitialize;
    }


    public override void AppendTreeNode(ITreeNodeItem sourceNode)
    {
        // Assignment, not +=, so any earlier DoubleClick action on the node is replaced.
        sourceNode.DoubleClick = OnShowWindows;
    }

    /// <summary>
    /// 開啟初始值執行視窗
    /// </summary>
    private void OnShowWindows()
    {
        // Choosing Cancel, or closing the dialog any other way, ends here without compiling or
        // sending.
        if (MessageBoxService.Show(GetMultiLaguage("COM_INITIAL_VALUE_COMFIRM_INITIALIZE_VALUE"),
            GetMultiLaguage("BOP_Confirmation"),
            string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
        {
            if (!ispCompilationFunction.IspCompilationManager.IsCompiled)
            {
                ProgramNotCompileFlow();
                return;
            }
            else
            {
                if (IsConnect())
                {
                    // Sends the array as it stands. The false flag marks a first attempt, whereas
                    // the 0201.0004 retry in the handler passes true.
                    deviceResource.Communication.ProcessManager.ExeControllerInitialValueTakeEffect(TableInitialStatus.Ins_10009, ispCompilationFunction.IspCompilationManager.InitialValueByteArray, false);
                }
            }
        }
    }

    /// <summary>
    /// 檢查是否編譯過 及 是否已連線
    /// </summary>
    private void CheckCompileAndConnect()
    {
        // IsConnect runs first because of && ordering, so a connection error dialog can appear
        // even if compiling failed. Sending happens only when both checks pass.
        if (IsConnect() && ispCompilationFunction.IspCompilationManager.IsCompiled)
        {
            ExeInitialValueOnce();
        }
    }

    //程式尚未編譯的情況
    private void ProgramNotCompileFlow()
    {
        if (MessageBoxService.Show(GetNotComileFlowString(), GetMultiLaguage("BOP_Confirmation"),
            string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.YesNo) == MessageBoxResult.Yes)
        {
            // CheckCompileAndConnect is given as the callback, so sending is deferred until
            // Compile calls it.
            ispCompilationFunction.Compile(CheckCompileAndConnect);
        }
    }

    private void ExeInitialValueOnce()
    {
        // Builds the byte array on demand when compiling has not produced one, so the send below
        // never starts from a null array through this path.
        if (ispCompilationFunction.IspCompilationManager.InitialValueByteArray == null)
        {
            ispCompilationFunction.IspCompilationManager.GenerateDownloadInitialValueByteArray();
        }
        deviceResource.Communication.ProcessManager.ExeControllerInitialValueTakeEffect(TableInitialStatus.Ins_10009, ispCompilationFunction.IspCompilationManager.InitialValueByteArray, false);
    }

    /// <summary>
    /// 檢查初始值是否異動的結果
    /// </summary>
    private void ProcessManager_OnFinishInitialTableInitialize(List<string> errList, ResultStatus result)
    {
        //初始值執行成功
        if (result == ResultStatus.Success)
        {
            MessageBoxService.Show(GetMultiLaguage("COM_INITIAL_VALUE_SET_SUCCESS"),
            GetMultiLaguage("BOP_Confirmation"),
            string.Empty, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        else
        {
            // Communication failure takes precedence over every other code. Failures that match
            // none of the listed codes show no dialog at all.
            if (errList.Contains("0200.0007"))
            {//通訊錯誤
                MessageBoxService.Show(GetMultiLaguage("COM_E_CONTROLLER_COMMUNICATION_FAIL"),
                    GetMultiLaguage("BOP_Error"),
                   string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (errList.Contains("0201.0002") || errList.Contains("0201.0003"))
            {//E_FIRMWARE_DOES_NOT_SUPPORT_FUNCTION 韌體不支援 和 E_MUST_BE_STOP_STATUS 必須為停止狀態
                StringBuilder sb = new StringBuilder();
                List<string> hintStrList = new List<string>();

                // Both codes can apply together. For example, a list with 0201.0002 and 0201.0003
                // gives a two-line message, each line ending in "\n".
                if (errList.Contains("0201.0002"))
                {
                    hintStrList.Add(GetMultiLaguage("COM_INITIAL_VALUE_FIRMWARE_NOT_SUPPORT"));
                }

                if (errList.Contains("0201.0003"))
                {
                    hintStrList.Add(GetMultiLaguage("COM_INITIAL_VALUE_ONLY_STOP"));
                }

                foreach (string hintStr in hintStrList)
                {
                    sb.Append(hintStr);
                    sb.Append("\n");
                }

                MessageBoxService.Show(sb.ToString(),
                    GetMultiLaguage("BOP_Error"),
                   string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (errList.Contains("0201.0004"))
            {//檢查到初始值異動的內容   
                MessageBoxResult inconsistResult = MessageBoxService.Show(GetInitialValueInconsistFlowString(),
                    GetMultiLaguage("BOP_Confirmation"),
                    string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                // Only OK triggers a resend. Cancel shows the compile-and-download hint, and any
                // other result does nothing.
                if (inconsistResult == MessageBoxResult.OK)
                {
                    //先不編譯，使用硬體內的資料
                    deviceResource.Communication.ProcessManager.ExeControllerInitialValueTakeEffect(TableInitialStatus.Ins_10009, ispCompilationFunction.IspCompilationManager.InitialValueByteArray, true);
                }
                else if (inconsistResult == MessageBoxResult.Cancel)
                {//先編譯，更改初始值確定後 於重新執行
                    MessageBoxService.Show(GetMultiLaguage("COM_INITIAL_VALUE_SET_FAIL") + "\n" + GetMultiLaguage("COM_INITAIL_VALUE_COMPILE_AND_DOWNLOAD"),
                    GetMultiLaguage("BOP_Error"),
                   string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }


        }
    }

    /// <summary>
    /// Builds the message as two prompt lines, a blank line, then one line for each button, with
    /// the button label and its meaning separated by ":\t".
    /// </summary>
    private string GetInitialValueInconsistFlowString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_INCONSIST"));
        sb.Append("\n");
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_ASK_CONTINUE"));
        sb.Append("\n");
        sb.Append("\n");
        sb.Append(GetMultiLaguage("BOP_YES"));
        sb.Append(":\t");
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_NO_COMPILE"));
        sb.Append("\n");
        sb.Append(GetMultiLaguage("BOP_Cancel"));
        sb.Append(":\t");
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_CANCEL_COMPILE"));
        return sb.ToString();
    }

    private string GetNotComileFlowString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_NOT_COMPILE_ASK"));
        sb.Append("\n");
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_WANT_TO_COMPILE"));
        sb.Append("\n");
        sb.Append("\n");
        sb.Append(GetMultiLaguage("BOP_YES"));
        sb.Append(":\t");
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_YES_COMPILE"));
        sb.Append("\n");
        sb.Append(GetMultiLaguage("BOP_NO"));
        sb.Append(":\t");
        sb.Append(GetMultiLaguage("COM_INITIAL_VALUE_CANCEL_COMPILE"));
        return sb.ToString();
    }


    /// <summary>
    /// Every user-visible text goes through this lookup, so the keys above must exist in the
    /// language manager.
    /// </summary>
    private string GetMultiLaguage(string key)
    {
        return UIFrameworkManager.LanguageManager.GetString(key);
    }

    /// <summary>
    /// 檢查是否已連線
    /// </summary>
    private bool IsConnect()
    {
        // Any result other than VERIFY_COMM_OK counts as not connected. The error dialog is shown
        // here, so callers only act on the returned bool.
        if (deviceResource.Communication.ProcessManager.VerifyCommgrCommunication() == PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK)
        {
            return true;
        }
        else
        {
            MessageBoxService.Show(GetMultiLaguage("COM_ERROR_CHECK_SETTING"),
            GetMultiLaguage("BOP_Error"),
           string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }
    }

}
