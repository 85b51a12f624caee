/*
 * Reads AutomationML (CAEX) files into flat models for the rest of the program. OpenCaexProject
 * and GetAMLHWConfig both load the document and walk each instance hierarchy three InternalElement
 * levels down. The first emits one list entry per node, recording the parent's name and a level
 * label. The second turns every third-level element into a rack list by running
 * GetConfiguredNetwork, GetMainDevice, GetEquipments and GetRemoteRacks in that order, with
 * GetFunctionCards and GetValueByAttributePath doing the attribute reads. GetAMLVersion bypasses
 * the CAEX model and reads the raw XML.
 */
using CAEX_ClassModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.AMLParser;
using PelreLin.DranoVel.AMLParser.Model;

namespace PelreLin.DIAStudio.AMLParser
{
    public class AmlReader : IAmlReader
    {
        private CAEXDocument LoadCaexDocumentfromFile(string filePath)
        {
            return CAEXDocument.LoadFromFile(filePath);
        }
        /// <summary>
        /// Returns null unless the extension is exactly ".aml"; the comparison is case-sensitive,
        /// so ".AML" is rejected. Otherwise the list is in depth-first order. For hierarchy H with
        /// project P, group G and device D the list is H, P, G, D, with P pointing to H, G to P and
        /// D to G. Nodes below the device level are not listed.
        /// </summary>
        public List<AMLElementModel> OpenCaexProject(string fullPath)
        {
            string extension = Path.GetExtension(fullPath);
            if(extension != ".aml")
            {
                return null;
            }
            CAEXDocument caexDoc = CAEXDocument.LoadFromFile(fullPath);
            List<AMLElementModel> parsedGlobalOutput = new List<AMLElementModel>();
            TextBlock txt = new TextBlock();
            string PreviousValue = string.Empty;

            foreach (InstanceHierarchyType instanceHierarchy in caexDoc.CAEXFile.InstanceHierarchies())
            {
                AMLElementModel systemModel = new AMLElementModel();
                systemModel.ElementName = instanceHierarchy.ToString();
                parsedGlobalOutput.Add(systemModel);
                // The hierarchy's own entry was added above, so a hierarchy without internal
                // elements still appears, only without children.
                if (!(instanceHierarchy.InternalElement is null))
                {
                    foreach (InternalElementType internalElement in instanceHierarchy.InternalElementChildren())
                    {
                        systemModel = new AMLElementModel();
                        systemModel.ElementName = internalElement.ToString();
                        // Parent links carry the parent's Name value, not the ToString() text
                        // stored in ElementName.
                        systemModel.ParentContentID = instanceHierarchy.Name.Value;
                        systemModel.ElementType = "Project";
                        parsedGlobalOutput.Add(systemModel);
                        foreach (InternalElementType internalElem in internalElement.InternalElementChildren())
                        {
                            systemModel = new AMLElementModel();
                            systemModel.ElementName = internalElem.ToString();
                            systemModel.ParentContentID = internalElement.Name.Value;
                            systemModel.ElementType = "Group";
                            parsedGlobalOutput.Add(systemModel);
                            foreach (InternalElementType internalsystem in internalElem.InternalElementChildren())
                            {
                                systemModel = new AMLElementModel();
                                var attributes = internalsystem.GetDerivedAttributes(true);
                                
                                systemModel.ElementName = internalsystem.ToString();
                                systemModel.PositionNumber = GetPositionNumber(internalsystem, attributes);
                                systemModel.BuiltIn = GetBuiltIn(internalsystem, attributes);
                                systemModel.TypeName = GetTypeName(internalsystem, attributes);
                                systemModel.TypeIdentifier = GetIdentifier(internalsystem, attributes);
                                systemModel.ParentContentID = internalElem.Name.Value;
                                systemModel.ElementType = "Device";
                                parsedGlobalOutput.Add(systemModel);
                            }
                        }

                    }
                }
                else
                {
                    txt.Text = instanceHierarchy.ToString();
                }
            }
            return parsedGlobalOutput;
        }

