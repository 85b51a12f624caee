/*
 * Builds and reads the byte buffers exchanged with the device for the cams held by the manager.
 * For a download, it decodes the device's cam table, encodes each local ECamDataC2000 with
 * ECamDataC2000CommEncoder and compares checksums, then builds a new table with
 * ECamC2000TableEncoder. For an upload, it lists the ids in a table and rebuilds the manager's
 * cams from their buffers.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using PelreLin.Component.Motion.ECam.Model.Interface;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamAPIFuncObjectC2000 : ECamAPIFuncObject, IECamSyncCommunicationData

    {

        internal ECamAPIFuncObjectC2000(ECamManagerC2000 manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Returns the buffers of new or changed cams followed by a table of every local cam. If no
        /// cam changed but the device still has cams with no local match, it returns only the
        /// table; otherwise it returns an empty list. A null tableBuffer makes the decoder return
        /// null, so every cam counts as new.
        /// </summary>
        public IList<ICommData> CreateDownloadDataBuffers(byte[] tableBuffer)
        {
            // Entries are removed as local cams match them, so what is left at the end are ids
            // found only on the device.
            var ecamDataCollection = ECamC2000TableDecoder.RestoreTableBuffer(tableBuffer);
            var addDataCollection = new List<ECamDataBuffer>();
            var newDataCollection = new List<ECamDataBuffer>();
            foreach (var obj in Manager.GetECamDatas())
            {
                var ecamObj = obj as ECamDataC2000;
                if (ecamObj == null) continue;
                // download data
                var encoder = new ECamDataC2000CommEncoder(ecamObj);
                var commobj = encoder.CreateCommunicationDataFromObject();
                newDataCollection.Add(commobj);
                var oldObj = ecamDataCollection?.FirstOrDefault(node => node.ECamId.Equals(commobj.Id));
                if (oldObj == null)
                {
                    // As add
                    addDataCollection.Add(commobj);
                }
                else
                {
                    // modify or keep
                    if (oldObj.ECamId.Equals(obj.Id.Value)
                        && oldObj.RawDataCheckSum.Equals(commobj.RawDataCheckSum)
                        && oldObj.HeaderCheckSum.Equals(commobj.HeaderCheckSum))
                    {
                        // Unchanged cam: nothing is sent, and its entry is dropped so it is not
                        // counted as a leftover.
                        ecamDataCollection?.Remove(oldObj);
                        continue;
                    }
                    addDataCollection.Add(commobj);
                    ecamDataCollection?.Remove(oldObj);
                }
            }
            var resultDataList = new List<ICommData>();
            if (addDataCollection.Count > 0)
            {
                resultDataList.AddRange(addDataCollection);
                // The table lists all local cams, not just the changed ones, so it replaces the
                // device table as a whole.
                var tableCmd = ECamC2000TableEncoder.CreateTableBuffer(newDataCollection);
                resultDataList.Add(tableCmd);
            }
            else if (ecamDataCollection?.Count > 0)
            {
                //need to update table
                var tableCmd = ECamC2000TableEncoder.CreateTableBuffer(newDataCollection);
                resultDataList.Add(tableCmd);
            }

            return resultDataList;
        }

        /// <summary>
        /// Expects a non-null table. Each id is narrowed to a byte, and Convert.ToByte throws
        /// OverflowException for ids above 255.
        /// </summary>
        public IList<byte> GetUploadCamId(byte[] tableBuffer)
        {
            var ecamDataCollection = ECamC2000TableDecoder.RestoreTableBuffer(tableBuffer);
            var resultList = new List<byte>();
            foreach (var varTable in ecamDataCollection)
            {
                resultList.Add(System.Convert.ToByte(varTable.ECamId));
            }
            return resultList;
        }

        public void RestoreUploadBuffer(IList<byte[]> ecamUploadBuffer)
        {
            // Cams are cleared first, so the result holds one cam per buffer, in buffer order.
            Manager.RemoveAllECamDatas();
            foreach (var buffer in ecamUploadBuffer)
            {
                var ecamObj = Manager.CreateECamData() as ECamDataC2000;
                Manager.AddECam(ecamObj);
                ecamObj.RestoreCommunicationDataToObject(buffer);
            }
        }
    }
}
