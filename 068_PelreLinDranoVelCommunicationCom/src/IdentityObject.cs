/*
 * Identifies a device by vendor, device type, product code and revision. These four values come
 * from hex strings, numbers, another instance, or an EDS file path. GetEdsPath turns them into a
 * 32-hex-digit file name, and Set(string) reverses that for files in a "CANopen" directory. For
 * files in an "IncompleteFile" directory, Set(string) reads the values from the file through
 * EdsParser instead. IsInvalid and Equals let callers reject or match identities.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PelreLin.DranoVel.Core.IO;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class IdentityObject
    {
        public readonly uint DeltaVendorID = 0x000001DD;

        public uint VendorID { get; set; }

        public uint DeviceType { get; set; }

        public uint ProductCode { get; set; }

        public uint Revision { get; set; }

        public IdentityObject()
        {
            Reset();
        }
        /// <summary>
        /// If any string is null or empty, Set returns false and all four fields stay zero.
        /// </summary>
        public IdentityObject(string vendorID, string deviceType, string productCode, string revision)
        {
            Set(vendorID, deviceType, productCode, revision);
        }
        public IdentityObject(uint vendorID, uint deviceType, uint productCode, uint revision)
        {
            VendorID = vendorID;
            DeviceType = deviceType;
            ProductCode = productCode;
            Revision = revision;
        }
        /// <summary>
        /// Copies the four values field by field, so later changes to either instance don't affect
        /// the other.
        /// </summary>
        public IdentityObject(ref IdentityObject info)
        {
            VendorID = info.VendorID;
            DeviceType = info.DeviceType;
            ProductCode = info.ProductCode;
            Revision = info.Revision;
        }

        public void Reset()
        {
            VendorID = 0;
            DeviceType = 0;
            ProductCode = 0;
            Revision = 0;
        }

        public bool IsInvalid()
        {
            // Only vendor and device type are checked; an identity with both at zero is invalid,
            // whatever its product code and revision.
            if (VendorID == 0 && DeviceType == 0)
            {
                return true;
            }

            return false;
        }

        public string GetEdsPath(bool appendExtension)
        {
            // Each field becomes eight zero-padded uppercase hex digits, in the order vendor,
            // type, product, revision. For example, 0x1DD, 0x191, 0x10, 0x1 gives
            // "000001DD000001910000001000000001".
            string desPath = VendorID.ToString("X8") + DeviceType.ToString("X8") + ProductCode.ToString("X8") + Revision.ToString("X8");
            if (appendExtension)
            {
                desPath += ".eds";
            }
            return desPath;
        }

        public bool Set(string vendorID, string deviceType, string productCode, string revision)
        {
            if (String.IsNullOrEmpty(vendorID) || String.IsNullOrEmpty(deviceType) || String.IsNullOrEmpty(productCode) || String.IsNullOrEmpty(revision))
            {
                return false;
            }

            // NumberStyles.HexNumber accepts bare hex digits only, so a "0x" prefix or a non-hex
            // character makes uint.Parse throw a FormatException, and the fields set before it
            // keep their new values.
            VendorID = uint.Parse(vendorID, NumberStyles.HexNumber);
            DeviceType = uint.Parse(deviceType, NumberStyles.HexNumber);
            ProductCode = uint.Parse(productCode, NumberStyles.HexNumber);
            Revision = uint.Parse(revision, NumberStyles.HexNumber);
            return true;
        }

        public bool Set(uint vendorID, uint deviceType, uint productCode, uint revision)
        {
            VendorID = vendorID;
            DeviceType = deviceType;
            ProductCode = productCode;
            Revision = revision;
            return true;
        }

        public bool Set(string edsFileName)
        {
            edsFileName = edsFileName.Trim();

            // Case-sensitive search; pos marks where the 32-digit identity name produced by
            // GetEdsPath is expected to end.
            int pos = edsFileName.IndexOf(".eds");
            string dirName = new DirectoryInfo(Path.GetDirectoryName(edsFileName))?.Name;
            if (string.IsNullOrEmpty(dirName))
            {
                return false;
            }
            // The name of the file's immediate parent directory picks the decoding: the file name
            // itself for "CANopen", the file contents for "IncompleteFile". Any other directory
            // returns false without changing the fields.
            if (dirName.Equals("CANopen"))
            {
                string vendorIDString = string.Empty;
                string deviceTypeString = string.Empty;
                string productCodeString = string.Empty;
                string revisionString = string.Empty;

                // Takes the four eight-digit groups that sit just before ".eds". Fewer than 32
                // characters before the extension makes Substring throw
                // ArgumentOutOfRangeException.
                vendorIDString = edsFileName.Substring(pos - 32, 8);
                deviceTypeString = edsFileName.Substring(pos - 24, 8);
                productCodeString = edsFileName.Substring(pos - 16, 8);
                revisionString = edsFileName.Substring(pos - 8, 8);
                return Set(vendorIDString, deviceTypeString, productCodeString, revisionString);
            }
            else if (dirName.Equals("IncompleteFile"))
            {
                // Parallel lists: each key is read with the default at the same index, and
                // resultValues comes back in the same order. In CANopen, object 1000 is the device
                // type and 1018 subindices 1 to 3 are vendor ID, product code and revision, so
                // results 0 to 3 map to vendor, type, product and revision.
                List<string> keyNames = new();
                List<string> defaultValues = new();
                List<string> resultValues = new();

                keyNames.Add("1018sub1");
                defaultValues.Add("DefaultValue");

                keyNames.Add("1000");
                defaultValues.Add("DefaultValue");

                keyNames.Add("1018sub2");
                defaultValues.Add("DefaultValue");

                keyNames.Add("1018sub3");
                defaultValues.Add("DefaultValue");

                if (!EdsParser.GetInstance().ReadMultiKeyInCANopen(edsFileName, ref keyNames, ref defaultValues, ref resultValues))
                {
                    return false;
                }
                else
                {
                    uint vendorID = 0;
                    uint deviceType = 0;
                    uint productCode = 0;
                    uint revision = 0;
                    // Each value is read the same way. If it contains "0x", its first two
                    // characters are dropped and the rest is parsed as hex, so "0x1DD" gives 477.
                    // Any other non-empty text is parsed as decimal. Empty text gives 0.
                    if (resultValues[0].IndexOf("0x") > -1)
                    {
                        vendorID = uint.Parse(resultValues[0].Remove(0, 2), NumberStyles.HexNumber);
                    }
                    else if (resultValues[0].Length > 0)
                    {
                        vendorID = uint.Parse(resultValues[0]);
                    }
                    else
                    {
                        vendorID = 0;
                    }

                    if (resultValues[1].IndexOf("0x") > -1)
                    {
                        deviceType = uint.Parse(resultValues[1].Remove(0, 2), NumberStyles.HexNumber);
                    }
                    else if (resultValues[1].Length > 0)
                    {
                        deviceType = uint.Parse(resultValues[1]);
                    }
                    else
                    {
                        deviceType = 0;
                    }

                    if (resultValues[2].IndexOf("0x") > -1)
                    {
                        productCode = uint.Parse(resultValues[2].Remove(0, 2), NumberStyles.HexNumber);
                    }
                    else if (resultValues[2].Length > 0)
                    {
                        productCode = uint.Parse(resultValues[2]);
                    }
                    else
                    {
                        productCode = 0;
                    }

                    if (resultValues[3].IndexOf("0x") > -1)
                    {
                        revision = uint.Parse(resultValues[3].Remove(0, 2), NumberStyles.HexNumber);
                    }
                    else if (resultValues[3].Length > 0)
                    {
                        revision = uint.Parse(resultValues[3]);
                    }
                    else
                    {
                        revision = 0;
                    }

                    return Set(vendorID, deviceType, productCode, revision);
                }
            }

            return false;
        }

        /// <summary>
        /// A null argument counts as equal; otherwise all four fields must match.
        /// </summary>
        public bool Equals(IdentityObject info)
        {
            bool isEqual = true;
            if (info != null)
            {
                if (DeviceType != info.DeviceType || ProductCode != info.ProductCode || Revision != info.Revision || VendorID != info.VendorID)
                {
                    isEqual = false;
                }
            }
            return isEqual;
        }

    }
}
