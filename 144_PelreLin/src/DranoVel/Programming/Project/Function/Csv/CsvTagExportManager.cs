/*
 * Turns variable work sheets into six-column CSV text (class, identifier, address, type, initial
 * value, comment) and writes it to a file with Encoding.Default. The AddressManager given at
 * construction decides which addresses are kept, and rejected ones become empty fields. Type,
 * initial value and comment pass through StringUtility.PreProcessEscape, while class, name and
 * address are written as they are. Both ToCsvFile overloads return false only when the file write
 * throws; exceptions raised while the text is being built are not caught.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Csv
{
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.Utility.Function;
    using PelreLin.DranoVel.Tag;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class CsvTagExportManager
    {
        /// <summary>
        /// The reference to the address manager
        /// </summary>
        private AddressManager addressManager;

        /// <summary>
        /// Indicates if the csv file contains the Variable Name and/or the Variable Comment
        /// </summary>
        private bool canSupportVarSubCmt;

        /// <summary>
        /// The manager is stored as given and is called once for every exported row, so a null
        /// manager throws on the first variable.
        /// </summary>
        public CsvTagExportManager(AddressManager addressManager)
        {
            this.addressManager = addressManager;
        }

        /// <summary>
        /// Indicates if the file contains the Variable Comment
        /// </summary>
        public bool CanSupportVarSubCmt
        {
            get
            {
                return this.canSupportVarSubCmt;
            }

            set
            {
                this.canSupportVarSubCmt = value;
            }
        }

        /// <summary>
        /// Exports the data sheets to a csv file.
        /// Follows this format:
        /// Class, Identifiers, Address, Type, Initial_Value, Comment
        /// VAR_INPUT_RETAIN, v53, DW000.1, BOOL, FALSE, abcd
        /// VAR_PERSISTENT, v55, DW000.3, BOOL, FALSE, abcd
        /// </summary>
        public bool ToCsvFile(VarWorkSheet varWorkSheet, string filePath)
        {
            // The whole file is built in memory first, so nothing is written if building a row
            // throws.
            StringBuilder csvSb = new StringBuilder();

            // 1. add header
            string header = this.GetCsvHeaderRow();
            // The header is always written, so a sheet with no variables yields a file that holds
            // only the header line.
            csvSb.AppendLine(header);

            // 2. add other rows
            foreach (Variable var in varWorkSheet.VariableWorkSheet)
            {
                // For example, a variable whose class prints as VAR_INPUT and whose IsRetain is
                // true gets VAR_INPUT_RETAIN in the first column.
                string varClassStr = var.VariableClass.ToString();
                if (var.IsRetain)
                {
                    varClassStr = varClassStr + "_" + VarQualifier.RETAIN.ToString();
                }

                csvSb.Append(varClassStr);
                csvSb.Append(",");

                csvSb.Append(var.Name); // Identifier
                csvSb.Append(",");

                string address = var.Address;
                // A rejected address is written as an empty field rather than dropping the row, so
                // every row keeps six columns.
                if (this.addressManager.IsValidUserKeyinVarAddressInTag(address, false) == false)
                {
                    address = string.Empty;
                }

                csvSb.Append(address);
                csvSb.Append(",");

                // Only these last three fields pass through the escape helper; class, name and
                // address are appended unescaped.
                string type = this.PreProcessEscape(var.DataType.ToString());
                csvSb.Append(type);
                csvSb.Append(",");

                string initVal = this.PreProcessEscape(var.InitialValue.ToString());
                csvSb.Append(initVal);
                csvSb.Append(",");

                string comment = this.PreProcessEscape(var.Comment);
                csvSb.Append(comment);

                // AppendLine ends each row with Environment.NewLine, including the last one.
                csvSb.AppendLine();
            }

            // write file
            try
            {
                // Encoding.Default depends on the runtime and, on .NET Framework, on the machine's
                // code page, so non-ASCII text may be stored differently on different machines.
                File.WriteAllText(filePath, csvSb.ToString(), Encoding.Default);
            }
            catch
            {
                // Any write failure, such as a bad path or a locked file, is reported only through
                // the false return; the exception itself is discarded.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the single-sheet overload, this one takes the retain flag from
        /// VariableQualifiers rather than IsRetain.
        /// </summary>
        public bool ToCsvFile(List<VarWorkSheet> varWorkSheetList, string filePath)
        {
            // Same text as GetCsvHeaderRow builds for the single-sheet overload.
            string header = "Class,Identifiers,Address,Type,Initial Value,Comment";

            StringBuilder csvSb = new StringBuilder();

            csvSb.AppendLine(header);

            // Rows from all sheets go into one file in list order under a single header; an empty
            // list gives a header-only file.
            foreach (VarWorkSheet varWorkSheet in varWorkSheetList)
            {
                foreach (Variable var in varWorkSheet.VariableWorkSheet)
                {
                    csvSb.Append(var.VariableClass.ToString());
                    if (var.VariableQualifiers.Contains(VarQualifier.RETAIN))
                    {
                        csvSb.Append("_" + VarQualifier.RETAIN.ToString());
                    }

                    csvSb.Append(",");

                    csvSb.Append(var.Name); // Identifier
                    csvSb.Append(",");

                    if (this.addressManager.IsValidUserKeyinVarAddressInTag(var.Address, false) == true)
                    {
                        csvSb.Append(var.Address);
                    }
                    else
                    {
                        // Appending an empty string leaves the column blank, and the comma that
                        // follows still keeps the row aligned with the header.
                        csvSb.Append(string.Empty);
                    }

                    csvSb.Append(",");

                    csvSb.Append(this.PreProcessEscape(var.DataType.ToString()));
                    csvSb.Append(",");

                    csvSb.Append(this.PreProcessEscape(var.InitialValue.ToString()));
                    csvSb.Append(",");

                    csvSb.Append(this.PreProcessEscape(var.Comment));

                    csvSb.AppendLine();
                }
            }

            // write file
            try
            {
                File.WriteAllText(filePath, csvSb.ToString(), Encoding.Default);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the six comma-separated column names with no trailing comma.
        /// </summary>
        private string GetCsvHeaderRow()
        {
            StringBuilder csvSb = new StringBuilder();

            csvSb.Append("Class");
            csvSb.Append(",");

            csvSb.Append("Identifiers");
            csvSb.Append(",");

            csvSb.Append("Address");
            csvSb.Append(",");

            csvSb.Append("Type");
            csvSb.Append(",");

            csvSb.Append("Initial Value");
            csvSb.Append(",");

            csvSb.Append("Comment");

            return csvSb.ToString();
        }

        /// <summary>
        /// Delegates to the shared StringUtility helper so both overloads escape fields the same
        /// way.
        /// </summary>
        private string PreProcessEscape(string field)
        {
            return StringUtility.PreProcessEscape(field);
        }
    }
}
