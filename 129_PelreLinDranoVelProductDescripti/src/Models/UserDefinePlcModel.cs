/*
 * Extends the user-defined model with parameter read/write items from its PLC section. It picks
 * the PLC child that matches the given firmware version, falling back to OrigVersion, and parses
 * each Item- element through a DdfReader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    public class UserDefinePlcModel : UserDefineModel
    {
        public UserDefinePlcModel(XElement elemUserDefine, string version) : base(elemUserDefine)
        {
            ParamRWItems = new List<ParamRWItemModel>();

            var iDDFReader = new DdfReader();

            if (elemUserDefine != null)
            {
                var elemPLC = elemUserDefine.Element("PLC");
                if (elemPLC != null)
                {
                    // Picks the first child whose name ends with "Version" and whose FWVer
                    // attribute equals version exactly; OrigVersion itself qualifies if its FWVer
                    // matches.
                    var elemDevice = elemPLC.Elements()?.ToList()?.Find(f => f.Name.ToString().EndsWith("Version") && f.Attribute("FWVer")?.Value == version);

                    if (elemDevice == null)
                    {
                        // No version match, or no FWVer at all, falls back to OrigVersion; if that
                        // is missing too, ParamRWItems stays empty.
                        elemDevice = elemPLC.Element("OrigVersion");
                    }

                    if (elemDevice != null)
                    {
                        //ParamRW
                        var elemParamRW = elemDevice.Element("ParamRW");
                        if (elemParamRW != null)
                        {
                            // Only children whose names start with "Item-" are parsed, kept in
                            // document order.
                            foreach (XElement elemPRWItem in elemParamRW.Elements().Where(w => w.Name.ToString().StartsWith("Item-")))
                            {
                                ParamRWItems.Add(iDDFReader.ParseParamRWItem(elemPRWItem));
                            }
                        }
                    }
                }
            }
        }

        public List<ParamRWItemModel> ParamRWItems { get; }
    }
}
