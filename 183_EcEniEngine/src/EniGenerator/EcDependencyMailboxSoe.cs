/*
 * Builds the SoE init commands for one slave. Update clears SoEInitCommands, then appends in
 * order: a telegram-type write for each channel, one IDN list write for each non-fixed input PDO
 * and then each non-fixed output PDO, and finally the user commands from settings. IDNs 1 and 2
 * among the user commands get the device cycle time. All of them are write requests of the value
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// SoE dependency
    /// </summary>
    internal class EcDependencyMailboxSoe
    {
        // parameter set includes all idns from 28672..32767
        public const ushort ParameterSetMask = 0x7000;

        public EcInfoMailboxSoe Information { get; set; }

        public List<EcDependencySoeInitCommand> SoEInitCommands { get; set; }

        public EcDependencyMailboxSoe(EcInfoMailboxSoe info)
        {
            Information = info;
            SoEInitCommands = new List<EcDependencySoeInitCommand>();
        }

        public void Update()
        {
            var settings = Information.Configuration.Settings;

            // Clearing first makes repeated Update calls replace the list instead of appending
            // duplicates.
            SoEInitCommands.Clear();

            GenerateCommonInitCmds();
            GenerateInitCmdForPdos(SoEInitCommands, settings.InputPdos);
            GenerateInitCmdForPdos(SoEInitCommands, settings.OutputPdos);


            // add soe commands from settings
            if (settings.SoEInitCommands != null)
            {
                foreach (var soeInitCmd in settings.SoEInitCommands)
                {
                    var soeInitDependency = new EcDependencySoeInitCommand(soeInitCmd)
                    {
                        OpCode = EcSoeOpCode.EWriteReq,
                        Elements = EcSoeElementFlags.EValue,
                    };

                    // idn 1 and 2 get the configured cycle time
                    if (soeInitCmd.Idn == 0x0001 || soeInitCmd.Idn == 0x0002)
                    {
                        // The cycle time is cut to its low 16 bits and stored low byte first, so
                        // 1000 µs gives E8 03.
                        uint cycleTimeUs = Information.Configuration.ConfigurationDevice.CycleTimeUs;
                        soeInitCmd.Data = new byte[]
                        {
                            (byte)(cycleTimeUs),
                            (byte)(cycleTimeUs >> 8),
                        };
                    }

                    SoEInitCommands.Add(soeInitDependency);
                }
            }
        }


        /// <summary>
        /// Generates commands that need to be configured always.
        /// </summary>
        private void GenerateCommonInitCmds()
        {
            // Each channel from 0 to ChannelCount-1 gets IDN 0x000F written with bytes 07 00. A
            // ChannelCount of 0 produces none.
            for (uint chn = 0; chn < Information.ChannelCount; chn ++)
            {
                // init telegram type
                var soeInitCmd = new EcInfoSoeInitCommand()
                {
                    Chn = chn,
                    Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                    Idn = 0x000f,
                    Data = new byte[] { 0x07, 0x00 },
                    Comment = "Telegram type",
                    Fixed = true
                };

                var soeInitDependency = new EcDependencySoeInitCommand(soeInitCmd)
                {
                    Fixed = true,
                    Timeout = Information.Configuration.Settings.MailboxAccessTimout,
                    OpCode = EcSoeOpCode.EWriteReq,
                    Elements = EcSoeElementFlags.EValue
                };
                SoEInitCommands.Add(soeInitDependency);
            }
        }


        private void GenerateInitCmdForPdoConfiguration(List<EcDependencySoeInitCommand> pdoInitCmds, EcInfoPdo pdo)
        {
            // The PDO index carries the channel in bits 12 to 14 and the IDN in the remaining
            // bits. For example, 0x1010 gives IDN 0x0010 on channel 1.
            ushort idn = (ushort)(pdo.Index & ~ParameterSetMask);
            byte chn = (byte)((pdo.Index & ParameterSetMask) >> 12);

            // Entries with IDN 0x87 (output PDOs) or 0x86 (other PDOs) are left out of the list,
            // and the sizes below count only the kept entries.
            ushort skipIdn = pdo.Type == EcPdoType.EOutput ? (ushort)0x87 : (ushort)0x86;

            uint entryCount = (uint) pdo.PdoEntries.Count(entry => entry.Index != skipIdn);
            uint cmdDataSize = 4 + entryCount * 2;
            
            var soeInitCmd = new EcInfoSoeInitCommand()
            {
                Chn = chn,
                Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                Idn = idn,
                Data = new byte[cmdDataSize],
                Comment = pdo.Type == EcPdoType.EOutput ? "AT list" : "MDT list",
                Fixed = true
            };

            var soeInitDependency = new EcDependencySoeInitCommand(soeInitCmd)
            {
                Fixed = true,
                Timeout = Information.Configuration.Settings.MailboxAccessTimout,
                OpCode = EcSoeOpCode.EWriteReq,
                Elements = EcSoeElementFlags.EValue,
            };
            pdoInitCmds.Add(soeInitDependency);

            // reserved
            ushort allElementSize = (ushort)(entryCount * 2);
            // The first two bytes hold the list length in bytes, low byte first. For example, 3
            // entries with one skipped give entryCount 2, a length of 4 and an 8-byte payload.
            soeInitCmd.Data[0] = (byte)allElementSize;
            soeInitCmd.Data[1] = (byte)(allElementSize >> 8);

            // master expects the used element byte size to be identical to the allowed element byte size
            soeInitCmd.Data[2] = soeInitCmd.Data[0];
            soeInitCmd.Data[3] = soeInitCmd.Data[1];

            uint index = 0;
            foreach (var pdoEntry in pdo.PdoEntries)
            {
                // skip skipIdn
                if (pdoEntry.Index == skipIdn)
                    continue;

                // Each kept IDN is written as 2 bytes, low byte first, starting at offset 4. index
                // counts only kept entries, so skipped ones leave no gaps.
                soeInitCmd.Data[(index * 2) + 4] = (byte)(pdoEntry.Index);
                soeInitCmd.Data[(index * 2) + 5] = (byte)(pdoEntry.Index >> 8);
                index++;
            }
        }

        private void GenerateInitCmdForPdos(List<EcDependencySoeInitCommand> pdoInitCmds, IEnumerable<EcInfoPdo> pdoList)
        {
            foreach (var pdo in pdoList)
            {
                // Fixed PDOs keep the list the device defines; only configurable ones produce a
                // write.
                if (pdo.Fixed)
                    continue;

                GenerateInitCmdForPdoConfiguration(pdoInitCmds, pdo);
            }
        }
    }
}
