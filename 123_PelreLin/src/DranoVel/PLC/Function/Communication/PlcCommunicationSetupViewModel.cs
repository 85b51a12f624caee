using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Plc.Function.Communication
{
    /// <summary>
    /// PLC communicate setup tab view 的 ViewModel 
    /// </summary>
    public class PlcCommunicationSetupViewModel:DeviceCommunicationSetupViewModel
    {
        private IPlcCommunication plcCommunication;
        public PlcCommunicationSetupViewModel(IPlcCommunication plcCommunication) : base(plcCommunication, null)
        {
            this.plcCommunication = plcCommunication;
            // A view opened while already connected shows the last stored verification result
            // immediately, without verifying again.
            if (base.IsConnected)
            {
                this.DisplayVerifyResult(plcCommunication.LastVerifyResult);
            }
        }

        protected override void DisplayVerifyResult(VerifyDeviceResultType result)
        {
            // The base writes the standard result text first. For a PLC type mismatch, the second
            // row is then overwritten.
            base.DisplayVerifyResult(result);

            // 讓使用者可以解讀出 Project 要求的 PLC Type 到底是什麼.
            // PLC Type Matched or FAILED (This Project need  PLC)
            // 例如 PLC Type Failed (Project 需要 AS500 PLC) 
            if (result == VerifyDeviceResultType.NotMatched)
            {
                // plcCommunication is assigned only after the base constructor returns, so a call
                // made before that finds it null and keeps the base text.
                if (this.plcCommunication != null)
                {
                    // Shows the description of the PLC type the project requires, so the user can
                    // see what to connect.
                    this.MessageRow2 = this.plcCommunication.ProjectPlcType.GetDescription();
                }
                return;
            }
        }
    }
}
