/*
 * Holds a slot's PDO lists, CoE init commands and profile, with a counter field and an optional
 * snapshot of the original data. EcConfigSlotDataOrg.Create deep-copies these, so later edits to
 * the slot data leave the snapshot unchanged.
 */
using System.Collections.Generic;
using System.Linq;

using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    class EcConfigSlotData
    {
        #region Nested types
        #endregion

        #region Constructors

        #endregion

        #region Properties
        public List<EcInfoPdo> OutputPdos { get; set; }
        public List<EcInfoPdo> InputPdos { get; set; }
        public List<EcInfoCoeInitCommand> CoEInitCommands { get; set; }
        public EcEsiInfoProfile Profile { get; set; }

        /// <summary>
        /// Plain public field; nothing shown here increments or reads it.
        /// </summary>
        public uint ReferenceCounter;
        public EcConfigSlotDataOrg OrgData { get; set; }
        #endregion

        #region Public methods

        #region Serialization

        #endregion

        #endregion
    }

    class EcConfigSlotDataOrg // to be saved for grouping purpose
    {
        /// <summary>
        /// Clones each PDO and init command and deep-copies the profile. All three lists must be
        /// non-null, because Select throws on a null source, while a null profile simply stays
        /// null.
        /// </summary>
        public static EcConfigSlotDataOrg Create(EcConfigSlotData data)
        {
            return new EcConfigSlotDataOrg
            {
                InputPdos = data.InputPdos.Select(p => p.Clone()).ToList(),
                OutputPdos = data.OutputPdos.Select(p => p.Clone()).ToList(),

                CoEInitCommands = data.CoEInitCommands.Select(p => p.Clone()).ToList(),
                Profile = data.Profile != null ? data.Profile.DepthCopy() : null
            };
        }

        #region Properties

        public List<EcInfoPdo> OutputPdos { get; set; }
        public List<EcInfoPdo> InputPdos { get; set; }
        public List<EcInfoCoeInitCommand> CoEInitCommands { get; set; }
        public EcEsiInfoProfile Profile { get; set; }

        #endregion

    }
}