        /// <summary>
        /// Scans every attribute without stopping, so among duplicates the last value wins; no
        /// match gives an empty string. The three getters below follow the same rule for their own
        /// names.
        /// </summary>
        private string GetPositionNumber(InternalElementType internalElement, List<AttributeType> attributes)
        {
            string positionNumber = string.Empty;
            foreach (var att in attributes)
            {
                if (att.Name.Value == "PositionNumber")
                    positionNumber = att.Value;
            }
            return positionNumber;
        }

        private string GetBuiltIn(InternalElementType internalElement, List<AttributeType> attributes)
        {
            string builtInValue =  string.Empty;
            foreach (var att in attributes)
            {
                if (att.Name.Value == "BuiltIn")
                    builtInValue = att.Value;
            }
            return builtInValue;
        }

        private string GetTypeName(InternalElementType internalElement, List<AttributeType> attributes)
        {
            string typeName = string.Empty;
            foreach (var att in attributes)
            {
                if (att.Name.Value == "TypeName")
                    typeName = att.Value;
            }
            return typeName;
        }

        private string GetIdentifier(InternalElementType internalElement, List<AttributeType> attributes)
        {
            string typeIdentifier = string.Empty;
            foreach (var att in attributes)
            {
                if (att.Name.Value == "TypeIdentifier")
                    typeIdentifier = att.Value;
            }
            return typeIdentifier;
        }

