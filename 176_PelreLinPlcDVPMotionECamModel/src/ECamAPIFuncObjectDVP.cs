/*
 * Connects the manager's ECams to the PLC transfer. It compares the PLC's ECam table with the
 * local DVP ECams to choose what to download, lists the ECam ids held in that table, and rebuilds
 * the manager's ECams from uploaded buffers. Table bytes are parsed by ECamDVPTableDecoder and
 * rebuilt by ECamDVPTableEncoder. Each ECam is serialized by ECamDataDVPCommEncoder and restored
 * by ECamDataDVPCommDecoder.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using PelreLin.Component.Motion.ECam.Model.Interface;
using PelreLin.Plc.DVP.Motion.ECam.Model.FileManager;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.Plc.DVP.Motion.ECam.Model
{
    public class ECamAPIFuncObjectDVP : ECamAPIFuncObject, IECamSyncCommunicationData
    {
        internal ECamAPIFuncObjectDVP(ECamManagerDVP manager) : base(manager) { }

        /// <summary>
        /// The result depends on what changed. It holds the changed ECam buffers followed by one
        /// table buffer built from every local ECam. If nothing changed but the PLC still lists
        /// names with no local match, it holds only that table buffer; otherwise it is empty.
        /// Example: local A unchanged and B new, with PLC table A and C, gives [B, table(A, B)];
        /// local A alone gives [table(A)]. A null tableBuffer decodes to null, so every ECam is
        /// downloaded.
        /// </summary>
        public IList<ICommData> CreateDownloadDataBuffers(byte[] tableBuffer)
        {
            List<ECamVarTable> plcTableList = ECamDVPTableDecoder.RestoreTableBuffer(tableBuffer);
            List<ECamDataBuffer> downloadBufferList = new List<ECamDataBuffer>();
            List<ECamDataBuffer> allEcamBuffers = new List<ECamDataBuffer>();
            foreach (var ecamData in Manager.GetECamDatas()) 
            {
                var ecamDataDVP = ecamData as ECamDataDVP;
                if (ecamDataDVP == null) continue;
                ECamDataDVPCommEncoder encoder = new ECamDataDVPCommEncoder(ecamDataDVP);
                var commobj = encoder.CreateCommunicationDataFromObject();
                allEcamBuffers.Add(commobj);
                // Entries are matched by name only, and with duplicate names the first PLC entry
                // wins. Matched entries are removed below, so what remains after the loop is PLC
                // entries that have no local ECam.
                var plcEcamData = plcTableList?.FirstOrDefault(node => node.ECamName.Equals(commobj.IdentifierName));
                if (plcEcamData == null)
                {
                    downloadBufferList.Add(commobj);
                    continue;
                }
                // An entry counts as unchanged only when the id, the raw data checksum and the
                // header checksum all agree.
                if (plcEcamData.ECamId.Equals(ecamData.Id.Value) && plcEcamData.RawDataCheckSum.Equals(commobj.RawDataCheckSum) &&
                    plcEcamData.HeaderCheckSum.Equals(commobj.HeaderCheckSum))
                {
                    plcTableList?.Remove(plcEcamData);
                    continue;
                }
                downloadBufferList.Add(commobj);
                plcTableList?.Remove(plcEcamData);
            }
            List<ICommData> ret = new List<ICommData>();
            if (downloadBufferList.Count > 0)
            {
                ret.AddRange(downloadBufferList);
                var tableBufferObj = ECamDVPTableEncoder.CreateTableBuffer(allEcamBuffers);
                ret.Add(tableBufferObj);
            }
            else if (plcTableList?.Count > 0)
            {
                var tableBufferObj = ECamDVPTableEncoder.CreateTableBuffer(allEcamBuffers);
                ret.Add(tableBufferObj);
            }
            return ret;
        }
        /// <summary>
        /// Each table entry id is narrowed to a byte, in table order. Convert.ToByte throws
        /// OverflowException for an id above 255.
        /// </summary>
        public IList<byte> GetUploadCamId(byte[] tableBuffer)
        {
            List<ECamVarTable> plcTableList = ECamDVPTableDecoder.RestoreTableBuffer(tableBuffer);
            List<byte> ret = new List<byte>();
            foreach (ECamVarTable plcTable in plcTableList)
            {
                ret.Add(System.Convert.ToByte(plcTable.ECamId));
            }
            return ret;
        }
        public void RestoreUploadBuffer(IList<byte[]> ecamUploadBuffer)
        {
            // Existing ECams are dropped first. Each new ECam is added to the manager before its
            // buffer is decoded, so a buffer that throws leaves that ECam added and the later
            // buffers unprocessed.
            Manager.RemoveAllECamDatas();
            foreach (byte[] ecamBuffer in ecamUploadBuffer)
            {
                var ecamData = Manager.CreateECamData() as ECamDataDVP;
                Manager.AddECam(ecamData);
                var ecamDataDVPCommDecoder = new ECamDataDVPCommDecoder(ecamData);
                ecamDataDVPCommDecoder.RestoreCommunicationDataToObject(ecamBuffer);
            }
        }
    }
}
