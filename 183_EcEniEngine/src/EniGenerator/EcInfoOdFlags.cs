/*
 * Holds the flags of one OD object. InitDefaults gives a fresh Access and a PdoMapping of ENone,
 * and DeserializeXml then overlays only the fields present in the ESI flags node, leaving the
 * others unchanged.
 */
using System;
using System.Linq;

using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    internal class EcInfoOdFlags
    {
        public EcInfoOdAccess Access { get; set; }
        public EcInfoOdCategory? Category { get; set; }
        public EcInfoOdPdoMapping? PdoMapping { get; set; }
        public uint? Attribute { get; set; }
        public bool? Backup { get; set; }
        public bool? Setting { get; set; }
        public EcEsiInfoOdSdoAccess? SdoAccess { get; set; }

        // Init default access types (e.g. for construction)
        public void InitDefaults()
        {
            Access = new EcInfoOdAccess();
            PdoMapping = EcInfoOdPdoMapping.ENone;
        }

        // Deserialization from XML
        public void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdFlags flagsNode)
        {
            // Returns without changes when AssertArgument returns true for a null argument.
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && flagsNode != null,
                "DeserializeXml: serInfo or flagsNode is null!")) return;

            // Add access if present
            if (flagsNode.Access != null)
            {
                // Replaces the default Access with a new one. The casts keep numeric enum values,
                // so the ESI and generator enums must match.
                Access = new EcInfoOdAccess();
                Access.AccessFlags = (EcInfoOdAccessFlags)flagsNode.Access.AccessFlags;
                Access.ReadRestrictions = (EcInfoOdAccessRestrictions)flagsNode.Access.ReadRestrictions;
                Access.WriteRestrictions = (EcInfoOdAccessRestrictions)flagsNode.Access.WriteRestrictions;
            }

            // Absent nullable fields stay null, except PdoMapping, which keeps ENone from
            // InitDefaults.
            if (flagsNode.Category != null)
            {
                this.Category = (EcInfoOdCategory)flagsNode.Category.Value;
            }

            if (flagsNode.PdoMapping != null)
            {
                this.PdoMapping = (EcInfoOdPdoMapping)flagsNode.PdoMapping.Value;
            }

            if (flagsNode.Attribute != null)
            {
                this.Attribute = flagsNode.Attribute;
            }

            if (flagsNode.SdoAccess != null)
            {
                this.SdoAccess = flagsNode.SdoAccess;
            }

            if (flagsNode.Backup != null)
            {
                this.Backup = flagsNode.Backup;
            }

            if (flagsNode.Setting != null)
            {
                this.Setting = flagsNode.Setting;
            }
        }
    }
}