        /// <summary>
        /// Compares AttributePath rather than Name and stops at the first exact match, so here an
        /// earlier duplicate wins. A missing path gives an empty string.
        /// </summary>
        private static string GetValueByAttributePath(List<AttributeType> attributes, string attributePath)
        {
            string result = string.Empty;
            foreach (var att in attributes)
            {
                if (att.AttributePath == attributePath)
                {
                    result = att.Value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Takes attributes from the child named like the product, falling back to the product's
        /// own attributes when there is none. ProductType always comes from the product name.
        /// Function cards are read from the chosen attributes but resolved against the product's
        /// children.
        /// </summary>
        private AMLConfigEquipment GetMainDevice(InternalElementType product)
        {
            var mainDevice = product.InternalElementChildren().FirstOrDefault(x => x.Name.Value == product.Name.Value);
            var attributes = (mainDevice ?? product).Attributes().ToList();
            var temp = new AMLConfigEquipment();
            temp.ProductType = product.Name.Value;
            temp.QIPCode = GetValueByAttributePath(attributes, "QIPCode");
            // An empty PositionNumber makes Convert.ToInt32 throw FormatException, which
            // GetAMLHWConfig turns into a null result; a null value converts to 0.
            temp.Index = Convert.ToInt32(GetValueByAttributePath(attributes, "PositionNumber"));
            temp.FunctionCards = GetFunctionCards(attributes, product);
            return temp;
        }
        /// <summary>
        /// Keeps children that have attributes, no non-empty DuplicateAttribute, a name other than
        /// exactly "RIO" and no "Accessories" in the name. The child named like the product is not
        /// excluded, so the main device can also appear here.
        /// </summary>
        private List<AMLConfigEquipment> GetEquipments(InternalElementType product)
        {
            var childEquipment = new List<AMLConfigEquipment>();
            if (product.InternalElementChildren() != null && product.InternalElementChildren().ToList().Count() > 0)
            {
                foreach (var item in product.InternalElementChildren())
                {
                    var attributes = item.Attributes().ToList();
                    if (item != null && attributes.Count() > 0 && string.IsNullOrEmpty(GetValueByAttributePath(attributes, "DuplicateAttribute")) && item.Name.Value != "RIO" && !item.Name.Value.Contains("Accessories"))
                    {
                        if(item.Name.Value.Contains('_'))
                        {
                            // Renames the element in the loaded document: "PartX_2" becomes
                            // "PartX", dropping everything from the first underscore. Code that
                            // reads these elements afterwards, such as GetRemoteRacks, sees the
                            // shortened name.
                            item.Name.Value = item.Name.Value.Split('_')[0];
                        }
                        var childequip = new AMLConfigEquipment
                        {
                            ProductType = item.Name.Value,
                            QIPCode = GetValueByAttributePath(attributes, "QIPCode"),
                            Index = Convert.ToInt32(GetValueByAttributePath(attributes, "PositionNumber")),
                            FunctionCards = GetFunctionCards(attributes, product)
                        };
                        childEquipment.Add(childequip);
                    }
                }
            }
            return childEquipment;
        }
        /// <summary>
        /// Each child whose name contains "RIO" becomes one rack. All of that child's children
        /// become equipments, and the first of them is also the rack's main device. A RIO child
        /// with no children yields a rack with no equipments.
        /// </summary>
        private List<AMLConfigRack> GetRemoteRacks(InternalElementType product)
        {
            var childEquipment = new List<AMLConfigRack>();
            if (product.InternalElementChildren() != null && product.InternalElementChildren().ToList().Count() > 0)
            {
                foreach (var item in product.InternalElementChildren())
                {
                    if(item.Name.Value.Contains("RIO"))
                    {
                        var rack = new AMLConfigRack();
                        foreach (var rioitem in item.InternalElementChildren())
                        {
                            var attributes = rioitem.Attributes().ToList();
                            var remoteRack = new AMLConfigEquipment
                            {
                                ProductType = rioitem.Name.Value,
                                QIPCode = GetValueByAttributePath(attributes, "QIPCode"),
                                Index = Convert.ToInt32(GetValueByAttributePath(attributes, "PositionNumber")),
                                FunctionCards = GetFunctionCards(attributes, product)
                            };
                            rack.Equipments.Add(remoteRack);
                            // Position 0 marks the main device, which stays in Equipments as well.
                            if(item.InternalElementChildren().ToList().IndexOf(rioitem) == 0)
                            {
                                rack.MainDevice = remoteRack;
                            }
                        }
                        childEquipment.Add(rack);
                    }
                }
            }
            return childEquipment;
        }

        /// <summary>
        /// The FunctionCard attribute is a ';'-separated list of index_part entries. For
        /// "2_PartA;4_PartB;" the trailing empty segment is skipped and two cards result: Index 2
        /// with ProductType PartA, and Index 4 with PartB. Each QIPCode comes from the same-named
        /// child of the product's first "Acc" child. A missing attribute gives "" and so no cards.
        /// Children of the first "ComCard" child are then appended.
        /// </summary>
        private List<AMLConfigEquipment> GetFunctionCards(List<AttributeType> attributes, InternalElementType product)
        {
            var cards = new List<AMLConfigEquipment>();
            var functionCards = GetValueByAttributePath(attributes, "FunctionCard").Split(';').ToList();
            foreach (var item in functionCards)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    var card = new AMLConfigEquipment();
                    var indexANDpartno = item.Split('_');
                    // An entry without '_' uses the whole text for both parts, so "7" gives Index
                    // 7 and ProductType "7".
                    card.Index = Convert.ToInt32(indexANDpartno.First());
                    // First throws InvalidOperationException when no child name contains "Acc" or
                    // no accessory matches the part name; GetAMLHWConfig turns that into a null
                    // result.
                    var accEquips = product.InternalElementChildren().First(x => x.Name.Value.Contains("Acc")).InternalElementChildren();
                    var cardharwareDetail = accEquips.First(y => y.Name.Value == indexANDpartno.Last()).Attributes().ToList();
                    card.QIPCode = GetValueByAttributePath(cardharwareDetail, "QIPCode");
                    card.ProductType = indexANDpartno.Last();
                    cards.Add(card);
                }

            }

            var commCard = product.InternalElementChildren().FirstOrDefault(x => x.Name.Value.Contains("ComCard"));
            if (commCard != null)
            {
                foreach (var item in commCard.InternalElementChildren())
                {
                    var commCardAttributes = item.Attributes().ToList();
                    var commCardItem = new AMLConfigEquipment();
                    commCardItem.ProductType = item.Name.Value;
                    commCardItem.QIPCode = GetValueByAttributePath(commCardAttributes, "QIPCode");
                    commCardItem.Index = Convert.ToInt32(GetValueByAttributePath(commCardAttributes, "PositionNumber"));
                    cards.Add(commCardItem);
                }
            }
            return cards;
        }
        /// <summary>
        /// Matching is case-sensitive. Both spellings of EtherNet/IP map to one member, and a
        /// missing attribute or other text such as "canopen" gives Unknown.
        /// </summary>
        private AMLConfigNetwork GetConfiguredNetwork(List<AttributeType> attributes)
        {
            string attributePath = GetValueByAttributePath(attributes, "ConfiguredNetwork");

            switch (attributePath)
            {
                case "CANopen":
                    return AMLConfigNetwork.CANOpen;
                case "EtherNetIP":
                case "EtherNet/IP":
                    return AMLConfigNetwork.EtherNetIP;
                default:
                    return AMLConfigNetwork.Unknown;
            }

        }

        /// <summary>
        /// Returns null for a non-".aml" extension or when anything below throws, so callers cannot
        /// tell failure causes apart. Each third-level element yields one rack list in document
        /// order, and hierarchies without internal elements add nothing.
        /// </summary>
        public List<AMLConfigRackList> GetAMLHWConfig(string filePath)
        {
            try
            {
                List<AMLConfigRackList> CaexRackList = new List<AMLConfigRackList>();
                string extension = Path.GetExtension(filePath);
                if (extension != null && !extension.Equals(".aml"))
                {
                    return null;
                }
                CAEXDocument caexDoc = CAEXDocument.LoadFromFile(filePath);
                foreach (InstanceHierarchyType instanceHierarchy in caexDoc.CAEXFile.InstanceHierarchies())
                {
                    if (!(instanceHierarchy.InternalElement is null))
                    {
                        foreach (InternalElementType instanceInternalElement in instanceHierarchy.InternalElementChildren())
                        {
                            foreach (InternalElementType instanceInternalElement1 in instanceInternalElement.InternalElementChildren())
                            {
                                foreach (InternalElementType instanceInternalElement2 in instanceInternalElement1.InternalElementChildren())
                                {
                                    if (instanceInternalElement2 != null)
                                    {
                                        var attributes = instanceInternalElement2.Attributes().ToList();
                                        // Initializer members run in the order written, so
                                        // GetMainDevice reads names before GetEquipments shortens
                                        // underscore names, and GetRemoteRacks runs after both.
                                        AMLConfigRackList AmlRack = new AMLConfigRackList
                                        {
                                            ConfigNW = GetConfiguredNetwork(attributes),
                                            MainRack = new AMLConfigRack {
                                                MainDevice = GetMainDevice(instanceInternalElement2),
                                                Equipments = GetEquipments(instanceInternalElement2)
                                            },
                                            RemoteRacks = GetRemoteRacks(instanceInternalElement2)
                                        };
                                        // Ensures the main rack lists at least one equipment by
                                        // adding the main device when no child qualified.
                                        // GetMainDevice always returns a new object, so only the
                                        // count decides.
                                        if (AmlRack.MainRack.MainDevice != null && AmlRack.MainRack.Equipments.Count == 0)
                                        {
                                            AmlRack.MainRack.Equipments.Add(AmlRack.MainRack.MainDevice);
                                        }
                                        CaexRackList.Add(AmlRack);
                                    }
                                }

                            }
                        }
                    }
                }
                return CaexRackList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the other loaders, this has no extension check and no exception handling, so a
        /// missing file or malformed XML throws to the caller.
        /// </summary>
        public string GetAMLVersion(string filePath)
        {
            XDocument doc = XDocument.Load(filePath);

            // Find the first InternalElement
            XElement internalElement = doc.Descendants("InternalElement").FirstOrDefault();
            // The search above used a name without an XML namespace, so only un-namespaced
            // InternalElement nodes are found; finding none gives an empty version.
            if (internalElement == null) return string.Empty;
            
            // Extract the DIA_CAEX_Ver value
            XElement diaCaexVersionAttribute = internalElement.Descendants("Attribute").FirstOrDefault(attr => (string)attr.Attribute("Name") == "DIA_CAEX_Ver");
            // The attribute may sit at any depth under that first element, and a missing attribute
            // or Value child falls through to an empty string.
            string diaCaexVersionValue = diaCaexVersionAttribute?.Element("Value")?.Value ?? string.Empty;

            return diaCaexVersionValue;
        }
    }
}
