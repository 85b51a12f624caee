/*
 * Finds the device data folder and builds DDF file paths from a product class and product code. It
 * also creates the matching DDF object by reflection and logs failures with a "DDF: " prefix. The
 * folder is taken from a "DeviceData" directory beside the application, or else from a registry
 * value, and is cached in a static field. CreateDDFByFullProductCode ties these pieces together:
 * it fills the type-name map once, turns the class into an enum, checks that the file exists, then
 * instantiates the type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using PelreLin.DranoVel.IO;
namespace PelreLin.DranoVel.Product.DDF
{
    public static class DDFManager
    {
        //Registry
        static readonly string KEY_DEVICEDATAPATH = "DeviceDataPath";
        /// <summary>
        /// Checked first; the second registry path is read only when this one yields null.
        /// </summary>
        static readonly string REGISTRY_DEVICEDATA_PATH_64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Delta Industrial Automation";
        static readonly string REGISTRY_DEVICEDATA_PATH_32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Delta Industrial Automation";

        /// <summary>
        /// Cache for DeviceDataPath; while it stays null or empty, every get repeats the lookup.
        /// </summary>
        private static string deviceDataPath = null;
        public static string DeviceDataPath
        {
            get
            {
                if (string.IsNullOrEmpty(deviceDataPath))
                {
                    //Device Data Path (Registry)
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceData");

                    if (!System.IO.Directory.Exists(path))
                    {
                        // If neither registry value is found, path becomes null and is cached as
                        // null, so the next access retries.
                        path = (String)Registry.GetValue(REGISTRY_DEVICEDATA_PATH_64, KEY_DEVICEDATAPATH, null) ??
                                        (String)Registry.GetValue(REGISTRY_DEVICEDATA_PATH_32, KEY_DEVICEDATAPATH, null);
                    }

                    deviceDataPath = path;
                    MsgWriteToLog("Path of folder \"DeviceData\" : " + deviceDataPath);
                    return deviceDataPath;
                }

                return deviceDataPath;
            }
        }

        /// <summary>
        /// Keyed by enum value; each entry holds an assembly-qualified type name built from the
        /// enum member's name plus "Ddf".
        /// </summary>
        private static Dictionary<ProductClassCode, string> DicProdClassMappedDdfType { get; set; }    // create a temp dic as product class is not same as DDF file prefix
        private static ProductClassCode ProductClassEnum { get; set; }

        static void SetDicProdClassMappedDdfType()
        {
            // Filled only on first use; later calls keep the existing map.
            if (DicProdClassMappedDdfType == null)
            {
                DicProdClassMappedDdfType = new Dictionary<ProductClassCode, string>();

                foreach (ProductClassCode v in Enum.GetValues(typeof(ProductClassCode)))
                {
                    string description = v.ToString();
                    DicProdClassMappedDdfType.Add(v, string.Format("PelreLin.DranoVel.Product.DDF.{0}Ddf, PelreLin.DranoVel.Product.DDF", description));
                }
            }
        }

        static string GetDdfFileName(string productClass, string productCode)
        {
            // For productCode "0x1A2" and productClass "05", the split gives "1A2" and the file
            // name is "051A2.ddf"; a code with no 'x' is used whole.
            string[] infos = productCode.Split('x');
            string deviceCode = infos.Length > 1 ? infos[1] : infos[0];

            return String.Format("{0}{1}.ddf", productClass, deviceCode);
        }

        static string GetDdfFullPath(string productClass, string productCode)
        {
            return Path.Combine(DeviceDataPath, "DDF", productClass, GetDdfFileName(productClass, productCode));
        }

        public static ProductClassCode GetProductClassEnum(string productClass)
        {
            // Expects a decimal number string, so "5" becomes enum value 5; Convert.ToByte throws
            // on non-numeric text or values above 255.
            Byte enumValues = Convert.ToByte(productClass);
            ProductClassCode enumName = (ProductClassCode)Enum.ToObject(typeof(ProductClassCode), enumValues);

            return enumName;
        }


        /// <summary>
        /// Converts a name to its enum value as four hex digits, so a value of 10 gives "000A".
        /// </summary>
        public static string ProductClassCodeToString(string productClass)
        {
            //when DDF is SOLRADEX, ASDA's productclass will be written to SOLRADEX
            if (productClass == "ASDA")
            {
                productClass = "SOLRADEX";
            }

            ProductClassCode model;
            // Matching ignores case; unrecognised names fall back to Unknown's value.
            model = Enum.TryParse<ProductClassCode>(productClass, true, out model) ? model : ProductClassCode.Unknown;

            Byte vModelCode = (byte)model;

            // Convert the word to its corresponding hex code.
            string retStr = vModelCode.ToString("X4"); // X : Hexadecimal;
            return retStr;
        }

        public static string GetDeviceXMLlPath()
        {
            return Path.Combine(DeviceDataPath, "DDF", "Device.xml");
        }

        public static IDeviceDescription CreateDDFByFullProductCode(string productClass, string productCode, string ddfVersion)
        {
            SetDicProdClassMappedDdfType();

            // Stored in a shared static property that each call overwrites.
            ProductClassEnum = GetProductClassEnum(productClass);
            IDeviceDescription result = null;
            string fileFullPath = GetDdfFullPath(productClass, productCode);

            if (File.Exists(fileFullPath))
            {
                // Throws if the enum value has no map entry or the type cannot be loaded; the
                // type's constructor receives the path and version.
                result = (IDeviceDescription)Activator.CreateInstance(Type.GetType(DicProdClassMappedDdfType[ProductClassEnum]), new object[] { fileFullPath, ddfVersion });
            }
            else
            {
                MsgWriteToLog("Cannot find the file " + fileFullPath);
            }
            // Null when the file is missing.
            return result;
        }

        public static void MsgWriteToLog(string errorMessage, Exception ex = null)
        {
            errorMessage = "DDF: " + errorMessage;
            // Passes the exception on only when one is given.
            if (ex == null)
            {
                LogService.Error(errorMessage);
            }
            else
            {
                LogService.Error(errorMessage, ex);
            }
        }
    }
}
