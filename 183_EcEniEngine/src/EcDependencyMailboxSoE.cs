/*
 * Builds the list of SoE init commands for one slave before its configuration is saved, and writes
 * them as an SoE XML element. Update must run before GenerateXml because it rebuilds
 * SoEInitCommands from scratch. It adds one telegram type command per channel, then one
 * configuration command per non-fixed input and output PDO, then the commands from the slave
 * settings. The values come from Information.Configuration: the slave settings supply timeouts,
 * PDOs and extra commands, and the device settings supply the cycle time.
 */
#region Header

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

#endregion Header

namespace EcEniEngine
{
    /// <summary>Slave configuration entry</summary>
    internal class EcDependencyMailboxSoE
    {
        // Public properties

        /// <summary>Information object of this object</summary>
        public EcInfoMailboxSoE Information { get; set; }

        #region Element SoE

        /// <summary>SoE init commands</summary>
        public List<EcDependencySoEInitCommand> SoEInitCommands { get; set; }

        /// <summary>Parameter set mask</summary>
        public const UInt16 ParameterSetMask = 0x7000;

        #endregion Element SoE

        /// <summary>Constructor</summary>
        /// <param name="info">Information object of this object</param>
        public EcDependencyMailboxSoE(EcInfoMailboxSoE info)
        {
            Information = info;
            SoEInitCommands = new List<EcDependencySoEInitCommand>();
        }

        /// <summary>Prepare saving of configuration</summary>
        public void Update()
        {
            EcConfigSlaveSettings slaveSettings = Information.Configuration.Settings;
            // Clearing first keeps repeated Update calls from piling up duplicate commands.
            SoEInitCommands.Clear();
            GenerateCommonInitCmds();
            GenerateInitCmdForPdos(SoEInitCommands, slaveSettings.InputPdos);
            GenerateInitCmdForPdos(SoEInitCommands, slaveSettings.OutputPdos);

            if (slaveSettings.SoEInitCommands != null)
            {
                foreach (EcInfoSoEInitCommand infoInitCmd in slaveSettings.SoEInitCommands)
                {
                    EcDependencySoEInitCommand initCmd = new EcDependencySoEInitCommand(infoInitCmd)
                    {
                        OpCode = EcSoeOpCode.EWriteReq,
                        Elements = EcSoeElementFlags.EValue,
                    };
                    // For IDN 1 or 2 the data becomes the cycle time as two little-endian bytes,
                    // so 1000 µs (0x03E8) becomes {0xE8, 0x03}. Higher bytes are dropped, and the
                    // new array replaces the data on the settings' own command object.
                    if ((infoInitCmd.Idn == 1) || (infoInitCmd.Idn == 2))
                    {
                        UInt32 cycleTimeUs = Information.Configuration.ConfigurationDevice.Settings.CycleTimeUs;
                        infoInitCmd.Data = new[] { (Byte)cycleTimeUs, (Byte)(cycleTimeUs >> 8) };
                    }

                    SoEInitCommands.Add(initCmd);
                }
            }
        }

        /// <summary>Generate common (standard) SoE setup commands</summary>
        void GenerateCommonInitCmds()
        {
            // DriveNo
            for (UInt32 iChannel = 0; iChannel < Information.ChannelCount; iChannel++)
            {
                // "Norm" Telegram type
                EcInfoSoEInitCommand marsTelegramTypeCmd = new EcInfoSoEInitCommand();
                // One command per channel, each with IDN 15 and data {7, 0} on the EPs transition;
                // a ChannelCount of 0 adds none.
                marsTelegramTypeCmd.Chn = iChannel;
                marsTelegramTypeCmd.Transition = new List<EcTransitionType> { EcTransitionType.EPs };
                marsTelegramTypeCmd.Idn = 15;
                marsTelegramTypeCmd.Data = new Byte[] { 7, 0 };
                marsTelegramTypeCmd.Comment = "Telegram type";
                marsTelegramTypeCmd.Fixed = true;
                EcDependencySoEInitCommand marsTelegramTypeCmdInit = new EcDependencySoEInitCommand(marsTelegramTypeCmd)
                {
                    Fixed = true,
                    Timeout = Information.Configuration.Settings.MailboxAccessTimout,
                    OpCode = EcSoeOpCode.EWriteReq,
                    Elements = EcSoeElementFlags.EValue,
                };

                SoEInitCommands.Add(marsTelegramTypeCmdInit);
            }
        }

