/*
 * Loads a device's API definitions from an XML file into an ApiLibraryManager, and reads a text
 * index that links API names to manual pages. ReadApiFileToManager first reads an optional exclude
 * list. It then appends every category name under index, and builds a ProgrammingApi for each
 * element under apis with ReadApi. ReadApiParameter fills each API's input, output and return
 * parameters, and the shared VarTypeParser turns type text into variable types. ReadAPIIndexFile
 * records each index entry in the manager and sets the manual key on any API the manager reports
 * as existing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Tag.Parser;

namespace PelreLin.DranoVel.Programming.Library.Parser
{
    /// <summary>
    /// Exported as one shared MEF part, so every importer receives the same reader and the same
    /// VarTypeParser.
    /// </summary>
    [Export(typeof(ApiFileReader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApiFileReader
    {
        private VarTypeParser varTypeParser;

        [ImportingConstructor]
        public ApiFileReader(VarTypeParser varTypeParser)
        {
            this.varTypeParser = varTypeParser;
        }


        /// <summary>
        /// Entries are appended to APITypeList and ApiList with no check for earlier ones, so
        /// reading the same file twice doubles them. APIs on the exclude list are fully parsed and
        /// then dropped.
        /// </summary>
        public void ReadApiFileToManager(string filePath, string excludeApiFilePath, string deviceName, ApiLibraryManager apiLibraryManager)
        {
            var apiExcludeList = GetExcludeApi(excludeApiFilePath);

            XDocument apiXDoc = XDocument.Load(Path.Combine(filePath));

            // The root must contain both index and apis elements; if either is missing, Element
            // returns null and the loop throws.
            foreach (var indexType in apiXDoc.Root.Element("index").Elements())
            {
                apiLibraryManager.APITypeList.Add(indexType.Attribute("name").Value);
            }

            foreach (var apiType in apiXDoc.Root.Element("apis").Elements())
            {
                var api = ReadApi(apiType);
                // Each API must have an input element, unlike output and return, which are tested
                // first.
                foreach (var apiInVar in apiType.Element("input").Elements())
                {
                    api.InputVariableList.Add(ReadApiParameter(apiInVar));
                }

                // Elements() yields an empty sequence rather than null, so this test only matters
                // when the output element itself is absent.
                if (apiType?.Element("output")?.Elements() != null)
                {
                    foreach (var apiOutVar in apiType.Element("output").Elements())
                    {
                        api.OutputVariableList.Add(ReadApiParameter(apiOutVar));
                    }
                }

                if (apiType?.Element("return")?.Elements() != null)
                {
                    // Only the first child of return becomes the return variable.
                    var apiReturnVar = apiType?.Element("return")?.Elements().FirstOrDefault();
                    api.ReturnVariable = ReadApiParameter(apiReturnVar);
                }

                // Every API read from this file is tagged with the device name passed in, whatever
                // the file says.
                api.DeviceType = deviceName;

                //Exclude Api filter
                if (!apiExcludeList.Contains(api.Name))
                {
                    // Names are compared exactly and case-sensitively against whole lines of the
                    // exclude file, so a line with a trailing space excludes nothing.
                    apiLibraryManager.ApiList.Add(api);
                }
            }
        }

        /// <summary>
        /// Each line of the form "[Name](topic)" maps Name to "topic.htm". For example,
        /// "[ADD](api_add)" splits into "ADD" and "api_add". Lines starting with "//" are skipped,
        /// but only when the slashes are the very first characters. A bracketed line must also
        /// contain a parenthesis pair, or indexing [1] of the second split throws.
        /// </summary>
        public void ReadAPIIndexFile(string filePath, ApiLibraryManager apiLibraryManager, PelreLin.DranoVel.Product.DescriptionFile.LanguageType culture = Product.DescriptionFile.LanguageType.EN_US)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                while (sr.Peek() > -1)
                {
                    var strLine = sr.ReadLine();

                    if (strLine.Contains("[") && strLine.Contains("]") && !strLine.StartsWith("//"))
                    {
                        var dataString1 = strLine.Split(new[] { '[', ']' })[1];
                        var dataString = strLine.Split(new[] { '(', ')' })[1];

                        // The index entry is stored even when a part is empty; only the ManualKey
                        // update below needs both parts non-empty.
                        apiLibraryManager.AddProgrammingAPIManualIndex(dataString1, $@"{dataString}.htm", culture);

                        //更新API清單中的Manual Key
                        ProgrammingApi api;
                        if (!string.IsNullOrEmpty(dataString1) && !string.IsNullOrEmpty(dataString) && apiLibraryManager.IsApiExist(dataString1, out api))
                        {
                            api.ManualKey = $@"{dataString}.htm";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The name and type attributes are required. Type is a comma list, so "INT,DINT" gives two
        /// accepted types, with NULL entries skipped. The boolean attributes go through
        /// Convert.ToBoolean, which accepts "true" or "false" in any case and throws
        /// FormatException on other text.
        /// </summary>
        private ApiParameter ReadApiParameter(XElement apiParaElement)
        {
            ApiParameter apiParameter = new ApiParameter();
            apiParameter.Name = apiParaElement.Attribute("name").Value;
            foreach (var type in apiParaElement.Attribute("type").Value.Split(','))
            {
                //類別有可能是NULL(任意類別)，現階段不需要此類別，為避免VarTypeParser會Parse出錯，故作此排除。
                if (type != "NULL")
                {
                    var varType = varTypeParser.GetVarType(type);
                    apiParameter.AcceptVarTypeList.Add(varType);
                }
            }

            if (apiParaElement.Attribute("address") != null)
            {
                // An empty address attribute still adds one empty entry, because splitting ""
                // returns a single empty string. The shiftAddress branch below guards against
                // that.
                foreach (var address in apiParaElement.Attribute("address").Value.Split(','))
                {
                    apiParameter.AcceptAddressList.Add(address);
                }
            }

            if (apiParaElement.Attribute("shiftAddress") != null)
            {
                var shiftAddresses = apiParaElement.Attribute("shiftAddress").Value;
                if (shiftAddresses != "")
                {
                    foreach (var address in apiParaElement.Attribute("shiftAddress").Value.Split(','))
                    {
                        apiParameter.ShiftAddressList.Add(address);
                    }
                }
            }

            if (apiParaElement.Attribute("anyType") != null)
            {
                var anyType = apiParaElement.Attribute("anyType").Value;
                var varType = varTypeParser.GetVarType(anyType);
                apiParameter.IecAnyType = varType;
            }

            if (apiParaElement.Attribute("allowConst") != null)
            {
                apiParameter.AllowConst = Convert.ToBoolean(apiParaElement.Attribute("allowConst").Value);
            }

            return apiParameter;
        }
        #region private

        /// <summary>
        /// The name, number, category and hasEnable attributes and the code and documentation child
        /// elements are required. The optional flags keep whatever ProgrammingApi holds by default
        /// when their attributes are absent.
        /// </summary>
        private ProgrammingApi ReadApi(XElement apiElement)
        {
            ProgrammingApi api = new ProgrammingApi();
            api.Name = apiElement.Attribute("name").Value;

            api.Number = Convert.ToInt32(apiElement.Attribute("number").Value);

            if (apiElement.Attribute("compilerApiNum") != null)
            {
                api.CompilerApiNumber = Convert.ToInt32(apiElement.Attribute("compilerApiNum").Value);
            }
            else
            {
                // With no compilerApiNum, the compiler number equals number, so number="12" gives
                // CompilerApiNumber 12.
                api.CompilerApiNumber = api.Number;
            }

            api.Type = apiElement.Attribute("category").Value;

            api.EnEno = Convert.ToBoolean(apiElement.Attribute("hasEnable").Value);

            if (apiElement.Attribute("iecStd") != null)
            {
                api.IsIecStandard = Convert.ToBoolean(apiElement.Attribute("iecStd").Value);
            }

            if (apiElement.Attribute("varinAppend") != null)
            {
                api.VarinAppend = Convert.ToBoolean(apiElement.Attribute("varinAppend").Value);
            }

            if (apiElement.Attribute("alwaysExecute") != null)
            {
                api.AlwaysCanExecute = Convert.ToBoolean(apiElement.Attribute("alwaysExecute").Value);
            }

            api.IlCode = apiElement.Element("code").Value;
            api.Comment = apiElement.Element("documentation").Value;

            return api;
        }

        /// <summary>
        /// Each line of the file is taken verbatim as one API name, so blank lines become empty
        /// names. A missing file yields an empty list, and then nothing is filtered.
        /// </summary>
        private List<string> GetExcludeApi(string path)
        {
            var apiExcludeList = new List<string>();
            if (File.Exists(path))
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    string text;
                    while ((text = reader.ReadLine()) != null)
                    {
                        apiExcludeList.Add(text);
                    }
                }
            }
            return apiExcludeList;
        }
        #endregion
    }
}
