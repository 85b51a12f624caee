/*
 * Turns a scan result XML file into the communication layer's IScanInfo objects. ConvertScanStuct
 * validates the path, deserializes the whole file as EcatScanInfos, and maps each slave through
 * ConvertScanInfo. ConvertScanInfo copies the slave fields one for one and adds a module entry for
 * each listed module. Every failure is returned as a failed result rather than thrown, so callers
 * check Result instead of catching.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.EtherCAT;
using ScanClassLibrary;
using IScanInfo = SolsaVel.Communication.EtherCAT.IScanInfo;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    static class ScanResultStructConverter
    {
        public static MyResult<IEnumerable<IScanInfo>> ConvertScanStuct(string scanResultFilePath)
        {
            // Null or empty paths and missing files get their own messages before any parsing
            // starts.
            if (string.IsNullOrEmpty(scanResultFilePath))
            {
                return MyResult<IEnumerable<IScanInfo>>.Failure("Scan result filePath string is null or empty");
            }

            if (!File.Exists(scanResultFilePath))
            {
                return MyResult<IEnumerable<IScanInfo>>.Failure("Scan result file is not exist");
            }
            
            try
            {
                // XmlSerializer throws on malformed XML or on a root that does not match
                // EcatScanInfos. The catch below turns that, and any exception while mapping, into
                // one generic failure message, dropping the original exception text.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(EcatScanInfos));
                
                using (XmlReader xmlReader = XmlReader.Create(scanResultFilePath))
                {
                    var ecatSlaveScanInfo = (EcatScanInfos)xmlSerializer.Deserialize(xmlReader);

                    List<IScanInfo> eScanInfos = new List<IScanInfo>();
                    // Slaves keep the file's order in the output list.
                    foreach (var x in ecatSlaveScanInfo.Slaves)
                    {
                        var f = ConvertScanInfo(x);
                        eScanInfos.Add(f);
                    }
                    
                    return MyResult<IEnumerable<IScanInfo>>.OK(eScanInfos);
                }
            }
            catch (Exception)
            {
                return MyResult<IEnumerable<IScanInfo>>.Failure("Scan result file deserialize failed");
            }
        }
        
        /// <summary>
        /// Maps one scanned slave into a new ScanInfo object.
        /// </summary>
        private static IScanInfo ConvertScanInfo(ScanClassLibrary.IScanInfo ecatScanInfo)
        {
            var res = new ScanInfo
            {
                SlaveId = ecatScanInfo.SlaveId,
                StationAddr = ecatScanInfo.StationAddr,
                AliasAddr = ecatScanInfo.AliasAddr,
                ALStatus = ecatScanInfo.ALStatus,
                ALStatusCode = ecatScanInfo.ALStatusCode,
                AutoIncAddress = ecatScanInfo.AutoIncAddress,
                SupportDC = ecatScanInfo.SupportDC,
                PortSlave_A = ecatScanInfo.PortSlave_A,
                PortSlave_B = ecatScanInfo.PortSlave_B,
                PortSlave_C = ecatScanInfo.PortSlave_C,
                PortSlave_D = ecatScanInfo.PortSlave_D,
                RevisionNo = ecatScanInfo.RevisionNo,
                ProductCode = ecatScanInfo.ProductCode,
                VendorId = ecatScanInfo.VendorId,
                SerialNo = ecatScanInfo.SerialNo,
            };

            // A slave with null Modules yields no module entries instead of an exception; only
            // slot index and module identity are carried over.
            if (ecatScanInfo.Modules != null)
            {
                foreach (var ecatModuleInfo in ecatScanInfo.Modules)
                {
                    res.Modules.Add(new ScanModuleInfo.Module
                    {
                        SlotIndex = ecatModuleInfo.SlotIndex, ModuleIdent = ecatModuleInfo.ModuleIdent
                    });
                }
            }

            return res;
        }
    }
}
