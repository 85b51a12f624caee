/*
 * Builds the init commands that read a hot-connect group slave's identification and check it
 * against the group's expected value. Update empties IdentifyInitCommands and refills it each time
 * it is called, with either two commands or one, depending on whether the slave's identification
 * address equals the AL status code register.
 */
using System;
using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    class EcDependencyHotConnect
    {
        /// <summary>
        /// Compared with the slave's identification address to choose the two-command sequence.
        /// </summary>
        private const ushort AlStatusCodeReg = 0x0134;


        public EcConfigHotConnectGroupSettings Settings { get; set; }
        public List<EcDependencyInitCommand> IdentifyInitCommands { get; private set; }

        public EcDependencyHotConnect(EcConfigHotConnectGroupSettings settings)
        {
            Settings = settings;
            IdentifyInitCommands = new List<EcDependencyInitCommand>();
        }

        public void Update()
        {
            // Clearing first keeps repeated Update calls from adding duplicates.
            IdentifyInitCommands.Clear();

            UInt16 identificationAdo = Settings.GroupSettings.SlaveSettings.Slave.Information.IdentificationAdo;
            // The device-wide retry count goes onto every command built here.
            UInt32 retries = Settings.GroupSettings.SlaveSettings.Slave.ConfigurationDevice.Settings.InitCmdsRetries;

            if (identificationAdo == AlStatusCodeReg)
            {
                // The identity request is issued before the read below.
                EcDependencyInitCommand identReqCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>(),
                    Comment = "request device identification",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EApwr,
                    Adp = 0,
                    Ado = 288,
                    Data = BitConverter.GetBytes((UInt16)0x0021),
                    DataLength = 2,
                    Cnt = 1,
                    Retries = retries
                };
                IdentifyInitCommands.Add(identReqCmd);

                // Six bytes are read; the mask compares only the chosen bits of the first byte and
                // the last two bytes, which hold the identification value low byte first (0x1234
                // gives 0x34, 0x12).
                EcDependencyInitCommand identCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>(),
                    Comment = "read hot connect identity",
                    Cmd = EcCommandType.EAprd,
                    Adp = 0,
                    Ado = 304,
                    DataLength = 6,
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { 0x21, 0x00, 0x00, 0x00, (byte)(Settings.IdentificationValue & 0xFF), (byte)(Settings.IdentificationValue >> 8) },
                        DataMask = new byte[] { 47, 0, 0, 0, 255, 255 },
                        Timeout = 5000
                    }
                };
                IdentifyInitCommands.Add(identCmd);
            }
            else
            {
                // Any other address gets a single two-byte read, with no mask, compared with the
                // value low byte first.
                EcDependencyInitCommand identCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>(),
                    Comment = "read hot connect identity",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EAprd,
                    Adp = 0,
                    Ado = identificationAdo,
                    DataLength = 2,
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { (byte)(Settings.IdentificationValue & 0xFF), (byte)(Settings.IdentificationValue >> 8) },
                        Timeout = 5000
                    }
                };
                IdentifyInitCommands.Add(identCmd);
            }
        }
    }
}
