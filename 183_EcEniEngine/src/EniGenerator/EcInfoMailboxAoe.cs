/*
 * Copies the AoE mailbox data from a slave's ESI description into engine objects: three flags and
 * a list of init commands with their transitions. DeserializeXml returns null when the ESI defines
 * no AoE mailbox; otherwise it returns a new object tied to the slave configuration.
 */
using System;
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    internal class EcInfoMailboxAoe
    {
        public EcConfigSlave Configuration { get; set; }
        public bool AdsRouter { get; set; }
        public bool GenerateOwnNetId { get; set; }
        public bool InitializeOwnNetId { get; set; }
        public List<EcInfoAoeInitCommand> AoEInitCommands { get; set; }

        public EcInfoMailboxAoe(EcConfigSlave slave)
        {
            Configuration = slave;
            AoEInitCommands = new List<EcInfoAoeInitCommand>();
        }

        public static EcInfoMailboxAoe DeserializeXml(EcSerializationInfo serInfo)
        {
            // Without an AoE section the slave gets no AoE info object at all.
            if (serInfo.SlaveConfiguration.EsiInformation.Mailbox.Aoe == null)
                return null;

            var result = new EcInfoMailboxAoe(serInfo.SlaveConfiguration);
            result.AdsRouter = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Aoe.AdsRouter;
            result.GenerateOwnNetId = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Aoe.GenerateOwnNetId;
            result.InitializeOwnNetId = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Aoe.InitializeOwnNetId;
            foreach (var esiInitCmd in serInfo.SlaveConfiguration.EsiInformation.Mailbox.Aoe.AoEInitCommands)
            {
                var initCmd = new EcInfoAoeInitCommand
                    {
                        Fixed = esiInitCmd.Fixed,
                        Data = esiInitCmd.Data,
                        Comment = esiInitCmd.Comment
                    };
                foreach (var transition in esiInitCmd.Transition)
                {
                    // Each ESI transition value is cast directly to EcTransitionType, so the
                    // result relies on both enumerations using the same numeric values.
                    initCmd.Transition.Add((EcTransitionType)transition);
                }
                result.AoEInitCommands.Add(initCmd);
            }
            return result;
        }
    }

    internal class EcInfoAoeInitCommand
    {
        public bool Fixed { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// The display name is always empty and the type is always "AoE", whatever the command
        /// data.
        /// </summary>
        public string DisplayName { get { return ""; } }

        public string Type { get { return "AoE"; } }

        /// <summary>
        /// The transition list starts empty so DeserializeXml can add to it directly.
        /// </summary>
        public EcInfoAoeInitCommand()
        {
            Transition = new List<EcTransitionType>();
        }
    }
}
