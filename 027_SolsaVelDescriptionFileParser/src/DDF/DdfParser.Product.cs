/*
 * Builds a Product from the XML product element of a device description file by selecting the
 * child whose FWVer attribute matches the requested firmware version, falling back to the original
 * version when no exact match exists. The chosen version element must contain ProdIdent, ProdDescr
 * and ProdAppear children, and its children are then read in document order into one
 * ProductInformation, with later handling sometimes relying on values stored by earlier children.
 * Missing mandatory data yields a failed MyResult with a path-like message, while unconvertible
 * function names throw ArgumentException unless the shared static _isForAmbd flag relaxes those
 * checks.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SolsaVel.DescriptionFile.Parser.DDF {
    public static partial class DdfParser {
        /// <summary>
        /// Returns OK wrapping the filled ProductInformation, or Failure at the first mandatory
        /// item found missing; cpuFirst only affects how ProdFuncName is chosen from a
        /// dot-separated function list.
        /// </summary>
        private static MyResult<Product> GetDdfProduct(string ddfVersion, bool cpuFirst, string origVersion, XElement xmlElementProduct) {
            string message = "[" + TAG_PRODUCT + "] ";
            IEnumerable<XElement> products = xmlElementProduct.Elements();
            // Each child of the product element is read through Attribute("FWVer").Value with no
            // null check, so every version child is expected to carry FWVer; the first child whose
            // value equals ddfVersion wins.
            XElement xmlElementModuleType = products.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);
            if (xmlElementModuleType == null) {
                // Only when no child matches ddfVersion is origVersion tried, and if neither
                // matches the method fails before any content is read.
                xmlElementModuleType = products.FirstOrDefault(x => x.Attribute("FWVer").Value == origVersion);
                if (xmlElementModuleType == null) {
                    message += "-> [OrigVersion] is mandatory";
                    return MyResult<Product>.Failure(message);
                }
            }
            // The three presence checks below run before the loop, so a version element lacking
            // any of them fails without partial parsing; the messages always quote ddfVersion.
            List<XElement> moduleTypeChildList = xmlElementModuleType.Elements().ToList();
            if (moduleTypeChildList.FirstOrDefault(x => x.Name == "ProdIdent") == null) {
                return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdIdent] is mandatory.");
            }
            if (moduleTypeChildList.FirstOrDefault(x => x.Name == "ProdDescr") == null) {
                return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdDescr] is mandatory.");
            }
            if (moduleTypeChildList.FirstOrDefault(x => x.Name == "ProdAppear") == null) {
                return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdAppear] is mandatory.");
            }
            ProductInformation ddfProduct = new ProductInformation();
            // Children are handled in document order, and a repeated child name overwrites the
            // fields set by its earlier occurrence.
            foreach(XElement childNode in moduleTypeChildList) {
                string childName = childNode.Name.ToString();
                switch(childName) {
                    case "ProdIdent":
                        MyPair vendorCode = new MyPair("VendorCode", string.Empty);
                        MyPair prodClass = new MyPair("ProdClass", string.Empty);
                        MyPair prodSeries = new MyPair("ProdSeries", string.Empty);
                        MyPair prodType = new MyPair("ProdType", string.Empty);
                        MyPair prodCode = new MyPair("ProdCode", string.Empty);
                        MyPair checkUnit = new MyPair("CheckUnit", string.Empty);
                        MyPair prodAlias = new MyPair("ProdaliasLen", string.Empty);
                        // All seven ProdIdent attributes must be present; the loop stops at the
                        // first missing one and reports its key by name.
                        MyPair[] prodIdentKeyValues = new[] { vendorCode, prodClass, prodSeries, prodType, prodCode, checkUnit, prodAlias };
                        for(int i = 0; i < prodIdentKeyValues.Length; ++i) {
                            MyPair kv = prodIdentKeyValues[i];
                            XAttribute xAttr = childNode.Attribute(kv.Key);
                            if (xAttr == null) {
                                return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdIdent] -> [" + kv.Key + "] is necessary.");
                            } else {
                                kv.Value = xAttr.Value;
                            }
                        }
                        ddfProduct.VendorCode = vendorCode.Value;
                        ddfProduct.ProdClass = prodClass.Value;
                        // Series detection is a case-sensitive substring test in a fixed order, so
                        // the first match wins: a value like "DVP-AS" becomes AS, not DVP, because
                        // AS is tested first.
                        RoughProductSeries series = RoughProductSeries.NONE;
                        if (prodSeries.Value.Contains("AS")) {
                            series = RoughProductSeries.AS;
                        } else if (prodSeries.Value.Contains("AH")) {
                            series = RoughProductSeries.AH;
                        } else if (prodSeries.Value.Contains("IFD")) {
                            series = RoughProductSeries.IFD;
                        } else if (prodSeries.Value.Contains("DVP")) {
                            series = RoughProductSeries.DVP;
                        } else if (prodSeries.Value.Contains("MCS-MK")) {
                            series = RoughProductSeries.MCS_MK;
                        } else if (prodSeries.Value.Contains("MCS-QUAMEVIK")) {
                            series = RoughProductSeries.MCS_QUAMEVIK;
                        }
                        ddfProduct.ProdSeries = series;
                        // An unrecognised series is accepted as NONE only when _isForAmbd is set;
                        // otherwise parsing fails here.
                        if (ddfProduct.ProdSeries == RoughProductSeries.NONE && _isForAmbd == false) {
                            return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdIdent] DeviceType not found.");
                        }
                        ddfProduct.ProdType = prodType.Value;
                        ddfProduct.ProdCode = prodCode.Value;
                        break;
                    case "ProdDescr":
                        // ProdFuncName is optional; when absent, neither ProdFuncName nor
                        // ProdFuncNameList is assigned and they keep whatever ProductInformation
                        // starts with.
                        XAttribute prodFuncActulalNameAtr = childNode.Attribute("ProdFuncName");
                        if(prodFuncActulalNameAtr != null) {
                            string prodFuncActulalName = prodFuncActulalNameAtr.Value;
                            List<DetailModuleType> prodFuncNameList = new List<DetailModuleType>();
                            if (prodFuncActulalName.Contains(".")) {
                                // A value such as "A..B" splits into "A", "", "B"; blank segments
                                // are skipped, and each remaining segment is converted to a
                                // DetailModuleType in order.
                                string[] prodFuncActulalNames = prodFuncActulalName.Split('.');
                                for (int j = 0; j < prodFuncActulalNames.Length; ++j) {
                                    string funcName = prodFuncActulalNames[j];
                                    if (!string.IsNullOrWhiteSpace(funcName)) {
                                        try {
                                            // When conversion throws ArgumentException, the
                                            // segment is silently dropped if _isForAmbd is set;
                                            // otherwise a new ArgumentException with the same
                                            // message escapes this method, so callers see an
                                            // exception rather than a Failure result.
                                            prodFuncNameList.Add(funcName.GetEnumValueFromPrimaryKeyword<DetailModuleType>());
                                        } catch (ArgumentException e) {
                                            if (!_isForAmbd) {
                                                throw new ArgumentException(e.Message);
                                            }
                                        }
                                    }
                                }
                                // With cpuFirst the name becomes CPU even if no segment was CPU;
                                // otherwise the first non-CPU entry is taken, so "CPU.X" selects
                                // X.
                                if (cpuFirst) {
                                    ddfProduct.ProdFuncName = DetailModuleType.CPU;
                                } else {
                                    ddfProduct.ProdFuncName = prodFuncNameList.FirstOrDefault(x => x != DetailModuleType.CPU);
                                }
                                // If the selection above is Unknown, the first list entry is used
                                // instead, which covers lists that hold nothing besides CPU.
                                if (ddfProduct.ProdFuncName == DetailModuleType.Unknown) {
                                    ddfProduct.ProdFuncName = prodFuncNameList.FirstOrDefault();
                                }
                            } else {
                                // Without a dot, any value containing "CPU" maps straight to CPU
                                // without conversion, and the single resolved value becomes the
                                // whole list.
                                if (prodFuncActulalName.Contains("CPU")) {
                                    ddfProduct.ProdFuncName = DetailModuleType.CPU;
                                } else {
                                    try {
                                        ddfProduct.ProdFuncName = prodFuncActulalName.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                                    } catch (ArgumentException e) {
                                        // Here an unconvertible name becomes Unknown when
                                        // _isForAmbd is set, rather than being dropped as in the
                                        // dotted case, so the list still holds one entry.
                                        if (_isForAmbd) {
                                            ddfProduct.ProdFuncName = DetailModuleType.Unknown;
                                        } else {
                                            throw new ArgumentException(e.Message);
                                        }
                                    }
                                }
                                prodFuncNameList.Add(ddfProduct.ProdFuncName);
                            }
                            ddfProduct.ProdFuncNameList = prodFuncNameList;
                        }
                        // ProdDescrName is mandatory and serves as the English name; the Chinese
                        // variants below fall back to it when their own attributes are absent.
                        XAttribute prodDescrNameNameAtr = childNode.Attribute("ProdDescrName");
                        if(prodDescrNameNameAtr == null) {
                            return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdDescr] -> [ProdDescrName] is mandatory in DDF.");
                        }
                        ddfProduct.ProdDescrNameENG = prodDescrNameNameAtr.Value;

                        XAttribute prodDescrNameCHTAtr = childNode.Attribute("ProdDescrName_CHT");
                        if (prodDescrNameCHTAtr != null) {
                            ddfProduct.ProdDescrNameCHT = prodDescrNameCHTAtr.Value;
                        } else {
                            ddfProduct.ProdDescrNameCHT = ddfProduct.ProdDescrNameENG;
                        }

                        XAttribute prodDescrNameCHSAtr = childNode.Attribute("ProdDescrName_CHS");
                        if (prodDescrNameCHSAtr != null) {
                            ddfProduct.ProdDescrNameCHS = prodDescrNameCHSAtr.Value;
                        } else {
                            ddfProduct.ProdDescrNameCHS = ddfProduct.ProdDescrNameENG;
                        }

                        // ProdBriefName follows the same rule: required, with CHT and CHS copies
                        // of the English value when their attributes are missing.
                        XAttribute prodBriefNameAtr = childNode.Attribute("ProdBriefName");
                        if (prodBriefNameAtr == null) {
                            return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdDescr] -> [ProdBriefName] is mandatory in DDF.");
                        }
                        ddfProduct.ProdBriefNameENG = prodBriefNameAtr.Value;

                        XAttribute prodBriefNameCHTAtr = childNode.Attribute("ProdBriefName_CHT");
                        if (prodBriefNameCHTAtr != null) {
                            ddfProduct.ProdBriefNameCHT = prodBriefNameCHTAtr.Value;
                        } else {
                            ddfProduct.ProdBriefNameCHT = ddfProduct.ProdBriefNameENG;
                        }

                        XAttribute prodBriefNameCHSAtr = childNode.Attribute("ProdBriefName_CHS");
                        if (prodBriefNameCHSAtr != null) {
                            ddfProduct.ProdBriefNameCHS = prodBriefNameCHSAtr.Value;
                        } else {
                            ddfProduct.ProdBriefNameCHS = ddfProduct.ProdBriefNameENG;
                        }
                        break;
                    case "ProdAppear":
                        // ProdWidth is the only mandatory ProdAppear attribute; a missing one ends
                        // parsing with a failure.
                        XAttribute prodWidthAtr = childNode.Attribute("ProdWidth");
                        if(prodWidthAtr == null) {
                            return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [ProdAppear] -> [ProdWidth] is mandatory in DDF.");
                        }
                        ddfProduct.ProdWidth = prodWidthAtr.Value;

                        XAttribute currentConsumptionAtr = childNode.Attribute("CurrentConsumption");
                        // CurrentConsumption is assigned only when present, whereas
                        // ExtCurrentConsumption is forced to an empty string when absent.
                        if (currentConsumptionAtr != null) {
                            ddfProduct.CurrentConsumption = currentConsumptionAtr.Value;
                        }

                        XAttribute extCurrentConsumptionAtr = childNode.Attribute("ExtCurrentConsumption");
                        if (extCurrentConsumptionAtr != null) {
                            ddfProduct.ExtCurrentConsumption = extCurrentConsumptionAtr.Value;
                        } else {
                            ddfProduct.ExtCurrentConsumption = string.Empty;
                        }

                        // Both icon names reuse ProdCode, which is set only when ProdIdent has
                        // already been handled in this loop, so these copies rely on ProdIdent
                        // preceding ProdAppear in the XML.
                        ddfProduct.ProdNetIcon = ddfProduct.ProdCode;
                        ddfProduct.ProdSimIcon = ddfProduct.ProdCode;
                        break;
                    case "InstallLimit":
                        // A missing MaxRack skips to the next child via continue, which here has
                        // the same effect as break: MaxRack is simply left unset.
                        XAttribute maxRackAtr = childNode.Attribute("MaxRack");
                        if (maxRackAtr == null) {
                            continue;
                        }
                        ddfProduct.MaxRack = maxRackAtr.Value;
                        break;
                    case "HWDescr":
                        // A new list is built and assigned even when HWDescr has no usable items,
                        // so an empty HWDescr yields an empty list rather than leaving the field
                        // untouched.
                        List<ProductHWDescr> hwDescrList = new List<ProductHWDescr>();
                        List <XElement> itemNodeList = childNode.Elements().ToList();
                        if (itemNodeList != null) {
                            foreach(XElement item in itemNodeList) {
                                string itemNodeName = item.Name.ToString();
                                // Only children whose names start with "Item-" are read; any other
                                // element inside HWDescr is ignored.
                                if (itemNodeName.StartsWith("Item-") == false) {
                                    continue;
                                }
                                ProductHWDescr desc = new ProductHWDescr();
                                // The suffix after "Item-" must parse as an int, so "Item-3" gives
                                // ItemId 3 while "Item-x" fails the whole parse; the message names
                                // the item pattern rather than the offending element.
                                if (int.TryParse(itemNodeName.Replace("Item-", string.Empty), out int itemId) == false) {
                                    return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [HWDescr] -> [Item-N] is mandatory in DDF.");
                                }
                                desc.ItemId = itemId;

                                XAttribute hwName = item.Attribute("Name");
                                if (hwName != null) {
                                    desc.Name = hwName.Value;
                                }
                                
                                // The Chinese names copy Name only when Name was present; with
                                // neither attribute they stay unset.
                                XAttribute hwNameCht = item.Attribute("Name_CHT");
                                if (hwNameCht != null) {
                                    desc.Name_CHT = hwNameCht.Value;
                                }else if(desc.Name != null) {
                                    desc.Name_CHT = desc.Name;
                                }

                                XAttribute hwNameChs = item.Attribute("Name_CHS");
                                if (hwNameChs != null) {
                                    desc.Name_CHS = hwNameChs.Value;
                                } else if (desc.Name != null) {
                                    desc.Name_CHS = desc.Name;
                                }

                                XAttribute hwLocation = item.Attribute("Location");
                                if (hwLocation != null) {
                                    desc.Location = hwLocation.Value;
                                }

                                XAttribute hwLength = item.Attribute("Length");
                                if (hwLength != null) {
                                    desc.Length = hwLength.Value;
                                }

                                XAttribute contentName = item.Attribute("ContentName");
                                if (contentName != null) {
                                    desc.ContentName = contentName.Value;
                                }

                                // Unlike Name, the ContentName variants always copy ContentName
                                // when their own attribute is missing, even when ContentName
                                // itself was never set.
                                XAttribute contentNameCht = item.Attribute("ContentName_CHT");
                                if (contentNameCht != null) {
                                    desc.ContentName_CHT = contentNameCht.Value;
                                }else {
                                    desc.ContentName_CHT = desc.ContentName;
                                }

                                XAttribute contentNameChs = item.Attribute("ContentName_CHS");
                                if (contentNameChs != null) {
                                    desc.ContentName_CHS = contentNameChs.Value;
                                } else {
                                    desc.ContentName_CHS = desc.ContentName;
                                }

                                // Items are kept in document order; ItemId values are neither
                                // sorted nor checked for duplicates.
                                hwDescrList.Add(desc);
                            }
                        }
                        ddfProduct.HWDescrList = hwDescrList;
                        break;
                    case "DataExch":
                        // MaxParamToD is required whenever a DataExch child exists, but DataExch
                        // itself is optional, so a version element without one leaves MaxParamToD
                        // unset.
                        XAttribute maxParamToDAtr = childNode.Attribute("MaxParamToD");
                        if(maxParamToDAtr == null) {
                            return MyResult<Product>.Failure("[" + TAG_PRODUCT + "] -> [FWVer = " + ddfVersion + "] -> [DataExch] -> [MaxParamToD] is mandatory in DDF.");
                        }
                        ddfProduct.MaxParamToD = maxParamToDAtr.Value;
                        break;
                    // Child names not listed above are ignored without error.
                    default:
                        break;
                }
            }
            // Only ProductInformation is filled here; the Product is returned as a successful
            // result once every child has been processed without a failure.
            Product product = new Product {
                ProductInformation = ddfProduct
            };
            return MyResult<Product>.OK(product);
        }
    }
}
