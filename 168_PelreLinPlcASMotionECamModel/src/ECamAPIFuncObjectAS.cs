/*
 * Works out which cam buffers must be sent to the device to match a cam table read back from it,
 * lists the cam ids in such a table, and rebuilds the manager's cams from uploaded buffers.
 * CreateDownloadDataBuffers decodes the old table and encodes each ECamDataAS. It then looks up
 * the table node with the same name and compares id and raw-data checksum. Unchanged cams are
 * skipped and new or changed ones are queued. Matched nodes are removed from the decoded list, so
 * any node still left names a cam that no longer exists locally, and that alone forces a new
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Plc.AS.Motion.ECam.Model.FileManager;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using PelreLin.Component.Motion.ECam.Model.Interface;
using SolsaVel.Common.Utility;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamAPIFuncObjectAS : ECamAPIFuncObject, IECamSyncCommunicationData
    {
        internal ECamAPIFuncObjectAS(ECamManagerAS manager) : base(manager)
        {

        }

        public IList<ICommData> CreateDownloadDataBuffers(byte[] tableBuffer)
        {
            var originalCamNodeData = ECamASTableDecoder.RestoreTableBuffer(tableBuffer);
            var downloadDataList = new List<ECamDataBuffer>();
            var downloadTableList = new List<ECamDataBuffer>();
            var results = new List<ICommData>();

            foreach (var eCamData in Manager.GetECamDatas())
            {
                // Cam data of any other type is skipped entirely, so it is neither downloaded nor
                // listed in the rebuilt table.
                if (!(eCamData is ECamDataAS ecamAS))
                    continue;     
                
                
                var encoder = new ECamDataASCommEncoder(ecamAS);
                var commobj = encoder.CreateCommunicationDataFromObject();
                // Every encoded cam joins the table list, even when its data is not sent, so the
                // new table describes all local cams.
                downloadTableList.Add(commobj);
                // If the table buffer decoded to null, oriNode is null here and every cam is
                // queued for download.
                var oriNode = originalCamNodeData?.FirstOrDefault(node => node.ECamName.Equals(commobj.IdentifierName));
                //original not exist in table.
                if (oriNode == null)
                {
                    downloadDataList.Add(commobj);
                    continue;
                }

                //if checksum is same, donot need to download.
                //if recreate table,need every camdata to download
                if (oriNode.ECamId.Equals(eCamData.Id.Value) && oriNode.RawDataCheckSum.Equals(commobj.RawDataCheckSum))
                {
                    // Dropping matched nodes leaves only table entries that have no local cam of
                    // the same name.
                    originalCamNodeData?.Remove(oriNode);
                    continue;
                }

                downloadDataList.Add(commobj);
                originalCamNodeData?.Remove(oriNode);
            }

            
            // The table buffer is appended after the data buffers, so it always comes last in the
            // result.
            if (downloadDataList.Count > 0)
            {
                results.AddRange(downloadDataList);
                var tableData=ECamASTableEncoder.CreateTableBuffer(downloadTableList);
                results.Add(tableData);
            }//donot need to download camdata, but need update table.
            else if (originalCamNodeData?.Count > 0)
            {
                // Example: the table held A and B, and only an unchanged A exists locally; nothing
                // is queued, B is left over, and just a table listing A is returned. If nothing
                // changed and nothing is left over, the result is empty.
                var tableData = ECamASTableEncoder.CreateTableBuffer(downloadTableList);
                results.Add(tableData);
            }           

            return results;
        }

        public IList<byte> GetUploadCamId(byte[] tableBuffer)
        {
            var nodeData = ECamASTableDecoder.RestoreTableBuffer(tableBuffer);
            var uploadList = new List<byte>();
            foreach (var node in nodeData)
            {
                // Convert.ToByte throws an OverflowException for any id above 255.
                uploadList.Add(Convert.ToByte(node.ECamId));
            }

            return uploadList;
        }

        public void RestoreUploadBuffer(IList<byte[]> ecamUploadBuffer)
        {
            // All existing cams are discarded first, then one new cam is made per buffer, in
            // buffer order.
            Manager.RemoveAllECamDatas();
            foreach (var buffer in ecamUploadBuffer)
            {
                var eCam = Manager.CreateECamData() as ECamDataAS;
                // The cam joins the manager before its contents are decoded into it.
                Manager.AddECam(eCam);
                eCam.RestoreCommunicationDataToObject(buffer);
            }           
        }
    }
}
