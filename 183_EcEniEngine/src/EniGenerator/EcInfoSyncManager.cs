using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Enumeration describing sync manager types.
    /// </summary>
    internal enum EcSyncManagerType
    {
        /// <summary>
        /// The numeric values match the ESI sync manager type numbers, because DeserializeXml casts
        /// the ESI value directly to this enum.
        /// </summary>
        EMboxOut    = 0,

        EMboxIn     = 1,

        EOutputs    = 2,

        EInputs     = 3,

        EUndefined  = 4
    }

    /// <summary>
    /// Extends <see cref="EcSyncManagerType"/> enumeration with methods to retrieve arbitrary information about its entries.
    /// </summary>
    internal static class EcSyncManagerTypeHelper
    {
        /// <summary>
        /// Gets a human readable name of type.
        /// </summary>
        public static string GetName(this EcSyncManagerType input)
        {
            switch (input)
            {
                case EcSyncManagerType.EMboxOut: return ("EMboxOut");
                case EcSyncManagerType.EMboxIn: return ("EMboxIn");
                case EcSyncManagerType.EOutputs: return ("EOutputs");
                case EcSyncManagerType.EInputs: return ("EInputs");
            }

            // Any value outside the four defined types, including out-of-range casts, is named
            // "EUndefined".
            return ("EUndefined");
        }
    }

    /// <summary>
    /// Sync manager information container.
    /// </summary>
    internal class EcInfoSyncManager
    {
        /// <summary>
        /// Sync Manager type ("Number" in ESI).
        /// <para>Corresponds with "Number" in Slave Esi in SyncManager node.</para>
        /// </summary>
        public EcSyncManagerType Type
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "MinSize" in Slave Esi in SyncManager node if set. 
        /// Used only for Mailbox SyncManagers! If not set, Sm define a buffered one!
        /// </summary>
        public uint? MinSize
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "MaxSize" in Slave Esi in SyncManager node if set.
        /// </summary>
        public uint? MaxSize
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "DefaultSize" in Slave Esi in SyncManager node if set. 
        /// Used only for Pdo SyncManagers where region is not set as Mailbox!
        /// </summary>
        public uint? DefaultSize
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "StartAddress" in Slave Esi in SyncManager node.
        /// </summary>
        public uint StartAddress
        {
            get; set;
        }

        /// <summary>
        /// The control byte values from 0x804-0x84F (0.1 see ESC spec sec 2.3)!
        /// <para>Corresponds with "ControlByte" in Slave Esi in SyncManager node.</para>
        /// </summary>
        public byte ControlByte
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Enable" in Slave Esi in SyncManager node if set.
        /// </summary>
        public bool? Enable
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Virtual" in Slave Esi in SyncManager node if set and if enabled.
        /// </summary>
        public bool? Virtual
        {
            get; set;
        }

        /// <summary>
        /// -RATIONALE: This flag is used to avoid duplicate creation of Sm entries!
        /// </summary>
        public bool OpOnly
        {
            get; set;
        }


        /// <summary>
        /// Looks up the first entry in a list of EcInfoSyncManager objects that matches the EcSyncManagerType.
        /// </summary>
        /// <param name="smList">List of sync manager entries to look up.</param>
        /// <param name="type">The sync manager type to look up.</param>
        /// <returns>The first index of matching EcInfoSyncManager instance.</returns>
        public static int LookupFirstOf(List<EcInfoSyncManager> smList, EcSyncManagerType type)
        {
            if (smList == null)
            {
                return (-1);
            }

            // The returned index counts null entries too, so it is a direct index into smList. -1
            // means a null list or no match.
            int returnValue = 0;
            foreach (var entry in smList)
            {
                if ((entry != null) && (entry.Type == type))
                {
                    return (returnValue);
                }
                returnValue++;
            }

            return (-1);
        }

        /// <summary>
        /// Convenience method to get Identifying string.
        /// </summary>
        public override string ToString()
        {
            return (Type.ToString() + ", En " + Enable.ToString());
        }


        #region XML_RELATED

        /// <summary>
        /// Deserializes SyncManager nodes in Esi file and instantiates EcInfoSyncManager intances for each entry.
        /// </summary>
        /// <param name="serInfo">Serialization info including references used for message reporting and logging.</param>
        /// <returns>EcInfoSyncManager list instance initialized with information found in Esi.</returns>
        internal static List<EcInfoSyncManager> DeserializeXml(EcSerializationInfo serInfo)
        {
            // Unlike the other deserializers, this one returns an empty list, never null, when the
            // ESI has no SyncManagers node.
            List<EcInfoSyncManager> returnValue = new List<EcInfoSyncManager>();

            if (serInfo.SlaveConfiguration.EsiInformation.SyncManagers == null) return (returnValue);

            foreach (EcEsiInfoSyncManager entry in serInfo.SlaveConfiguration.EsiInformation.SyncManagers)
            {
                EcInfoSyncManager item = new EcInfoSyncManager()
                {
                    Type            = (EcSyncManagerType)entry.Type,
                    MinSize         = entry.MinSize,
                    MaxSize         = entry.MaxSize,
                    DefaultSize     = entry.DefaultSize,
                    StartAddress    = entry.StartAddress,
                    ControlByte     = entry.ControlByte,
                    Enable          = entry.Enable,
                    Virtual         = entry.Virtual,
                    OpOnly          = entry.OpOnly
                };

                returnValue.Add(item);
            }

            return (returnValue);
        }

        #endregion

        /// <summary>
        /// If running slave with mailbox communication then adapt control byte accordingly.
        /// </summary>
        /// <param name="slave">Slave configuration instance used to get information about sync manager modes.</param>
        /// <param name="info">Sync manager information instance used to retrieve original sm control byte.</param>
        /// <returns>Control byte to be used for the sync manager.</returns>
        public static byte GetControlByte(EcConfigSlave slave, EcInfoSyncManager info)
        {
            // Only process data sync managers (inputs and outputs) are adjusted. Mailbox sync
            // managers always keep their ESI control byte.
            bool outOrInSm = 
                (info.Type == EcSyncManagerType.EInputs) 
                || (info.Type == EcSyncManagerType.EOutputs);

            // EcInfoSyncManager.ControlByte was get from esi: if slave is not in mailbox mode (e.g. for bufferd mode 
            // EtherCat master handles sm mode) we need to clear these SM control byte flag to move slave
            // to pre-operational state and switch slave to eMailbox mode

            // the master always cheks the sync config before going into pre-op. so we have to change the control 
            // registers before going into that state.
            // instead of uploading params to AL registers we can hardcode this here ...

            if (outOrInSm && slave.Settings.SyncManagerMode == EcEniSlaveSettings.SyncManagerModes.EBuffered)
            {
                // mode Buffered ...
                // clear Mailbox flag in sm control bite (=> PDO/OP mode)
                return (info.ControlByte &= 0xFD);
            }
            else if (outOrInSm && slave.Settings.SyncManagerMode == EcEniSlaveSettings.SyncManagerModes.EMailbox)
            {
                // mode Mailbox ...
                // set Mailbox flag in sm control bite
                return (info.ControlByte |= 0x02);
            }
            else
            {
                return (info.ControlByte);
            }
        }
    }
}
