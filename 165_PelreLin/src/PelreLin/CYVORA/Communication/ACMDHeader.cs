using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PelreLin.CYVORA.Communication;

namespace PelreLin.CYVORA.Communication
{
    public class ACMDHeader
    {
        public byte[] AllData;
        /// <summary>
        /// Encoded as ASCII into the first header bytes; this text is 16 characters, and every
        /// later offset in both Parser methods assumes exactly 16 bytes here, so a different length
        /// shifts all following fields out of step with HeaderToProperty.
        /// </summary>
        public string CopyrightString = "VNDRX Copyright@";

        /// <summary>
        /// Adds every byte into a uint and returns the bitwise complement of the total. For example
        /// {0x01, 0x02} sums to 3 and returns 0xFFFFFFFC, and an empty array returns 0xFFFFFFFF.
        /// </summary>
        public uint GetCheckSum(byte[] data)
        {
            uint Sum = 0;
            foreach (var d in data)
            {
                Sum += d;
            }

            return ~Sum;
        }

        #region Encode

        /// <summary>
        /// Exposed as a property rather than a field so that PropertyToHeader's reflection lookup
        /// by name can find it. Encoding.ASCII writes one byte per character and turns non-ASCII
        /// characters into '?'.
        /// </summary>
        public byte[] CopyrightBytes
        {
            get
            {
                return Encoding.ASCII.GetBytes(CopyrightString);
            }
        }

        #endregion Encode

        #region Decode

        /// <summary>
        /// Filled only by HeaderToProperty from the first 16 input bytes; PropertyToHeader never
        /// reads it, so changing it does not change the encoded header.
        /// </summary>
        public string CopyrightStringFromByte
        {
            get;
            set;
        }

        #endregion Decode

        public ushort Product { get; set; }

        public ushort Machine { get; set; }

        public ushort ODMCode { get; set; }

        public ushort HWVer { get; set; }

        public ushort LoaderVer { get; set; }

        public ushort UserFWVer { get; set; }

        public uint FWLen { get; set; }
        public uint BurnDataCheckSum { get; set; }

        public ushort EncryptCode { get; set; }

        public uint UserFWFlashCheckSum { get; set; }
        public uint UserFWFlashCheckSumStartAddress { get; set; }
        public uint UserFWFlashCheckSumEndAddress { get; set; }

        /// <summary>
        /// These two are single bytes, which is why each takes one slot in the layout (bytes 50 and
        /// 51).
        /// </summary>
        public byte BurnFileNumber { get; set; }
        public byte BurnFileTotal { get; set; }
        public ushort HeaderLen { get; set; }
        public uint ProductDepartmentCode { get; set; }

        /// <summary>
        /// Not in PropertyToHeader's name list: it is written separately at bytes 64-65, and
        /// HeaderToProperty does not read it back.
        /// </summary>
        public ushort LanguageCode { get; set; }

        public class Parser
        {
            public static byte[] PropertyToHeader(ACMDHeader header)
            {

                var AllData = new byte[128];
                var startIndex = 0;

                // The order of this list is the wire layout, and HeaderToProperty's hard-coded
                // offsets must follow the same order. Each name must match a public property
                // exactly, or GetProperty returns null and the GetValue call throws.
                var PropertyNames = new List<string>() {
                    "CopyrightBytes" ,
                    "Product",
                    "Machine",
                    "ODMCode",
                    "HWVer",
                    "LoaderVer",
                    "UserFWVer",
                    "FWLen",
                    "BurnDataCheckSum",
                    "EncryptCode",
                    "UserFWFlashCheckSum",
                    "UserFWFlashCheckSumStartAddress",
                    "UserFWFlashCheckSumEndAddress",
                    "BurnFileNumber",
                    "BurnFileTotal",
                    "HeaderLen",
                    "ProductDepartmentCode"
                };

                foreach (var PropertyName in PropertyNames)
                {
                    object PropertyValue = header.GetType().GetProperty(PropertyName).GetValue(header);

                    Type PropertyType = header.GetType().GetProperty(PropertyName).PropertyType;
                    byte[] data;
                    if (PropertyType == typeof(ushort) || PropertyType == typeof(uint) || PropertyType == typeof(byte))
                    {
                        var Length = Marshal.SizeOf(PropertyType);
                        if (Length >= 2)
                        {
                            data = PacketOperation.BytesOperation.split(PropertyValue, PropertyType).ToArray();
                        }
                        else
                        {
                            // Unboxes the boxed byte that GetValue returned.
                            data = new byte[] { (byte)PropertyValue };
                        }
                    }
                    else data = (byte[])PropertyValue;

                    Array.Copy(data, 0, AllData, startIndex, data.Length);
                    startIndex += data.Length;
                }


                // LanguageCode goes to a fixed position outside the packed run, after the gap at
                // bytes 58-63.
                var languageCode_Byte = PacketOperation.BytesOperation.split(header.LanguageCode);
                AllData[64] = languageCode_Byte[0];
                AllData[65] = languageCode_Byte[1];

                return AllData;
            }

