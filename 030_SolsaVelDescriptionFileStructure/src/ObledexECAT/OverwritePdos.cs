/*
 * Collects the PDO overwrites of one mapping direction for a device, with flags for keeping the
 * ESI original and for read-only use. The three constructors cover three cases: keeping the
 * original, an explicit PDO list, and copying. Clone uses the copying constructor.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class OverwritePdos : IOverwritePdos, System.ICloneable, IEsiDeviceOverwritable
    {
        /// <summary>
        /// The PDO list starts empty. When the ESI original is not used, isReadonly is ignored and
        /// the result is read-only.
        /// </summary>
        public OverwritePdos(PdoMappingType mappingType, bool useOriginalSettingOfEsi, bool isReadonly)
        {
            MappingType = mappingType;
            PdoSettings = new List<OverwritePdo>();
            if (!useOriginalSettingOfEsi)
            {
                IsReadonly = true;
                UseOriginalSettingOfEsi = false;
                return;
            }
            IsReadonly = isReadonly;
            UseOriginalSettingOfEsi = useOriginalSettingOfEsi;
        }

        /// <summary>
        /// Each given PDO is cloned into the list, so later changes to the caller's PDOs do not
        /// affect this object.
        /// </summary>
        public OverwritePdos(PdoMappingType mappingType, IEnumerable<OverwritePdo> overwritePdos, bool isReadonly)
        {
            IsReadonly = isReadonly;
            UseOriginalSettingOfEsi = false;
            MappingType = mappingType;
            List<OverwritePdo> list = new List<OverwritePdo>();
            PdoSettings = list;
            foreach (OverwritePdo pdo in overwritePdos)
            {
                list.Add((OverwritePdo)pdo.Clone());
            }
        }

        public OverwritePdos(OverwritePdos pdos)
        {
            IsReadonly = pdos.IsReadonly;
            UseOriginalSettingOfEsi = pdos.UseOriginalSettingOfEsi;
            MappingType = pdos.MappingType;
            List<OverwritePdo> list = new List<OverwritePdo>();
            PdoSettings = list;
            // A setting that keeps the ESI original has no PDO list of its own. The copy therefore
            // leaves its list empty even if the source held entries.
            if (UseOriginalSettingOfEsi)
            {
                return;
            }
            foreach (IOverwritePdo pdo in pdos.PdoSettings)
            {
                list.Add((OverwritePdo)pdo.Clone());
            }
        }

        public bool UseOriginalSettingOfEsi { get; }

        public bool IsReadonly { get; }

        public IEnumerable<IOverwritePdo> PdoSettings { get; }

        public PdoMappingType MappingType { get; }

        public object Clone()
        {
            return new OverwritePdos(this);
        }
    }
}