        void GenerateInitCmdForPdoConfiguration(List<EcDependencySoEInitCommand> pdoInitCmds, EcInfoPdo pdo)
        {
            // The mask 0x7000 splits the PDO index: XOR with 0xFFFF gives 0x8FFF for the IDN, and
            // bits 12 to 14 give the channel. Index 0x2010 yields IDN 0x0010 and channel 2.
            UInt16 idn = (UInt16)(pdo.Index & (EcDependencyMailboxSoE.ParameterSetMask ^ 0xFFFF));
            Byte chn = (Byte)((pdo.Index & EcDependencyMailboxSoE.ParameterSetMask) >> 12);

            // Entries whose index equals 135 for an input PDO, or 134 for an output PDO, are left
            // out of both the count and the data.
            UInt16 skipIdn = (pdo.Type == EcPdoType.EInput ? (UInt16)135 : (UInt16)134);

            UInt32 pdoEntryCount = (UInt32)pdo.PdoEntries.Count((entry) => { return entry.Index != skipIdn; });
            // The layout is a 2-byte count, a 2-byte length, then 2 bytes per entry. Three kept
            // entries give 4 + 3 * 2 = 10 bytes.
            UInt32 dataLen = 4 + (pdoEntryCount * 2);

            EcInfoSoEInitCommand infoInitCmd = new EcInfoSoEInitCommand
            {
                Chn = chn,
                Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                Idn = idn,
                Data = new Byte[dataLen],
                Comment = (pdo.Type == EcPdoType.EInput ? "AT list" : "MDT list"),
                Fixed = true,
            };
            EcDependencySoEInitCommand initCmd = new EcDependencySoEInitCommand(infoInitCmd)
            {
                Fixed = true,
                Timeout = Information.Configuration.Settings.MailboxAccessTimout,
                OpCode = EcSoeOpCode.EWriteReq,
                Elements = EcSoeElementFlags.EValue,
            };

            // The command is added before its data is filled; this works because the data array is
            // filled in place through infoInitCmd, which the command holds.
            pdoInitCmds.Add(initCmd);

            // Prepare number of entries
            UInt16 count = (UInt16)(pdoEntryCount * 2);

            // The count is a byte count, two per entry: three entries give 6, stored as Data[0]=6,
            // Data[1]=0.
            infoInitCmd.Data[0] = (Byte)count;
            infoInitCmd.Data[1] = (Byte)(count >> 8);

            // Prepare data length (identical to number of entries!)
            infoInitCmd.Data[2] = infoInitCmd.Data[0];
            infoInitCmd.Data[3] = infoInitCmd.Data[1];

            UInt32 iEntry = 0;
            foreach (EcInfoPdoEntry entry in pdo.PdoEntries)
            {
                if (entry.Index != skipIdn)
                {
                    // Each kept entry index goes in little-endian from offset 4, in the PDO's
                    // entry order.
                    infoInitCmd.Data[(iEntry * 2) + 4] = (Byte)(entry.Index);
                    infoInitCmd.Data[(iEntry * 2) + 5] = (Byte)(entry.Index >> 8);
                    iEntry++;
                }
            }
        }

        /// <summary>Process a list of globally defined PDOs and generete according commands</summary>
        /// <param name="pdoInitCmds">list of init commands to fill</param>
        /// <param name="pdoList">list with pdos</param>
        void GenerateInitCmdForPdos(List<EcDependencySoEInitCommand> pdoInitCmds, IEnumerable<EcInfoPdo> pdoList)
        {
            foreach (EcInfoPdo pdo in pdoList)
            {
                // Fixed PDOs get no configuration command.
                if (!pdo.Fixed)
                {
                    GenerateInitCmdForPdoConfiguration(pdoInitCmds, pdo);
                }
            }
        }

        /// <summary>Serialize to Xml</summary>
        /// <param name="writer">Xml writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            // With no commands, nothing is written, not even an empty SoE element.
            if (SoEInitCommands == null || SoEInitCommands.Count == 0)
            {
                return;
            }
            writer.WriteStartElement("SoE");

            if (SoEInitCommands != null)
            {
                if (SoEInitCommands.Count > 0)
                {
                    writer.WriteStartElement("InitCmds");
                }

                foreach (EcDependencySoEInitCommand initCmd in SoEInitCommands)
                {
                    initCmd.GenerateXml(writer);
                }

                if (SoEInitCommands.Count > 0)
                {
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
    }
}
