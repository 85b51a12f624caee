using System;
using System.Collections.Generic;
using System.Linq;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Communication.Protocol.Lib.Qip;



namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    /// <summary>
    /// Links the card manager to the live device connection: it answers the card manager's
    /// connection and Qip queries and runs the IO scan when it asks for one.
    /// </summary>
    public class VfdHWCommunicationManager : IVfdHWCommManager, IDisposable
    {
        public VfdHWCommunicationManager(IVfdResource iVfdResource, VfdHWCardManager vfdHWCardManager)
        {
            this.vfdResource = iVfdResource;
            // With a null card manager no handlers are attached, and Dispose has nothing to
            // detach.
            if (vfdHWCardManager != null)
            {
                this.cardManager = vfdHWCardManager;
                this.cardManager.Event_HW_IOScan += new Action(Method_Event_HW_IOScan);
                this.cardManager.Event_IsDeviceConnected += new Func<bool>(Method_Event_IsDeviceConnected);
                this.cardManager.Event_IsDeviceSupportQIP += new Func<bool>(Method_EventIsDeviceSupportQip);
            }
        }

        /// <summary>
        /// Fires if the current connected device support Qip
        /// </summary>
        /// <returns>Bool that returns if the current device supported Qip</returns>
        bool Method_EventIsDeviceSupportQip()
        {
            // Qip is assumed supported unless a connected device says otherwise, so a missing or
            // disconnected device answers true.
            bool result = true;
            if ((vfdResource != null) && (vfdResource.Communication != null) && (vfdResource.Communication.IsConnected) && (vfdResource.Communication.IsNotSupportedQip))
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// For IO Scan when communication card change
        /// </summary>

        void Method_Event_HW_IOScan()
        {
            HW_IOScan();
        }

        /// <summary>
        /// BOP IO scan
        /// </summary>
        public bool HW_IOScan()
        {
            bool _readExtInfo = false;
            bool _setBy42B08 = false;

            // HWConfig IO scan only support when device connected.
            if ((this.vfdResource != null) && ((vfdResource.Communication != null) && (vfdResource.Communication.IsConnected)))
            {
                string resStr = string.Empty;

                //if VFD's fw version smaller than the firmware version that supports qip, that there is no need to read extension information .
                if (!vfdResource.Communication.IsNotSupportedQip)
                {
                    List<ExtensionModule> response;
                    _readExtInfo = vfdResource.Communication.ReadExtensionInformation(out response);

                    // A null response is treated as a failure even when the read reports true, so
                    // the success path never indexes a null list.
                    if((response == null) || (!_readExtInfo))
                    {
                        resStr = ShowCardCommunicationResultMessage(UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"));
                    }
                    else if (response.Count() == 0)
                    {
                        //Read device don't have extension module
                        _readExtInfo = true;
                        // An empty module list counts as success: the card setup falls back to no
                        // card, and the scan reports success.
                        _setBy42B08 = true;
                        this.cardManager?.InitCommunicationDefaultUsingCardToNoneCard();
                        resStr = ShowCardCommunicationResultMessage(UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"));
                    }
                    else //Read device have extension module
                    {
                        // With no card manager this branch leaves _setBy42B08 false and resStr
                        // empty, so an error item with an empty description is logged.
                        if (this.cardManager != null)
                        {
                            string productCode = string.Empty;
                            string fwVersionID = string.Empty;

                            // The product code string holds the card code in its first four
                            // characters and the firmware ID after them, e.g. "1A2B0103" gives
                            // code "1A2B" and ID "0x0103". A code shorter than four characters
                            // throws here.
                            productCode = response[0].ProductCode.Substring(0, 4);
                            fwVersionID = response[0].ProductCode.Substring(4);
                            fwVersionID = "0x" + fwVersionID;

                            _setBy42B08 = this.cardManager.SetCommunicationUsingCardByBasicInfo(productCode, fwVersionID, response[0].FirmwareVersion);
                            if (_setBy42B08)
                            {
                                resStr = ShowCardCommunicationResultMessage(UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"));
                            }
                            else
                            {
                                resStr = ShowCardCommunicationResultMessage(UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"));
                            }
                        }
                    }

                    // Both flags must be true for a plain message; a failed read, or a failed card
                    // setup with a good read, is logged as an error. The non-short-circuit & still
                    // gives the same result for these bools.
                    if ((_readExtInfo) & (_setBy42B08))
                    {
                        HWmsg.MessageToErrorList(ErrorListItemType.Message, resStr, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), vfdResource.DeviceName);
                    }
                    else
                    {
                        HWmsg.MessageToErrorList(ErrorListItemType.Error, resStr, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), vfdResource.DeviceName);
                    }
                }
                else
                {
                    // Devices without Qip report success without reading modules or writing to the
                    // error list.
                    _setBy42B08 = true;//VFD don't support qip no need  using qip .
                }
            }

            return _setBy42B08;
        }

        /// <summary>
        /// The result text is appended straight after the card label with no separator.
        /// </summary>
        private string ShowCardCommunicationResultMessage(string result)
        {
            return UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN") + " - " +
                UIFrameworkManager.LanguageManager.GetString("HWC_COMMUNICATION_CARD") + result;
        }

        /// <summary>
        /// Event_IsDeviceConnected event function.
        /// </summary>
        /// <returns>True if connected</returns>
        private bool Method_Event_IsDeviceConnected()
        {
            bool result = false;
            if ((this.vfdResource != null) && (vfdResource.Communication != null) && (vfdResource.Communication.IsConnected))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// For IO Scan when module setting page change.
        /// </summary>
        void Event_HWModuleSettingIOScan()
        {
            if ((vfdResource != null) && (vfdResource.Communication?.IsConnected == true))
            {
                HWModuleSettingIOScan();
            }
        }

        /// <summary>
        /// BOP Module setting IO scan
        /// </summary>
        private void HWModuleSettingIOScan()
        {
        }

        #region IDisposable Support
        private VfdHWMsg HWmsg = new VfdHWMsg();

        private IVfdResource vfdResource;
        private VfdHWCardManager cardManager;
        private bool disposedValue = false;

        #region IDispose memmber functions

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        /// <param name="disposing">Boolean</param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls do nothing.
            if (!this.disposedValue)
            {
                if (cardManager != null)
                {
                    // Removing a new delegate for the same method and instance detaches the
                    // handler attached in the constructor, so the card manager no longer keeps
                    // this object alive.
                    this.cardManager.Event_HW_IOScan -= new Action(Method_Event_HW_IOScan);
                    this.cardManager.Event_IsDeviceConnected -= new Func<bool>(Method_Event_IsDeviceConnected);
                    this.cardManager.Event_IsDeviceSupportQIP -= new Func<bool>(Method_EventIsDeviceSupportQip);
                    cardManager = null;
                }

                this.vfdResource = null;

                this.disposedValue = true;
            }
        }

        #endregion

        // This code added by Visual Studio to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
