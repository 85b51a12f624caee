/*
 * Describes one slave device by name, vendor ID and product code, with customized settings keyed
 * by revision number in ascending order. A device can be built from scratch, or derived from
 * another device with an extended inherit path. It can also be a placeholder that keeps the ESI
 * original and has no settings. GetSettingOfNearestPreviousRevision picks the setting for a
 * requested revision. It falls back to the closest lower revision that has one.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class SlaveDevice : ISlaveDevice, IEsiDeviceOverwritable, InheritableRestriction
    {
        /// <summary>
        /// Derives a device from basedDevice by copying the base's inherit path and appending
        /// basePath, so each level of derivation adds one entry. Every revision setting is cloned.
        /// UseOriginalSettingOfEsi is carried over only when the base is a SlaveDevice; otherwise
        /// it is false.
        /// </summary>
        public SlaveDevice(ISlaveDevice basedDevice, string basePath)
        {
            Inherited = true;
            var inherPath = basedDevice.InheritPath.ToList();
            inherPath.Add(basePath);
            InheritPath = inherPath;
            Name = basedDevice.Name;
            VendorId = basedDevice.VendorId;
            ProductCode = basedDevice.ProductCode;
            // The sorted dictionary keeps revisions in ascending order, which RevisionNumbers and
            // the binary search in GetSettingOfNearestPreviousRevision rely on.
            CustomizedSettingByRevision = new SortedDictionary<uint, IDeviceCustomizedSetting>();
            foreach (var def in basedDevice.CustomizedSettingByRevision)
            {
                var setting = def.Value.Clone();
                CustomizedSettingByRevision.Add(def.Key, def.Value.Clone());
            }
            IsCANopenBuilderMotionVisibleDevice = basedDevice.IsCANopenBuilderMotionVisibleDevice;
            UseOriginalSettingOfEsi = (basedDevice as SlaveDevice)?.UseOriginalSettingOfEsi ?? false;
            // MinRevision is the smallest revision key. With no settings it stays 0.
            if (CustomizedSettingByRevision.Any())
            {
                MinRevision = CustomizedSettingByRevision.Keys.Min();
            }
        }

        public SlaveDevice(string name, uint vendorID, uint productCode, IDictionary<uint, IDeviceCustomizedSetting> settingForRevisions, bool isCANopenBuilderMotionVisibleDevice)
        {
            InheritPath = Enumerable.Empty<string>();
            Name = name;
            VendorId = vendorID;
            ProductCode = productCode;
            CustomizedSettingByRevision = new SortedDictionary<uint, IDeviceCustomizedSetting>();
            foreach (var def in settingForRevisions)
            {
                var setting = def.Value.Clone();
                CustomizedSettingByRevision.Add(def.Key, def.Value.Clone());
            }
            IsCANopenBuilderMotionVisibleDevice = isCANopenBuilderMotionVisibleDevice;
            if (CustomizedSettingByRevision.Any())
            {
                MinRevision = CustomizedSettingByRevision.Keys.Min();
            }
        }

        /// <summary>
        /// Accepts only true for useOriginalSettingOfEsi and throws ArgumentOutOfRangeException
        /// otherwise. The device gets no revision settings and MinRevision 0.
        /// </summary>
        private SlaveDevice(string name, uint vendorID, uint productCode, bool useOriginalSettingOfEsi)
        {
            if (!useOriginalSettingOfEsi)
            {
                throw new ArgumentOutOfRangeException();
            }
            InheritPath = Enumerable.Empty<string>();
            UseOriginalSettingOfEsi = true;
            Name = name;
            VendorId = vendorID;
            ProductCode = productCode;
            CustomizedSettingByRevision = new SortedDictionary<uint, IDeviceCustomizedSetting>();
            MinRevision = 0;
        }

        public bool Inherited { get; }

        public IEnumerable<string> InheritPath { get; }

        public bool UseOriginalSettingOfEsi { get; }

        public string Name { get; }

        public uint VendorId { get; }

        public uint ProductCode { get; }

        public uint MinRevision { get; }
        public bool IsCANopenBuilderMotionVisibleDevice { get; }

        public IEnumerable<uint> RevisionNumbers { get { return CustomizedSettingByRevision.Keys; } }

        public IDictionary<uint, IDeviceCustomizedSetting> CustomizedSettingByRevision { get; }

        /// <summary>
        /// No constructor sets this, so it starts false.
        /// </summary>
        public bool IsValid { get; set; }

        public static ISlaveDevice GenerateDeviceSettingWithoutOverwriteSetting(string name, uint vendorID, uint productCode)
        {
            return new SlaveDevice(name, vendorID, productCode, true);
        }

        /// <summary>
        /// An exact key is returned directly. Otherwise BinarySearch on the ascending key list
        /// returns the bitwise complement of the insertion point, and one less gives the nearest
        /// lower revision. With keys {2, 5, 9}, revision 7 gives ~2, so index 1 and key 5. Revision
        /// 12 gives index 2 and key 9, while revision 1 gives index -1 and a failure. An empty
        /// dictionary also fails.
        /// </summary>
        public MyResult<IDeviceCustomizedSetting> GetSettingOfNearestPreviousRevision(uint revision)
        {
            if (CustomizedSettingByRevision.ContainsKey(revision))
            {
                return MyResult<IDeviceCustomizedSetting>.OK(CustomizedSettingByRevision[revision]);
            }
            var revisionNumbers = CustomizedSettingByRevision.Keys.ToList();
            var idx = revisionNumbers.BinarySearch(revision);
            if (idx < 0)
            {
                idx = ~idx - 1;
            }
            if (idx < 0)
            {
                return MyResult<IDeviceCustomizedSetting>.Failure("fw version too old to support EtherCat");
            }
            return MyResult<IDeviceCustomizedSetting>.OK(CustomizedSettingByRevision[revisionNumbers[idx]]);
        }
    }
}