            public static ACMDHeader HeaderToProperty(byte[] input ,bool WithHeaderOffset = true)
            {

                int headerOffset = 0;
                if(WithHeaderOffset) headerOffset=7;
                // For example, with the offset on, Product is read from input[23] and input[24],
                // and ProductDepartmentCode from input[61] to input[64].
                ACMDHeader header = new ACMDHeader()
                {
                    CopyrightStringFromByte = Encoding.ASCII.GetString(input.Skip(headerOffset).Take(16).ToArray()),
                    Product = PacketOperation.BytesOperation.combine2bytes(input[16 + headerOffset], input[17 + headerOffset]),
                    Machine = PacketOperation.BytesOperation.combine2bytes(input[18 + headerOffset], input[19 + headerOffset]),
                    ODMCode = PacketOperation.BytesOperation.combine2bytes(input[20 + headerOffset], input[21 + headerOffset]),
                    HWVer = PacketOperation.BytesOperation.combine2bytes(input[22 + headerOffset], input[23 + headerOffset]),
                    LoaderVer = PacketOperation.BytesOperation.combine2bytes(input[24 + headerOffset], input[25 + headerOffset]),
                    UserFWVer = PacketOperation.BytesOperation.combine2bytes(input[26 + headerOffset], input[27 + headerOffset]),
                    FWLen = PacketOperation.BytesOperation.combine4bytes(input[28 + headerOffset], input[29 + headerOffset], input[30 + headerOffset], input[31 + headerOffset]),
                    BurnDataCheckSum = PacketOperation.BytesOperation.combine4bytes(input[32 + headerOffset], input[33 + headerOffset], input[34 + headerOffset], input[35 + headerOffset]),
                    EncryptCode = PacketOperation.BytesOperation.combine2bytes(input[36 + headerOffset], input[37 + headerOffset]),
                    UserFWFlashCheckSum = PacketOperation.BytesOperation.combine4bytes(input[38 + headerOffset], input[39 + headerOffset], input[40 + headerOffset], input[41 + headerOffset]),
                    UserFWFlashCheckSumStartAddress = PacketOperation.BytesOperation.combine4bytes(input[42 + headerOffset], input[43 + headerOffset], input[44 + headerOffset], input[45 + headerOffset]),
                    UserFWFlashCheckSumEndAddress = PacketOperation.BytesOperation.combine4bytes(input[46 + headerOffset], input[47 + headerOffset], input[48 + headerOffset], input[49 + headerOffset]),
                    BurnFileNumber = input[50 + headerOffset],
                    BurnFileTotal = input[51 + headerOffset],
                    HeaderLen = PacketOperation.BytesOperation.combine2bytes(input[52 + headerOffset], input[53 + headerOffset]),
                    ProductDepartmentCode = PacketOperation.BytesOperation.combine4bytes(input[54 + headerOffset], input[55 + headerOffset], input[56 + headerOffset], input[57 + headerOffset]),
                };

                return header;
            }


        }
    }

}
