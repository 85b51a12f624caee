/*
 * Builds a POU object from one pou XML element. ReadPouElement reads the name, POU type and body
 * language, and asks the factory assigned through ProgrammingFactory to create the POU. It then
 * copies the attributes that apply to that POU type, the security info, the code body, the
 * interface through PouInterfaceReader, and the documentation text. The code body is sent by
 * language to the text, ladder, CFC or SFC reader. The ladder reader is created on first use and
 * kept, and the two Replace methods reuse it to overwrite an existing ladder worksheet.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using static PelreLin.DranoVel.Programming.Utility.Access;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using SolsaVel.Programming.CFC;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Xml = PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    /// <summary>
    /// NonShared means each import gets its own PouReader, so the cached ladder reader is not
    /// shared between importers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(PouReader))]
    public class PouReader
    {
        [ImportingConstructor]
        public PouReader(TextCodeReader textCodeReader, PouInterfaceReader pouInterfaceReader)
        {
            this.textCodeReader = textCodeReader;
            this.pouInterfaceReader = pouInterfaceReader;
        }

        /// <summary>
        /// The factory is not injected, so pouFactory stays null until this setter runs, and
        /// ReadPouElement dereferences it.
        /// </summary>
        public IProgrammingFactory ProgrammingFactory
        {
            get => pouFactory;
            set => pouFactory = value;
        }

        public PouInterfaceReader PouInterfaceReader
        {
            get => pouInterfaceReader;
        }

        public Type.POU ReadPouElement(XElement pouElement)
        {
            // The name and POUType attributes are read without null checks, so both must be
            // present. Version and En/Eno are optional.
            var pouName = pouElement.Attribute(Xml.PLCopenXMLTag.Name).Value;
            string pouVersion = pouElement?.Attribute(Xml.PLCopenXMLTag.P_Version)?.Value;
            // En/Eno defaults to true when the attribute is missing or blank. Otherwise
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // on other text such as "1".
            bool pouEnEno = true;
            var enEnoWrittenTag = pouElement?.Attribute(Xml.PLCopenXMLTag.P_En_Eno)?.Value;
            if (!string.IsNullOrWhiteSpace(enEnoWrittenTag))
            {
                pouEnEno = Convert.ToBoolean(enEnoWrittenTag);
            }

            // A POUType text that is not one of the eight keys in pouTypeXMLTagMapping throws
            // KeyNotFoundException.
            var pouType = pouTypeXMLTagMapping[pouElement.Attribute(Xml.PLCopenXMLTag.POUType).Value];
            var programmingLanguage = ReadPouLanguage(pouElement);
            var pou = pouFactory.GetPOU(pouName, pouType, programmingLanguage);
            // The version is overwritten only when the attribute exists, so otherwise the
            // factory's value stays.
            if (pouVersion != null)
            {
                pou.Version = pouVersion;
            }

            pou.EnEno = pouEnEno;
            ReadAccessSpecifier(pouElement, pou);
            ReadFinal(pouElement, pou);
            ReadAbstract(pouElement, pou);
            ReadUseExtends(pouElement, pou);
            ReadExtends(pouElement, pou);
            ReadUseImplements(pouElement, pou);
            ReadImplements(pouElement, pou);

            // The VirtualFolder attribute is read by its literal name. GlobalID is read only when
            // VirtualFolder is present, and it must then exist because its Value is taken
            // unchecked. Text that is not a GUID leaves GlobalId unchanged.
            if (pouElement.Attribute("VirtualFolder")?.Value != null)
            {
                pou.VirtualFolder = pouElement.Attribute("VirtualFolder").Value;
                if (Guid.TryParse(pouElement.Attribute(Xml.PLCopenXMLTag.GlobalID).Value, out Guid guid))
                {
                    pou.GlobalId = guid;
                }
            }

            // Each type block reads only the flags that apply to that type, and an absent
            // attribute leaves the POU's default. CLASS, METHOD and INTERFACE read none of these
            // flags.
            if (pouType == Type.PouType.PROGRAM)
            {
                if (pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock) != null)
                {
                    var foreverLock = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock).Value);
                    pou.ForeverLock = foreverLock;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.Active) != null)
                {
                    var active = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.Active).Value);
                    pou.Active = active;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.ExternalImplement) != null)
                {
                    var exI = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.ExternalImplement).Value);
                    pou.ExternalImplement = exI;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.SourceLock) != null)
                {
                    var sl = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.SourceLock).Value);
                    pou.SourceLock = sl;
                }
            }

            if (pouType == Type.PouType.FUNCTION_BLOCK)
            {
                if (pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock) != null)
                {
                    var foreverLock = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock).Value);
                    pou.ForeverLock = foreverLock;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.IsEnableRename) != null)
                {
                    var isEnableRename = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.IsEnableRename).Value);
                    pou.IsEnableRename = isEnableRename;
                    // IsDeltaLib is always the inverse of IsEnableRename, so
                    // IsEnableRename="false" gives IsDeltaLib true. When the attribute is missing,
                    // neither flag is touched.
                    pou.IsDeltaLib = !isEnableRename;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.ExternalImplement) != null)
                {
                    var exI = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.ExternalImplement).Value);
                    pou.ExternalImplement = exI;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.SourceLock) != null)
                {
                    var sl = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.SourceLock).Value);
                    pou.SourceLock = sl;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.NameSpace) != null)
                {
                    pou.NameSpace = pouElement.Attribute(Xml.PLCopenXMLTag.NameSpace).Value;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.IsUsedNameSpace) != null)
                {
                    var isUsedNameSpace = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.IsUsedNameSpace).Value);
                    pou.IsUsedNameSpace = isUsedNameSpace;
                }
            }

            // For functions, ExternalImplement is the only extra flag read.
            if (pouType == Type.PouType.FUNCTION)
            {
                if (pouElement.Attribute(Xml.PLCopenXMLTag.ExternalImplement) != null)
                {
                    var exI = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.ExternalImplement).Value);
                    pou.ExternalImplement = exI;
                }
            }

            // C resources read the lock, rename and source lock flags, but not ExternalImplement.
            if (pouType == Type.PouType.C_RESOURCE)
            {
                if (pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock) != null)
                {
                    var foreverLock = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock).Value);
                    pou.ForeverLock = foreverLock;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.IsEnableRename) != null)
                {
                    var isEnableRename = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.IsEnableRename).Value);
                    pou.IsEnableRename = isEnableRename;
                    pou.IsDeltaLib = !isEnableRename;
                }
                if (pouElement.Attribute(Xml.PLCopenXMLTag.SourceLock) != null)
                {
                    var sl = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.SourceLock).Value);
                    pou.SourceLock = sl;
                }
            }

            if (pouType == Type.PouType.C_ADDRESS_MAP)
            {
                if (pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock) != null)
                {
                    var foreverLock = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.ForeverLock).Value);
                    pou.ForeverLock = foreverLock;
                }

                if (pouElement.Attribute(Xml.PLCopenXMLTag.IsEnableRename) != null)
                {
                    var isEnableRename = Convert.ToBoolean(pouElement.Attribute(Xml.PLCopenXMLTag.IsEnableRename).Value);
                    pou.IsEnableRename = isEnableRename;
                    pou.IsDeltaLib = !isEnableRename;
                }
            }

            // The security info is built from the whole pou element, not from a child.
            pou.SecurityInfo = Security.Models.SecurityInfo.CreateSecurityInfo(pouElement);

            // Body must exist and have at least one descendant. Its first descendant is the same
            // language element that ReadPouLanguage used, so the worksheet reader matches the
            // language the POU was created with.
            ReadCodeBody(pou, pouElement.Element(Xml.PLCopenXMLTag.Body).Descendants().First());

            // The Interface element must be present, because PouInterfaceReader calls Elements on
            // the node it receives without checking for null.
            pouInterfaceReader.ReadPouInterface(pou, pouElement.Element(Xml.PLCopenXMLTag.Interface));
            // Value joins all text nested under the documentation element, so any inner markup is
            // flattened into one string.
            ReadComment(pouElement, pou);

            return pou;
        }

        /// <summary>
        /// Maps the POUType attribute text to the enum. The default Dictionary comparer makes the
        /// lookup case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, Type.PouType> pouTypeXMLTagMapping = new Dictionary<string, Type.PouType>
        {
            {PLCopenXMLTag.Program, Type.PouType.PROGRAM },
            {PLCopenXMLTag.FunctionBlock, Type.PouType.FUNCTION_BLOCK },
            {PLCopenXMLTag.Function, Type.PouType.FUNCTION },
            {PLCopenXMLTag.Class, Type.PouType.CLASS },
            {PLCopenXMLTag.CResource, Type.PouType.C_RESOURCE },
            {PLCopenXMLTag.CAddressMap, Type.PouType.C_ADDRESS_MAP },
            {PLCopenXMLTag.Method, Type.PouType.METHOD },
            {PLCopenXMLTag.Interface, Type.PouType.INTERFACE }
        };

        /// <summary>
        /// Languages other than STL, ST, LD, CFC and SFC are skipped silently. Each worksheet is
        /// cast with as, so a worksheet of an unexpected type reaches the reader as null.
        /// </summary>
        public void ReadCodeBody(Type.POU pou, XElement codeElement)
        {
            if ((pou.CodeLanguage == ProgrammingLanguage.STL) || (pou.CodeLanguage == ProgrammingLanguage.ST))
            {
                textCodeReader.ReadTextWorkSheet(codeElement, pou.CodeWorkSheet as TextWorkSheet);
            }
            else if (pou.CodeLanguage == ProgrammingLanguage.LD)
            {
                // The ladder reader is created on first use and stored in codeReader. This method
                // and both Replace methods then reuse it.
                if (codeReader == null)
                {
                    codeReader = new LadderCodeReader();
                }

                codeReader.ReadLadderWorkSheet(codeElement, pou.CodeWorkSheet as LDWorkSheet);
            }    
            else if (pou.CodeLanguage == ProgrammingLanguage.CFC)
            {
                var cfcWS = pou.CodeWorkSheet as CFCWorkSheetEx;
                if (cfcWS != null)
                {
                    // A caller may pass the Body element rather than the language element, and in
                    // that case its first child is taken so that ParseXml always gets the language
                    // element. If the worksheet is not a CFCWorkSheetEx, nothing is read.
                    if (codeElement.Name == Xml.PLCopenXMLTag.Body)
                        codeElement = codeElement.Elements().First();
                    cfcWS.ParseXml(codeElement);
                }
            }
            else if (pou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                // Unlike the ladder reader, the SFC reader is created with the field, once per
                // PouReader.
                sfcCodeReader.ReadSfcWorkSheet(codeElement, pou.CodeWorkSheet as Project.CodeWorkSheet.SFCWorkSheet);
            }
        }

        private void ReadComment(XElement pouElement, Type.POU pou)
        {
            var pouDocumentation = pouElement.Element(PLCopenXMLTag.Documentation);
            if (pouDocumentation != null)
            {
                pou.Comment = pouDocumentation.Value;
            }
        }

        private ProgrammingLanguage ReadPouLanguage(XElement pouElement)
        {
            // The TryParse result is ignored, so a name that matches no member leaves language at
            // default(ProgrammingLanguage). Name.ToString includes a namespace in braces, and this
            // overload is case-sensitive. For example, "{ns}ST" or "st" would not parse.
            Enum.TryParse(pouElement.Element(PLCopenXMLTag.Body).Descendants().First().Name.ToString(), out ProgrammingLanguage language);
            return language;
        }

        private void ReadAccessSpecifier(XElement pouElement, Type.POU pou)
        {
            // PUBLIC is set before the attribute is checked, so a missing or unrecognised
            // specifier yields PUBLIC.
            pou.AccessSpecifier = AccessSpecifier.PUBLIC;
            var specifierString = pouElement.Attribute(PLCopenXMLTag.AccessSpecifier);
            if (specifierString?.Value != null)
            {
                // The text must appear among the values of XMLTagMapping before it is used as a
                // key into SpecifierMapping. Both maps come from the statically imported Access.
                if (XMLTagMapping.ContainsValue(specifierString.Value))
                {
                    pou.AccessSpecifier = SpecifierMapping[specifierString.Value];
                }
            }
        }

        private void ReadAbstract(XElement pouElement, Type.POU pou)
        {
            var isAbstract = pouElement.Attribute(PLCopenXMLTag.IsAbstract);
            if (isAbstract != null)
            {
                pou.IsAbstract = Convert.ToBoolean(isAbstract.Value);
            }
        }

        private void ReadFinal(XElement pouElement, Type.POU pou)
        {
            var isFinal = pouElement.Attribute(PLCopenXMLTag.IsFinal);
            if (isFinal != null)
            {
                pou.IsFinal = Convert.ToBoolean(isFinal.Value);
            }
        }

        /// <summary>
        /// UseExtends and UseImplements go through Convert.ToBoolean, while Extends and Implements
        /// are copied as raw strings. None of these helpers clears a value when its attribute is
        /// missing.
        /// </summary>
        private void ReadUseExtends(XElement pouElement, Type.POU pou)
        {
            var useExtends = pouElement.Attribute(PLCopenXMLTag.UseExtends);
            if (useExtends != null)
            {
                pou.UseExtends = Convert.ToBoolean(useExtends.Value);
            }
        }

        private void ReadExtends(XElement pouElement, Type.POU pou)
        {
            var extends = pouElement.Attribute(PLCopenXMLTag.Extends);
            if (extends != null)
            {
                pou.Extends = extends.Value;
            }
        }

        private void ReadUseImplements(XElement pouElement, Type.POU pou)
        {
            var useImplements = pouElement.Attribute(PLCopenXMLTag.UseImplements);
            if (useImplements != null)
            {
                pou.UseImplements = Convert.ToBoolean(useImplements.Value);
            }
        }

        private void ReadImplements(XElement pouElement, Type.POU pou)
        {
            var implements = pouElement.Attribute(PLCopenXMLTag.Implements);
            if (implements != null)
            {
                pou.Implements = implements.Value;
            }
        }

        /// <summary>
        /// Only LD POUs are handled, and the existing ladder worksheet is overwritten from the
        /// element. Other languages do nothing.
        /// </summary>
        public void ReplaceCodeBody(Type.POU pou, XElement codeElement)
        {
            if (pou.CodeLanguage == ProgrammingLanguage.LD)
            {
                if (codeReader == null)
                {
                    codeReader = new LadderCodeReader();
                }

                codeReader.ReplaceLadderWorkSheet(codeElement, pou.CodeWorkSheet as LDWorkSheet);
            }
        }

        /// <summary>
        /// For a ladder worksheet inside an SFC, the caller supplies the worksheet directly, so
        /// there is no language check.
        /// </summary>
        public void ReplaceCodeBodyLDInSFC(LDWorkSheet ladderWorkSheet, XElement codeElement)
        {
            if (codeReader == null)
            {
                codeReader = new LadderCodeReader();
            }

            codeReader.ReplaceLadderWorkSheet(codeElement, ladderWorkSheet);
        }

        private IProgrammingFactory pouFactory;
        private TextCodeReader textCodeReader;
        private SfcCodeReader sfcCodeReader = new SfcCodeReader();
        private PouInterfaceReader pouInterfaceReader;
        /// <summary>
        /// The ladder reader is kept across calls, so one PouReader carries its state from one POU
        /// to the next.
        /// </summary>
        private CodeReaderBase codeReader;
    }
}
