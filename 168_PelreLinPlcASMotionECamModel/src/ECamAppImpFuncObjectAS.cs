/*
 * Forwards cam download and upload requests to handlers that the host attaches through two events,
 * passing the transfer settings, buffer and cam id unchanged. Each method throws when no handler
 * is attached, so the host must subscribe before any transfer.
 */
using System;
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    /// <summary>
    /// Class reserved for software providers to implement communication capabilities
    /// </summary>
    public class ECamAppImpFuncObjectAS : ECamAppImpFuncObject
    {
        /// <summary>
        /// Backing delegates behind the custom event accessors, which lets the methods below test
        /// them for null and invoke them directly.
        /// </summary>
        private Action<ECamTransferConfigAS, byte[], int> DownloadECamToPlcEvt;
        private Action<ECamTransferConfigAS, byte[], int> UploadECamFromPlcEvt;

        public event Action<ECamTransferConfigAS, byte[], int> DownloadECamToPlcEvent
        {
            add => DownloadECamToPlcEvt += value;
            remove => DownloadECamToPlcEvt -= value;
        }

        public event Action<ECamTransferConfigAS, byte[], int> UploadECamFromPlcEvent
        {
            add => UploadECamFromPlcEvt += value;
            remove => UploadECamFromPlcEvt -= value;
        }


        public void DownloadEcamToPlc(ECamTransferConfigAS transferConfig, byte[] buffer, int camId)
        {
            if (DownloadECamToPlcEvt == null)
            {
                throw new Exception("There is no implementation (DownloadECamToPlcEvt)!");
            }

            // With several subscribers all run in subscription order, and an exception from one
            // stops the rest.
            DownloadECamToPlcEvt(transferConfig, buffer, camId);
        }

        public void UploadEcamFromPlc(ECamTransferConfigAS transferConfig, byte[] buffer, int camId)
        {
            if (UploadECamFromPlcEvt == null)
            {
                throw new Exception("There is no implementation (UploadECamFromDeviceEvt)!");
            }

            UploadECamFromPlcEvt(transferConfig, buffer, camId);
        }
    }
}
