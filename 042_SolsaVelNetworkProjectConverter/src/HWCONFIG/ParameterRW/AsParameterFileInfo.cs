/*
 * Reads a parameter CSV file into an AsParameterInfo holding a device name, a version and a list
 * of numbered parameters. Parse first checks that the file exists and that each line beginning
 * with "Param" has exactly three commas. If either check fails, it returns null and sets
 * errorMessage. Otherwise it reads the file again with CsvHelper and sorts each record by its
 * first cell.
 */
using CsvHelper;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG.ParameterRW
{
    public sealed class AsParameterFileInfo
    {
        private readonly string _filePath;

        public AsParameterFileInfo(string filePath)
        {
            _filePath = filePath;
        }

        public AsParameterInfo Parse(out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!File.Exists(_filePath))
            {
                errorMessage = Message.FileFail;
                return null;
            }

            var lines = File.ReadAllLines(_filePath);

            foreach (var item in lines)
            {
                if (item.StartsWith("Param"))
                {
                    // A valid line such as "Param12,Desc,Addr,Val" has four cells. Raw commas are
                    // counted, so a comma inside a quoted cell also counts.
                    if (item.Count(x => x == ',') != 3)
                    {
                        errorMessage = Message.FileFail;
                        return null;
                    }
                }
            }

            var value = new AsParameterInfo();
            using (StreamReader sr = new StreamReader(_filePath, Encoding.Default))
            using (var reader = new CsvReader(sr, CultureInfo.InvariantCulture, false))
            {
                var parameterList = new List<ParameterInfo.ParameterFileInformation>();
                while (reader.Read())
                {
                    if (reader[0].Equals("Device Name"))
                    {
                        value.DeviceName = reader[1];
                    }
                    else if (reader[0].Equals("Version"))
                    {
                        // The version cell must parse as an int, and any exception from int.Parse
                        // is not caught here.
                        value.Version = DataConvert.GetDdfVersionFromLast2Bytes(int.Parse(reader[1]));
                    }
                    else if (!reader[0].Equals("Parameter"))
                    {
                        // Every row other than the "Device Name", "Version" and "Parameter" rows
                        // becomes a parameter. For example, "Param12" gives ParamN 12, and the
                        // next three cells become the description, address and value.
                        var pm = new ParameterInfo.ParameterFileInformation()
                        {
                            ParamN = ushort.Parse(reader[0].Replace("Param", string.Empty)),
                            Description = reader[1],
                            Address = reader[2],
                            Value = reader[3]
                        };

                        parameterList.Add(pm);
                    }

                }

                // The list is assigned even when no parameter rows were found, so a successful
                // result never has a null ParameterList.
                value.ParameterList = parameterList;
            }

            return value;
        }

    }
}
