/*
 * Reads an IO-Link device description from XML bytes into an EL6224 gateway IoLinkVm and exposes
 * the device's IDs, name, PDOs and init commands. Parse seeds the VM with one input PDO, one
 * output PDO and one CoE init command for port 1, lets ReadXml fill them from the bytes, then
 * keeps the VM in Parser. The Pdos and InitCmds getters cast Parser back to IoLinkVm, so they only
 * work on instances built by Parse. IsValid is a separate quick check of the root element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DraneZa.Logger;
using EcEniEngine.EniGenerator;

namespace EcEniEngine
{
    public class EcIoddFile
    {
        public uint DeviceId { get; set; }
        public uint VendorId { get; set; }
        public string DeviceName { get; set; }
        /// <summary>
        /// Input PDOs come first, then outputs; the bool given to ConvertPdo is true only for
        /// output PDOs.
        /// </summary>
        public EcEniSlavePdo.Pdo[] Pdos
        {
            get
            {
                EcEniGatewayEl6224.IoLinkVm parser = (EcEniGatewayEl6224.IoLinkVm)Parser;
                List<EcEniSlavePdo.Pdo> pdos = new List<EcEniSlavePdo.Pdo>();
                foreach (EcInfoPdo inputPdo in parser.InputPdos) pdos.Add(EcEniSlavePdo.ConvertPdo(inputPdo, false));
                foreach (EcInfoPdo outputPdo in parser.OutputPdos) pdos.Add(EcEniSlavePdo.ConvertPdo(outputPdo, true));
                return pdos.ToArray();
            }
        }
        /// <summary>
        /// Builds a new array on every call, so resizing the result leaves the parser's list
        /// unchanged.
        /// </summary>
        public EcEniSlaveCoe.InitCmd[] InitCmds
        {
            get
            {
                EcEniGatewayEl6224.IoLinkVm parser = (EcEniGatewayEl6224.IoLinkVm)this.Parser;
                List<EcEniSlaveCoe.InitCmd> initcmds = new List<EcEniSlaveCoe.InitCmd>();
                initcmds.AddRange(parser.InitCmds);

                return initcmds.ToArray();
            }
        }

        internal object Parser { get; set; }

        /// <summary>
        /// Returns false instead of throwing for unreadable files or bad XML; only the root
        /// element's name is checked.
        /// </summary>
        public static bool IsValid(string file)
        {
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    var reader = XmlReader.Create(new StreamReader(stream));
                    reader.MoveToContent();
                    if (reader.Name.Equals("IODevice")) return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// On success returns true with ioddContent set; on failure ioddContent stays null and
        /// ioddErrMsg holds the reason.
        /// </summary>
        public static bool Parse(byte[] bytes, out EcIoddFile ioddContent, out string ioddErrMsg)
        {
            ioddContent = null;
            ioddErrMsg = null;

            try
            {
                // The indexes below are offset by port: for port 2 they would be 0x1A01, 0x1601
                // and 0x8010.
                uint port = 1;
                EcEniGatewayEl6224.IoLinkVm m = new EcEniGatewayEl6224.IoLinkVm();
                EcInfoPdo inputPdo = new EcInfoPdo(EcPdoType.EInput);
                inputPdo.Index = (0x1A00 + (port - 1));
                inputPdo.Name = "IO Inputs";
                inputPdo.Sm = 1;
                m.InputPdos.Add(inputPdo);

                EcInfoPdo outputPdo = new EcInfoPdo(EcPdoType.EOutput);
                outputPdo.Index = (0x1600 + (port - 1));
                outputPdo.Name = "IO Outputs";
                outputPdo.Sm = 0;
                m.OutputPdos.Add(outputPdo);

                EcEniSlaveCoe.InitCmd pdoMasterCmd = new EcEniSlaveCoe.InitCmd();
                pdoMasterCmd.Index = (0x8000 + (port - 1) * 0x10);
                pdoMasterCmd.SubIndex = 1;
                m.InitCmds.Add(pdoMasterCmd);

                m.ReadXml(bytes, (byte)port);
                
                // An empty Port after ReadXml is reported as an error, not thrown.
                if (string.IsNullOrEmpty(m.Port))
                {
                    ioddErrMsg = "Port not found";
                    return false;
                }

                ioddContent = new EcIoddFile();
                // uint.Parse throws on a null or non-numeric ID, which is caught below and turned
                // into ioddErrMsg.
                ioddContent.DeviceId = uint.Parse(m.DeviceId);
                ioddContent.VendorId = uint.Parse(m.VendorId);
                ioddContent.DeviceName = m.Port;
                ioddContent.Parser = m;

                return true;
            }
            catch (Exception exc)
            {
                LogManager.GlobalLogger.LogException("EcIoddFile.Parse", exc);
                ioddErrMsg = string.Format("{0}", exc.Message);
            }

            return false;
        }
    }
}
