using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// These information elements describe a family of devices that contain more that one node (e.g. card containers).
    /// </summary>
    internal class EcInfoSubDevice
    {
        /// <summary>
        /// Product code of the sub device.
        /// <para>Corresponds with SubDevice/ProductCode in Slave Esi if set.</para>
        /// </summary>
        public uint? ProductCode
        {
            get; set;
        }

        /// <summary>
        /// Revision number which refers to the specific device.
        /// <para>Corresponds with SubDevice/RevisionNo in Slave Esi if set.</para>
        /// </summary>
        public uint? RevisionNo
        {
            get; set;
        }

        /// <summary>
        /// Previous device this device is connected to.
        /// <para>Corresponds with SubDevice/PreviousDevice in Slave Esi if set.</para>
        /// </summary>
        public uint? PreviousDevice
        {
            get; set;
        }

        /// <summary>
        /// Port through with the PREVIOUS device this device can be reached,
        /// 0 = placed directly after the device. This information element can be used to verify the physical plausibility.
        /// <para>Corresponds with SubDevice/PreviousPortNo in Slave Esi if set.</para>
        /// </summary>
        public uint? PreviousPortNo
        {
            get; set;
        }


        #region XML_RELATED

        /// <summary>
        /// Deserializes Subdevice nodes in Esi file and instantiates EcInfoSubDevice intances for each entry.
        /// </summary>
        /// <param name="serInfo">Serialization info including references used for message reporting and logging.</param>
        /// <returns>EcInfoSubDevice list instance initialized with information found in Esi.</returns>
        public static List<EcInfoSubDevice> DeserializeXml(EcSerializationInfo serInfo)
        {
            // A missing SubDevices node yields null, not an empty list. An empty node yields an
            // empty list.
            if (serInfo.SlaveConfiguration.EsiInformation.SubDevices == null) return (null);

            List<EcInfoSubDevice> returnValue = new List<EcInfoSubDevice>();

            foreach (EcEsiInfoSubDevice entry in serInfo.SlaveConfiguration.EsiInformation.SubDevices)
            {
                // The product code, revision, previous device and previous port are taken from the ESI entry
                // here.
                EcInfoSubDevice item = new EcInfoSubDevice()
                {
                    ProductCode     = entry.ProductCode,
                    RevisionNo      = entry.RevisionNo,
                    PreviousDevice  = entry.PreviousDevice,
                    PreviousPortNo  = entry.PreviousPortNo
                };

                returnValue.Add(item);
            }

            return (returnValue);
        }

        #endregion
    }
}
